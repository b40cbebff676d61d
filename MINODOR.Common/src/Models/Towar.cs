/*
 * Plain data classes shared by the program and both back-ends: a product with its codes, quantity,
 * optional prices and extra fields, a document line, a contractor, a group and a warehouse. They
 * hold no logic. The collector exchange file writes and reads only KodKreskowy, Symbol, Nazwa and
 * Ilosc of a Towar, so its other properties are lost on a round trip through the device.
 */
using System;

namespace MINODOR.Common.Models
{
    public class Towar
    {
        public string Nazwa { get; set; }
        public string Symbol { get; set; }
        public string KodKreskowy { get; set; }
        public string JednostkaMiary { get; set; }
        public string SymbolDostawcy { get; set; }
        public string GrupaTowarowa { get; set; }
        public string KodDostawy { get; set; }
        public string SymbolKontrahenta { get; set; }
        public string Pole1 { get; set; }
        public string Pole2 { get; set; }
        public string Pole3 { get; set; }
        public string Pole4 { get; set; }
        public string Pole5 { get; set; }
        public string Pole6 { get; set; }
        public string Pole7 { get; set; }
        /// <summary>
        /// Not nullable, so a product whose quantity was never set carries 0.
        /// </summary>
        public decimal Ilosc { get; set; }
        /// <summary>
        /// Nullable, unlike Ilosc, so a price that was never set stays apart from a price of 0.
        /// </summary>
        public decimal? CenaBrutto { get; set; }
        public decimal? CenaNetto { get; set; }
        public decimal? Objetosc { get; set; }
        public DateTime? TerminDostawy { get; set; }
    }

    /// <summary>
    /// The nexo model in InsERT.Moria.ModelDanych has classes of this name and of Magazyn, so code
    /// that imports both namespaces must qualify them.
    /// </summary>
    public class PozycjaDokumentu
    {
        public string NumerDokumentu { get; set; }
        public string SymbolKontrahenta { get; set; }
        public string KodKreskowy { get; set; }
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
        public decimal Ilosc { get; set; }
        public string Uwagi { get; set; }
        public string NumerDodatkowy { get; set; }
    }

    public class Kontrahent
    {
        public string Nazwa { get; set; }
        public string Symbol { get; set; }
        public string Adres { get; set; }
        public string Miejscowosc { get; set; }
        public string NIP { get; set; }
    }

    public class Grupa
    {
        public int Id { get; set; }
        public string Nazwa { get; set; }
    }

    public class Magazyn
    {
        public int Id { get; set; }
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
    }
}
