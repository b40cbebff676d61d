/*
 * Enumerations shared by the document models. Several have explicit numeric values, so those
 * integers are part of the contract, not just the names.
 */
namespace MINODOR.Common.Models
{
    public enum IloscRodzaj
    {
        Stan,
        Dostepne
    }

    public enum CenaNettoRodzaj
    {
        Zakupu,
        Sprzedazy
    }

    public enum DokumentStatus
    {
        Wycofany =0,
        Wywolany =1,
        Anulowany =2,
        Odlozony =3,
        WywolanyNa =4,
        ZamNiezr =5,
        BezRezerwacji= 6,
        Zarezerwowany=7,
        Zrealizowany =8,
        Nieznany =-1
    }

    public enum DokumentTyp
    {
        FZ = 1,
        FS = 2,
        MM = 9,
        PZ = 10,
        WZ = 11,
        WZv = 112,
        PW = 12,
        RW = 13,
        ZD = 15,
        ZK = 16,
        PA = 21,
        RS = 22,
        Komplet = 9999,
        /// <summary>
        /// ZL and ZW have no initializer, so they take 10000 and 10001, following Komplet = 9999.
        /// </summary>
        ZL,
        ZW,
    }
}
