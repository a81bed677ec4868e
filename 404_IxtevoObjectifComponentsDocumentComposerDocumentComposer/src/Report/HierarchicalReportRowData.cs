using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.Report
{
    /// <summary>A row of a hierarchical report (values by column key) with its child rows, written below it one level deeper.</summary>
    public class HierarchicalReportRowData
    {
        public Dictionary<string, dynamic> Data { get; set; } = new Dictionary<string, dynamic>();
        public List<HierarchicalReportRowData> ChildRows { get; set; } = new List<HierarchicalReportRowData>();
        /// <summary>Background of the row as RGB (0xRRGGBB, an alpha byte above it is ignored); null keeps the default.</summary>
        public long? BackgroundColor { get; set; }
        public ReportRowWeight RowWeight { get; set; }
    }
}
