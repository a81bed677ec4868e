/*
 * A requirement node in the select relationship dialog, with name and stereotype data and a lazy
 * collection of its depends relationships, forming the level between packages and depends
 * relationships.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;


[DataContract(Namespace = "http://vendor.example/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
public class SelectRelationshipDialogRequirementViewData: ViewData
{
	[DataMember]
	public string? Name { get; set; }

	[DataMember]
	public string? StereoTypeName { get; set; }

	[DataMember]
	public EntityId? StereoTypeId { get; set; }

	[DataMember]
	public string? StereoTypeHierarchy { get; set; }

	/// <summary>
	/// Declared as a LazyViewDataCollection, in the same way as the package's Requirements and
	/// Packages.
	/// </summary>
	[DataMember]
	[SuppressMessage("Performance", "CA1819:Properties should not return arrays", Justification = "The code generator relies on this being an array type")]
	[LazyViewDataChildViewCollection]
	public LazyViewDataCollection<SelectRelationshipDialogDependsRelationshipViewData>? Dependencies { get; set; }
}
