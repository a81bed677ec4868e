/*
 * Serializable view data holding only the name of an element offered for export, with no other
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
	public class ExportElementViewData : ViewData
	{
		[DataMember]
		public string Name { get; set; }
	}
}
