/*
 * One workload-per-state sample for the earned-value pane: the state's identifier, name, icon and
 * position, with the workload as a double. Nothing here orders the samples by StatePosition.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class WorkloadPerStateDataPointData : ViewData
    {
        [DataMember]
        public EntityId StateId { get; set; }

		[DataMember]
		public string StateName { get; set; }

		[DataMember]
		public byte[] StateIcon { get; set; }

		[DataMember]
		public double Workload { get; set; }

		[DataMember]
		public long StatePosition { get; set; }
    }
}
