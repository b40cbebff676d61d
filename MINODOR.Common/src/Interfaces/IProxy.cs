/*
 * Declares the operations a backend connection must offer: setup, connection checks, reads that
 * return lists or single records, and bulk writes. Each bulk write takes a caller-supplied
 * cancellation query and an int progress callback. Callers can follow connection state through the
 * status-changed event.
 */
using MINODOR.Common.Args;
using MINODOR.Common.Models;
using System;
using System.Collections.Generic;

namespace MINODOR.Common.Interfaces
{
    /// <summary>
    /// Extends IDisposable, so whoever creates an implementation owns it and must dispose it.
    /// </summary>
    public interface IProxy : IDisposable
    {
        event ConnectionStatusChangedEventHandler ConnectionStatusChanged;
        void KonfigurujProgram(Ustawienia ustawienia);
        bool CheckConnection();
        void Connect();
        void PokazUkryjOkno();
        int MagazynId { get; set; }
        List<Towar> PobierzTowary(PobierzTowaryArgs p);
        List<PozycjaDokumentu> PobierzPozycjeDokumentow(PobierzDokumentyArgs e);
        List<Kontrahent> PobierzKontrahentow();
        Kontrahent PobierzKontrahenta(string symbol);
        bool SprawdzKontrahenta(string symbol);
        List<Grupa> PobierzGrupyTowarowe();
        List<Magazyn> PobierzMagazyny();
        /// <summary>
        /// The caller decides cancellation through isCancelled, and reportProgress receives int
        /// values whose scale this interface leaves open.
        /// </summary>
        void UtworzDokument(UtworzDokumentArgs e, Func<bool> isCancelled, Action<int> reportProgress);
        void DopiszKodyKreskowe(List<Towar> e, Func<bool> isCancelled, Action<int> reportProgress);
        void UtworzInwentaryzacje(List<Towar> pozycje, Func<bool> isCancelled, Action<int> reportProgress);
        void AktualizujKody(List<Towar> towary, Func<bool> isCancelled, Action<int> reportProgress);
        void AktulizujPoleWlasne(string numerDokumentu, string nazwaPola, string wartosc);
        List<Grupa> PobierzGrupyCenowe();
        List<string> PobierzPolaWlasne();
        void UtworzKomplet(List<Towar> e, Func<bool> isCancelled, Action<int> reportProgress);
    }
}
