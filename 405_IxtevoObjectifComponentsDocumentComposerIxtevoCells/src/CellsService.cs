using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells
{
    /// <summary>
    /// Reads a table from a file for the import: the first row holds the column headings, each
    /// further row the values of one record; rows one outline level deeper are the detail rows of
    /// the row above them.
    /// </summary>
    public abstract class CellsService
    {
        /// <summary>The reader of the file type: CSV files with the separator (comma where none is given), Excel workbooks otherwise.</summary>
        public static CellsService GetCellsServiceFromExtension(string fileExtension, string csvSeparator)
        {
            return string.Equals((fileExtension ?? string.Empty).Trim().TrimStart('.'), "csv", StringComparison.OrdinalIgnoreCase)
                ? new CsvCellsService(string.IsNullOrEmpty(csvSeparator) ? "," : csvSeparator)
                : new ExcelCellsService();
        }

        /// <summary>The culture in which the values of the file are written.</summary>
        public abstract CultureInfo GetCultureInfo(Stream stream);

        /// <summary>The rows of the first sheet, each with its values by column index (0-based) and its outline level.</summary>
        protected abstract IEnumerable<(int RowIdx, int Level, Dictionary<long, string> Values)> ReadRows(Stream stream);

        /// <summary>The columns: their index, heading and the different values below the heading.</summary>
        public IEnumerable<ColumnInfo> GetColumnInfosFromExcel(Stream stream)
        {
            var rows = ReadRows(stream).ToList();
            if (rows.Count == 0)
                return new List<ColumnInfo>();
            return rows[0].Values.Where(h => !string.IsNullOrWhiteSpace(h.Value)).Select(h => new ColumnInfo
            {
                ColumnIdx = h.Key,
                HeaderName = h.Value,
                ExistingRepresentableValues = rows.Skip(1).Select(r => r.Values.TryGetValue(h.Key, out string v) ? v : null)
                    .Where(v => !string.IsNullOrWhiteSpace(v)).Distinct().ToList()
            }).ToList();
        }

        /// <summary>The records below the heading row, each with its detail rows.</summary>
        public IEnumerable<RowInfo> GetRowInfosFromExcel(Stream stream)
        {
            var masters = new List<RowInfo>();
            foreach (var row in ReadRows(stream).Skip(1))
            {
                if (row.Values.Values.All(string.IsNullOrWhiteSpace))
                    continue;
                var info = new RowInfo { RowIdx = row.RowIdx, ExistingValues = row.Values };
                if (row.Level > 0 && masters.Count > 0)
                    masters[masters.Count - 1].DetailRows.Add(info);
                else
                    masters.Add(info);
            }
            return masters;
        }
    }

    /// <summary>A column of an imported table.</summary>
    public class ColumnInfo
    {
        public long ColumnIdx { get; set; }
        public string HeaderName { get; set; }
        public IEnumerable<string> ExistingRepresentableValues { get; set; }
    }

    /// <summary>A record of an imported table: its row index (0-based), its values by column index and its detail rows.</summary>
    public class RowInfo
    {
        public int RowIdx { get; set; }
        public Dictionary<long, string> ExistingValues { get; set; } = new Dictionary<long, string>();
        public List<RowInfo> DetailRows { get; } = new List<RowInfo>();
    }
}
