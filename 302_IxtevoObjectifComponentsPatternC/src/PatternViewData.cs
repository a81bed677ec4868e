using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas {
/// <summary>
/// viewdata for pattern iac
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/PatternComponent/PatternViewDatas")]
[ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
[ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData", "AdditionalChildren")]
public class PatternViewData : ViewData {

	#region properties

		/// <summary>
		/// name of pattern
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// Name of the stereotype of this pattern
		/// </summary>
		[DataMember]
		public string StereoTypeName { get; set; }

		/// <summary>
		/// Id of the stereotype of this pattern
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }

		/// <summary>
		/// Not really children vds, however these ends up in the browser tree
		/// </summary>
		[DataMember]
		[LazyViewDataChildViewExtensionCollection]
		public LazyViewDataCollection<ViewData> AdditionalChildren { get; set; }

		/// <summary>
		/// Hierarchy of type names from the pattern stereotype up to the root
		/// </summary>
		[DataMember]
		public string StereoTypeHierarchy { get; set; }

		/// <summary>
		/// Pattern compositions in this pattern
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<PatternCompositionViewData> ChildPatternCompositions { get; set; }

	#endregion
}

/// <summary>
/// dialog data for creating a pattern (iio)
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/PatternComponent/PatternViewDatas")]
public class PatternDialogData : ViewData {

	#region properties

		/// <summary>
		/// Rationale of pattern
		/// </summary>
		[DataMember]
		public string Rationale { get; set; }

		/// <summary>
		/// StereoType Name of context element
		/// </summary>
		[DataMember]
		public string ContextStereoTypeName { get; set; }

		/// <summary>
		/// Name of new pattern entity
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// StereoType ID of context element for new pattern
		/// </summary>
		[DataMember]
		public EntityId ContextStereoTypeId { get; set; }

		/// <summary>
		/// Element and properties to create screen tabs for
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData Element { get; set; }

		/// <summary>
		/// Element and properties to create screen tabs for
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementVariationViewData ElementVariation { get; set; }

		/// <summary>
		/// Settings for screen tab position
		/// </summary>
		[DataMember]
		public string TabPositionSettings { get; set; }

		/// <summary>
		/// PatternKind of new pattern element
		/// </summary>
		[DataMember]
		public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PatternKind PatternKind { get; set; }

		/// <summary>
		/// Placeholders of new pattern element
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<PatternDialogPlaceholderViewData> Placeholders { get; set; }

		/// <summary>
		/// Name of element to edit
		/// </summary>
		[DataMember]
		public string ElementToEditAfterApplyPatternName { get; set; }

		/// <summary>
		/// Id of element to edit
		/// </summary>
		[DataMember]
		public EntityId ElementToEditAfterApplyPatternId { get; set; }

		/// <summary>
		/// Context StereoType name of form to edit
		/// </summary>
		[DataMember]
		public string FormToEditAfterApplyPatternContextStereoTypeName { get; set; }

		/// <summary>
		/// Hierarchical type to edit
		/// </summary>
		[DataMember]
		public string ElementToEditAfterApplyPatternStereotypeHierarchy { get; set; }

		/// <summary>
		/// Hierarchical id of the owner
		/// </summary>
		[DataMember]
		public string HierarchicalOwnerId { get; set; }

		/// <summary>
		/// Name of form to edit
		/// </summary>
		[DataMember]
		public string FormToEditAfterApplyPatternName { get; set; }

		/// <summary>
		/// Id of form to edit
		/// </summary>
		[DataMember]
		public EntityId FormToEditAfterApplyPatternId { get; set; }

		/// <summary>
		/// Context StereoType ID of form to edit
		/// </summary>
		[DataMember]
		public EntityId FormToEditAfterApplyPatternContextStereoTypeId { get; set; }

		/// <summary>
		/// Collected pattern elements configurations
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<PatternElementConfigurationViewData> PatternElementConfigurations { get; set; }

		/// <summary>
		/// Collected pattern entities containing placeholders
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<PatternDialogEntityPlaceholderViewData> EntitiesWithPlaceholders { get; set; }

		/// <summary>
		/// Dialog settings carried with the pattern dialog as a child view, so they are serialized
		/// together with the other child views of this dialog data.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.DialogSettingsViewData DialogSettings { get; set; }

		/// <summary>
		/// Id of the context element's Project or Organizational Unit
		/// </summary>
		[DataMember]
		public EntityId ContextProjectOrOrganizationId { get; set; }

		/// <summary>
		/// Indicates whether the applied pattern command should be displayed on the top level 
		/// of cascading menus for contextmenu purposes or not
		/// </summary>
		[DataMember]
		public bool ApplyCommandIsTopLevelCommandInContextMenu { get; set; }

		/// <summary>
		/// Group name of applied pattern command for context menu purposes
		/// </summary>
		[DataMember]
		public string ApplyCommandContextMenuGroupName { get; set; }

		/// <summary>
		/// Weight of applied pattern command for context menu purposes
		/// </summary>
		[DataMember]
		public long ApplyCommandContextMenuWeight { get; set; }

		/// <summary>
		/// Localizations of applied pattern command
		/// </summary>
		[DataMember]
		public string ApplyCommandLocalizations { get; set; }

		/// <summary>
		/// Icon of applied pattern command
		/// </summary>
		[DataMember]
		public byte[] ApplyCommandIcon { get; set; }

		/// <summary>
		/// Id of pattern context element
		/// </summary>
		[DataMember]
		public EntityId PatternContextElementEntityId { get; set; }

		/// <summary>
		/// Pattern shall be applied without opening the pattern dialog
		/// </summary>
		[DataMember]
		public bool ApplyPatternWithoutDialog { get; set; }

		/// <summary>
		/// Indicates whether the dialog contains a placeholder element or not
		/// </summary>
		[DataMember]
		public bool HasPatternPlaceholderElements { get; set; }

		/// <summary>
		/// FormExecutionKind to edit after apply pattern
		/// </summary>
		[DataMember]
		public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.FormExecutionKind FormToEditAfterApplyPatternFormExecutionKind { get; set; }

	#endregion
}

/// <summary>
/// the dialog data for selecting an pattern.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/PatternComponent/PatternViewDatas")]
public class SelectPatternDialogData : ViewData {

	#region properties

		/// <summary>
		/// Pattern packages
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<PackageViewData> Packages { get; set; }

		/// <summary>
		/// Viewdata for the contextTypeName of the contextelement.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<PatternVariationViewData> ContextElementVariations { get; set; }
	#endregion
}

/// <summary>
/// viewdata iao for object 'package'
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/PatternComponent/PatternViewDatas")]
public class PackageViewData : ViewData {

	#region properties

		/// <summary>
		/// TechName of the package.
		/// </summary>
		[DataMember]
		public string TechnicalName { get; set; }

		/// <summary>
		/// Name of the iac.
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// StereoType name of the package.
		/// </summary>
		[DataMember]
		public string StereoTypeName { get; set; }

		/// <summary>
		/// StereoType id of the package.
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }

		/// <summary>
		/// All subPackages.
		/// </summary>
		[DataMember]
		[LazyViewDataChildViewCollection]
		public LazyViewDataCollection<PackageViewData> Packages { get; set; }

		/// <summary>
		/// All patterns of this package.
		/// </summary>
		[DataMember]
		[LazyViewDataChildViewCollection]
		public LazyViewDataCollection<BrowserPatternViewData> Patterns { get; set; }

		/// <summary>
		/// Hierarchy of Stereotypes
		/// </summary>
		[DataMember]
		public string StereoTypeHierarchy { get; set; }
	#endregion
}

/// <summary>
/// viewdata iao for object 'pattern'
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/PatternComponent/PatternViewDatas")]
public class BrowserPatternViewData : ViewData {

	#region properties

		/// <summary>
		/// Rationale of the pattern
		/// </summary>
		[DataMember]
		public string Rationale { get; set; }

		/// <summary>
		/// StereoType Name of the context element.
		/// </summary>
		[DataMember]
		public string ContextStereoTypeName { get; set; }

		/// <summary>
		/// Name of the iac.
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// StereoType name of the package.
		/// </summary>
		[DataMember]
		public string StereoTypeName { get; set; }

		/// <summary>
		/// StereoType Id of the context element.
		/// </summary>
		[DataMember]
		public EntityId ContextStereoTypeId { get; set; }

		/// <summary>
		/// StereoType id of the package.
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }

		/// <summary>
		/// Hierarchy of type names from the pattern stereotype up to the root
		/// </summary>
		[DataMember]
		public string StereoTypeHierarchy { get; set; }

		/// <summary>
		/// Indicating whether the pattern configuration is valid or not
		/// </summary>
		[DataMember]
		public bool IsConfigurationValid { get; set; }

		/// <summary>
		/// Variations of catalogpattern
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<PatternVariationViewData> AssetVariations { get; set; }

		/// <summary>
		/// PatternKind of the pattern
		/// </summary>
		/// <remarks>In current use case, only patterns of Kind Catalog will be shown,
		/// as patterns for selection</remarks>
		[DataMember]
		public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PatternKind PatternKind { get; set; }

		/// <summary>
		/// Hierarchy of context element stereotype
		/// </summary>
		[DataMember]
		public string ContextStereoTypeHierarchy { get; set; }

		/// <summary>
		/// Hierarchy of pattern context element stereotype
		/// </summary>
		[DataMember]
		public string PatternContextStereoTypeHierarchy { get; set; }
	#endregion
}

