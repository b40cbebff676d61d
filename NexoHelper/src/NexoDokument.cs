/*
 * Wraps one new document of a chosen kind and sends every property and operation to the typed
 * business object for the kind fixed at construction. The constructor resolves the matching
 * collection interface from the Sfera handle. It gets that kind's default configuration from
 * ZwrocKonfiguracje and creates the document, storing it in one of eleven typed fields. The
 * properties then switch on the same kind to reach positions, warehouse, party, Id or the business
 * object itself. DodajNaPodstawie fills a PZ or WZ from an existing document found by its full
 * signature, and OknoPopraw opens the edit window for the held document.
 */
using NexoHelper;

using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.UI;
using InsERT.Mox.ObiektyBiznesowe;
using InsERT.Moria.Sfera;
using System;
using MINODOR.Common.Models;
using System.Linq;
using Magazyn = InsERT.Moria.ModelDanych.Magazyn;
using PozycjaDokumentu = InsERT.Moria.ModelDanych.PozycjaDokumentu;

namespace NexoHelper
{
    public class NexoDokument
    {
        /// <summary>
        /// Set once in the constructor; every switch below reads it to decide which of the typed
        /// fields holds the live document.
        /// </summary>
        DokumentTyp dokumentTyp;
        /// <summary>
        /// Kept for calls after construction: ZwrocKonfiguracje reads default configurations
        /// through it, DodajNaPodstawie searches documents, and OknoPopraw obtains window objects.
        /// </summary>
        Uchwyt sfera;
        /// <summary>
        /// The constructor assigns only the field that matches dokumentTyp; the other document
        /// fields stay null, so each member touches only the field for its own kind.
        /// </summary>
        IRozchodWewnetrzny dokRW;
        IDokumentZakupu dokFZ;
        IDokumentSprzedazy dokFS;
        IPrzyjecieMiedzymagazynowe dokMM;
        IPrzyjecieZewnetrzne dokPZ;
        IWydanieZewnetrzne dokWZ;
        IPrzychodWewnetrzny dokPW;
        IZamowienieDoDostawcy dokZD;
        IZamowienieOdKlienta dokZK;
        /// <summary>
        /// Same interface as dokFS; a receipt differs from a sales invoice only by the Paragon
        /// configuration passed when it is created.
        /// </summary>
        IDokumentSprzedazy dokPA;
        /// <summary>
        /// Same interface as dokWZ; it is created with the WydanieZewnetrzneZVAT configuration
        /// instead of WydanieZewnetrzne.
        /// </summary>
        IWydanieZewnetrzne dokWZv;

        /// <summary>
        /// Returns the positions interface of the live business object, for example dokFS.Pozycje
        /// when the kind is FS; a kind with no case yields null.
        /// </summary>
        public IPozycjeDokumentu Pozycje
        { 
            get
            {
                switch (dokumentTyp)
                {
                    case DokumentTyp.RW:
                        return dokRW.Pozycje;
                    case DokumentTyp.FZ:
                        return dokFZ.Pozycje;
                    case DokumentTyp.FS:
                        return dokFS.Pozycje;
                    case DokumentTyp.MM:
                        return dokMM.Pozycje;
                    case DokumentTyp.PZ:
                        return dokPZ.Pozycje;
                    case DokumentTyp.WZ:
                        return dokWZ.Pozycje;
                    case DokumentTyp.PW:
                        return dokPW.Pozycje;
                    case DokumentTyp.ZD:
                        return dokZD.Pozycje;
                    case DokumentTyp.ZK:
                        return dokZK.Pozycje;
                    case DokumentTyp.PA:
                        return dokPA.Pozycje;
                    case DokumentTyp.WZv:
                        return dokWZv.Pozycje;
                    default:
                        return null;
                }
            }
            // The setter has an empty body, so assigning to this property changes nothing.
            set { }
        }

