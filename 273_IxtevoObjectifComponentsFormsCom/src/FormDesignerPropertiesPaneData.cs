using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
	/// <summary>
	/// Properties pane with two presenters. The secondary presenter may be null when no temporary
	/// preview is shown.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormDesignerPropertiesPaneData : ViewData
	{
		#region public FormDesignerPropertiesPresenterViewData PrimaryPresenter

		/// <summary>
		/// Gets the properties pane's primary presenter
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public FormDesignerPropertiesPresenterViewData PrimaryPresenter { get; set; }

		#endregion

		#region public FormDesignerPropertiesPresenterViewData SecondaryPresenter

		/// <summary>
		/// Gets the properties pane's secondary presenter (e.g. a temporary preview of Master-Detail)
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public FormDesignerPropertiesPresenterViewData SecondaryPresenter { get; set; }

		#endregion
	}
}
