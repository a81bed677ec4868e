/*
 * Carries one project component offered from cloud storage as a serializable data contract: its
 * name, a base URL and the server path of its XMI file.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
	[DataContract(
		Namespace =
			"http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas"
	)]
	public class AvailableProjectComponentFromCloudStorageViewData : ViewData
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string BaseUrl { get; set; }

		[DataMember]
		public string XMIFilePathOnServer { get; set; }
	}
}
