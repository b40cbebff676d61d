/*
 * Runs the program end to end and checks its results. The settings come from ustawienia.xml, with
 * the collector folder moved into a fresh temporary folder. Program.Uruchom or a collector call
 * shows dialogs such as Save As, Open, Informacja and Błąd, and Okna answers them in the
 * background. Each answering task is started before the blocking call that shows its window, so it
 * is already polling when the window appears. The results are checked in two ways: through the CSV
 * files written or read, and through a separate SubiektProxy connection that reads products or FZ
 * document lines back from the database.
 */
using MINODOR.AsystentSGT2;
using MINODOR.Common.Args;
using MINODOR.Common.Models;
using MINODOR.SubiektHelper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Xunit;

namespace MINODOR.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// The program's settings, with the collector's working folder in a new temporary folder.
        /// </summary>
        static Ustawienia Ustawienia()
        {
            // The file is looked for next to the test binaries. If it is absent, OpenRead throws
            // and every test that builds settings fails.
            using (var plik = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ustawienia.xml")))
            {
                var ustawienia = (Ustawienia)new XmlSerializer(typeof(Ustawienia)).Deserialize(plik);
                // Only the parent folder exists at this point; the kolektor subfolder is not
                // created here. StartBezSerweraPokazujeBladIKonczy relies on this when it checks
                // that a failed run leaves the folder absent.
                ustawienia.KatalogKolektora = Path.Combine(NowyKatalog(), "kolektor");
                return ustawienia;
            }
        }

        static string NowyKatalog()
        {
            // The GUID in "N" format gives 32 hex digits with no hyphens, so each call gets a
            // separate folder and no test sees another test's files.
            var katalog = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(katalog);
            return katalog;
        }

        [Fact]
        public void ProgressDialogZamykaSieZWynikiemAlboBledem()
        {
            // The dialog closes itself, so no window needs answering. When the function returns a
            // value, the dialog ends with OK and Result holds that value. When it throws, the
            // second block expects Abort, with the thrown exception kept in Error.
            using (var dialog = new ProgressDialog<int>("Test", new AsyncFunc<int>(() => 42)))
            {
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                Assert.Equal(42, dialog.Result);
                Assert.Null(dialog.Error);
            }
            using (var dialog = new ProgressDialog<int>("Test", new AsyncFunc<int>(() => { throw new InvalidOperationException("awaria"); })))
            {
                Assert.Equal(DialogResult.Abort, dialog.ShowDialog());
                Assert.Equal("awaria", dialog.Error.Message);
            }
        }

        [Fact]
        public void KolektorZapisujeIOdczytujePlikWybranyWOknie()
        {
            var katalog = NowyKatalog();
            var kolektor = new DummyKolektor(Path.Combine(katalog, "kolektor"), 1);
            // The second product has an empty barcode and a fractional quantity. This checks that
            // the barcode field is written empty and that 3.5m is written with a point:
            // ";B2;Beta;3.5".
            var towary = new List<Towar>
            {
                new Towar { KodKreskowy = "5900001", Symbol = "A1", Nazwa = "Alfa", Ilosc = 2 },
                new Towar { KodKreskowy = "", Symbol = "B2", Nazwa = "Beta", Ilosc = 3.5m }
            };
            var plik = Path.Combine(katalog, "zapis.csv");
            // Odpowiedz types the full path into the Save As dialog, so Zapisz writes exactly this
            // file.
            var okno = Okna.Odpowiedz("Save As", plik);
            kolektor.Zapisz(towary);
            Assert.True(okno.Result);
            // Each line holds barcode;symbol;name;quantity, one product per line, in list order.
            // The quantity 2 is written without decimals.
            Assert.Equal(new[] { "5900001;A1;Alfa;2", ";B2;Beta;3.5" }, File.ReadAllLines(plik));

            // This file is written by the test itself, so the check covers only parsing:
            // "111;C3;Gamma;1.25" must come back as barcode 111, symbol C3, name Gamma and
            // quantity 1.25.
            File.WriteAllLines(Path.Combine(katalog, "odczyt.csv"), new[] { "111;C3;Gamma;1.25", "222;D4;Delta;7" });
            okno = Okna.Odpowiedz("Open", Path.Combine(katalog, "odczyt.csv"));
            var odczytane = kolektor.Odczytaj();
            Assert.True(okno.Result);
            Assert.Equal(new[] { "111 C3 Gamma 1.25", "222 D4 Delta 7" },
                odczytane.Select(t => $"{t.KodKreskowy} {t.Symbol} {t.Nazwa} {t.Ilosc}"));
        }

        [Fact]
        public void StartZapisujeTowaryMagazynuDoKolektora()
        {
            var ustawienia = Ustawienia();
            var plik = Path.Combine(NowyKatalog(), "towary.csv");
            var zapis = Okna.Odpowiedz("Save As", plik);
            var informacja = Okna.Odpowiedz("Informacja");
            // The "zapis" argument makes the program save the products, answered by Save As, and
            // then report completion in an Informacja window. Both answers must succeed.
            Program.Uruchom(ustawienia, new[] { "zapis" });
            Assert.True(zapis.Result && informacja.Result);

            List<Towar> towary;
            // A second, independent connection reads the expected products. It uses the proxy's
            // default warehouse and price group 1.
            using (var proxy = new SubiektProxy())
            {
                proxy.KonfigurujProgram(ustawienia);
                proxy.Connect();
                towary = proxy.PobierzTowary(new PobierzTowaryArgs { MagazynId = proxy.MagazynId, GrupaCenowaId = 1 });
            }
            Assert.NotEmpty(towary);
            // Field 1 of each line is the symbol. The assertion checks both the set of products
            // and their order against PobierzTowary.
            Assert.Equal(towary.Select(t => t.Symbol), File.ReadAllLines(plik).Select(l => l.Split(';')[1]));
        }

        [Fact]
        public void StartTworzyDokumentZOdczytuKolektora()
        {
            var ustawienia = Ustawienia();
            var plik = Path.Combine(NowyKatalog(), "odczyt.csv");
            File.WriteAllLines(plik, new[] { "5901234000011;MLOTEK;Młotek 500 g;3", "5901234000042;WKRETAK;Wkrętak płaski;2" });
            var odczyt = Okna.Odpowiedz("Open", plik);
            var informacja = Okna.Odpowiedz("Informacja");
            // This snapshot of existing FZ lines lets the test find the new document by a number
            // that was not present before.
            var przed = PozycjeFZ(ustawienia);
            // The "odczyt" and "FZ" arguments make the program read the file chosen in Open and
            // create an FZ document from it.
            Program.Uruchom(ustawienia, new[] { "odczyt", "FZ" });
            Assert.True(odczyt.Result && informacja.Result);

            // Assert.Single on the distinct numbers requires that exactly one new FZ document was
            // created, holding both lines.
            var nowe = PozycjeFZ(ustawienia).Where(p => !przed.Any(q => q.NumerDokumentu == p.NumerDokumentu)).ToList();
            Assert.Single(nowe.Select(p => p.NumerDokumentu).Distinct());
            // The lines are sorted so that their order on the document does not matter. The "0.##"
            // format drops trailing zeros, so a quantity of 3.00 compares as "3".
            Assert.Equal(new[] { "MLOTEK 3", "WKRETAK 2" }, nowe.Select(p => $"{p.Symbol} {p.Ilosc:0.##}").OrderBy(s => s));
        }

        [Fact]
        public void StartPoOdrzuconejPozycjiNieZglaszaDokumentu()
        {
            var ustawienia = Ustawienia();
            var plik = Path.Combine(NowyKatalog(), "odczyt.csv");
            // This line has neither barcode nor symbol, so the run must show Błąd and must not
            // reach the Informacja report.
            File.WriteAllLines(plik, new[] { ";;bez kodu;1" });
            var odczyt = Okna.Odpowiedz("Open", plik);
            var blad = Okna.Odpowiedz("Błąd");
            var koniec = new CancellationTokenSource();
            // The token is cancelled once Uruchom returns, which ends this task's polling. Without
            // it, Odpowiedz would keep trying for 150 rounds of at least 500 ms each, about 75 s,
            // before returning false.
            var informacja = Okna.Odpowiedz("Informacja", przerwij: koniec.Token);
            Program.Uruchom(ustawienia, new[] { "odczyt", "WZ" });
            koniec.Cancel();
            Assert.True(odczyt.Result && blad.Result);
            // False means no Informacja window was seen while the program ran.
            Assert.False(informacja.Result);
        }

        /// <summary>
        /// Each call opens its own connection, reads every FZ document line without a date or
        /// warehouse filter, and disposes the connection.
        /// </summary>
        static List<PozycjaDokumentu> PozycjeFZ(Ustawienia ustawienia)
        {
            using (var proxy = new SubiektProxy())
            {
                proxy.KonfigurujProgram(ustawienia);
                proxy.Connect();
                return proxy.PobierzPozycjeDokumentow(new PobierzDokumentyArgs { Typ = DokumentTyp.FZ });
            }
        }

        [Fact]
        public void StartBezSerweraPokazujeBladIKonczy()
        {
            var ustawienia = Ustawienia();
            // In host,port form this is port 1 on the local machine, so the connection attempt
            // fails.
            ustawienia.Serwer = "127.0.0.1,1";
            var blad = Okna.Odpowiedz("Błąd");
            Program.Uruchom(ustawienia, new[] { "zapis" });
            Assert.True(blad.Result);
            // The collector folder must still be absent. This shows the program stops after the
            // connection error, before it writes anything for the collector.
            Assert.False(Directory.Exists(ustawienia.KatalogKolektora));
        }
    }
}
