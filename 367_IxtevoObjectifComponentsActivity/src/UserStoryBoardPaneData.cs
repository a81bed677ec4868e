/*
 * Assembles what one user story board pane shows into a single serializable object. It holds the
 * activity's name, uuid and current state, the board's states and requirements as child
 * collections, its view settings as a single child object, the board identifier and a stereotype
 * hierarchy.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
	using System.Runtime.Serialization;
	using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class UserStoryBoardPaneData : ViewData
    {
        [DataMember]
        public string ActivityName { get; set; }

        /// <summary>
        /// Raw icon bytes, written as base64 text when serialized.
        /// </summary>
        [DataMember]
        public byte[] ActivityStateIcon { get; set; }

        [DataMember]
        public string ActivityStateName { get; set; }

        [DataMember]
        public EntityId ActivityStateId { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<UserStoryBoardStateViewData> States { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<UserStoryBoardRealizeRequirementViewData> Requirements { get; set; }

		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// A single child view rather than a collection, and it stays null when no settings were
		/// set or sent.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public UserStoryBoardInstanceSettingsViewData ViewSettings { get; set; }

		[DataMember]
		public EntityId UserStoryBoardId { get; set; }

		[DataMember]
		public string StereoTypeHierarchy { get; set; }

		[DataMember]
		public Guid ActivityUuid { get; set; }
	}
}
