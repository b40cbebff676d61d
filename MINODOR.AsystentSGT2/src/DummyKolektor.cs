/*
 * Simulates a device collector with file dialogs: a read copies a user-picked file into the
 * working directory under the exchange file name, and a write copies that exchange file to a
 * user-picked path. The driver check only makes sure the working directory exists and always
 * reports success.
 */
using System.IO;
using System.Windows.Forms;
using MINODOR.Common;

namespace MINODOR.AsystentSGT2
{
  public class DummyKolektor : Kolektor
  {
    public DummyKolektor(string katalog, int port)
               : base(katalog, port)
    {
    }

    protected override bool SprawdzSterownik()
    {
      if (!Directory.Exists(katalogRoboczy))
      {
        Directory.CreateDirectory(katalogRoboczy);
      }

      return true;
    }

    protected override void WykonajOdczyt()
    {
      OpenFileDialog open = new OpenFileDialog();
      open.Filter = "Plik CSV|*.csv|Wszystkie pliki|*.*";

      // If the dialog is cancelled, nothing is copied.
      if (open.ShowDialog() == DialogResult.OK)
      {
        // Overwrite is on, so each read replaces the previous exchange file.
        File.Copy(open.FileName, Path.Combine(katalogRoboczy, nazwaPlikuWymiany), true);        
      }
    }

    protected override void WykonajZapis()
    {
      SaveFileDialog save = new SaveFileDialog();
      save.Filter = "Plik CSV|*.csv|Wszystkie pliki|*.*";      

      if (save.ShowDialog() == DialogResult.OK)
      {        
        File.Copy(Path.Combine(katalogRoboczy, nazwaPlikuWymiany), save.FileName, true);
      }
    }
  }
}
