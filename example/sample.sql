-- Master rows the example needs (kept across runs): branch L1, the FD product head EX-FD with its
-- numbering (EX/1, EX/2, ...), a customer with a nominee, and a minimum opening amount of 1000.
INSERT INTO locsec (locsecid, name, bookbegindt) VALUES ('L1', 'Main branch', '2020-04-01') ON CONFLICT DO NOTHING;
INSERT INTO acmast (acmastid, name, acactid, acsuperid, balsheet, hassubac) VALUES
    ('EX-FD', 'Fixed deposits', '#FD', '#ACMASDEPOSITLIABILITIES', 1, 1) ON CONFLICT DO NOTHING;
INSERT INTO nomast (nomastid, acparentid, pfix) VALUES ('EX-FD', 'EX-FD', 'EX/') ON CONFLICT DO NOTHING;
INSERT INTO partymast (partymastid, partyno, name, sex, intropartyid) VALUES ('EX-CUST', 'C-1', 'Asha Rao', 'F', 'EX-NOM'),
    ('EX-NOM', 'C-2', 'Ravi Rao', 'M', 'EX-CUST') ON CONFLICT DO NOTHING;
INSERT INTO configdet (configdetid, configmastid, acmastid, numvalue) VALUES ('EX-MINBAL', '#CM164', 'EX-FD', 1000) ON CONFLICT DO NOTHING;
