/*
 * Holds the SQL text for reading the database directly: products with stock and prices, extra
 * barcodes, stock levels, groups, warehouses, contractors, documents and their lines, price names
 * and custom field names. Some constants are incomplete on their own. PobierzTowary needs a column
 * suffix in {0} and can be extended with the AND fragments. PobierzDokumenty and
 * PobierzPozycjeDokumentow end in dok_Typ= and need a value appended. Other queries take named
 * parameters such as @MagazynId, @GrupaTowarowa and @DokumentID.
 */
using System.Linq;

namespace MINODOR.SubiektHelper
{
    class Queries
    {

        public const string PobierzTowary = @"
SELECT 
    Tw.tw_Nazwa AS Nazwa, 
    Tw.tw_Symbol AS Symbol, 
	Tw.tw_PodstKodKresk AS KodKreskowy, 
    Tw.tw_Pole1 AS Pole1,
    Tw.tw_Pole2 AS Pole2,
    Tw.tw_Pole3 AS Pole3,
    Tw.tw_Pole4 AS Pole4,
    Tw.tw_Pole5 AS Pole5,
    Tw.tw_Pole6 AS Pole6,
    Tw.tw_Pole7 AS Pole7,
	Stany.st_Stan AS Stan, 
    Stany.st_Stan-Stany.st_StanRez AS Dostepne,
	Tw.tw_JednMiary AS JednostkaMiary,
	TW.tw_DostSymbol AS SymbolDostawcy,
	CenaEwid.tc_CenaBrutto{0} AS CenaBrutto, 
	CenaEwid.tc_CenaNetto{0} AS CenaNetto, 
	sl_GrupaTw.grt_Nazwa AS GrupaTowarowa,
	(SELECT TOP 1 p.ob_cenamag 
	 FROM 
		dok__dokument d 
		JOIN dok_pozycja p ON d.dok_id=p.ob_dokmagid 
	 WHERE 
		(d.dok_typ=10 OR d.dok_typ=12) AND p.ob_towid=Tw.tw_id 
	 ORDER BY d.dok_datawyst DESC, d.dok_id DESC) AS CenaZakupu,
    Tw.tw_Objetosc as Objetosc 
FROM 
	tw_Cena CenaEwid 
	RIGHT OUTER JOIN tw__Towar Tw 
	INNER JOIN sl_GrupaTw 
	ON Tw.tw_IdGrupa = sl_GrupaTw.grt_Id 
	ON CenaEwid.tc_IdTowar = Tw.tw_Id 
	LEFT OUTER JOIN sl_Magazyn 
	INNER JOIN  tw_Stan Stany 
	ON sl_Magazyn.mag_Id = Stany.st_MagId 
	ON Tw.tw_Id = Stany.st_TowId AND sl_magazyn.mag_id=@MagazynId
WHERE 
	(Tw.tw_RODZAJ=1 OR Tw.tw_RODZAJ=8)";

        public const string BezZablokowanych = " AND tw.tw_zablokowany=0";
        public const string DlaGrupyTowarowej = " AND sl_grupatw.grt_id=@GrupaTowarowa";
        /// <summary>
        /// A NULL barcode is excluded too, because NULL != '' does not evaluate to true.
        /// </summary>
        public const string ZKodami = " AND tw_PodstKodKresk!=''";



        /// <summary>
        /// Returns one row per extra barcode. Products with none produce no rows because the join
        /// is an inner join.
        /// </summary>
        public const string KodyDodatkowe = @"
SELECT 
    tw_KodKreskowy.kk_Kod AS KodKreskowy, 
    tw__Towar.tw_Symbol AS Symbol 
FROM tw__Towar 
JOIN tw_KodKreskowy ON tw__Towar.tw_Id = tw_KodKreskowy.kk_IdTowar";

        /// <summary>
        /// Returns no row, rather than zero, when the product has no stock record in that
        /// warehouse.
        /// </summary>
        public const string PobierzStan = "select st_stan from tw_stan where st_magid=@MagazynId and st_towid=@TowarId";
        public const string PobierzGrupyTowarowe = "select grt_Id, grt_Nazwa from sl_GrupaTw";
        public const string PobierzMagazyny = "select mag_Id, mag_Symbol, mag_Nazwa from sl_magazyn";

