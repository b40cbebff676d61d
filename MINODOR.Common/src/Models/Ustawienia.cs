/*
 * Settings bound by XmlSerializer from ustawienia.xml: which back-end to use, how to reach its
 * database and log in, and the collector's exchange folder and port. An element missing from the
 * file leaves its default: null text, false or 0.
 */
namespace MINODOR.Common.Models
{
    /// <summary>
    /// Program settings, read by the start from ustawienia.xml.
    /// </summary>
    public class Ustawienia
    {
        public ProxyTypeEnum TypProxy { get; set; }
        public string Serwer { get; set; }
        public bool AutentykacjaWindows { get; set; }
        public string Uzytkownik { get; set; }
        public string UzytkownikHaslo { get; set; }
        public string Baza { get; set; }
        public string Operator { get; set; }
        public string OperatoraHaslo { get; set; }
        public string KatalogKolektora { get; set; }
        public int PortKolektora { get; set; }
    }
}
