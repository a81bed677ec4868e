/*
 * Carries the context activity's name and identifier, its project identifier and an earned-value
 * kind for a board tile's content dialog. The kind is an untyped long, like the field of the same
 * name on the pane and analysis dialog records.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class UserBoardEarnedValueTileContentDialogData : ViewData
    {
		[DataMember]
		public string ContextActivityName { get; set; }

		[DataMember]
		public EntityId ContextActivityId { get; set; }

		[DataMember]
		public long EarnedValueKind { get; set; }

		[DataMember]
		public EntityId ProjectId { get; set; }

	}
}
