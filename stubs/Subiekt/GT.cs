// Stands in for Subiekt GT's COM API (InsERT): plain C# classes, no COM, that do the host's work
// against the database of the SQL Server stand-in (stubs/TdsServer serving stubs/baza) through
// the same connection that SubiektProxy reads with.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Text;

namespace InsERT
{
    public interface _GTA { }
    public interface _Obiekt { }
    public interface _Kolekcja { }

    /// <summary>
    /// The values are the dok_Typ codes of the document types.
    /// </summary>
    public enum SubiektDokumentEnum
    {
        gtaSubiektDokumentFZ = 1, gtaSubiektDokumentFS = 2, gtaSubiektDokumentMM = 9,
        gtaSubiektDokumentPZ = 10, gtaSubiektDokumentWZ = 11, gtaSubiektDokumentPW = 12,
        gtaSubiektDokumentRW = 13, gtaSubiektDokumentZD = 15, gtaSubiektDokumentZK = 16,
        gtaSubiektDokumentPA = 21, gtaSubiektDokumentRS = 22, gtaSubiektDokumentWZv = 112
    }

    public class GT
    {
        public ProduktEnum Produkt { get; set; }
        public string Serwer { get; set; }
        public AutentykacjaEnum Autentykacja { get; set; }
        public string Uzytkownik { get; set; }
        public string UzytkownikHaslo { get; set; }
        public string Baza { get; set; }
        public string Operator { get; set; }
        public string OperatorHaslo { get; set; }

        /// <summary>
        /// Opens the database and returns the running Subiekt; a server that cannot be reached
        /// throws. The operator's sign-in is accepted as given.
        /// </summary>
        public object Uruchom(int Dopasuj, int Tryb)
        {
            var cs = new SqlConnectionStringBuilder { DataSource = Serwer, InitialCatalog = Baza, ConnectTimeout = 5 };
            if (Autentykacja == AutentykacjaEnum.gtaAutentykacjaWindows)
                cs.IntegratedSecurity = true;
            else
            {
                cs.UserID = Uzytkownik;
                cs.Password = UzytkownikHaslo;
            }
            var db = new SqlConnection(cs.ConnectionString);
            db.Open();
            return new Subiekt(db);
        }
    }

    public class Baza
    {
        public object PolaczenieAdoNet4_0 { get; internal set; }
    }

