/*
 * Connects to a Subiekt GT instance through the InsERT COM library and exposes its data to the
 * rest of the program: reads go as SQL over the ADO.NET connection taken from the running
 * instance, and writes go through Subiekt's COM objects. The `gt` object holds the configuration,
 * `Connect` launches the instance and stores both `subiekt` and `dbConnection`, and every query
 * checks `CheckConnection` first. The write operations report progress, can be cancelled, and call
 * `SprawdzTowar`, which can prompt the user to create a missing product. A false result from
 * `SprawdzTowar` ends the whole operation.
 */
using MINODOR.Common;
using MINODOR.Common.Args;
using MINODOR.Common.Interfaces;
using MINODOR.Common.Models;
using InsERT;
using Microsoft.SqlServer.Server;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Kontrahent = MINODOR.Common.Models.Kontrahent;
using Towar = MINODOR.Common.Models.Towar;
using Magazyn = MINODOR.Common.Models.Magazyn;

namespace MINODOR.SubiektHelper
{
    /// <summary>
    /// Keeps one Subiekt session per instance. `connected` is the shared state that the connection
    /// methods flip and that every query depends on, and each change of it is published through
    /// `ConnectionStatusChanged`.
    /// </summary>
    public class SubiektProxy : IProxy, IDisposable
    {
        /// <summary>
        /// Starts with an empty delegate, so the event can be raised without a null check even when
        /// nothing has subscribed.
        /// </summary>
        public event Common.Args.ConnectionStatusChangedEventHandler ConnectionStatusChanged = delegate { };
        private InsERT.GT gt = null;
        /// <summary>
        /// Only valid after a successful `Connect`. Methods that use it directly, without going
        /// through `CheckConnection`, will throw if called before connecting.
        /// </summary>
        private Subiekt subiekt = null;
        /// <summary>
        /// Taken from the running Subiekt instance rather than opened here; every `QueryData` and
        /// `QueryScalar` command is created on it.
        /// </summary>
        private SqlConnection dbConnection = null;
        private bool connected = false;
        /// <summary>
        /// Used as `SqlCommand.CommandTimeout`, which counts seconds, so 600 means ten minutes.
        /// Only `QueryData` applies it; `QueryScalar` keeps the command's default.
        /// </summary>
        const int TIMEOUT = 600;
        public SubiektProxy()
        {
            // The product must be chosen on the `GT` object before it is launched, so it is set
            // once here and never changed.
            gt = new GT();
            gt.Produkt = ProduktEnum.gtaProduktSubiekt;
        }
        /// <summary>
        /// Applies new server, authentication, database and operator settings. An open session is
        /// closed first and reopened afterwards, so the caller ends up in the same connected or
        /// disconnected state as before the call.
        /// </summary>
        public void KonfigurujProgram(Ustawienia ustawienia)
        {
            // Captured before `Close`, because `Close` sets `connected` to false and the reconnect
            // decision would otherwise be lost.
            bool conn = connected;
            if (connected)
                Close();

            gt.Serwer = ustawienia.Serwer;
            // Selects Windows authentication or mixed mode. With mixed mode, the user name and
            // password set on the next lines are the credentials used.
            gt.Autentykacja = ustawienia.AutentykacjaWindows ? AutentykacjaEnum.gtaAutentykacjaWindows : AutentykacjaEnum.gtaAutentykacjaMieszana;
            gt.Uzytkownik = ustawienia.Uzytkownik;
            gt.UzytkownikHaslo = ustawienia.UzytkownikHaslo;
            gt.Baza = ustawienia.Baza;
            gt.Operator = ustawienia.Operator;
            gt.OperatorHaslo = ustawienia.OperatoraHaslo;
            if (conn)
                Connect();
        }
        /// <summary>
        /// Returns false at once when not marked connected, without touching COM. Otherwise it
        /// reads a window property as a liveness probe. Any exception from the probe marks the
        /// session as lost and raises the event with that exception, so the event fires only on the
        /// transition.
        /// </summary>
        public bool CheckConnection()
        {
            if (!connected)
                return false;
            try
            {
                // The value itself is discarded; only whether the read throws matters.
                var r = subiekt.Okno.Widoczne;
            }
            catch (Exception ex)
            {
                connected = false;
                ConnectionStatusChanged(new ConnectionStatusEventArgs(false, ex));
            }
            return connected;

        }
        /// <summary>
        /// If the current session still answers, no new instance is launched, but `connected` is
        /// still set and a "connected" event is raised again. On a launch failure the error is
        /// logged, subscribers get a generic message instead of the original exception, and
        /// `connected` stays false.
        /// </summary>
        public void Connect()
        {
            if (!CheckConnection())
                try
                {
                    // The arguments are passed through unchanged from this call; the returned
                    // object is cast to `Subiekt` for all later use.
                    subiekt = (Subiekt)gt.Uruchom(2, 0);
                    // Reuses the connection opened by Subiekt itself, so SQL reads run against the
                    // same database as the COM session.
                    dbConnection = (SqlConnection)subiekt.Baza.PolaczenieAdoNet4_0;
                }
                catch (Exception ex)
                {
                    Logger.ErrorLog(ex);
                    ConnectionStatusChanged(new ConnectionStatusEventArgs(false, new Exception("Błąd podczas próby połączenia")));
                    return;
                }

            connected = true;
            ConnectionStatusChanged(new ConnectionStatusEventArgs(true, null));
        }
        /// <summary>
        /// Does nothing when already disconnected. An error from `Zakoncz` does not stop the state
        /// change: it is passed on in the event and `connected` is reset anyway. The `subiekt` and
        /// `dbConnection` fields keep their old objects until the next `Connect` replaces them.
        /// </summary>
        void Close()
        {
            if (!connected)
                return;
            Exception exception = null;
            try
            {
                subiekt.Zakoncz();
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            connected = false;
            ConnectionStatusChanged(new ConnectionStatusEventArgs(false, exception));
        }

        /// <summary>
        /// Flips the visibility of the Subiekt main window. Failures, including calling this before
        /// any connection, are shown to the user in a message box and not thrown.
        /// </summary>
        public void PokazUkryjOkno()
        {
            try
            {
                if (subiekt.Aplikacja.Okno.Widoczne)
                    subiekt.Aplikacja.Okno.Widoczne = false;
                else
                    subiekt.Aplikacja.Okno.Widoczne = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Passes straight through to the warehouse currently selected in the Subiekt session; it
        /// needs a prior `Connect`.
        /// </summary>
        public int MagazynId
        {
            get
            {
                return (int)subiekt.MagazynId;
            }
            set
            {
                subiekt.MagazynId = value;
            }
        }

        public List<Towar> PobierzTowary(PobierzTowaryArgs p)
        {
            // The stock join is limited to one warehouse in its ON clause, so a product with no
            // tw_Stan row there is returned with a null stock rather than dropped.
            var query = new StringBuilder(@"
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
	(Tw.tw_RODZAJ=1 OR Tw.tw_RODZAJ=8)");

            // `@MagazynId` is always added, because the stock join in the base query always refers
            // to it.
            var lst = new List<SqlParameter>();
            lst.Add(new SqlParameter("@MagazynId", p.MagazynId));

            // Unless inactive items are requested, blocked products are filtered out.
            if (!p.Nieaktywne)
                query.Append(" AND tw.tw_zablokowany=0");

            if (p.GrupaTowarowaId.HasValue)
            {
                query.Append(" AND sl_grupatw.grt_id=@GrupaTowarowa");
                lst.Add(new SqlParameter("@GrupaTowarowa", p.GrupaTowarowaId.Value));
            }

            // A NULL barcode also fails the `!=''` test under SQL comparison rules, so both empty
            // and missing barcodes are excluded.
            if (p.TylkoZKodem)
                query.Append(" AND tw_PodstKodKresk!=''");

            // Replaces every `{0}` in the text, so both price columns pick the same price level.
            // For example, a `GrupaCenowaId` of 3 selects `tc_CenaBrutto3` and `tc_CenaNetto3`.
            // The ids returned by `PobierzGrupyCenowe` run from 1 to 10 to match these column
            // suffixes.
            query.Replace("{0}", p.GrupaCenowaId.ToString());

            var towary = QueryData<Towar>(query.ToString(), (reader) =>
            {
                Towar t = new Towar
                {
                    Nazwa = reader.GetString("Nazwa"),
                    Symbol = reader.GetString("Symbol"),
                    KodKreskowy = reader.GetString("KodKreskowy"),
                    JednostkaMiary = reader.GetString("JednostkaMiary"),
                    SymbolDostawcy = reader.GetString("SymbolDostawcy"),
                    GrupaTowarowa = reader.GetString("GrupaTowarowa"),
                    CenaBrutto = reader.GetDecimal("CenaBrutto"),
                    Pole1 = reader.GetString("Pole1"),
                    Pole2 = reader.GetString("Pole2"),
                    Pole3 = reader.GetString("Pole3"),
                    Pole4 = reader.GetString("Pole4"),
                    Pole5 = reader.GetString("Pole5"),
                    Pole6 = reader.GetString("Pole6"),
                    Pole7 = reader.GetString("Pole7"),
                    Objetosc = reader.GetNullableDecimal("Objetosc") ?? 0
                };
                // Only the chosen quantity column is read. If `IloscRodzaj` matches neither case,
                // `Ilosc` keeps the default value of `Towar`.
                switch (p.IloscRodzaj)
                {
                    case IloscRodzaj.Stan:
                        t.Ilosc = reader.GetDecimal("Stan");
                        break;
                    case IloscRodzaj.Dostepne:
                        t.Ilosc = reader.GetDecimal("Dostepne");
                        break;
                }
                // The purchase price comes from the correlated subquery, which yields NULL when
                // the product has no matching document position, so it is read as nullable. The
                // selling net price is read from the price-level column.
                switch (p.CenaNettoRodzaj)
                {
                    case CenaNettoRodzaj.Zakupu:
                        t.CenaNetto = reader.GetNullableDecimal("CenaZakupu");
                        break;
                    case CenaNettoRodzaj.Sprzedazy:
                        t.CenaNetto = reader.GetDecimal("CenaNetto");
                        break;
                }
                return t;
            }, lst.ToArray());

            // `OrderBy` is a stable sort, and the original rows come before the added ones in the
            // concatenation. So after sorting by symbol, each product's own row stays ahead of its
            // extra-barcode copies.
            if (p.KodyDodatkowe)
                return PobierzKodyDodatkowe(towary).OrderBy(t => t.Symbol).ToList();
            else
                return towary.OrderBy(t => t.Symbol).ToList();
        }
        
        /// <summary>
        /// Loads every additional barcode in the database and then joins them by symbol to the
        /// already filtered list, so barcodes of products not in `towary` drop out. Each match
        /// becomes a full copy of the product carrying the extra barcode. For example, a product
        /// with two extra codes yields three rows in total. The result is evaluated lazily; the
        /// caller's `ToList` materialises it.
        /// </summary>
        IEnumerable<Towar> PobierzKodyDodatkowe(List<Towar> towary)
        {
            var kody = QueryData<Towar>(@"
SELECT 
    tw_KodKreskowy.kk_Kod AS KodKreskowy, 
    tw__Towar.tw_Symbol AS Symbol 
FROM tw__Towar 
JOIN tw_KodKreskowy ON tw__Towar.tw_Id = tw_KodKreskowy.kk_IdTowar", (reader)=>new Towar()
            {
                KodKreskowy = reader.GetString("KodKreskowy"),
                Symbol = reader.GetString("Symbol")
            });

            var dodatkowe = kody.Join(towary, o => o.Symbol, i => i.Symbol, (o, i) =>
                 new Towar
                 {
                     CenaBrutto = i.CenaBrutto,
                     CenaNetto = i.CenaNetto,
                     GrupaTowarowa = i.GrupaTowarowa,
                     Ilosc = i.Ilosc,
                     JednostkaMiary = i.JednostkaMiary,
                     KodDostawy = i.KodDostawy,
                     Nazwa = i.Nazwa,
                     Symbol = i.Symbol,
                     SymbolDostawcy = i.SymbolDostawcy,
                     SymbolKontrahenta = i.SymbolKontrahenta,
                     TerminDostawy = i.TerminDostawy,
                     KodKreskowy = o.KodKreskowy,
                     Pole1 = i.Pole1,
                     Pole2 = i.Pole2,
                     Pole3 = i.Pole3,
                     Pole4 = i.Pole4,
                     Pole5 = i.Pole5,
                     Pole6 = i.Pole6,
                     Pole7 = i.Pole7,
                     Objetosc = i.Objetosc
                 }
             );
            // Originals first, then the copies.
            return towary.Concat(dodatkowe);
            
        }

        /// <summary>
        /// Lists document positions with document number, contractor symbol and product data. A
        /// position is joined to its document through either of its two document ids. The left join
        /// keeps documents that have no recipient. Values are read by ordinal, so the mapping must
        /// follow the SELECT column order.
        /// </summary>
        public List<PozycjaDokumentu> PobierzPozycjeDokumentow(PobierzDokumentyArgs e)
        {
            var query = new StringBuilder(@"SELECT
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
    dok__Dokument.dok_Typ=");
            // Type, warehouse and status are written into the SQL text; the dates are passed as
            // parameters.
            query.Append((int)e.Typ);
            var lst = new List<SqlParameter>();

            // Added only when a warehouse is given; otherwise positions from all warehouses are
            // returned.
            if (e.MagazynId != null)
                query.Append(" AND dok_MagId=").Append(e.MagazynId);

            // Each requested status becomes one `dok_Status=n` term, and the terms are ORed inside
            // one parenthesised group, so a position matches if its document has any of the listed
            // statuses.
            if (e.Status != null)
            {
                var sbSt = new StringBuilder(" AND (");
                sbSt.Append(string.Join(" OR ", e.Status.Select(s => "dok_Status=" + (int)s).ToArray()));
                sbSt.Append(")");
                query.Append(sbSt.ToString());
            }
            // The date range applies only when both ends are set. If either is left at
            // `DateTime.MinValue`, no date filter is added, and `BETWEEN` includes both ends.
            if (e.DataOd != DateTime.MinValue && e.DataDo != DateTime.MinValue)
            {
                // As parameters the dates do not depend on the server's date format.
                query.Append(" AND dok__Dokument.dok_DataWyst BETWEEN @DataOd and @DataDo");
                lst.Add(new SqlParameter("@DataOd", e.DataOd));
                lst.Add(new SqlParameter("@DataDo", e.DataDo));
            }
            return QueryData<PozycjaDokumentu>(query.ToString(), (reader) =>
            {
                PozycjaDokumentu pozycja = new PozycjaDokumentu
                {
                    NumerDokumentu = reader.GetString(0),
                    SymbolKontrahenta = reader.IsDBNull(1) ? "" : reader.GetString(1),
                    KodKreskowy = reader.GetString(2),
                    Symbol = reader.GetString(3),
                    Nazwa = reader.GetString(4),
                    Ilosc = reader.GetDecimal(5),
                    Uwagi = reader.GetString(6),
                    NumerDodatkowy = reader.GetString(7)
                };
                return pozycja;
            }, lst.ToArray());
        }
        /// <summary>
        /// Reads contractors from the address records joined by symbol and skips those flagged as
        /// one-time. Under SQL comparison rules, a NULL flag also fails `!= 1`, so such rows are
        /// dropped as well.
        /// </summary>
        public List<Kontrahent> PobierzKontrahentow()
        {   
            var kont = QueryData<Kontrahent>(@"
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
    kh_Jednorazowy != 1", (reader)=>new Kontrahent()
                    {
                        Nazwa = reader.GetString("Nazwa"),
                        Symbol = reader.GetString("Symbol"),
                        Adres = reader.GetString("Adres"),
                        Miejscowosc = reader.GetString("Miejscowosc"),
                        NIP = reader.GetString("NIP")
                    });
            return kont; 
            
        }
        /// <summary>
        /// Goes through the COM object rather than SQL. The returned symbol is the argument itself,
        /// not a value read back from Subiekt.
        /// </summary>
        public Kontrahent PobierzKontrahenta(string symbol)
        {
            var kont = (InsERT.Kontrahent)subiekt.Kontrahenci.Wczytaj(symbol);
            return new Kontrahent()
            {
                Nazwa = (string)kont.Nazwa,
                Symbol = symbol,
                Miejscowosc = (string)kont.Miejscowosc,
                Adres = (string)kont.Ulica,
                NIP = (string)kont.NIP
            };
        }
        public bool SprawdzKontrahenta(string symbol)
        {
            // An empty symbol short-circuits to false without a COM call.
            return !string.IsNullOrEmpty(symbol) && subiekt.Kontrahenci.Istnieje(symbol);
        }
        public List<Grupa> PobierzGrupyTowarowe()
        {
            return QueryData<Grupa>("select grt_Id, grt_Nazwa from sl_GrupaTw", (reader) =>
            {
                return new Grupa()
                {
                    Id = reader.GetInt32(0),
                    Nazwa = reader.GetString(1)
                };
            });
        }
        public List<Magazyn> PobierzMagazyny()
        {
            return QueryData<Magazyn>("select mag_Id, mag_Symbol, mag_Nazwa from sl_magazyn", (reader) =>
            {
                return new Magazyn()
                {
                    Id = reader.GetInt32(0),
                    Symbol = reader.GetString(1),
                    Nazwa = reader.GetString(2)
                };
            });
        }
        /// <summary>
        /// Builds a Subiekt document of the requested type. A contractor is attached only if the
        /// symbol exists, and the field it goes into depends on the document type. If a base
        /// document number is given, the new document is created from it, and then positions whose
        /// product kind is not 2 are removed. The caller's positions are then added. Cancellation
        /// or a declined missing product returns early without showing the document. Product errors
        /// are logged with the product's identity and rethrown. After the document is shown, an
        /// identifier still equal to `DBNull` is reported to the caller as an exception.
        /// </summary>
        public void UtworzDokument(UtworzDokumentArgs e, Func<bool> isCancelled, Action<Int32> reportProgress)
        {
            SuDokument dok = (SuDokument)subiekt.Dokumenty.Dodaj(KonwertujTyp(e.TypDokumentu));
            SuDokument dokSrc = null;
            if (!String.IsNullOrEmpty(e.SymbolKontrahenta) && subiekt.KontrahenciManager.Istnieje(e.SymbolKontrahenta))
            {
                var ka = (InsERT.Kontrahent)subiekt.KontrahenciManager.Wczytaj(e.SymbolKontrahenta);
                dok.StatusDokumentu = true;
                // Types not listed here get no contractor even when the symbol exists, although
                // `StatusDokumentu` has already been set above.
                switch (e.TypDokumentu)
                {
                    case DokumentTyp.FZ:
                    case DokumentTyp.FS:
                    case DokumentTyp.ZK:
                        dok.KontrahentId = ka;
                        break;
                    case DokumentTyp.PZ:
                    case DokumentTyp.WZ:
                    case DokumentTyp.WZv:
                        dok.OdbiorcaId = ka;
                        break;
                }
            }
            if (!String.IsNullOrEmpty(e.NumerDokumentuBazowego))
            {
                dokSrc = (SuDokument)subiekt.Dokumenty.Wczytaj(e.NumerDokumentuBazowego);
                dok.NaPodstawie(dokSrc.Identyfikator);
                foreach (InsERT.SuPozycja pos in dok.Pozycje)
                    if ((int)pos.TowarRodzaj != 2)
                        pos.Usun();
            }
            var progress = 0;
            foreach (var pos in e.Pozycje)
            {
                try
                {
                    // Checked before each position, so a cancel leaves the positions added so far
                    // in an unshown document and skips the final display.
                    if (isCancelled.Invoke())
                        return;

                    // Post-increment makes the first report 0. With 4 positions the reports are 0,
                    // 25, 50 and 75, and the call after the loop sends the 100.
                    reportProgress((int)((double)progress++ / (double)e.Pozycje.Count * 100));
                    if (!SprawdzTowar(pos))
                        return;
                    // The symbol is used when present, otherwise the barcode.
                    var towar = String.IsNullOrEmpty(pos.Symbol) ? pos.KodKreskowy : pos.Symbol;
                    InsERT.SuPozycja p = (InsERT.SuPozycja)dok.Pozycje.Dodaj(towar);
                    p.IloscJm = pos.Ilosc;
                    if (pos.TerminDostawy != null)
                        p.Termin = pos.TerminDostawy;
                    if (!String.IsNullOrEmpty(pos.KodDostawy))
                        p.KodDostawy = pos.KodDostawy;
                    if (pos.CenaBrutto != null)
                        p.CenaBruttoPrzedRabatem = pos.CenaBrutto;
                    if (pos.CenaNetto != null)
                        p.CenaNettoPrzedRabatem = pos.CenaNetto;

                    // Pobierz ceny z dokumentu źródłowego
                    if (dokSrc != null)
                    {
                        // The first source position with the same product id wins. Its net price
                        // overrides any `CenaNetto` set from the input just above.
                        var twr = (InsERT.Towar)subiekt.Towary.Wczytaj(towar);
                        foreach (InsERT.SuPozycja pSrc in dokSrc.Pozycje)
                            if (pSrc.TowarId.Equals(twr.Identyfikator))
                            {
                                p.CenaNettoPrzedRabatem = pSrc.CenaNettoPrzedRabatem;
                                break;
                            }
                    }
                }
                catch (Exception ex)
                {
                    Logger.ErrorLog(new Exception($"Problem z towarem nazwa:{pos.Nazwa}, symbol:{pos.Symbol}, kod:{pos.KodKreskowy}", ex));
                    throw;
                }
            }
            reportProgress(100);
            dok.Wyswietl(true);
            // A document that was not saved in the displayed window has no identifier.
            if (dok.Identyfikator is DBNull)
            {
                throw new Exception("Anulowanie dokumentu");
            }
        }
        /// <summary>
        /// Adds each product's barcode as an extra code. Products without a symbol or barcode are
        /// skipped, and so are barcodes already used as the primary code or already in the list.
        /// The product is saved only when a code was actually added.
        /// </summary>
        public void DopiszKodyKreskowe(List<Towar> towary, Func<bool> isCancelled, Action<Int32> reportProgress)
        {
            var progress = 0;
            foreach (var t in towary)
            {
                if (isCancelled.Invoke())
                    return;

                // Integer arithmetic, so with 3 products the reports are 0, 33 and 66. This method
                // sends no final 100.
                reportProgress(progress++ * 100 / towary.Count);

                if (!String.IsNullOrEmpty(t.Symbol) && !String.IsNullOrEmpty(t.KodKreskowy))
                {
                    var w = (InsERT.Towar)subiekt.Towary.Wczytaj(t.Symbol);
                    if ((string)w.KodyKreskowe.Podstawowy != t.KodKreskowy)
                    {
                        var czyIstnieje = false;
                        foreach (InsERT.TwKodKreskowy kk in w.KodyKreskowe)
                        {
                            if ((string)kk.Kod == t.KodKreskowy)
                            {
                                czyIstnieje = true;
                                break;
                            }
                        }
                        if (!czyIstnieje)
                        {
                            w.KodyKreskowe.Dodaj(t.KodKreskowy);
                            w.Zapisz();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Creates a stocktaking document named with the current short date string. Each entry's
        /// quantity becomes the counted stock of the matching product, which is found by symbol, or
        /// by barcode when the symbol is empty.
        /// </summary>
        public void UtworzInwentaryzacje(List<Towar> pozycje, Func<bool> isCancelled, Action<Int32> reportProgress)
        {
            IWcDokument dok = subiekt.InwentaryzacjaManager.Dodaj(DateTime.Now.ToShortDateString());
            var progress = 0;
            foreach (var p in pozycje)
            {
                try
                {
                    if (isCancelled.Invoke())
                        return;

                    reportProgress((int)((double)progress++ / (double)pozycje.Count * 100));

                    IWcPozycja np;
                    try
                    {
                        if (!SprawdzTowar(p))
                            return;
                        np = (IWcPozycja)dok.Pozycje.Dodaj(String.IsNullOrEmpty(p.Symbol) ? p.KodKreskowy : p.Symbol);
                    }
                    catch (Exception ex)
                    {
                        // Adds the 1-based position in the list to the message. The outer handler
                        // then logs the product's identity and rethrows.
                        throw new Exception($"Wystąpił błąd podczas towaru {pozycje.IndexOf(p) + 1}\n" + ex.Message);
                    }
                    np.StanFaktyczny = p.Ilosc;
                }
                catch (Exception ex)
                {
                    Logger.ErrorLog(new Exception($"Problem z towarem nazwa:{p.Nazwa}, symbol:{p.Symbol}, kod:{p.KodKreskowy}", ex));
                    throw;
                }
            }
            reportProgress(100);
            dok.Wyswietl(true);
        }
        /// <summary>
        /// Overwrites the primary barcode of each product, looked up by symbol, and saves each
        /// product on its own. Products updated before a cancel or an error stay saved.
        /// </summary>
        public void AktualizujKody(List<Towar> towary, Func<bool> isCancelled, Action<Int32> reportProgress)
        {
            var progress = 0;
            foreach (var t in towary)
            {
                if (isCancelled.Invoke())
                    return;

                reportProgress((int)((double)progress++ / (double)towary.Count * 100));

                var w = (InsERT.Towar)subiekt.Towary.Wczytaj(t.Symbol);
                w.KodyKreskowe.Podstawowy = t.KodKreskowy;
                w.Zapisz();
            }
        }
        /// <summary>
        /// Loads a document by its number, sets a custom field selected by name, and saves the
        /// document immediately.
        /// </summary>
        public void AktulizujPoleWlasne(string numerDokumentu, string nazwaPola, string wartosc)
        {
            var dok = (SuDokument)subiekt.Dokumenty.Wczytaj(numerDokumentu);
            dok[nazwaPola] = wartosc;
            dok.Zapisz();
        }

        /// <summary>
        /// Reads the ten price-level names from the single parameter row and numbers them 1 to 10
        /// in column order. `First()` throws if the table has no row.
        /// </summary>
        public List<Grupa> PobierzGrupyCenowe()
        {
            return QueryData<List<Grupa>>(@"SELECT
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
    tw_Parametr;", (r) =>
           {
               var lst = new List<Grupa>();
               for (int i = 0; i < 10; i++)
                   lst.Add(new Grupa { Id = i + 1, Nazwa = r.GetString(i) });
               return lst;
           }).First();
        }


        public List<string> PobierzPolaWlasne()
        {
            // Returns the names of custom fields, such as those written by `AktulizujPoleWlasne`.
            return QueryData<string>("SELECT pwp_nazwa FROM pw_pole", (r) => { return r.GetString(0); });
        }

        /// <summary>
        /// Creates a new set product and adds each entry as a component with its quantity. It does
        /// not use the cancellation or progress callbacks. A product that is missing and not
        /// created ends the method before the set is displayed.
        /// </summary>
        public void UtworzKomplet(List<Towar> pozycje, Func<bool> isCancelled, Action<int> reportProgress)
        {
            InsERT.Towar skl = subiekt.TowaryManager.DodajKomplet();
            foreach (Towar p in pozycje)
            {
                if (!SprawdzTowar(p))
                {
                    return;
                }
                var towar = String.IsNullOrEmpty(p.Symbol) ? p.KodKreskowy : p.Symbol;
                var s = (InsERT.TwSkladnik)skl.Skladniki.Dodaj(towar);
                s.Ilosc = p.Ilosc;
            }
            skl.Wyswietl(false);
        }
        /// <summary>
        /// Every query runs through here, and it fails with `InvalidOperationException` unless the
        /// live-session probe passes. It runs the command on the shared connection with the long
        /// timeout and maps each row through `rowReader` into a list. An empty result gives an
        /// empty list.
        /// </summary>
        List<T> QueryData<T>(string commandText, Func<SqlDataReader, T> rowReader, params SqlParameter[] parameters)
        {
            if (!CheckConnection())
                throw new InvalidOperationException("Brak połączenia z Subiektem GT");

            var result = new List<T>();
            using (SqlCommand query = dbConnection.CreateCommand())
            {
                query.CommandTimeout = TIMEOUT;
                query.CommandText = commandText;
                query.Parameters.AddRange(parameters);

                using (SqlDataReader reader = query.ExecuteReader())
                {
                    if (reader.HasRows)
                        while (reader.Read())
                            result.Add(rowReader(reader));
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first column of the first row. It uses the default command timeout instead
        /// of `TIMEOUT`.
        /// </summary>
        private object QueryScalar(string commandText, params SqlParameter[] parameters)
        {
            if (!CheckConnection())
                throw new InvalidOperationException("Brak połączenia z Subiektem GT");
            using (SqlCommand query = dbConnection.CreateCommand())
            {
                query.CommandText = commandText;
                query.Parameters.AddRange(parameters);
                return query.ExecuteScalar();
            }
        }

        /// <summary>
        /// Translates the program's document types to Subiekt's enum; any type without a case
        /// throws `ArgumentException`.
        /// </summary>
        private InsERT.SubiektDokumentEnum KonwertujTyp(DokumentTyp typ)
        {
            switch (typ)
            {
                case DokumentTyp.PA:
                    return SubiektDokumentEnum.gtaSubiektDokumentPA;
                case DokumentTyp.PW:
                    return SubiektDokumentEnum.gtaSubiektDokumentPW;
                case DokumentTyp.PZ:
                    return SubiektDokumentEnum.gtaSubiektDokumentPZ;
                case DokumentTyp.RS:
                    return SubiektDokumentEnum.gtaSubiektDokumentRS;
                case DokumentTyp.RW:
                    return SubiektDokumentEnum.gtaSubiektDokumentRW;
                case DokumentTyp.WZ:
                    return SubiektDokumentEnum.gtaSubiektDokumentWZ;
                case DokumentTyp.WZv:
                    return SubiektDokumentEnum.gtaSubiektDokumentWZv;
                case DokumentTyp.FS:
                    return SubiektDokumentEnum.gtaSubiektDokumentFS;
                case DokumentTyp.FZ:
                    return SubiektDokumentEnum.gtaSubiektDokumentFZ;
                case DokumentTyp.ZK:
                    return SubiektDokumentEnum.gtaSubiektDokumentZK;
                case DokumentTyp.ZD:
                    return SubiektDokumentEnum.gtaSubiektDokumentZD;
                case DokumentTyp.MM:
                    return SubiektDokumentEnum.gtaSubiektDokumentMM;
                default:
                    throw new ArgumentException();
            }
        }
        /// <summary>
        /// Returns true if the product is found by barcode or by symbol. Otherwise it asks the user
        /// whether to create it, naming the barcode if there is one and the symbol if not. An entry
        /// with neither gets an error box and false. On consent, a new product is pre-filled and
        /// shown for editing. Existence is then checked again, because the user may close the form
        /// without saving.
        /// </summary>
        bool SprawdzTowar(Towar towar)
        {
            if (!String.IsNullOrEmpty(towar.KodKreskowy) && subiekt.Towary.Istnieje(towar.KodKreskowy))
                return true;
            if (!String.IsNullOrEmpty(towar.Symbol) && subiekt.Towary.Istnieje(towar.Symbol))
                return true;
            String kodLubSymbol = null;
            if (!String.IsNullOrEmpty(towar.KodKreskowy))
                kodLubSymbol = towar.KodKreskowy;
            else if (!String.IsNullOrEmpty(towar.Symbol))
                kodLubSymbol = towar.Symbol;
            else {
                MessageBox.Show("Pozycja nie posiada kodu kreskowego ani symbolu", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            // Answering No returns false, and every caller then stops its whole operation, not
            // just the current entry.
            if (MessageBox.Show($"Nie znaleziono towaru o kodzie/symbolu {kodLubSymbol} w bazie Subiekta.{Environment.NewLine}Czy chcesz dodać nowy towar?",
                    "Nowy towar", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return false;
            InsERT.Towar t = subiekt.TowaryManager.DodajTowar();
            if (!String.IsNullOrEmpty(towar.KodKreskowy))
                t.KodyKreskowe.Podstawowy = towar.KodKreskowy;
            if (!String.IsNullOrEmpty(towar.Symbol))
                t.Symbol = towar.Symbol;
            // Shows the pre-filled product form to the user for completing and saving.
            t.Wyswietl(false);
            /* drugi raz aby wykryla baze */
            if (!String.IsNullOrEmpty(towar.KodKreskowy) && subiekt.Towary.Istnieje(towar.KodKreskowy))
                return true;
            if (!String.IsNullOrEmpty(towar.Symbol) && subiekt.Towary.Istnieje(towar.Symbol))
                return true;
            return false;
        }

        /// <summary>
        /// Static, so it works without a connection; it creates a `Dodatki` object on each call and
        /// returns that object's `Szyfruj` result for the given text.
        /// </summary>
        public static string Szyfruj(string haslo)
        {
            var szyfratorOpcji = new Dodatki();
            return szyfratorOpcji.Szyfruj(haslo);
        }

        public void Dispose()
        {
            // Ends the Subiekt session if one is open; when already disconnected, `Close` returns
            // without raising the event.
            Close();
        }
    }
}
