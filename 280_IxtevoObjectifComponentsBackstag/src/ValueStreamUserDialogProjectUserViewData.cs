/*
 * Project user row in the value stream user dialog: project user, user and database user ids, a
 * display name, nested availabilities, and a replaced working time. The time is a long count whose
 * unit is given by the separate TimeUnit field, so the number alone has no fixed unit and both
 * must be read together.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ValueStreamUserDialogProjectUserViewData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public ProjectUserAvailabilitiesViewData ProjectUserAvailabilities { get; set; }
        [DataMember]
        public EntityId ProjectUserId { get; set; }
        [DataMember]
        public EntityId UserId { get; set; }
        [DataMember]
        public long ReplacedWorkingTime { get; set; }
        [DataMember]
        public TimeUnit ReplacedWorkingTimeUnit { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public EntityId DatabaseUserId { get; set; }
       
    }
}