/// <summary>
/// The Viewdata for pattern element settings
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/PatternComponent/PatternViewDatas")]
public class PatternSettingDialogData : ViewData {

	#region properties

		/// <summary>
		/// Containing all the pattern elements in this pattern
		/// ignoreability
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<PatternElementViewData> PatternElements { get; set; }

		/// <summary>
		/// Containing sub pattern in this pattern
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SubPatternCompositionViewData> SubPatterns { get; set; }

		/// <summary>
		/// Indicating whether this is for creating pattern or not
		/// </summary>
		[DataMember]
		public bool IsCreatePattern { get; set; }

		/// <summary>
		/// Indicating whether this is for extending pattern or not
		/// </summary>
		[DataMember]
		public bool IsExtendPattern { get; set; }

		/// <summary>
		/// Indicating whether the command is ApplyCreateFromPattern or not
		/// </summary>
		[DataMember]
		public bool ApplyCreateFromPattern { get; set; }

		/// <summary>
		/// Indicating whether the command is ApplyExtendByPattern or not
		/// </summary>
		[DataMember]
		public bool ApplyExtendByPattern { get; set; }

		/// <summary>
		/// Name of the pattern
		/// </summary>
		[DataMember]
		public string PatternName { get; set; }

		/// <summary>
		/// Pattern name placeholders
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<PatternElementNamePlaceholderViewData> NamePlaceholders { get; set; }