        /// <summary>
        /// kh_Jednorazowy != 1 also drops rows where that column is NULL. Contractors are matched
        /// to addresses by symbol, not by id.
        /// </summary>
        public const string PobierzKontrahentow = @"
SELECT 
    adr.adr_nazwa AS Nazwa,
    adr.adr_symbol AS Symbol,
    adr.adr_ulica AS Adres, 
    adr.adr_miejscowosc AS Miejscowosc,
    adr.adr_nip AS Nip 
FROM 
    adr__ewid AS adr 
    JOIN kh__kontrahent AS kh 
    ON kh.kh_symbol=adr.adr_symbol 
WHERE 
    kh_Jednorazowy != 1";

        /// <summary>
        /// Ends at dok_Typ=, so a type value must be appended, optionally followed by
        /// PobierzDokumentyMagazyn and a warehouse id. The inner join on dok_OdbiorcaId leaves out
        /// documents with no matching recipient.
        /// </summary>
        public const string PobierzDokumenty = @"SELECT
    dok_Id,
    dok_NrPelny AS DokumentNumer,
	dok_DataWyst AS DokumentDataWyst,
	adr_Nazwa AS KontrahentNazwa,
	kh_Symbol AS KontrahentSymbol,
	dok_Uwagi AS DokumentUwagi
FROM
		dok__Dokument
	JOIN
		kh__Kontrahent
	ON
		dok__Dokument.dok_OdbiorcaId=kh__Kontrahent.kh_Id
	JOIN
		adr__Ewid
	ON
		kh__Kontrahent.kh_Symbol=adr__Ewid.adr_Symbol
WHERE dok_Typ=";

        public const string PobierzDokumentyMagazyn = " AND dok_MagId=";

        /// <summary>
        /// The trailing semicolon ends the statement, so no filter can be appended. Lines are
        /// matched on ob_DokHanId only.
        /// </summary>
        public const string PobierzPozycjeDokumentu = @"SELECT
	tw__Towar.tw_Symbol AS TowarSymbol,
	tw__Towar.tw_Nazwa AS TowarNazwa,
	tw__Towar.tw_PodstKodKresk AS TowarKod,
	dok_Pozycja.ob_Ilosc AS PozycjaIlosc,
    dok_Pozycja.ob_CenaNetto AS PozycjaCenaNetto
FROM
		dok_Pozycja
	JOIN
		tw__Towar
	ON
		dok_Pozycja.ob_TowId=tw__Towar.tw_Id
WHERE
    dok_Pozycja.ob_DokHanId=@DokumentID AND
    (tw__Towar.tw_Rodzaj=1 OR tw__Towar.tw_Rodzaj=8);";

        /// <summary>
        /// A line joins to a document through either ob_DokHanId or ob_DokMagId. The left join
        /// keeps lines whose document has no recipient, with kh_Symbol null. The text ends at
        /// dok_Typ= and needs a value appended.
        /// </summary>
        public const string PobierzPozycjeDokumentow = @"SELECT
	dok__Dokument.dok_NrPelny,
	kh__Kontrahent.kh_Symbol,
	tw__Towar.tw_PodstKodKresk,
	tw__Towar.tw_Symbol,
	tw__Towar.tw_Nazwa,
	dok_Pozycja.ob_Ilosc,
    tw__Towar.tw_Uwagi,
    dok_NrPelnyOryg
FROM
	dok_Pozycja
	JOIN tw__Towar ON dok_Pozycja.ob_TowId=tw__Towar.tw_Id
	JOIN dok__Dokument ON (dok__Dokument.dok_Id=dok_Pozycja.ob_DokHanId or dok__Dokument.dok_Id=dok_Pozycja.ob_DokMagId)
	LEFT OUTER JOIN kh__Kontrahent ON dok__Dokument.dok_OdbiorcaId=kh__Kontrahent.kh_Id
WHERE
    (tw__Towar.tw_Rodzaj=1 OR tw__Towar.tw_Rodzaj=8) AND 
    dok__Dokument.dok_Typ=";

        /// <summary>
        /// Returns the ten price-name columns of tw_Parametr, and the semicolon closes the
        /// statement.
        /// </summary>
        public const string PobierzGrupyCenowe = @"SELECT
    twp_NazwaCeny1,
    twp_NazwaCeny2,
    twp_NazwaCeny3,
    twp_NazwaCeny4,
    twp_NazwaCeny5,
    twp_NazwaCeny6,
    twp_NazwaCeny7,
    twp_NazwaCeny8,
    twp_NazwaCeny9,
    twp_NazwaCeny10
FROM
    tw_Parametr;";

        public const string PobierzNazwyPolWlasnych = "SELECT pwp_nazwa FROM pw_pole";
    }

}
