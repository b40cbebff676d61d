-- Stands in for the part of Subiekt GT's SQL Server database that MINODOR reads, and for the
-- tables Subiekt GT's COM API stand-in (stubs/Subiekt) writes. Loaded into PostgreSQL, which the
-- TDS server (stubs/TdsServer) serves as SQL Server. Names are unquoted, so they fold to lower
-- case as the mixed-case names in the program's SQL do. Only the columns used are here.

CREATE TABLE sl_Magazyn (
    mag_Id serial PRIMARY KEY,
    mag_Symbol varchar(20) NOT NULL DEFAULT '',
    mag_Nazwa varchar(50) NOT NULL DEFAULT ''
);

CREATE TABLE sl_GrupaTw (
    grt_Id serial PRIMARY KEY,
    grt_Nazwa varchar(50) NOT NULL DEFAULT ''
);

-- tw_Rodzaj: 1 product, 2 service, 8 bundle.
CREATE TABLE tw__Towar (
    tw_Id serial PRIMARY KEY,
    tw_Rodzaj int NOT NULL DEFAULT 1,
    tw_Zablokowany int NOT NULL DEFAULT 0,
    tw_Symbol varchar(20) NOT NULL DEFAULT '',
    tw_Nazwa varchar(50) NOT NULL DEFAULT '',
    tw_PodstKodKresk varchar(20) NOT NULL DEFAULT '',
    tw_IdGrupa int NOT NULL REFERENCES sl_GrupaTw,
    tw_JednMiary varchar(10) NOT NULL DEFAULT 'szt.',
    tw_DostSymbol varchar(20) NOT NULL DEFAULT '',
    tw_Uwagi varchar(255) NOT NULL DEFAULT '',
    tw_Objetosc numeric(19,4),
    tw_Pole1 varchar(50) NOT NULL DEFAULT '',
    tw_Pole2 varchar(50) NOT NULL DEFAULT '',
    tw_Pole3 varchar(50) NOT NULL DEFAULT '',
    tw_Pole4 varchar(50) NOT NULL DEFAULT '',
    tw_Pole5 varchar(50) NOT NULL DEFAULT '',
    tw_Pole6 varchar(50) NOT NULL DEFAULT '',
    tw_Pole7 varchar(50) NOT NULL DEFAULT ''
);

-- Extra barcodes; the primary one is tw__Towar.tw_PodstKodKresk.
CREATE TABLE tw_KodKreskowy (
    kk_Id serial PRIMARY KEY,
    kk_IdTowar int NOT NULL REFERENCES tw__Towar,
    kk_Kod varchar(20) NOT NULL
);

-- One row per product with its price in each of the ten price slots.
CREATE TABLE tw_Cena (
    tc_IdTowar int PRIMARY KEY REFERENCES tw__Towar,
    tc_CenaNetto1 numeric(19,4) NOT NULL DEFAULT 0, tc_CenaBrutto1 numeric(19,4) NOT NULL DEFAULT 0,
    tc_CenaNetto2 numeric(19,4) NOT NULL DEFAULT 0, tc_CenaBrutto2 numeric(19,4) NOT NULL DEFAULT 0,
    tc_CenaNetto3 numeric(19,4) NOT NULL DEFAULT 0, tc_CenaBrutto3 numeric(19,4) NOT NULL DEFAULT 0,
    tc_CenaNetto4 numeric(19,4) NOT NULL DEFAULT 0, tc_CenaBrutto4 numeric(19,4) NOT NULL DEFAULT 0,
    tc_CenaNetto5 numeric(19,4) NOT NULL DEFAULT 0, tc_CenaBrutto5 numeric(19,4) NOT NULL DEFAULT 0,
    tc_CenaNetto6 numeric(19,4) NOT NULL DEFAULT 0, tc_CenaBrutto6 numeric(19,4) NOT NULL DEFAULT 0,
    tc_CenaNetto7 numeric(19,4) NOT NULL DEFAULT 0, tc_CenaBrutto7 numeric(19,4) NOT NULL DEFAULT 0,
    tc_CenaNetto8 numeric(19,4) NOT NULL DEFAULT 0, tc_CenaBrutto8 numeric(19,4) NOT NULL DEFAULT 0,
    tc_CenaNetto9 numeric(19,4) NOT NULL DEFAULT 0, tc_CenaBrutto9 numeric(19,4) NOT NULL DEFAULT 0,
    tc_CenaNetto10 numeric(19,4) NOT NULL DEFAULT 0, tc_CenaBrutto10 numeric(19,4) NOT NULL DEFAULT 0
);

CREATE TABLE tw_Stan (
    st_TowId int NOT NULL REFERENCES tw__Towar,
    st_MagId int NOT NULL REFERENCES sl_Magazyn,
    st_Stan numeric(19,4) NOT NULL DEFAULT 0,
    st_StanRez numeric(19,4) NOT NULL DEFAULT 0,
    PRIMARY KEY (st_TowId, st_MagId)
);

