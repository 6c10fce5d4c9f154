-- Fenrinor meter database: schema of the EF Core model in Shared/MeterDatabase and its seed rows.
-- The build runs: sqlite3 Databases/Fenrinor-Meter-Database.sqlite < Databases/Fenrinor-Meter-Database.sql
--
-- Users (userPassword = UTEncrypt.Encrypt(password) of this build, run under Mono):
--   admin / admin   administrator, language en-US
--   user  / user    language de-DE
--   guest / guest   language en-US, in no meter type group: no rights to any meter type
-- Meter passwords (mopPassword, encrypted the same way):
--   ModeCPassword 00000000 (P1 in programming mode), Password1 11111111 (writes), Password2 22222222 (resets)
-- Identification lines that the meter types fit:
--   /KAM5MT100  stand-in meter (stubs/MeterStandIn); two meter types fit it, so the user chooses one
--   /WIG5GT200  session file Sessions/Session.xml (File stack)
-- The meter type group's default address is 12345678: after the group is chosen in the protocol settings
-- the ident request is "/?12345678!", otherwise "/?!" (or "/?<DeviceAddress>!").
--
-- Names: moType = UTEnums.MoTypes, matName = MoActions (READ, WRITE, RESET),
-- matAccessType = MoAccessTypes (R, W), clType = LayerType. Flags are INTEGER, 1 = true.
-- Languages are matched exactly: en-US, de-DE.

PRAGMA foreign_keys = ON;
BEGIN TRANSACTION;

-------------------------------------------------------------------------------------------------------
-- Schema: table = DbSet name, column = property name, as EF Core 3.1 creates it from the model
-- (GenerateCreateScript): required relations cascade, ClientSetNull and optional ones restrict.
-------------------------------------------------------------------------------------------------------

CREATE TABLE DatabaseVersion (
    dvId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    dvContentVersion TEXT NOT NULL,
    dvStructureVersion TEXT NOT NULL DEFAULT ('0.0.1.0')
);

CREATE TABLE MeterTypeGroup (
    mtgId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    mtgDescription TEXT NOT NULL,
    mtgDefaultAddress TEXT NULL
);

CREATE TABLE MeterTypeGroupDescription (
    mtgdId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    mtgId INTEGER NOT NULL REFERENCES MeterTypeGroup (mtgId) ON DELETE CASCADE,
    mtgdLanguage TEXT NOT NULL,
    mtgdDescription TEXT NOT NULL
);
CREATE INDEX IXFK_MeterTypeGroupDescription_MeterTypeGroup ON MeterTypeGroupDescription (mtgId);

CREATE TABLE User (
    userId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    userName TEXT NOT NULL,
    userPassword TEXT NOT NULL,
    userLanguage TEXT NOT NULL,
    userIsAdministrator INTEGER NULL
);

CREATE TABLE UserXMeterTypeGroup (
    userId INTEGER NOT NULL REFERENCES User (userId) ON DELETE CASCADE,
    mtgId INTEGER NOT NULL REFERENCES MeterTypeGroup (mtgId) ON DELETE CASCADE,
    PRIMARY KEY (userId, mtgId)
);
CREATE INDEX IXFK_UserXMeterTypeGroup_MeterTypeGroup ON UserXMeterTypeGroup (mtgId);
CREATE INDEX IXFK_UserXMeterTypeGroup_User ON UserXMeterTypeGroup (userId);

CREATE TABLE MeterType (
    mtId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    mtDescription TEXT NOT NULL,
    mtVDEWRegEx TEXT NULL,
    mtManufacturerCode TEXT NULL,
    mtMeterTypeCode TEXT NULL,
    mtMeterObjectCode TEXT NULL,
    mtMeterObjectValue TEXT NULL,
    uniprogDefaultAddress TEXT NULL,
    mtgId INTEGER NULL REFERENCES MeterTypeGroup (mtgId) ON DELETE RESTRICT
);
CREATE INDEX IX_MeterType_mtgId ON MeterType (mtgId);

CREATE TABLE MeterTypeDescription (
    mtdId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    mtId INTEGER NOT NULL REFERENCES MeterType (mtId) ON DELETE CASCADE,
    mtdDescription TEXT NOT NULL,
    mtdImage TEXT NOT NULL,
    mtdLanguage TEXT NOT NULL
);
CREATE INDEX IXFK_MeterTypeDescription_MeterType ON MeterTypeDescription (mtId);

CREATE TABLE MeterTypeVersion (
    mtvId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    mtId INTEGER NOT NULL REFERENCES MeterType (mtId) ON DELETE CASCADE,
    mtvVersion TEXT NOT NULL
);
CREATE INDEX IXFK_MeterTypeVersion_MeterType ON MeterTypeVersion (mtId);

CREATE TABLE MeterFunctionImage (
    mfiId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    mfiName TEXT NOT NULL,
    mfiImage BLOB NULL,
    mfiIsDefault INTEGER NOT NULL
);

CREATE TABLE MeterFunction (
    mfId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    mfParentId INTEGER NULL REFERENCES MeterFunction (mfId) ON DELETE RESTRICT,
    mfiId INTEGER NULL REFERENCES MeterFunctionImage (mfiId) ON DELETE RESTRICT,
    mfDescription TEXT NOT NULL
);
CREATE INDEX IX_MeterFunction_mfParentId ON MeterFunction (mfParentId);
CREATE INDEX IX_MeterFunction_mfiId ON MeterFunction (mfiId);

