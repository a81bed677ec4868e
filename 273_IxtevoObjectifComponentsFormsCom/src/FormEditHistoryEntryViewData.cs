/*
 * Wraps one ElementHistoryEntryViewData as a child view, so it can sit in the edit history
 * dialog's HistoryEntries collection.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormEditHistoryEntryViewData : ViewData
	{
		#region public ElementHistoryEntryViewData ElementHistoryEntryView

		[DataMember]
		[ViewDataChildView]
		public ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }

		#endregion
	}
}
