/*
 * Feeds a dialog for choosing organization elements, holding a preselected target and an extension
 * collection of packages typed only as the ViewData base.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.SelectOrganizationElementsDialog</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SelectOrganizationElementsDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary> Preselect entity. Supplies the target. </summary>
		[DataMember]
		public EntityId PreloadedEntityId { get; set; }

		/// <summary>
		/// Typed as base ViewData and marked as a lazy extension collection, so any ViewData
		/// subclass can appear in it.
		/// </summary>
		[DataMember]
		[LazyViewDataChildViewExtensionCollection]
		public LazyViewDataCollection<ViewData> Packages { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
