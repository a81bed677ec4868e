using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
	/// <summary>
	/// Represents a group of controls inside the <see cref="FormDesignerToolboxPaneData"/>
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormDesignerToolboxGroupViewData : ViewData
	{
		#region public ViewDataCollection<FormDesignerToolboxItemViewData> Items

		/// <summary>
		/// Items carry an explicit Position, so their display order comes from that value rather
		/// than from their order in this collection.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<FormDesignerToolboxItemViewData> Items { get; set; }

		#endregion

		#region public string Name

		/// <summary>
		/// Gets or sets the group title
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		#endregion
	}
}
