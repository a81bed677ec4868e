/*
 * Lists the system stereotypes a dialog offers, as one child view collection and no other state.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.SelectStereoTypesDialog</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SelectStereoTypesDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary>
		/// Holds SystemStereoTypeSimpleViewData entries; no selected entry is held in this type.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SystemStereoTypeSimpleViewData> StereoTypes { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
