/*
 * Holds a form's edit history dialog data: a name plus a child collection of history entries, each
 * wrapping one element history entry.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormEditHistoryDialogData : ViewData
	{
		#region public string Name

		[DataMember]
		public string Name { get; set; }

		#endregion

		#region public ViewDataCollection<FormEditHistoryEntryViewData> HistoryEntries

		/// <summary>
		/// No initializer creates this collection, so it stays null unless the sender sets it.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<FormEditHistoryEntryViewData> HistoryEntries { get; set; }

		#endregion
	}
}
