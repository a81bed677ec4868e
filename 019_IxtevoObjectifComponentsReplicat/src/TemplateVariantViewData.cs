/*
 * Describes one template variant offered by the template update dialog: its project kind from the
 * entity enums, its full name and its short name, all serialized as a data contract.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
	[DataContract(
		Namespace =
			"http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas"
	)]
	public class TemplateVariantViewData : ViewData
	{
		[DataMember]
		public ProjectKind ProjectKind { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public string ShortName { get; set; }
	}
}
