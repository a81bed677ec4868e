/*
 * History dialog payload for a project. It carries the project name, a ProjectStereoType value
 * from the backstage constants namespace, and a collection of entries that each wrap a core
 * ElementHistoryEntryViewData.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class ProjectHistoryDialogData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public ProjectStereoType ProjectStereoType { get; set; }

        [DataMember]
        public ViewDataCollection<ProjectHistoryEntryViewData> HistoryEntries { get; set; }
    }
}
