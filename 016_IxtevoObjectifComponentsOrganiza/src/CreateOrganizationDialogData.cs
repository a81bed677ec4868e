/*
 * Dialog payload wrapping a single CreateOrganizationViewData from the backstage component, so
 * that view travels under this component's contract namespace. The wrapped view is null unless the
 * sender sets it.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class CreateOrganizationDialogData : ViewData
    {
        [DataMember]
        public CreateOrganizationViewData CreateOrganizationView { get; set; }
    }
}
