/*
 * Serializable view data that pairs a dialog name with a collection of class diagram history entry
 * views.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ClassComponent/ClassViewDatas")]
public class ClassDiagramHistoryDialogData : ViewData
{
	#region Properties

	[DataMember]
	public string Name { get; set; }

	/// <summary>
	/// Each entry wraps one element history view, and the collection stays null until it is
	/// assigned.
	/// </summary>
	[DataMember, ViewDataChildViewCollection]	
	public ViewDataCollection<ClassDiagramHistoryEntryData> HistoryEntries { get; set; }

	#endregion
}
}
