/*
 * Connects to the Sfera object model and maps it to the IProxy interface. It opens one Sfera
 * handle and logs an operator in, then reads products, Kontrahent records, groups, price lists,
 * magazyny and document positions into the MINODOR.Common models. It also writes documents, spisy,
 * bundles, barcodes and custom field values back. KonfigurujProgram must run before Connect,
 * because UruchomSfere reads the credentials from the stored Ustawienia. Connect must succeed
 * before the other data calls, since they share the sfera handle and the MagazynId picked at
 * login. Every Popraw and OknoPopraw call runs through the application's Dispatcher, so the
 * calling thread waits until that call returns.
 */
using MINODOR.Common;
using MINODOR.Common.Args;
using MINODOR.Common.Interfaces;
using MINODOR.Common.Models;
using InsERT.Mox.Product;
using InsERT.Mox.ObiektyBiznesowe;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using PozycjaDokumentu = MINODOR.Common.Models.PozycjaDokumentu;
using Magazyn = MINODOR.Common.Models.Magazyn;

namespace NexoHelper
{
    public class NexoProxy : IProxy, IDisposable
    {
        /// <summary>
        /// The Sfera handle shared by the data methods. It is null before the first Connect and
        /// after Dispose. Of the data methods only PobierzMagazyny checks for null, so the others
        /// need a successful Connect first. A failed credential check leaves the handle open, and
        /// the next UruchomSfere reuses it.
        /// </summary>
        Uchwyt sfera = null;
        /// <summary>
        /// Set by Connect once UruchomSfere succeeds. Cleared by Dispose or by a CheckConnection
        /// probe that throws. While it is true, Connect skips the login.
        /// </summary>
        bool connected = false;

        /// <summary>
        /// Its Dispatcher runs the Sfera windows. Dispatcher.Invoke is synchronous, so a batch
        /// method resumes only after the window call has returned.
        /// </summary>
        Application applicationContext;

        public NexoProxy(Application application)
        {
            applicationContext = application;
        }
		/// <summary>
		/// Holds the operator credentials. It is set by KonfigurujProgram and read only by
		/// UruchomSfere. If Connect runs before it is set, reading Operator throws a
		/// NullReferenceException, and Connect reports that as a failed connection.
		/// </summary>
		private Ustawienia ustawienia;
        private MenedzerPolaczen menedzerPolaczen;

        void UruchomSfere()
        {
            // The parameters are fetched on every call but used only when the handle has to be
            // opened.
            var parametryPolaczenia = DanePolaczenia.Odbierz();
            
            // The connection manager is created once. The handle is opened again when an earlier
            // attempt failed or Dispose released it; otherwise a later call only repeats the
            // credential check and login.
            if (menedzerPolaczen == null)
            {
                menedzerPolaczen = new MenedzerPolaczen();
                menedzerPolaczen.DostepDoUI = true;
            }
            if (sfera == null)
                sfera = menedzerPolaczen.Polacz(parametryPolaczenia, ProductId.Subiekt);

            // Empty credentials and a rejected password throw the same message, and Connect
            // forwards only that message in its event.
            if (string.IsNullOrEmpty(ustawienia.Operator) || string.IsNullOrEmpty(ustawienia.OperatoraHaslo))
            {
                throw new Exception("Nieprawdiłowy login lub hasło");
            }
            else
            {
                if (!sfera.SprawdzHaslo(ustawienia.Operator, ustawienia.OperatoraHaslo))
                {
                    throw new Exception("Nieprawdiłowy login lub hasło");
                }
            }

            sfera.ZalogujOperatora(ustawienia.Operator, ustawienia.OperatoraHaslo);

            // MagazynId is reset to the first IMagazyny record on every successful login, so a
            // value assigned through the property must be set after Connect. With no records,
            // FirstOrDefault yields null and reading Id throws, which fails the connection.
            var magazyny = sfera.PodajObiektTypu<InsERT.Moria.ModelOrganizacyjny.IMagazyny>();
            MagazynId = magazyny.Dane.Wszystkie().FirstOrDefault().Id;
            
        }


        /// <summary>
        /// Only stores the settings; they take effect at the next Connect.
        /// </summary>
        public void KonfigurujProgram(Ustawienia ustawienia)
        {
            this.ustawienia = ustawienia;
        }

        public event ConnectionStatusChangedEventHandler ConnectionStatusChanged;

        /// <summary>
        /// Returns false at once when not connected. Otherwise PokazUkryjOkno is the probe: an
        /// exception from it marks the proxy disconnected and raises ConnectionStatusChanged with
        /// that exception, and then false is returned.
        /// </summary>
        public bool CheckConnection()
        {
            if (!connected)
            {
                return false;
            }
            try
            {
                PokazUkryjOkno();
                
            }
            catch (Exception ex)
            {
                connected = false;
                ConnectionStatusChanged(new ConnectionStatusEventArgs(false, ex));
            }
            return connected;
        }
        /// <summary>
        /// When CheckConnection already reports true, the login is skipped and only the success
        /// event is raised again. On failure the event carries a new Exception holding just the
        /// message, so the inner exception and its stack are not passed on, and connected stays
        /// false.
        /// </summary>
        public void Connect()
        {
            if (!CheckConnection())
                try
                {
                    UruchomSfere();
                }
                catch (Exception ex)
                {
                    ConnectionStatusChanged(new ConnectionStatusEventArgs(false, new Exception(ex.Message)));
                    return;
                }
            connected = true;
            ConnectionStatusChanged(new ConnectionStatusEventArgs(true));
        }

        public void PokazUkryjOkno()
        {
        }

        /// <summary>
        /// Filters stock in PobierzTowary, selects documents in PobierzPozycjeDokumentow, and picks
        /// the magazyn given to new documents and spisy. UruchomSfere overwrites it at each login.
        /// </summary>
        public int MagazynId { get; set; }

