using MINODOR.Common.Args;
using MINODOR.Common.Models;
using MINODOR.SubiektHelper;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Xunit;
using static System.FormattableString;

namespace MINODOR.Tests
{
    /// <summary>
    /// The Subiekt GT jobs through the real SubiektProxy on the stand-ins (stubs/baza.sh start),
    /// against the seed of stubs/baza/dane.sql. Tests that write use their own documents or
    /// products, or compare before and after, so they do not depend on each other's order.
    /// </summary>
    public class SubiektProxyTests : IDisposable
    {
        /// <summary>
        /// The address is in SQL Server host,port form. Sql builds its own connection string from
        /// the same value.
        /// </summary>
        const string Serwer = "127.0.0.1,14330";
        /// <summary>
        /// These are the products in the seed. Towary filters results to them, so products added by
        /// other tests, such as NowyTowar rows, new products or sets, do not change the expected
        /// strings.
        /// </summary>
        static readonly string[] Poczatkowe = { "MLOTEK", "WKRETAK", "SRUBY", "KLEJ", "ZESTAW", "TRANSPORT", "FARBA" };
        /// <summary>
        /// The event list is discarded; only LaczySieSprawdzaPokazujeOknoIZamyka inspects
        /// connection events, and it uses Polacz directly for that.
        /// </summary>
        readonly SubiektProxy proxy = Polacz(Ustawienia(Serwer), new List<ConnectionStatusEventArgs>());

        static Ustawienia Ustawienia(string serwer) =>
            new Ustawienia { Serwer = serwer, Uzytkownik = "sa", UzytkownikHaslo = "haslo", Baza = "subiekt", Operator = "Szef" };

        static SubiektProxy Polacz(Ustawienia ustawienia, List<ConnectionStatusEventArgs> zdarzenia)
        {
            var proxy = new SubiektProxy();
            // The handler is attached before Connect, so the first connection event is captured
            // too. Each raised argument is appended in the order it occurred.
            proxy.ConnectionStatusChanged += zdarzenia.Add;
            proxy.KonfigurujProgram(ustawienia);
            proxy.Connect();
            return proxy;
        }

        public void Dispose() => proxy.Dispose();

        /// <summary>
        /// The job runs synchronously. Its cancel check always answers false, and its progress
        /// reports are ignored.
        /// </summary>
        static void Wykonaj(Action<Func<bool>, Action<int>> zadanie) => zadanie(() => false, p => { });

        /// <summary>
        /// Rows of a plain query on the database, columns joined by ':'.
        /// </summary>
        static List<string> Sql(string sql, params object[] argumenty)
        {
            using (var db = new SqlConnection($"Data Source={Serwer};Initial Catalog=subiekt;User ID=sa;Password=haslo"))
            using (var cmd = db.CreateCommand())
            {
                db.Open();
                cmd.CommandText = sql;
                for (int i = 0; i < argumenty.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, argumenty[i]);
                var wiersze = new List<string>();
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                        wiersze.Add(string.Join(":", Enumerable.Range(0, r.FieldCount).Select(i => Invariant($"{r.GetValue(i):0.##}"))));
                return wiersze;
            }
        }

        /// <summary>
        /// Example: Unikalny("T") gives "T", the eight hex digits of this run and "001"; the next
        /// call ends in "002".
        /// </summary>
        static readonly string przebieg = Guid.NewGuid().ToString("N").Substring(0, 8);
        static int licznik;

        /// <summary>
        /// Unique in the database, and in the order made.
        /// </summary>
        static string Unikalny(string przedrostek) => przedrostek + przebieg + (++licznik).ToString("D3");

        /// <summary>
        /// The private field "subiekt" is read by reflection. If that field is renamed, GetField
        /// returns null and the helper throws.
        /// </summary>
        static InsERT.Subiekt Subiekt(SubiektProxy p) =>
            (InsERT.Subiekt)typeof(SubiektProxy).GetField("subiekt", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p);

