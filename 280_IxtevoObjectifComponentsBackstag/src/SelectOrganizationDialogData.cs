/*
 * Dialog data for choosing an organization. It holds the selected EntityId and a collection of
 * SelectOrganizationViewData entries, each of which can nest child organizations.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class SelectOrganizationDialogData : ViewData
    {
        [DataMember]
        public EntityId SelectedOrganizationId { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SelectOrganizationViewData> Organizations { get; set; }
    }
}
