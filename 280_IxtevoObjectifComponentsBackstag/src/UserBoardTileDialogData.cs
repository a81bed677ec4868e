/*
 * Serializable view-data contracts back a tile dialog. UserBoardTileDialogData holds the tile's
 * name, custom color and element reference, plus a list of UserBoardViewTypeViewData choices (each
 * with its own IsChecked flag) and a list of existing content info.
 * UserBoardViewTypeReferenceViewData carries a single view type identifier as a string.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
	using System;
	using Ixtevo.RiaFramework.RiaViewData;
	using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class UserBoardTileDialogData : RiaViewData.ViewData
	{

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewCollectionAttribute()]
		public RiaViewData.ViewDataCollection<UserBoardViewTypeViewData> AvailableViewTypes
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewCollectionAttribute()]
		public RiaViewData.ViewDataCollection<UserBoardTileContentInfoViewData> ExistingUserBoardTileContentInfo
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public long CustomColor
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
		public RiaViewData.EntityId ElementId
		{
			get;
			set;
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class UserBoardViewTypeViewData : RiaViewData.ViewData
	{

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string FullyQualifiedName
		{
			get;
			set;
		}

		/// <summary>
		/// IsChecked is set per item, and nothing limits how many view types are checked at once.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsChecked
		{
			get;
			set;
		}

		/// <summary>
		/// ViewUuid is a Guid and serializes in its standard string form.
		/// UserBoardViewTypeReferenceViewData, however, carries ViewTypeUuid as a plain string, so
		/// comparing the two needs a parse or an agreed string format.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public Guid ViewUuid
		{
			get;
			set;
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class UserBoardViewTypeReferenceViewData : RiaViewData.ViewData
	{

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string ViewTypeUuid
		{
			get;
			set;
		}
	}
}
