/*
 * Holds the state of a dialog choosing the owner of a variant: flags for keeping the same owner or
 * using the project as owner, the variant name, the selected element with its stereotype
 * hierarchy, and lazily loaded trees of root activities and system packages.
 * SystemPackagesViewData wraps only the lazily loaded root packages.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
	[DataContract(
		Namespace =
			"http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas"
	)]
	public class SelectVariantOwnerDialogData : ViewData
	{
		/// <summary>
		/// SameOwner and ProjectAsOwner are separate flags, as are the CanHave flags; nothing here
		/// keeps them exclusive, so whoever fills them must keep them consistent.
		/// </summary>
		[DataMember]
		public bool SameOwner { get; set; }

		[DataMember]
		public bool ProjectAsOwner { get; set; }

		[DataMember]
		public bool IsProjectOwner { get; set; }

		[DataMember]
		public bool CanHaveProjectAsOwner { get; set; }

		[DataMember]
		[LazyViewDataChildViewExtensionCollection]
		public LazyViewDataCollection<ViewData> RootActivities { get; set; }

		[DataMember]
		public string VariantName { get; set; }

		[DataMember]
		[ViewDataChildView]
		public SystemPackagesViewData SystemPackagesView { get; set; }

		[DataMember]
		public EntityId SelectedElementId { get; set; }

		/// <summary>
		/// A plain list of strings, not marked as a child view collection like the other list
		/// members.
		/// </summary>
		[DataMember]
		public List<string> AcceptedStereoTypeHierarchies { get; set; }

		[DataMember]
		public string SelectedElementStereoTypeHierarchy { get; set; }

		[DataMember]
		public bool CanHaveSameOwner { get; set; }
	}

	[DataContract(
		Namespace =
			"http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas"
	)]
	public class SystemPackagesViewData : ViewData
	{
		[DataMember]
		[LazyViewDataChildViewExtensionCollection]
		public LazyViewDataCollection<ViewData> RootPackages { get; set; }
	}
}
