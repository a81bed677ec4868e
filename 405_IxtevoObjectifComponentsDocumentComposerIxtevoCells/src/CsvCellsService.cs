/*
 * Parses a whole CSV text into numbered rows whose values are keyed by their 0-based position,
 * which the CellsService base then uses through ReadRows. The separator is set at construction and
 * may be several characters long; every row gets level 0.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells
{
    /// <summary>Reads CSV files: values split at the separator, quoted values may hold separators, quotes ("") and line breaks.</summary>
    public class CsvCellsService : CellsService
    {
        private readonly string _separator;

        public CsvCellsService(string separator)
        {
            _separator = separator;
        }

        /// <summary>CSV files are written in the culture of the program that wrote them, taken to be this one.</summary>
        public override CultureInfo GetCultureInfo(Stream stream) => CultureInfo.CurrentCulture;

        protected override IEnumerable<(int RowIdx, int Level, Dictionary<long, string> Values)> ReadRows(Stream stream)
        {
            // The text is read as UTF-8 unless a byte order mark names another encoding.
            string text = new StreamReader(stream, Encoding.UTF8, true).ReadToEnd();
            var rows = new List<(int, int, Dictionary<long, string>)>();
            var values = new Dictionary<long, string>();
            var value = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    // Inside quotes everything is kept, separators and line breaks included; a
                    // doubled quote becomes one quote, and a single quote ends the quoted part.
                    if (c != '"') value.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') { value.Append('"'); i++; }
                    else quoted = false;
                    continue;
                }
                // A quote opens quoting only at the start of a value and is kept as a literal
                // character anywhere else. Text after a closing quote is appended to the same
                // value.
                if (c == '"' && value.Length == 0) { quoted = true; continue; }
                if (string.CompareOrdinal(text, i, _separator, 0, _separator.Length) == 0)
                {
                    values[values.Count] = value.ToString();
                    value.Clear();
                    // Skips the rest of a multi-character separator; the loop's own increment
                    // covers its first character.
                    i += _separator.Length - 1;
                    continue;
                }
                // Carriage returns outside quotes are dropped, so CRLF and LF both end a row.
                if (c == '\r') continue;
                if (c == '\n')
                {
                    values[values.Count] = value.ToString();
                    value.Clear();
                    rows.Add((rows.Count, 0, values));
                    values = new Dictionary<long, string>();
                    continue;
                }
                value.Append(c);
            }
            // Adds a last row that no line break ends; text ending in a line break adds no empty
            // row. Example: a,"b,""c""" followed by LF gives one row {0: a, 1: b,"c"}.
            if (values.Count > 0 || value.Length > 0)
            {
                values[values.Count] = value.ToString();
                rows.Add((rows.Count, 0, values));
            }
            return rows;
        }
    }
}