        /// <summary>
        /// Unlike Pozycje, this returns the entity collection from Dane, so adding or removing
        /// items changes that collection itself rather than going through the business object's
        /// positions interface; a kind with no case yields null.
        /// </summary>
        public System.Collections.Generic.ICollection<PozycjaDokumentu> PozycjeEdit
        {
            get
            {
                switch (dokumentTyp)
                {
                    case DokumentTyp.RW:
                        return dokRW.Dane.Pozycje;
                    case DokumentTyp.FZ:
                        return dokFZ.Dane.Pozycje;
                    case DokumentTyp.FS:
                        return dokFS.Dane.Pozycje;
                    case DokumentTyp.MM:
                        return dokMM.Dane.Pozycje;
                    case DokumentTyp.PZ:
                        return dokPZ.Dane.Pozycje;
                    case DokumentTyp.WZ:
                        return dokWZ.Dane.Pozycje;
                    case DokumentTyp.PW:
                        return dokPW.Dane.Pozycje;
                    case DokumentTyp.ZD:
                        return dokZD.Dane.Pozycje;
                    case DokumentTyp.ZK:
                        return dokZK.Dane.Pozycje;
                    case DokumentTyp.PA:
                        return dokPA.Dane.Pozycje;
                    case DokumentTyp.WZv:
                        return dokWZv.Dane.Pozycje;
                    default:
                        return null;
                }
            }
        }
        /// <summary>
        /// Write-only; stores the warehouse on the Dane entity of the live document, and a kind
        /// with no case ignores the value without error.
        /// </summary>
        public Magazyn Magazyn
        {
            set
            {
                switch (dokumentTyp)
                {
                    case DokumentTyp.RW:
                        dokRW.Dane.Magazyn = value;
                        break;
                    case DokumentTyp.FZ:
                        dokFZ.Dane.Magazyn = value;
                        break;
                    case DokumentTyp.FS:
                        dokFS.Dane.Magazyn = value;
                        break;
                    case DokumentTyp.MM:
                        dokMM.Dane.Magazyn = value;
                        break;
                    case DokumentTyp.PZ:
                        dokPZ.Dane.Magazyn = value;
                        break;
                    case DokumentTyp.WZ:
                        dokWZ.Dane.Magazyn = value;
                        break;
                    case DokumentTyp.PW:
                        dokPW.Dane.Magazyn = value;
                        break;
                    case DokumentTyp.ZD:
                        dokZD.Dane.Magazyn = value;
                        break;
                    case DokumentTyp.ZK:
                        dokZK.Dane.Magazyn = value;
                        break;
                    case DokumentTyp.PA:
                        dokPA.Dane.Magazyn = value;
                        break;
                    case DokumentTyp.WZv:
                        dokWZv.Dane.Magazyn = value;
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Write-only; stores the party on the Dane entity of the live document, and a kind with no
        /// case ignores the value without error.
        /// </summary>
        public Podmiot Podmiot
        {
            set
            {
                switch (dokumentTyp)
                {
                    case DokumentTyp.RW:
                        dokRW.Dane.Podmiot = value;
                        break;
                    case DokumentTyp.FZ:
                        dokFZ.Dane.Podmiot = value;
                        break;
                    case DokumentTyp.FS:
                        dokFS.Dane.Podmiot = value;
                        break;
                    case DokumentTyp.MM:
                        dokMM.Dane.Podmiot = value;
                        break;
                    case DokumentTyp.PZ:
                        dokPZ.Dane.Podmiot = value;
                        break;
                    case DokumentTyp.WZ:
                        dokWZ.Dane.Podmiot = value;
                        break;
                    case DokumentTyp.PW:
                        dokPW.Dane.Podmiot = value;
                        break;
                    case DokumentTyp.ZD:
                        dokZD.Dane.Podmiot = value;
                        break;
                    case DokumentTyp.ZK:
                        dokZK.Dane.Podmiot = value;
                        break;
                    case DokumentTyp.PA:
                        dokPA.Dane.Podmiot = value;
                        break;
                    case DokumentTyp.WZv:
                        dokWZv.Dane.Podmiot = value;
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Reads and writes Id on the Dane entity of the live document; the getter returns 0 for a
        /// kind with no case, and the setter ignores the value in that case.
        /// </summary>
        public int Id
        {
            get
            {
                switch (dokumentTyp)
                {
                    case DokumentTyp.RW:
                        return dokRW.Dane.Id;
                    case DokumentTyp.FZ:
                        return dokFZ.Dane.Id;
                    case DokumentTyp.FS:
                        return dokFS.Dane.Id;
                    case DokumentTyp.MM:
                        return dokMM.Dane.Id;
                    case DokumentTyp.PZ:
                        return dokPZ.Dane.Id;
                    case DokumentTyp.WZ:
                        return dokWZ.Dane.Id;
                    case DokumentTyp.PW:
                        return dokPW.Dane.Id;
                    case DokumentTyp.ZD:
                        return dokZD.Dane.Id;
                    case DokumentTyp.ZK:
                        return dokZK.Dane.Id;
                    case DokumentTyp.PA:
                        return dokPA.Dane.Id;
                    case DokumentTyp.WZv:
                        return dokWZv.Dane.Id;
                    default:
                        return 0;
                }
            }
            set
            {
                switch (dokumentTyp)
                {
                    case DokumentTyp.RW:
                        dokRW.Dane.Id = value;
                        break;
                    case DokumentTyp.FZ:
                        dokFZ.Dane.Id = value;
                        break;
                    case DokumentTyp.FS:
                        dokFS.Dane.Id = value;
                        break;
                    case DokumentTyp.MM:
                        dokMM.Dane.Id = value;
                        break;
                    case DokumentTyp.PZ:
                        dokPZ.Dane.Id = value;
                        break;
                    case DokumentTyp.WZ:
                        dokWZ.Dane.Id = value;
                        break;
                    case DokumentTyp.PW:
                        dokPW.Dane.Id = value;
                        break;
                    case DokumentTyp.ZD:
                        dokZD.Dane.Id = value;
                        break;
                    case DokumentTyp.ZK:
                        dokZK.Dane.Id = value;
                        break;
                    case DokumentTyp.PA:
                        dokPA.Dane.Id = value;
                        break;
                    case DokumentTyp.WZv:
                        dokWZv.Dane.Id = value;
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Exposes the live document through its common business-object interface, so callers can
        /// use operations shared by all kinds without switching on dokumentTyp themselves; null for
        /// a kind with no case.
        /// </summary>
        public IObiektBiznesowy ObiektBiznesowy
        {
            get
            {
                switch (dokumentTyp)
                {
                    case DokumentTyp.RW:
                        return dokRW;
                    case DokumentTyp.FZ:
                        return dokFZ;
                    case DokumentTyp.FS:
                        return dokFS;
                    case DokumentTyp.MM:
                        return dokMM;
                    case DokumentTyp.PZ:
                        return dokPZ;
                    case DokumentTyp.WZ:
                        return dokWZ;
                    case DokumentTyp.PW:
                        return dokPW;
                    case DokumentTyp.ZD:
                        return dokZD;
                    case DokumentTyp.ZK:
                        return dokZK;
                    case DokumentTyp.PA:
                        return dokPA;
                    case DokumentTyp.WZv:
                        return dokWZv;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Each case follows the same two steps: get the collection interface for the kind from
        /// sfera, then call Utworz with that kind's default configuration. For example, FS resolves
        /// IDokumentySprzedazy, receives FakturaVAT, and stores the result in dokFS.
        /// </summary>
        public NexoDokument(Uchwyt sfera, DokumentTyp dokumentTyp)
        {
            this.dokumentTyp = dokumentTyp;
            // Must come before the switch, because ZwrocKonfiguracje reads the field sfera, not
            // the constructor parameter of the same name.
            this.sfera = sfera;
            switch (dokumentTyp)
            {
                case DokumentTyp.RW:
                    var dokumentRW = sfera.PodajObiektTypu<IRozchodyWewnetrzne>();
                    dokRW = dokumentRW.Utworz(ZwrocKonfiguracje(dokumentTyp));
                    break;
                case DokumentTyp.FZ:
                    var dokumentFZ = sfera.PodajObiektTypu<IDokumentyZakupu>();
                    dokFZ = dokumentFZ.Utworz(ZwrocKonfiguracje(dokumentTyp));
                    break;
                case DokumentTyp.FS:

                    var dokumentFS = sfera.PodajObiektTypu<IDokumentySprzedazy>();
                    dokFS = dokumentFS.Utworz(ZwrocKonfiguracje(dokumentTyp));
                    break;
                case DokumentTyp.MM:

                    var dokumentMM = sfera.PodajObiektTypu<IPrzyjeciaMiedzymagazynowe>();
                    dokMM = dokumentMM.Utworz(ZwrocKonfiguracje(dokumentTyp));
                    break;
                case DokumentTyp.PZ:
                    var dokumentPZ = sfera.PodajObiektTypu<IPrzyjeciaZewnetrzne>();
                    dokPZ = dokumentPZ.Utworz(ZwrocKonfiguracje(dokumentTyp));
                    break;
                case DokumentTyp.WZ:
                    var dokumentWZ = sfera.PodajObiektTypu<IWydaniaZewnetrzne>();
                    dokWZ = dokumentWZ.Utworz(ZwrocKonfiguracje(dokumentTyp));
                    break;
                case DokumentTyp.PW:

                    var dokumentPW = sfera.PodajObiektTypu<IPrzychodyWewnetrzne>();
                    dokPW = dokumentPW.Utworz(ZwrocKonfiguracje(dokumentTyp));
                    break;
                case DokumentTyp.ZD:

                    var dokumentZD = sfera.PodajObiektTypu<IZamowieniaDoDostawcow>();
                    dokZD = dokumentZD.Utworz(ZwrocKonfiguracje(dokumentTyp));
                    break;
                case DokumentTyp.ZK:

                    var dokumentZK = sfera.PodajObiektTypu<IZamowieniaOdKlientow>();
                    dokZK = dokumentZK.Utworz(ZwrocKonfiguracje(dokumentTyp));
                    break;
                case DokumentTyp.PA:

                    // Resolves the same sales collection as FS; only the Paragon configuration
                    // makes the new document a receipt.
                    var dokumentPA = sfera.PodajObiektTypu<IDokumentySprzedazy>();
                    dokPA = dokumentPA.Utworz(ZwrocKonfiguracje(dokumentTyp));
                    break;
                case DokumentTyp.WZv:

                    // Resolves the same collection as WZ; only the WydanieZewnetrzneZVAT
                    // configuration differs.
                    var dokumentWZv = sfera.PodajObiektTypu<IWydaniaZewnetrzne>();
                    dokWZv = dokumentWZv.Utworz(ZwrocKonfiguracje(dokumentTyp));
                    break;
                default:
                    // An unsupported kind throws before any document field is assigned, so the
                    // object is never created for such a kind.
                    throw new Exception(String.Format("Dokument o typie {0} nie jest obsługiwany", dokumentTyp));
            }
        }

        /// <summary>
        /// Only PZ and WZ are supported. PZ is filled from an order to a supplier and WZ from the
        /// found document. Any other kind throws, but only after the lookup has run.
        /// </summary>
        public void DodajNaPodstawie(string numerBazowy)
        {
            // Takes every document and keeps the one whose full signature equals numerBazowy,
            // using case-sensitive ordinal comparison. With no match, doc is null and the next
            // access to doc.Pozycje throws NullReferenceException. With two or more matches,
            // SingleOrDefault throws InvalidOperationException.
            var doc = sfera.PodajObiektTypu<IDokumenty>().Dane.Wszystkie().SingleOrDefault(d => d.NumerWewnetrzny.PelnaSygnatura.Equals(numerBazowy));
            switch (dokumentTyp)
            {
                case DokumentTyp.PZ:
                    // The cast requires the found document to be a DokumentZD; any other document
                    // type makes it throw InvalidCastException.
                    dokPZ.WypelnijNaPodstawieZD(doc.Pozycje, (DokumentZD)doc);
                    break;
                case DokumentTyp.WZ:
                    // Passes the found document without a cast, together with its positions.
                    dokWZ.WypelnijNaPodstawieZK(doc.Pozycje, doc);
                    break;
                default:
                    throw new Exception("Dla tego typu dokumentu nie można zrobić na podstawie");
            }
        }

        /// <summary>
        /// For each kind, gets the matching edit-window interface from sfera, throws if it is null,
        /// and passes the held document to Popraw. FS and PA share IDokumentSprzedazyOkno, and WZ
        /// and WZv share IWydanieZewnetrzneOkno.
        /// </summary>
        public void OknoPopraw()
        {
            switch (dokumentTyp)
            {
                case DokumentTyp.FZ:
                    var DokumentyFZ = sfera.PodajObiektTypu<IDokumentZakupuOkno>();
                    // This null check, repeated in each case, turns a missing window object into
                    // an exception with a clear message instead of a NullReferenceException on
                    // Popraw.
                    if (DokumentyFZ == null)
                    {
                        throw new Exception("Nie udało się otworzyć okna");
                    }
                    DokumentyFZ.Popraw(dokFZ);
                    break;
                case DokumentTyp.FS:
                    var DokumentyFS = sfera.PodajObiektTypu<IDokumentSprzedazyOkno>();
                    if (DokumentyFS == null)
                    {
                        throw new Exception("Nie udało się otworzyć okna");
                    }
                    DokumentyFS.Popraw(dokFS);
                    break;
                case DokumentTyp.PA:
                    var DokumentyPA = sfera.PodajObiektTypu<IDokumentSprzedazyOkno>();
                    if (DokumentyPA == null)
                    {
                        throw new Exception("Nie udało się otworzyć okna");
                    }
                    DokumentyPA.Popraw(dokPA);
                    break;
                case DokumentTyp.MM:
                    var DokumentyMM = sfera.PodajObiektTypu<IPrzyjecieMiedzymagazynoweOkno>();
                    if (DokumentyMM == null)
                    {
                        throw new Exception("Nie udało się otworzyć okna");
                    }
                    DokumentyMM.Popraw(dokMM);
                    break;
                case DokumentTyp.PZ:
                    var DokumentyPZ = sfera.PodajObiektTypu<IPrzyjecieZewnetrzneOkno>();
                    if (DokumentyPZ == null)
                    {
                        throw new Exception("Nie udało się otworzyć okna");
                    }
                    DokumentyPZ.Popraw(dokPZ);
                    break;
                case DokumentTyp.PW:
                    var DokumentyPW = sfera.PodajObiektTypu<IPrzychodWewnetrznyOkno>();
                    if (DokumentyPW == null)
                    {
                        throw new Exception("Nie udało się otworzyć okna");
                    }
                    DokumentyPW.Popraw(dokPW);
                    break;
                case DokumentTyp.RW:
                    var DokumentyRW = sfera.PodajObiektTypu<IRozchodWewnetrznyOkno>();
                    if (DokumentyRW == null)
                    {
                        throw new Exception("Nie udało się otworzyć okna");
                    }
                    DokumentyRW.Popraw(dokRW);
                    break;
                case DokumentTyp.ZD:
                    var DokumentyZD = sfera.PodajObiektTypu<IZamowienieDoDostawcyOkno>();
                    if (DokumentyZD == null)
                    {
                        throw new Exception("Nie udało się otworzyć okna");
                    }
                    DokumentyZD.Popraw(dokZD);
                    break;
                case DokumentTyp.ZK:
                    var DokumentyZK = sfera.PodajObiektTypu<IZamowienieOdKlientaOkno>();
                    if (DokumentyZK == null)
                    {
                        throw new Exception("Nie udało się otworzyć okna");
                    }
                    DokumentyZK.Popraw(dokZK);
                    break;
                case DokumentTyp.WZ:
                    var DokumentyWZ = sfera.PodajObiektTypu<IWydanieZewnetrzneOkno>();
                    if (DokumentyWZ == null)
                    {
                        throw new Exception("Nie udało się otworzyć okna");
                    }
                    DokumentyWZ.Popraw(dokWZ);
                    break;
                case DokumentTyp.WZv:
                    var DokumentyWZv = sfera.PodajObiektTypu<IWydanieZewnetrzneOkno>();
                    if (DokumentyWZv == null)
                    {
                        throw new Exception("Nie udało się otworzyć okna");
                    }
                    DokumentyWZv.Popraw(dokWZv);
                    break;
                default:
                    // Unreachable for an object built by the constructor, which already throws for
                    // the same kinds, but kept so that every switch path either acts or throws.
                    throw new Exception(String.Format("Dokument o typie {0} nie jest obsługiwany", dokumentTyp));
            }
        }

        /// <summary>
        /// Maps a kind to its default configuration under IKonfiguracje.DaneDomyslne, for example
        /// FZ to FakturaZakupuVAT and PA to Paragon. It requests IKonfiguracje again on every call
        /// and is used only by the constructor.
        /// </summary>
        private Konfiguracja ZwrocKonfiguracje(DokumentTyp dokumentTyp)
        {
            switch (dokumentTyp)
            {
                case DokumentTyp.FZ:
                    return sfera.PodajObiektTypu<IKonfiguracje>().DaneDomyslne.FakturaZakupuVAT;
                case DokumentTyp.FS:
                    return sfera.PodajObiektTypu<IKonfiguracje>().DaneDomyslne.FakturaVAT;
                case DokumentTyp.MM:
                    return sfera.PodajObiektTypu<IKonfiguracje>().DaneDomyslne.PrzyjecieMiedzymagazynowe;
                case DokumentTyp.PZ:
                    return sfera.PodajObiektTypu<IKonfiguracje>().DaneDomyslne.PrzyjecieZewnetrzne;
                case DokumentTyp.WZ:
                    return sfera.PodajObiektTypu<IKonfiguracje>().DaneDomyslne.WydanieZewnetrzne;
                case DokumentTyp.PW:
                    return sfera.PodajObiektTypu<IKonfiguracje>().DaneDomyslne.PrzychodWewnetrzny;
                case DokumentTyp.RW:
                    return sfera.PodajObiektTypu<IKonfiguracje>().DaneDomyslne.RozchodWewnetrzny;
                case DokumentTyp.ZD:
                    return sfera.PodajObiektTypu<IKonfiguracje>().DaneDomyslne.ZamowienieDoDostawcy;
                case DokumentTyp.ZK:
                    return sfera.PodajObiektTypu<IKonfiguracje>().DaneDomyslne.ZamowienieOdKlienta;
                case DokumentTyp.PA:
                    return sfera.PodajObiektTypu<IKonfiguracje>().DaneDomyslne.Paragon;
                case DokumentTyp.WZv:
                    return sfera.PodajObiektTypu<IKonfiguracje>().DaneDomyslne.WydanieZewnetrzneZVAT;
                default:
                    // Throws with the kind in the message for any kind without a configuration
                    // mapping.
                    throw new Exception(String.Format("Dokument o typie {0} nie jest obsługiwany", dokumentTyp));
            }
        }
    }
}
