namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

/// <summary>
/// Represents an uninterpreted text field
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ClassComponent/ClassViewDatas")]
public class ClassUninterpretedTextFieldViewData : ViewData
{
	#region Properties

	/// <summary>
	/// DataMember applies to the property below; the doc comment sitting between them does not
	/// change that.
	/// </summary>
	[DataMember]
	/// <summary>
	/// Edit field within a shape.
	/// </summary>
	public string Name { get; set; }

	/// <summary>
	/// Position of the text field within its shape, stored as a long.
	/// </summary>
	[DataMember]
	public long Position { get; set; }

    [DataMember]
    /// <summary>
    /// Stereotype name
    /// </summary>
    public string StereoTypeName { get; set; }

	/// <summary>
	/// Id of the element position entry this field is placed with.
	/// </summary>
	[DataMember]
	public EntityId ElementPositionId { get; set; }

    /// <summary>
    /// Stereotype Id
    /// </summary>
    [DataMember]
    public EntityId StereoTypeId { get; set; }

    /// <summary>
    /// Stereotype hierarchy as a string, sent alongside StereoTypeName and StereoTypeId.
    /// </summary>
    [DataMember]
    public string StereoTypeHierarchy { get; set; }
#endregion
}
}
