/*
 * Data-transfer classes for a navigation bar and its pattern view groups, with no behaviour of
 * their own. Each one derives from ViewData and shares one data-contract namespace, so only its
 * [DataMember] properties are serialized. The navigation bar comes in two forms: a project form
 * that carries a project user id and settings, and an organization form that carries the current
 * user id and packages. Each form has a bar payload and a larger dialog payload.
 * PatternViewGroupViewData holds child groups of its own type, so view groups form a tree.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using System.Runtime.Serialization;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas
{
    /// <summary>
    /// Both ends of the data contract match on this namespace plus the class name, so changing
    /// either one changes the wire contract for this type.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/InStepWorkspaceComponent/InStepWorkspaceViewDatas")]
    public class NavigationBarViewData : ViewData
    {
        /// <summary>
        /// The element type is the base ViewData, so any derived view data fits here. When
        /// serialized, derived element types must be known to the serializer.
        /// </summary>
        [DataMember]
        public ViewDataCollection<ViewData> PublicViewGroups
        {
            get;
            set;
        }

        [DataMember]
        public ViewDataCollection<ViewData> PrivateViewGroups
        {
            get;
            set;
        }

        [DataMember]
        public NavigationBarSettingsViewData NavigationBarSettings
        {
            get;
            set;
        }

        /// <summary>
        /// The user is passed only as an EntityId, not as a full object.
        /// </summary>
        [DataMember]
        public EntityId CurrentProjectUserId
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Unlike NavigationBarViewData, this has no settings member and identifies the current user
    /// rather than a project user.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/InStepWorkspaceComponent/InStepWorkspaceViewDatas")]
    public class OrganizationNavigationBarViewData : ViewData
    {
        [DataMember]
        public ViewDataCollection<ViewData> PublicViewGroups
        {
            get;
            set;
        }

        [DataMember]
        public ViewDataCollection<ViewData> PrivateViewGroups
        {
            get;
            set;
        }

        [DataMember]
        public EntityId CurrentUserId
        {
            get;
            set;
        }

    }

    /// <summary>
    /// The dialog form carries group ids and flags alongside the groups themselves. No code here
    /// keeps the two sets of data consistent.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/InStepWorkspaceComponent/InStepWorkspaceViewDatas")]
    public class NavigationBarDialogData : ViewData
    {
        [DataMember]
        public SystemContextViewData SystemContext
        {
            get;
            set;
        }

        [DataMember]
        public ViewDataCollection<ViewData> PrivateViewGroups
        {
            get;
            set;
        }

        [DataMember]
        public ViewDataCollection<ViewData> PublicViewGroups
        {
            get;
            set;
        }

        /// <summary>
        /// QueryTimeStamp and the two queried-id lists are separate members. Readers must not
        /// assume they describe the same query unless the producer sets them together.
        /// </summary>
        [DataMember]
        public DateTime QueryTimeStamp
        {
            get;
            set;
        }

        [DataMember]
        public bool IsAdmin
        {
            get;
            set;
        }

        [DataMember]
        public bool ArePrivateViewGroupsEnabled
        {
            get;
            set;
        }

        [DataMember]
        public EntityId ProjectUserId
        {
            get;
            set;
        }

        /// <summary>
        /// Neither id list has an initializer. A member that is not set, or is missing from the
        /// incoming data, stays null, so readers should check for null before iterating.
        /// </summary>
        [DataMember]
        public List<EntityId> QueriedPrivateViewGroupsIds
        {
            get;
            set;
        }

        [DataMember]
        public List<EntityId> QueriedPublicViewGroupsIds
        {
            get;
            set;
        }

        /// <summary>
        /// Both option flags default to false when they are not set.
        /// </summary>
        [DataMember]
        public bool ShowNavigationBarWhenOpeningProject
        {
            get;
            set;
        }

        [DataMember]
        public bool DontLoadLayoutSettingsWhenOpeningProject
        {
            get;
            set;
        }

    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/InStepWorkspaceComponent/InStepWorkspaceViewDatas")]
    public class OrganizationNavigationBarDialogData : ViewData
    {
        /// <summary>
        /// Packages is typed as OrgPackageViewData, while the view-group collections use the base
        /// ViewData.
        /// </summary>
        [DataMember]
        public ViewDataCollection<OrgPackageViewData> Packages
        {
            get;
            set;
        }

        [DataMember]
        public ViewDataCollection<ViewData> PublicViewGroups
        {
            get;
            set;
        }

        [DataMember]
        public ViewDataCollection<ViewData> PrivateViewGroups
        {
            get;
            set;
        }

        [DataMember]
        public DateTime QueryTimeStamp
        {
            get;
            set;
        }

        [DataMember]
        public bool ArePrivateViewGroupsEnabled
        {
            get;
            set;
        }

        [DataMember]
        public EntityId CurrentUserId
        {
            get;
            set;
        }

        [DataMember]
        public bool IsAdmin
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Any property added here also needs [DataMember], or it will not be transmitted.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/InStepWorkspaceComponent/InStepWorkspaceViewDatas")]
    public class NavigationBarSettingsViewData : ViewData
    {
        /// <summary>
        /// The expanded groups are held in one string, not in a collection. No format for that
        /// string is defined here.
        /// </summary>
        [DataMember]
        public string ExpandedViewGroupUuids
        {
            get;
            set;
        }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/InStepWorkspaceComponent/InStepWorkspaceViewDatas")]
    public class PatternViewGroupViewData : ViewData
    {
        /// <summary>
        /// Both member collections use LazyViewDataCollection, not the ViewDataCollection used
        /// elsewhere in this file.
        /// </summary>
        [DataMember]
        public LazyViewDataCollection<ViewData> GroupItems
        {
            get;
            set;
        }

        /// <summary>
        /// The element type is this same class, so groups nest to any depth. Serialization
        /// therefore walks the whole tree that is attached.
        /// </summary>
        [DataMember]
        public LazyViewDataCollection<PatternViewGroupViewData> ChildViewGroups
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeHierarchy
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

        /// <summary>
        /// ElementPositionId and Position are separate members. One is an id reference and the
        /// other is a numeric long.
        /// </summary>
        [DataMember]
        public EntityId ElementPositionId
        {
            get;
            set;
        }

        [DataMember]
        public long Position
        {
            get;
            set;
        }

        /// <summary>
        /// The stereotype is carried both as an id and as a name, plus a hierarchy string. Nothing
        /// here keeps them in sync.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

    }

	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/InStepWorkspaceComponent/InStepWorkspaceViewDatas")]
	public class PatternViewGroupDialogData : ViewData
	{
		[DataMember]
		public ElementStateViewData Element
		{
			get;
			set;
		}

		/// <summary>
		/// Each project group in this collection carries its own IsInPattern and IsChecked flags.
		/// </summary>
		[DataMember]
		public ViewDataCollection<PatternViewGroupDialogProjectGroupViewData> ProjectGroups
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
	}

	/// <summary>
	/// A project group offered in the pattern view group dialog; ticked when the view group is
	/// assigned to it.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/InStepWorkspaceComponent/InStepWorkspaceViewDatas")]
	public class PatternViewGroupDialogProjectGroupViewData : ViewData
	{
		/// <summary>
		/// IsInPattern and IsChecked are independent flags; neither one is derived from the other
		/// in this code.
		/// </summary>
		[DataMember]
		public bool IsInPattern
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
		public bool IsChecked
		{
			get;
			set;
		}
	}
}
