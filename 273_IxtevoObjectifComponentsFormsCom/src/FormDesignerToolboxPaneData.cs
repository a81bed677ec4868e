using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
	/// <summary>
	/// Represents a toolbox pane containig controls that can be used in form designer
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormDesignerToolboxPaneData : ViewData
	{
		#region public ViewDataCollection<FormDesignerToolboxGroupViewData> Groups

		/// <summary>
		/// The groups are child views, and each one holds its own ordered items.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollectionAttribute]
		public ViewDataCollection<FormDesignerToolboxGroupViewData> Groups { get; set; }

		#endregion
	}
}
