/*
 * Carries a target selection dialog: candidate setting elements, the chosen target id, the setting
 * name, and flags for an open-dialog option with its localization key.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.SelectTargetDialog</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SelectTargetDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary>
		/// Each candidate has a target id, a name and a context name.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SelectTargetDialogSettingElementViewData> SettingElementViews { get; set; }

		/// <summary>
		/// Chosen target; compare it against the TargetId of the candidates.
		/// </summary>
		[DataMember]
		public EntityId SelectedTargetId { get; set; }

		/// <summary>
		/// Name of the setting the target belongs to.
		/// </summary>
		[DataMember]
		public System.String SettingName { get; set; }

		/// <summary>
		/// Whether the open-dialog option may be chosen, separate from whether it is chosen.
		/// </summary>
		[DataMember]
		public System.Boolean IsOpenDialogSelectable { get; set; }

		/// <summary>
		/// Current open-dialog choice; false by default.
		/// </summary>
		[DataMember]
		public System.Boolean IsOpenDialog { get; set; }

		/// <summary>
		/// Key for the open-dialog option's localized text.
		/// </summary>
		[DataMember]
		public System.String OpenDialogLocalizationKey { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
