/*
 * Two serializable view-data contracts, both deriving from ViewData, hold the fields and lists
 * exchanged for creating an organization. CreateOrganizationViewData carries scalar inputs and
 * three child collections. One of these, Organizations, holds OrganizationViewData items. Each
 * OrganizationViewData can hold further OrganizationViewData items through ChildOrganizations, so
 * the organization list forms a tree of any depth. Neither type contains logic; every value is set
 * by whoever builds or fills the object.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
	using Ixtevo.RiaFramework.RiaViewData;
	using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

	/// <summary>
	/// Every member marked DataMember is serialized under this contract namespace, using its
	/// property name as the element name. Renaming a property or changing the namespace breaks the
	/// wire format with any peer that still uses the old names.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class CreateOrganizationViewData : RiaViewData.ViewData
	{

		/// <summary>
		/// These auto-properties start as null and nothing here allocates them. Code that reads
		/// Organizations, OrganizationTemplates or AllAvailableGeographicalRegions must allow for a
		/// null collection, including after deserializing a message that omits the element.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewCollectionAttribute()]
		public RiaViewData.ViewDataCollection<OrganizationViewData> Organizations
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public RiaViewData.EntityId SelectedOrganizationId
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsAdministrator
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public RiaViewData.EntityId SelectedTemplateId
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool CreateAsTemplate
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string ShortName
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool CreateEmptyOrganization
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewCollectionAttribute()]
		public RiaViewData.ViewDataCollection<OrganizationTemplateViewData> OrganizationTemplates
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewCollectionAttribute()]
		public RiaViewData.ViewDataCollection<GeographicalRegionViewData> AllAvailableGeographicalRegions
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public RiaViewData.EntityId GeographicalRegionId
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string XMIFilePath
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsEditPlaceholder
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string OrganizationHierarchicalIdWhereUserIsAdmin
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsDatabaseAdministrator
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsMigrationFromOtherSystem
		{
			get;
			set;
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class OrganizationViewData : RiaViewData.ViewData
	{

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name
		{
			get;
			set;
		}

		/// <summary>
		/// This collection refers to its own type. Any recursion over it needs a null check at each
		/// level, and a leaf organization may carry either a null or an empty ChildOrganizations.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewCollectionAttribute()]
		public RiaViewData.ViewDataCollection<OrganizationViewData> ChildOrganizations
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsTemplate
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string StereoTypeHierarchy
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string HierarchicalOwnerId
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string StereoTypeName
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public RiaViewData.EntityId StereoTypeId
		{
			get;
			set;
		}
	}
}
