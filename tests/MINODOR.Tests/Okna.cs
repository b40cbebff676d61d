using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MINODOR.Tests
{
    /// <summary>
    /// Answers a window of the program as a user would, through xdotool under Xvfb: waits for a
    /// visible window with exactly this title, types the text, if any, and presses the key;
    /// false when none came before the token was cancelled or the time ran out.
    /// </summary>
    static class Okna
    {
        public static Task<bool> Odpowiedz(string tytul, string tekst = null, string klawisz = "Return", CancellationToken przerwij = default(CancellationToken))
        {
            // xdotool reads the UTF-8 titles of Mono's windows as Latin-1.
            var nazwa = Encoding.GetEncoding("ISO-8859-1").GetString(Encoding.UTF8.GetBytes(tytul));
            return Task.Run(() =>
            {
                var szukaj = $"search --onlyvisible --name \"^{nazwa}$\"";
                for (int i = 0; i < 150 && !przerwij.IsCancellationRequested; i++)
                {
                    var okno = Xdotool(szukaj).Split('\n')[0].Trim();
                    // A window just shown may not have its focused control ready for keys, and one
                    // still closing from an earlier answer is gone by then.
                    Thread.Sleep(500);
                    if (okno != "" && okno == Xdotool(szukaj).Split('\n')[0].Trim())
                    {
                        if (tekst != null)
                            Xdotool($"type --window {okno} \"{tekst}\"");
                        Xdotool($"key --window {okno} {klawisz}");
                        return true;
                    }
                }
                return false;
            });
        }

        static string Xdotool(string argumenty)
        {
            var info = new ProcessStartInfo("xdotool", argumenty) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var p = Process.Start(info))
            {
                var wynik = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return wynik;
            }
        }
    }
}
