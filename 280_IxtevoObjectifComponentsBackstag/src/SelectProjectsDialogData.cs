/*
 * Dialog data for choosing projects. Its only serialized member is a child-view collection of
 * SelectProjectsOrganizationViewData.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class SelectProjectsDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SelectProjectsOrganizationViewData> Organizations { get; set; }
    }
}