CREATE TABLE MeterFunctionDescription (
    mfdId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    mfId INTEGER NOT NULL REFERENCES MeterFunction (mfId) ON DELETE CASCADE,
    mfdLanguage TEXT NOT NULL,
    mfdDescription TEXT NOT NULL
);
CREATE INDEX IXFK_MeterFunctionDescription_MeterFunction ON MeterFunctionDescription (mfId);

CREATE TABLE MeterObjectCategory (
    mocId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    mocDescription TEXT NOT NULL
);

CREATE TABLE MeterObjectCategoryDescription (
    mocdId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    mocId INTEGER NOT NULL REFERENCES MeterObjectCategory (mocId) ON DELETE CASCADE,
    mocdLanguage TEXT NOT NULL,
    mocdDescription TEXT NOT NULL
);
CREATE INDEX IXFK_MeterObjectCategoryDescription_MeterObjectCategory ON MeterObjectCategoryDescription (mocId);

CREATE TABLE TypeEnumeration (
    teId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    teName TEXT NOT NULL
);

CREATE TABLE TypeEnumerationValue (
    tevId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    teId INTEGER NOT NULL REFERENCES TypeEnumeration (teId) ON DELETE CASCADE,
    tevName TEXT NOT NULL
);
CREATE INDEX IXFK_TypeEnumerationValue_TypeEnumeration ON TypeEnumerationValue (teId);

CREATE TABLE TypeEnumerationValueDescription (
    tevdId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    tevId INTEGER NOT NULL REFERENCES TypeEnumerationValue (tevId) ON DELETE CASCADE,
    tevdLanguage TEXT NOT NULL,
    tevdName TEXT NOT NULL
);
CREATE INDEX IXFK_TypeEnumerationValueDescription_TypeEnumerationValue ON TypeEnumerationValueDescription (tevId);

CREATE TABLE MeterObject (
    moId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    mocId INTEGER NULL REFERENCES MeterObjectCategory (mocId) ON DELETE RESTRICT,
    mfId INTEGER NULL REFERENCES MeterFunction (mfId) ON DELETE RESTRICT,
    teId INTEGER NULL REFERENCES TypeEnumeration (teId) ON DELETE RESTRICT,
    moCode TEXT NOT NULL,
    moType TEXT NOT NULL,
    moUnit TEXT NOT NULL,
    moFactor REAL NOT NULL,
    moFormat TEXT NOT NULL,
    moName TEXT NULL,
    moDescription TEXT NOT NULL,
    moSecUnit TEXT NULL,
    moSecFormat TEXT NULL,
    moFormulaPrimToSec TEXT NULL,
    moFormulaSecToPrim TEXT NULL
);
CREATE INDEX IXFK_MeterObject_MeterObjectCategory ON MeterObject (mocId);
CREATE INDEX IXFK_MeterObject_TypeEnumeration ON MeterObject (teId);
CREATE INDEX IX_MeterObject_mfId ON MeterObject (mfId);

CREATE TABLE MeterObjectDescription (
    modId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    moId INTEGER NOT NULL REFERENCES MeterObject (moId) ON DELETE CASCADE,
    modLanguage TEXT NOT NULL,
    modDescription TEXT NOT NULL,
    modName TEXT NULL
);
CREATE INDEX IXFK_MeterObjectDescription_MeterObject ON MeterObjectDescription (moId);

CREATE TABLE MeterObjectInterval (
    moiId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    moId INTEGER NOT NULL REFERENCES MeterObject (moId) ON DELETE CASCADE,
    moiMinUsed INTEGER NULL,
    moiMin INTEGER NULL,
    moiMinIncl INTEGER NULL,
    moiMaxUsed INTEGER NULL,
    moiMax INTEGER NULL,
    moiMaxIncl INTEGER NULL
);
CREATE INDEX IXFK_MeterObjectInterval_MeterObject ON MeterObjectInterval (moId);

CREATE TABLE MeterObjectUnusualFormat (
    moufId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    mtId INTEGER NOT NULL REFERENCES MeterType (mtId) ON DELETE CASCADE,
    moId INTEGER NOT NULL REFERENCES MeterObject (moId) ON DELETE CASCADE,
    moufFormat TEXT NOT NULL
);
CREATE INDEX IXFK_MeterObjectUnusualFormat_MeterObject ON MeterObjectUnusualFormat (moId);
CREATE INDEX IXFK_MeterObjectUnusualFormat_MeterType ON MeterObjectUnusualFormat (mtId);

CREATE TABLE MeterObject_has_MeterTypeVersion (
    mo_has_mtvId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    moId INTEGER NOT NULL REFERENCES MeterObject (moId) ON DELETE RESTRICT,
    mtvId INTEGER NOT NULL REFERENCES MeterTypeVersion (mtvId) ON DELETE CASCADE
);
CREATE INDEX IXFK_MeterObject_has_MeterTypeVersion_MeterTypeVersion ON MeterObject_has_MeterTypeVersion (mtvId);
CREATE INDEX IX_MeterObject_has_MeterTypeVersion_moId ON MeterObject_has_MeterTypeVersion (moId);

