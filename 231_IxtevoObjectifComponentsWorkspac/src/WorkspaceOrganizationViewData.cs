/*
 * Defines serializable view data for an organization in the workspace and for the view group
 * dialog, under the shared contract namespace. WorkspaceOrganizationViewData has the same kind of
 * Profiles, StereoTypeCache, AvailableStateMachines, font and delete-protection members as
 * ProjectViewData, but uses CurrentUserViewData and OrganizationKind instead. The dialog types
 * carry reference items, project group choices and a name. ViewGroupProjectGroupViewData is used
 * by both ViewGroupDialogData and NavigationBarDialogViewGroupViewData, so a change to it affects
 * both contracts.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas
{
    // -----------------------------------------------------------------
    // Common/Organization
    // -----------------------------------------------------------------
    #region WorkspaceOrganization ViewData

    /// <summary>
    /// Serializable Wrapper for the WorkspaceOrganization's View Model
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
    public class WorkspaceOrganizationViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        [ViewDataChildView]
        public OrganizationSettingsViewData OrganizationSettings { get; set; }
        /// <summary>
        /// The current user here is a CurrentUserViewData, a different type from the
        /// CurrentProjectUserViewData used on ProjectViewData.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public CurrentUserViewData CurrentUser { get; set; }
        /// <summary>
        /// The owner id travels as a string, as HierarchicalSuperStereotypeId does on the
        /// stereotype detail, rather than as an EntityId.
        /// </summary>
        [DataMember]
        public string HierarchicalOwnerId { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProfileViewData> Profiles { get; set; }
        [DataMember]
        public OrganizationKind OrganizationKind { get; set; }
        [DataMember]
        public bool CurrentUserIsAdminInContext { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CachedStereoTypeViewData> StereoTypeCache { get; set; }
        [DataMember]
        public string ShortName { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AvailableStateMachineViewData> AvailableStateMachines { get; set; }
        [DataMember]
        public string DefaultFontName { get; set; }
        /// <summary>
        /// Nullable, so an unset size (null) differs from 0.0.
        /// </summary>
        [DataMember]
        public double? DefaultFontSize { get; set; }
        [DataMember]
        public bool DeleteProtectionDisabled { get; set; }
    }

    #endregion

    // -----------------------------------------------------------------
    // Projects/ViewGroup-Dialog
    // -----------------------------------------------------------------
    #region ViewGroup-Dialog ViewData

    /// <summary>
    /// Serializable Wrapper for the ViewGroupReferenceItem View Model
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
    public class ViewGroupReferenceItemViewData : ViewData
    {
        /// <summary>
        /// The declared element type is the ViewData base with the extension-collection attribute,
        /// so referenced elements of any ViewData-derived type fit the list.
        /// </summary>
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> ReferencedElements { get; set; }
        /// <summary>
        /// Position and ElementPositionId form the same long plus EntityId pair that
        /// NavigationBarDialogViewGroupViewData carries.
        /// </summary>
        [DataMember]
        public long Position { get; set; }
        [DataMember]
        public EntityId ElementPositionId { get; set; }
    }

    /// <summary>
    /// Serializable Wrapper for the ViewGroup Dialog View Model
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
    public class ViewGroupDialogData : ViewData
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ViewGroupProjectGroupViewData> ProjectGroups { get; set; }
        /// <summary>
        /// IsPrivate and CanCreatePrivateViewGroup are separate flags, and nothing in this type
        /// stops IsPrivate being true while CanCreatePrivateViewGroup is false.
        /// </summary>
        [DataMember]
        public bool IsPrivate { get; set; }
        [DataMember]
        public bool CanCreatePrivateViewGroup { get; set; }
    }
    #endregion

    /// <summary>
    /// Serializable Wrapper for the ViewGroup ProjectGroup View Model
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
    public class ViewGroupProjectGroupViewData : ViewData
    {
        // -----------------------------------------------------------------
        // Serialization
        // -----------------------------------------------------------------

        [DataMember]
        public bool IsChecked { get; set; }
        /// <summary>
        /// Besides what ViewData itself carries, each project group choice declares only this Name
        /// and the IsChecked flag above.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
    }
}
