/*
 * Holds the state of a cloud-storage import dialog: the projects available to pick, the chosen
 * import file path, and the project kind to import.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;
	using global::System.Collections.Generic;
	using global::System.Collections;
	using global::System.ComponentModel;
	using global::System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

[DataContract (Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
public class ImportProjectFromCloudStorageDialogData : ViewData {
	/// <summary>
	/// Each element carries its own ProjectKindToImport, and nothing here keeps it consistent with
	/// the dialog-level value.
	/// </summary>
	[DataMember]
	[ViewDataChildViewCollection]
	public ViewDataCollection<AvailableProjectFromCloudStorageViewData> AvailableProjectsFromCloudStorage { get; set; }
	
	[DataMember]
	public string ImportFilePath { get; set; }
	[DataMember]
	public EntityComponent.EntityEnums.ProjectKind ProjectKindToImport { get; set; }

		}
}