CREATE TABLE MeterType_has_MeterObject (
    mt_has_moId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    mtId INTEGER NOT NULL REFERENCES MeterType (mtId) ON DELETE CASCADE,
    moId INTEGER NOT NULL REFERENCES MeterObject (moId) ON DELETE CASCADE,
    moRead INTEGER NOT NULL,
    moWrite INTEGER NOT NULL
);
CREATE INDEX IXFK_MeterType_has_MeterObject_MeterObject ON MeterType_has_MeterObject (moId);
CREATE INDEX IXFK_MeterType_has_MeterObject_MeterType ON MeterType_has_MeterObject (mtId);

CREATE TABLE MeterActionType (
    matId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    matName TEXT NOT NULL,
    matAccessType TEXT NOT NULL
);

CREATE TABLE MeterObjectPassword (
    mopId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    mopPasswordName TEXT NOT NULL,
    mopPassword TEXT NOT NULL,
    uniprogParamCode TEXT NULL
);

CREATE TABLE MeterObjectPasswordDescription (
    mopdId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    mopId INTEGER NOT NULL REFERENCES MeterObjectPassword (mopId) ON DELETE CASCADE,
    mopdPasswordName TEXT NOT NULL,
    mopdLanguage TEXT NOT NULL
);
CREATE INDEX IXFK_MeterObjectPasswordDescription_MeterObjectPassword ON MeterObjectPasswordDescription (mopId);

CREATE TABLE MeterAction (
    maId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    mopId INTEGER NULL REFERENCES MeterObjectPassword (mopId) ON DELETE RESTRICT,
    moId INTEGER NOT NULL REFERENCES MeterObject (moId) ON DELETE CASCADE,
    matId INTEGER NOT NULL REFERENCES MeterActionType (matId) ON DELETE RESTRICT
);
CREATE INDEX IXFK_MeterAction_MeterObject ON MeterAction (moId);
CREATE INDEX IX_MeterAction_matId ON MeterAction (matId);
CREATE INDEX IX_MeterAction_mopId ON MeterAction (mopId);

CREATE TABLE UniprogMeterObject (
    umoId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    moId INTEGER NOT NULL REFERENCES MeterObject (moId) ON DELETE CASCADE,
    umoProgrammable INTEGER NOT NULL,
    umoParamCode TEXT NOT NULL,
    umoPreconditionCheck INTEGER NOT NULL,
    umoReport INTEGER NOT NULL,
    umoWriteOnce INTEGER NOT NULL,
    umoPriority INTEGER NULL,
    mtId INTEGER NULL REFERENCES MeterType (mtId) ON DELETE CASCADE
);
CREATE INDEX IXFK_UniprogMeterObject_MeterObject ON UniprogMeterObject (moId);
CREATE INDEX IXFK_UniprogMeterObject_MeterType ON UniprogMeterObject (mtId);

CREATE TABLE ErrorCode (
    ecId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    ecErrorId TEXT NOT NULL,
    ecDescription TEXT NOT NULL,
    ecCaption TEXT NOT NULL
);

CREATE TABLE ErrorCodeDescription (
    ecdId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    ecId INTEGER NOT NULL REFERENCES ErrorCode (ecId) ON DELETE CASCADE,
    ecdLanguage TEXT NOT NULL,
    ecdDescription TEXT NOT NULL,
    ecdCaption TEXT NOT NULL
);
CREATE INDEX IXFK_ErrorCodeDescription_ErrorCode ON ErrorCodeDescription (ecId);

CREATE TABLE Modbus (
    mbId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    mbAsciiCommand TEXT NOT NULL,
    mbRtuCommand TEXT NOT NULL,
    mbCommandTimeout INTEGER NOT NULL,
    mbSendCommand INTEGER NOT NULL,
    mbType TEXT NOT NULL,
    mbBaudRate TEXT NOT NULL
);

CREATE TABLE ConnectionStack (
    csId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    csName TEXT NOT NULL,
    csType TEXT NULL
);

CREATE TABLE ConnectionLayer (
    clId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    csId INTEGER NOT NULL REFERENCES ConnectionStack (csId) ON DELETE RESTRICT,
    clType TEXT NOT NULL,
    clIndex INTEGER NOT NULL
);
CREATE INDEX IX_ConnectionLayer_csId ON ConnectionLayer (csId);

CREATE TABLE ConnectionProperty (
    cpId INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,
    clId INTEGER NOT NULL REFERENCES ConnectionLayer (clId) ON DELETE RESTRICT,
    cpKey TEXT NOT NULL,
    cpValue TEXT NULL
);
CREATE INDEX IX_ConnectionProperty_clId ON ConnectionProperty (clId);

-------------------------------------------------------------------------------------------------------
-- Version, users, meter type group
-------------------------------------------------------------------------------------------------------

INSERT INTO DatabaseVersion (dvId, dvContentVersion, dvStructureVersion) VALUES (1, '1.0.0.0', '2.0.15.0');

