using System.Collections.Generic;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.Report;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoSlides.Bookmarks
{
    /// <summary>The rows of a query and their columns, as a query grid bookmark's table shows them.</summary>
    public class QueryGridContent
    {
        public Dictionary<string, ReportColumnInfo> MasterColumns { get; set; }
        public Dictionary<string, ReportColumnInfo> DetailColumns { get; set; }
        public List<ReportRowData> ReportRowData { get; set; }
    }
}
