using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
	/// <summary>
	/// A property group can hold both items and nested subgroups. Its Position orders it within its
	/// view.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormDesignerPropertiesGroupViewData : ViewData
	{
		#region public ViewDataCollection<FormDesignerPropertiesItemViewData> Items

		/// <summary>
		/// Items that belong directly to this group, separate from those held in SubGroups.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<FormDesignerPropertiesItemViewData> Items { get; set; }

		#endregion

		#region public string Name

		/// <summary>
		/// Gets or sets the group name
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		#endregion

		#region public ViewDataCollection<FormDesignerPropertiesSubGroupViewData> SubGroups

		/// <summary>
		/// Gets the collection of <see cref="FormDesignerPropertiesSubGroupViewData"/> objects
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<FormDesignerPropertiesSubGroupViewData> SubGroups { get; set; }

		#endregion

		#region public System.Int64 Position

		/// <summary>
		/// Returns the position of this container within a view
		/// </summary>
		[DataMember]
		public long Position { get; set; }

		#endregion
	}
}
