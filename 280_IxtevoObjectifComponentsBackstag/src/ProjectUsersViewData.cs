/*
 * Models the user and group lists of a project for serialization. ProjectUsersViewData holds both
 * lists plus an administrative-mode flag. Each user entry and each group entry carries its own
 * direct functional scope assignments and a list of included ones. Group entries nest member users
 * and member groups, but the member group type has no member lists of its own, so nesting goes one
 * level deep. Users and groups use different direct assignment types but share
 * ProjectUsersViewIncludedFunctionalScopeViewData for included scopes, and no member anywhere is
 * computed.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ProjectUsersViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProjectGroupEntryViewData> ProjectGroups
        {
            get;
            set;
        }

        /// <summary>
        /// Set once for the whole list, not per entry; entries carry their own disabled and
        /// administrator flags.
        /// </summary>
        [DataMember]
        public bool IsAdministrativeMode
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProjectUserEntryViewData> ProjectUsers
        {
            get;
            set;
        }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ProjectUserEntryViewData : ViewData
    {
        /// <summary>
        /// IsDisabled, DatabaseUserIsDisabled and IsActive are three separate members, and none is
        /// derived from another here.
        /// </summary>
        [DataMember]
        public bool IsDisabled
        {
            get;
            set;
        }

        /// <summary>
        /// A per-entry flag set by the producer; nothing here computes it from other members.
        /// </summary>
        [DataMember]
        public bool CurrentUserCanEditAvailabilities
        {
            get;
            set;
        }

        [DataMember]
        public bool IsCurrentUser
        {
            get;
            set;
        }

        [DataMember]
        public bool IsProjectAdministrator
        {
            get;
            set;
        }

        [DataMember]
        public string DatabaseUserLogin
        {
            get;
            set;
        }

        [DataMember]
        public string DatabaseUserFullName
        {
            get;
            set;
        }

        /// <summary>
        /// Carries both the database user id and a separate UserId, as the other user entry types
        /// do.
        /// </summary>
        [DataMember]
        public EntityId DatabaseUserId
        {
            get;
            set;
        }

        [DataMember]
        public EntityId UserId
        {
            get;
            set;
        }

        [DataMember]
        public string ParentOrganizationName
        {
            get;
            set;
        }

        /// <summary>
        /// The element type differs from the group entries, which use
        /// ProjectGroupFunctionalScopeAssignmentViewData.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProjectUserFunctionalScopeAssignmentViewData> FunctionalScopeAssignments
        {
            get;
            set;
        }

        [DataMember]
        public bool IsActive
        {
            get;
            set;
        }

        [DataMember]
        public EntityId ParentOrganizationId
        {
            get;
            set;
        }

        /// <summary>
        /// Included assignments share one element type with the group entries and the member
        /// groups.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProjectUsersViewIncludedFunctionalScopeViewData> IncludedFunctionalScopeAssignments
        {
            get;
            set;
        }

        [DataMember]
        public bool DatabaseUserIsDisabled
        {
            get;
            set;
        }

        [DataMember]
        public string DatabaseUserEMail
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Describes one project group; its two member collections list users and groups separately.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ProjectGroupEntryViewData : ViewData
    {
        [DataMember]
        public bool IsDisabled
        {
            get;
            set;
        }

        [DataMember]
        public bool IsProjectAdministrator
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProjectGroupMemberUserViewData> ProjectGroupMemberUsers
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProjectGroupMemberGroupViewData> ProjectGroupMemberGroups
        {
            get;
            set;
        }

        /// <summary>
        /// A plain flag; nothing here ties it to IsProjectAdministrator or to the member lists.
        /// </summary>
        [DataMember]
        public bool IsRoleGroup
        {
            get;
            set;
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProjectGroupFunctionalScopeAssignmentViewData> FunctionalScopeAssignments
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProjectUsersViewIncludedFunctionalScopeViewData> IncludedFunctionalScopeAssignments
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Describes a group nested inside another group; it has no member collections, so nesting
    /// stops at this level.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ProjectGroupMemberGroupViewData : ViewData
    {
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// An unchecked double; nothing here limits its range.
        /// </summary>
        [DataMember]
        public double RelativeAvailability
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProjectGroupFunctionalScopeAssignmentViewData> FunctionalScopeAssignments
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProjectUsersViewIncludedFunctionalScopeViewData> IncludedFunctionalScopeAssignments
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Describes a user nested in a group: identity, a current-user flag and relative availability,
    /// without the administrator, disabled or scope members of ProjectUserEntryViewData.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ProjectGroupMemberUserViewData : ViewData
    {
        [DataMember]
        public bool IsCurrentUser
        {
            get;
            set;
        }

        [DataMember]
        public string DatabaseUserLogin
        {
            get;
            set;
        }

        [DataMember]
        public string DatabaseUserFullName
        {
            get;
            set;
        }

        [DataMember]
        public EntityId DatabaseUserId
        {
            get;
            set;
        }

        [DataMember]
        public EntityId UserId
        {
            get;
            set;
        }

        [DataMember]
        public double RelativeAvailability
        {
            get;
            set;
        }
    }
}