INSERT INTO MeterTypeGroup (mtgId, mtgDescription, mtgDefaultAddress) VALUES (1, 'IEC 62056-21 meters', '12345678');
INSERT INTO MeterTypeGroupDescription (mtgId, mtgdLanguage, mtgdDescription) VALUES
    (1, 'en-US', 'IEC 62056-21 meters'),
    (1, 'de-DE', 'IEC 62056-21 Zähler');

INSERT INTO User (userId, userName, userPassword, userLanguage, userIsAdministrator) VALUES
    (1, 'admin', 'cjiqGXRlDHLJc2+sCPHmWw==', 'en-US', 1),
    (2, 'user',  'BnWNO/4RCRkldgfluPuq4Q==', 'de-DE', 0),
    (3, 'guest', 'Su/3LC+XXwhJB9b/KaRGBQ==', 'en-US', 0);
INSERT INTO UserXMeterTypeGroup (userId, mtgId) VALUES (1, 1), (2, 1);

-------------------------------------------------------------------------------------------------------
-- Meter types. MeterDiscovery takes a type when its regex matches the identification line and the
-- groups ManufacturerCode and MeterTypeCode equal mtManufacturerCode and mtMeterTypeCode.
-- Types 1 and 2 both fit /KAM5MT100; type 3 fits /WIG5GT200.
-------------------------------------------------------------------------------------------------------

INSERT INTO MeterType (mtId, mtDescription, mtVDEWRegEx, mtManufacturerCode, mtMeterTypeCode, mtgId) VALUES
    (1, 'MT100',       '^/(?<ManufacturerCode>[A-Z]{3})(?<Speed>\d)(?<MeterTypeCode>\w+)', 'KAM', 'MT100', 1),
    (2, 'MT100 basic', '^/(?<ManufacturerCode>[A-Z]{3})(?<Speed>\d)(?<MeterTypeCode>\w+)', 'KAM', 'MT100', 1),
    (3, 'GT200',       '^/(?<ManufacturerCode>[A-Z]{3})(?<Speed>\d)(?<MeterTypeCode>\w+)', 'WIG', 'GT200', 1);
INSERT INTO MeterTypeDescription (mtId, mtdLanguage, mtdDescription, mtdImage) VALUES
    (1, 'en-US', 'MT100 electricity meter with loggers', ''),
    (1, 'de-DE', 'MT100 Elektrizitätszähler mit Speichern', ''),
    (2, 'en-US', 'MT100 electricity meter, read only', ''),
    (2, 'de-DE', 'MT100 Elektrizitätszähler, nur lesen', ''),
    (3, 'en-US', 'GT200 gas volume converter', ''),
    (3, 'de-DE', 'GT200 Gas-Mengenumwerter', '');

-------------------------------------------------------------------------------------------------------
-- Function tree (groups and sub-functions); the tree finds functions by mfDescription, so each is unique.
-------------------------------------------------------------------------------------------------------

INSERT INTO MeterFunction (mfId, mfParentId, mfDescription) VALUES
    (1,  NULL, 'Identification'),
    (2,  NULL, 'Measurement'),
    (3,  2,    'Energy registers'),
    (4,  2,    'Billing data'),
    (5,  NULL, 'Settings'),
    (6,  5,    'Date and time'),
    (7,  5,    'Parameters'),
    (8,  5,    'Tariff scheduler'),
    (9,  NULL, 'Loggers'),
    (10, 9,    'Interval logger'),
    (11, 9,    'Historical logger'),
    (12, 9,    'Metrological logger'),
    (13, 9,    'Operational logger');
INSERT INTO MeterFunctionDescription (mfId, mfdLanguage, mfdDescription) VALUES
    (1,  'en-US', 'Identification'),      (1,  'de-DE', 'Identifikation'),
    (2,  'en-US', 'Measurement'),         (2,  'de-DE', 'Messung'),
    (3,  'en-US', 'Energy registers'),    (3,  'de-DE', 'Energieregister'),
    (4,  'en-US', 'Billing data'),        (4,  'de-DE', 'Abrechnungsdaten'),
    (5,  'en-US', 'Settings'),            (5,  'de-DE', 'Einstellungen'),
    (6,  'en-US', 'Date and time'),       (6,  'de-DE', 'Datum und Uhrzeit'),
    (7,  'en-US', 'Parameters'),          (7,  'de-DE', 'Parameter'),
    (8,  'en-US', 'Tariff scheduler'),    (8,  'de-DE', 'Tarifschaltuhr'),
    (9,  'en-US', 'Loggers'),             (9,  'de-DE', 'Speicher'),
    (10, 'en-US', 'Interval logger'),     (10, 'de-DE', 'Lastgangspeicher'),
    (11, 'en-US', 'Historical logger'),   (11, 'de-DE', 'Historischer Speicher'),
    (12, 'en-US', 'Metrological logger'), (12, 'de-DE', 'Eichtechnisches Logbuch'),
    (13, 'en-US', 'Operational logger'),  (13, 'de-DE', 'Betriebslogbuch');

INSERT INTO MeterObjectCategory (mocId, mocDescription) VALUES (1, 'Measurement'), (2, 'Settings');
INSERT INTO MeterObjectCategoryDescription (mocId, mocdLanguage, mocdDescription) VALUES
    (1, 'en-US', 'Measurement'), (1, 'de-DE', 'Messung'),
    (2, 'en-US', 'Settings'),    (2, 'de-DE', 'Einstellungen');

