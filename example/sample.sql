-- Master rows the example needs: branch L1 uses slab EX-SLAB from 2026-04-01 (its rows are saved by the example).
DELETE FROM locentitym WHERE locentitymid = 'EX-MAP';
DELETE FROM locentityd WHERE locentitydid = 'EX-MAP';
INSERT INTO locentitym (locentitymid, entitycode, intslabtrid, dt, tno, r) VALUES ('EX-MAP', 'DPSLB', 'EX-SLAB', '2026-04-01', 1, 0);
INSERT INTO locentityd (locentitydid, locentitymid, conlocid, r) VALUES ('EX-MAP', 'EX-MAP', '#ALL', 0);
DELETE FROM intslabtrdet WHERE intslabtrid = 'EX-SLAB';
DELETE FROM intslabtrac WHERE intslabtrid = 'EX-SLAB';
DELETE FROM intslabtr WHERE intslabtrid = 'EX-SLAB';