		/// <summary>
		/// Name of element to edit
		/// </summary>
		[DataMember]
		public string ElementToEditAfterApplyPatternName { get; set; }

		/// <summary>
		/// Name of form to edit
		/// </summary>
		[DataMember]
		public string FormToEditAfterApplyPatternName { get; set; }

		/// <summary>
		/// Id of element to edit
		/// </summary>
		[DataMember]
		public EntityId ElementToEditAfterApplyPatternId { get; set; }

		/// <summary>
		/// Id of form to edit
		/// </summary>
		[DataMember]
		public EntityId FormToEditAfterApplyPatternId { get; set; }

		/// <summary>
		/// Type of element to edit
		/// </summary>
		[DataMember]
		public string ElementToEditAfterApplyPatternStereotypeHierarchy { get; set; }

		/// <summary>
		/// ContextStereoTypeName of form to edit
		/// </summary>
		[DataMember]
		public string FormToEditAfterApplyPatternContextStereoTypeName { get; set; }
		/// <summary>
		/// Id of the ContextStereoTypeId of form to edit
		/// </summary>
		[DataMember]
		public EntityId FormToEditAfterApplyPatternContextStereoTypeId { get; set; }

		/// <summary>
		/// Rationale of pattern
		/// </summary>
		[DataMember]
		public string Rationale { get; set; }

		/// <summary>
		/// Collection of the pattern element property placeholders
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<PatternPropertyPlaceholderViewData> PropertyPlaceholders { get; set; }

		/// <summary>
		/// The pattern kind
		/// </summary>
		[DataMember]
		public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PatternKind PatternKind { get; set; }

		/// <summary>
		/// Indicates whether the dialog is to be applied directly without displaying the pattern setting screen
		/// </summary>
		[DataMember]
		public bool ApplyWithoutDialog { get; set; }

		/// <summary>
		/// FormExecutionKind to edit after apply pattern
		/// </summary>
		[DataMember]
		public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.FormExecutionKind FormToEditAfterApplyPatternFormExecutionKind { get; set; }
	#endregion
}

/// <summary>
/// Pattern composition of in an pattern model.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/PatternComponent/PatternViewDatas")]
public class PatternCompositionViewData : ViewData {

	#region properties

		/// <summary>
		/// Id of the element which the pattern has a connection to.
		/// </summary>
		[DataMember]
		public EntityId ClientElementId { get; set; }


		/// <summary>
		/// Name of the stereotype of the connected element.
		/// </summary>
		[DataMember]
		public string StereoTypeName { get; set; }

