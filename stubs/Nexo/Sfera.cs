// Stand-in for InsERT nexo's Sfera API (namespace InsERT.Moria.Sfera), written from the calls in
// NexoHelper only so that it builds; never run here, since nexo is not on these machines.
// Everything that would need nexo throws NotSupportedException, starting with Polacz.
using System;
using System.Collections.Generic;
using System.Linq;
using InsERT.Mox.ObiektyBiznesowe;
using InsERT.Mox.Product;

namespace InsERT.Moria.Sfera
{
    /// <summary>The stored entities of one kind, as a query.</summary>
    public interface IDane<T>
    {
        IQueryable<T> Wszystkie();
    }

    public class DanePolaczenia
    {
        public static DanePolaczenia Odbierz() { return new DanePolaczenia(); }
    }

    public class MenedzerPolaczen
    {
        public bool DostepDoUI { get; set; }

        public Uchwyt Polacz(DanePolaczenia dane, ProductId produkt) { throw Uchwyt.BrakNexo(); }
    }

    /// <summary>A session with nexo; none can be opened here.</summary>
    public class Uchwyt : IDisposable
    {
        public T PodajObiektTypu<T>() { throw BrakNexo(); }

        public bool SprawdzHaslo(string operatorNazwa, string haslo) { throw BrakNexo(); }

        public void ZalogujOperatora(string operatorNazwa, string haslo) { throw BrakNexo(); }

        public IEnumerable<Blad> PodajBledy(IObiektBiznesowy obiekt) { throw BrakNexo(); }

        public void Dispose() { }

        internal static NotSupportedException BrakNexo()
        {
            return new NotSupportedException("InsERT nexo (Sfera) nie jest tu dostępny: to tylko zastępnik jego API, do budowania.");
        }
    }

    public class Blad
    {
        public string Waznosc { get; set; }
        public string Tresc { get; set; }
    }
}
