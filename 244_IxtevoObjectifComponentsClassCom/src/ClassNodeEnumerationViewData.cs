/*
 * Serializable view data for an enumeration shown inside a class node: its name, a numeric
 * position, the id of its position element, and the stereotype name, id and hierarchy text.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

/// <summary>
/// Represents an enumeration within a class node
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ClassComponent/ClassViewDatas")]
public class ClassNodeEnumerationViewData : ViewData
{
	#region Properties

	[DataMember]
	public string Name { get; set; }

	/// <summary>
	/// Held as a long, and nothing here checks its range or whether it is unique.
	/// </summary>
	[DataMember]
	public long Position { get; set; }
 
    [DataMember]
    public string StereoTypeName { get; set; }
 
    [DataMember]
	public EntityId ElementPositionId { get; set; }

    /// <summary>
    /// Stereotype Id
    /// </summary>
    [DataMember]
    public EntityId StereoTypeId { get; set; }

    [DataMember]
    public string StereoTypeHierarchy { get; set; }
	#endregion
}
}
