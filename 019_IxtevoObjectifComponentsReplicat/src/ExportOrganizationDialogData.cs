/*
 * Defines the serializable data for an organization export dialog and the tree nodes it shows. The
 * dialog object holds the export options (full export, target file path, encryption and the SXMI
 * and XMI rights flags) plus three child collections: top-level organizations, projects and
 * entities to export. Organization nodes nest recursively through ChildOrganizations, and each one
 * can hold project nodes, which are leaves. An import-side organization node type also nests
 * recursively and marks templates.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
	/// <summary>
	/// The namespace string is part of the serialized contract, so both ends must use the same
	/// value; changing it breaks exchange with existing peers.
	/// </summary>
	[DataContract(
		Namespace =
			"http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas"
	)]
	public class ExportOrganizationDialogData : ViewData
	{
		[DataMember]
		public bool IsFullExport { get; set; }

		[DataMember]
		public string FilePath { get; set; }

		/// <summary>
		/// Root level of the organization tree; each node may nest further organizations and its
		/// own projects.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ExportOrganizationDialogOrganizationViewData> ChildOrganizations
		{
			get;
			set;
		}

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ExportOrganizationDialogProjectViewData> Projects { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ExportEntityViewData> EntitiesToExport { get; set; }

		[DataMember]
		public bool IsEncrypted { get; set; }

		/// <summary>
		/// Set independently of the two rights flags below; nothing here derives it from them, so
		/// whoever fills the data must keep the three consistent.
		/// </summary>
		[DataMember]
		public bool CanExportSxmiOrXmi { get; set; }

		[DataMember]
		public bool HasSxmiExportRights { get; set; }

		[DataMember]
		public bool HasXmiExportRights { get; set; }
	}

	[DataContract(
		Namespace =
			"http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas"
	)]
	public class ImportOrganizationDialogOrganizationViewData : ViewData
	{
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// Recursive: a node lists nodes of its own type, so the tree has no fixed depth and
		/// anything walking it must recurse.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ImportOrganizationDialogOrganizationViewData> ChildOrganizations
		{
			get;
			set;
		}

		[DataMember]
		public bool IsTemplate { get; set; }
	}

	[DataContract(
		Namespace =
			"http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas"
	)]
	public class ExportOrganizationDialogOrganizationViewData : ViewData
	{
		[DataMember]
		public string Name { get; set; }

		/// <summary> Gets or sets the StereoType Name of the Entity </summary>
		[DataMember]
		public string StereoTypeName { get; set; }

		/// <summary> Gets or sets the HierarchicalStereoType Id of the Entity </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }

		/// <summary>
		/// Projects belonging directly to this organization, kept apart from those of nested child
		/// organizations.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ExportOrganizationDialogProjectViewData> Projects { get; set; }

		[DataMember]
		public string StereoTypeHierarchy { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ExportOrganizationDialogOrganizationViewData> ChildOrganizations
		{
			get;
			set;
		}
	}

	[DataContract(
		Namespace =
			"http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas"
	)]
	public class ExportOrganizationDialogProjectViewData : ViewData
	{
		/// <summary>
		/// Leaf node: unlike the organization node it has no child collections, only the name and
		/// stereotype of the project.
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		/// <summary> Gets or sets the StereoType Name of the Entity </summary>
		[DataMember]
		public string StereoTypeName { get; set; }

		/// <summary> Gets or sets the HierarchicalStereoType Id of the Entity </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }

		[DataMember]
		public string StereoTypeHierarchy { get; set; }
	}
}
