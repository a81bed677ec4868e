/*
 * Defines the serializable shapes for a project and for its navigation-bar view groups, all under
 * one shared data contract namespace. ProjectViewData combines scalar project settings with nested
 * child views and cached collections. NavigationBarDialogViewGroupViewData holds its child items
 * in one list per kind and also holds further groups of its own type, so groups form a tree.
 * CurrentProjectUserViewData carries a single rights value and hangs off ProjectViewData. Every
 * property is a DataMember, so renaming one or changing the namespace changes the wire contract
 * that both sides must share.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas
{
    // -----------------------------------------------------------------
    // Projects/Project
    // -----------------------------------------------------------------

    #region Project ViewData

    /// <summary>
    /// Serializable Wrapper for the View Model
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
    public class ProjectViewData : ViewData
    {
        /// <summary>
        /// Child view marked ViewDataChildView; its type is declared at the end of this file and
        /// adds only ExportImportRights to ViewData.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public CurrentProjectUserViewData CurrentProjectUser { get; set; }
        [DataMember]
        [ViewDataChildView]
        public ProjectSettingsViewData ProjectSettings { get; set; }
        [DataMember]
        public string Name { get; set; }
        /// <summary>
        /// Same element type and attribute as Profiles on WorkspaceOrganizationViewData, so project
        /// and organization contracts share their profile items.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProfileViewData> Profiles { get; set; }
        [DataMember]
        public ProjectKind ProjectKind { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
		public ViewDataCollection<AvailableStateMachineViewData> AvailableStateMachines { get; set; }
        [DataMember]
        [ViewDataChildView]
        public ProjectSearchViewData SearchView { get; set; }
        /// <summary>
        /// This flag and CurrentUserIsProjectAdministrator further down are separate members that
        /// travel independently, and nothing in this type keeps them consistent with each other.
        /// </summary>
        [DataMember]
        public bool CurrentUserIsAdminInContext { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CachedStereoTypeViewData> StereoTypeCache { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CachedExtensionCommandViewData> ExtensionCommandCache { get; set; }
        /// <summary>
        /// The declared element type is the ViewData base, so items of any ViewData-derived type
        /// fit the list; it is marked with the extension-collection attribute rather than
        /// ViewDataChildViewCollection.
        /// </summary>
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> AdditionalUserDefinedCommandsCache { get; set; }
        [DataMember]
        public string ShortName { get; set; }
        [DataMember]
        public string OrganizationName { get; set; }
        [DataMember]
        public string OrganizationShortName { get; set; }
        [DataMember]
        [ViewDataChildView]
        public FunctionalScopeCacheViewData FunctionalScopeCache { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        /// <summary>
        /// Nullable, so an absent color (null) stays distinct from a color value of 0.
        /// </summary>
        [DataMember]
        public long? CustomColor { get; set; }
        [DataMember]
        public bool CheckInOfficeDocumentsOnDocumentClose { get; set; }
        [DataMember]
        public string DefaultFontName { get; set; }
        /// <summary>
        /// Nullable like CustomColor: null is distinct from a size of 0.0, while DefaultFontName
        /// above is a plain string.
        /// </summary>
        [DataMember]
        public double? DefaultFontSize { get; set; }
        [DataMember]
        public bool DeleteProtectionDisabled { get; set; }
        [DataMember]
        public bool CurrentUserIsProjectAdministrator { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CachedAiAssistantCommandViewData> ConfigurableAiAssistantCommandCache { get; set; }
    }
    #endregion

    #region Projects/ViewGroups

    /// <summary>
    /// Serializable Wrapper for the NavigationBar ViewGroup Dialog
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
    public class NavigationBarDialogViewGroupViewData : ViewData
    {
        // -----------------------------------------------------------------
        // Serialization
        // -----------------------------------------------------------------

        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public long Position { get; set; }
        [DataMember]
        public bool IsHidden { get; set; }
        [DataMember]
        public bool IsPrivate { get; set; }
        [DataMember]
        public bool ProjectGroupsChanged { get; set; }
        /// <summary>
        /// Child items are split into one collection per kind (reference, command, pattern, link
        /// and separator), so an item's kind follows from the list it sits in; of these item types,
        /// ViewGroupReferenceItemViewData is the one shown carrying its own Position.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ViewGroupReferenceItemViewData> ChildViewGroupReferenceItems { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ViewGroupCommandItemViewData> ChildViewGroupCommandItems { get; set; }
        [DataMember]
        public EntityId ElementPositionId { get; set; }
        /// <summary>
        /// Same element type as ViewGroupDialogData.ProjectGroups, where each entry declares only a
        /// Name and an IsChecked flag.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ViewGroupProjectGroupViewData> ProjectGroups { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ViewGroupPatternItemViewData> ChildViewGroupPatternItems { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ViewGroupLinkItemViewData> ChildViewGroupLinkItems { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ViewGroupSeparatorItemViewData> ChildViewGroupSeparatorItems { get; set; }
        /// <summary>
        /// Recursive member: each child is another NavigationBarDialogViewGroupViewData with its
        /// own item lists and child groups, so serializing one group writes its whole subtree.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<NavigationBarDialogViewGroupViewData> ChildViewGroups { get; set; }
    }

    /// <summary>
    /// Serializable Wrapper for the View Model
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
    public class CurrentProjectUserViewData : ViewData
    {
        // -----------------------------------------------------------------
        // Serialization
        // -----------------------------------------------------------------

        [DataMember]
        public ExportImportRights ExportImportRights { get; set; }
    }
    #endregion
}
