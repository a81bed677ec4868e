using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.Report
{
    /// <summary>A row of a report (values by column key) with the rows of its detail grid.</summary>
    public class ReportRowData
    {
        public Dictionary<string, object> Data { get; set; }
        public List<Dictionary<string, object>> DetailData { get; set; }
    }
}
