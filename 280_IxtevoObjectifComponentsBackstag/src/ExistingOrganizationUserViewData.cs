/*
 * Minimal reference to an existing organization user, holding the database user's login and
 * EntityId. The accessors are written set-then-get, which does not change their behaviour.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ExistingOrganizationUserViewData : ViewData
    {
        [DataMember]
        public string DatabaseUserLogin { set; get; }

        [DataMember]
        public EntityId DatabaseUserId { set; get; }
    }
}
