-- Deposit layer database (PostgreSQL). Names unquoted (lower case); ids varchar, flags integer,
-- amounts and rates numeric, dates date, entry times timestamp. R is the record status
-- (0 live, 5 deleted), T the approval status (0 passed, else the entry-mode flag).

-- Numbering counters (DataAccess.ControlDB) -------------------------------------------------
CREATE TABLE control (controlid varchar(50) PRIMARY KEY, lastno bigint NOT NULL);

-- Audit of saves (DataBase.TrackUpdate) and the queue of the head-office copy (UpdateDataForHO)
CREATE TABLE logmast (logmastid varchar(50) PRIMARY KEY, tablename varchar(50), keyid varchar(50), entrytype integer, edt timestamp);
CREATE TABLE hodata (hodataid varchar(50) PRIMARY KEY, tablename varchar(50), keyid varchar(50), entrytype integer, edt timestamp);

-- Interest slabs -----------------------------------------------------------------------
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

-- Cheque books: purchase, issue, loose leaves, transfer, enquiries, surrender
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
-- Shared layer (accounts, parties, config, numbering, ledger) ---------------------------------
-- Accounts: product heads (AcActId '#FD'.., AcSuperId '#ACMAS...') and their sub-accounts (Type 3).
CREATE TABLE acmast (acmastid varchar(50) PRIMARY KEY, acparentid varchar(50), acactid varchar(50), acsuperid varchar(50),
    account varchar(100), accountk varchar(100), name varchar(200), pname varchar(200), prelation varchar(50), contactperson varchar(200),
    eccno varchar(50), extcode varchar(50), pfix varchar(20) DEFAULT '', vcno integer DEFAULT 0, sfix varchar(20) DEFAULT '',
    nomastid varchar(50), noentrytype integer DEFAULT 0, partymastid varchar(50), locid varchar(50), secid varchar(50), phid varchar(50),
    mid varchar(50), uc varchar(50), ucid varchar(50), acopendt date, type integer DEFAULT 0, balsheet integer DEFAULT 0,
    hassubac integer DEFAULT 0, linksub integer DEFAULT 0, inveffect integer DEFAULT 0, quickadd integer DEFAULT 0,
    isfromcenter integer DEFAULT 0, isclosed integer DEFAULT 0, dpintcalctype integer DEFAULT 0, paysaldmdmastid varchar(50),
    r integer DEFAULT 0, t integer DEFAULT 0, tno bigint, edt timestamp);
CREATE TABLE acmastk (acmastkid varchar(50) PRIMARY KEY, acmastid varchar(50), lang varchar(10), namek varchar(200),
    r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);
CREATE TABLE acextra (acextraid varchar(50) PRIMARY KEY, acmastid varchar(50), acsubbaseid varchar(50), acsubparentid varchar(50),
    cfmastid varchar(50), collectoracid varchar(50), collectorsubid varchar(50), dpacmastid varchar(50), dpacparentid varchar(50),
    operatepartyid varchar(50), partymemid varchar(50), referpartyid varchar(50), activetype integer DEFAULT 0, freezetype integer DEFAULT 0,
    lhmfreezdt date, director integer DEFAULT 0, ignorepay integer DEFAULT 0, ignorepayd integer DEFAULT 0, isexservice integer DEFAULT 0,
    ishandicap integer DEFAULT 0, isinstitute integer DEFAULT 0, ismnlshdl integer DEFAULT 0, isstndinstuyn integer DEFAULT 0,
    iswidow integer DEFAULT 0, operatenos integer DEFAULT 0, operatetype integer DEFAULT 0, srcitizen integer DEFAULT 0, staff integer DEFAULT 0,
    r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);
-- Opening balance of an account brought into the books (credit positive on liabilities)
CREATE TABLE acop (acopid varchar(50) PRIMARY KEY, acmastid varchar(50), opamt numeric DEFAULT 0, opcr numeric DEFAULT 0, opdr numeric DEFAULT 0,
    opint numeric DEFAULT 0, oppaidint numeric DEFAULT 0, oppint numeric DEFAULT 0, opproduct numeric DEFAULT 0, opdmd numeric DEFAULT 0,
    divdue numeric DEFAULT 0, opintdt date, bookbegindt date, opflag integer DEFAULT 0, r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);
CREATE TABLE acmem (acmemid varchar(50) PRIMARY KEY, acmastid varchar(50), partymastid varchar(50), designationid varchar(50),
    sharerate numeric DEFAULT 0, slno integer DEFAULT 0, r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);
CREATE TABLE acnote (acnoteid varchar(50) PRIMARY KEY, acmastid varchar(50), note varchar(500), r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);
CREATE TABLE nominee (nomineeid varchar(50) PRIMARY KEY, acmastid varchar(50), partymastid varchar(50), name varchar(200), namek varchar(200),
    relationid varchar(50), birthdt date, minor integer DEFAULT 0, add1 varchar(200), guarname varchar(200), guaradd1 varchar(200), dt date,
    slno integer DEFAULT 0, r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);
-- Pledges: deposits held as security for a loan/locker account (AcmastId), salary pledges, others, sureties.
-- PledgeDPId must stay the first column (DepositMastDB copies PledgeDP.* column by column).
CREATE TABLE pledgedp (pledgedpid varchar(50) PRIMARY KEY, acmastid varchar(50), dpacheadid varchar(50), dpacsubid varchar(50),
    renvacmastid varchar(50), remark varchar(200), releasedt date, securityoutid varchar(50), slno integer DEFAULT 0,
    r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);
CREATE TABLE pledgesalary (pledgesalaryid varchar(50) PRIMARY KEY, acmastid varchar(50), paysaldmdmastid varchar(50), remark varchar(200),
    r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);
CREATE TABLE pledgeothr (pledgeothrid varchar(50) PRIMARY KEY, acmastid varchar(50), remark varchar(200), amount numeric DEFAULT 0,
    r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);
CREATE TABLE surity (surityid varchar(50) PRIMARY KEY, acmastid varchar(50), partymastid varchar(50), r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);

-- Customers (parties) and their regional-language rows
CREATE TABLE partymast (partymastid varchar(50) PRIMARY KEY, partyno varchar(50), name varchar(200), pname varchar(200), prelation varchar(50),
    salute varchar(20), sex varchar(1), birthdt date, minor integer DEFAULT 0, doorno varchar(50), add1 varchar(200), add2 varchar(200),
    add3 varchar(200), post varchar(100), pincode varchar(20), panno varchar(20), aadharidno varchar(20), email varchar(100), mobilecode varchar(10),
    mobileno varchar(20), resphonecode varchar(10), resphoneno varchar(20), officephonecode varchar(10), officephoneno varchar(20),
    areaname varchar(100), occupationname varchar(100), designationname varchar(100), categoryid varchar(50), categoryname varchar(100),
    casteid varchar(50), memberno varchar(50), villageid varchar(50), intropartyid varchar(50), pripartymastid varchar(50), r integer DEFAULT 0,
    t integer DEFAULT 0);
CREATE TABLE partymastk (partymastkid varchar(50) PRIMARY KEY, partymastid varchar(50), lang varchar(10), namek varchar(200), pnamek varchar(200),
    salutek varchar(50), add1k varchar(200), add2k varchar(200), add3k varchar(200), postk varchar(100), r integer DEFAULT 0);
CREATE TABLE fingermast (fingermastid varchar(50) PRIMARY KEY, partymastid varchar(50), r integer DEFAULT 0);

-- Branches (LocSecId = LocId) with the date their books begin, and the branches a user may view
CREATE TABLE locsec (locsecid varchar(50) PRIMARY KEY, name varchar(100), pfix varchar(20), printorder integer DEFAULT 0, bookbegindt date,
    r integer DEFAULT 0);
CREATE TABLE userloc (userlocid varchar(50) PRIMARY KEY, userid varchar(50), viewlocid varchar(50), r integer DEFAULT 0);

-- Settings #CMnnn: the global value and text (also the message of a #CM message code), and
-- overrides per account or product head, branch, section or user, from a date.
CREATE TABLE configmast (configmastid varchar(20) PRIMARY KEY, name varchar(300), numvalue numeric DEFAULT 0, strvalue varchar(200));
CREATE TABLE configdet (configdetid varchar(50) PRIMARY KEY, configmastid varchar(20), acmastid varchar(50), locid varchar(50),
    secid varchar(50), userid varchar(50), dt date, numvalue numeric DEFAULT 0, strvalue varchar(200), r integer DEFAULT 0);
-- Lists of accounts or product codes a setting applies to, each with a value
CREATE TABLE userconfig (userconfigid varchar(50) PRIMARY KEY, configmastid varchar(20), configkindfieldname varchar(50),
    acmastid varchar(50), acactid varchar(50), numvalue numeric DEFAULT 0, r integer DEFAULT 0);

-- Account numbering per product head (branch/section '#ALL' = any): Pfix + number + Sfix.
-- NoEntryType 0 = number given by the series, 1 = typed by the user.
CREATE TABLE nomast (nomastid varchar(50) PRIMARY KEY, acparentid varchar(50), locid varchar(50) DEFAULT '#ALL', secid varchar(50) DEFAULT '#ALL',
    pfix varchar(20) DEFAULT '', sfix varchar(20) DEFAULT '', lastno bigint DEFAULT 0, noentrytype integer DEFAULT 0, r integer DEFAULT 0);
