using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.SelectViewGroupDialog</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SelectViewGroupDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary> Preselect entity. Consists of EntityKind ViewGroup or ElementPackage </summary>
		[DataMember]
		public EntityId PreloadedEntityId { get; set; }

		/// <summary>
		/// Root node of the project tree that the view groups are chosen from.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public SelectViewGroupDialogProjectRootViewData ProjectElement { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
