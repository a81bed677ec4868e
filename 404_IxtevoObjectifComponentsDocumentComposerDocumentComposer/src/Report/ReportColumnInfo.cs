using System.Collections.Generic;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells.ExcelReport;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.Report
{
    /// <summary>A column of a report: the key of its values in the rows, its heading, its kind of data and how its cells are formatted.</summary>
    public class ReportColumnInfo
    {
        public string Key { get; set; }
        public string DisplayName { get; set; }
        public ReportCellDataType Datatype { get; set; }
        public ReportCellStyleFormat CellStyleFormat { get; set; }
        /// <summary>Width of the column; null takes the report's default width.</summary>
        public double? ColumnWidth { get; set; }
        public object DefaultValue { get; set; }
        public bool IsHidden { get; set; }
        /// <summary>Names of the values of an enumeration column, by value.</summary>
        public Dictionary<long, string> EnumValues { get; set; }
        public string EnumTypeName { get; set; }
    }
}