-- Document types and the numbering series they use
CREATE TABLE doctrtype (doctrtypeid varchar(50) PRIMARY KEY, name varchar(100), nomastid varchar(50), r integer DEFAULT 0);
-- Screens (menu items) by form and entity, stamped as Mid on saved rows
CREATE TABLE menumast (menumastid varchar(50) PRIMARY KEY, formid varchar(100), entityid varchar(50), name varchar(100));
-- Period and amount slabs used to group accounts in reports
CREATE TABLE prdslabtrdet (prdslabtrdetid varchar(50) PRIMARY KEY, prdslabtrid varchar(50), slno integer DEFAULT 0, name varchar(100),
    prdslsubtype varchar(50), prdslsubtypename varchar(100), fromprd integer, toprd integer, fromamt numeric, toamt numeric, r integer DEFAULT 0);

-- The ledger: a bill (voucher header, dated) and its lines. AcmastId is the ledger head of a line;
-- AcmastId = AcHeadId marks the line of the account itself (head AcHeadId, sub-account AcSubId).
CREATE TABLE billmast (billmastid varchar(50) PRIMARY KEY, dt date, vctypeid varchar(20), locid varchar(50), secid varchar(50),
    r integer DEFAULT 0, t integer DEFAULT 0, tno bigint, edt timestamp);
CREATE TABLE voucher (voucherid varchar(50) PRIMARY KEY, billmastid varchar(50), acmastid varchar(50), acheadid varchar(50), acsubid varchar(50),
    dr numeric DEFAULT 0, cr numeric DEFAULT 0, r integer DEFAULT 0, t integer DEFAULT 0);
-- Collections taken by an agent's hand-held machine (PDA); rows with no bill are not yet posted
CREATE TABLE pmcdet (pmcdetid varchar(50) PRIMARY KEY, acmastid varchar(50), acsubid varchar(50), billmastid varchar(50), collectoracid varchar(50),
    collectorsubid varchar(50), locid varchar(50), dt date, cr numeric DEFAULT 0, dr numeric DEFAULT 0, r integer DEFAULT 0, t integer DEFAULT 0);

-- Sub-accounts with their head's product codes, extra fields and customer
CREATE VIEW acsub AS
    SELECT a.acmastid, a.acparentid, h.acactid, h.acsuperid, h.name AS acparentname, h.pfix AS acpfix, a.account, a.name, a.pfix, a.vcno,
        a.sfix, a.account AS shortac, a.eccno, a.locid, a.secid, a.phid, a.mid, a.acopendt, a.type, a.isclosed, a.balsheet, a.hassubac,
        a.linksub, a.partymastid, a.r, a.t, a.tno, x.collectoracid, x.collectorsubid, x.operatepartyid, x.operatetype, x.operatenos,
        x.activetype, x.freezetype, x.srcitizen, x.staff, x.director, x.iswidow, x.ishandicap, x.isexservice, x.isinstitute, x.cfmastid,
        x.acsubbaseid, p.partyno, p.pname, p.prelation, p.salute, p.sex, p.birthdt, p.minor, p.doorno, p.add1, p.add2, p.add3, p.post,
        p.pincode, p.panno, p.aadharidno, p.email, p.mobilecode, p.mobileno, p.resphonecode, p.resphoneno, p.officephonecode, p.officephoneno,
        p.areaname, p.occupationname, p.designationname, p.categoryid, p.categoryname, p.casteid, p.memberno, p.pripartymastid,
        p.villageid, p.intropartyid, ip.name AS introname,
        (SELECT hk.namek FROM acmastk hk WHERE hk.acmastid = a.acparentid AND hk.r = 0 LIMIT 1) AS acparentnamek
    FROM acmast a JOIN acmast h ON h.acmastid = a.acparentid LEFT JOIN acextra x ON x.acmastid = a.acmastid AND x.r = 0
        LEFT JOIN partymast p ON p.partymastid = a.partymastid LEFT JOIN partymast ip ON ip.partymastid = p.intropartyid
    WHERE a.r = 0;
-- The same, all modules, with the branch
CREATE VIEW acsuball AS
    SELECT acsub.*, locsec.name AS brname, locsec.pfix AS brpfix, locsec.printorder FROM acsub LEFT JOIN locsec ON locsec.locsecid = acsub.locid;
-- Regional-language names of accounts with their customer's (PartyLang = the customer row's language)
CREATE VIEW acsubk AS
    SELECT k.acmastid, k.lang, k.namek, pk.lang AS partylang, pk.salutek, pk.pnamek, pk.add1k, pk.add2k, pk.add3k, pk.postk
    FROM acmastk k JOIN acmast a ON a.acmastid = k.acmastid LEFT JOIN partymastk pk ON pk.partymastid = a.partymastid AND pk.lang = k.lang
    WHERE k.r = 0;

-- Balance of a sub-account as on a date (credit minus debit, with its opening balance); '#ALL' = every branch/section.
CREATE FUNCTION dbo.subacclbal(subacid varchar, headid varchar, asondt timestamp, yrstartdt varchar, plocid varchar, psecid varchar)
RETURNS numeric AS $$
    SELECT COALESCE((SELECT SUM(o.opcr - o.opdr) FROM acop o WHERE o.acmastid = subacid AND o.r = 0), 0)
         + COALESCE((SELECT SUM(v.cr - v.dr) FROM voucher v JOIN billmast b ON b.billmastid = v.billmastid
            WHERE v.acsubid = subacid AND v.acheadid = headid AND v.acmastid = headid AND v.r = 0 AND b.r = 0 AND b.t IN (0, -1)
              AND b.dt <= asondt::date AND (plocid = '#ALL' OR b.locid = plocid) AND (psecid = '#ALL' OR b.secid = psecid)), 0);
$$ LANGUAGE sql STABLE;
-- Balance before a date (the opening balance of a period)
CREATE FUNCTION dbo.subacopbal(subacid varchar, headid varchar, fromdt timestamp, yrstartdt varchar, plocid varchar, psecid varchar)
RETURNS numeric AS $$
    SELECT dbo.subacclbal(subacid, headid, fromdt - interval '1 day', yrstartdt, plocid, psecid);
$$ LANGUAGE sql STABLE;
-- Pledges with the account they secure (loan or locker)
CREATE VIEW pledgedpall AS
    SELECT p.*, ln.acparentid AS lnacparentid, ln.locid AS lnlocid, ln.acopendt AS lnacopendt, ln.account AS lnaccount,
        h.name AS lnacparentname, h.pfix AS lnacpfix
    FROM pledgedp p JOIN acmast ln ON ln.acmastid = p.acmastid LEFT JOIN acmast h ON h.acmastid = ln.acparentid
    WHERE p.r = 0;
-- Terms of a deposit account (one row per AcmastId); flags NOT NULL, read with int.Parse
CREATE TABLE deposit (depositid varchar(50) PRIMARY KEY, acmastid varchar(50), dt date, acopcqno varchar(50), inttrachead varchar(50),
    inttracno varchar(50), riskcode varchar(1), rnwacmastid varchar(50), rnwacsubid varchar(50), intfromdt date, intshdlstartdt date,
    inttoprstartdt date, matdt date, acopmode integer NOT NULL DEFAULT 0, bonusaplcbl integer NOT NULL DEFAULT 0, dpunit numeric DEFAULT 0,
    instprd integer DEFAULT 0, instprdtype integer DEFAULT 0, intcalprdtype integer DEFAULT 0, intpaytype integer DEFAULT 0,
    introundoff numeric DEFAULT 0, inttopr integer DEFAULT 0, inttrprdtype integer DEFAULT 0, inttype integer DEFAULT 0, intwlprd integer DEFAULT 0,
    intwlprdtype integer DEFAULT 0, itransprd integer DEFAULT 0, itransprdtype integer DEFAULT 0, isautorenew integer NOT NULL DEFAULT 0,
    iscalcpint integer DEFAULT 0, iscqfacilty integer NOT NULL DEFAULT 0, isdisint integer DEFAULT 0, isinttr integer DEFAULT 0,
    isjointac integer DEFAULT 0, ispermntdp integer DEFAULT 0, isrnmulti integer NOT NULL DEFAULT 0, isshdleom integer DEFAULT 0,
    iswithoutint integer DEFAULT 0, prdd integer DEFAULT 0, prdm integer DEFAULT 0, prdy integer DEFAULT 0, baseintrate numeric DEFAULT 0,
    bonusintrate numeric DEFAULT 0, discriintamt numeric DEFAULT 0, discriintrate numeric DEFAULT 0, dpamt numeric NOT NULL DEFAULT 0,
    dpunitrate numeric DEFAULT 0, instamt numeric DEFAULT 0, intrate numeric DEFAULT 0, intrateu numeric DEFAULT 0, intrateper numeric DEFAULT 0,
    matamt numeric DEFAULT 0, pintrate numeric DEFAULT 0, pintrateper numeric DEFAULT 0, slabintrate numeric DEFAULT 0,
    discrreason varchar(200), oldacno varchar(50), r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);

