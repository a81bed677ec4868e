/*
 * Lists the drop operations a dialog offers, each as a nested view with a name and a description.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.SelectDropOperationDialog</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SelectDropOperationDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary>
		/// Marked as a child view collection of drop operation views; the type has no member for a
		/// chosen entry, so no selection is held here.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SelectDropOperationDialogDropOperationViewData> DropOperations { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
