// Stands in for Subiekt GT's COM API (InsERT): documents, their lines and stock-take sheets as
// plain C# classes, no COM, working against the database of the SQL Server stand-in (stubs/baza).
using System;
using System.Collections;
using System.Collections.Generic;

namespace InsERT
{
    class GtDokumenty : SuDokumenty
    {
        readonly Subiekt s;
        internal GtDokumenty(Subiekt s) { this.s = s; }
        public object Dodaj(object Val) => new GtDokument(s, Convert.ToInt32(Val));
        public object Wczytaj(object Id) => GtDokument.Wczytaj(s, "dok_NrPelny", Id);
    }

    /// <summary>
    /// A document; Wyswietl does what the user does in its window: saves it.
    /// </summary>
    class GtDokument : SuDokument
    {
        readonly Subiekt s;
        readonly int typ;
        int status = 8;
        object odbiorca;
        readonly Dictionary<int, string> pola = new Dictionary<int, string>();

        internal GtDokument(Subiekt s, int typ)
        {
            this.s = s;
            this.typ = typ;
            Pozycje = new SuPozycje(s);
        }

        internal static GtDokument Wczytaj(Subiekt s, string kolumna, object wartosc)
        {
            var w = s.Sql("SELECT dok_Id, dok_Typ, dok_Status, dok_OdbiorcaId FROM dok__Dokument WHERE " + kolumna + " = @p0", wartosc);
            if (w.Count == 0)
                throw new ArgumentException("Nie znaleziono dokumentu " + wartosc);
            var d = new GtDokument(s, (int)w[0][1]) { Identyfikator = w[0][0], status = (int)w[0][2], odbiorca = w[0][3] };
            foreach (var p in s.Sql(@"SELECT ob_Id, ob_TowId, tw_Rodzaj, ob_Ilosc, ob_CenaNetto, ob_CenaBrutto, ob_Termin, ob_KodDostawy
FROM dok_Pozycja JOIN tw__Towar ON tw_Id = ob_TowId WHERE ob_DokHanId = @p0 OR ob_DokMagId = @p0 ORDER BY ob_Id", d.Identyfikator))
                d.Pozycje.lista.Add(new SuPozycja(d.Pozycje, p));
            return d;
        }

        public object Identyfikator { get; private set; } = DBNull.Value;
        public SuPozycje Pozycje { get; }
        /// <summary>
        /// A Kontrahent given here stands for its Identyfikator; both fields are dok_OdbiorcaId.
        /// </summary>
        public object KontrahentId { get => odbiorca; set => odbiorca = value is Kontrahent k ? k.Identyfikator : value; }
        public object OdbiorcaId { get => KontrahentId; set => KontrahentId = value; }
        /// <summary>
        /// dok_Status: 8 (realised) for a new document unless set; a value given is stored as its
        /// integer, so true is 1.
        /// </summary>
        public object StatusDokumentu { get => status; set => status = Convert.ToInt32(value); }

        public void NaPodstawie(object Val)
        {
            var zrodlo = Wczytaj(s, "dok_Id", Val);
            if (odbiorca == null)
                odbiorca = zrodlo.odbiorca;
            foreach (SuPozycja p in zrodlo.Pozycje)
                Pozycje.lista.Add(p.Kopia(Pozycje));
        }

        public object this[string bstrNazwa]
        {
            get
            {
                var pole = PoleId(bstrNazwa);
                return pola.TryGetValue(pole, out var w) ? w
                    : s.Wartosc("SELECT pww_Wartosc FROM pw_Wartosc WHERE pww_PoleId = @p0 AND pww_DokId = @p1", pole, Identyfikator is DBNull ? 0 : Identyfikator) ?? "";
            }
            set { pola[PoleId(bstrNazwa)] = Convert.ToString(value); }
        }

        int PoleId(string nazwa) =>
            (int)(s.Wartosc("SELECT pwp_Id FROM pw_Pole WHERE pwp_Nazwa = @p0", nazwa) ?? throw new ArgumentException("Nie ma pola własnego " + nazwa));

        public void Wyswietl(bool bTylkoPokaz = false) => Zapisz();

        /// <summary>
        /// A new document gets the next number of its type in this year, today's date and the
        /// current warehouse. Lines go to ob_DokMagId on warehouse documents, else ob_DokHanId;
        /// lines already saved are kept as they are.
        /// </summary>
        public void Zapisz()
        {
            if (Identyfikator is DBNull)
            {
                var rok = DateTime.Today.Year;
                var nr = (int)s.Wartosc("SELECT COALESCE(MAX(dok_Nr), 0) + 1 FROM dok__Dokument WHERE dok_Typ = @p0 AND EXTRACT(YEAR FROM dok_DataWyst) = @p1", typ, rok);
                var symbol = ((SubiektDokumentEnum)typ).ToString().Substring("gtaSubiektDokument".Length);
                Identyfikator = s.Wartosc(@"INSERT INTO dok__Dokument (dok_Typ, dok_Nr, dok_NrPelny, dok_DataWyst, dok_MagId, dok_Status, dok_OdbiorcaId)
VALUES (@p0, @p1, @p2, @p3, @p4, @p5, CAST(@p6 AS int)) RETURNING dok_Id", typ, nr, $"{symbol} {nr}/{rok}", DateTime.Today, s.MagazynId, status, odbiorca);
            }
            else
                s.Sql("UPDATE dok__Dokument SET dok_Status = @p1, dok_OdbiorcaId = CAST(@p2 AS int) WHERE dok_Id = @p0", Identyfikator, status, odbiorca);
            var dokId = typ >= 9 && typ <= 13 || typ == 112 ? "ob_DokMagId" : "ob_DokHanId";
            foreach (SuPozycja p in Pozycje)
                if (p.Id == null)
                    p.Id = s.Wartosc($@"INSERT INTO dok_Pozycja ({dokId}, ob_TowId, ob_Ilosc, ob_CenaNetto, ob_CenaBrutto, ob_CenaMag, ob_Termin, ob_KodDostawy)
VALUES (@p0, @p1, @p2, @p3, @p4, @p3, CAST(@p5 AS timestamp), @p6) RETURNING ob_Id",
                        Identyfikator, p.TowarId, p.IloscJm, p.CenaNettoPrzedRabatem, p.CenaBruttoPrzedRabatem, p.Termin, p.KodDostawy ?? "");
            foreach (var pole in pola)
                s.Sql(@"INSERT INTO pw_Wartosc (pww_PoleId, pww_DokId, pww_Wartosc) VALUES (@p0, @p1, @p2)
ON CONFLICT (pww_PoleId, pww_DokId) DO UPDATE SET pww_Wartosc = @p2", pole.Key, Identyfikator, pole.Value);
        }
    }

    /// <summary>
    /// Enumerates a copy, so lines can be removed while enumerating.
    /// </summary>
    public class SuPozycje : _Kolekcja, IEnumerable
    {
        readonly Subiekt s;
        internal readonly List<SuPozycja> lista = new List<SuPozycja>();
        internal SuPozycje(Subiekt s) { this.s = s; }

        /// <summary>
        /// A line of one piece of the product, at its prices of the first price slot.
        /// </summary>
        public object Dodaj(object Val)
        {
            var t = s.TowarLubBlad(Val);
            var p = new SuPozycja(this, new[] { null, t[0], t[1], 1m, t[4], t[5], null, "" });
            lista.Add(p);
            return p;
        }

        public IEnumerator GetEnumerator() => lista.ToArray().GetEnumerator();
    }

    public class SuPozycja
    {
        readonly SuPozycje kolekcja;
        internal object Id;

        /// <summary>
        /// From a row of ob_Id, ob_TowId, tw_Rodzaj, ob_Ilosc, ob_CenaNetto, ob_CenaBrutto,
        /// ob_Termin, ob_KodDostawy.
        /// </summary>
        internal SuPozycja(SuPozycje kolekcja, object[] w)
        {
            this.kolekcja = kolekcja;
            Id = w[0];
            TowarId = w[1];
            TowarRodzaj = w[2];
            IloscJm = w[3];
            CenaNettoPrzedRabatem = w[4];
            CenaBruttoPrzedRabatem = w[5];
            Termin = w[6];
            KodDostawy = w[7];
        }

        internal SuPozycja Kopia(SuPozycje doKolekcji) => new SuPozycja(doKolekcji,
            new[] { null, TowarId, TowarRodzaj, IloscJm, CenaNettoPrzedRabatem, CenaBruttoPrzedRabatem, Termin, KodDostawy });

        public object TowarId { get; }
        public object TowarRodzaj { get; }
        public object IloscJm { get; set; }
        public object Termin { get; set; }
        public object KodDostawy { get; set; }
        public object CenaBruttoPrzedRabatem { get; set; }
        public object CenaNettoPrzedRabatem { get; set; }
        public void Usun() => kolekcja.lista.Remove(this);
    }

    class GtInwentaryzacja : InwentaryzacjaManager
    {
        readonly Subiekt s;
        internal GtInwentaryzacja(Subiekt s) { this.s = s; }
        public IWcDokument Dodaj(object vData) => new GtArkusz(s, Convert.ToString(vData));
    }

    /// <summary>
    /// A stock-take sheet of the current warehouse; Wyswietl saves it with the counted
    /// quantities, as the user does in its window.
    /// </summary>
    class GtArkusz : IWcDokument, IWcPozycje
    {
        readonly Subiekt s;
        readonly string nazwa;
        readonly List<GtWcPozycja> lista = new List<GtWcPozycja>();
        internal GtArkusz(Subiekt s, string nazwa) { this.s = s; this.nazwa = nazwa; }

        public object Identyfikator { get; private set; } = DBNull.Value;
        public IWcPozycje Pozycje => this;

        public object Dodaj(object Val)
        {
            var p = new GtWcPozycja { TowarId = s.TowarLubBlad(Val)[0], StanFaktyczny = 0m };
            lista.Add(p);
            return p;
        }

        public void Wyswietl(bool bTylkoPokaz = false)
        {
            if (!(Identyfikator is DBNull))
                return;
            Identyfikator = s.Wartosc("INSERT INTO inw__Arkusz (ia_Nazwa, ia_MagId, ia_Data) VALUES (@p0, @p1, @p2) RETURNING ia_Id", nazwa, s.MagazynId, DateTime.Now);
            foreach (var p in lista)
                s.Sql("INSERT INTO inw_Pozycja (ip_ArkuszId, ip_TowId, ip_StanFaktyczny) VALUES (@p0, @p1, @p2)", Identyfikator, p.TowarId, p.StanFaktyczny);
        }
    }

    class GtWcPozycja : IWcPozycja
    {
        internal object TowarId;
        public object StanFaktyczny { get; set; }
    }
}