-- Enumeration used by C.51.0: the meter sends the key (tevName), the UI shows the text.
INSERT INTO TypeEnumeration (teId, teName) VALUES (1, 'DisplayMode');
INSERT INTO TypeEnumerationValue (tevId, teId, tevName) VALUES (1, 1, '0'), (2, 1, '1'), (3, 1, '2');
INSERT INTO TypeEnumerationValueDescription (tevId, tevdLanguage, tevdName) VALUES
    (1, 'en-US', 'Off'),       (1, 'de-DE', 'Aus'),
    (2, 'en-US', 'Standard'),  (2, 'de-DE', 'Standard'),
    (3, 'en-US', 'Extended'),  (3, 'de-DE', 'Erweitert');

-------------------------------------------------------------------------------------------------------
-- Meter objects: one of every value kind that 008 MeterObjectValueFactory builds.
-- Formats: I<len>[z], F<len>(<decimals>), S<len>[v] are parsed (011 FormatInfoParser, 008
-- MeterObjectFormatParser); DS7/TS7 are the session file's date/time forms (DST digit + yyMMdd /
-- HHmmss, 011 SessionFileHandler); the other kinds have no format rule.
-- Values on the wire (R5 code()(pwd) -> code(value)):
--   0.9.2 date "1yyMMdd" or "yyMMdd", 0.9.1 time "1HHmmss" or "HHmmss", 0.9.3 date-time "yyMMddHHmmss"
--   (a 13th leading DST digit allowed), C.5.0 hex "0010", C.90.12 "00002.00001.00000.00000".
-- Loggers are read with R6 in blocks; their header names column codes, and each column code must be
-- an object below (e.g. 0.9.2, 0.9.1, 1.8.0, 2.8.0, C.5.0).
-------------------------------------------------------------------------------------------------------

INSERT INTO MeterObject (moId, moCode, moType, moFormat, moUnit, moFactor, moName, moDescription, mfId, mocId, teId,
                         moSecUnit, moSecFormat, moFormulaPrimToSec, moFormulaSecToPrim) VALUES
    (1,  '0.0.0',   'String',             'S16',   '',    1, 'Meter number',          'Meter number (device address)',     1,  2,    NULL, NULL, NULL, NULL, NULL),
    (2,  'C.1.0',   'String',             'S8',    '',    1, 'Serial number',         'Serial number of the meter',        1,  NULL, NULL, NULL, NULL, NULL, NULL),
    (3,  '1.8.0',   'FixedPoint',         'F9(3)', 'kWh', 1, 'Active energy import',  'Active energy import, total',       3,  1,    NULL, NULL, NULL, NULL, NULL),
    (4,  '2.8.0',   'FixedPoint',         'F9(3)', 'kWh', 1, 'Active energy export',  'Active energy export, total',       3,  1,    NULL, NULL, NULL, NULL, NULL),
    (5,  'BD.0.0',  'BillingData',        '',      '',    1, 'Data readout',          'Billing data readout of the meter', 4,  1,    NULL, NULL, NULL, NULL, NULL),
    (6,  '0.9.1',   'Time',               'TS7',   '',    1, 'Time',                  'Time of the meter clock',           6,  2,    NULL, NULL, NULL, NULL, NULL),
    (7,  '0.9.2',   'Date',               'DS7',   '',    1, 'Date',                  'Date of the meter clock',           6,  2,    NULL, NULL, NULL, NULL, NULL),
    (8,  '0.9.3',   'DateTime',           'DS13',  '',    1, 'Date and time',         'Date and time of the last billing', 6,  2,    NULL, NULL, NULL, NULL, NULL),
    (9,  '0.4.2',   'Int',                'I4',    '',    1, 'Transformer ratio',     'Current transformer ratio',         7,  2,    NULL, NULL, NULL, NULL, NULL),
    (10, '1.35.0',  'FixedPoint',         'F6(2)', 'kW',  1, 'Demand threshold',      'Active power demand threshold',     7,  2,    NULL, 'W', 'F9(0)', '$prim$ * 1000', '$sec$ / 1000'),
    (11, 'C.51.0',  'String',             'S1',    '',    1, 'Display mode',          'Display mode (enumeration)',        7,  2,    1,    NULL, NULL, NULL, NULL),
    (12, 'C.5.0',   'BitField',           'H4',    '',    1, 'Status register',       'Status flags (hexadecimal)',        7,  2,    NULL, NULL, NULL, NULL, NULL),
    (13, 'C.3.1',   'Password',           'S8',    '',    1, 'Password level 1',      'Password level 1 (write only)',     7,  2,    NULL, NULL, NULL, NULL, NULL),
    (14, 'C.90.12', 'Scheduler',          'S23',   '',    1, 'Tariff switching',      'Tariff switching program',          8,  2,    NULL, NULL, NULL, NULL, NULL),
    (15, 'P.01',    'LoggerInterval',     '',      '',    1, 'Load profile',          'Interval logger (load profile)',    10, 1,    NULL, NULL, NULL, NULL, NULL),
    (16, 'P.02',    'LoggerHistorical',   '',      '',    1, 'Historical values',     'Historical logger (billing values)',11, 1,    NULL, NULL, NULL, NULL, NULL),
    (17, 'P.99',    'LoggerMetrological', '',      '',    1, 'Metrological log',      'Metrological logbook',              12, 1,    NULL, NULL, NULL, NULL, NULL),
    (18, 'P.98',    'LoggerOperational',  '',      '',    1, 'Operational log',       'Operational logbook',               13, 1,    NULL, NULL, NULL, NULL, NULL);

