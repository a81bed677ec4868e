/*
 * Defines the workspace component's serializable data carriers, plus two enums for pane kinds and
 * splitter orientation. Every class derives from the framework ViewData base, and every property
 * carries DataMember, so a data-contract serializer writes and reads them under one shared XML
 * namespace. The classes hold no logic. They carry names, ids, icons, localization strings and
 * context-menu placement values, and some nest others through ViewDataCollection or
 * LazyViewDataCollection properties. No attribute sets an explicit Name or Order, so the class and
 * property names themselves form the serialized contract. Renaming one changes what both sides
 * must exchange.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas
{
	/// <summary>
	/// Carries the placement of a form's edit command and create command as two parallel member
	/// sets: top-level flag, group name, weight, localizations and icon. Nothing in the class ties
	/// the two sets together, so each must be filled separately. Like every class here, it lets the
	/// shared namespace string and the class name identify the contract. Changing either breaks
	/// exchange with peers still using the old names.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class CachedFormCommandsViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// A plain bool, so an instance whose sender never set it reports false.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public bool IsDefault {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public bool EditCommandIsTopLevelCommandInContextMenu {get;set;}
		/// <summary>
		/// The group name and the weight below are kept as raw values. Any grouping or ordering by
		/// them happens wherever menus are built, not here.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public string EditCommandContextMenuGroupName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public long EditCommandContextMenuWeight {get;set;}
		/// <summary>
		/// Localizations travel as one opaque string that is never parsed here. Its format is fixed
		/// by whoever fills and reads it.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public string EditCommandLocalizations {get;set;}
		/// <summary>
		/// The icon is a raw byte array, and XML data-contract serialization writes it as base64.
		/// An unset icon stays null, so readers must allow for a form command with no icon.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public byte[] EditCommandIcon {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string FormName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public bool CreateCommandIsTopLevelCommandInContextMenu {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string CreateCommandContextMenuGroupName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public long CreateCommandContextMenuWeight {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string CreateCommandLocalizations {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public byte[] CreateCommandIcon {get;set;}
		/// <summary>
		/// The stereotype name and id travel side by side. Nothing here checks that they refer to
		/// the same stereotype.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public string ContextStereoTypeName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId ContextStereoTypeId {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string EntityOrWrapperType {get;set;}
		/// <summary>
		/// Holds CachedCreateWithFormParentStereotypeData children and is marked as a child view
		/// collection. There is no initializer, and the data-contract serializer does not run
		/// constructors, so this stays null unless it is assigned or present in the payload.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		[global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollection]
		public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.CachedCreateWithFormParentStereotypeData> CreateWithFormParentStereotypes {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.FormUsageKind UsageKind {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string ContextQueryInstanceName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId ContextQueryInstanceId {get;set;}
		/// <summary>
		/// Like UsageKind above, this enum comes from the entity component's enum namespace. Its
		/// allowed values are defined there, not in this class.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.FormExecutionKind FormExecutionKind {get;set;}
	}

	/// <summary>
	/// Describes a link entry in a view group, ordered by Position and tied to an element position
	/// id. The ViewDataExtension attribute names its target type only as a string, together with
	/// "GroupItems". The compiler therefore cannot notice if that target type is renamed. The
	/// separator item class further down carries the same attribute arguments.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	[global::Ixtevo.RiaFramework.RiaViewData.ViewDataExtension("Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas.PatternViewGroupViewData", "GroupItems")]
	public class ViewGroupLinkItemViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// Position is a signed 64-bit value with no range check here. Ordering by it, and handling
		/// ties, is left to the consumer.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public long Position {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId ElementPositionId {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public byte[] Icon {get;set;}
		/// <summary>
		/// Link is a plain string. It is neither validated nor parsed in this class.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public string Link {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string Name {get;set;}
		/// <summary>
		/// StereoTypeHierarchy is kept as one string beside StereoTypeName and StereoTypeId, and
		/// nothing keeps the three consistent.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public string StereoTypeHierarchy {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string StereoTypeName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId {get;set;}
	}

	/// <summary>
	/// A named text snippet with content and a position. Its members match
	/// CachedStereoTypeTextSnippetViewData, but the contract name defaults to the class name, so
	/// the two are distinct types on the wire and cannot stand in for each other.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class StereoTypeTextSnippetViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[global::System.Runtime.Serialization.DataMember]
		public string Name {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string Content {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public long Position {get;set;}
	}

	/// <summary>
	/// Same three members as StereoTypeTextSnippetViewData. Copying between the two types means
	/// assigning each property by hand.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class CachedStereoTypeTextSnippetViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[global::System.Runtime.Serialization.DataMember]
		public string Name {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string Content {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public long Position {get;set;}
	}

	/// <summary>
	/// Carries the data for a snippet selection dialog: a context stereotype id, a context entity
	/// id and the snippets to offer.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class SelectTextSnippetDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId ContextStereoTypeId {get;set;}
		/// <summary>
		/// Snippet entries are TextSnippetViewData. The collection is null until set, so an empty
		/// dialog can arrive as either null or an empty collection.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		[global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollection]
		public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.TextSnippetViewData> TextSnippets {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId ContextEntityId {get;set;}
	}

	/// <summary>
	/// A text snippet that extends the shared name, content and position shape with a built-in
	/// flag, a key and a separate BuiltInContent string. Content and BuiltInContent are independent
	/// members, and nothing here compares them or falls back from one to the other.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class TextSnippetViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[global::System.Runtime.Serialization.DataMember]
		public string Name {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string Content {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public long Position {get;set;}
		/// <summary>
		/// Defaults to false when not set, so a snippet counts as not built-in unless a sender
		/// marks it.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public bool IsBuiltIn {get;set;}
		/// <summary>
		/// Key is an unchecked string, so nothing here enforces uniqueness or a non-null value.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public string Key {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string BuiltInContent {get;set;}
	}

	/// <summary>
	/// Pairs a command name with a stereotype name and id. It serves as the element type of
	/// FunctionalScopeCacheViewData's hidden-command list.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class CachedFunctionalScopeCommandConfigurationViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[global::System.Runtime.Serialization.DataMember]
		public string CommandName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string StereoTypeName {get;set;}
	}

	/// <summary>
	/// Wraps a single child collection of hidden command configurations. Each entry pairs one
	/// command name with one stereotype, so several entries can share a command or a stereotype.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class FunctionalScopeCacheViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[global::System.Runtime.Serialization.DataMember]
		[global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollection]
		public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.CachedFunctionalScopeCommandConfigurationViewData> CachedHiddenCommandConfigurations {get;set;}
	}

	/// <summary>
	/// Bundles a collection of cached stereotype views with the context element id and the context
	/// project and organization names and short names. The four context strings are independent, so
	/// any of them may be null even when the others are set.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class CachedStereoTypesViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// The element type CachedStereoTypeViewData is referenced here by full name. Like the
		/// other collections, this one stays null unless assigned or deserialized.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		[global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollection]
		public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.CachedStereoTypeViewData> StereoTypes {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId ContextElementId {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string ContextProjectName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string ContextProjectShortName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string ContextOrganizationShortName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string ContextOrganizationName {get;set;}
	}

	/// <summary>
	/// Describes a search query: its name, the query's type and stereotype as strings, the query
	/// type id, and the owning stereotype's id and hierarchy string.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class SearchQueryViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[global::System.Runtime.Serialization.DataMember]
		public string Name {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string StereoTypeHierarchy {get;set;}
		/// <summary>
		/// QueryObjectifType and QueryStereoType are strings, while QueryTypeId and StereoTypeId
		/// are ids. Nothing here derives either form from the other.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public string QueryObjectifType {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string QueryStereoType {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId QueryTypeId {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId {get;set;}
	}

	/// <summary>
	/// A separator entry for the same view-group target as ViewGroupLinkItemViewData. It repeats
	/// the same attribute arguments and drops the icon and link. Both classes carry Position and
	/// ElementPositionId, so ordering between links and separators relies on those values alone.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	[global::Ixtevo.RiaFramework.RiaViewData.ViewDataExtension("Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas.PatternViewGroupViewData", "GroupItems")]
	public class ViewGroupSeparatorItemViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[global::System.Runtime.Serialization.DataMember]
		public long Position {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId ElementPositionId {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string Name {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string StereoTypeName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string StereoTypeHierarchy {get;set;}
	}

	/// <summary>
	/// Dialog data describing one property type by name, a PropertyTypeType value and a free-text
	/// description.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class StereotypeDetailViewPropertyTypeDescriptionDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[global::System.Runtime.Serialization.DataMember]
		public string Name {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PropertyTypeType Type {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string Description {get;set;}
	}

	/// <summary>
	/// A project node in the context-element selection tree. Packages, Activities and
	/// RestApiConfigurations are lazy collections of the base ViewData type, so their static type
	/// does not say which subclasses they hold.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class SelectViewGroupCommandItemContextElementProjectViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[global::System.Runtime.Serialization.DataMember]
		public string Name {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string ShortName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string StereoTypeName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string StereoTypeHierarchy {get;set;}
		/// <summary>
		/// Marked as a lazy child-view extension collection. Without an initializer, it is null on
		/// a fresh instance.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		[global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataChildViewExtensionCollection]
		public global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<global::Ixtevo.RiaFramework.RiaViewData.ViewData> Packages {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		[global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataChildViewExtensionCollection]
		public global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<global::Ixtevo.RiaFramework.RiaViewData.ViewData> Activities {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		[global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataChildViewExtensionCollection]
		public global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<global::Ixtevo.RiaFramework.RiaViewData.ViewData> RestApiConfigurations {get;set;}
	}

	/// <summary>
	/// An organization node in the context-element selection tree. ChildOrganizations holds more
	/// nodes of this same class, so the tree can be nested to any depth. Projects is an ordinary
	/// collection, whereas ChildOrganizations and Packages are lazy ones.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class SelectViewGroupCommandItemContextElementOrgViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[global::System.Runtime.Serialization.DataMember]
		public string Name {get;set;}
		/// <summary>
		/// OrganizationKind is an entity-component enum. As a value type, it falls back to its zero
		/// value when the sender leaves it out.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.OrganizationKind OrganizationKind {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string ShortName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string StereoTypeName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId {get;set;}
		/// <summary>
		/// Self-referencing lazy collection. A node is a leaf when this is null or empty, and code
		/// walking the tree must handle both cases.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		[global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataChildViewCollection]
		public global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.SelectViewGroupCommandItemContextElementOrgViewData> ChildOrganizations {get;set;}
		/// <summary>
		/// Projects is typed as a plain ViewDataCollection, unlike the lazy collections beside it.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		[global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollection]
		public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.SelectViewGroupCommandItemContextElementProjectViewData> Projects {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string StereoTypeHierarchy {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		[global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataChildViewExtensionCollection]
		public global::Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<global::Ixtevo.RiaFramework.RiaViewData.ViewData> Packages {get;set;}
	}

	/// <summary>
	/// Root data for the context-element selection dialog. It holds its own name, short name and
	/// stereotype fields, plus one organization node as the top of the tree. PreloadedEntityId is
	/// an id carried alongside that tree. Nothing in this class checks it against the tree's
	/// contents.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class SelectViewGroupCommandItemContextElementDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[global::System.Runtime.Serialization.DataMember]
		public string ShortName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string Name {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string StereoTypeName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId {get;set;}
		/// <summary>
		/// A single child view, not a collection. When it is null, the dialog data carries no tree
		/// at all.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		[global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildView]
		public global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.SelectViewGroupCommandItemContextElementOrgViewData SelectViewGroupCommandItemContextElementOrgView {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId PreloadedEntityId {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string StereoTypeHierarchy {get;set;}
	}

	/// <summary>
	/// Per-stereotype settings carrying only an optional custom color.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class CachedStereotypeSettingsViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// Nullable, so "no custom color" (null) stays distinct from a color value of 0. The
		/// encoding of the number is not defined here.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public long? CustomColor {get;set;}
	}

	/// <summary>
	/// Links a stereotype to a hierarchical query by name and id, together with the command's menu
	/// group, weight, localizations and icon.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class HierarchicalQueryForStereotypeViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[global::System.Runtime.Serialization.DataMember]
		public string Name {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId HierarchicalQueryId {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string CommandContextMenuGroupName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public long CommandContextMenuWeight {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string CommandLocalizations {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public byte[] CommandIcon {get;set;}
	}

	/// <summary>
	/// Links a stereotype to a document template, along with command placement, an export
	/// file-extension kind and a target directory product name and id.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class DocumentTemplateForStereotypeViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[global::System.Runtime.Serialization.DataMember]
		public string DocumentTemplateName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId DocumentTemplateId {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string CommandContextMenuGroupName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public long CommandContextMenuWeight {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string CommandLocalizations {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public byte[] CommandIcon {get;set;}
		/// <summary>
		/// ExportFormatExtension is a FileExtensionKind value. When it is unset, it takes that
		/// enum's zero value rather than null.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.FileExtensionKind ExportFormatExtension {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string StereoTypeName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string TargetDirectoryProductName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId TargetDirectoryProductId {get;set;}
	}

	/// <summary>
	/// Cached form of a hierarchical-query command. It adds the context stereotype, an optional
	/// command context id and the entity or wrapper type name to the per-stereotype shape above.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class CachedHierarchicalQueryCommandViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[global::System.Runtime.Serialization.DataMember]
		public string CommandContextMenuGroupName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public long CommandContextMenuWeight {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string CommandLocalizations {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public byte[] CommandIcon {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string HierarchicalQueryName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId HierarchicalQueryId {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string ContextStereoTypeName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId ContextStereoTypeId {get;set;}
		/// <summary>
		/// Nullable, so a missing command context (null) is distinct from a context id of 0.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public long? CommandContextId {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string EntityOrWrapperType {get;set;}
	}

	/// <summary>
	/// Cached form of a document-template command, combining the template, stereotype and
	/// target-directory fields with an optional command context id and the entity or wrapper type
	/// name.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class CachedDocumentTemplateCommandViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[global::System.Runtime.Serialization.DataMember]
		public string CommandContextMenuGroupName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public long CommandContextMenuWeight {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string CommandLocalizations {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public byte[] CommandIcon {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.FileExtensionKind ExportFormatExtension {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string DocumentTemplateName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string StereoTypeName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId DocumentTemplateId {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId {get;set;}
		/// <summary>
		/// Like its counterpart in CachedHierarchicalQueryCommandViewData, null here means no
		/// command context id was supplied.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public long? CommandContextId {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string EntityOrWrapperType {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string TargetDirectoryProductName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId TargetDirectoryProductId {get;set;}
	}

	/// <summary>
	/// Placement data for a pattern's apply command: top-level flag, group name, weight,
	/// localizations and icon, plus the pattern name.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class CachedPatternCommandData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[global::System.Runtime.Serialization.DataMember]
		public bool ApplyCommandIsTopLevelCommandInContextMenu {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string ApplyCommandContextMenuGroupName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public long ApplyCommandContextMenuWeight {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string ApplyCommandLocalizations {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public byte[] ApplyCommandIcon {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string Name {get;set;}
	}

	/// <summary>
	/// Menu command data for a configurable AI assistant. It uses unprefixed names such as Weight
	/// and Icon where the other command classes prefix them. Code that handles these classes
	/// together cannot rely on shared property names.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class CachedAiAssistantCommandViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[global::System.Runtime.Serialization.DataMember]
		public string Name {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public bool IsTopLevelCommandInContextMenu {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string ContextMenuGroupName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public byte[] Icon {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string Localizations {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public long Weight {get;set;}
		/// <summary>
		/// A type's full name carried as a string. It is not resolved to a Type here, so a wrong
		/// name only surfaces wherever it is looked up.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public string ConfigurableAiAssistantContextEntityOrWrapperTypeFullName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string ConfigurableAiAssistantName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public string StereoTypeName {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId ConfigurableAiAssistantId {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId {get;set;}
	}

	/// <summary>
	/// Query data for finding a stereotype's default form, with QueryFormForCreate choosing between
	/// the create and non-create case.
	/// </summary>
	[global::System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class DefaultFormQueryViewData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		[global::System.Runtime.Serialization.DataMember]
		public string StereoTypeName {get;set;}
		/// <summary>
		/// False by default, so an unset value selects the non-create case.
		/// </summary>
		[global::System.Runtime.Serialization.DataMember]
		public bool QueryFormForCreate {get;set;}
		[global::System.Runtime.Serialization.DataMember]
		public global::Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId {get;set;}
	}

}
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.Constants
{
	/// <summary>
	/// Pane kinds with explicit, contiguous values from 0 to 12. Fixing the numbers keeps each
	/// stored or transmitted integer bound to the same member even if members are reordered. The
	/// default value of this enum is Navigation. Casting an integer outside the range, such as 13,
	/// raises no error but matches no named member.
	/// </summary>
	public enum WorkspacePaneKind
	{
		Navigation = 0,
		Content = 1,
		ContentContainer = 2,
		Browser = 3,
		Output = 4,
		CenterPane = 5,
		EditPane = 6,
		XmlPane = 7,
		SalesmenCenterDetailPane = 8,
		StatisticsPane = 9,
		OutlookBar = 10,
		WorkspacePaneDesigner = 11,
		Splitter = 12,
	}

	/// <summary>
	/// Splitter orientation with explicit values. The default value, Horizontal, is what an unset
	/// field of this type yields.
	/// </summary>
	public enum WorkspacePaneSplitterOrientation
	{
		Horizontal = 0,
		Vertical = 1,
	}

}
