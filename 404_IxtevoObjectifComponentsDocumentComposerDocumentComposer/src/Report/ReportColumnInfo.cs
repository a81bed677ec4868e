using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells.ExcelReport;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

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
        /// <summary>Prefix of the localization keys of the enumeration's values ("EnumTypeName_ValueName").</summary>
        public string EnumTypeName { get; set; }

        /// <summary>
        /// The label of an enumeration value (a whole number or an enum): its localized
        /// "EnumTypeName_Name" where the column names a type and a translation is found, else its name
        /// from <see cref="EnumValues"/>; null for other values and for numbers EnumValues lacks.
        /// </summary>
        public string EnumText(object value)
        {
            if (EnumValues == null || !(value is Enum || value is int || value is long || value is short || value is byte)
                || !EnumValues.TryGetValue(Convert.ToInt64(value), out string name))
                return null;
            return string.IsNullOrEmpty(EnumTypeName) ? name : LocalizationManager.Instance?.LocalizeString(EnumTypeName + "_" + name, false) ?? name;
        }
    }
}
