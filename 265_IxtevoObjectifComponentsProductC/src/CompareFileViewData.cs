/*
 * Describes one file in a comparison tree, the leaf counterpart of CompareDirectoryViewData.
 * Besides the stereotype and state members both types share, it carries a checksum, an extension,
 * server and local modification dates, size data and a change kind. It also carries check-out and
 * lock details: user id, login and full name, and whether the lock belongs to the current user.
 */
using System;
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.ProductComponent.ProductCommon;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas {
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ProductComponent/ProductViewDatas")]
	public class CompareFileViewData : ViewData {
		[DataMember]
		public DateTime FileModificationDate { get; set; }

		[DataMember]
		public string Checksum { get; set; }

		[DataMember]
		public string FileExtension { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string StereoTypeName { get; set; }

		[DataMember]
		public byte[] StereoTypeIcon { get; set; }

		[DataMember]
		public byte[] CurrentStateIcon { get; set; }

		[DataMember]
		public string CurrentStateName { get; set; }

		[DataMember]
		public EntityId StereoTypeId { get; set; }

		[DataMember]
		public EntityId CurrentStateId { get; set; }

		[DataMember]
		public string StereoTypeHierarchy { get; set; }
		/// <summary>
		/// Unlike the separate IsCreated and IsRemoved flags below, the change state here comes as
		/// a single FileProductChangeKind value.
		/// </summary>
		[DataMember]
		public FileProductChangeKind Changes { get; set; }
		[DataMember]
		public bool IsCreated { get; set; }

		[DataMember]
		public bool IsRemoved { get; set; }

		[DataMember]
		public string CheckOutUserFullName { get; set; }

		[DataMember]
		public string LockedByUser { get; set; }

		[DataMember]
		public EntityId CheckOutUserId { get; set; }

		[DataMember]
		public bool IsLockedByCurrentUser { get; set; }

		[DataMember]
		public string CheckOutUserLogin { get; set; }
		
		[DataMember]
		public DateTime LocalModificationDate { get; set; }

		[DataMember]
		public string LocalPath { get; set; }

		/// <summary>
		/// This flag is stored, not computed from FileSize and MaxFileSize, so whoever fills this
		/// object must set it to match them.
		/// </summary>
		[DataMember]
		public bool ExceedsFileSizeLimit { get; set; }

		[DataMember]
		public double FileSize { get; set; }

		[DataMember]
		public double MaxFileSize { get; set; }
	}
}
