/*
 * Describes one requirement on a user story board: its identifier and name, planned and relative
 * workload, stereotype, current state with icon and position, the associated project users, and an
 * access kind for the requirement element.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class UserStoryBoardRealizeRequirementViewData : ViewData
	{
		[DataMember]
		public double RelativeWorkload { get; set; }
		
		[DataMember]
		public string RequirementIdentifier { get; set; }
		
		/// <summary>
		/// Planned workload is a long while RelativeWorkload is a double, so only the relative
		/// share can hold fractions.
		/// </summary>
		[DataMember]
		public long RequirementPlannedWorkload { get; set; }

		[DataMember]
		public EntityId RequirementId { get; set; }

		[DataMember]
		public string RequirementName { get; set; }

		[DataMember]
		public string RequirementStereoTypeName { get; set; }

		[DataMember]
		public byte[] RequirementCurrentStateIcon { get; set; }

		[DataMember]
		public string RequirementCurrentStateName { get; set; }

		[DataMember]
		public EntityId RequirementStereoTypeId { get; set; }

		[DataMember]
		public EntityId RequirementCurrentStateId { get; set; }

		[DataMember]
		public long RequirementCurrentStatePosition { get; set; }

		[DataMember]
		public string StereoTypeHierarchy { get; set; }

		/// <summary>
		/// Each entry is a full user record, so a user attached to several requirements is
		/// serialized once per requirement.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<UserStoryBoardAssociatedProjectUserViewData> AssociatedProjectUsers { get; set; }

        [DataMember]
        public AccessKind RequirementElementAccessKind { get; set; }
    }
}
