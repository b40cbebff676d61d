// Stand-in for InsERT nexo's Sfera API (document services, namespaces
// InsERT.Moria.Dokumenty.Logistyka, InsERT.Moria.Inwentaryzacja and InsERT.Moria.UI), written
// from the calls in NexoHelper only so that it builds; never run here, since nexo is not on
// these machines.
using System.Collections.Generic;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;
using InsERT.Moria.UI;
using InsERT.Mox.ObiektyBiznesowe;

namespace InsERT.Moria.Dokumenty.Logistyka
{
    public interface IDokumenty
    {
        IDane<Dokument> Dane { get; }
    }

    public interface IKonfiguracje
    {
        IKonfiguracjeDomyslne DaneDomyslne { get; }
    }

    public interface IKonfiguracjeDomyslne
    {
        Konfiguracja FakturaZakupuVAT { get; }
        Konfiguracja FakturaVAT { get; }
        Konfiguracja Paragon { get; }
        Konfiguracja PrzyjecieMiedzymagazynowe { get; }
        Konfiguracja PrzyjecieZewnetrzne { get; }
        Konfiguracja WydanieZewnetrzne { get; }
        Konfiguracja WydanieZewnetrzneZVAT { get; }
        Konfiguracja PrzychodWewnetrzny { get; }
        Konfiguracja RozchodWewnetrzny { get; }
        Konfiguracja ZamowienieDoDostawcy { get; }
        Konfiguracja ZamowienieOdKlienta { get; }
        Konfiguracja SpisInwentaryzacyjny { get; }
    }

    public interface IPozycjeDokumentu
    {
        PozycjaDokumentu Dodaj(Asortyment asortyment, decimal ilosc, JednostkaMiaryAsortymentu jednostka);
    }

    /// <summary>A document being edited: its entity and its lines.</summary>
    public interface IDokument<T> : IObiektBiznesowy where T : Dokument
    {
        T Dane { get; }
        IPozycjeDokumentu Pozycje { get; }
    }

    public interface IDokumentZakupu : IDokument<Dokument> { }
    public interface IDokumentSprzedazy : IDokument<Dokument> { }
    public interface IPrzyjecieMiedzymagazynowe : IDokument<Dokument> { }
    public interface IPrzychodWewnetrzny : IDokument<Dokument> { }
    public interface IRozchodWewnetrzny : IDokument<Dokument> { }
    public interface IZamowienieDoDostawcy : IDokument<DokumentZD> { }
    public interface IZamowienieOdKlienta : IDokument<DokumentZK> { }

    public interface IPrzyjecieZewnetrzne : IDokument<Dokument>
    {
        void WypelnijNaPodstawieZD(IEnumerable<PozycjaDokumentu> pozycje, DokumentZD zamowienie);
    }

    public interface IWydanieZewnetrzne : IDokument<Dokument>
    {
        void WypelnijNaPodstawieZK(IEnumerable<PozycjaDokumentu> pozycje, Dokument zamowienie);
    }

    public interface IDokumentyZakupu { IDokumentZakupu Utworz(Konfiguracja konfiguracja); }
    public interface IDokumentySprzedazy { IDokumentSprzedazy Utworz(Konfiguracja konfiguracja); }
    public interface IPrzyjeciaMiedzymagazynowe { IPrzyjecieMiedzymagazynowe Utworz(Konfiguracja konfiguracja); }
    public interface IPrzyjeciaZewnetrzne { IPrzyjecieZewnetrzne Utworz(Konfiguracja konfiguracja); }
    public interface IWydaniaZewnetrzne { IWydanieZewnetrzne Utworz(Konfiguracja konfiguracja); }
    public interface IPrzychodyWewnetrzne { IPrzychodWewnetrzny Utworz(Konfiguracja konfiguracja); }
    public interface IRozchodyWewnetrzne { IRozchodWewnetrzny Utworz(Konfiguracja konfiguracja); }

    public interface IZamowieniaDoDostawcow
    {
        IDane<DokumentZD> Dane { get; }
        IZamowienieDoDostawcy Utworz(Konfiguracja konfiguracja);
        IZamowienieDoDostawcy Znajdz(DokumentZD dokument);
    }

    public interface IZamowieniaOdKlientow
    {
        IDane<DokumentZK> Dane { get; }
        IZamowienieOdKlienta Utworz(Konfiguracja konfiguracja);
        IZamowienieOdKlienta Znajdz(DokumentZK dokument);
    }
}

namespace InsERT.Moria.Inwentaryzacja
{
    public interface ISpisInwentaryzacyjny : IDokument<Dokument> { }
    public interface ISpisyInwentaryzacyjne { ISpisInwentaryzacyjny Utworz(Konfiguracja konfiguracja); }
    public interface ISpisInwentaryzacyjnyOkno : IOkno<ISpisInwentaryzacyjny> { }
}

namespace InsERT.Moria.UI
{
    /// <summary>nexo's edit window for one kind of object.</summary>
    public interface IOkno<T>
    {
        void Popraw(T obiekt);
    }

    public interface IDokumentZakupuOkno : IOkno<IDokumentZakupu> { }
    public interface IDokumentSprzedazyOkno : IOkno<IDokumentSprzedazy> { }
    public interface IPrzyjecieMiedzymagazynoweOkno : IOkno<IPrzyjecieMiedzymagazynowe> { }
    public interface IPrzyjecieZewnetrzneOkno : IOkno<IPrzyjecieZewnetrzne> { }
    public interface IWydanieZewnetrzneOkno : IOkno<IWydanieZewnetrzne> { }
    public interface IPrzychodWewnetrznyOkno : IOkno<IPrzychodWewnetrzny> { }
    public interface IRozchodWewnetrznyOkno : IOkno<IRozchodWewnetrzny> { }
    public interface IZamowienieDoDostawcyOkno : IOkno<IZamowienieDoDostawcy> { }
    public interface IZamowienieOdKlientaOkno : IOkno<IZamowienieOdKlienta> { }
}
