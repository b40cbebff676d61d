// Stands in for Subiekt GT's COM API (InsERT): products, their barcodes and bundle components as
// plain C# classes, no COM, working against the database of the SQL Server stand-in (stubs/baza).
using System;
using System.Collections;
using System.Collections.Generic;

namespace InsERT
{
    /// <summary>
    /// Products are found by symbol or by barcode.
    /// </summary>
    public class Towary
    {
        readonly Subiekt s;
        internal Towary(Subiekt s) { this.s = s; }
        public bool Istnieje(object Val) => s.ZnajdzTowar(Val) != null;
        public object Wczytaj(object Id) => new Towar(s, s.TowarLubBlad(Id));
    }

    public class TowaryManager
    {
        readonly Subiekt s;
        internal TowaryManager(Subiekt s) { this.s = s; }
        public Towar DodajTowar() => new Towar(s, 1);
        public Towar DodajKomplet() => new Towar(s, 8);
    }

    /// <summary>
    /// A product; changes are written by Zapisz, or by Wyswietl, which does what the user does in
    /// its window: saves it.
    /// </summary>
    public class Towar : _Obiekt
    {
        readonly Subiekt s;
        readonly int rodzaj;

        internal Towar(Subiekt s, int rodzaj)
        {
            this.s = s;
            this.rodzaj = rodzaj;
            Skladniki = new TwSkladniki(s);
        }

        internal Towar(Subiekt s, object[] t) : this(s, (int)t[1])
        {
            Identyfikator = t[0];
            Symbol = t[2];
            KodyKreskowe.Podstawowy = t[3];
            foreach (var k in s.Sql("SELECT kk_Kod FROM tw_KodKreskowy WHERE kk_IdTowar = @p0 ORDER BY kk_Id", t[0]))
                KodyKreskowe.lista.Add(new TwKodKreskowy { Kod = k[0], Zapisany = true });
        }

        public object Identyfikator { get; private set; } = DBNull.Value;
        public object Symbol { get; set; } = "";
        public TwKodyKreskowe KodyKreskowe { get; } = new TwKodyKreskowe();
        public TwSkladniki Skladniki { get; }

        public void Wyswietl(bool bTylkoPokaz = false) => Zapisz();

        /// <summary>
        /// A new product goes into the first product group with a price row and a stock row in
        /// every warehouse; without a symbol it is named by its kind and id, as "TOWAR 8".
        /// </summary>
        public void Zapisz()
        {
            if (Identyfikator is DBNull)
            {
                Identyfikator = s.Wartosc("INSERT INTO tw__Towar (tw_Rodzaj, tw_IdGrupa) SELECT @p0, MIN(grt_Id) FROM sl_GrupaTw RETURNING tw_Id", rodzaj);
                s.Sql("INSERT INTO tw_Cena (tc_IdTowar) VALUES (@p0)", Identyfikator);
                s.Sql("INSERT INTO tw_Stan (st_TowId, st_MagId) SELECT @p0, mag_Id FROM sl_Magazyn", Identyfikator);
                if (string.IsNullOrEmpty(Symbol as string))
                    Symbol = (rodzaj == 8 ? "KOMPLET " : "TOWAR ") + Identyfikator;
            }
            s.Sql("UPDATE tw__Towar SET tw_Symbol = @p1, tw_Nazwa = CASE tw_Nazwa WHEN '' THEN @p1 ELSE tw_Nazwa END, tw_PodstKodKresk = @p2 WHERE tw_Id = @p0",
                Identyfikator, Symbol, KodyKreskowe.Podstawowy ?? "");
            foreach (var k in KodyKreskowe.lista)
                if (!k.Zapisany)
                {
                    s.Sql("INSERT INTO tw_KodKreskowy (kk_IdTowar, kk_Kod) VALUES (@p0, @p1)", Identyfikator, k.Kod);
                    k.Zapisany = true;
                }
            foreach (var k in Skladniki.lista)
                if (!k.Zapisany)
                {
                    s.Sql("INSERT INTO tw_Komplet (kpl_IdKomplet, kpl_IdTowar, kpl_Liczba) VALUES (@p0, @p1, @p2)", Identyfikator, k.TowarId, k.Ilosc);
                    k.Zapisany = true;
                }
        }
    }

    /// <summary>
    /// The primary barcode, and the extra ones as the collection.
    /// </summary>
    public class TwKodyKreskowe : _Kolekcja, IEnumerable
    {
        internal readonly List<TwKodKreskowy> lista = new List<TwKodKreskowy>();
        public object Podstawowy { get; set; } = "";

        public object Dodaj(object Kod)
        {
            var k = new TwKodKreskowy { Kod = Kod };
            lista.Add(k);
            return k;
        }

        public IEnumerator GetEnumerator() => lista.ToArray().GetEnumerator();
    }

    public class TwKodKreskowy
    {
        internal bool Zapisany;
        public object Kod { get; internal set; }
    }

    public class TwSkladniki : _Kolekcja, IEnumerable
    {
        readonly Subiekt s;
        internal readonly List<TwSkladnik> lista = new List<TwSkladnik>();
        internal TwSkladniki(Subiekt s) { this.s = s; }

        public object Dodaj(object Val)
        {
            var k = new TwSkladnik { TowarId = s.TowarLubBlad(Val)[0], Ilosc = 1m };
            lista.Add(k);
            return k;
        }

        public IEnumerator GetEnumerator() => lista.ToArray().GetEnumerator();
    }

    public class TwSkladnik
    {
        internal bool Zapisany;
        public object TowarId { get; internal set; }
        public object Ilosc { get; set; }
    }
}