		/// <summary>
		/// Id of the stereotype of the connected element.
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }

		/// <summary>
		/// Hierarchy of type names from the element stereotype up to the root
		/// </summary>
		[DataMember]
		public string StereoTypeHierarchy { get; set; }

		/// <summary>
		/// Id of the element which has the connection to the client. 
		/// </summary>
		[DataMember]
		public EntityId ServerElementId { get; set; }

		/// <summary>
		/// Name of the assetcomposition.
		/// </summary>
		[DataMember]
		public string Name { get; set; }
	#endregion
}

/// <summary>
/// Viewdata for a BaseCatalogPatternElement
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/PatternComponent/PatternViewDatas")]
public class PatternElementViewData : ViewData {

	#region properties

		/// <summary>
		/// The name of the element
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// Name of the stereotype of this element.
		/// </summary>
		[DataMember]
		public string StereoTypeName { get; set; }

		/// <summary>
		/// Id of the stereotype of this element.
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }

		/// <summary>
		/// The extension history entries of this element.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<PatternRecentHistoryViewData> ExtensionHistoryEntries { get; set; }

		/// <summary>
		/// The name of the pattern element after its pattern was applied.
		/// </summary>
		[DataMember]
		public string NewName { get; set; }

		/// <summary>
		/// The id of target that was set
		/// </summary>
		[DataMember]
		public EntityId NewTargetId { get; set; }

		/// <summary>
		/// Hierarchy of type names from the element stereotype up to the root
		/// </summary>
		[DataMember]
		public string StereoTypeHierarchy { get; set; }

		/// <summary>
		/// Whether this is availablepattern context element
		/// </summary>
		[DataMember]
		public bool IsPatternContextElement { get; set; }

		/// <summary>
		/// Hierarchical text only containing Namespaces, Package, OrgUnit, AllActors, System
		/// </summary>
		[DataMember]
		public string AvailableParents { get; set; }

		/// <summary>
		/// Is this pattern element a placeholder
		/// </summary>
		[DataMember]
		public bool IsPlaceholderElement { get; set; }

		/// <summary>
		/// Get / Set viewdata property TypeName.
		/// </summary>
		[DataMember]
		public string TypeName { get; set; }

		/// <summary>
		/// Name of the context element of the pattern
		/// </summary>
		[DataMember]
		public string ContextElementName { get; set; }

		/// <summary>
		/// The Refinement history entries of this element.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<PatternRecentHistoryViewData> RefinementHistoryEntries { get; set; }

		/// <summary>
		/// Artifact element available types
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ArtifactPatternTypeData> ArtifactAvailableTypes { get; set; }

		/// <summary>
		/// Hierarchical StereoTypeId of the element
		/// </summary>
		[DataMember]
		public string HierarchicalStereoTypeId { get; set; }

		/// <summary>
		/// AccessKind required for pattern element target
		/// </summary>
		[DataMember]
		public Ixtevo.RiaFramework.RiaAccessScopes.AccessKind TargetRequiredAccessKind { get; set; }

		/// <summary>
		/// Id of the element's pattern element configuration if it exists
		/// </summary>
		[DataMember]
		public EntityId PatternElementConfigurationId { get; set; }

		/// <summary>
		/// Label of the pattern element
		/// </summary>
		[DataMember]
		public string Label { get; set; }

		/// <summary>
		/// Position attribute of the pattern element
		/// </summary>
		[DataMember]
		public long Position { get; set; }

		/// <summary>
		/// Description of the pattern element
		/// </summary>
		[DataMember]
		public string Description { get; set; }

		/// <summary>
		/// Indicates whether the element has a description
		/// </summary>
		[DataMember]
		public bool HasDescription { get; set; }

		/// <summary>
		/// Indicates whether the element has a label
		/// </summary>
		[DataMember]
		public bool HasLabel { get; set; }

		/// <summary>
		/// HierarchicalId of the restricted element StereoType
		/// </summary>
		[DataMember]
		public string RestrictionStereoTypeHierarchicalId { get; set; }

		/// <summary>
		/// Hierarchy of type names from the restricted stereotype up to the root
		/// </summary>
		[DataMember]
		public string RestrictionStereoTypeHierarchy { get; set; }

		/// <summary>
		/// Entity Type of the restricted element
		/// </summary>
		[DataMember]
		public string RestrictionEntityType { get; set; }


		/// <summary>
		/// Name of the restricted element StereoType
		/// </summary>
		[DataMember]
		public string RestrictionStereoTypeName { get; set; }

		/// <summary>
		/// Id of the restricted element StereoType
		/// </summary>
		[DataMember]
		public EntityId RestrictionStereoTypeId { get; set; }

		/// <summary>
		/// Id of the default target entity
		/// </summary>
		[DataMember]
		public EntityId DefaultTargetEntityId { get; set; }

		/// <summary>
		/// Name of the default target entity
		/// </summary>
		[DataMember]
		public string DefaultTargetEntityName { get; set; }

		/// <summary>
		/// Hierarchy of type names from the default target entity stereotype up to the root
		/// </summary>
		[DataMember]
		public string DefaultTargetEntityStereoTypeHierarchy { get; set; }

		/// <summary>
		/// State whether the Restriction is defined and available
		/// </summary>
		[DataMember]
		public Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.Enums.ConfigurationStatus RestrictionStereoTypeConfigurationStatus { get; set; }

		/// <summary>
		/// State whether the Default Target Entity is defined and available
		/// </summary>
		[DataMember]
		public Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.Enums.ConfigurationStatus DefaultTargetEntityConfigurationStatus { get; set; }

		/// <summary>
		/// Hierarchical id of the default target entity stereotype
		/// </summary>
		[DataMember]
		public string DefaultTargetEntityStereoTypeHierarchicalId { get; set; }

	#endregion
}

