/*
 * Describes one candidate target in the target selection dialog's list.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.SelectTargetDialogSettingElement</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SelectTargetDialogSettingElementViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary>
		/// Identifies the target; the dialog's SelectedTargetId has the same EntityId type.
		/// </summary>
		[DataMember]
		public EntityId TargetId { get; set; }

		/// <summary>
		/// Target's name; null until set.
		/// </summary>
		[DataMember]
		public System.String TargetName { get; set; }

		/// <summary>
		/// Name of the context holding the target, kept beside the name so targets with equal names
		/// can still be told apart.
		/// </summary>
		[DataMember]
		public System.String TargetContextName { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
