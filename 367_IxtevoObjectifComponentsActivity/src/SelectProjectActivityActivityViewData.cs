/*
 * One node in a tree of selectable project activities, with position, name and stereotype data,
 * whose children are nodes of the same type.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class SelectProjectActivityActivityViewData : ViewData
    {
        [DataMember]
        public long Position { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string StereoTypeName { get; set; }

		[DataMember]
		public EntityId StereoTypeId { get; set; }

		[DataMember]
		public string StereoTypeHierarchy { get; set; }

		/// <summary>
		/// Typed as a lazy collection, while the dialog's RootActivities is an eager
		/// ViewDataCollection, so the tree mixes both collection kinds across levels.
		/// </summary>
		[DataMember]
		[LazyViewDataChildViewCollection]
		public LazyViewDataCollection<SelectProjectActivityActivityViewData> ChildActivities { get; set; }
	}
}
