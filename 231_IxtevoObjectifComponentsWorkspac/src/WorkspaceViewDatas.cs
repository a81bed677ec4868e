/*
 * Declares the serializable view-data contracts that the workspace component exchanges. These
 * cover settings at organization, project and profile level, the nested pane layout of a
 * workspace, view groups and their typed items, search state, and cached stereotype, extension and
 * command descriptions. Every class derives from ViewData, carries a data contract in one shared
 * namespace, and declares only auto-properties marked as optional data members, so there is no
 * logic, shared state or call order here. Two trees recur: a view group nests further groups
 * beside five item collections, and a workspace pane nests further panes.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.Constants;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas {
	/// <summary>
	/// Root of a recursive group tree. With DataContractSerializer, members without an explicit
	/// Order follow the base type's members in alphabetical order, so moving declarations in this
	/// file does not change the wire layout, but renaming a property or changing the namespace
	/// string changes the contract that the other side must match. Because every member is optional
	/// and constructors are not run on deserialization, an absent member keeps its type's default:
	/// null for strings and collections, 0 for Position, Guid.Empty for Uuid.
	/// </summary>
	[DataContract(Namespace = "http://vendor.example/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class ViewGroupViewData : ViewData {
		[DataMember(IsRequired = false)]
		public string Name { get; set; }
		[DataMember(IsRequired = false)]
		public long Position { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId ElementPositionId { get; set; }
		/// <summary>
		/// A group's contents are split by kind across five separate collections (reference,
		/// command, pattern, link, separator), so code that walks everything in a group has to
		/// visit each collection; nothing in this class fills them or keeps them consistent.
		/// </summary>
		[DataMember(IsRequired = false), ViewDataChildViewCollection]
		public ViewDataCollection<ViewGroupReferenceItemViewData> ChildViewGroupReferenceItems { get; set; }
		[DataMember(IsRequired = false)]
		public global::System.Guid Uuid { get; set; }
		[DataMember(IsRequired = false), ViewDataChildViewCollection]
		public ViewDataCollection<ViewGroupCommandItemViewData> ChildViewGroupCommandItems { get; set; }
		[DataMember(IsRequired = false), ViewDataChildViewCollection]
		public ViewDataCollection<ViewGroupPatternItemViewData> ChildViewGroupPatternItems { get; set; }
		[DataMember(IsRequired = false), ViewDataChildViewCollection]
		public ViewDataCollection<ViewGroupLinkItemViewData> ChildViewGroupLinkItems { get; set; }
		[DataMember(IsRequired = false), ViewDataChildViewCollection]
		public ViewDataCollection<ViewGroupSeparatorItemViewData> ChildViewGroupSeparatorItems { get; set; }
		/// <summary>
		/// Unlike the item collections, which use ViewDataCollection with the plain
		/// child-collection attribute, nested groups use the lazy collection type and the lazy
		/// attribute; the element type is this class itself, so groups can nest to any depth.
		/// </summary>
		[DataMember(IsRequired = false), LazyViewDataChildViewCollection]
		public LazyViewDataCollection<ViewGroupViewData> ChildViewGroups { get; set; }
	}
}

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas {
	/// <summary>
	/// Organization-level settings: a default layout and its previous value, one
	/// ProfileSettingsViewData per profile with its own Layout and PreviousLayout, and
	/// LastProfileId. Nothing here ties LastProfileId to an entry of ProfileSettings, so a lookup
	/// by that id may find no match.
	/// </summary>
	[DataContract(Namespace = "http://vendor.example/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class OrganizationSettingsViewData : ViewData {
		[DataMember(IsRequired = false)]
		public EntityId OrganizationId { get; set; }
		[DataMember(IsRequired = false)]
		public string DefaultLayout { get; set; }
		[DataMember(IsRequired = false), ViewDataChildViewCollection]
		public ViewDataCollection<ProfileSettingsViewData> ProfileSettings { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId LastProfileId { get; set; }
		[DataMember(IsRequired = false)]
		public bool IsNavigationPinned { get; set; }
		[DataMember(IsRequired = false)]
		public string DefaultPreviousLayout { get; set; }
		/// <summary>
		/// Being nullable, a missing or never-set access date reads as null rather than as
		/// DateTime.MinValue, so callers can tell "no date" from a real date.
		/// </summary>
		[DataMember(IsRequired = false)]
		public global::System.Nullable<System.DateTime> LastAccessDate { get; set; }
	}
}

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas {
	/// <summary>
	/// Adds no members, so only what ViewData declares travels with it; its data contract name
	/// still differs from the base type's.
	/// </summary>
	[DataContract(Namespace = "http://vendor.example/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class CurrentUserViewData : ViewData {
	}
}

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas {
	/// <summary>
	/// Project-level counterpart of the organization settings, with the same layout, profile and
	/// pinning members plus ProjectId, a colour and two flags for opening the project.
	/// </summary>
	[DataContract(Namespace = "http://vendor.example/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class ProjectSettingsViewData : ViewData {
		[DataMember(IsRequired = false), ViewDataChildViewCollection]
		public ViewDataCollection<ProfileSettingsViewData> ProfileSettings { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId LastProfileId { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId ProjectId { get; set; }
		[DataMember(IsRequired = false)]
		public string DefaultLayout { get; set; }
		[DataMember(IsRequired = false)]
		public bool IsNavigationPinned { get; set; }
		[DataMember(IsRequired = false)]
		public string DefaultPreviousLayout { get; set; }
		/// <summary>
		/// A plain long, so an absent colour deserializes as 0 and cannot be told apart from an
		/// explicit 0; StereotypeSettingsViewData uses a nullable long for its colour instead.
		/// </summary>
		[DataMember(IsRequired = false)]
		public long CustomColor { get; set; }
		[DataMember(IsRequired = false)]
		public global::System.Nullable<System.DateTime> LastAccessDate { get; set; }
		[DataMember(IsRequired = false)]
		public bool ShowNavigationBarWhenOpeningProject { get; set; }
		/// <summary>
		/// Both opening flags read as false when the member is absent from the payload.
		/// </summary>
		[DataMember(IsRequired = false)]
		public bool DontLoadLayoutSettingsWhenOpeningProject { get; set; }
	}
}

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas {
	/// <summary>
	/// One entry per profile, used by both the organization and project settings lists; nothing
	/// here prevents two entries with the same ProfileId.
	/// </summary>
	[DataContract(Namespace = "http://vendor.example/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class ProfileSettingsViewData : ViewData {
		[DataMember(IsRequired = false)]
		public EntityId ProfileId { get; set; }
		[DataMember(IsRequired = false)]
		public string Layout { get; set; }
		[DataMember(IsRequired = false)]
		public string PreviousLayout { get; set; }
	}
}

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas {
	/// <summary>
	/// Top of the pane tree: the workspace holds its first level of panes, and ContextEntityId
	/// identifies the entity the workspace is shown for.
	/// </summary>
	[DataContract(Namespace = "http://vendor.example/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class WorkspaceViewData : ViewData {
		[DataMember(IsRequired = false), ViewDataChildViewCollection]
		public ViewDataCollection<WorkspacePaneViewData> WorkspacePanes { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId ContextEntityId { get; set; }
	}
}

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas {
	/// <summary>
	/// A pane can hold both child panes and contents at once; nothing here enforces that a given
	/// PaneKind uses only one of the two collections.
	/// </summary>
	[DataContract(Namespace = "http://vendor.example/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class WorkspacePaneViewData : ViewData {
		[DataMember(IsRequired = false), ViewDataChildViewCollection]
		public ViewDataCollection<WorkspacePaneViewData> WorkspacePanes { get; set; }
		[DataMember(IsRequired = false), ViewDataChildViewCollection]
		public ViewDataCollection<WorkspacePaneContentViewData> WorkspacePaneContents { get; set; }
		/// <summary>
		/// An absent enum member deserializes to the enum's zero value, which for PaneKind and
		/// SplitterOrientation may or may not be a named member.
		/// </summary>
		[DataMember(IsRequired = false)]
		public WorkspacePaneKind PaneKind { get; set; }
		[DataMember(IsRequired = false)]
		public long Position { get; set; }
		[DataMember(IsRequired = false)]
		public WorkspacePaneSplitterOrientation SplitterOrientation { get; set; }
		/// <summary>
		/// A single child view rather than a collection, so it is null when absent; it carries its
		/// own IsPinned, separate from the pane's IsPinned below.
		/// </summary>
		[DataMember(IsRequired = false), ViewDataChildView]
		public TouchNavigationPaneSettingsViewData TouchNavigationPaneSettingsView { get; set; }
		[DataMember(IsRequired = false)]
		public bool IsPinned { get; set; }
	}
}

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas {
	/// <summary>
	/// Describes one piece of content placed in a pane, by Name and StereoTypeHierarchy string.
	/// </summary>
	[DataContract(Namespace = "http://vendor.example/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class WorkspacePaneContentViewData : ViewData {
		[DataMember(IsRequired = false)]
		public string Name { get; set; }
		[DataMember(IsRequired = false)]
		public string StereoTypeHierarchy { get; set; }
	}
}

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas {
	/// <summary>
	/// Wraps the collection of SystemStereoTypeViewData entries for an organization.
	/// </summary>
	[DataContract(Namespace = "http://vendor.example/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class OrganizationStereoTypesViewData : ViewData {
		[DataMember(IsRequired = false), ViewDataChildViewCollection]
		public ViewDataCollection<SystemStereoTypeViewData> StereoTypes { get; set; }
	}
}

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas {
	/// <summary>
	/// Dialog payload: the property types concerned plus two flags. Since absent booleans
	/// deserialize as false, a reply that omits IsConfirmed reads as not confirmed and one that
	/// omits ResetPropertyTypes reads as no reset.
	/// </summary>
	[DataContract(Namespace = "http://vendor.example/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class ConfirmDeletePropertyTypeDialogData : ViewData {
		[DataMember(IsRequired = false), ViewDataChildViewCollection]
		public ViewDataCollection<StereoTypePropertyTypeViewData> StereoTypePropertyTypes { get; set; }
		[DataMember(IsRequired = false)]
		public bool ResetPropertyTypes { get; set; }
		[DataMember(IsRequired = false)]
		public bool IsConfirmed { get; set; }
	}
}

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas {
	/// <summary>
	/// Search state: free text, a selected query and a selected stereotype, plus the lists offered
	/// for selection. Both selection ids are carried regardless of IsSearchWithQuery, and nothing
	/// here checks that a selected id occurs in the matching available list.
	/// </summary>
	[DataContract(Namespace = "http://vendor.example/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class ProjectSearchViewData : ViewData {
		[DataMember(IsRequired = false)]
		public bool AreIndexesDefined { get; set; }
		[DataMember(IsRequired = false), ViewDataChildViewCollection]
		public ViewDataCollection<SearchStereotypeViewData> AvailableStereotypes { get; set; }
		[DataMember(IsRequired = false), ViewDataChildViewCollection]
		public ViewDataCollection<SearchQueryViewData> AvailableQueries { get; set; }
		[DataMember(IsRequired = false)]
		public bool CrossProjectSearch { get; set; }
		[DataMember(IsRequired = false)]
		public bool IsSearchWithQuery { get; set; }
		[DataMember(IsRequired = false)]
		public string SearchString { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId SelectedQueryId { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId SelectedStereoTypeId { get; set; }
	}
}

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas {
	/// <summary>
	/// Entry of the stereotype list offered by the project search, identified to the user by Name.
	/// </summary>
	[DataContract(Namespace = "http://vendor.example/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class SearchStereotypeViewData : ViewData {
		[DataMember(IsRequired = false)]
		public string Name { get; set; }
		[DataMember(IsRequired = false)]
		public string ObjectiFType { get; set; }
		[DataMember(IsRequired = false)]
		public string StereoTypeHierarchy { get; set; }
	}
}

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas {
	/// <summary>
	/// Holds only the pinned state of the touch navigation pane; false when absent.
	/// </summary>
	[DataContract(Namespace = "http://vendor.example/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class TouchNavigationPaneSettingsViewData : ViewData {
		[DataMember(IsRequired = false)]
		public bool IsPinned { get; set; }
	}
}

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas {
	/// <summary>
	/// The extension attribute names a view-data type from another component and the member
	/// "GroupItems" as plain strings, which the compiler does not check, so renaming that type or
	/// member needs a matching change here.
	/// </summary>
	[DataContract(Namespace = "http://vendor.example/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	[ViewDataExtension("Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas.PatternViewGroupViewData", "GroupItems")]
	public class ViewGroupReferenceTreeItemViewData : ViewData {
		[DataMember(IsRequired = false)]
		public string Name { get; set; }
		[DataMember(IsRequired = false)]
		public string StereoTypeName { get; set; }
		[DataMember(IsRequired = false)]
		public long Position { get; set; }
		/// <summary>
		/// ServerElementId, StereoTypeId and ElementPositionId are separate ids; this class does
		/// not relate them to each other.
		/// </summary>
		[DataMember(IsRequired = false)]
		public EntityId ServerElementId { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId StereoTypeId { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId ElementPositionId { get; set; }
		[DataMember(IsRequired = false)]
		public string StereoTypeHierarchy { get; set; }
	}
}

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas {
	/// <summary>
	/// One parent stereotype of an aggregation: its id, name, icon bytes (null when absent) and the
	/// BuildIn flag.
	/// </summary>
	[DataContract(Namespace = "http://vendor.example/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class StereoTypeAggregationViewData : ViewData {
		[DataMember(IsRequired = false)]
		public EntityId ParentStereoTypeId { get; set; }
		[DataMember(IsRequired = false)]
		public string ParentStereoTypeName { get; set; }
		[DataMember(IsRequired = false)]
		public byte[] ParentStereoTypeIcon { get; set; }
		[DataMember(IsRequired = false)]
		public bool BuildIn { get; set; }
	}
}

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas {
	/// <summary>
	/// Cached description of a stereotype with its forms, commands, text snippets, settings and
	/// access kind, so clients can work from this object instead of asking again for each piece.
	/// </summary>
	[DataContract(Namespace = "http://vendor.example/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class CachedStereoTypeViewData : ViewData {
		[DataMember(IsRequired = false)]
		public string Name { get; set; }
		[DataMember(IsRequired = false)]
		public string ObjectiFType { get; set; }
		[DataMember(IsRequired = false)]
		public byte[] StereoTypeIcon { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId DefaultFormEntityId { get; set; }
		[DataMember(IsRequired = false)]
		public string DefaultFormName { get; set; }
		/// <summary>
		/// The super stereotype appears twice, once as a string and once as an EntityId; no
		/// conversion or check between them happens here.
		/// </summary>
		[DataMember(IsRequired = false)]
		public string HierarchicalSuperStereotypeId { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId SuperStereoTypeId { get; set; }
		[DataMember(IsRequired = false)]
		public string StereoTypeHierarchy { get; set; }
		[DataMember(IsRequired = false), ViewDataChildViewCollection]
		public ViewDataCollection<CachedFormCommandsViewData> CachedFormCommands { get; set; }
		[DataMember(IsRequired = false), ViewDataChildViewCollection]
		public ViewDataCollection<CachedStereoTypeTextSnippetViewData> TextSnippets { get; set; }
		/// <summary>
		/// AccessKind comes from the RiaAccessScopes namespace; when absent it deserializes to the
		/// enum's zero value.
		/// </summary>
		[DataMember(IsRequired = false)]
		public AccessKind StereoTypeAccessKind { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId ContextElementId { get; set; }
		[DataMember(IsRequired = false), ViewDataChildView]
		public CachedStereotypeSettingsViewData StereotypeSettings { get; set; }
		[DataMember(IsRequired = false), ViewDataChildViewCollection]
		public ViewDataCollection<CachedHierarchicalQueryCommandViewData> CachedHierarchicalQueryCommands { get; set; }
		[DataMember(IsRequired = false), ViewDataChildViewCollection]
		public ViewDataCollection<CachedDocumentTemplateCommandViewData> CachedDocumentTemplateCommands { get; set; }
		[DataMember(IsRequired = false), ViewDataChildViewCollection]
		public ViewDataCollection<CachedPatternCommandData> CachedPatternCommands { get; set; }
		/// <summary>
		/// Default, create and edit forms each travel as an id plus a name in separate members, so
		/// whoever fills this object has to set both halves of each pair.
		/// </summary>
		[DataMember(IsRequired = false)]
		public EntityId DefaultCreateFormEntityId { get; set; }
		[DataMember(IsRequired = false)]
		public string DefaultCreateFormName { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId DefaultEditFormEntityId { get; set; }
		[DataMember(IsRequired = false)]
		public string DefaultEditFormName { get; set; }
	}
}

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas {
	/// <summary>
	/// Describes one command item of a view group: its position, command type name, referenced
	/// form, context element, icon and stereotype, plus the query, document template, extension and
	/// assistant it may point to. The same extension attribute as on the reference tree item links
	/// it to the pattern view group type.
	/// </summary>
	[DataContract(Namespace = "http://vendor.example/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	[ViewDataExtension("Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas.PatternViewGroupViewData", "GroupItems")]
	public class ViewGroupCommandItemViewData : ViewData {
		[DataMember(IsRequired = false)]
		public long Position { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId ElementPositionId { get; set; }
		[DataMember(IsRequired = false)]
		public string CommandTypeFullName { get; set; }
		[DataMember(IsRequired = false)]
		public string Name { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId ReferencedFormId { get; set; }
		[DataMember(IsRequired = false)]
		public string CommandContextElementName { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId CommandContextElementId { get; set; }
		[DataMember(IsRequired = false)]
		public byte[] Icon { get; set; }
		[DataMember(IsRequired = false)]
		public string StereoTypeName { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId StereoTypeId { get; set; }
		[DataMember(IsRequired = false)]
		public string StereoTypeHierarchy { get; set; }
		/// <summary>
		/// The referenced form's context stereotype, execution kind and name are flattened into
		/// this item beside ReferencedFormId.
		/// </summary>
		[DataMember(IsRequired = false)]
		public EntityId ReferencedFormContextStereoTypeId { get; set; }
		[DataMember(IsRequired = false)]
		public string ReferencedFormContextStereoTypeName { get; set; }
		/// <summary>
		/// Hierarchical query, document template, extension and AI assistant references each come
		/// as a name and id pair; any or all may be empty in a given item.
		/// </summary>
		[DataMember(IsRequired = false)]
		public string DynamicHierarchicalQueryName { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId DynamicHierarchicalQueryId { get; set; }
		[DataMember(IsRequired = false)]
		public string StereotypeOfDynamicHierarchicalQuery { get; set; }
		[DataMember(IsRequired = false)]
		public string StereotypeOfDynamicDocumentTemplate { get; set; }
		[DataMember(IsRequired = false)]
		public string DynamicDocumentTemplateName { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId DynamicDocumentTemplateId { get; set; }
		[DataMember(IsRequired = false)]
		public string ExtensionName { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId ExtensionId { get; set; }
		[DataMember(IsRequired = false)]
		public FormExecutionKind ReferencedFormFormExecutionKind { get; set; }
		[DataMember(IsRequired = false)]
		public string ReferencedFormName { get; set; }
		[DataMember(IsRequired = false)]
		public string ConfigurableAiAssistantName { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId ConfigurableAiAssistantId { get; set; }
	}
}

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas {
	/// <summary>
	/// One description template reference: a document template's name and id.
	/// </summary>
	[DataContract(Namespace = "http://vendor.example/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class StereotypeDescriptionTemplateViewData : ViewData {
		[DataMember(IsRequired = false)]
		public string DescriptionDocumentTemplateName { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId DescriptionDocumentTemplateId { get; set; }
	}
}

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas {
	/// <summary>
	/// CustomColor is nullable here, so an absent colour stays null instead of becoming 0.
	/// </summary>
	[DataContract(Namespace = "http://vendor.example/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class StereotypeSettingsViewData : ViewData {
		[DataMember(IsRequired = false)]
		public global::System.Nullable<long> CustomColor { get; set; }
		[DataMember(IsRequired = false), ViewDataChildViewCollection]
		public ViewDataCollection<StereotypeDescriptionTemplateViewData> DescriptionTemplates { get; set; }
	}
}

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas {
	/// <summary>
	/// Pattern item of a view group, linking to a pattern through ReferencedPatternId and to its
	/// context element by id and name; it carries the same extension attribute as the command item.
	/// </summary>
	[DataContract(Namespace = "http://vendor.example/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	[ViewDataExtension("Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas.PatternViewGroupViewData", "GroupItems")]
	public class ViewGroupPatternItemViewData : ViewData {
		[DataMember(IsRequired = false)]
		public byte[] Icon { get; set; }
		[DataMember(IsRequired = false)]
		public string PatternContextElementName { get; set; }
		[DataMember(IsRequired = false)]
		public string Name { get; set; }
		[DataMember(IsRequired = false)]
		public long Position { get; set; }
		[DataMember(IsRequired = false)]
		public string StereoTypeName { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId PatternContextElementId { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId ReferencedPatternId { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId ElementPositionId { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId StereoTypeId { get; set; }
		[DataMember(IsRequired = false)]
		public string StereoTypeHierarchy { get; set; }
	}
}

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas {
	/// <summary>
	/// Cached description of one extension command: name, icon, localizations string, weight,
	/// context-menu placement and the stereotype and extension it belongs to.
	/// </summary>
	[DataContract(Namespace = "http://vendor.example/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class CachedExtensionCommandViewData : ViewData {
		[DataMember(IsRequired = false)]
		public string Name { get; set; }
		[DataMember(IsRequired = false)]
		public bool IsTopLevelCommandInContextMenu { get; set; }
		[DataMember(IsRequired = false)]
		public string ContextMenuGroupName { get; set; }
		[DataMember(IsRequired = false)]
		public byte[] Icon { get; set; }
		[DataMember(IsRequired = false)]
		public string Localizations { get; set; }
		/// <summary>
		/// Weight is a plain long; an absent value becomes 0.
		/// </summary>
		[DataMember(IsRequired = false)]
		public long Weight { get; set; }
		[DataMember(IsRequired = false)]
		public string StereoTypeName { get; set; }
		[DataMember(IsRequired = false)]
		public string ExtensionEntityOrWrapperType { get; set; }
		[DataMember(IsRequired = false)]
		public string ExtensionName { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId StereoTypeId { get; set; }
		[DataMember(IsRequired = false)]
		public EntityId ExtensionId { get; set; }
	}
}

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas {
	/// <summary>
	/// Pairs a Name with an EntityOrWrapperType string; both are null when absent.
	/// </summary>
	[DataContract(Namespace = "http://vendor.example/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class CachedCreateWithFormParentStereotypeData : ViewData {
		[DataMember(IsRequired = false)]
		public string Name { get; set; }
		[DataMember(IsRequired = false)]
		public string EntityOrWrapperType { get; set; }
	}
}