-- The deposit core: open, edit and delete a deposit account; product defaults
-- Interest rates of an account from a date (#INT-NORMAL, #INT-PENAL) and instalment amendments
CREATE TABLE inttran (inttranid varchar(50) PRIMARY KEY, acmastid varchar(50), factacmastid varchar(50), acparentid varchar(50),
    elementid varchar(50), intamendid varchar(50), locid varchar(50), phid varchar(50), wefdt date, instamt numeric DEFAULT 0,
    intrate numeric DEFAULT 0, slno integer DEFAULT 0, r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);
CREATE TABLE dpintshdl (dpintshdlid varchar(50) PRIMARY KEY, acmastid varchar(50), dt date, amount numeric DEFAULT 0, slno integer DEFAULT 0,
    locid varchar(50), phid varchar(50), r integer DEFAULT 0, t integer DEFAULT 0, tno bigint, edt timestamp);
CREATE TABLE acintdet (acintdetid varchar(50) PRIMARY KEY, acmastid varchar(50), intslabitemid varchar(50), intrate numeric DEFAULT 0,
    remark varchar(200), dt date, r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);
CREATE TABLE dprnwac (dprnwacid varchar(50) PRIMARY KEY, acmastid varchar(50), rnacmastid varchar(50), iswithint integer DEFAULT 0,
    r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);
-- Lookups: relations, castes and the like (AllMast), designations, coded lists (PLCodeMast), villages
CREATE TABLE allmast (allmastid varchar(50) PRIMARY KEY, name varchar(100), namek varchar(100), r integer DEFAULT 0, t integer DEFAULT 0);
CREATE TABLE designation (designationid varchar(50) PRIMARY KEY, name varchar(100));
CREATE TABLE plcodemast (plentityid varchar(50), intcode integer, type integer DEFAULT 0, plcodename varchar(100), namek varchar(100),
    PRIMARY KEY (plentityid, intcode));
CREATE TABLE village (villageid varchar(50) PRIMARY KEY, placename varchar(100));
CREATE VIEW relation AS SELECT allmastid AS relationid, name, namek FROM allmast WHERE r = 0;
-- Modes of operation (AcExtra.OperateType; 0 is none chosen) and how an account was opened (Deposit.AcOpMode)
INSERT INTO plcodemast (plentityid, intcode, type, plcodename) VALUES ('#MODEOPERATION', 0, 2, 'None'), ('#MODEOPERATION', 1, 2, 'Single'),
    ('#ACOPTYPE', 0, 0, 'New'), ('#ACOPTYPE', 1, 0, 'Renewal'), ('#ACOPTYPE', 2, 0, 'Cheque'), ('#ACOPTYPE', 3, 0, 'Matured deposit transfer');
CREATE VIEW acopmode AS SELECT intcode, plcodename, namek FROM plcodemast WHERE plentityid = '#MODEOPERATION';
CREATE VIEW acoptype AS SELECT intcode, plcodename, namek FROM plcodemast WHERE plentityid = '#ACOPTYPE';
CREATE VIEW partystatus AS SELECT intcode, plcodename, namek FROM plcodemast WHERE plentityid = '#PARTYSTATUS';
CREATE VIEW partylist AS
    SELECT partymastid, partyno, name, pname, prelation, sex, doorno, add1, add2, add3, post, pincode, panno, memberno, casteid
    FROM partymast WHERE r = 0;
-- Collector (agent) accounts, and collections on the agent's machine not yet posted
CREATE VIEW subaccollector AS SELECT acmastid, shortac FROM acsub;
CREATE VIEW pmcdetsum AS
    SELECT acmastid AS acheadid, acmastid, acsubid, collectorsubid, locid, dt, SUM(cr) AS cr, SUM(dr) AS dr, SUM(cr - dr) AS bal
    FROM pmcdet WHERE r = 0 AND (billmastid IS NULL OR billmastid = '') GROUP BY acmastid, acsubid, collectorsubid, locid, dt;
-- Live deposit rows, live schedule rows, and one row per deposit sub-account with its head, customer, branch and terms
CREATE VIEW depositview AS SELECT * FROM deposit WHERE r = 0;
CREATE VIEW dpintshdlview AS SELECT * FROM dpintshdl WHERE r = 0 AND t = 0;
CREATE VIEW depositviewall AS
    SELECT s.*, d.depositid, d.dt, d.acopcqno, d.inttrachead, d.inttracno, d.riskcode, d.rnwacmastid, d.rnwacsubid, d.intfromdt,
        d.intshdlstartdt, d.inttoprstartdt, d.matdt, d.acopmode, d.bonusaplcbl, d.dpunit, d.instprd, d.instprdtype, d.intcalprdtype,
        d.intpaytype, d.introundoff, d.inttopr, d.inttrprdtype, d.inttype, d.intwlprd, d.intwlprdtype, d.itransprd, d.itransprdtype,
        d.isautorenew, d.iscalcpint, d.iscqfacilty, d.isdisint, d.isinttr, d.isjointac, d.ispermntdp, d.isrnmulti, d.isshdleom,
        d.iswithoutint, d.prdd, d.prdm, d.prdy, d.baseintrate, d.bonusintrate, d.discriintamt, d.discriintrate, d.dpamt, d.dpunitrate,
        d.instamt, d.intrate, d.intrateu, d.intrateper, d.matamt, d.pintrate, d.pintrateper, d.slabintrate, d.discrreason, d.oldacno
    FROM acsuball s JOIN depositview d ON d.acmastid = s.acmastid;
-- Deposit lines of vouchers: principal and interest elements (#PRINCIPLE, #INT-NORMAL, ...) per account
CREATE TABLE vodepodet (vodepodetid varchar(50) PRIMARY KEY, vomastid varchar(50), voucherid varchar(50), billmastid varchar(50),
    acmastid varchar(50), acheadid varchar(50), acsubid varchar(50), elementid varchar(50), vodeporefid varchar(50), effectdt date,
    amount numeric DEFAULT 0, cr numeric DEFAULT 0, dr numeric DEFAULT 0, intrate numeric DEFAULT 0, trintprince integer DEFAULT 0,
    ispremat integer DEFAULT 0, isf60rcv integer DEFAULT 0, isf61rcv integer DEFAULT 0, locid varchar(50), secid varchar(50),
    r integer DEFAULT 0, t integer DEFAULT 0);

-- Account freeze and account activity status ---------------------------------
-- A freeze (FreezeType 1) or de-freeze (0) of a sub-account; the last live entry by EffectDt, TNo is its state.
CREATE TABLE acfreezemast (acfreezemastid varchar(50) PRIMARY KEY, dt date, acheadid varchar(50), acsubid varchar(50), name varchar(100),
    effectdt date, isminbal integer DEFAULT 0, minbalamt numeric(15,2) DEFAULT 0, freezetype integer DEFAULT 0, isfreezeall integer DEFAULT 0,
    mid varchar(50), r integer DEFAULT 0, t integer DEFAULT 0, tno bigint, edt timestamp);
CREATE TABLE acfreezedet (acfreezedetid varchar(50) PRIMARY KEY, acfreezemastid varchar(50), r integer DEFAULT 0, t integer DEFAULT 0);
-- Activity states (0 active, 1 inactive, 2 dormant, 8 auto-renew stopped; EntityId '#RNWSTOP' with AcIn 1,
-- '#ACTRNWSTOP' with AcOut 1) and loan recovery codes (U, L, N) of a sub-account.
CREATE TABLE acactivestate (acactivestateid varchar(50) PRIMARY KEY, acheadid varchar(50), acsubid varchar(50), dt date,
    activetype integer DEFAULT 0, lnrecoverycode varchar(10), entityid varchar(50), acin integer DEFAULT 0, acout integer DEFAULT 0,
    mid varchar(50), oid varchar(50), un varchar(100), r integer DEFAULT 0, t integer DEFAULT 0, tno bigint, edt timestamp);
-- The batch inactive run reads the date of a ledger line (Voucher.Dt)
ALTER TABLE voucher ADD COLUMN IF NOT EXISTS dt date;
-- Sub-accounts with the date of their last KYC-review (LHM) freeze, or their opening date when never frozen
CREATE VIEW lhmfreezview AS
    SELECT s.acparentid, s.acmastid, s.acparentname, s.acpfix, s.account, s.shortac, s.name, s.pfix, s.vcno, s.sfix, s.locid,
        COALESCE(x.lhmfreezdt, s.acopendt) AS lastlhmfreezdt
    FROM acsub s LEFT JOIN acextra x ON x.acmastid = s.acmastid AND x.r = 0
    WHERE s.type = 3;

-- Locker cabinets, locker items and rent amendment ---------------------------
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

-- Chit fund: member accounts, auction schedule, dues ----------------------
-- Chit series; BNAcmastId/BNAcSubId: the head and account of the branch's own chit in the series
CREATE TABLE cfmast (cfmastid varchar(50) PRIMARY KEY, name varchar(100), shortname varchar(20), fundamt numeric(15,2),
    noofinstl integer DEFAULT 0, instamt numeric(15,2), pfix varchar(20), vcno integer, sfix varchar(20),
    bnacmastid varchar(50), bnacsubid varchar(50), r integer DEFAULT 0, t integer DEFAULT 0);
-- Auction (bidding) dates, and the instalment due from each member on them
CREATE TABLE cfinstlm (cfinstlmid varchar(50) PRIMARY KEY, cfmastid varchar(50), dt date, un varchar(50), uc varchar(50),
    r integer DEFAULT 0, t integer DEFAULT 0, tno bigint, edt timestamp);
CREATE TABLE cfinstl (cfinstlid varchar(50) PRIMARY KEY, cfinstlmid varchar(50), cfmastid varchar(50), dt date, amount numeric(15,2),
    r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);
-- The prize (payment) bill of a member who has taken the chit (ActiveType 9)
ALTER TABLE acextra ADD COLUMN refbillmastid varchar(50);
-- Chit member accounts (sub-accounts carrying their series) with customer and branch
CREATE VIEW cfviewall AS
    SELECT s.*, x.refbillmastid FROM acsuball s JOIN acextra x ON x.acmastid = s.acmastid AND x.r = 0 WHERE s.cfmastid IS NOT NULL;
-- Deposit account status, ledgers, instalment dues and liens -------
-- What the voucher engine writes besides the lines: the bill's number, kind (VcTypeSubId, an AllMast
-- row of VoucherBillType) and users; a line's remark, cheque leaf and contra account; the voucher's
-- transaction type (VoTrTypeId '#DPDEPOSIT', '#ACCLOSE'...); a bill's narration.
ALTER TABLE billmast ADD COLUMN IF NOT EXISTS billno varchar(50), ADD COLUMN IF NOT EXISTS vctypesubid varchar(50),
    ADD COLUMN IF NOT EXISTS un varchar(100), ADD COLUMN IF NOT EXISTS uc varchar(50), ADD COLUMN IF NOT EXISTS mid varchar(50);
ALTER TABLE voucher ADD COLUMN IF NOT EXISTS remark varchar(200), ADD COLUMN IF NOT EXISTS cqleafno varchar(50),
    ADD COLUMN IF NOT EXISTS descacmastid varchar(50), ADD COLUMN IF NOT EXISTS descacsubid varchar(50);
CREATE TABLE IF NOT EXISTS vomast (vomastid varchar(50) PRIMARY KEY, billmastid varchar(50), votrtypeid varchar(50),
    r integer DEFAULT 0, t integer DEFAULT 0);
CREATE TABLE IF NOT EXISTS narration (narrationid varchar(50) PRIMARY KEY, billmastid varchar(50), narration varchar(500), r integer DEFAULT 0);
ALTER TABLE allmast ADD COLUMN IF NOT EXISTS pfix varchar(20);
CREATE OR REPLACE VIEW voucherbilltype AS SELECT allmastid AS voucherbilltypeid, name, pfix FROM allmast WHERE r = 0;
-- Ledger heads (not sub-accounts) with their name as Account
CREATE OR REPLACE VIEW account AS SELECT acmastid, acparentid, name AS account, acactid, acsuperid FROM acmast WHERE r = 0 AND type <> 3;
-- Interest lines carry the date interest is paid up to (TillDt) and the post-maturity interest in them
ALTER TABLE vodepodet ADD COLUMN IF NOT EXISTS tilldt date, ADD COLUMN IF NOT EXISTS postmatintamt numeric DEFAULT 0;
-- Live deposit lines with the bill date (VoDt) and transaction type; principal (#PRINCIPLE, interest
-- credited to it has TrIntPrince 1) and interest (#INT-NORMAL, #INT-BONUS, #INT-PENAL) lines
CREATE OR REPLACE VIEW vodepodetall AS
    SELECT d.*, b.dt AS vodt, m.votrtypeid FROM vodepodet d JOIN billmast b ON b.billmastid = d.billmastid
        LEFT JOIN vomast m ON m.vomastid = d.vomastid
    WHERE d.r = 0 AND d.t = 0 AND b.r = 0 AND b.t IN (0, -1);
-- Principal lines, with an account's opening balance (AcOp, as AcSubSum has it) as a line dated the day before its branch's books begin
CREATE OR REPLACE VIEW vodepodetpr AS SELECT * FROM vodepodetall WHERE elementid = '#PRINCIPLE'
    UNION ALL
    SELECT o.acopid, NULL, NULL, NULL, a.acparentid, a.acparentid, o.acmastid, '#PRINCIPLE', NULL, l.bookbegindt - 1, 0, o.opcr, o.opdr,
        0, 0, 0, 0, 0, a.locid, a.secid, 0, 0, NULL, 0, l.bookbegindt - 1, NULL
    FROM acop o JOIN acmast a ON a.acmastid = o.acmastid JOIN locsec l ON l.locsecid = a.locid
    WHERE o.r = 0 AND (o.opcr <> 0 OR o.opdr <> 0);
CREATE OR REPLACE VIEW vodepodetint AS SELECT * FROM vodepodetall WHERE elementid LIKE '#INT-%';
-- Amendments of an account's terms (AmendTypeId '#DPINSTL': a new instalment from IntTran.WefDt, IntTran rows by IntAmendId)
CREATE TABLE IF NOT EXISTS intamend (intamendid varchar(50) PRIMARY KEY, amendtypeid varchar(50), dt date, remark varchar(200),
    r integer DEFAULT 0, t integer DEFAULT 0);
-- Thrift-deposit references (a receipt and its maturity) that VoDepoDet lines point to
CREATE TABLE IF NOT EXISTS vodeporef (vodeporefid varchar(50) PRIMARY KEY, acmastid varchar(50), acsubid varchar(50), dt date, matdt date,
    r integer DEFAULT 0, t integer DEFAULT 0);
-- A sub-account's ledger per day: its opening balance (on the day its books begin) and its lines (bal = Cr - Dr)
CREATE OR REPLACE VIEW acsubsum AS
    SELECT a.acparentid AS acmastid, a.acparentid AS acheadid, o.acmastid AS acsubid, COALESCE(o.bookbegindt, a.acopendt) AS dt,
        o.opdr AS dr, o.opcr AS cr, o.opcr - o.opdr AS bal, o.t, a.locid, a.secid
    FROM acop o JOIN acmast a ON a.acmastid = o.acmastid WHERE o.r = 0 AND (o.opcr <> 0 OR o.opdr <> 0)
    UNION ALL
    SELECT v.acmastid, v.acheadid, v.acsubid, b.dt, SUM(v.dr), SUM(v.cr), SUM(v.cr - v.dr), b.t, b.locid, b.secid
    FROM voucher v JOIN billmast b ON b.billmastid = v.billmastid WHERE v.r = 0 AND b.r = 0
    GROUP BY v.acmastid, v.acheadid, v.acsubid, b.dt, b.t, b.locid, b.secid;
-- Balance with the collections on the agent's machine not yet posted (shadow)
CREATE OR REPLACE FUNCTION dbo.subacclbalwithshadow(subacid varchar, headid varchar, asondt timestamp, yrstartdt varchar, plocid varchar, psecid varchar)
RETURNS numeric AS $$
    SELECT dbo.subacclbal(subacid, headid, asondt, yrstartdt, plocid, psecid)
         + COALESCE((SELECT SUM(p.cr - p.dr) FROM pmcdet p WHERE p.acsubid = subacid AND p.r = 0
            AND (p.billmastid IS NULL OR p.billmastid = '') AND p.dt <= asondt::date AND (plocid = '#ALL' OR p.locid = plocid)), 0);
$$ LANGUAGE sql STABLE;
-- Date of the last debit to a sub-account on or before a date (head first)
CREATE OR REPLACE FUNCTION dbo.subaclastdrdt(headid varchar, subacid varchar, asondt timestamp, plocid varchar, psecid varchar)
RETURNS date AS $$
    SELECT MAX(b.dt) FROM voucher v JOIN billmast b ON b.billmastid = v.billmastid
    WHERE v.acsubid = subacid AND v.acheadid = headid AND v.acmastid = headid AND v.dr <> 0 AND v.r = 0 AND b.r = 0
      AND b.t IN (0, -1) AND b.dt <= asondt::date AND (plocid = '#ALL' OR b.locid = plocid) AND (psecid = '#ALL' OR b.secid = psecid);
$$ LANGUAGE sql STABLE;
-- Activity state (0 active, 1 inactive, 2 dormant) of an account on a date: its last activity entry
-- (not an auto-renew stop or a recovery code) on or before it
CREATE OR REPLACE FUNCTION dbo.getactivestate(subacid varchar, asondt timestamp) RETURNS integer AS $$
    SELECT s.activetype FROM acactivestate s WHERE s.acsubid = subacid AND s.r = 0 AND s.t = 0 AND s.dt <= asondt::date
      AND COALESCE(s.lnrecoverycode, '') = '' AND COALESCE(s.entityid, '') NOT IN ('#RNWSTOP', '#ACTRNWSTOP') AND s.activetype IN (0, 1, 2)
    ORDER BY s.dt DESC, s.tno DESC LIMIT 1;
$$ LANGUAGE sql STABLE;
-- Terms of a loan account (loan module): the amount sanctioned
CREATE TABLE IF NOT EXISTS loan (loanid varchar(50) PRIMARY KEY, acmastid varchar(50), sancamt numeric DEFAULT 0, sancdt date,
    r integer DEFAULT 0, t integer DEFAULT 0);
CREATE OR REPLACE VIEW pledgedpall AS
    SELECT p.*, ln.acparentid AS lnacparentid, ln.locid AS lnlocid, ln.acopendt AS lnacopendt, ln.account AS lnaccount,
        h.name AS lnacparentname, h.pfix AS lnacpfix,
        (SELECT k.namek FROM acmastk k WHERE k.acmastid = ln.acparentid AND k.r = 0 LIMIT 1) AS lnacparentnamek,
        (SELECT l.sancamt FROM loan l WHERE l.acmastid = p.acmastid AND l.r = 0 LIMIT 1) AS lnsancamt
    FROM pledgedp p JOIN acmast ln ON ln.acmastid = p.acmastid LEFT JOIN acmast h ON h.acmastid = ln.acparentid
    WHERE p.r = 0;
-- Standing instructions: pay from (Dr) one account into (Cr) another until stopped
CREATE TABLE IF NOT EXISTS stinstmast (stinstmastid varchar(50) PRIMARY KEY, stinstno varchar(50), dt date, dracheadid varchar(50),
    dracsubid varchar(50), cracheadid varchar(50), cracsubid varchar(50), amount numeric DEFAULT 0, isstop integer DEFAULT 0,
    r integer DEFAULT 0, t integer DEFAULT 0);
CREATE OR REPLACE VIEW stinstall AS
    SELECT s.*, dh.name AS dracparentname, dh.pfix AS dracpfix,
        (SELECT k.namek FROM acmastk k WHERE k.acmastid = s.dracheadid AND k.r = 0 LIMIT 1) AS dracparentnamek, da.account AS draccount,
        ch.name AS cracparentname, ca.account AS craccount
    FROM stinstmast s LEFT JOIN acmast dh ON dh.acmastid = s.dracheadid LEFT JOIN acmast da ON da.acmastid = s.dracsubid
        LEFT JOIN acmast ch ON ch.acmastid = s.cracheadid LEFT JOIN acmast ca ON ca.acmastid = s.cracsubid
    WHERE s.r = 0 AND s.t = 0;
-- Employers (organisation and branch) of customers
ALTER TABLE partymast ADD COLUMN IF NOT EXISTS orgmastid varchar(50), ADD COLUMN IF NOT EXISTS orgbrmastid varchar(50);
CREATE TABLE IF NOT EXISTS orgmast (orgmastid varchar(50) PRIMARY KEY, orgname varchar(200), r integer DEFAULT 0);
CREATE TABLE IF NOT EXISTS orgbrmast (orgbrmastid varchar(50) PRIMARY KEY, orgmastid varchar(50), brname varchar(200), r integer DEFAULT 0);
CREATE OR REPLACE VIEW orgbrmastall AS
    SELECT b.orgbrmastid, b.orgmastid, b.brname, o.orgname FROM orgbrmast b LEFT JOIN orgmast o ON o.orgmastid = b.orgmastid WHERE b.r = 0;
-- DepositViewAll also gives the member account linked (MemId), the customer's employer, and for a
-- closed account the bill of its last debit (BillmastId)
CREATE OR REPLACE VIEW depositviewall AS
    SELECT s.*, d.depositid, d.dt, d.acopcqno, d.inttrachead, d.inttracno, d.riskcode, d.rnwacmastid, d.rnwacsubid, d.intfromdt,
        d.intshdlstartdt, d.inttoprstartdt, d.matdt, d.acopmode, d.bonusaplcbl, d.dpunit, d.instprd, d.instprdtype, d.intcalprdtype,
        d.intpaytype, d.introundoff, d.inttopr, d.inttrprdtype, d.inttype, d.intwlprd, d.intwlprdtype, d.itransprd, d.itransprdtype,
        d.isautorenew, d.iscalcpint, d.iscqfacilty, d.isdisint, d.isinttr, d.isjointac, d.ispermntdp, d.isrnmulti, d.isshdleom,
        d.iswithoutint, d.prdd, d.prdm, d.prdy, d.baseintrate, d.bonusintrate, d.discriintamt, d.discriintrate, d.dpamt, d.dpunitrate,
        d.instamt, d.intrate, d.intrateu, d.intrateper, d.matamt, d.pintrate, d.pintrateper, d.slabintrate, d.discrreason, d.oldacno,
        x.partymemid AS memid, p.orgmastid, p.orgbrmastid,
        CASE WHEN s.isclosed = 1 THEN (SELECT v.billmastid FROM voucher v JOIN billmast b ON b.billmastid = v.billmastid
            WHERE v.acsubid = s.acmastid AND v.acmastid = s.acparentid AND v.dr <> 0 AND v.r = 0 AND b.r = 0 ORDER BY b.dt DESC LIMIT 1) END AS billmastid
    FROM acsuball s JOIN depositview d ON d.acmastid = s.acmastid LEFT JOIN acextra x ON x.acmastid = s.acmastid AND x.r = 0
        LEFT JOIN partymast p ON p.partymastid = s.partymastid;
-- Locker rent account and rent renewal -----------------------------------------
-- The locker and key a locker-hire account holds, and the head (RentAcmastId) its rent is credited to
CREATE TABLE acrent (acrentid varchar(50) PRIMARY KEY, acmastid varchar(50), rentitmastid varchar(50), rentkeyid varchar(50),
    rentacmastid varchar(50), dt date, r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);
-- Rent periods of a locker account: RentAmt due every IntwlPrd (type 1 months, 2 days, else years) from RentFromDt to MatDt
CREATE TABLE rentmast (rentmastid varchar(50) PRIMARY KEY, acmastid varchar(50), acheadid varchar(50), dt date, rentfromdt date, matdt date,
    rentamt numeric DEFAULT 0, intwlprd integer DEFAULT 0, intwlprdtype integer DEFAULT 0, secid varchar(50), mid varchar(50),
    r integer DEFAULT 0, t integer DEFAULT 0, edt timestamp);
-- Rent lines of vouchers: the rent head (AcmastId) credited for a locker account (AcSubId) against one of its rent periods
CREATE TABLE vorentdet (vorentdetid varchar(50) PRIMARY KEY, acmastid varchar(50), acsubid varchar(50), rentmastid varchar(50), dt date,
    dr numeric DEFAULT 0, cr numeric DEFAULT 0, r integer DEFAULT 0, t integer DEFAULT 0);

-- Deposit registers, collection agents, cash reporting, standing instructions ----------
-- Ledger detail the registers print beside the bill and line fields above: the line's branch, and the bill's report
-- type (BillExtra.ReportId '#VT25' = agent collection)
ALTER TABLE voucher ADD COLUMN IF NOT EXISTS locid varchar(50);
CREATE TABLE IF NOT EXISTS billextra (billextraid varchar(50) PRIMARY KEY, billmastid varchar(50), reportid varchar(50),
    r integer DEFAULT 0, t integer DEFAULT 0);
-- The day the agent's machine took a collection (Dt is the day it is booked)
ALTER TABLE pmcdet ADD COLUMN IF NOT EXISTS collectiondt date;

-- Customer details the registers print: customer number parts, member (share) account, guardian, employer and its
-- branch, education (AllMast), PF and reference numbers, communication address, admission resolution; the bill that
-- closed an account; account number width; heads whose balance is a debit (DrCr 1, the bank's own investments)
ALTER TABLE partymast ADD COLUMN IF NOT EXISTS pfix varchar(20), ADD COLUMN IF NOT EXISTS vcno integer, ADD COLUMN IF NOT EXISTS sfix varchar(20),
    ADD COLUMN IF NOT EXISTS dt date, ADD COLUMN IF NOT EXISTS memid varchar(50), ADD COLUMN IF NOT EXISTS gnpartymastid varchar(50),
    ADD COLUMN IF NOT EXISTS eduid varchar(50),
    ADD COLUMN IF NOT EXISTS pfno varchar(50), ADD COLUMN IF NOT EXISTS partyrefno varchar(50), ADD COLUMN IF NOT EXISTS comaddressid varchar(50),
    ADD COLUMN IF NOT EXISTS bmrno varchar(50), ADD COLUMN IF NOT EXISTS bmrdt date;
ALTER TABLE partymastk ADD COLUMN IF NOT EXISTS areanamek varchar(100);
ALTER TABLE acextra ADD COLUMN IF NOT EXISTS billmastid varchar(50);
ALTER TABLE acmast ADD COLUMN IF NOT EXISTS pzero integer DEFAULT 0, ADD COLUMN IF NOT EXISTS drcr integer DEFAULT 0;
ALTER TABLE village ADD COLUMN IF NOT EXISTS placenamek varchar(100), ADD COLUMN IF NOT EXISTS talukname varchar(100),
    ADD COLUMN IF NOT EXISTS taluknamek varchar(100), ADD COLUMN IF NOT EXISTS districtname varchar(100), ADD COLUMN IF NOT EXISTS districtnamek varchar(100),
    ADD COLUMN IF NOT EXISTS statename varchar(100), ADD COLUMN IF NOT EXISTS statenamek varchar(100), ADD COLUMN IF NOT EXISTS countryname varchar(100),
    ADD COLUMN IF NOT EXISTS countrynamek varchar(100);
-- Addresses of a customer by category ('#PA' permanent, '#CA' ...), their regional-language rows, members of a customer
CREATE TABLE address (addressid varchar(50) PRIMARY KEY, partymastid varchar(50), addcategoryid varchar(50), salute varchar(20), name varchar(200),
    pname varchar(200), prelation varchar(50), doorno varchar(50), add1 varchar(200), add2 varchar(200), add3 varchar(200), post varchar(100),
    pincode varchar(20), orgsaluteid varchar(50), r integer DEFAULT 0);
CREATE TABLE addressk (addressid varchar(50), lang varchar(10), salutek varchar(50), namek varchar(200), pnamek varchar(200), doornok varchar(50),
    add1k varchar(200), add2k varchar(200), add3k varchar(200), postk varchar(100), r integer DEFAULT 0, PRIMARY KEY (addressid, lang));
CREATE VIEW addressall AS
    SELECT a.*, s.name AS orgsalutename, s.namek AS orgsalutenamek FROM address a LEFT JOIN allmast s ON s.allmastid = a.orgsaluteid WHERE a.r = 0;
CREATE TABLE partymem (partymemid varchar(50) PRIMARY KEY, partymastid varchar(50), name varchar(200), r integer DEFAULT 0, t integer DEFAULT 0);
-- Customers with their place names and member account number; names for joint holders; castes
CREATE VIEW partyall AS
    SELECT p.*, (SELECT k.areanamek FROM partymastk k WHERE k.partymastid = p.partymastid AND k.r = 0 LIMIT 1) AS areanamek,
        v.placename AS villagename, v.placenamek, v.talukname, v.taluknamek, v.districtname, v.districtnamek, v.statename, v.statenamek,
        v.countryname, v.countrynamek, m.pfix AS memnopfix, m.vcno AS memnovcno, m.sfix AS memnosfix, m.acpfix AS memhdpfix
    FROM partymast p LEFT JOIN village v ON v.villageid = p.villageid LEFT JOIN acsub m ON m.acmastid = p.memid WHERE p.r = 0;
CREATE VIEW partyadd AS SELECT partymastid, name, pname, prelation, doorno, add1, add2, add3, post, pincode FROM partymast WHERE r = 0;
CREATE VIEW partyaddk AS SELECT partymastid, lang, namek, pnamek, add1k, add2k, add3k, postk FROM partymastk WHERE r = 0;
CREATE VIEW caste AS SELECT allmastid AS casteid, name, namek FROM allmast WHERE r = 0;
CREATE OR REPLACE VIEW partylist AS
    SELECT partymastid, partyno, name, pname, prelation, sex, doorno, add1, add2, add3, post, pincode, panno, memberno, casteid, pfix, vcno, sfix
    FROM partymast WHERE r = 0;
-- Deposit receipts (certificates) issued for an account
CREATE TABLE doctr (doctrid varchar(50) PRIMARY KEY, acsubid varchar(50), dt date, doctrno varchar(50), refno varchar(50),
    r integer DEFAULT 0, t integer DEFAULT 0);

-- DepositViewAll with those details (the columns of the section above first; redefined before AcSubAll/AcSub gain columns);
-- DepositViewCAPA is the same without the name and address (its readers take the chosen one from AddressAll); AcSubAll
-- gains the employer's branch, AcSub the member head's prefix; share accounts are the member accounts of customers (PartyMast.MemId)
CREATE OR REPLACE VIEW depositviewall AS
    SELECT s.*, d.depositid, d.dt, d.acopcqno, d.inttrachead, d.inttracno, d.riskcode, d.rnwacmastid, d.rnwacsubid, d.intfromdt,
        d.intshdlstartdt, d.inttoprstartdt, d.matdt, d.acopmode, d.bonusaplcbl, d.dpunit, d.instprd, d.instprdtype, d.intcalprdtype,
        d.intpaytype, d.introundoff, d.inttopr, d.inttrprdtype, d.inttype, d.intwlprd, d.intwlprdtype, d.itransprd, d.itransprdtype,
        d.isautorenew, d.iscalcpint, d.iscqfacilty, d.isdisint, d.isinttr, d.isjointac, d.ispermntdp, d.isrnmulti, d.isshdleom,
        d.iswithoutint, d.prdd, d.prdm, d.prdy, d.baseintrate, d.bonusintrate, d.discriintamt, d.discriintrate, d.dpamt, d.dpunitrate,
        d.instamt, d.intrate, d.intrateu, d.intrateper, d.matamt, d.pintrate, d.pintrateper, d.slabintrate, d.discrreason, d.oldacno,
        COALESCE(p.memid, x.partymemid) AS memid, p.orgmastid, p.orgbrmastid,
        COALESCE(x.billmastid, CASE WHEN s.isclosed = 1 THEN (SELECT v.billmastid FROM voucher v JOIN billmast b ON b.billmastid = v.billmastid
            WHERE v.acsubid = s.acmastid AND v.acmastid = s.acparentid AND v.dr <> 0 AND v.r = 0 AND b.r = 0 ORDER BY b.dt DESC LIMIT 1) END) AS billmastid,
        x.referpartyid, a.pzero, h.drcr, p.vcno AS partynovcno, m.acpfix AS memacpfix, m.shortac AS memshortac,
        p.gnpartymastid, p.eduid, p.pfno, p.partyrefno, p.comaddressid, p.bmrno, p.bmrdt
    FROM acsuball s JOIN depositview d ON d.acmastid = s.acmastid JOIN acmast a ON a.acmastid = s.acmastid JOIN acmast h ON h.acmastid = s.acparentid
        LEFT JOIN acextra x ON x.acmastid = s.acmastid AND x.r = 0 LEFT JOIN partymast p ON p.partymastid = s.partymastid
        LEFT JOIN acsub m ON m.acmastid = p.memid;
CREATE VIEW depositviewcapa AS SELECT acmastid, acparentid, acactid, acsuperid, acparentname, acpfix, account, pfix, vcno, sfix,
    shortac, eccno, locid, secid, phid, mid, acopendt, type, isclosed, balsheet, hassubac, linksub, partymastid, r, t, tno,
    collectoracid, collectorsubid, operatepartyid, operatetype, operatenos, activetype, freezetype, srcitizen, staff, director,
    iswidow, ishandicap, isexservice, isinstitute, cfmastid, acsubbaseid, partyno, sex, birthdt, minor, panno, aadharidno, email,
    mobilecode, mobileno, resphonecode, resphoneno, officephonecode, officephoneno, areaname, occupationname, designationname,
    categoryid, categoryname, casteid, memberno, pripartymastid, villageid, intropartyid, introname, acparentnamek, brname, brpfix,
    printorder, depositid, dt, acopcqno, inttrachead, inttracno, riskcode, rnwacmastid, rnwacsubid, intfromdt, intshdlstartdt,
    inttoprstartdt, matdt, acopmode, bonusaplcbl, dpunit, instprd, instprdtype, intcalprdtype, intpaytype, introundoff, inttopr,
    inttrprdtype, inttype, intwlprd, intwlprdtype, itransprd, itransprdtype, isautorenew, iscalcpint, iscqfacilty, isdisint, isinttr,
    isjointac, ispermntdp, isrnmulti, isshdleom, iswithoutint, prdd, prdm, prdy, baseintrate, bonusintrate, discriintamt,
    discriintrate, dpamt, dpunitrate, instamt, intrate, intrateu, intrateper, matamt, pintrate, pintrateper, slabintrate, discrreason,
    oldacno, memid, orgmastid, orgbrmastid, billmastid, referpartyid, pzero, drcr, partynovcno, memacpfix, memshortac, gnpartymastid,
    eduid, pfno, partyrefno, comaddressid, bmrno, bmrdt FROM depositviewall;
CREATE OR REPLACE VIEW acsuball AS
    SELECT acsub.*, locsec.name AS brname, locsec.pfix AS brpfix, locsec.printorder, p.orgbrmastid
    FROM acsub LEFT JOIN locsec ON locsec.locsecid = acsub.locid LEFT JOIN partymast p ON p.partymastid = acsub.partymastid;
CREATE OR REPLACE VIEW acsub AS
    SELECT a.acmastid, a.acparentid, h.acactid, h.acsuperid, h.name AS acparentname, h.pfix AS acpfix, a.account, a.name, a.pfix, a.vcno,
        a.sfix, a.account AS shortac, a.eccno, a.locid, a.secid, a.phid, a.mid, a.acopendt, a.type, a.isclosed, a.balsheet, a.hassubac,
        a.linksub, a.partymastid, a.r, a.t, a.tno, x.collectoracid, x.collectorsubid, x.operatepartyid, x.operatetype, x.operatenos,
        x.activetype, x.freezetype, x.srcitizen, x.staff, x.director, x.iswidow, x.ishandicap, x.isexservice, x.isinstitute, x.cfmastid,
        x.acsubbaseid, p.partyno, p.pname, p.prelation, p.salute, p.sex, p.birthdt, p.minor, p.doorno, p.add1, p.add2, p.add3, p.post,
        p.pincode, p.panno, p.aadharidno, p.email, p.mobilecode, p.mobileno, p.resphonecode, p.resphoneno, p.officephonecode, p.officephoneno,
        p.areaname, p.occupationname, p.designationname, p.categoryid, p.categoryname, p.casteid, p.memberno, p.pripartymastid,
        p.villageid, p.intropartyid, ip.name AS introname,
        (SELECT hk.namek FROM acmastk hk WHERE hk.acmastid = a.acparentid AND hk.r = 0 LIMIT 1) AS acparentnamek,
        (SELECT mh.pfix FROM acmast ma JOIN acmast mh ON mh.acmastid = ma.acparentid WHERE ma.acmastid = p.memid) AS memhdpfix
    FROM acmast a JOIN acmast h ON h.acmastid = a.acparentid LEFT JOIN acextra x ON x.acmastid = a.acmastid AND x.r = 0
        LEFT JOIN partymast p ON p.partymastid = a.partymastid LEFT JOIN partymast ip ON ip.partymastid = p.intropartyid
    WHERE a.r = 0;
CREATE VIEW shareviewall AS SELECT s.* FROM acsuball s WHERE s.acmastid IN (SELECT memid FROM partymast WHERE r = 0);

-- Standing instructions: a transfer from one account (Dr) to another (Cr) until stopped (IsStop 1). StInstRef holds
-- what an instruction is to transfer (StiIn) and what it has transferred (StiOut); a balance left means it is running.
ALTER TABLE stinstmast ADD COLUMN IF NOT EXISTS locid varchar(50), ADD COLUMN IF NOT EXISTS edt timestamp;
CREATE TABLE stinstref (stinstrefid varchar(50) PRIMARY KEY, stinstmastid varchar(50), dt date, stiin numeric DEFAULT 0, stiout numeric DEFAULT 0,
    r integer DEFAULT 0, t integer DEFAULT 0);
DROP VIEW stinstall;
CREATE VIEW stinstall AS
    SELECT m.*, dr.acparentname AS dracparentname, dr.acpfix AS dracpfix, dr.acparentnamek AS dracparentnamek, dr.account AS draccount,
        cr.acparentname AS cracparentname, cr.acpfix AS cracpfix, cr.account AS craccount
    FROM stinstmast m LEFT JOIN acsub dr ON dr.acmastid = m.dracsubid LEFT JOIN acsub cr ON cr.acmastid = m.cracsubid WHERE m.r = 0 AND m.t = 0;
CREATE VIEW stinstrefsum AS SELECT stinstmastid, t, SUM(stiin) AS stiin, SUM(stiout) AS stiout FROM stinstref WHERE r = 0 GROUP BY stinstmastid, t;

-- Cash transaction report (CTR): cash bills (Billmast.VctypeId = vctypeid; '#1' receipts count their credits, others
-- their debits) from fdt to tdt on deposit accounts meeting wheremastcondi (on DEPOSITVIEWALL), the bills meeting
-- wheretrancondi (on Billmast/Voucher); one line per account and bill with Amt the counted amount.
CREATE TYPE ctrrow AS (acparentid varchar, acparentname varchar, acmastid varchar, account varchar, partymastid varchar, partyno varchar,
    name varchar, pname varchar, prelation varchar, doorno varchar, add1 varchar, add2 varchar, add3 varchar, post varchar, pincode varchar,
    panno varchar, locid varchar, brpfix varchar, billmastid varchar, dt date, amt numeric, cr numeric, dr numeric, bal numeric);
CREATE FUNCTION ctrlines(wheremastcondi text, wheretrancondi text, fdt timestamp, tdt timestamp, vctypeid text)
RETURNS TABLE (acsubid varchar, billmastid varchar, dt date, amt numeric, cr numeric, dr numeric) AS $$
BEGIN
    RETURN QUERY EXECUTE format('SELECT voucher.acsubid, billmast.billmastid, billmast.dt, SUM(CASE WHEN $1 = ''#1'' THEN voucher.cr ELSE voucher.dr END),'
        || ' SUM(voucher.cr), SUM(voucher.dr) FROM billmast JOIN voucher ON voucher.billmastid = billmast.billmastid'
        || ' WHERE billmast.r = 0 AND billmast.t = 0 AND voucher.r = 0 AND voucher.t = 0 AND voucher.acmastid = voucher.acheadid'
        || ' AND billmast.vctypeid = $1 AND billmast.dt >= $2::date AND billmast.dt <= $3::date AND (%s)'
        || ' AND voucher.acsubid IN (SELECT depositviewall.acmastid FROM depositviewall WHERE %s)'
        || ' GROUP BY voucher.acsubid, billmast.billmastid, billmast.dt', wheretrancondi, wheremastcondi) USING vctypeid, fdt, tdt;
END $$ LANGUAGE plpgsql STABLE;
-- Accounts whose cash total reaches ctrlimitamount (isallac 1: their customer's total over all accounts), one row per
-- account with its totals (issummerised 1) or per bill (0), with the balance on tdt
CREATE FUNCTION getctrlist(wheremastcondi text, wheretrancondi text, fdt timestamp, tdt timestamp, vctypeid text, isallac smallint,
    ctrlimitamount numeric, issummerised smallint, yrstartdt timestamp) RETURNS SETOF ctrrow AS $$
    WITH l AS (SELECT * FROM ctrlines(wheremastcondi, wheretrancondi, fdt, tdt, vctypeid)),
    a AS (SELECT d.*, s.amt, s.cr, s.dr, SUM(s.amt) OVER (PARTITION BY CASE WHEN isallac = 1 THEN COALESCE(d.partymastid, d.acmastid) ELSE d.acmastid END) AS tot
        FROM (SELECT acsubid, SUM(amt) AS amt, SUM(cr) AS cr, SUM(dr) AS dr FROM l GROUP BY acsubid) s JOIN depositviewall d ON d.acmastid = s.acsubid)
    SELECT a.acparentid, a.acparentname, a.acmastid, a.account, a.partymastid, a.partyno, a.name, a.pname, a.prelation, a.doorno, a.add1,
        a.add2, a.add3, a.post, a.pincode, a.panno, a.locid, a.brpfix, l.billmastid, l.dt, COALESCE(l.amt, a.amt), COALESCE(l.cr, a.cr),
        COALESCE(l.dr, a.dr), dbo.subacclbal(a.acmastid, a.acparentid, tdt, to_char(yrstartdt, 'YYYY-MM-DD'), '#ALL', '#ALL')
    FROM a LEFT JOIN l ON issummerised = 0 AND l.acsubid = a.acmastid
    WHERE a.tot >= ctrlimitamount
    ORDER BY a.brpfix, a.acparentname, a.pfix, a.vcno, a.sfix, l.dt;
$$ LANGUAGE sql STABLE;
-- The single cash bills of an account reaching ctrlimitamount, with the balance on the bill's day
CREATE FUNCTION getctrtranlist(wheremastcondi text, wheretrancondi text, fdt timestamp, tdt timestamp, vctypeid text, ctrlimitamount numeric)
RETURNS SETOF ctrrow AS $$
    SELECT d.acparentid, d.acparentname, d.acmastid, d.account, d.partymastid, d.partyno, d.name, d.pname, d.prelation, d.doorno, d.add1,
        d.add2, d.add3, d.post, d.pincode, d.panno, d.locid, d.brpfix, l.billmastid, l.dt, l.amt, l.cr, l.dr,
        dbo.subacclbal(d.acmastid, d.acparentid, l.dt, '', '#ALL', '#ALL')
    FROM ctrlines(wheremastcondi, wheretrancondi, fdt, tdt, vctypeid) l JOIN depositviewall d ON d.acmastid = l.acsubid
    WHERE l.amt >= ctrlimitamount
    ORDER BY l.dt, d.brpfix, d.acparentname, d.pfix, d.vcno, d.sfix;
$$ LANGUAGE sql STABLE;

-- Interest due list and interest-paid register ----------------------------
-- Row types of the two procedures: deposit accounts (DepositViewAll) with the figures they add.
-- The procedures fill them by column name, so columns added to DepositViewAll later do no harm.
CREATE VIEW sbintrow AS SELECT d.*, 0::numeric AS bal, NULL::date AS _intfromdt, 0::numeric AS amount FROM depositviewall d WHERE false;
CREATE VIEW dpintpaidrow AS SELECT d.*, 0::numeric AS drint, 0::numeric AS dropint, 0::numeric AS crint, 0::numeric AS totpaidint
    FROM depositviewall d WHERE false;
-- Savings interest (AMOUNT) of the accounts meeting wherecondi (on DepositViewAll) from fdt (null: the day after the
-- interest last paid, else the opening) to tdt, never before the branch's book-begin date, on day-end balances, at
-- intrate (0: the account's rate).
-- intcalctype 0: the sum of the months' minimum balances at rate/1200; 1: each month's minimum for its days at rate/36500;
-- 2: each day's balance at rate/36500. A month's minimum runs from its day fdays to its day tdays (0: its last).
-- Balances below #CM309 (#CM310 with a cheque facility) earn nothing; a period starting at book-begin adds the
-- opening product and interest (AcOp). Rounded to the rupee; AMOUNT is 0 below #CM308.
CREATE FUNCTION getsbint(acparentid text, wherecondi text, fdt timestamp, tdt timestamp, intcalctype smallint, fdays smallint,
    intrate numeric, yrstartdt timestamp, tdays smallint) RETURNS SETOF sbintrow AS $$
DECLARE
    lmtsb numeric := COALESCE((SELECT numvalue FROM configmast WHERE configmastid = '#CM309'), 0);
    lmtcq numeric := COALESCE((SELECT numvalue FROM configmast WHERE configmastid = '#CM310'), 0);
    intlmt numeric := COALESCE((SELECT numvalue FROM configmast WHERE configmastid = '#CM308'), 0);
BEGIN
    RETURN QUERY EXECUTE format($q$
    WITH ac AS (
        SELECT depositviewall.*, l.bookbegindt AS bb, COALESCE(o.opproduct, 0) AS opproduct, COALESCE(o.opint, 0) AS opint,
            CASE WHEN depositviewall.iscqfacilty = 1 THEN $5 ELSE $6 END AS lmt, COALESCE(NULLIF($10, 0), depositviewall.intrate) AS rate,
            GREATEST(COALESCE($1::date, (SELECT MAX(i.tilldt) + 1 FROM vodepodetall i WHERE i.acsubid = depositviewall.acmastid
                AND (i.elementid = '#INT-NORMAL' OR i.trintprince = 1) AND i.tilldt <= $2), depositviewall.acopendt), l.bookbegindt) AS f
        FROM depositviewall JOIN locsec l ON l.locsecid = depositviewall.locid
            LEFT JOIN acop o ON o.acmastid = depositviewall.acmastid AND o.r = 0
        WHERE %s),
    day AS (
        SELECT ac.acmastid, g::date AS dt, dbo.subacopbal(ac.acmastid, ac.acparentid, ac.f, $3, '#ALL', '#ALL')
            + SUM(COALESCE(t.net, 0)) OVER (PARTITION BY ac.acmastid ORDER BY g) AS bal
        FROM ac CROSS JOIN generate_series(ac.f, $2, interval '1 day') g
        LEFT JOIN (SELECT v.acsubid, b.dt, SUM(v.cr - v.dr) AS net FROM voucher v JOIN billmast b ON b.billmastid = v.billmastid
            WHERE v.acmastid = $4 AND v.acheadid = $4 AND v.r = 0 AND b.r = 0 AND b.t IN (0, -1) GROUP BY v.acsubid, b.dt) t
            ON t.acsubid = ac.acmastid AND t.dt = g::date),
    mon AS (
        SELECT acmastid, COUNT(*) AS days,
            MIN(bal) FILTER (WHERE EXTRACT(DAY FROM dt) >= $7 AND ($8 = 0 OR EXTRACT(DAY FROM dt) <= $8)) AS minbal
        FROM day GROUP BY acmastid, date_trunc('month', dt)),
    intr AS (
        SELECT ac.acmastid, round(CASE $9
            WHEN 2 THEN (SELECT COALESCE(SUM(d.bal), 0) FROM day d WHERE d.acmastid = ac.acmastid AND d.bal >= ac.lmt) * ac.rate / 36500
            WHEN 1 THEN (SELECT COALESCE(SUM(m.minbal * m.days), 0) FROM mon m WHERE m.acmastid = ac.acmastid AND m.minbal >= ac.lmt) * ac.rate / 36500
            ELSE ((SELECT COALESCE(SUM(m.minbal), 0) FROM mon m WHERE m.acmastid = ac.acmastid AND m.minbal >= ac.lmt)
                + CASE WHEN ac.f = ac.bb THEN ac.opproduct ELSE 0 END) * ac.rate / 1200 END
            + CASE WHEN ac.f = ac.bb THEN ac.opint ELSE 0 END) AS interest
        FROM ac)
    SELECT (jsonb_populate_record(NULL::sbintrow, to_jsonb(ac) || jsonb_build_object('_intfromdt', ac.f,
        'bal', dbo.subacclbal(ac.acmastid, ac.acparentid, $2, $3, '#ALL', '#ALL'),
        'amount', CASE WHEN i.interest >= $11 THEN i.interest ELSE 0 END))).*
    FROM ac JOIN intr i ON i.acmastid = ac.acmastid ORDER BY ac.brpfix, ac.pfix, ac.vcno, ac.sfix
    $q$, wherecondi) USING fdt, tdt, yrstartdt::date::text, acparentid, lmtcq, lmtsb, fdays, tdays, intcalctype, intrate, intlmt;
END
$$ LANGUAGE plpgsql STABLE;
-- Interest paid to the accounts meeting wheremastcondi (on DepositViewAll) by the bills dated fdt to tdt: DRINT paid
-- (a bill that pays no interest but credits it to the principal counts that), CRINT taken back, DROPINT paid before the
-- books began (AcOp.OpPaidInt) to the accounts meeting whereopcondi; TOTPAIDINT = DRINT + DROPINT - CRINT. Customers
-- whose total is below intlimitaamount are left out; issummerised 1 gives one row per customer.
CREATE FUNCTION getdpintpaidlist(wheremastcondi text, whereopcondi text, fdt timestamp, tdt timestamp, intlimitaamount numeric,
    issummerised smallint) RETURNS SETOF dpintpaidrow AS $$
DECLARE
    paid text := format($q$
    WITH bill AS (
        SELECT i.acsubid, SUM(CASE WHEN i.elementid IN ('#INT-NORMAL', '#INT-BONUS') THEN i.dr ELSE 0 END) AS dr,
            SUM(CASE WHEN i.elementid IN ('#INT-NORMAL', '#INT-BONUS') THEN i.cr ELSE 0 END) AS cr,
            SUM(CASE WHEN i.elementid = '#PRINCIPLE' AND i.trintprince = 1 THEN i.cr - i.dr ELSE 0 END) AS topr
        FROM vodepodetall i WHERE i.vodt >= $1 AND i.vodt <= $2 GROUP BY i.acsubid, i.billmastid),
    ac AS (
        SELECT depositviewall.*, COALESCE(b.drint, 0) AS drint, COALESCE(b.crint, 0) AS crint,
            CASE WHEN (%s) THEN COALESCE(o.oppaidint, 0) ELSE 0 END AS dropint
        FROM depositviewall LEFT JOIN acop o ON o.acmastid = depositviewall.acmastid AND o.r = 0
            LEFT JOIN (SELECT acsubid, SUM(dr + CASE WHEN dr = cr THEN topr ELSE 0 END) AS drint, SUM(cr) AS crint
                FROM bill GROUP BY acsubid) b ON b.acsubid = depositviewall.acmastid
        WHERE %s),
    paid AS (
        SELECT ac.*, ac.drint + ac.dropint - ac.crint AS totpaidint,
            SUM(ac.drint + ac.dropint - ac.crint) OVER (PARTITION BY ac.partymastid) AS partyint
        FROM ac WHERE ac.drint <> 0 OR ac.crint <> 0 OR ac.dropint <> 0)
    $q$, whereopcondi, wheremastcondi);
BEGIN
    IF issummerised = 1 THEN
        RETURN QUERY EXECUTE paid || $q$
        SELECT (jsonb_populate_record(NULL::dpintpaidrow, to_jsonb(p) || jsonb_build_object('partynovcno', p.vcno, 'dpamt', s.dpamt,
            'drint', s.drint, 'dropint', s.dropint, 'crint', s.crint, 'totpaidint', s.totpaidint))).*
        FROM (SELECT partymastid, SUM(dpamt) AS dpamt, SUM(drint) AS drint, SUM(dropint) AS dropint, SUM(crint) AS crint,
                SUM(totpaidint) AS totpaidint FROM paid GROUP BY partymastid) s
            JOIN partymast p ON p.partymastid = s.partymastid
        WHERE s.totpaidint >= $3 ORDER BY p.name, p.partymastid
        $q$ USING fdt, tdt, intlimitaamount;
    ELSE
        RETURN QUERY EXECUTE paid || $q$
        SELECT (jsonb_populate_record(NULL::dpintpaidrow, to_jsonb(paid))).* FROM paid WHERE paid.partyint >= $3
        ORDER BY paid.name, paid.partymastid, paid.acparentname, paid.pfix, paid.vcno, paid.sfix
        $q$ USING fdt, tdt, intlimitaamount;
    END IF;
END
$$ LANGUAGE plpgsql STABLE;

-- Interest and instalment schedules; renewal and new deposits from old ones ----
-- A renewal copies the account's own fields from its DepositViewAll row (createNewDepositMaster): the columns
-- above (AcSubAll's as they were then), then contact, creator, QuickAdd, member and standing-instruction fields
CREATE OR REPLACE VIEW depositviewall AS SELECT s.acmastid, s.acparentid, s.acactid, s.acsuperid, s.acparentname, s.acpfix, s.account,
    s.name, s.pfix, s.vcno, s.sfix, s.shortac, s.eccno, s.locid, s.secid, s.phid, s.mid, s.acopendt, s.type, s.isclosed, s.balsheet,
    s.hassubac, s.linksub, s.partymastid, s.r, s.t, s.tno, s.collectoracid, s.collectorsubid, s.operatepartyid, s.operatetype,
    s.operatenos, s.activetype, s.freezetype, s.srcitizen, s.staff, s.director, s.iswidow, s.ishandicap, s.isexservice, s.isinstitute,
    s.cfmastid, s.acsubbaseid, s.partyno, s.pname, s.prelation, s.salute, s.sex, s.birthdt, s.minor, s.doorno, s.add1, s.add2, s.add3,
    s.post, s.pincode, s.panno, s.aadharidno, s.email, s.mobilecode, s.mobileno, s.resphonecode, s.resphoneno, s.officephonecode,
    s.officephoneno, s.areaname, s.occupationname, s.designationname, s.categoryid, s.categoryname, s.casteid, s.memberno,
    s.pripartymastid, s.villageid, s.intropartyid, s.introname, s.acparentnamek, s.brname, s.brpfix, s.printorder, d.depositid, d.dt,
    d.acopcqno, d.inttrachead, d.inttracno, d.riskcode, d.rnwacmastid, d.rnwacsubid, d.intfromdt, d.intshdlstartdt, d.inttoprstartdt,
    d.matdt, d.acopmode, d.bonusaplcbl, d.dpunit, d.instprd, d.instprdtype, d.intcalprdtype, d.intpaytype, d.introundoff, d.inttopr,
    d.inttrprdtype, d.inttype, d.intwlprd, d.intwlprdtype, d.itransprd, d.itransprdtype, d.isautorenew, d.iscalcpint, d.iscqfacilty,
    d.isdisint, d.isinttr, d.isjointac, d.ispermntdp, d.isrnmulti, d.isshdleom, d.iswithoutint, d.prdd, d.prdm, d.prdy, d.baseintrate,
    d.bonusintrate, d.discriintamt, d.discriintrate, d.dpamt, d.dpunitrate, d.instamt, d.intrate, d.intrateu, d.intrateper, d.matamt,
    d.pintrate, d.pintrateper, d.slabintrate, d.discrreason, d.oldacno, COALESCE(p.memid, x.partymemid) AS memid, p.orgmastid,
    p.orgbrmastid, COALESCE(x.billmastid, CASE WHEN s.isclosed = 1 THEN (SELECT v.billmastid FROM voucher v JOIN billmast b
    ON b.billmastid = v.billmastid WHERE v.acsubid = s.acmastid AND v.acmastid = s.acparentid AND v.dr <> 0 AND v.r = 0 AND b.r = 0
    ORDER BY b.dt DESC LIMIT 1) END) AS billmastid, x.referpartyid, a.pzero, h.drcr, p.vcno AS partynovcno, m.acpfix AS memacpfix,
    m.shortac AS memshortac, p.gnpartymastid, p.eduid, p.pfno, p.partyrefno, p.comaddressid, p.bmrno, p.bmrdt,
    a.contactperson, a.uc, a.ucid, a.quickadd, x.partymemid, x.ignorepay, x.ignorepayd, x.isstndinstuyn
    FROM acsuball s JOIN depositview d ON d.acmastid = s.acmastid JOIN acmast a ON a.acmastid = s.acmastid JOIN acmast h
    ON h.acmastid = s.acparentid LEFT JOIN acextra x ON x.acmastid = s.acmastid AND x.r = 0 LEFT JOIN partymast p
    ON p.partymastid = s.partymastid LEFT JOIN acsub m ON m.acmastid = p.memid;
-- Loan sub-accounts (heads under the loans group) that deposits are pledged to; a renewal carries their pledges over
CREATE OR REPLACE VIEW loanviewall AS SELECT * FROM acsuball WHERE acsuperid = '#ACMASLOANS';
-- Bills of the automatic runs (BillExtra.ReportID '#DPARNW' auto-renewal, '#TRMFD' matured transfer), numbered, with their users
ALTER TABLE billmast ADD COLUMN IF NOT EXISTS pfix varchar(20) DEFAULT '', ADD COLUMN IF NOT EXISTS vcno integer DEFAULT 0,
    ADD COLUMN IF NOT EXISTS sfix varchar(20) DEFAULT '', ADD COLUMN IF NOT EXISTS totdr numeric DEFAULT 0,
    ADD COLUMN IF NOT EXISTS ucid varchar(50), ADD COLUMN IF NOT EXISTS uid varchar(50), ADD COLUMN IF NOT EXISTS aid varchar(50),
    ADD COLUMN IF NOT EXISTS ap varchar(100);
