-- Seed data for the stand-in of Subiekt GT's database (stubs/baza/schemat.sql): a small shop
-- with two warehouses, a few products, contractors and documents for every job to work on.

INSERT INTO sl_Magazyn (mag_Id, mag_Symbol, mag_Nazwa) VALUES
    (1, 'MAG', 'Magazyn główny'),
    (2, 'SKLEP', 'Sklep');

INSERT INTO sl_GrupaTw (grt_Id, grt_Nazwa) VALUES
    (1, 'Podstawowa'),
    (2, 'Narzędzia');

INSERT INTO tw_Parametr VALUES ('Detaliczna', 'Hurtowa', 'Specjalna', 'Cena 4', 'Cena 5',
    'Cena 6', 'Cena 7', 'Cena 8', 'Cena 9', 'Eksportowa');

-- MLOTEK has extra barcodes, SRUBY none at all, KLEJ is blocked, ZESTAW is a bundle (kind 8),
-- TRANSPORT a service (kind 2), FARBA has no price row.
INSERT INTO tw__Towar (tw_Id, tw_Rodzaj, tw_Zablokowany, tw_Symbol, tw_Nazwa, tw_PodstKodKresk,
        tw_IdGrupa, tw_JednMiary, tw_DostSymbol, tw_Uwagi, tw_Objetosc, tw_Pole1) VALUES
    (1, 1, 0, 'MLOTEK', 'Młotek 500 g', '5901234000011', 2, 'szt.', 'D-ML500', 'stal', 0.5, 'czerwony'),
    (2, 1, 0, 'WKRETAK', 'Wkrętak płaski', '5901234000042', 2, 'szt.', 'D-WK', '', NULL, ''),
    (3, 1, 0, 'SRUBY', 'Śruby M6', '', 1, 'kg', '', 'luzem', NULL, ''),
    (4, 1, 1, 'KLEJ', 'Klej montażowy', '5901234000059', 1, 'szt.', '', 'wycofany', NULL, ''),
    (5, 8, 0, 'ZESTAW', 'Zestaw młotek i wkrętak', '5901234000066', 2, 'kpl.', '', '', NULL, ''),
    (6, 2, 0, 'TRANSPORT', 'Usługa transportowa', '', 1, 'usł.', '', '', NULL, ''),
    (7, 1, 0, 'FARBA', 'Farba biała 2,5 l', '5901234000073', 1, 'szt.', 'D-FB', '', 2.5, '');

INSERT INTO tw_KodKreskowy (kk_IdTowar, kk_Kod) VALUES
    (1, '5901234000028'),
    (1, '5901234000035');

INSERT INTO tw_Komplet (kpl_IdKomplet, kpl_IdTowar, kpl_Liczba) VALUES
    (5, 1, 1),
    (5, 2, 2);

INSERT INTO tw_Cena (tc_IdTowar, tc_CenaNetto1, tc_CenaBrutto1, tc_CenaNetto2, tc_CenaBrutto2,
        tc_CenaNetto3, tc_CenaBrutto3) VALUES
    (1, 40.00, 49.20, 36.00, 44.28, 35.00, 43.05),
    (2, 15.00, 18.45, 13.50, 16.61, 13.00, 15.99),
    (3, 1.00, 1.23, 0.80, 0.98, 0.75, 0.92),
    (4, 20.00, 24.60, 18.00, 22.14, 17.00, 20.91),
    (5, 60.00, 73.80, 55.00, 67.65, 50.00, 61.50),
    (6, 50.00, 61.50, 50.00, 61.50, 50.00, 61.50);

-- SRUBY has no stock row in the shop, so it is listed for warehouse 2 with no stock.
INSERT INTO tw_Stan (st_TowId, st_MagId, st_Stan, st_StanRez) VALUES
    (1, 1, 25, 3), (1, 2, 4, 0),
    (2, 1, 40, 5), (2, 2, 10, 2),
    (3, 1, 100, 0),
    (4, 1, 12, 0), (4, 2, 0, 0),
    (5, 1, 6, 1), (5, 2, 2, 0),
    (7, 1, 8, 2), (7, 2, 3, 1);

INSERT INTO kh__Kontrahent (kh_Id, kh_Symbol, kh_Jednorazowy) VALUES
    (1, 'ABC', 0),
    (2, 'KOWALSKI', 0),
    (3, 'JEDNORAZ', 1);