-- 1.35.0 may be written in the range 0 .. 500 kW.
INSERT INTO MeterObjectInterval (moId, moiMinUsed, moiMin, moiMinIncl, moiMaxUsed, moiMax, moiMaxIncl) VALUES
    (10, 1, 0, 1, 1, 500, 1);

INSERT INTO MeterObjectDescription (moId, modLanguage, modName, modDescription) VALUES
    (1,  'en-US', 'Meter number', 'Meter number (device address)'),
    (1,  'de-DE', 'Zählernummer', 'Zählernummer (Geräteadresse)'),
    (2,  'en-US', 'Serial number', 'Serial number of the meter'),
    (2,  'de-DE', 'Seriennummer', 'Seriennummer des Zählers'),
    (3,  'en-US', 'Active energy import', 'Active energy import, total'),
    (3,  'de-DE', 'Wirkenergie Bezug', 'Wirkenergie Bezug, gesamt'),
    (4,  'en-US', 'Active energy export', 'Active energy export, total'),
    (4,  'de-DE', 'Wirkenergie Lieferung', 'Wirkenergie Lieferung, gesamt'),
    (5,  'en-US', 'Data readout', 'Billing data readout of the meter'),
    (5,  'de-DE', 'Datenauslesung', 'Auslesung der Abrechnungsdaten'),
    (6,  'en-US', 'Time', 'Time of the meter clock'),
    (6,  'de-DE', 'Uhrzeit', 'Uhrzeit der Zähleruhr'),
    (7,  'en-US', 'Date', 'Date of the meter clock'),
    (7,  'de-DE', 'Datum', 'Datum der Zähleruhr'),
    (8,  'en-US', 'Date and time', 'Date and time of the last billing'),
    (8,  'de-DE', 'Datum und Uhrzeit', 'Datum und Uhrzeit der letzten Abrechnung'),
    (9,  'en-US', 'Transformer ratio', 'Current transformer ratio'),
    (9,  'de-DE', 'Wandlerfaktor', 'Stromwandlerfaktor'),
    (10, 'en-US', 'Demand threshold', 'Active power demand threshold'),
    (10, 'de-DE', 'Leistungsschwelle', 'Schwelle der Wirkleistung'),
    (11, 'en-US', 'Display mode', 'Display mode (enumeration)'),
    (11, 'de-DE', 'Anzeigemodus', 'Anzeigemodus (Aufzählung)'),
    (12, 'en-US', 'Status register', 'Status flags (hexadecimal)'),
    (12, 'de-DE', 'Statusregister', 'Statusbits (hexadezimal)'),
    (13, 'en-US', 'Password level 1', 'Password level 1 (write only)'),
    (13, 'de-DE', 'Passwort Stufe 1', 'Passwort Stufe 1 (nur schreiben)'),
    (14, 'en-US', 'Tariff switching', 'Tariff switching program'),
    (14, 'de-DE', 'Tarifschaltung', 'Tarifschaltprogramm'),
    (15, 'en-US', 'Load profile', 'Interval logger (load profile)'),
    (15, 'de-DE', 'Lastgang', 'Lastgangspeicher'),
    (16, 'en-US', 'Historical values', 'Historical logger (billing values)'),
    (16, 'de-DE', 'Historische Werte', 'Historischer Speicher (Abrechnungswerte)'),
    (17, 'en-US', 'Metrological log', 'Metrological logbook'),
    (17, 'de-DE', 'Eichlogbuch', 'Eichtechnisches Logbuch'),
    (18, 'en-US', 'Operational log', 'Operational logbook'),
    (18, 'de-DE', 'Betriebslogbuch', 'Betriebslogbuch');

-------------------------------------------------------------------------------------------------------
-- Passwords and actions. Reads send no password, writes send Password1, logger resets Password2.
-------------------------------------------------------------------------------------------------------

INSERT INTO MeterObjectPassword (mopId, mopPasswordName, mopPassword) VALUES
    (1, 'ModeCPassword', 'OdIcdDyiQb3CQGvtRoXCNw=='),
    (2, 'Password1',     'tRc8lgiC8mkqX6MMvQ7+6A=='),
    (3, 'Password2',     '2LhFidduWRxEcsOrT/HXvA==');
INSERT INTO MeterObjectPasswordDescription (mopId, mopdLanguage, mopdPasswordName) VALUES
    (1, 'en-US', 'Mode C password'),    (1, 'de-DE', 'Mode-C-Passwort'),
    (2, 'en-US', 'Write password'),     (2, 'de-DE', 'Schreibpasswort'),
    (3, 'en-US', 'Reset password'),     (3, 'de-DE', 'Rücksetzpasswort');

INSERT INTO MeterActionType (matId, matName, matAccessType) VALUES
    (1, 'READ',  'R'),
    (2, 'WRITE', 'W'),
    (3, 'RESET', 'W');

