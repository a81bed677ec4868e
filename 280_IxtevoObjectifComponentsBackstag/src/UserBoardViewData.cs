/*
 * Serializable view-data contracts hold a user board as a three-level tree. UserBoardViewData
 * contains groups, each UserBoardTileGroupViewData contains tiles, and each UserBoardTileViewData
 * describes one tile with its element reference, state, contents and colors.
 * RenameTileGroupDialogData carries only a name. All types derive from ViewData and hold no logic.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
	using System;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using Ixtevo.RiaFramework.RiaViewData;
	using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class UserBoardViewData : RiaViewData.ViewData
	{

		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewCollectionAttribute()]
		public RiaViewData.ViewDataCollection<UserBoardTileGroupViewData> UserBoardTileGroups
		{
			get;
			set;
		}

		/// <summary>
		/// FirstExpirationTime is nullable and is written as a nil element when unset, unlike the
		/// non-nullable DateTime members elsewhere in these contracts.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public Nullable<System.DateTime> FirstExpirationTime
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public long AllocatedClientLicenses
		{
			get;
			set;
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class UserBoardTileGroupViewData : RiaViewData.ViewData
	{

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewCollectionAttribute()]
		public RiaViewData.ViewDataCollection<UserBoardTileViewData> UserBoardTiles
		{
			get;
			set;
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class UserBoardTileViewData : RiaViewData.ViewData
	{

		/// <summary>
		/// TileIndex is stored on each tile rather than implied by position in UserBoardTiles. The
		/// index and the tile's place in the list can therefore disagree unless the code that fills
		/// them keeps them in step.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public long TileIndex
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsFlowBreak
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public long Size
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsMaximized
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string ElementName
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
		public RiaViewData.EntityId ElementId
		{
			get;
			set;
		}

		/// <summary>
		/// TileContents is a LazyViewDataCollection typed to the base ViewData, so each concrete
		/// content type placed in it must be a known type for the serializer. It is marked with the
		/// lazy variant of the extension-collection attribute, not the plain one used for
		/// HourlyRates.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.LazyViewDataChildViewExtensionCollectionAttribute()]
		public RiaViewData.LazyViewDataCollection<RiaViewData.ViewData> TileContents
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
		public string ElementOwnerPath
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Note
		{
			get;
			set;
		}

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

		/// <summary>
		/// CustomColor is always present and defaults to 0, while ProjectCustomColor is nullable
		/// and can be absent. A reader cannot tell an unset CustomColor from an explicit 0.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public long CustomColor
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Nullable<long> ProjectCustomColor
		{
			get;
			set;
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class RenameTileGroupDialogData : RiaViewData.ViewData
	{

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name
		{
			get;
			set;
		}
	}
}
