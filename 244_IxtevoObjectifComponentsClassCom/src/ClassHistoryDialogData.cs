/*
 * Serializable view data that pairs a dialog name with a collection of class history entry views.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ClassComponent/ClassViewDatas")]
public class ClassHistoryDialogData : ViewData
{
	#region Properties

	[DataMember]
	public string Name { get; set; }

	/// <summary>
	/// Entries are ClassHistoryEntryData rather than the class diagram variant, and the collection
	/// stays null until it is assigned.
	/// </summary>
	[DataMember, ViewDataChildViewCollection]	
	public ViewDataCollection<ClassHistoryEntryData> HistoryEntries { get; set; }

	#endregion
}
}
