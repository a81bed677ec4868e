namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

/// <summary>
/// Refers to a layout diagram
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ClassComponent/ClassViewDatas")]
[ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
public class ViewGroupItemReferencedClassDiagramViewData:ViewData
{
	#region Properties

	/// <summary>
	/// Name from the Layout (= Base Diagram) Element
	/// </summary>
	[DataMember]
	public string Name { get; set; }

	/// <summary>
	/// StereotypeName from the Layout (= Base Diagram) Element
	/// </summary>
	[DataMember]
	public string StereoTypeName { get; set; }

	/// <summary>
	/// StereotypeId from the Layout (= Base Diagram) Element
	/// </summary>
	[DataMember]
	public EntityId StereoTypeId { get; set; }

	/// <summary>
	/// Contains indicators for Hiding/ Presentation-only/ Join-/Split-State when the referenced element is deleted (RiaFramework is used for deletion /found out by connection Views to its parent element)
	/// </summary>
	[DataMember,ViewDataChildView]
	public CurrentElementStateViewData CurrentElementStateView { get; set; }

	/// <summary>
	/// Stereotype hierarchy of the layout diagram as a string; the ViewDataExtension attribute adds
	/// this view to ViewGroupReferenceItemViewData's ReferencedElements, and it is sent with
	/// StereoTypeName and StereoTypeId.
	/// </summary>
	[DataMember]
	public string StereoTypeHierarchy { get; set; }


	#endregion
}
}