    public class Dodatki
    {
        /// <summary>
        /// A one-way encoding: SHA-256 of the UTF-8 text as lower-case hex.
        /// </summary>
        public string Szyfruj(string tekst)
        {
            using (var sha = SHA256.Create())
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(tekst ?? ""))).Replace("-", "").ToLowerInvariant();
        }
    }

    public class Subiekt
    {
        readonly SqlConnection db;
        readonly Baza baza;
        readonly GtAplikacja aplikacja;
        readonly GtKontrahenci kontrahenci;
        readonly Towary towary;
        readonly TowaryManager towaryManager;
        readonly GtDokumenty dokumenty;
        readonly GtInwentaryzacja inwentaryzacja;
        object magazynId;
        bool zakonczony;

        internal Subiekt(SqlConnection db)
        {
            this.db = db;
            baza = new Baza { PolaczenieAdoNet4_0 = db };
            aplikacja = new GtAplikacja(this);
            kontrahenci = new GtKontrahenci(this);
            towary = new Towary(this);
            towaryManager = new TowaryManager(this);
            dokumenty = new GtDokumenty(this);
            inwentaryzacja = new GtInwentaryzacja(this);
            magazynId = Wartosc("SELECT MIN(mag_Id) FROM sl_Magazyn");
        }

        /// <summary>
        /// Every member goes through this, so after Zakoncz they all throw.
        /// </summary>
        internal T Zywy<T>(T x)
        {
            if (zakonczony)
                throw new InvalidOperationException("Subiekt GT został zamknięty");
            return x;
        }

        public Baza Baza => Zywy(baza);
        public Aplikacja Aplikacja => Zywy(aplikacja);
        public Okno Okno => Zywy(aplikacja);
        public object MagazynId { get => Zywy(magazynId); set => magazynId = Zywy(value); }
        public Kontrahenci Kontrahenci => Zywy(kontrahenci);
        public KontrahenciManager KontrahenciManager => Zywy(kontrahenci);
        public Towary Towary => Zywy(towary);
        public TowaryManager TowaryManager => Zywy(towaryManager);
        public SuDokumenty Dokumenty => Zywy(dokumenty);
        public InwentaryzacjaManager InwentaryzacjaManager => Zywy(inwentaryzacja);

        public void Zakoncz()
        {
            Zywy(db).Close();
            zakonczony = true;
        }

        /// <summary>
        /// Runs SQL with the arguments as @p0, @p1...; NULL comes back as null.
        /// </summary>
        internal List<object[]> Sql(string sql, params object[] args)
        {
            using (var cmd = Zywy(db).CreateCommand())
            {
                cmd.CommandText = sql;
                for (int i = 0; i < args.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
                var wiersze = new List<object[]>();
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                    {
                        var w = new object[r.FieldCount];
                        r.GetValues(w);
                        wiersze.Add(Array.ConvertAll(w, v => v is DBNull ? null : v));
                    }
                return wiersze;
            }
        }

        internal object Wartosc(string sql, params object[] args)
        {
            var w = Sql(sql, args);
            return w.Count == 0 ? null : w[0][0];
        }

        /// <summary>
        /// A product by symbol, else by its primary or an extra barcode: id, kind, symbol,
        /// primary barcode, net and gross price of the first price slot; null if there is none.
        /// </summary>
        internal object[] ZnajdzTowar(object kod)
        {
            var w = Sql(@"SELECT tw_Id, tw_Rodzaj, tw_Symbol, tw_PodstKodKresk, COALESCE(tc_CenaNetto1, 0), COALESCE(tc_CenaBrutto1, 0)
FROM tw__Towar LEFT JOIN tw_Cena ON tc_IdTowar = tw_Id
WHERE @p0 <> '' AND (tw_Symbol = @p0 OR tw_PodstKodKresk = @p0 OR tw_Id IN (SELECT kk_IdTowar FROM tw_KodKreskowy WHERE kk_Kod = @p0))
ORDER BY tw_Symbol = @p0 DESC LIMIT 1", Convert.ToString(kod));
            return w.Count == 0 ? null : w[0];
        }

        internal object[] TowarLubBlad(object kod) =>
            ZnajdzTowar(kod) ?? throw new ArgumentException("Nie znaleziono towaru " + kod);
    }

    /// <summary>
    /// Subiekt's one window.
    /// </summary>
    class GtAplikacja : Aplikacja, Okno
    {
        readonly Subiekt s;
        bool widoczne;
        internal GtAplikacja(Subiekt s) { this.s = s; }
        public Okno Okno => s.Okno;
        public Baza Baza => s.Baza;
        public bool Widoczne { get => s.Zywy(widoczne); set => widoczne = s.Zywy(value); }
    }

    class GtKontrahenci : Kontrahenci, KontrahenciManager
    {
        readonly Subiekt s;
        internal GtKontrahenci(Subiekt s) { this.s = s; }

        public bool Istnieje(object symbol) => Znajdz(symbol) != null;

        public object Wczytaj(object symbol) =>
            Znajdz(symbol) ?? throw new ArgumentException("Nie znaleziono kontrahenta " + symbol);

        GtKontrahent Znajdz(object symbol)
        {
            var w = s.Sql(@"SELECT kh_Id, adr_Nazwa, adr_Ulica, adr_Miejscowosc, adr_NIP
FROM kh__Kontrahent LEFT JOIN adr__Ewid ON adr_Symbol = kh_Symbol WHERE kh_Symbol = @p0", Convert.ToString(symbol));
            return w.Count == 0 ? null : new GtKontrahent { Identyfikator = w[0][0], Nazwa = w[0][1], Ulica = w[0][2], Miejscowosc = w[0][3], NIP = w[0][4] };
        }
    }

    class GtKontrahent : Kontrahent
    {
        public object Identyfikator { get; internal set; }
        public object Nazwa { get; set; }
        public object Ulica { get; set; }
        public object Miejscowosc { get; set; }
        public object NIP { get; set; }
    }
}
