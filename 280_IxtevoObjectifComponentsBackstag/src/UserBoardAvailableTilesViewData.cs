/*
 * Two serializable view-data contracts list the organizations and projects available as board
 * tiles. UserBoardAvailableTilesViewData holds two collections plus a read-only flag, and
 * UserBoardAvailableItemViewData describes one entry. Both lists use the same item type, so an
 * item taken out of its list has no member naming the list it came from.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
	using Ixtevo.RiaFramework.RiaViewData;
	using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class UserBoardAvailableTilesViewData : RiaViewData.ViewData
	{

		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewCollectionAttribute()]
		public RiaViewData.ViewDataCollection<UserBoardAvailableItemViewData> AvailableOrganizations
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewCollectionAttribute()]
		public RiaViewData.ViewDataCollection<UserBoardAvailableItemViewData> AvailableProjects
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsReadOnly
		{
			get;
			set;
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class UserBoardAvailableItemViewData : RiaViewData.ViewData
	{

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Objectif.Components.BackstageComponent.BackstageViewDatas.Constants.UserBoardTileContentKind ContentKind
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsUserBoardTile
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsDeleted
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string ElementOwnerPath
		{
			get;
			set;
		}

		/// <summary>
		/// CurrentStateIcon is a raw byte array that serializes as a base64 string and may be null.
		/// Nothing here states its image format.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public byte[] CurrentStateIcon
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string CurrentStateName
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public RiaViewData.EntityId CurrentStateId
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsArchivedProject
		{
			get;
			set;
		}

		/// <summary>
		/// IsArchivedProject and TileOrProjectCustomColor exist on every item, including those in
		/// AvailableOrganizations, because both lists share this type.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public long TileOrProjectCustomColor
		{
			get;
			set;
		}
	}
}