INSERT INTO MeterAction (moId, matId, mopId) VALUES
    (1, 1, NULL), (1, 2, 2),                  -- 0.0.0   read, write
    (2, 1, NULL),                             -- C.1.0   read
    (3, 1, NULL),                             -- 1.8.0   read
    (4, 1, NULL),                             -- 2.8.0   read
    (5, 1, NULL),                             -- BD.0.0  read
    (6, 1, NULL), (6, 2, 2),                  -- 0.9.1   read, write
    (7, 1, NULL), (7, 2, 2),                  -- 0.9.2   read, write
    (8, 1, NULL), (8, 2, 2),                  -- 0.9.3   read, write
    (9, 1, NULL), (9, 2, 2),                  -- 0.4.2   read, write
    (10, 1, NULL), (10, 2, 2),                -- 1.35.0  read, write
    (11, 1, NULL), (11, 2, 2),                -- C.51.0  read, write
    (12, 1, NULL),                            -- C.5.0   read
    (13, 2, 2),                               -- C.3.1   write only
    (14, 1, NULL), (14, 2, 2),                -- C.90.12 read, write
    (15, 1, NULL), (15, 3, 3),                -- P.01    read, reset
    (16, 1, NULL), (16, 3, 3),                -- P.02    read, reset
    (17, 1, NULL), (17, 3, 3),                -- P.99    read, reset
    (18, 1, NULL), (18, 3, 3);                -- P.98    read, reset

-- Rights per meter type: moRead = 1 allows READ, moWrite = 1 allows WRITE and RESET.
-- MT100: everything. MT100 basic: no loggers, reads only. GT200 (session file): no loggers.
INSERT INTO MeterType_has_MeterObject (mtId, moId, moRead, moWrite) VALUES
    (1, 1, 1, 1), (1, 2, 1, 0), (1, 3, 1, 0), (1, 4, 1, 0), (1, 5, 1, 0), (1, 6, 1, 1),
    (1, 7, 1, 1), (1, 8, 1, 1), (1, 9, 1, 1), (1, 10, 1, 1), (1, 11, 1, 1), (1, 12, 1, 0),
    (1, 13, 0, 1), (1, 14, 1, 1), (1, 15, 1, 1), (1, 16, 1, 1), (1, 17, 1, 1), (1, 18, 1, 1),
    (2, 1, 1, 0), (2, 2, 1, 0), (2, 3, 1, 0), (2, 4, 1, 0), (2, 5, 1, 0), (2, 6, 1, 0),
    (2, 7, 1, 0), (2, 8, 1, 0), (2, 9, 1, 0), (2, 10, 1, 0), (2, 11, 1, 0), (2, 12, 1, 0),
    (2, 14, 1, 0),
    (3, 1, 1, 1), (3, 2, 1, 0), (3, 3, 1, 0), (3, 4, 1, 0), (3, 5, 1, 0), (3, 6, 1, 1),
    (3, 7, 1, 1), (3, 8, 1, 1), (3, 9, 1, 1), (3, 10, 1, 1), (3, 11, 1, 1), (3, 12, 1, 0),
    (3, 13, 0, 1), (3, 14, 1, 1);

-------------------------------------------------------------------------------------------------------
-- Error codes: ecErrorId is the text the meter sends instead of a value ("ERROR" = busy/general).
-------------------------------------------------------------------------------------------------------

INSERT INTO ErrorCode (ecId, ecErrorId, ecCaption, ecDescription) VALUES
    (1, 'ERROR', 'Error',             'The meter reported an error.'),
    (2, 'ER01',  'Unknown object',    'The meter does not know this object code.'),
    (3, 'ER02',  'Access denied',     'The password is wrong or the access level is too low.'),
    (4, 'ER03',  'Value not allowed', 'The meter rejected the value (format or range).');
INSERT INTO ErrorCodeDescription (ecId, ecdLanguage, ecdCaption, ecdDescription) VALUES
    (1, 'en-US', 'Error',             'The meter reported an error.'),
    (1, 'de-DE', 'Fehler',            'Der Zähler hat einen Fehler gemeldet.'),
    (2, 'en-US', 'Unknown object',    'The meter does not know this object code.'),
    (2, 'de-DE', 'Unbekanntes Objekt', 'Der Zähler kennt diesen Objektcode nicht.'),
    (3, 'en-US', 'Access denied',     'The password is wrong or the access level is too low.'),
    (3, 'de-DE', 'Zugriff verweigert', 'Das Passwort ist falsch oder die Zugriffsstufe zu niedrig.'),
    (4, 'en-US', 'Value not allowed', 'The meter rejected the value (format or range).'),
    (4, 'de-DE', 'Wert unzulässig',   'Der Zähler hat den Wert abgelehnt (Format oder Bereich).');

INSERT INTO Modbus (mbId, mbAsciiCommand, mbRtuCommand, mbCommandTimeout, mbSendCommand, mbType, mbBaudRate) VALUES
    (1, ':010600010001F7', '010600010001', 1000, 0, 'ASCII', '9600');

