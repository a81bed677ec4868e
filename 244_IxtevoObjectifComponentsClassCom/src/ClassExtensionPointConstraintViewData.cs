/*
 * Serializable view data for one extension point constraint: its kind, a text value, and the name
 * and id of a referenced entity.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;


/// <summary>
/// Represents an extension point constraint
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ClassComponent/ClassViewDatas")]
public class ClassExtensionPointConstraintViewData : ViewData
{
	#region Properties

	[DataMember]
	public ClassExtensionPointConstraintKind Kind { get; set; }

	[DataMember]
	public string Value { get; set; }

	[DataMember]
	public string ReferenceName { get; set; }

	/// <summary>
	/// Stored as a separate member next to ReferenceName, and neither value is derived from the
	/// other here.
	/// </summary>
	[DataMember]
	public EntityId ReferenceId { get; set; }

	#endregion
}
}
