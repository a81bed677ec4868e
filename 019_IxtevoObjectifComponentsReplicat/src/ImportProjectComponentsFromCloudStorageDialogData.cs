/*
 * Holds the data for a dialog importing project components from cloud storage: the available
 * components, each with name, base URL and XMI server path, plus an import file path.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
	[DataContract(
		Namespace =
			"http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas"
	)]
	public class ImportProjectComponentsFromCloudStorageDialogData : ViewData
	{
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<AvailableProjectComponentFromCloudStorageViewData> AvailableProjectComponentsFromCloudStorage
		{
			get;
			set;
		}

		[DataMember]
		public string ImportFilePath { get; set; }
	}
}
