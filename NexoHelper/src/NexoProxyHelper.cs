/*
 * Builds deferred queries over logistics documents from a Sfera handle. ZwrocDokumenty picks the
 * documents of one supported type in one warehouse, and FiltrujPoStatusach can then narrow that
 * query to chosen statuses. Both return IQueryable, so nothing is fetched until the caller
 * enumerates the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MINODOR.Common.Models;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Sfera;

namespace NexoHelper
{
    public class NexoProxyHelper
    {
        public static IQueryable<Dokument> ZwrocDokumenty(Uchwyt sfera, DokumentTyp dokumentTyp, int MagazynId)
        {
            switch (dokumentTyp)
            {
                case DokumentTyp.ZL:
                case DokumentTyp.WZ:
                case DokumentTyp.MM:
                case DokumentTyp.RW:
                case DokumentTyp.ZW:
                    // The enum name is the symbol matched, so DokumentTyp.WZ keeps only documents
                    // whose Symbol is "WZ".
                    var symbol = dokumentTyp.ToString();
                    return sfera.PodajObiektTypu<IDokumenty>().Dane.Wszystkie().Where(d => d.Symbol.Equals(symbol) && d.MagazynId == MagazynId);
                default:
                    // Any other type throws here, when the method is called, before any query
                    // exists.
                    throw new Exception(String.Format("Dokument o typie {0} nie jest obsługiwany", dokumentTyp));
            }
        }

        /// <summary>
        /// Keeps only the documents whose status code is one of statusy, each DokumentStatus standing
        /// for its own numeric value.
        /// </summary>
        public static IQueryable<Dokument> FiltrujPoStatusach(Uchwyt sfera, IQueryable<Dokument> dokumenty, DokumentTyp dokumentTyp, IEnumerable<DokumentStatus> statusy)
        {
            // The codes are copied into a list first, so the query compares against fixed
            // integers. An empty statusy matches no document.
            var kody = statusy.Select(s => (int)s).ToList();
            return dokumenty.Where(d => kody.Contains(d.Status));
        }
    }
}
