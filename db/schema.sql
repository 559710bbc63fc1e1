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

-- Locker cabinets, locker items and rent amendment (jobs J16, J17) ---------------------------
-- Rent items: groups (type 1) and lockers (type 2), each locker a button of its cabinet's layout
CREATE TABLE rentcabmast (rentcabmastid varchar(50) PRIMARY KEY, cabname varchar(100), parentid varchar(50), acactid varchar(50),
    mid varchar(50), r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);
CREATE TABLE rentitextra (rentitextraid varchar(50) PRIMARY KEY, rentcabmastid varchar(50), rentitmastid varchar(50), btntext varchar(50),
    btntag varchar(50), rowno integer, colno integer, r integer DEFAULT 0);
CREATE TABLE rentitmast (rentitmastid varchar(50) PRIMARY KEY, rentcabmastid varchar(50), parentid varchar(50), rentitcode varchar(100),
    rentitname varchar(100), type integer DEFAULT 0, acactid varchar(50), mid varchar(50), slno integer, r integer DEFAULT 0,
    t integer DEFAULT 0, edt timestamp);
CREATE TABLE rentamend (rentamendid varchar(50) PRIMARY KEY, dt date, intwlprd integer, intwlprdtype integer, remark varchar(200),
    un varchar(50), r integer DEFAULT 0, t integer DEFAULT 0, tno bigint, edt timestamp);
CREATE TABLE rentamenddet (rentamenddetid varchar(50) PRIMARY KEY, rentamendid varchar(50), rentitmastid varchar(50), dt date,
    rentamt numeric(15,2), r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);