/// <summary>
/// Viewdata for the SubPattern pattern model
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/PatternComponent/PatternViewDatas")]
public class SubPatternCompositionViewData : ViewData {

	#region properties
		/// <summary>
		/// Name of the subpattern referencing element.
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// Id of the pattern that is referenced.
		/// </summary>
		[DataMember]
		public EntityId ChildPatternId { get; set; }

		/// <summary>
		/// Subpatterns of this pattern composition.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SubPatternCompositionViewData> SubPatterns { get; set; }

		/// <summary>
		/// Pattern elements in this subpattern.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<PatternElementViewData> PatternElements { get; set; }

		/// <summary>
		/// Hierarchy of type names from the client element stereotype up to the root
		/// </summary>
		[DataMember]
		public string StereoTypeHierarchy { get; set; }

		/// <summary>
		/// Name of the stereotype of the element which the pattern has a connection to.
		/// </summary>
		[DataMember]
		public string ContextStereoTypeName { get; set; }

		/// <summary>
		/// Id of the stereotype of the element which the pattern has a connection to.
		/// </summary>
		[DataMember]
		public EntityId ContextStereoTypeId { get; set; }

	#endregion
}

/// <summary>
/// Viewdata for a the recently entry in the PatternExtension- or
/// PatternRefinementHistory
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/PatternComponent/PatternViewDatas")]
public class PatternRecentHistoryViewData : ViewData {

	#region properties
		/// <summary>
		/// The time when the new element was attached to the extension feature.
		/// </summary>
		[DataMember]
		public System.DateTime SettingTime { get; set; }

		/// <summary>
		/// Name of the element which was recently set through an extension or refinement assignment.
		/// </summary>
		[DataMember]
		public string RecentlySettingElementName { get; set; }

		/// <summary>
		/// Name of the element stereotype of the element which was recently set through an extension
		/// or refinement assignment.
		/// </summary>
		[DataMember]
		public string StereoTypeName { get; set; }

		/// <summary>
		/// Id of the element which was recently set through an extension or refinement assignment.
		/// </summary>
		[DataMember]
		public EntityId RecentlySettingElementId { get; set; }

		/// <summary>
		/// Id of the element stereotype of the element which was recently set through an extension
		/// or refinement assignment.
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }

		/// <summary>
		/// ParentPath of the recently set through setting element
		/// </summary>
		[DataMember]
		public string RecentlySettingElementPath { get; set; }
	#endregion
}

/// <summary>
/// ApplyPatternContextViewData
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/PatternComponent/PatternViewDatas")]
public class ApplyPatternContextViewData : ViewData {
}

/// <summary>
/// dialog data for setting pattern.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/PatternComponent/PatternViewDatas")]
public class PatternHistoryDialogData : ViewData {

	#region properties

		/// <summary>
		/// Name of the form.
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// HistoryEntries
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<PatternHistoryEntryViewData> HistoryEntries { get; set; }
	#endregion
}

/// <summary>
/// Viewdata for pattern history entry
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/PatternComponent/PatternViewDatas")]
public class PatternHistoryEntryViewData : ViewData {

	#region properties

