/*
 * Data-contract objects that carry artifact view state across the wire: a self-nesting tree item,
 * lists of artifacts paired with the forms offered for them, edit dialogs for artifacts and their
 * relationships, and history dialogs. Every class derives from ViewData and marks each property
 * with DataMember, so DataContractSerializer sends all of them. Every class uses the same contract
 * namespace, and both ends must agree on it for deserialization to match. Warning 1591, missing
 * XML doc comments on public members, is switched off for the file and restored at its end.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas {
	using Ixtevo.RiaFramework.RiaViewData;
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	
	/// <summary>
	/// Tree node for artifacts. Artifacts is typed with this same class, so nodes nest to any depth
	/// and each level has the same shape. Child lists use LazyViewDataCollection, while the flat
	/// lists elsewhere in this file use ViewDataCollection.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ArtifactComponent/ArtifactViewDatas")]
	public class ArtifactTreeViewItemData : Ixtevo.RiaFramework.RiaViewData.ViewData {
		[DataMember]
		public Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas.ArtifactTreeViewItemData> Artifacts { get; set; }
		[DataMember]
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData CurrentElementStateView { get; set; }
		[DataMember]
		public Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<global::Ixtevo.RiaFramework.RiaViewData.ViewData> AdditionalChildren { get; set; }
		[DataMember]
		public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas.StereoTypeAggregationViewData> OwnerStereoTypes { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }
		[DataMember]
		public string StereoTypeName { get; set; }
		[DataMember]
		public string StereoTypeHierarchy { get; set; }
	}
	/// <summary>
	/// One artifact offer: the context element, its stereotype and the context form, together with
	/// the list of forms available for it. AvailableArtifactsViewData below wraps a list of these.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ArtifactComponent/ArtifactViewDatas")]
	public class AvailableArtifactViewData : Ixtevo.RiaFramework.RiaViewData.ViewData {
		[DataMember]
		public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas.ArtifactAvailableFormViewData> AvailableForms { get; set; }
		[DataMember]
		public Ixtevo.RiaFramework.RiaViewData.EntityId ContextFormId { get; set; }
		[DataMember]
		public Ixtevo.RiaFramework.RiaViewData.EntityId ContextElementId { get; set; }
		[DataMember]
		public string ContextElementName { get; set; }
		[DataMember]
		public Ixtevo.RiaFramework.RiaViewData.EntityId ContextElementStereoTypeId { get; set; }
		[DataMember]
		public string ContextElementStereoTypeName { get; set; }
	}
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ArtifactComponent/ArtifactViewDatas")]
	public class AvailableArtifactsViewData : Ixtevo.RiaFramework.RiaViewData.ViewData {
		[DataMember]
		public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas.AvailableArtifactViewData> AvailableArtifacts { get; set; }
	}
	/// <summary>
	/// One form choice in AvailableForms. IsDefault is set per entry, and nothing in these classes
	/// limits a list to a single default.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ArtifactComponent/ArtifactViewDatas")]
	public class ArtifactAvailableFormViewData : Ixtevo.RiaFramework.RiaViewData.ViewData {
		[DataMember]
		public bool IsDefault { get; set; }
		[DataMember]
		public Ixtevo.RiaFramework.RiaViewData.EntityId FormId { get; set; }
		[DataMember]
		public string FormName { get; set; }
		/// <summary>
		/// Holds two separate stereotype pairs, the form's context stereotype and a context
		/// stereotype. Both are sent as given and neither is derived from the other.
		/// </summary>
		[DataMember]
		public Ixtevo.RiaFramework.RiaViewData.EntityId FormContextStereoTypeId { get; set; }
		[DataMember]
		public string FormContextStereoTypeName { get; set; }
		[DataMember]
		public Ixtevo.RiaFramework.RiaViewData.EntityId ContextStereoTypeId { get; set; }
		[DataMember]
		public string ContextStereoTypeName { get; set; }
		[DataMember]
		public string StereoTypeHierarchy { get; set; }
	}
	/// <summary>
	/// Has the same Identifier, Name, Element and ElementVariation members as ArtifactDialogData,
	/// plus id and name pairs for the source and target ends of the relationship.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ArtifactComponent/ArtifactViewDatas")]
	public class ArtifactRelationshipDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData {
		[DataMember]
		public string Identifier { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public Ixtevo.RiaFramework.RiaViewData.EntityId SourceId { get; set; }
		[DataMember]
		public string SourceName { get; set; }
		[DataMember]
		public Ixtevo.RiaFramework.RiaViewData.EntityId TargetId { get; set; }
		[DataMember]
		public string TargetName { get; set; }
		[DataMember]
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData Element { get; set; }
		[DataMember]
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementVariationViewData ElementVariation { get; set; }
	}
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ArtifactComponent/ArtifactViewDatas")]
	public class ArtifactDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData {
		[DataMember]
		public string Identifier { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData Element { get; set; }
		[DataMember]
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementVariationViewData ElementVariation { get; set; }
	}
	/// <summary>
	/// Minimal form reference made only of two ids, the form and the context stereotype, with no
	/// display names.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ArtifactComponent/ArtifactViewDatas")]
	public class ArtifactFormInfoViewData : Ixtevo.RiaFramework.RiaViewData.ViewData {
		[DataMember]
		public Ixtevo.RiaFramework.RiaViewData.EntityId FormId { get; set; }
		[DataMember]
		public Ixtevo.RiaFramework.RiaViewData.EntityId ContextStereoTypeId { get; set; }
	}
	/// <summary>
	/// Wraps the core ElementHistoryEntryViewData without adding fields. The relationship variant
	/// below wraps the same type, so artifact and relationship histories stay separate contract
	/// types while sharing one entry shape.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ArtifactComponent/ArtifactViewDatas")]
	public class ArtifactHistoryEntryViewData : Ixtevo.RiaFramework.RiaViewData.ViewData {
		[DataMember]
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
	}
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ArtifactComponent/ArtifactViewDatas")]
	public class ArtifactHistoryDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData {
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas.ArtifactHistoryEntryViewData> HistoryEntries { get; set; }
	}
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ArtifactComponent/ArtifactViewDatas")]
	public class ArtifactRelationshipHistoryEntryViewData : Ixtevo.RiaFramework.RiaViewData.ViewData {
		[DataMember]
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
	}
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ArtifactComponent/ArtifactViewDatas")]
	public class ArtifactRelationshipHistoryDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData {
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas.ArtifactRelationshipHistoryEntryViewData> HistoryEntries { get; set; }
	}
	/// <summary>
	/// One owner stereotype as id, name and hierarchy string; it is the element type of
	/// OwnerStereoTypes in the tree item.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ArtifactComponent/ArtifactViewDatas")]
	public class StereoTypeAggregationViewData : Ixtevo.RiaFramework.RiaViewData.ViewData {
		[DataMember]
		public Ixtevo.RiaFramework.RiaViewData.EntityId OwnerStereoTypeId { get; set; }
		[DataMember]
		public string OwnerStereoTypeName { get; set; }
		[DataMember]
		public string OwnerStereoTypeHierarchy { get; set; }
	}
}

#pragma warning restore 1591
