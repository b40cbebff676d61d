// Stand-in for InsERT nexo's Sfera API (data entities, namespace InsERT.Moria.ModelDanych),
// written from the calls in NexoHelper only so that it builds; never run here, since nexo is
// not on these machines. Plain classes holding what NexoHelper reads and writes.
using System;
using System.Collections.Generic;

namespace InsERT.Moria.ModelDanych
{
    public class Asortyment
    {
        public int Id { get; set; }
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
        public string Uwagi { get; set; }
        public RodzajAsortymentu Rodzaj { get; set; }
        public GrupaAsortymentu Grupa { get; set; }
        public PolaWlasneAsortymentu PolaWlasne { get; set; }
        public JednostkaMiaryAsortymentu PodstawowaJednostkaMiaryAsortymentu { get; set; }
        public JednostkaMiaryAsortymentu JednostkaMagazynowa { get; set; }
        public ICollection<JednostkaMiaryAsortymentu> JednostkiMiar { get; set; } = new List<JednostkaMiaryAsortymentu>();
        public ICollection<PozycjaCennika> PozycjeCennika { get; set; } = new List<PozycjaCennika>();
        public ICollection<StanMagazynowy> StanyMagazynowe { get; set; } = new List<StanMagazynowy>();
        public ICollection<PozycjaDokumentu> PozycjeDokumentu { get; set; } = new List<PozycjaDokumentu>();
        public ICollection<SkladnikKompletu> SkladnikiKompletu { get; set; } = new List<SkladnikKompletu>();
    }

    public class RodzajAsortymentu { public int Id { get; set; } }

    public class GrupaAsortymentu
    {
        public int Id { get; set; }
        public string Nazwa { get; set; }
    }

    public class SzablonAsortymentu { }

    public class PolaWlasneAsortymentu
    {
        public string PoleWlasne1 { get; set; }
        public string PoleWlasne2 { get; set; }
        public string PoleWlasne3 { get; set; }
        public string PoleWlasne4 { get; set; }
        public string PoleWlasne5 { get; set; }
        public string PoleWlasne6 { get; set; }
        public string PoleWlasne7 { get; set; }
    }

    public class JednostkaMiary { public string Symbol { get; set; } }

    public class JednostkaMiaryAsortymentu
    {
        public Asortyment Asortyment { get; set; }
        public JednostkaMiary JednostkaMiary { get; set; }
        public decimal? Objetosc { get; set; }
        public KodKreskowy PodstawowyKodKreskowy { get; set; }
        public ICollection<KodKreskowy> KodyKreskowe { get; set; } = new List<KodKreskowy>();
    }

    public class KodKreskowy
    {
        public string Kod { get; set; }
        public JednostkaMiaryAsortymentu JednostkaMiaryAsortymentu { get; set; }
    }

    public class SkladnikKompletu
    {
        public Asortyment Skladnik { get; set; }
        public decimal Ilosc { get; set; }
    }

    public class Cennik
    {
        public int Id { get; set; }
        public string Tytul { get; set; }
    }

    public class PozycjaCennika
    {
        public Cennik Cennik { get; set; }
        public decimal CenaNetto { get; set; }
        public decimal CenaBrutto { get; set; }
    }

    public class Magazyn
    {
        public int Id { get; set; }
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
    }

    public class StanMagazynowy
    {
        public Magazyn Magazyn { get; set; }
        public decimal IloscDostepna { get; set; }
        public decimal IloscZarezerwowanaDostawowo { get; set; }
        public decimal IloscZarezerwowanaIlosciowo { get; set; }
    }

    public class Sygnatura { public string PelnaSygnatura { get; set; } }

    public class Podmiot
    {
        public Sygnatura Sygnatura { get; set; }
        public string NazwaSkrocona { get; set; }
        public string NIP { get; set; }
        public Adres AdresPodstawowy { get; set; }
    }

    public class Adres { public SzczegolyAdresu Szczegoly { get; set; } }

    public class SzczegolyAdresu
    {
        public string Ulica { get; set; }
        public string Miejscowosc { get; set; }
    }

    public class Konfiguracja { }

    public class Dokument
    {
        EncjaZaawansowanychPolWlasnych polaWlasne;

        public int Id { get; set; }
        public string Symbol { get; set; }
        /// <summary>Status code of the document.</summary>
        public int Status { get; set; }
        public Sygnatura NumerWewnetrzny { get; set; }
        public DateTime DataWprowadzenia { get; set; }
        public int MagazynId { get; set; }
        public Magazyn Magazyn { get; set; }
        public Podmiot Podmiot { get; set; }
        public ICollection<PozycjaDokumentu> Pozycje { get; set; } = new List<PozycjaDokumentu>();

        public EncjaZaawansowanychPolWlasnych PobierzEncjeZaawansowanychPolWlasnych()
        {
            if (polaWlasne == null)
            {
                polaWlasne = new EncjaZaawansowanychPolWlasnych();
            }
            return polaWlasne;
        }
    }

    public class DokumentZD : Dokument { }

    public class DokumentZK : Dokument { }

    public class EncjaZaawansowanychPolWlasnych
    {
        readonly Dictionary<string, string> wartosci = new Dictionary<string, string>();

        public void UstawWartoscPola(string nazwaWlasnosci, string wartosc) { wartosci[nazwaWlasnosci] = wartosc; }
    }

    public class PozycjaDokumentu
    {
        public Dokument Dokument { get; set; }
        public Asortyment AsortymentAktualny { get; set; }
        public decimal Ilosc { get; set; }
        public DateTime? Termin { get; set; }
        public CenaPozycji Cena { get; set; }
        public RealizacjaPozycji IloscDoRealizacji { get; set; }
    }

    public class CenaPozycji { public decimal NettoPoRabacie { get; set; } }

    public class RealizacjaPozycji { public decimal PozostalaIlosc { get; set; } }

    /// <summary>The document's parties; here each is the document's one Podmiot.</summary>
    public static class DokumentRozszerzenia
    {
        public static Podmiot PodmiotZamawiajacy(this Dokument dokument) { return dokument.Podmiot; }

        public static Podmiot PodmiotPrzyjmujacyZamowienie(this Dokument dokument) { return dokument.Podmiot; }

        public static Podmiot PodmiotOdbiorca(this Dokument dokument) { return dokument.Podmiot; }
    }
}
