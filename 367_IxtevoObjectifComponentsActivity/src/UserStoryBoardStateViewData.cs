/*
 * Describes one state shown on a user story board: icon, note, name, the owning state machine's
 * name and identifier, a position and a uuid.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Runtime.Serialization;
	using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
	using Ixtevo.RiaFramework.RiaViewData;


    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class UserStoryBoardStateViewData : ViewData
    {
		[DataMember]
		public byte[] Icon { get; set; }

		[DataMember]
		public string Note { get; set; }

		[DataMember]
		public string StateMachineName { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public EntityId StateMachineId { get; set; }

		/// <summary>
		/// A plain long, and nothing here keeps positions unique or contiguous.
		/// </summary>
		[DataMember]
		public long Position { get; set; }

		[DataMember]
		public Guid Uuid { get; set; }
    }
}
