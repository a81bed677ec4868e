namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

/// <summary>
/// Dialog data for a generalisation link; everything it holds lives in the nested SemanticElement.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ClassComponent/ClassViewDatas")]
public class ClassGeneralisationLinkDialogData : ViewData
{
	#region Properties
	/// <summary>
	/// Aspect which primarily refers to a class diagram relationship.
	/// </summary>
	[DataMember, ViewDataChildView]
	public ClassGeneralizationDialogData SemanticElement { get; set; }
	#endregion
}
}
