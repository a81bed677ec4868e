/*
 * Serializable data for a ReqIf exchange dialog, carrying the tool id, name, description, stored
 * tab position settings and one element view as a child; all members may be null.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;

[DataContract(Namespace = "http://vendor.example/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
public class ReqIfExchangeDialogData: ViewData
{
	/// <summary>
	/// A plain string id, unlike the EntityId members that the other data types in this namespace
	/// use for ids.
	/// </summary>
	[DataMember]
	public string? ReqIfToolId { get; set; }

	[DataMember]
	public string? Name { get; set; }

	[DataMember]
	[ViewDataChildView]
	[SuppressMessage("Performance", "CA1819:Properties should not return arrays", Justification = "The code generator relies on this being an array type")]
	public ElementViewData? Element { get; set; }

	[DataMember]
	public string? TabPositionSettings { get; set; }

	[DataMember]
	public string? Description { get; set; }
}
