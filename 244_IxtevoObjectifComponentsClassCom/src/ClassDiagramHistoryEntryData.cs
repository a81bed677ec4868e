namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

/// <summary>
/// Represents a Class Diagram history entry
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ClassComponent/ClassViewDatas")]
public class ClassDiagramHistoryEntryData : ViewData
{
	#region Properties
	/// <summary>
	/// View of the history entry element itself (name, stereotype, hashvalue, compareid).
	/// </summary>
	[DataMember, ViewDataChildView]
	public ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
	#endregion
}
}
