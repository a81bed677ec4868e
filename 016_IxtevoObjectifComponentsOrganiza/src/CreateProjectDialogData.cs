/*
 * Dialog payload wrapping a single CreateProjectViewData from the backstage component under this
 * component's contract namespace. The member stays null unless the sender fills it.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class CreateProjectDialogData : ViewData
    {
        [DataMember]
        public CreateProjectViewData CreateProjectView { get; set; }
    }
}