        /// <summary>
        /// Builds the product list in two passes. The first projection is materialized by ToList,
        /// then each row's collections are reduced in memory with FirstOrDefault, which gives the
        /// default for an empty collection. Only records of the default Towar and Komplet kinds are
        /// included, and the result is sorted by Symbol.
        /// </summary>
        public List<Towar> PobierzTowary(PobierzTowaryArgs p)
        {
            var asortymenty = sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.IAsortymenty>();
            var towarRodzaj = sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.IRodzajeAsortymentu>().DaneDomyslne.Towar;
            var zestawRodzaj = sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.IRodzajeAsortymentu>().DaneDomyslne.Komplet;

            // Kinds are compared by Id against the defaults of IRodzajeAsortymentu, so records of
            // any other kind are left out.
            var asort = (from s in asortymenty.Dane.Wszystkie() where s.Rodzaj.Id == towarRodzaj.Id || s.Rodzaj.Id == zestawRodzaj.Id select s);

            // The group and barcode filters narrow the same deferred query, so nothing is read
            // until the ToList below.
            if (p.GrupaTowarowaId.HasValue)
            {
                // p.GrupaTowarowaId takes an Id of the kind that PobierzGrupyTowarowe returns.
                asort = from s in asort where s.Grupa.Id == p.GrupaTowarowaId select s;
            }

            if (p.TylkoZKodem)
            {
                // Keeps only products whose primary barcode has a non-null Kod.
                asort = from s in asort where s.PodstawowaJednostkaMiaryAsortymentu.PodstawowyKodKreskowy.Kod != null select s;
            }
            


            // Ilosc depends on p.IloscRodzaj. With 0 it is IloscDostepna of the first stock record
            // for MagazynId, or 0 when that is null. Otherwise it is IloscDostepna minus both
            // reserved amounts, so 10 available with 2 and 3 reserved gives 5.
            var wiersze = (from s in asort
                          select new
                          {
                              // CenaNetto depends on p.CenaNettoRodzaj. With 0 it is
                              // NettoPoRabacie of the position from the most recently entered
                              // document whose Symbol contains "PZ", or 0 when there is none.
                              // Otherwise it is CenaNetto of the first price list entry whose
                              // Cennik.Id equals p.GrupaCenowaId. Brutto reads CenaBrutto from
                              // that same price list, whose Id comes from PobierzGrupyCenowe.
                              Nazwa = s.Nazwa,
                              Symbol = s.Symbol,
                              Pw1 = s.PolaWlasne.PoleWlasne1,
                              Pw2 = s.PolaWlasne.PoleWlasne2,
                              Pw3 = s.PolaWlasne.PoleWlasne3,
                              Pw4 = s.PolaWlasne.PoleWlasne4,
                              Pw5 = s.PolaWlasne.PoleWlasne5,
                              Pw6 = s.PolaWlasne.PoleWlasne6,
                              Pw7 = s.PolaWlasne.PoleWlasne7,
                              GrupaTowarowa = s.Grupa.Nazwa,
                              Objętosc = from o in s.JednostkiMiar select (decimal?) (o.Objetosc.Value),
                              Kod = s.PodstawowaJednostkaMiaryAsortymentu.PodstawowyKodKreskowy.Kod,
                              JM = from j in s.JednostkiMiar select j.JednostkaMiary.Symbol,
                              Brutto = from c in s.PozycjeCennika where c.Cennik.Id == p.GrupaCenowaId select c.CenaBrutto,
                              Ilosc = p.IloscRodzaj == 0
                                  ? ((decimal?)s.StanyMagazynowe.Where(m => m.Magazyn.Id == MagazynId).FirstOrDefault().IloscDostepna == null ? 0 : s.StanyMagazynowe.Where(m => m.Magazyn.Id == MagazynId).FirstOrDefault().IloscDostepna)
                                  : s.StanyMagazynowe.Where(m => m.Magazyn.Id == MagazynId).Select(m => m.IloscDostepna - m.IloscZarezerwowanaDostawowo - m.IloscZarezerwowanaIlosciowo).FirstOrDefault(),
                              CenaNetto = p.CenaNettoRodzaj == 0
                                  ? (s.PozycjeDokumentu.Where(w => w.Dokument.Symbol.Contains("PZ")).OrderByDescending(o => o.Dokument.DataWprowadzenia).FirstOrDefault() == null ? 0 : s.PozycjeDokumentu.Where(w => w.Dokument.Symbol.Contains("PZ")).OrderByDescending(o => o.Dokument.DataWprowadzenia).FirstOrDefault().Cena.NettoPoRabacie)
                                  : s.PozycjeCennika.Where(k => k.Cennik.Id == p.GrupaCenowaId).FirstOrDefault().CenaNetto

                          }).ToList();

            // Objetosc, JednostkaMiary and CenaBrutto take the first element of their collections.
            // A product with several units therefore reports only the first unit's values, and one
            // with no entry in the chosen price list gets the default CenaBrutto.
            var towary = (from s in wiersze 
                          select new Towar()
                          {
                              Nazwa = s.Nazwa,
                              Symbol = s.Symbol,
                              Pole1 = s.Pw1,
                              Pole2 = s.Pw2,
                              Pole3 = s.Pw3,
                              Pole4 = s.Pw4,
                              Pole5 = s.Pw5,
                              Pole6 = s.Pw6,
                              Pole7 = s.Pw7,
                              GrupaTowarowa = s.GrupaTowarowa,
                              Objetosc = s.Objętosc.FirstOrDefault(),
                              KodKreskowy = s.Kod,
                              JednostkaMiary = s.JM.FirstOrDefault(),
                              CenaBrutto = s.Brutto.FirstOrDefault(),
                              Ilosc = s.Ilosc,
                              CenaNetto = s.CenaNetto
                          }).ToList();

            // With KodyDodatkowe a product can expand into one row per barcode, and the sort by
            // Symbol keeps those rows together.
            if (p.KodyDodatkowe)
            {
                return PobierzKodyDodatkowe(towary).OrderBy(t => t.Symbol).ToList();
            }
            else
            {
                return towary.OrderBy(t => t.Symbol).ToList();
            }
        }
        /// <summary>
        /// Expands products into one row per barcode held by their primary unit, matched by Symbol.
        /// For example, a product with barcodes 111 and 222 on that unit becomes two rows that
        /// differ only in KodKreskowy. Input rows whose KodKreskowy is null are appended unchanged,
        /// so they stay in the result.
        /// </summary>
        IEnumerable<Towar>PobierzKodyDodatkowe(List<Towar> towary)
        {
            var asortymenty = sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.IAsortymenty>();
            var towarRodzaj = sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.IRodzajeAsortymentu>().DaneDomyslne.Towar;
            var zestawRodzaj = sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.IRodzajeAsortymentu>().DaneDomyslne.Komplet;

            // Reads the barcodes of every Towar or Komplet product, not only those in towary; the
            // Join below drops the rest.
            var kodyKreskowe = (from s in asortymenty.Dane.Wszystkie()
                         where s.Rodzaj.Id == towarRodzaj.Id || s.Rodzaj.Id == zestawRodzaj.Id
                         select s.PodstawowaJednostkaMiaryAsortymentu.KodyKreskowe).SelectMany(s => s);

            // Each barcode is paired with its owner's Symbol through JednostkaMiaryAsortymentu,
            // and the pairs are materialized before the in-memory Join.
            var kody = (from s in kodyKreskowe 
                              select new 
                              {
                                Symbol = s.JednostkaMiaryAsortymentu.Asortyment.Symbol,
                                Kod = s.Kod
                              }).ToList();

            // Join emits a row for every matching pair, so a Symbol repeated in towary multiplies
            // that product's rows. Every field except KodKreskowy comes from the input row.
            var dodatkowe = kody.Join(towary, o => o.Symbol, i => i.Symbol, (o, i) => new Towar()
            {
                CenaBrutto = i.CenaBrutto,
                CenaNetto = i.CenaNetto,
                GrupaTowarowa = i.GrupaTowarowa,
                Ilosc = i.Ilosc,
                JednostkaMiary = i.JednostkaMiary,
                KodDostawy = i.KodDostawy,
                Nazwa = i.Nazwa,
                Symbol = i.Symbol,
                SymbolDostawcy = i.SymbolDostawcy,
                SymbolKontrahenta = i.SymbolKontrahenta,
                TerminDostawy = i.TerminDostawy,
                KodKreskowy = o.Kod,
                Pole1 = i.Pole1,
                Pole2 = i.Pole2,
                Pole3 = i.Pole3,
                Pole4 = i.Pole4,
                Pole5 = i.Pole5,
                Pole6 = i.Pole6,
                Pole7 = i.Pole7,
                Objetosc = i.Objetosc
            }).ToList();

            var bezKodu = towary.Where(s => s.KodKreskowy == null).ToList();
            dodatkowe.AddRange(bezKodu);

            return dodatkowe;
        }

