/*
 * One spec relation reference as listed in the relation group dialog. Its client element, server
 * element, target domain dependency and stereotype are each given by name and by id, plus the
 * stereotype hierarchy text.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

[DataContract(Namespace = "http://vendor.example/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
public class SpecRelationReferenceViewData: ViewData
{
	[DataMember]
	public string? ClientElementName { get; set; }
	[DataMember]
	public string? ServerElementName { get; set; }
	[DataMember]
	public string? TargetDomainDependencyName { get; set; }
	[DataMember]
	public string? StereoTypeName { get; set; }

	[DataMember]
	public EntityId? TargetDomainDependencyId { get; set; }
	[DataMember]
	public EntityId? ClientElementId { get; set; }
	[DataMember]
	public EntityId? ServerElementId { get; set; }
	[DataMember]
	public EntityId? StereoTypeId { get; set; }
	[DataMember]
	public string? StereoTypeHierarchy { get; set; }
}
