/*
 * Carries a package name with package and activity identifiers as one serializable view-data
 * record. No property sets Name or Order, so each property name is also its element name when the
 * record is serialized.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;
	using Ixtevo.Objectif.Components.PackageComponent;
	using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
	using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
	using Ixtevo.RiaFramework.RiaViewData;

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class ActivityBacklogViewData : ViewData
	{
        [DataMember]
        public string PackageName { get; set; }

        [DataMember]
        public EntityId PackageId { get; set; }

        [DataMember]
        public EntityId ActivityId { get; set; }
    }
}