		/// <summary>
		/// History entry
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }

	#endregion
}

/// <summary>
/// Viewdata for pattern element name placeholder
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/PatternComponent/PatternViewDatas")]
public class PatternElementNamePlaceholderViewData : ViewData {

	#region properties

		/// <summary>
		/// Placeholder value of the PatternElementPlaceholder
		/// </summary>
		[DataMember]
		public string PlaceholderValue { get; set; }

		/// <summary>
		/// The really set substitute value (after applying the pattern)
		/// </summary>
		[DataMember]
		public string SubstituteValue { get; set; }

		/// <summary>
		/// Indicates whether this placeholder is used as name or used
		/// in name
		/// </summary>
		[DataMember]
		public bool IsNamePlaceholder { get; set; }

		/// <summary>
		/// The available replacements for this placeholder type
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<PlaceholderReplacementViewData> AvailableReplacements { get; set; }

		/// <summary>
		/// Default value of the name after application of placeholder
		/// replacement. Is NULL in the case of text placeholders
		/// </summary>
		[DataMember]
		public string DefaultValue { get; set; }

		/// <summary>
		/// The placeholder key describing the individual placeholder
		/// </summary>
		[DataMember]
		public string PlaceholderKey { get; set; }

	#endregion
}

/// <summary>
/// viewdata for creating a available pattern service
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/PatternComponent/PatternViewDatas")]
public class AvailablePatternsViewData : ViewData {

	#region properties

		/// <summary>
		/// Available patterns to be shown in context menu / toolbar
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<AvailablePatternViewData> AvailablePatterns { get; set; }

		/// <summary>
		/// Name of the context element the available pattern(s) are provided for
		/// </summary>
		[DataMember]
		public string ContextElementName { get; set; }

		/// <summary>
		/// Id of the context element the available pattern(s) are provided for
		/// </summary>
		[DataMember]
		public EntityId ContextElementId { get; set; }

	#endregion
}

/// <summary>
/// Viewdata for available pattern
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/PatternComponent/PatternViewDatas")]
public class AvailablePatternViewData : ViewData {

	#region properties

		/// <summary>
		/// Name of the available pattern, to be shown in contextmenu,
		/// toolbar
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// Name of the stereotype of the available pattern
		/// </summary>
		[DataMember]
		public string StereoTypeName { get; set; }

		/// <summary>
		/// Id of the stereotype of the available pattern
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }

		/// <summary>
		/// Indicates whether the pattern configuration is valid
		/// </summary>
		[DataMember]
		public bool IsConfigurationValid { get; set; }

		/// <summary>
		/// Access kind required for execution of command
		/// </summary>
		[DataMember]
		public Ixtevo.RiaFramework.RiaAccessScopes.AccessKind ApplyRequiredAccessKind { get; set; }

		/// <summary>
		/// Indicates whether the command, which is assigned to this pattern, 
		/// shall appear as a toplevel command in a context menu
		/// </summary>
		/// <remarks>This flag is used if more than one command is
		/// assigned to a Pattern/Extension with non overlapping set of contraints.
		/// The purpose of this flag is to be able to decide - it the assigned command
		/// shall appear on the top level of a context menu, where it is
		/// possible to declare the group of the command
		/// If this flag is false, the Command is displayed in a known
		/// group o the 'Pattern' menu.</remarks>
		[DataMember]
		public bool ApplyCommandIsTopLevelCommandInContextMenu { get; set; }
	#endregion
}

/// <summary>
/// viewdata for artifact parent root stereotype
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/PatternComponent/PatternViewDatas")]
public class ArtifactParentRootStereoTypeData : ViewData {

	#region properties

		/// <summary>
		/// Uuid of the artifact parent root stereotype
		/// </summary>
		[DataMember]
		public string HierarchicalStereoTypeId { get; set; }

		/// <summary>
		/// Hierarchy of the artifact parent root stereotype
		/// </summary>
		[DataMember]
		public string StereoTypeHierarchy { get; set; }

	#endregion
}
/// <summary>
/// Viewdata for the artifact type of a placeholder element in a pattern
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/PatternComponent/PatternViewDatas")]
public class ArtifactPatternTypeData : ViewData {

	#region properties

		/// <summary>
		/// ArtifactParentRootStereoType of this pattern element
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ArtifactParentRootStereoTypeData> ArtifactParentRootStereoTypes { get; set; }

		/// <summary>
		/// Parent type of element in pattern
		/// </summary>
		[DataMember]
		public string ParentType { get; set; }

	#endregion
}

}
