/*
 * Carries an earned-value analysis dialog's name, its owning activity's name and identifier, a
 * sprint duration and a kind. SprintDuration and EarnedValueKind are plain longs with no unit or
 * range enforced here.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class EarnedValueAnalysisDialogData : ViewData
    {
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string ActivityName { get; set; }
    
		[DataMember]
		public EntityId ActivityId { get; set; }

		[DataMember]
		public long SprintDuration { get; set; }

		[DataMember]
		public long EarnedValueKind { get; set; }
	}
}
