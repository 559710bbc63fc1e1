-- Deposit layer database (PostgreSQL). Names unquoted (lower case); ids varchar, flags integer,
-- amounts and rates numeric, dates date, entry times timestamp. R is the record status
-- (0 live, 5 deleted), T the approval status (0 passed, else the entry-mode flag).

-- Numbering counters (DataAccess.ControlDB) -------------------------------------------------
CREATE TABLE control (controlid varchar(50) PRIMARY KEY, lastno bigint NOT NULL);

-- Audit of saves (DataBase.TrackUpdate) and the queue of the head-office copy (UpdateDataForHO)
CREATE TABLE logmast (logmastid varchar(50) PRIMARY KEY, tablename varchar(50), keyid varchar(50), entrytype integer, edt timestamp);
CREATE TABLE hodata (hodataid varchar(50) PRIMARY KEY, tablename varchar(50), keyid varchar(50), entrytype integer, edt timestamp);

-- Interest slabs (J5) -----------------------------------------------------------------------
CREATE TABLE intslabitem (intslabitemid varchar(50) PRIMARY KEY, intslabitemname varchar(100), intslabparentid varchar(50),
    type integer DEFAULT 0, r integer DEFAULT 0, t integer DEFAULT 0);
CREATE TABLE intslabtr (intslabtrid varchar(50) PRIMARY KEY, dt date, remark varchar(200), locid varchar(50), flagcode varchar(10),
    intrate numeric(9,4), drintrate numeric(9,4), crintrate numeric(9,4), r integer DEFAULT 0, t integer DEFAULT 0, tno bigint, edt timestamp);
CREATE TABLE intslabtrac (intslabtracid varchar(50) PRIMARY KEY, intslabtrid varchar(50), acmastid varchar(50), dt date,
    r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);
CREATE TABLE intslabtrdet (intslabtrdetid varchar(50) PRIMARY KEY, intslabtrid varchar(50), intslabitemid varchar(50), intslabname varchar(100),
    dt date, fromprd integer, toprd integer, intrate numeric(9,4), srcitizenintr numeric(9,4), staffintr numeric(9,4), bonusintr numeric(9,4),
    directorintr numeric(9,4), fintr numeric(9,4), widowintr numeric(9,4), hcapintr numeric(9,4), exserviceintr numeric(9,4), instutintr numeric(9,4),
    r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);
-- Which slab a branch uses from a date (EntityCode 'DPSLB'); ConLocId '#ALL' = every branch
CREATE TABLE locentitym (locentitymid varchar(50) PRIMARY KEY, entitycode varchar(20), intslabtrid varchar(50), dt date, tno bigint,
    r integer DEFAULT 0, t integer DEFAULT 0);
CREATE TABLE locentityd (locentitydid varchar(50) PRIMARY KEY, locentitymid varchar(50), conlocid varchar(50), r integer DEFAULT 0);

-- The slab's band for a deposit running from fdt to tdt: the live detail rows whose period
-- (FromPrd to ToPrd days, open ends allowed) holds the number of days between the dates.
CREATE FUNCTION getintslabtrdet(intslabtrid varchar, fdt timestamp, tdt timestamp) RETURNS SETOF intslabtrdet AS $$
    SELECT d.* FROM intslabtrdet d
    WHERE d.intslabtrid = getintslabtrdet.intslabtrid AND d.r = 0
      AND (d.fromprd IS NULL OR d.fromprd <= (tdt::date - fdt::date))
      AND (d.toprd IS NULL OR d.toprd >= (tdt::date - fdt::date))
    ORDER BY d.fromprd;
$$ LANGUAGE sql STABLE;

-- Salary-deduction demand lists of pay organisations (Loan.DAL.PayOrgMastDB)
CREATE TABLE paysaldmddet (paysaldmddetid varchar(50) PRIMARY KEY, paysaldmdmastid varchar(50), partymastid varchar(50), r integer DEFAULT 0);

-- Deposit interest slab items (IntSlabItem.getDPIntSlabItemList; the ids are the codes IntSlab reads)
INSERT INTO intslabitem (intslabitemid, intslabitemname, intslabparentid, type) VALUES
    ('#DPNORMAL', 'Normal', '#ISLBDEPOSIT', 2), ('#DPSRCITIZEN', 'Senior citizen', '#ISLBDEPOSIT', 2),
    ('#DPSTAFF', 'Staff', '#ISLBDEPOSIT', 2), ('#IMDPBONUS', 'Bonus', '#ISLBDEPOSIT', 2),
    ('#DPDIRECTOR', 'Director', '#ISLBDEPOSIT', 2), ('#DPFEMALE', 'Female', '#ISLBDEPOSIT', 2),
    ('#DPWIDOW', 'Widow', '#ISLBDEPOSIT', 2), ('#DPHCAP', 'Handicapped', '#ISLBDEPOSIT', 2),
    ('#DPEXSMEN', 'Ex-serviceman', '#ISLBDEPOSIT', 2), ('#IDPINSTITUTE', 'Institution', '#ISLBDEPOSIT', 2),
    ('#DPDISCREATION', 'Discretion', '#ISLBDEPOSIT', 2);

