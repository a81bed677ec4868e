using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
	/// <summary>
	/// Minimal form payload: the layout XAML string plus the context stereotype it applies to.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormDialogFormViewData : ViewData
	{
		#region public string FormLayout

		/// <summary>
		/// Gets a xaml string that represents the current dialog layout
		/// </summary>
		[DataMember]
		public string FormLayout { get; set; }

		#endregion

		#region public EntityId ContextStereoTypeId

		/// <summary>
		/// Gets the StereoTypeId of the Form context
		/// </summary>
		[DataMember]
		public EntityId ContextStereoTypeId { get; set; }

		#endregion
	}
}
