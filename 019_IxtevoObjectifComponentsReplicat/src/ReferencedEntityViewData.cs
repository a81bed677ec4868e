/*
 * Serializable link between a conflict, identified by a Guid, and an entity whose hierarchical id
 * is kept as a string.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
	[DataContract(
		Namespace =
			"http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas"
	)]
	public class ReferencedEntityViewData : ViewData
	{
		[DataMember]
		public Guid ConflictUuid { get; set; }

		[DataMember]
		public string HierarchicalEntityId { get; set; }
	}
}
