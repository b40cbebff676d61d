using System;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;

namespace MINODOR.Common
{
    public static class Logger
    {
        /// <summary>
        /// Appends the time and the whole exception, inner ones included, to a log file beside
        /// the program.
        /// </summary>
        public static void ErrorLog(Exception ex)
        {
            var plik = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bledy.log");
            File.AppendAllText(plik, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {ex}{Environment.NewLine}");
        }
    }

    public static class Util
    {
        public static void ShowInformation(string tekst)
        {
            MessageBox.Show(tekst, "Informacja", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        public static void ShowError(string tekst)
        {
            MessageBox.Show(tekst, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }

    /// <summary>
    /// Reads a column by name; a NULL column gives null, 0 or null respectively.
    /// </summary>
    public static class SqlDataReaderRozszerzenia
    {
        public static string GetString(this SqlDataReader reader, string kolumna)
        {
            var i = reader.GetOrdinal(kolumna);
            return reader.IsDBNull(i) ? null : reader.GetString(i);
        }

        public static decimal GetDecimal(this SqlDataReader reader, string kolumna)
        {
            return GetNullableDecimal(reader, kolumna) ?? 0;
        }

        public static decimal? GetNullableDecimal(this SqlDataReader reader, string kolumna)
        {
            var i = reader.GetOrdinal(kolumna);
            return reader.IsDBNull(i) ? (decimal?)null : Convert.ToDecimal(reader.GetValue(i));
        }
    }
}