        /// <summary>
        /// Flattens the documents of e.Typ for MagazynId, as chosen by
        /// NexoProxyHelper.ZwrocDokumenty, into one PozycjaDokumentu per document position.
        /// </summary>
        public List<PozycjaDokumentu> PobierzPozycjeDokumentow(PobierzDokumentyArgs e)
        {
            List<PozycjaDokumentu> pozycje = new List<PozycjaDokumentu>();
            var dokumenty = NexoProxyHelper.ZwrocDokumenty(sfera, e.Typ, MagazynId);

            // A null Status skips status filtering.
            if (e.Status != null)
            {
                dokumenty = NexoProxyHelper.FiltrujPoStatusach(sfera, dokumenty, e.Typ, e.Status);
            }

            // The date range applies only when both ends are set. Both ends are inclusive and
            // compared with the full DataWprowadzenia value, so a DataDo at midnight leaves out
            // later entries of that day.
            if (e.DataOd != DateTime.MinValue && e.DataDo != DateTime.MinValue)
            {
                dokumenty = dokumenty.Where(f => f.DataWprowadzenia >= e.DataOd && f.DataWprowadzenia <= e.DataDo);
            }

            foreach (var d in dokumenty)
            {
                // The Podmiot source depends on the type, and ZK, ZD, FS and PA each read a
                // different one. Any other type leaves it null, and SymbolKontrahenta is then
                // null.
                Podmiot podmiot = null;
                if (e.Typ == DokumentTyp.ZK)
                {
                    podmiot = d.PodmiotZamawiajacy();
                }

                else if (e.Typ == DokumentTyp.ZD)
                {
                    podmiot = d.PodmiotPrzyjmujacyZamowienie();
                }

                else if (e.Typ == DokumentTyp.FS || e.Typ == DokumentTyp.PA)
                {
                    podmiot = d.PodmiotOdbiorca();
                }

                // For ZD and ZK, Ilosc is PozostalaIlosc of IloscDoRealizacji, or 0 when that is
                // null; other types use the position's Ilosc. KodKreskowy is null when the current
                // product has no primary barcode.
                foreach (var p in d.Pozycje)
                {
                    pozycje.Add(new PozycjaDokumentu()
                    {
                        NumerDokumentu = d.NumerWewnetrzny.PelnaSygnatura,
                        SymbolKontrahenta = podmiot == null ? null : podmiot.Sygnatura.PelnaSygnatura,
                        KodKreskowy = p.AsortymentAktualny.PodstawowaJednostkaMiaryAsortymentu.PodstawowyKodKreskowy == null ? null : p.AsortymentAktualny.PodstawowaJednostkaMiaryAsortymentu.PodstawowyKodKreskowy.Kod,
                        Symbol = p.AsortymentAktualny.Symbol,
                        Nazwa = p.AsortymentAktualny.Nazwa,
                        Ilosc =  e.Typ == DokumentTyp.ZD || e.Typ == DokumentTyp.ZK ? p.IloscDoRealizacji == null ? 0 :  p.IloscDoRealizacji.PozostalaIlosc : p.Ilosc,
                        Uwagi = p.AsortymentAktualny.Uwagi
                    });
                }

            }

            return pozycje;
        }

        /// <summary>
        /// Lists every record from WszystkieFirmy. Adres receives only the Ulica of the basic
        /// address.
        /// </summary>
        public List<Kontrahent> PobierzKontrahentow()
        {
            var podmioty = sfera.PodajObiektTypu<InsERT.Moria.Klienci.IPodmioty>();
            var kontrahenci = (from s in podmioty.Dane.WszystkieFirmy()
                              select new
                              {
                                  Nazwa = s.NazwaSkrocona,
                                  Symbol = s.Sygnatura.PelnaSygnatura,
                                  Adress = s.AdresPodstawowy.Szczegoly.Ulica,
                                  Miejscowosc = s.AdresPodstawowy.Szczegoly.Miejscowosc,
                                  NIP = s.NIP
                              } into s
                              select new Kontrahent()
                              {
                                  Nazwa = s.Nazwa,
                                  Symbol = s.Symbol,
                                  Adres = s.Adress,
                                  Miejscowosc = s.Miejscowosc,
                                  NIP = s.NIP,

                              }).ToList();

            return kontrahenci;
        }

