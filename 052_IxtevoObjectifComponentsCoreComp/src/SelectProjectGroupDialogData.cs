/*
 * Carries a project group dialog's preselected entity and its available project groups.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.SelectProjectGroupDialog</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SelectProjectGroupDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary>
		/// Entity to preselect; an EntityId, so its kind is not fixed here.
		/// </summary>
		[DataMember]
		public EntityId PreloadedEntityId { get; set; }

		/// <summary>
		/// Extension collection of base ViewData, so groups of differing view types fit; unlike the
		/// packages elsewhere it is a plain ViewDataCollection, not a lazy one.
		/// </summary>
		[DataMember]
		[ViewDataChildViewExtensionCollection]
		public ViewDataCollection<ViewData> ProjectGroups { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