        /// <summary>
        /// Subiekt's window, read by reflection: the interop interface InsERT.Okno is not usable
        /// outside its assembly.
        /// </summary>
        static bool Widoczne(SubiektProxy p)
        {
            var okno = typeof(InsERT.Subiekt).GetProperty("Okno").GetValue(Subiekt(p));
            // The interface is looked up by name on the runtime type, and its Widoczne property is
            // read through it.
            return (bool)okno.GetType().GetInterface("Okno").GetProperty("Widoczne").GetValue(okno);
        }

        /// <summary>
        /// A product of its own for a test, with stock in warehouse 1; returns its symbol.
        /// </summary>
        static string NowyTowar(string kod)
        {
            var symbol = Unikalny("T");
            // One statement inserts the product in product group 1, with the symbol as both symbol
            // and name and the given barcode. Its new id is then used to add a stock row in
            // warehouse 1. No quantity or price is set, and later checks expect these products to
            // read as "0:0:".
            Sql(@"WITH t AS (INSERT INTO tw__Towar (tw_Symbol, tw_Nazwa, tw_PodstKodKresk, tw_IdGrupa) VALUES (@p0, @p0, @p1, 1) RETURNING tw_Id)
INSERT INTO tw_Stan (st_TowId, st_MagId) SELECT tw_Id, 1 FROM t", symbol, kod);
            return symbol;
        }

        /// <summary>
        /// Matching products are joined with '|' in the order PobierzTowary returns them, each as
        /// symbol:barcode:quantity:gross:net. A null price gives an empty field, as in
        /// "KLEJ:5901234000059:0:22.14:".
        /// </summary>
        static string Towary(IEnumerable<Towar> towary, params string[] symbole) => string.Join("|", towary
            .Where(t => symbole.Contains(t.Symbol))
            .Select(t => Invariant($"{t.Symbol}:{t.KodKreskowy}:{t.Ilosc:0.##}:{t.CenaBrutto:0.##}:{t.CenaNetto:0.##}")));

        /// <summary>
        /// This reads warehouse 1 with inactive products and price group 1. With kodyDodatkowe,
        /// each additional barcode comes back as its own row, as the last
        /// PobieraTowaryWedlugFiltrow case expects for MLOTEK.
        /// </summary>
        List<Towar> WszystkieTowary(bool kodyDodatkowe = false) => proxy.PobierzTowary(new PobierzTowaryArgs
        { MagazynId = 1, Nieaktywne = true, GrupaCenowaId = 1, KodyDodatkowe = kodyDodatkowe });

        /// <summary>
        /// The range runs from midnight to 23:59:59 today, which covers the documents that tests
        /// create today.
        /// </summary>
        List<PozycjaDokumentu> DzisiejszePozycje(DokumentTyp typ, int? magazyn = null) => proxy.PobierzPozycjeDokumentow(new PobierzDokumentyArgs
        { Typ = typ, MagazynId = magazyn, DataOd = DateTime.Today, DataDo = DateTime.Today.AddDays(1).AddSeconds(-1) });

        static UtworzDokumentArgs Dokument(DokumentTyp typ, params Towar[] pozycje) =>
            new UtworzDokumentArgs { TypDokumentu = typ, Pozycje = pozycje.ToList() };

        [Fact]
        public void LaczySieSprawdzaPokazujeOknoIZamyka()
        {
            var zdarzenia = new List<ConnectionStatusEventArgs>();
            var p = Polacz(Ustawienia(Serwer), zdarzenia);
            Assert.True(p.CheckConnection());
            var widoczne = Widoczne(p);
            p.PokazUkryjOkno();
            Assert.Equal(!widoczne, Widoczne(p));
            p.KonfigurujProgram(Ustawienia(Serwer)); // new settings reconnect
            Assert.True(p.CheckConnection());
            p.Dispose();
            Assert.False(p.CheckConnection());
            // The events trace the sequence of calls: Connect gives true, the reconfiguration
            // gives false and then true, and Dispose gives false.
            Assert.Equal(new[] { true, false, true, false }, zdarzenia.Select(z => z.Connected));
            // After Dispose the inner object is still in the field, but reading MagazynId from it
            // throws.
            Assert.Throws<InvalidOperationException>(() => Subiekt(p).MagazynId);

            zdarzenia.Clear();
            // No server listens on port 1. The failed Connect raises a single event, with
            // Connected false and the error message checked next.
            var bezSerwera = Polacz(Ustawienia("127.0.0.1,1"), zdarzenia);
            Assert.False(bezSerwera.CheckConnection());
            Assert.False(Assert.Single(zdarzenia).Connected);
            Assert.Equal("Błąd podczas próby połączenia", zdarzenia[0].Error.Message);
        }

        [Theory]
        [InlineData(1, false, false, 0, 1, IloscRodzaj.Stan, CenaNettoRodzaj.Sprzedazy, false,
            "FARBA:5901234000073:8:0:0|MLOTEK:5901234000011:25:49.2:40|SRUBY::100:1.23:1|WKRETAK:5901234000042:40:18.45:15|ZESTAW:5901234000066:6:73.8:60")]
        [InlineData(2, true, false, 0, 2, IloscRodzaj.Dostepne, CenaNettoRodzaj.Zakupu, false,
            "FARBA:5901234000073:2:0:20|KLEJ:5901234000059:0:22.14:|MLOTEK:5901234000011:4:44.28:32|SRUBY::0:0.98:0.5|WKRETAK:5901234000042:8:16.61:12|ZESTAW:5901234000066:2:67.65:")]
        [InlineData(1, true, true, 1, 3, IloscRodzaj.Dostepne, CenaNettoRodzaj.Sprzedazy, false,
            "FARBA:5901234000073:6:0:0|KLEJ:5901234000059:12:20.91:17")]
        [InlineData(1, false, false, 2, 10, IloscRodzaj.Stan, CenaNettoRodzaj.Sprzedazy, true,
            "MLOTEK:5901234000011:25:0:0|MLOTEK:5901234000028:25:0:0|MLOTEK:5901234000035:25:0:0|WKRETAK:5901234000042:40:0:0|ZESTAW:5901234000066:6:0:0")]
        public void PobieraTowaryWedlugFiltrow(int magazyn, bool nieaktywne, bool zKodem, int grupa, int grupaCenowa,
            IloscRodzaj ilosc, CenaNettoRodzaj cena, bool kodyDodatkowe, string oczekiwane)
        {
            // A grupa value of 0 stands for no product group filter, and is passed as null.
            var towary = proxy.PobierzTowary(new PobierzTowaryArgs
            {
                MagazynId = magazyn, Nieaktywne = nieaktywne, TylkoZKodem = zKodem, GrupaTowarowaId = grupa == 0 ? (int?)null : grupa,
                GrupaCenowaId = grupaCenowa, IloscRodzaj = ilosc, CenaNettoRodzaj = cena, KodyDodatkowe = kodyDodatkowe
            });
            // The first case expects five products: KLEJ is missing unless inactive products are
            // requested, and TRANSPORT is missing in every case.
            Assert.Equal(oczekiwane, Towary(towary, Poczatkowe));
        }

        [Theory]
        [InlineData(DokumentTyp.ZK, 0, null, null, null,
            "ZK 1/2025:KOWALSKI:SRUBY:50:|ZK 1/2026:ABC:FARBA:2:ZAM/7|ZK 1/2026:ABC:WKRETAK:3:ZAM/7|ZK 2/2026:KOWALSKI:MLOTEK:2:")]
        [InlineData(DokumentTyp.ZK, 1, "7,8", "2026-01-01", "2026-12-31 23:59:59", "ZK 1/2026:ABC:FARBA:2:ZAM/7|ZK 1/2026:ABC:WKRETAK:3:ZAM/7")]
        [InlineData(DokumentTyp.ZK, 2, "7", null, null, "")]
        [InlineData(DokumentTyp.PZ, 0, null, "2026-01-01", "2026-03-31", "PZ 1/2026:ABC:MLOTEK:10:F/ABC/123|PZ 1/2026:ABC:WKRETAK:20:F/ABC/123")]
        [InlineData(DokumentTyp.PW, 1, null, null, null, "PW 1/2026::FARBA:4:|PW 1/2026::SRUBY:100:")]
        [InlineData(DokumentTyp.FS, 2, "8", "2026-01-01", "2026-11-30", "FS 2/2026:JEDNORAZ:FARBA:1:")]
        public void PobieraPozycjeDokumentow(DokumentTyp typ, int magazyn, string statusy, string od, string @do, string oczekiwane)
        {
            // Null dates become DateTime.MinValue. The first case expects that to mean no date
            // limit, since it returns ZK documents from both 2025 and 2026.
            var pozycje = proxy.PobierzPozycjeDokumentow(new PobierzDokumentyArgs
            {
                Typ = typ, MagazynId = magazyn == 0 ? (int?)null : magazyn,
                Status = statusy?.Split(',').Select(s => (DokumentStatus)int.Parse(s)),
                DataOd = od == null ? DateTime.MinValue : DateTime.Parse(od, CultureInfo.InvariantCulture),
                DataDo = @do == null ? DateTime.MinValue : DateTime.Parse(@do, CultureInfo.InvariantCulture)
            });
            Assert.Equal(oczekiwane, string.Join("|", pozycje
                .Select(p => Invariant($"{p.NumerDokumentu}:{p.SymbolKontrahenta}:{p.Symbol}:{p.Ilosc:0.##}:{p.NumerDodatkowy}"))
                .OrderBy(s => s, StringComparer.Ordinal)));
        }

        [Fact]
        public void PobieraISprawdzaKontrahentow()
        {
            // The full list returns only ABC and KOWALSKI, yet JEDNORAZ is still found by symbol
            // on the next lines. An empty symbol and an unknown symbol both check false.
            Assert.Equal(new[] { "ABC:ABC Hurtownia Sp. z o.o.:ul. Długa 1:Warszawa:5260000001", "KOWALSKI:Jan Kowalski:ul. Polna 7:Kraków:" },
                proxy.PobierzKontrahentow().Select(k => $"{k.Symbol}:{k.Nazwa}:{k.Adres}:{k.Miejscowosc}:{k.NIP}").OrderBy(s => s));
            var abc = proxy.PobierzKontrahenta("ABC");
            Assert.Equal("ABC:ABC Hurtownia Sp. z o.o.:ul. Długa 1:Warszawa:5260000001", $"{abc.Symbol}:{abc.Nazwa}:{abc.Adres}:{abc.Miejscowosc}:{abc.NIP}");
            Assert.Equal("Łódź", proxy.PobierzKontrahenta("JEDNORAZ").Miejscowosc);
            Assert.True(proxy.SprawdzKontrahenta("KOWALSKI"));
            Assert.False(proxy.SprawdzKontrahenta("NIEMA"));
            Assert.False(proxy.SprawdzKontrahenta(""));
        }

        [Fact]
        public void PobieraSlownikiIUstawiaMagazyn()
        {
            Assert.Equal(new[] { "1:Podstawowa", "2:Narzędzia" }, proxy.PobierzGrupyTowarowe().Select(g => $"{g.Id}:{g.Nazwa}"));
            Assert.Equal(new[] { "1:MAG:Magazyn główny", "2:SKLEP:Sklep" }, proxy.PobierzMagazyny().Select(m => $"{m.Id}:{m.Symbol}:{m.Nazwa}"));
            var ceny = proxy.PobierzGrupyCenowe();
            // There are ten price groups, with ids 1 to 10.
            Assert.Equal(Enumerable.Range(1, 10), ceny.Select(g => g.Id));
            Assert.Equal(new[] { "Detaliczna", "Hurtowa", "Specjalna" }, ceny.Take(3).Select(g => g.Nazwa));
            Assert.Equal("Eksportowa", ceny[9].Nazwa);
            Assert.Equal(new[] { "Nr zamówienia klienta", "Uwagi kierowcy", "Priorytet" }, proxy.PobierzPolaWlasne());
            // The warehouse starts at 1 from the connection; the change to 2 stays in this
            // instance's proxy.
            Assert.Equal(1, proxy.MagazynId);
            proxy.MagazynId = 2;
            Assert.Equal(2, proxy.MagazynId);
        }

        /// <summary>
        /// MLOTEK comes by symbol with a net price, WKRETAK by barcode only. On a base document its
        /// lines are replaced by the scanned ones, except the service, and WKRETAK takes its price.
        /// </summary>
        [Theory]
        [InlineData(DokumentTyp.FZ, null, null, ":MLOTEK:2|:WKRETAK:3", "MLOTEK:33|WKRETAK:15")]
        [InlineData(DokumentTyp.WZ, "KOWALSKI", null, "KOWALSKI:MLOTEK:2|KOWALSKI:WKRETAK:3", "MLOTEK:33|WKRETAK:15")]
        [InlineData(DokumentTyp.FS, "ABC", "ZK 1/2026", "ABC:MLOTEK:2|ABC:WKRETAK:3", "MLOTEK:33|TRANSPORT:45|WKRETAK:14")]
        public void TworzyDokumentZeZeskanowanychTowarow(DokumentTyp typ, string kontrahent, string bazowy, string pozycje, string ceny)
        {
            // The test works in warehouse 2. The numbers already present today are recorded, so
            // the one new document can be isolated afterwards.
            proxy.MagazynId = 2;
            var przed = DzisiejszePozycje(typ, 2).Select(p => p.NumerDokumentu).ToList();
            // MLOTEK carries a delivery date a week ahead and the code K1 as well as its price.
            var args = Dokument(typ, new Towar { Symbol = "MLOTEK", Ilosc = 2, CenaNetto = 33, TerminDostawy = DateTime.Today.AddDays(7), KodDostawy = "K1" },
                new Towar { KodKreskowy = "5901234000042", Ilosc = 3 });
            args.SymbolKontrahenta = kontrahent;
            args.NumerDokumentuBazowego = bazowy;
            Wykonaj((c, r) => proxy.UtworzDokument(args, c, r));

            var nowe = DzisiejszePozycje(typ, 2).Where(p => !przed.Contains(p.NumerDokumentu)).ToList();
            var numer = nowe.Select(p => p.NumerDokumentu).Distinct().Single();
            // The document must be numbered in the current year, for example "FZ 12/2026".
            Assert.Matches($"^{typ} \\d+/{DateTime.Today.Year}$", numer);
            Assert.Equal(pozycje, string.Join("|", nowe.Select(p => Invariant($"{p.SymbolKontrahenta}:{p.Symbol}:{p.Ilosc:0.##}")).OrderBy(s => s)));
            // A line is linked to its document through either ob_DokHanId or ob_DokMagId. Joining
            // on both finds the prices for trade documents and warehouse documents alike.
            Assert.Equal(ceny, string.Join("|", Sql(@"SELECT tw_Symbol, ob_CenaNetto FROM dok_Pozycja JOIN tw__Towar ON tw_Id = ob_TowId
JOIN dok__Dokument ON dok_Id = ob_DokHanId OR dok_Id = ob_DokMagId WHERE dok_NrPelny = @p0 ORDER BY tw_Symbol", numer)));
        }

        [Fact]
        public void PozycjaBezKoduISymboluKonczyZBledem()
        {
            var przed = Sql("SELECT COUNT(*) FROM dok__Dokument");
            var blad = Okna.Odpowiedz("Błąd");
            // The first line is valid and the second has neither barcode nor symbol. A Błąd window
            // is expected.
            Wykonaj((c, r) => proxy.UtworzDokument(Dokument(DokumentTyp.PZ, new Towar { Symbol = "MLOTEK", Ilosc = 1 }, new Towar { Nazwa = "bez kodu", Ilosc = 1 }), c, r));
            Assert.True(blad.Result);
            // The document count is unchanged, so nothing is saved, not even a partial document
            // with the valid MLOTEK line.
            Assert.Equal(przed, Sql("SELECT COUNT(*) FROM dok__Dokument"));
        }

        [Fact]
        public void NieznanyTowarDodanyPrzezUzytkownikaTrafiaNaDokument()
        {
            // The barcode starts with "59" and is unique per run, so no product in the database
            // has it yet.
            var kod = Unikalny("59");
            var nowyTowar = Okna.Odpowiedz("Nowy towar");
            Wykonaj((c, r) => proxy.UtworzDokument(Dokument(DokumentTyp.FZ, new Towar { Symbol = "WKRETAK", Ilosc = 1 }, new Towar { KodKreskowy = kod, Ilosc = 4 }), c, r));
            Assert.True(nowyTowar.Result);
            var pozycja = Assert.Single(DzisiejszePozycje(DokumentTyp.FZ), p => p.KodKreskowy == kod);
            Assert.Equal(4, pozycja.Ilosc);
            // The product created through the Nowy towar window carries the scanned barcode, zero
            // stock, a zero gross price and an empty net price.
            Assert.Equal($"{pozycja.Symbol}:{kod}:0:0:", Towary(WszystkieTowary(), pozycja.Symbol));
        }

        [Fact]
        public void DopisujeKodyKreskoweBezPowtorzen()
        {
            // Product a gets a unique basic barcode; product b is created with an empty one.
            string a = NowyTowar(Unikalny("K")), b = NowyTowar(""), k1 = Unikalny("K"), k2 = Unikalny("K"), k3 = Unikalny("K");
            var podstawowyA = Sql("SELECT tw_PodstKodKresk FROM tw__Towar WHERE tw_Symbol = @p0", a)[0];
            // The input repeats a's basic barcode and gives k1 twice. It also includes a product b
            // entry with no barcode at all.
            Wykonaj((c, r) => proxy.DopiszKodyKreskowe(new List<Towar>
            {
                new Towar { Symbol = a, KodKreskowy = podstawowyA }, new Towar { Symbol = a, KodKreskowy = k1 }, new Towar { Symbol = a, KodKreskowy = k1 },
                new Towar { Symbol = a, KodKreskowy = k2 }, new Towar { Symbol = b, KodKreskowy = k3 }, new Towar { Symbol = b }
            }, c, r));
            // Each code appears once. For a, the basic barcode comes first, then k1 and k2. For b,
            // the empty basic barcode row comes before k3, and the entry without a code adds
            // nothing.
            Assert.Equal($"{a}:{podstawowyA}:0:0:|{a}:{k1}:0:0:|{a}:{k2}:0:0:|{b}::0:0:|{b}:{k3}:0:0:", Towary(WszystkieTowary(true), a, b));
        }

        [Fact]
        public void ZastepujeKodyPodstawowe()
        {
            string a = NowyTowar(Unikalny("K")), b = NowyTowar(""), ka = Unikalny("N"), kb = Unikalny("N");
            Wykonaj((c, r) => proxy.AktualizujKody(new List<Towar> { new Towar { Symbol = a, KodKreskowy = ka }, new Towar { Symbol = b, KodKreskowy = kb } }, c, r));
            // Even with additional codes listed, each product shows only its new code. The old
            // basic barcode of a is therefore replaced, not kept as an extra.
            Assert.Equal($"{a}:{ka}:0:0:|{b}:{kb}:0:0:", Towary(WszystkieTowary(true), a, b));
        }

        [Fact]
        public void TworzyArkuszInwentaryzacji()
        {
            proxy.MagazynId = 2;
            Wykonaj((c, r) => proxy.UtworzInwentaryzacje(new List<Towar>
            {
                new Towar { Symbol = "MLOTEK", Ilosc = 3 }, new Towar { KodKreskowy = "5901234000035", Ilosc = 1 }, new Towar { KodKreskowy = "5901234000042", Ilosc = 9.5m }
            }, c, r));
            // The newest sheet by id is taken as the one just made. Its fields are id, name and
            // warehouse.
            var arkusz = Sql("SELECT ia_Id, ia_Nazwa, ia_MagId FROM inw__Arkusz ORDER BY ia_Id DESC LIMIT 1")[0].Split(':');
            // Skip(1) drops the id. The sheet's name must be today's short date in the current
            // culture, and its warehouse must be 2.
            Assert.Equal(new[] { DateTime.Now.ToShortDateString(), "2" }, arkusz.Skip(1));
            // The two MLOTEK lines stay separate, 3 and 1, rather than being summed. Sorting by
            // symbol and then by quantity descending fixes their order.
            Assert.Equal(new[] { "MLOTEK:3", "MLOTEK:1", "WKRETAK:9.5" }, Sql(@"SELECT tw_Symbol, ip_StanFaktyczny FROM inw_Pozycja JOIN tw__Towar ON tw_Id = ip_TowId
WHERE ip_ArkuszId = @p0 ORDER BY tw_Symbol, ip_StanFaktyczny DESC", int.Parse(arkusz[0])));
        }

        [Fact]
        public void UstawiaPoleWlasneDokumentu()
        {
            var wartosc = Unikalny("Z/");
            // Setting the same field twice must leave only the second value, so one row per field
            // remains.
            proxy.AktulizujPoleWlasne("ZK 2/2026", "Nr zamówienia klienta", "pierwsza");
            proxy.AktulizujPoleWlasne("ZK 2/2026", "Nr zamówienia klienta", wartosc);
            proxy.AktulizujPoleWlasne("ZK 2/2026", "Priorytet", "wysoki");
            // The rows come from the seeded document ZK 2/2026 and are ordered by field id.
            Assert.Equal(new[] { "Nr zamówienia klienta:" + wartosc, "Priorytet:wysoki" }, Sql(@"SELECT pwp_Nazwa, pww_Wartosc
FROM pw_Wartosc JOIN pw_Pole ON pwp_Id = pww_PoleId JOIN dok__Dokument ON dok_Id = pww_DokId WHERE dok_NrPelny = 'ZK 2/2026' ORDER BY pwp_Id"));
        }

        [Fact]
        public void TworzyKomplet()
        {
            // WKRETAK is given by barcode only, so the set's components are resolved from both
            // symbols and barcodes.
            Wykonaj((c, r) => proxy.UtworzKomplet(new List<Towar> { new Towar { Symbol = "MLOTEK", Ilosc = 2 }, new Towar { KodKreskowy = "5901234000042", Ilosc = 1 } }, c, r));
            // The newest product matching the query's tw_Rodzaj filter is taken as the set just
            // created.
            var komplet = Sql("SELECT tw_Id, tw_Symbol FROM tw__Towar WHERE tw_Rodzaj = 8 ORDER BY tw_Id DESC LIMIT 1")[0].Split(':');
            Assert.Equal(new[] { "MLOTEK:2", "WKRETAK:1" }, Sql(@"SELECT tw_Symbol, kpl_Liczba FROM tw_Komplet JOIN tw__Towar ON tw_Id = kpl_IdTowar
WHERE kpl_IdKomplet = @p0 ORDER BY tw_Symbol", int.Parse(komplet[0])));
            // The new set must also appear in the product list for warehouse 1 and price group 1.
            Assert.Contains(WszystkieTowary(), t => t.Symbol == komplet[1]);
        }

        [Fact]
        public void SzyfrujeHasloJednokierunkowo()
        {
            // The result must differ from the input, repeat for the same input, and change when
            // the input changes.
            var zaszyfrowane = SubiektProxy.Szyfruj("tajne hasło");
            Assert.NotEqual("tajne hasło", zaszyfrowane);
            Assert.Equal(zaszyfrowane, SubiektProxy.Szyfruj("tajne hasło"));
            Assert.NotEqual(zaszyfrowane, SubiektProxy.Szyfruj("tajne hasło2"));
        }
    }
}