-- Cheque books: purchase, issue, loose leaves, transfer, enquiries, surrender (jobs J11, J12, J13)
-- Cheque categories (CQTr.DocMastId); DocKindId '#DOCCQ' marks a cheque item
CREATE TABLE docmast (docmastid varchar(50) PRIMARY KEY, docname varchar(100), dockindid varchar(50), r integer DEFAULT 0);
CREATE TABLE cqtr (cqtrid varchar(50) PRIMARY KEY, doctrtypeid varchar(50), doctrtypesubid varchar(50), nomastid varchar(50), noentrytype integer DEFAULT 0,
    dt date, locid varchar(50), fromlocid varchar(50), tolocid varchar(50), docmastid varchar(50), cqmastid varchar(50), acmastid varchar(50),
    acheadid varchar(50), acsubid varchar(50), secid varchar(50), sbkpfix varchar(20), sbkvcno integer, sbksfix varchar(20), ebkvcno integer,
    sleafpfix varchar(20), sleafvcno integer, sleafsfix varchar(20), eleafpfix varchar(20), eleafvcno integer, eleafsfix varchar(20),
    leafnos integer, remark varchar(200), mid varchar(50), r integer DEFAULT 0, t integer DEFAULT 0, tno bigint, edt timestamp);
CREATE TABLE cqmast (cqmastid varchar(50) PRIMARY KEY, cqbaseid varchar(50), parentid varchar(50), cqtrid varchar(50), docmastid varchar(50),
    locid varchar(50), pfix varchar(20), vcno integer, sfix varchar(20), cqdocno varchar(60), cqkindid varchar(50), sleafpfix varchar(20),
    sleafvcno integer, sleafsfix varchar(20), sleafno varchar(60), eleafpfix varchar(20), eleafvcno integer, eleafsfix varchar(20),
    eleafno varchar(60), leafnos integer, cqtype integer DEFAULT 0, mid varchar(50), r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);
CREATE TABLE cqtrack (cqtrackid varchar(50) PRIMARY KEY, cqtrid varchar(50), cqmastid varchar(50), cqbaseid varchar(50), dt date, locid varchar(50),
    acmastid varchar(50), acheadid varchar(50), acsubid varchar(50), purchqty integer DEFAULT 0, salesqty integer DEFAULT 0,
    vomastid varchar(50), mtmastid varchar(50), mid varchar(50), r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);
CREATE TABLE cqtrdet (cqtrdetid varchar(50) PRIMARY KEY, cqtrid varchar(50), cqmastid varchar(50), cqbaseid varchar(50), dt date, locid varchar(50),
    purchqty integer DEFAULT 0, salesqty integer DEFAULT 0, mid varchar(50), r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);
CREATE TABLE cqopmast (cqopmastid varchar(50) PRIMARY KEY, cqtrid varchar(50), dt date, locid varchar(50), docmastid varchar(50),
    remark varchar(200), mid varchar(50), r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);
-- Leaves held by each account: SalesQty (given) less PurchQty (back, stopped or used); BalQty 1 = unused leaf
CREATE VIEW cqtrackcursum AS
    SELECT cqmastid, cqbaseid, acmastid, acheadid, acsubid, SUM(salesqty) AS salesqty, SUM(purchqty) AS purchqty,
        SUM(salesqty - purchqty) AS balqty
    FROM cqtrack WHERE r = 0 GROUP BY cqmastid, cqbaseid, acmastid, acheadid, acsubid;
-- Books in each branch's stock: live book movements, and an outward transfer brings the book in at ToLocId
CREATE VIEW cqbookbal AS
    SELECT cqmastid, locid, SUM(purchqty) AS purchqty, SUM(salesqty) AS salesqty, SUM(purchqty - salesqty) AS balqty FROM (
        SELECT d.cqmastid, t.locid, d.purchqty, d.salesqty FROM cqtrdet d JOIN cqtr t ON t.cqtrid = d.cqtrid WHERE d.r = 0 AND t.r = 0
        UNION ALL
        SELECT d.cqmastid, t.tolocid, d.salesqty, 0 FROM cqtrdet d JOIN cqtr t ON t.cqtrid = d.cqtrid
        WHERE d.r = 0 AND t.r = 0 AND t.doctrtypeid = '#CQBKOUTGRP' AND t.tolocid IS NOT NULL) m
    GROUP BY cqmastid, locid;
