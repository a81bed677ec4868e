/*
 * Carries a user story board's name plus its activity's name and identifier for a dialog, as a
 * flat serializable record.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class UserStoryBoardDialogData : ViewData
    {
		[DataMember]
		public string ActivityName { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public EntityId ActivityId { get; set; }
    }
}
