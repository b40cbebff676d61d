/*
 * Reads the settings, opens a session with the Subiekt or nexo back-end and runs one command
 * chosen by the first argument: reading the collector into a new document, or writing the current
 * warehouse's products to the collector. Connection state reaches Uruchom only through the
 * ConnectionStatusChanged handler, so the handler goes on before Connect. Long back-end calls go
 * through Wykonaj, which runs them behind a modal progress dialog and turns a failed run back into
 * an exception. Each error raised by a command lands in one catch that logs it and shows its
 * message, and the proxy is disposed however the run ends.
 */
using MINODOR.Common;
using MINODOR.Common.Args;
using MINODOR.Common.Interfaces;
using MINODOR.Common.Models;
using MINODOR.SubiektHelper;
using NexoHelper;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace MINODOR.AsystentSGT2
{
    public static class Program
    {
        /// <summary>
        /// odczyt TYP [SYMBOL_KONTRAHENTA [NUMER_BAZOWY]]: reads the collector into a new document;
        /// zapis: writes the products of the current warehouse to the collector.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // Resolved against the program's base directory, not the current directory, so the
            // file is found whatever folder the program is started from.
            var plik = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ustawienia.xml");
            // A missing or malformed file throws here, before any connection exists, and Main has
            // no handler for it.
            using (var strumien = File.OpenRead(plik))
                Uruchom((Ustawienia)new XmlSerializer(typeof(Ustawienia)).Deserialize(strumien), args);
        }

        public static void Uruchom(Ustawienia ustawienia, string[] args)
        {
            // The using block disposes the proxy on every way out, the early return after a failed
            // connection included.
            using (IProxy proxy = ustawienia.TypProxy == ProxyTypeEnum.Nexo ? UtworzNexo() : new SubiektProxy())
            {
                var polaczony = false;
                // Connect's outcome is known only through this event, so the handler must be
                // attached first; if Connect raises no event, polaczony stays false and the run
                // ends.
                proxy.ConnectionStatusChanged += e =>
                {
                    polaczony = e.Connected;
                    if (e.Error != null)
                        Util.ShowError(e.Error.Message);
                };
                proxy.KonfigurujProgram(ustawienia);
                proxy.Connect();
                if (!polaczony)
                    return;

                var kolektor = new DummyKolektor(ustawienia.KatalogKolektora, ustawienia.PortKolektora);
                try
                {
                    // A lone "odczyt" gives args.Length 1 and falls through to the usage message.
                    // For "odczyt TYP K1", TYP must name a DokumentTyp member exactly, because
                    // Enum.Parse is case-sensitive here; K1 becomes the contractor symbol and the
                    // base number stays null.
                    if (args.Length > 1 && args[0] == "odczyt")
                    {
                        // Initializer assignments run in the order written, so an unknown type
                        // throws before the collector is read.
                        var dokument = new UtworzDokumentArgs
                        {
                            TypDokumentu = (DokumentTyp)Enum.Parse(typeof(DokumentTyp), args[1]),
                            SymbolKontrahenta = args.Length > 2 ? args[2] : null,
                            NumerDokumentuBazowego = args.Length > 3 ? args[3] : null,
                            Pozycje = kolektor.Odczytaj()
                        };
                        // The back-end returns without a word when an item is refused; it reports 100 only
                        // once every item is on the document.
                        var utworzony = false;
                        // The true result only satisfies Wykonaj's return type; the outcome
                        // travels in utworzony.
                        Wykonaj("Tworzenie dokumentu", () =>
                        {
                            // With |=, the flag stays true once 100 has been reported, even if a
                            // later report is lower.
                            proxy.UtworzDokument(dokument, () => false, p => utworzony |= p == 100);
                            return true;
                        });
                        if (utworzony)
                            Util.ShowInformation("Dokument został utworzony");
                    }
                    else if (args.Length > 0 && args[0] == "zapis")
                    {
                        // Read here on the calling thread, so the function handed to the dialog
                        // only captures the number.
                        var magazynId = proxy.MagazynId;
                        // Every other filter keeps its default: false flags, no product group and
                        // the enums at 0.
                        var towary = Wykonaj("Pobieranie towarów", () => proxy.PobierzTowary(new PobierzTowaryArgs { MagazynId = magazynId, GrupaCenowaId = 1 }));
                        kolektor.Zapisz(towary);
                        Util.ShowInformation($"Zapisano towarów: {towary.Count}");
                    }
                    else
                        Util.ShowError("Użycie: odczyt TYP [SYMBOL_KONTRAHENTA [NUMER_BAZOWY]] | zapis");
                }
                catch (Exception ex)
                {
                    // The log gets the whole exception; the message box shows only its Message.
                    Logger.ErrorLog(ex);
                    Util.ShowError(ex.Message);
                }
            }
        }

        /// <summary>
        /// Kept apart so that WPF is loaded only when nexo is chosen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static IProxy UtworzNexo()
        {
            // WPF allows one Application per AppDomain, and a second constructor call throws
            // InvalidOperationException, so this must run at most once.
            return new NexoProxy(new System.Windows.Application());
        }

        static T Wykonaj<T>(string tytul, Func<T> funkcja)
        {
            using (var dialog = new ProgressDialog<T>(tytul, new AsyncFunc<T>(funkcja)))
            {
                // Any result but OK counts as failure, and the dialog's Error goes to Uruchom's
                // catch, which logs and shows it.
                if (dialog.ShowDialog() != DialogResult.OK)
                    throw dialog.Error;
                return dialog.Result;
            }
        }
    }
}