-------------------------------------------------------------------------------------------------------
-- Connection stacks. clIndex 1 is the bottom layer; the highest clIndex is the top, the GSM5i1107
-- protocol layer. Ports are properties: the stand-in meter listens on 127.0.0.1:10001, and in modem
-- mode (AT dialogue first) on 127.0.0.1:10002.
-------------------------------------------------------------------------------------------------------

INSERT INTO ConnectionStack (csId, csName, csType) VALUES
    (1, 'File',                'File'),
    (2, 'Ethernet',            'Ethernet'),
    (3, 'Ethernet with logger','Ethernet'),
    (4, 'Modem',               'Modem'),
    (5, 'IP modem',            'IpModem'),
    (6, 'Serial (COM1)',       'Rs232');

INSERT INTO ConnectionLayer (clId, csId, clType, clIndex) VALUES
    (1,  1, 'File',      1), (2,  1, 'GSM5i1107', 2),
    (3,  2, 'Ethernet',  1), (4,  2, 'GSM5i1107', 2),
    (5,  3, 'Ethernet',  1), (6,  3, 'Logger',    2), (7,  3, 'GSM5i1107', 3),
    (8,  4, 'Ethernet',  1), (9,  4, 'Modem',     2), (10, 4, 'GSM5i1107', 3),
    (11, 5, 'Ethernet',  1), (12, 5, 'IpModem',   2), (13, 5, 'GSM5i1107', 3),
    (14, 6, 'Rs232',     1), (15, 6, 'GSM5i1107', 2);

-- Bottom layers
INSERT INTO ConnectionProperty (clId, cpKey, cpValue) VALUES
    (1,  'FileLocation', 'Sessions/Session.xml'),
    (3,  'Address', '127.0.0.1'), (3,  'Port', '10001'),
    (5,  'Address', '127.0.0.1'), (5,  'Port', '10001'),
    (8,  'Address', '127.0.0.1'), (8,  'Port', '10002'),
    (11, 'Address', '127.0.0.1'), (11, 'Port', '10002'),
    (14, 'Port', 'COM1'), (14, 'BaudRate', '9600'), (14, 'Parity', 'None'), (14, 'DataBits', '8'),
    (14, 'StopBits', 'One'), (14, 'Handshake', 'None');

-- Middle layers: traffic logger, modem and IP modem (AT dialogue)
INSERT INTO ConnectionProperty (clId, cpKey, cpValue) VALUES
    (6,  'ID', 'Ethernet'), (6, 'ShowEntry', 'true'), (6, 'ShowExit', 'true'),
    (9,  'PhoneNumber', '0123456789'),
    (9,  'ModemInitialisation', 'ATZ'), (9,  'DialInitialisation', 'ATD'),
    (9,  'AnswerReady', 'OK'), (9,  'AnswerConnected', 'CONNECT'), (9,  'AnswerBusy', 'BUSY'),
    (9,  'AnswerNoCarrier', 'NO CARRIER'), (9,  'AnswerError', 'ERROR'),
    (12, 'IPAddress', '127.0.0.1'),
    (12, 'ModemInitialisation', 'ATZ'), (12, 'DialInitialisation', 'ATD'),
    (12, 'AnswerReady', 'OK'), (12, 'AnswerConnected', 'CONNECT'), (12, 'AnswerBusy', 'BUSY'),
    (12, 'AnswerNoCarrier', 'NO CARRIER'), (12, 'AnswerError', 'ERROR');

-- GSM5i1107 protocol layers: short pauses and timeouts for a local stand-in (milliseconds).
-- The File layer answers at once, so its timeouts are shorter still.
INSERT INTO ConnectionProperty (clId, cpKey, cpValue)
    SELECT clId, 'DeviceAddress', '' FROM ConnectionLayer WHERE clType = 'GSM5i1107';
INSERT INTO ConnectionProperty (clId, cpKey, cpValue)
    SELECT cl.clId, p.k, CASE WHEN cl.csId = 1 AND p.f IS NOT NULL THEN p.f ELSE p.v END
    FROM ConnectionLayer cl,
         (SELECT 'Pause_WakeUp' AS k, '200' AS v, NULL AS f
          UNION ALL SELECT 'Pause_EventConnect', '200', NULL
          UNION ALL SELECT 'Pause_Break', '100', NULL
          UNION ALL SELECT 'TimeOut_1107Request', '2000', '500'
          UNION ALL SELECT 'TimeOut_ReadData', '3000', '500'
          UNION ALL SELECT 'TimeOut_ReadBillingData', '5000', '1000'
          UNION ALL SELECT 'TimeOut_ReadLoadProfile', '5000', '1000'
          UNION ALL SELECT 'Retries_1107Request', '3', NULL
          UNION ALL SELECT 'Retries_ReadData', '2', NULL
          UNION ALL SELECT 'Retries_ReadBillingData', '2', NULL
          UNION ALL SELECT 'Retries_ReadLoadProfile', '2', NULL
          UNION ALL SELECT 'Retries_Busy', '3', NULL
          UNION ALL SELECT 'Enable_KeepAlive', 'true', NULL
          UNION ALL SELECT 'TimeOut_KeepAlive', '20000', NULL
          UNION ALL SELECT 'Retries_KeepAlive', '2', NULL) p
    WHERE cl.clType = 'GSM5i1107'
    ORDER BY cl.clId;

COMMIT;
