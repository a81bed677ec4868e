/*
 * Holds the content of an import log dialog as free log text plus a list of entry views, both
 * serialized under the data contract namespace shared by the core view data.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.ImportLogDialog</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ImportLogDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary>
		/// The whole log as one string, held apart from the entry list; nothing here keeps the two
		/// in step.
		/// </summary>
		[DataMember]
		public System.String LogText { get; set; }

		/// <summary>
		/// Marked as a child view collection, so entries travel as nested ViewData rather than
		/// plain values; null until assigned.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ImportLogEntryViewData> LogEntriesList { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