INSERT INTO adr__Ewid (adr_Symbol, adr_Nazwa, adr_Ulica, adr_Miejscowosc, adr_NIP) VALUES
    ('ABC', 'ABC Hurtownia Sp. z o.o.', 'ul. Długa 1', 'Warszawa', '5260000001'),
    ('KOWALSKI', 'Jan Kowalski', 'ul. Polna 7', 'Kraków', ''),
    ('JEDNORAZ', 'Klient jednorazowy', 'ul. Krótka 2', 'Łódź', '');

-- dok_Status: 5 order not realised, 6 without reservation, 7 reserved, 8 realised.
INSERT INTO dok__Dokument (dok_Id, dok_Typ, dok_Nr, dok_NrPelny, dok_NrPelnyOryg, dok_DataWyst,
        dok_MagId, dok_Status, dok_OdbiorcaId) VALUES
    (1, 1, 1, 'FZ 1/2026', 'F/ABC/123', '2026-03-10', 1, 8, 1),
    (2, 10, 1, 'PZ 1/2026', 'F/ABC/123', '2026-03-10', 1, 8, 1),
    (3, 10, 2, 'PZ 2/2026', 'F/ABC/200', '2026-06-01', 2, 8, 1),
    (4, 12, 1, 'PW 1/2026', '', '2026-02-01', 1, 8, NULL),
    (5, 2, 1, 'FS 1/2026', '', '2026-04-15', 1, 8, 2),
    (6, 11, 1, 'WZ 1/2026', '', '2026-04-15', 1, 8, 2),
    (7, 16, 1, 'ZK 1/2026', 'ZAM/7', '2026-05-20', 1, 7, 1),
    (8, 16, 2, 'ZK 2/2026', '', '2026-07-01', 2, 6, 2),
    (9, 16, 1, 'ZK 1/2025', '', '2025-11-05', 1, 8, 2),
    (10, 21, 1, 'PA 1/2026', '', '2026-08-08', 2, 8, NULL),
    (11, 15, 1, 'ZD 1/2026', '', '2026-09-01', 1, 5, 1),
    (12, 2, 2, 'FS 2/2026', '', '2026-09-15', 2, 8, 3);

INSERT INTO dok_Pozycja (ob_DokHanId, ob_DokMagId, ob_TowId, ob_Ilosc, ob_CenaNetto, ob_CenaBrutto,
        ob_CenaMag) VALUES
    (1, NULL, 1, 10, 30.00, 36.90, 30.00),
    (1, NULL, 2, 20, 12.00, 14.76, 12.00),
    (NULL, 2, 1, 10, 30.00, 36.90, 30.00),
    (NULL, 2, 2, 20, 12.00, 14.76, 12.00),
    (NULL, 3, 1, 5, 32.00, 39.36, 32.00),
    (NULL, 4, 3, 100, 0.50, 0.62, 0.50),
    (NULL, 4, 7, 4, 20.00, 24.60, 20.00),
    (5, NULL, 1, 1, 40.00, 49.20, 30.00),
    (5, NULL, 6, 1, 50.00, 61.50, 0),
    (NULL, 6, 1, 1, 40.00, 49.20, 30.00),
    (7, NULL, 2, 3, 14.00, 17.22, 12.00),
    (7, NULL, 7, 2, 28.00, 34.44, 20.00),
    (7, NULL, 6, 1, 45.00, 55.35, 0),
    (8, NULL, 1, 2, 38.00, 46.74, 30.00),
    (9, NULL, 3, 50, 0.90, 1.11, 0.50),
    (10, NULL, 5, 1, 60.00, 73.80, 0),
    (11, NULL, 4, 12, 16.00, 19.68, 0),
    (12, NULL, 7, 1, 30.00, 36.90, 20.00);

INSERT INTO pw_Pole (pwp_Nazwa) VALUES
    ('Nr zamówienia klienta'),
    ('Uwagi kierowcy'),
    ('Priorytet');

-- Explicit ids above; the stand-in's inserts continue after them.
SELECT setval(pg_get_serial_sequence('sl_magazyn', 'mag_id'), 2),
    setval(pg_get_serial_sequence('sl_grupatw', 'grt_id'), 2),
    setval(pg_get_serial_sequence('tw__towar', 'tw_id'), 7),
    setval(pg_get_serial_sequence('kh__kontrahent', 'kh_id'), 3),
    setval(pg_get_serial_sequence('dok__dokument', 'dok_id'), 12);