        /// <summary>
        /// Uses the same projection as PobierzKontrahentow, filtered by the full signature. The
        /// symbol must exist, because an empty result makes kontrahent[0] throw
        /// ArgumentOutOfRangeException. With duplicates, the first match is returned.
        /// </summary>
        public Kontrahent PobierzKontrahenta(string symbol)
        {
            var podmioty = sfera.PodajObiektTypu<InsERT.Moria.Klienci.IPodmioty>();
            var kontrahent = (from s in podmioty.Dane.WszystkieFirmy()
                              where s.Sygnatura.PelnaSygnatura == symbol
                              select new 
                              {
                                  Nazwa = s.NazwaSkrocona,
                                  Symbol = s.Sygnatura.PelnaSygnatura,
                                  Adress = s.AdresPodstawowy.Szczegoly.Ulica,
                                  Miejscowosc = s.AdresPodstawowy.Szczegoly.Miejscowosc,
                                  NIP = s.NIP
                              } into s
                              select new Kontrahent()
                              {
                                  Nazwa = s.Nazwa,
                                  Symbol = s.Symbol,
                                  Adres = s.Adress,
                                  Miejscowosc = s.Miejscowosc,
                                  NIP = s.NIP,

                              }).ToList();

            return kontrahent[0];
        }

        /// <summary>
        /// Returns true only for a non-empty symbol that IPodmioty.Znajdz resolves to a non-null
        /// object.
        /// </summary>
        public bool SprawdzKontrahenta(string symbol)
        {
            var podmiot = sfera.PodajObiektTypu<InsERT.Moria.Klienci.IPodmioty>().Znajdz(symbol);
            if (!string.IsNullOrEmpty(symbol))
            {
                if (podmiot != null)
                {
                    return true;
                }else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// The Id values here are what PobierzTowary expects in p.GrupaTowarowaId.
        /// </summary>
        public List<Grupa> PobierzGrupyTowarowe()
        {
            var grupy = sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.IGrupyAsortymentu>().Dane.Wszystkie();

            var grupaTow = (from s in grupy
                           select new
                           {
                               Id = s.Id,
                               Nazwa = s.Nazwa
                           } into s
                           select new Grupa()
                           {
                               Id = s.Id,
                               Nazwa = s.Nazwa
                           }).ToList();
            return grupaTow;
        }

        /// <summary>
        /// Returns null instead of throwing when no handle is open, so it can be called before
        /// Connect or after Dispose. The Id values are of the kind MagazynId holds, since both come
        /// from IMagazyny.
        /// </summary>
        public List<Magazyn> PobierzMagazyny()
        {
            if (sfera == null)
            {
                return null;
            }
            
            var magazyny = sfera.PodajObiektTypu<InsERT.Moria.ModelOrganizacyjny.IMagazyny>().Dane.Wszystkie();

            var magazyn = (from s in magazyny
                           select new
                           {
                               Id = s.Id,
                               Symbol = s.Symbol,
                               Nazwa = s.Nazwa                               

                           } into s
                           select new Magazyn()
                           {
                               Id = s.Id,
                               Nazwa = s.Nazwa,
                               Symbol = s.Symbol,
                           }).ToList();

            return magazyn;
        }

        /// <summary>
        /// Builds a document of e.TypDokumentu through NexoDokument, fills it from e.Pozycje and
        /// opens it for the user to finish. With a base document the items only update matching
        /// positions; otherwise each item is added as a new position. Exceptions for one item are
        /// logged and the loop goes on. A cancel, or a product that SprawdzTowar cannot resolve,
        /// ends the method without showing the window or throwing.
        /// </summary>
        public void UtworzDokument(UtworzDokumentArgs e, Func<bool> isCancelled, Action<int> reportProgress)
        {
            var asortymenty = sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.IAsortymenty>();
            var podmioty = sfera.PodajObiektTypu<InsERT.Moria.Klienci.IPodmioty>();
            var mag = sfera.PodajObiektTypu<InsERT.Moria.ModelOrganizacyjny.IMagazyny>();
            // FirstOrDefault leaves the magazyn null when MagazynId matches no record.
            var magazyn = (from s in mag.Dane.Wszystkie()
                          where s.Id == MagazynId
                          select s).FirstOrDefault();
            var progress = 0;
            InsERT.Moria.ModelDanych.Dokument doc = null;
            NexoDokument dokument = new NexoDokument(sfera, e.TypDokumentu);
            dokument.Magazyn = magazyn;

            // doc also sets the mode for the loop below: when it is non-null, DodajNaPodstawie was
            // called and the loop edits dokument.PozycjeEdit instead of adding positions.
            // SingleOrDefault throws when two documents share the number.
            if (!string.IsNullOrEmpty(e.NumerDokumentuBazowego))
            {
                doc = (from s in sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IDokumenty>().Dane.Wszystkie()
                       where s.NumerWewnetrzny.PelnaSygnatura.Equals(e.NumerDokumentuBazowego)
                       select s).SingleOrDefault();
                if (doc != null)
                {
                    dokument.DodajNaPodstawie(e.NumerDokumentuBazowego);
                }
            }

            // SingleOrDefault sets Podmiot to null for an unknown signature and throws for a
            // duplicate one.
            if (!string.IsNullOrEmpty(e.SymbolKontrahenta))
            {
                var kontrahent = (from s in podmioty.Dane.WszystkieFirmy()
                                   where s.Sygnatura.PelnaSygnatura == e.SymbolKontrahenta
                                   select s).SingleOrDefault();
                dokument.Podmiot = kontrahent;
            }

            foreach (var towar in e.Pozycje)
            {
                try
                {
                    if (isCancelled.Invoke()) return;
                    // Progress is reported before the item is handled. With 4 items the values are
                    // 0, 25, 50 and 75, and 100 follows the loop.
                    reportProgress.Invoke((int)(((double)progress++ / (double)e.Pozycje.Count) * 100));
                    // SprawdzTowar can show message boxes and a new-product window. A false result
                    // abandons the whole document, not just this item.
                    if (SprawdzTowar(towar) == false)
                    {
                        return;
                    }
                    if (doc == null)
                    {
                        // An item that SprawdzTowar found by its barcode alone is taken by that barcode.
                        var asortyment = asortymenty.Dane.WyszukajPoSymbolu(towar.Symbol)
                            ?? ZnajdzPoKodzie(asortymenty, towar.KodKreskowy);
                        // The position uses the product's primary unit, so towar.Ilosc is taken in
                        // that unit.
                        var pozycja = dokument.Pozycje.Dodaj(asortyment, towar.Ilosc, asortyment.PodstawowaJednostkaMiaryAsortymentu);

                        if (towar.TerminDostawy.HasValue)
                        {
                            pozycja.Termin = towar.TerminDostawy;
                        }
                    }
                    else
                    {
                        // Only the first position whose current Symbol equals the item's is
                        // updated. Termin changes only when TerminDostawy has a value, and an item
                        // with no matching position changes nothing. A null Symbol makes Equals
                        // throw, and the catch below logs it.
                        foreach (var k in dokument.PozycjeEdit)
                        {
                            if (towar.Symbol.Equals(k.AsortymentAktualny.Symbol))
                            {
                                k.Ilosc = towar.Ilosc;
                                if (!towar.TerminDostawy.HasValue)
                                {
                                    break;
                                }
                                k.Termin = towar.TerminDostawy;
                                break;
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // The item's fields are wrapped around the original exception, and the next
                    // item is processed.
                    Logger.ErrorLog(new Exception($"Problem z towarem nazwa:{towar.Nazwa}, symbol:{towar.Symbol}, kod:{towar.KodKreskowy}", ex));
                }
            }

            // 100 is reported before the window opens, so progress already shows complete while
            // the user edits.
            reportProgress.Invoke(100);

            // OknoPopraw runs on the UI thread, and this thread waits for it to return.
            applicationContext.Dispatcher.Invoke(() =>
            { dokument.OknoPopraw(); });

            
            // An Id of 0 after the window means the document was not saved, and the caller gets an
            // exception.
            if (dokument.Id == 0)
            {
                throw new Exception("Dokument nie został utworzony");
            }
        }

        /// <summary>
        /// Ensures each product has the scanned barcode. Items lacking a symbol or a barcode, or
        /// whose symbol is unknown, are skipped.
        /// </summary>
        public void DopiszKodyKreskowe(List<Towar> towary, Func<bool> isCancelled, Action<int> reportProgress)
        {
            var asortymenty = sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.IAsortymenty>();
            var progress = 0;

            foreach (var towar in towary)
            {
                if(isCancelled.Invoke()) return;
                // Integer arithmetic, reported before the item: with 3 items the values are 0, 33
                // and 66.
                reportProgress.Invoke((progress++ * 100) / (towary.Count));
                if (!string.IsNullOrEmpty(towar.Symbol) && !string.IsNullOrEmpty(towar.KodKreskowy))
                {
                    // Znajdz opens the product by Symbol; a null result skips it without a
                    // message.
                    var asortyment = asortymenty.Znajdz(towar.Symbol);
                    if (asortyment == null) continue;

                    // Nothing changes when the barcode is already the primary one. A product with
                    // no primary barcode gets the scanned one as primary, and is saved.
                    if (asortyment.Dane.PodstawowaJednostkaMiaryAsortymentu.PodstawowyKodKreskowy == null 
                        || asortyment.Dane.PodstawowaJednostkaMiaryAsortymentu.PodstawowyKodKreskowy.Kod != towar.KodKreskowy)
                    {
                        if(asortyment.Dane.PodstawowaJednostkaMiaryAsortymentu.PodstawowyKodKreskowy == null)
                        {
                            var kod = new KodKreskowy()
                            {
                                Kod = towar.KodKreskowy
                            };
                            // Because of the ?. operator, a null KodyKreskowe list only loses the
                            // list entry; the primary is still set.
                            asortyment.Dane.PodstawowaJednostkaMiaryAsortymentu.KodyKreskowe?.Add(kod);
                            asortyment.Dane.PodstawowaJednostkaMiaryAsortymentu.PodstawowyKodKreskowy = kod;
                            // A failed save throws with the OpisBledow text. Nothing here catches
                            // it, so the remaining items are not processed.
                            if (!asortyment.Zapisz())
                                throw new Exception(OpisBledow(asortyment));
                        }
                        else
                        {
                            // When a different primary exists, the primary is left alone. The
                            // scanned code is searched among the JednostkaMagazynowa barcodes and
                            // added there only when absent, so sending the same code twice never
                            // duplicates it.
                            bool czyIstnieje = false;
                            foreach (var k in asortyment.Dane.JednostkaMagazynowa.KodyKreskowe)
                            {
                                if (k.Kod == towar.KodKreskowy)
                                {
                                    czyIstnieje = true;
                                }
                            }
                            if (!czyIstnieje)
                            {
                                var kod = new KodKreskowy()
                                {
                                    Kod = towar.KodKreskowy
                                };
                                asortyment.Dane.JednostkaMagazynowa.KodyKreskowe.Add(kod);

                                if (!asortyment.Zapisz())
                                {
                                    asortyment.WypiszBledy();
                                    throw new Exception(OpisBledow(asortyment));
                                }
                            }
                        }  
                    }
                }
            }
        }

        /// <summary>
        /// Creates a spis with the default SpisInwentaryzacyjny configuration for the MagazynId
        /// record, adds one position per item and opens it in ISpisInwentaryzacyjnyOkno on the UI
        /// thread. Unlike UtworzDokument, a failing item is logged and rethrown, so the caller gets
        /// the first error and no window opens. A false from SprawdzTowar, or a cancel, returns
        /// quietly, also without a window.
        /// </summary>
        public void UtworzInwentaryzacje(List<Towar> pozycje, Func<bool> isCancelled, Action<int> reportProgress)
        {
            var asortymenty = sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.IAsortymenty>();
            var spisyInwentaryzacyjne = sfera.PodajObiektTypu<InsERT.Moria.Inwentaryzacja.ISpisyInwentaryzacyjne>();
            var konfiguracja = sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IKonfiguracje>().DaneDomyslne.SpisInwentaryzacyjny;
            var mag = sfera.PodajObiektTypu<InsERT.Moria.ModelOrganizacyjny.IMagazyny>();
            var magazyn = (from m in mag.Dane.Wszystkie()
                          where m.Id == MagazynId
                          select m).FirstOrDefault();
            var spis = spisyInwentaryzacyjne.Utworz(konfiguracja);
            spis.Dane.Magazyn = magazyn;
            var progress = 0;

            foreach (var towar in pozycje)
            {
                try
                {
                    if (isCancelled.Invoke()) return;
                    // Same scheme as UtworzDokument: the 0-based position times 100 over the
                    // count, reported before the item.
                    reportProgress.Invoke((int)((double)progress++ / (double)pozycje.Count * 100));

                    try
                    {
                        if (SprawdzTowar(towar) == false)
                        {
                            return;
                        }

                        // An item that SprawdzTowar found by its barcode alone is taken by that barcode.
                        var asort = asortymenty.Dane.WyszukajPoSymbolu(towar.Symbol)
                            ?? ZnajdzPoKodzie(asortymenty, towar.KodKreskowy);

                        spis.Pozycje.Dodaj(asort, towar.Ilosc, asort.PodstawowaJednostkaMiaryAsortymentu);
                    }
                    catch (Exception ex)
                    {
                        // The message gives the 1-based position. IndexOf finds the first
                        // occurrence, so the same Towar object listed twice reports its first
                        // position. Only ex.Message is kept, not the inner exception.
                        throw new Exception($"Wystąpił błąd podczas towaru {pozycje.IndexOf(towar) + 1}\n{ex.Message}");
                    }
                    
                }
                catch (Exception ex)
                {
                    // Logs the wrapped error and rethrows it, which ends the loop.
                    Logger.ErrorLog(new Exception($"Problem z towarem nazwa:{towar.Nazwa}, symbol:{towar.Symbol}, kod:{towar.KodKreskowy}", ex));
                    throw;
                }
            }

            // When the window interface is null, an error message is shown instead of the window.
            var spisOkno = sfera.PodajObiektTypu<InsERT.Moria.Inwentaryzacja.ISpisInwentaryzacyjnyOkno>();

            // The returns inside the lambda only leave the lambda, and 100 is still reported after
            // it.
            applicationContext.Dispatcher.Invoke(() =>
            {
                if (spisOkno != null)
                {
                    spisOkno.Popraw(spis);
                    // Id 0 after Popraw means the spis was not saved; the user is told and the
                    // method still returns normally.
                    if (spis.Dane.Id == 0)
                    {
                        Util.ShowInformation("Spis nie został utworzony");
                        return;
                    }
                }
                else
                {
                    Util.ShowError("Nie udało się utworzyć okna");
                    return;
                }

            });

            reportProgress.Invoke(100);
        }

        /// <summary>
        /// Resolves an item by barcode first and symbol second, and lets the user create the
        /// product when neither matches. Returns true only when a product is found, either at once
        /// or after the new-product window. Returns false when there is no barcode and no symbol,
        /// when the user answers No, or when after the window neither lookup finds anything.
        /// </summary>
        private bool SprawdzTowar(Towar towar)
        {
            var asortymenty = sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.IAsortymenty>();

            if (!string.IsNullOrEmpty(towar.KodKreskowy))
            {
                var asort = ZnajdzPoKodzie(asortymenty, towar.KodKreskowy);
                if (asort != null)
                {
                    return true;
                }
            }


            if (!string.IsNullOrEmpty(towar.Symbol) && asortymenty.Dane.WyszukajPoSymbolu(towar.Symbol) != null)
            {
                return true;
            }


            // The question names the barcode when there is one, otherwise the symbol.
            string kodLubSymbol = null;
            if (!string.IsNullOrEmpty(towar.KodKreskowy))
            {
                kodLubSymbol = towar.KodKreskowy;
            }
            else if (!string.IsNullOrEmpty(towar.Symbol))
            {
                kodLubSymbol = towar.Symbol;
            }
            else
            {
                // The message boxes are shown from the calling thread, not through the Dispatcher,
                // and block it until answered.
                System.Windows.Forms.MessageBox.Show("Pozycja nie posiada kodu kreskowego ani symbolu", "Błąd", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return false;
            }


            if (System.Windows.Forms.MessageBox.Show($"Nie znaleziono towaru o kodzie/symbolu {kodLubSymbol} w bazie Subiekta.{Environment.NewLine}Czy chcesz dodać nowy towar?"
                                                                                                                                        , "Nowy towar"
                                                                                                                                        , System.Windows.Forms.MessageBoxButtons.YesNo
                                                                                                                                        , System.Windows.Forms.MessageBoxIcon.Question)
                                                                                                                                        == System.Windows.Forms.DialogResult.No)
            {
                return false;
            }

            // The new product starts with the default Sztuka as its basic unit. Symbol, name and
            // barcode are copied only when non-empty, and the barcode becomes the primary one.
            applicationContext.Dispatcher.Invoke(() =>
            {
                var asortymentOkno = sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.IAsortymentOkno>();
                var jednostkaMiary = sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.IJednostkiMiar>();
                if (asortymentOkno != null)
                {
                    var nowyTowar = sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.IAsortymenty>().Utworz();
                    nowyTowar.JednostkiMiary.DodajPodstawowaJednostkeMiary(jednostkaMiary.DaneDomyslne.Sztuka);

                    if (!string.IsNullOrEmpty(towar.Symbol))
                    {
                        nowyTowar.Dane.Symbol = towar.Symbol;
                    }
                    if (!string.IsNullOrEmpty(towar.Nazwa))
                    {
                        nowyTowar.Dane.Nazwa = towar.Nazwa;
                    }
                    if (!string.IsNullOrEmpty(towar.KodKreskowy))
                    {
                        var kod = new KodKreskowy()
                        {
                            Kod = towar.KodKreskowy
                        };
                        nowyTowar.Dane.PodstawowaJednostkaMiaryAsortymentu.KodyKreskowe.Add(kod);
                        nowyTowar.Dane.PodstawowaJednostkaMiaryAsortymentu.PodstawowyKodKreskowy = kod;
                    }


                    // Popraw lets the user complete and save the product; Id 0 afterwards means it
                    // was not saved.
                    asortymentOkno.Popraw(nowyTowar);
                    if (nowyTowar.Dane.Id == 0)
                    {
                        Util.ShowInformation("Towar nie został zapisany");
                        return;
                    }
                }
                else
                {
                    Util.ShowError("Nie udało się utworzyć okna");
                    return;
                }
            }
            );

            // The same lookups run again, so the result reflects what the window saved. If the
            // user changed both symbol and barcode there, the item is not found and false is
            // returned.
            if (!string.IsNullOrEmpty(towar.KodKreskowy))
            {
                if (ZnajdzPoKodzie(asortymenty, towar.KodKreskowy) != null)
                {
                    return true;
                }
            }
            if (!string.IsNullOrEmpty(towar.Symbol) && asortymenty.Dane.WyszukajPoSymbolu(towar.Symbol) != null)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// The product whose storage unit has this primary barcode, or null. SingleOrDefault throws
        /// when two products share it, and the caller then treats the item as failed.
        /// </summary>
        private static Asortyment ZnajdzPoKodzie(InsERT.Moria.Asortymenty.IAsortymenty asortymenty, string kod)
        {
            // Scans all products on each call. Callers of SprawdzTowar may therefore run it
            // several times for one item.
            return asortymenty.Dane.Wszystkie().Where(s => s.JednostkaMagazynowa.PodstawowyKodKreskowy.Kod == kod).SingleOrDefault();
        }

        /// <summary>
        /// The errors that stopped obiekt from being saved, one line each with its severity.
        /// </summary>
        private string OpisBledow(IObiektBiznesowy obiekt)
        {
            StringBuilder komunikat = new StringBuilder();
            // An empty error list yields an empty message.
            foreach (var d in sfera.PodajBledy(obiekt))
            {
                komunikat.AppendLine($"Ważność: {d.Waznosc}, Informacja: {d.Tresc}");
            }
            return komunikat.ToString();
        }

        /// <summary>
        /// Sets the primary barcode of each product named by Symbol to the item's KodKreskowy,
        /// replacing the old code rather than adding one as DopiszKodyKreskowe does. Only
        /// consecutive repeats of a symbol are skipped. Input sorted by Symbol, as PobierzTowary
        /// returns it, therefore updates each product once, from the first of its rows.
        /// </summary>
        public void AktualizujKody(List<Towar> towary, Func<bool> isCancelled, Action<int> reportProgress)
        {
            var progress = 0;
            var poprzedniSymbol = "";
            foreach (var towar in towary)
            {
                // poprzedniSymbol starts empty, so a first item with an empty Symbol is skipped
                // too.
                if(poprzedniSymbol == towar.Symbol) { continue; }
                poprzedniSymbol = towar.Symbol;
                if (isCancelled.Invoke()) return;
                reportProgress.Invoke((int)(((double)progress / (double)towary.Count()) * 100));
                progress++;
                var asortymenty = sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.IAsortymenty>();
                // SingleOrDefault throws when two products share the symbol. That happens outside
                // the try and ends the loop. An unknown symbol is skipped.
                var asort = asortymenty.Dane.Wszystkie().SingleOrDefault(s => s.Symbol == towar.Symbol);
                if (asort!=null)
                {
                    var edytowanyTowar = asortymenty.Znajdz(asort);
                    try
                    {
                        if (edytowanyTowar.Dane.PodstawowaJednostkaMiaryAsortymentu.PodstawowyKodKreskowy != null)
                        {
                            // The existing KodKreskowy object stays in place and only its Kod is
                            // replaced. A null KodKreskowy in the item is written as it is.
                            edytowanyTowar.Dane.PodstawowaJednostkaMiaryAsortymentu.PodstawowyKodKreskowy.Kod = towar.KodKreskowy;
                        }
                        else
                        {
                            edytowanyTowar.Dane.PodstawowaJednostkaMiaryAsortymentu.PodstawowyKodKreskowy = new KodKreskowy();
                            edytowanyTowar.Dane.PodstawowaJednostkaMiaryAsortymentu.PodstawowyKodKreskowy.Kod = towar.KodKreskowy;
                        }
                        // A failed save throws with the collected errors, and the remaining items
                        // are abandoned; the lock is released only after the save.
                        if (!edytowanyTowar.Zapisz())
                            throw new Exception(OpisBledow(edytowanyTowar));
                    }
                    finally
                    {
                        edytowanyTowar.Odblokuj();
                    }
                }

            }

            
        }

        /// <summary>
        /// Writes one advanced custom field of a ZK or ZD document found by its full number.
        /// Documents with other symbols, an unknown number, and a field name not defined for that
        /// document kind all return without saving or throwing; only a failed save throws.
        /// </summary>
        public void AktulizujPoleWlasne(string numerDokumentu, string nazwaPola,string wartosc)
        {

            var dokument = sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IDokumenty>().Dane.Wszystkie().Where(s => s.NumerWewnetrzny.PelnaSygnatura == numerDokumentu).ToList().FirstOrDefault();

            if (dokument == null)
            {
                return;
            }
            // The branch is chosen by an exact match on the document's Symbol. The matching typed
            // collection is then searched again by the same number so the document can be opened
            // with Znajdz.
            if (dokument.Symbol.Equals("ZK"))
            {
                var zamowieniaOdKlientow = sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IZamowieniaOdKlientow>();
                var dokumentZK = (from s in zamowieniaOdKlientow.Dane.Wszystkie()
                                where s.NumerWewnetrzny.PelnaSygnatura == numerDokumentu
                                select s).SingleOrDefault();

                var zamowienieOdKlienta = zamowieniaOdKlientow.Znajdz(dokumentZK);

                // Field definitions are separate per document kind, so a name that
                // PobierzPolaWlasne listed for ZD is not found here for ZK. SingleOrDefault throws
                // when two definitions share a name.
                var poleWlasne = (from pw in ((InsERT.Moria.PolaWlasne.IPolaWlasnePodstawowe)sfera.PodajObiektTypu<InsERT.Moria.PolaWlasne.IPolaWlasne>()).PobierzZaawansowanePolaWlasne<InsERT.Moria.ModelDanych.DokumentZK>()
                                  where pw.NazwaPola == nazwaPola
                                  select pw).SingleOrDefault();
                if (poleWlasne == null)
                {
                    return;
                }


                // The value is written under NazwaWlasnosciWBazie, not under the name passed in.
                zamowienieOdKlienta.Dane.PobierzEncjeZaawansowanychPolWlasnych().UstawWartoscPola(poleWlasne.NazwaWlasnosciWBazie, wartosc);

                if (!zamowienieOdKlienta.Zapisz())
                {
                    zamowienieOdKlienta.WypiszBledy();
                    throw new Exception(OpisBledow(zamowienieOdKlienta));
                }
            }else if (dokument.Symbol.Equals("ZD"))
            {
                // Mirrors the ZK branch with the ZD collection and field definitions.
                var zamowieniaDoDostawcow = sfera.PodajObiektTypu<InsERT.Moria.Dokumenty.Logistyka.IZamowieniaDoDostawcow>();
                var dokumentZD = (from s in zamowieniaDoDostawcow.Dane.Wszystkie()
                                where s.NumerWewnetrzny.PelnaSygnatura == numerDokumentu
                                select s).SingleOrDefault();

                var zamowienieDoDostawcy = zamowieniaDoDostawcow.Znajdz(dokumentZD);

                var poleWlasne = (from pw in ((InsERT.Moria.PolaWlasne.IPolaWlasnePodstawowe)sfera.PodajObiektTypu<InsERT.Moria.PolaWlasne.IPolaWlasne>()).PobierzZaawansowanePolaWlasne<InsERT.Moria.ModelDanych.DokumentZD>()
                                  where pw.NazwaPola == nazwaPola
                                  select pw).SingleOrDefault();
                if (poleWlasne == null)
                {
                    return;
                }


                zamowienieDoDostawcy.Dane.PobierzEncjeZaawansowanychPolWlasnych().UstawWartoscPola(poleWlasne.NazwaWlasnosciWBazie, wartosc);

                if (!zamowienieDoDostawcy.Zapisz())
                {
                    zamowienieDoDostawcy.WypiszBledy();
                    throw new Exception(OpisBledow(zamowienieDoDostawcy));
                }
            }
            

        }

        /// <summary>
        /// The Id values here are what PobierzTowary expects in p.GrupaCenowaId; Nazwa takes the
        /// price list's Tytul.
        /// </summary>
        public List<Grupa> PobierzGrupyCenowe()
        {
            var cenniki = sfera.PodajObiektTypu<InsERT.Moria.CennikiICeny.ICenniki>().Dane.Wszystkie();

            var cennik = (from s in cenniki
                           select new
                           {
                               Id = s.Id,
                               Nazwa = s.Tytul
                           } into s
                           select new Grupa()
                           {
                               Id = s.Id,
                               Nazwa = s.Nazwa
                           }).ToList();
            return cennik;
        }

        /// <summary>
        /// ZD names come first, then ZK names. The list records no kind, so a name defined for both
        /// appears twice.
        /// </summary>
        public List<string> PobierzPolaWlasne()
        {
            var lista = new List<string>();
            lista.AddRange(((InsERT.Moria.PolaWlasne.IPolaWlasnePodstawowe)sfera.PodajObiektTypu<InsERT.Moria.PolaWlasne.IPolaWlasne>()).PobierzZaawansowanePolaWlasne<InsERT.Moria.ModelDanych.DokumentZD>().Select(s => s.NazwaPola).ToList());
            lista.AddRange(((InsERT.Moria.PolaWlasne.IPolaWlasnePodstawowe)sfera.PodajObiektTypu<InsERT.Moria.PolaWlasne.IPolaWlasne>()).PobierzZaawansowanePolaWlasne<InsERT.Moria.ModelDanych.DokumentZK>().Select(s => s.NazwaPola).ToList());
            return lista;
        }

        /// <summary>
        /// Creates a new product from the default Komplet template, adds one SkladnikKompletu per
        /// item with its Ilosc and opens it for the user to finish. All of this runs inside one
        /// Dispatcher.Invoke on the UI thread.
        /// </summary>
        public void UtworzKomplet(List<Towar> towary, Func<bool> isCancelled, Action<int> reportProgress)
        {
            applicationContext.Dispatcher.Invoke(() =>
            {
                var asortymentOkno = sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.IAsortymentOkno>();
                if (asortymentOkno != null)
                {
                    var asortymenty = sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.IAsortymenty>();
                    var szablony = sfera.PodajObiektTypu<InsERT.Moria.Asortymenty.ISzablonyAsortymentu>();
                    var asortyment = asortymenty.Utworz();
                    asortyment.WypelnijNaPodstawieSzablonu(szablony.DaneDomyslne.Komplet);
                    foreach (var t in towary)
                    {
                        // An unknown or empty symbol abandons the whole bundle without showing the
                        // window, before it is looked up.
                        if (string.IsNullOrEmpty(t.Symbol) || asortymenty.Dane.WyszukajPoSymbolu(t.Symbol) == null)
                        {
                            return;
                        }
                        var towar = asortymenty.Znajdz(t.Symbol);

                        var k = new InsERT.Moria.ModelDanych.SkladnikKompletu();

                        // Listing the same symbol twice adds two separate components.
                        asortyment.Dane.SkladnikiKompletu.Add(k);
                        k.Skladnik = towar.Dane;
                        k.Ilosc = t.Ilosc;
                    }


                    asortymentOkno.Popraw(asortyment);
                    // Id 0 after Popraw means the bundle was not saved; the user is told and
                    // nothing is thrown.
                    if (asortyment.Dane.Id == 0)
                    {
                        Util.ShowInformation("Towar nie został zapisany");
                        return;
                    }
                }
                else
                {
                    Util.ShowError("Nie udało się utworzyć okna");
                    return;
                }
            }
            );

        }

        /// <summary>
        /// Releases the Sfera handle once. Setting it to null makes a repeated Dispose do nothing
        /// and makes PobierzMagazyny return null afterwards; a later Connect opens it again.
        /// </summary>
        public void Dispose()
        {
            if (sfera != null)
            {
                sfera.Dispose();
                sfera = null;
                connected = false;
            }
        }
    }
}