-- The single row of settings: the names of the ten price slots.
CREATE TABLE tw_Parametr (
    twp_NazwaCeny1 varchar(20) NOT NULL DEFAULT '', twp_NazwaCeny2 varchar(20) NOT NULL DEFAULT '',
    twp_NazwaCeny3 varchar(20) NOT NULL DEFAULT '', twp_NazwaCeny4 varchar(20) NOT NULL DEFAULT '',
    twp_NazwaCeny5 varchar(20) NOT NULL DEFAULT '', twp_NazwaCeny6 varchar(20) NOT NULL DEFAULT '',
    twp_NazwaCeny7 varchar(20) NOT NULL DEFAULT '', twp_NazwaCeny8 varchar(20) NOT NULL DEFAULT '',
    twp_NazwaCeny9 varchar(20) NOT NULL DEFAULT '', twp_NazwaCeny10 varchar(20) NOT NULL DEFAULT ''
);

-- Bundle components (stand-in only).
CREATE TABLE tw_Komplet (
    kpl_IdKomplet int NOT NULL REFERENCES tw__Towar,
    kpl_IdTowar int NOT NULL REFERENCES tw__Towar,
    kpl_Liczba numeric(19,4) NOT NULL
);

CREATE TABLE kh__Kontrahent (
    kh_Id serial PRIMARY KEY,
    kh_Symbol varchar(20) NOT NULL DEFAULT '',
    kh_Jednorazowy int NOT NULL DEFAULT 0
);

-- Addresses, joined to contractors by symbol.
CREATE TABLE adr__Ewid (
    adr_Id serial PRIMARY KEY,
    adr_Symbol varchar(20) NOT NULL DEFAULT '',
    adr_Nazwa varchar(50) NOT NULL DEFAULT '',
    adr_Ulica varchar(60) NOT NULL DEFAULT '',
    adr_Miejscowosc varchar(40) NOT NULL DEFAULT '',
    adr_NIP varchar(20) NOT NULL DEFAULT ''
);

-- dok_Typ: 1 FZ, 2 FS, 9 MM, 10 PZ, 11 WZ, 12 PW, 13 RW, 15 ZD, 16 ZK, 21 PA, 22 RS, 112 WZv.
-- dok_Nr: the number within its type and year, as in dok_NrPelny "FZ 3/2026".
CREATE TABLE dok__Dokument (
    dok_Id serial PRIMARY KEY,
    dok_Typ int NOT NULL,
    dok_Nr int NOT NULL,
    dok_NrPelny varchar(30) NOT NULL DEFAULT '',
    dok_NrPelnyOryg varchar(30) NOT NULL DEFAULT '',
    dok_DataWyst timestamp NOT NULL,
    dok_MagId int NOT NULL REFERENCES sl_Magazyn,
    dok_Status int NOT NULL DEFAULT 8,
    dok_OdbiorcaId int REFERENCES kh__Kontrahent,
    dok_Uwagi varchar(255) NOT NULL DEFAULT ''
);

-- A line belongs to a warehouse document (ob_DokMagId: PZ, WZ, PW, RW, MM) or to a trade
-- document (ob_DokHanId: the others); ob_CenaMag is its purchase price.
CREATE TABLE dok_Pozycja (
    ob_Id serial PRIMARY KEY,
    ob_DokHanId int REFERENCES dok__Dokument,
    ob_DokMagId int REFERENCES dok__Dokument,
    ob_TowId int NOT NULL REFERENCES tw__Towar,
    ob_Ilosc numeric(19,4) NOT NULL DEFAULT 0,
    ob_CenaNetto numeric(19,4) NOT NULL DEFAULT 0,
    ob_CenaBrutto numeric(19,4) NOT NULL DEFAULT 0,
    ob_CenaMag numeric(19,4) NOT NULL DEFAULT 0,
    ob_Termin timestamp,
    ob_KodDostawy varchar(20) NOT NULL DEFAULT ''
);

-- Custom fields of documents: their names, and the values the stand-in writes (stand-in only).
CREATE TABLE pw_Pole (
    pwp_Id serial PRIMARY KEY,
    pwp_Nazwa varchar(50) NOT NULL DEFAULT ''
);

CREATE TABLE pw_Wartosc (
    pww_PoleId int NOT NULL REFERENCES pw_Pole,
    pww_DokId int NOT NULL REFERENCES dok__Dokument,
    pww_Wartosc varchar(255) NOT NULL DEFAULT '',
    PRIMARY KEY (pww_PoleId, pww_DokId)
);

-- Stock-take sheets and their counted quantities (stand-in only).
CREATE TABLE inw__Arkusz (
    ia_Id serial PRIMARY KEY,
    ia_Nazwa varchar(50) NOT NULL DEFAULT '',
    ia_MagId int NOT NULL REFERENCES sl_Magazyn,
    ia_Data timestamp NOT NULL
);

CREATE TABLE inw_Pozycja (
    ip_ArkuszId int NOT NULL REFERENCES inw__Arkusz,
    ip_TowId int NOT NULL REFERENCES tw__Towar,
    ip_StanFaktyczny numeric(19,4) NOT NULL
);
