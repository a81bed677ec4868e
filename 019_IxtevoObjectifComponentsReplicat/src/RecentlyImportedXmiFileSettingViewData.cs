/*
 * Serializable setting entry holding the path of one recently imported XMI file; Path is its only
 * data member.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
	[DataContract(
		Namespace =
			"http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas"
	)]
	public class RecentlyImportedXmiFileSettingViewData : ViewData
	{
		[DataMember]
		public string Path { get; set; }
	}
}
