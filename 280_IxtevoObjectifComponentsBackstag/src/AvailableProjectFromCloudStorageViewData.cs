/*
 * Describes one project offered for import from cloud storage: its name, a base URL, a server path
 * to an XMI file, and the project kind to import.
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
public class AvailableProjectFromCloudStorageViewData : ViewData {
	[DataMember]
	public string Name { get; set; }
	[DataMember]
	public string BaseUrl { get; set; }
	[DataMember]
	public string XMIFilePathOnServer { get; set; }
	/// <summary>
	/// This uses the same enum type as ProjectKindToImport in
	/// ImportProjectFromCloudStorageDialogData, and nothing keeps the two values in step.
	/// </summary>
	[DataMember]
	public EntityComponent.EntityEnums.ProjectKind ProjectKindToImport { get; set; }

		}
}
