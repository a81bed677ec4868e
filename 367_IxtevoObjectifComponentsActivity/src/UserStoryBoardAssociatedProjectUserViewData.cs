/*
 * Describes one project user on a user story board: working time, full name, login, initials,
 * database user, project user and user identifiers, and the uuids of the project groups the user
 * belongs to.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class UserStoryBoardAssociatedProjectUserViewData : ViewData
    {
        [DataMember]
        public long WorkingTime { get; set; }
        
		[DataMember]
        public string DatabaseUserFullName { get; set; }
        
        [DataMember]
        public EntityId DatabaseUserId { get; set; }
        
        [DataMember]
        public EntityId ProjectUserId { get; set; }

        [DataMember]
        public EntityId UserId { get; set; }

        [DataMember]
        public string DatabaseUserLogin { get; set; }
        
        /// <summary>
        /// A list, not a set, so it may hold duplicate uuids, and it is null rather than empty when
        /// nothing was set or sent.
        /// </summary>
        [DataMember]
        public List<System.Guid> MemberProjectGroupUuids { get; set; }

        [DataMember]
        public string DatabaseUserInitials { get; set; }
    }
}
