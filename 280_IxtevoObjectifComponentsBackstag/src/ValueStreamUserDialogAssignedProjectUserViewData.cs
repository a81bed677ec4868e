/*
 * A project user in the value stream user dialog, naming the database user by full name and id,
 * holding a separate user id, and nesting the user's availabilities as one child view.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ValueStreamUserDialogAssignedProjectUserViewData : ViewData
    {
        [DataMember]
        public string DatabaseUserFullName { get; set; }
        [DataMember]
        public EntityId DatabaseUserId { get; set; }
        [DataMember]
        [ViewDataChildView]
        public ProjectUserAvailabilitiesViewData ProjectUserAvailabilities { get; set; }
        [DataMember]
        public EntityId UserId { get; set; }
    }
}
