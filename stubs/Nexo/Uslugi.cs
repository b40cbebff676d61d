// Stand-in for InsERT nexo's Sfera API (services of namespaces InsERT.Moria.Asortymenty, .Klienci,
// .ModelOrganizacyjny, .CennikiICeny and .PolaWlasne), written from the calls in NexoHelper
// only so that it builds; never run here, since nexo is not on these machines.
using System.Collections.Generic;
using System.Linq;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;
using InsERT.Moria.UI;
using InsERT.Mox.ObiektyBiznesowe;

namespace InsERT.Moria.Asortymenty
{
    public interface IAsortymenty
    {
        IDaneAsortymentow Dane { get; }
        IAsortyment Utworz();
        IAsortyment Znajdz(string symbol);
        IAsortyment Znajdz(Asortyment asortyment);
    }

    public interface IDaneAsortymentow : IDane<Asortyment>
    {
        Asortyment WyszukajPoSymbolu(string symbol);
    }

    public interface IAsortyment : IObiektBiznesowy
    {
        Asortyment Dane { get; }
        IJednostkiMiarAsortymentu JednostkiMiary { get; }
        void WypelnijNaPodstawieSzablonu(SzablonAsortymentu szablon);
    }

    public interface IJednostkiMiarAsortymentu
    {
        void DodajPodstawowaJednostkeMiary(JednostkaMiary jednostka);
    }

    public interface IAsortymentOkno : IOkno<IAsortyment> { }

    public interface IGrupyAsortymentu { IDane<GrupaAsortymentu> Dane { get; } }

    public interface IRodzajeAsortymentu { IRodzajeAsortymentuDomyslne DaneDomyslne { get; } }

    public interface IRodzajeAsortymentuDomyslne
    {
        RodzajAsortymentu Towar { get; }
        RodzajAsortymentu Komplet { get; }
    }

    public interface ISzablonyAsortymentu { ISzablonyAsortymentuDomyslne DaneDomyslne { get; } }

    public interface ISzablonyAsortymentuDomyslne { SzablonAsortymentu Komplet { get; } }

    public interface IJednostkiMiar { IJednostkiMiarDomyslne DaneDomyslne { get; } }

    public interface IJednostkiMiarDomyslne { JednostkaMiary Sztuka { get; } }
}

namespace InsERT.Moria.Klienci
{
    public interface IPodmioty
    {
        IDanePodmiotow Dane { get; }
        Podmiot Znajdz(string symbol);
    }

    public interface IDanePodmiotow
    {
        IQueryable<Podmiot> WszystkieFirmy();
    }
}

namespace InsERT.Moria.ModelOrganizacyjny
{
    public interface IMagazyny { IDane<Magazyn> Dane { get; } }
}

namespace InsERT.Moria.CennikiICeny
{
    public interface ICenniki { IDane<Cennik> Dane { get; } }
}

namespace InsERT.Moria.PolaWlasne
{
    public interface IPolaWlasne { }

    public interface IPolaWlasnePodstawowe
    {
        IEnumerable<DefinicjaPolaWlasnego> PobierzZaawansowanePolaWlasne<T>();
    }

    public class DefinicjaPolaWlasnego
    {
        public string NazwaPola { get; set; }
        public string NazwaWlasnosciWBazie { get; set; }
    }
}
