/*
 * Checks that FiltrujPoStatusach, called with a null first argument, keeps only the documents
 * whose status is among those requested, and keeps them in their input order.
 */
using System.Linq;
using InsERT.Moria.ModelDanych;
using MINODOR.Common.Models;
using NexoHelper;
using Xunit;

namespace MINODOR.Tests
{
    public class NexoProxyHelperTests
    {
        [Fact]
        public void FiltrujPoStatusach_KeepsOnlyDocumentsWithGivenStatuses()
        {
            var dokumenty = new[] { 0, 1, 5, 8 }.Select(kod => new Dokument { Id = kod, Status = kod }).ToList().AsQueryable();

            var wybrane = NexoProxyHelper.FiltrujPoStatusach(null, dokumenty, DokumentTyp.WZ, new[] { DokumentStatus.Wywolany, DokumentStatus.Zrealizowany });

            Assert.Equal(new[] { 1, 8 }, wybrane.Select(d => d.Id).ToArray());
        }
    }
}
