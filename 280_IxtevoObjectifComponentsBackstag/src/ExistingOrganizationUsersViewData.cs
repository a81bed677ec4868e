/*
 * Wraps the existing organization users as one child-view collection of
 * ExistingOrganizationUserViewData, its only member. A null or empty collection therefore sends no
 * users at all.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ExistingOrganizationUsersViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ExistingOrganizationUserViewData> ExistingOrganizationUsers { get; set; }
    }
}
