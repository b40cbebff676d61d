/*
 * Base for collector drivers. Subclasses check the driver and move data to or from the device,
 * while this class turns the exchange file into Towar objects and back. Odczytaj runs the device
 * read first and parses the file afterwards; Zapisz writes the file first and runs the device
 * write afterwards, so in each direction the file holds the data when the next step needs it.
 */
using MINODOR.Common.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace MINODOR.Common
{
    /// <summary>
    /// A data collector that exchanges a CSV file with the program in its working folder, one
    /// item a line: KodKreskowy;Symbol;Nazwa;Ilosc.
    /// </summary>
    public abstract class Kolektor
    {
        protected string katalogRoboczy;
        /// <summary>
        /// Stored for subclasses; this class never reads it.
        /// </summary>
        protected int port;
        /// <summary>
        /// Not readonly, so a subclass may pick another file name, used in both directions.
        /// </summary>
        protected string nazwaPlikuWymiany = "kolektor.csv";

        protected Kolektor(string katalog, int port)
        {
            katalogRoboczy = katalog;
            this.port = port;
        }

        protected abstract bool SprawdzSterownik();
        protected abstract void WykonajOdczyt();
        protected abstract void WykonajZapis();

        public List<Towar> Odczytaj()
        {
            if (!SprawdzSterownik())
                throw new Exception("Sterownik kolektora nie jest gotowy");
            WykonajOdczyt();
            var plik = Path.Combine(katalogRoboczy, nazwaPlikuWymiany);
            // No file after the read yields an empty list, not an error.
            if (!File.Exists(plik))
                return new List<Towar>();
            // Blank lines are skipped, extra fields are ignored, and a line with fewer than four
            // fields throws IndexOutOfRangeException. "590123;A1;Nut;2.5" gives KodKreskowy
            // 590123, Symbol A1, Nazwa Nut and Ilosc 2.5, while a quantity of "2,5" throws
            // FormatException under the invariant culture.
            return File.ReadAllLines(plik).Where(l => l.Trim() != "").Select(l => l.Split(';')).Select(k => new Towar
            {
                KodKreskowy = k[0],
                Symbol = k[1],
                Nazwa = k[2],
                Ilosc = decimal.Parse(k[3], CultureInfo.InvariantCulture)
            }).ToList();
        }

        public void Zapisz(List<Towar> towary)
        {
            if (!SprawdzSterownik())
                throw new Exception("Sterownik kolektora nie jest gotowy");
            // Fields are not quoted, so a ';' inside a name becomes an extra field on reading
            // back; null fields are written as empty text.
            File.WriteAllLines(Path.Combine(katalogRoboczy, nazwaPlikuWymiany), towary.Select(t =>
                string.Join(";", t.KodKreskowy, t.Symbol, t.Nazwa, t.Ilosc.ToString(CultureInfo.InvariantCulture))));
            WykonajZapis();
        }
    }
}
