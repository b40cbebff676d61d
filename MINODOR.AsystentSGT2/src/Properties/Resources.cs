using System.Drawing;

namespace MINODOR.AsystentSGT2.Properties
{
    /// <summary>
    /// The program's embedded resources; ikona is a blank placeholder icon.
    /// </summary>
    internal static class Resources
    {
        internal static Icon ikona
        {
            get { return new Icon(typeof(Resources).Assembly.GetManifestResourceStream("ikona.ico")); }
        }
    }
}
