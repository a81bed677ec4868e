using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas
{
    /// <summary>
    /// Every type in this file shares this contract namespace. Changing it on one side only breaks
    /// serialization between server and client, because members would no longer match by name.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/InStepWorkspaceComponent/InStepWorkspaceViewDatas")]
    public class NavigationBarViewData : ViewData
    {
        /// <summary>
        /// Without [DataMember] a property is not serialized at all. Removing it, or renaming the
        /// property, drops the value on the wire.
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
    }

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

    }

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

    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/InStepWorkspaceComponent/InStepWorkspaceViewDatas")]
    public class OrganizationNavigationBarDialogData : ViewData
    {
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
    }

    /// <summary>
    /// This has no members of its own, so it carries only what ViewData carries. Any property added
    /// here also needs [DataMember], or it will not be transmitted.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/InStepWorkspaceComponent/InStepWorkspaceViewDatas")]
    public class NavigationBarSettingsViewData : ViewData
    {

    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/InStepWorkspaceComponent/InStepWorkspaceViewDatas")]
    public class PatternViewGroupViewData : ViewData
    {
        /// <summary>
        /// This is lazy, unlike the eager collections on the other types, so a nested group can be
        /// sent before its items are filled in.
        /// </summary>
        [DataMember]
        public LazyViewDataCollection<ViewData> GroupItems
        {
            get;
            set;
        }

        /// <summary>
        /// This is recursive: each child is itself a PatternViewGroupViewData with its own
        /// GroupItems and ChildViewGroups. Code that walks the tree has to handle any depth.
        /// </summary>
        [DataMember]
        public LazyViewDataCollection<PatternViewGroupViewData> ChildViewGroups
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

		[DataMember]
		public ViewDataCollection<PatternViewGroupDialogProjectGroupViewData> ProjectGroups
		{
			get;
			set;
		}
	}

	/// <summary>
	/// This has no members of its own. It exists as a distinct contract type so that ProjectGroups
	/// is typed.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/InStepWorkspaceComponent/InStepWorkspaceViewDatas")]
	public class PatternViewGroupDialogProjectGroupViewData : ViewData
	{

	}
}
