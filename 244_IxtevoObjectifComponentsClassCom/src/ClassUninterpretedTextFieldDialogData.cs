namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

using Ixtevo.RiaFramework.RiaViewData;
/// <summary>
/// Represents an uninterpreted text field
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ClassComponent/ClassViewDatas")]
public class ClassUninterpretedTextFieldDialogData:ViewData
{
	#region Properties
	/// <summary>
	/// Name of the field being edited; the dialog carries the element view and the text together.
	/// </summary>
	[DataMember]
	/// <summary>
	/// Edit field within a shape.
	/// </summary>
	public string Name { get; set; }


    /// <summary>
    /// Element aspect which is uninterpreted text field primarily refers to. 
	/// </summary>
	[DataMember,ViewDataChildView]
	public ElementViewData ElementView { get; set; }
	/// <summary>
	/// This DataMember attribute belongs to Text below, not to ElementView above it.
	/// </summary>
	[DataMember]
 
    /// <summary>
    /// Text of Uninterpreted Text Field
    /// </summary>
    public string Text { get; set; }


	#endregion
}
}
