/*
 * Argument bags that pass from the program to a back-end proxy. They hold filters for fetching
 * products and documents, the data for a new document, and the connection status that proxies
 * report.
 */
using MINODOR.Common.Models;
using System;
using System.Collections.Generic;

namespace MINODOR.Common.Args
{
    public class PobierzTowaryArgs
    {
        public int MagazynId { get; set; }
        public bool Nieaktywne { get; set; }
        public bool TylkoZKodem { get; set; }
        public bool KodyDodatkowe { get; set; }
        public int? GrupaTowarowaId { get; set; }
        public int GrupaCenowaId { get; set; }
        public IloscRodzaj IloscRodzaj { get; set; }
        public CenaNettoRodzaj CenaNettoRodzaj { get; set; }
    }

    public class PobierzDokumentyArgs
    {
        public DokumentTyp Typ { get; set; }
        public int? MagazynId { get; set; }
        public IEnumerable<DokumentStatus> Status { get; set; }
        public DateTime DataOd { get; set; }
        public DateTime DataDo { get; set; }
    }

    public class UtworzDokumentArgs
    {
        public DokumentTyp TypDokumentu { get; set; }
        public string SymbolKontrahenta { get; set; }
        public string NumerDokumentuBazowego { get; set; }
        /// <summary>
        /// On the odczyt path this is the collector's list, which is empty when no exchange file
        /// was produced.
        /// </summary>
        public List<Towar> Pozycje { get; set; }
    }

    /// <summary>
    /// The handler receives only the arguments, with no sender.
    /// </summary>
    public delegate void ConnectionStatusChangedEventHandler(ConnectionStatusEventArgs e);

    public class ConnectionStatusEventArgs : EventArgs
    {
        public bool Connected { get; private set; }
        public Exception Error { get; private set; }

        /// <summary>
        /// Error defaults to null; Program shows a message only when it is set, so a failed
        /// connection reported without one ends the run silently.
        /// </summary>
        public ConnectionStatusEventArgs(bool connected, Exception error = null)
        {
            Connected = connected;
            Error = error;
        }
    }
}
