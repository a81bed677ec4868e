using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    /// <summary>
    /// Change history of a project, one entry per change.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class ProjectHistoryDialogData : ViewData
    {
        [DataMember]
        public ViewDataCollection<ProjectHistoryEntryViewData> HistoryEntries { get; set; }
    }
}
