/*
 * Holds a named target setting with one flag, serialized as ViewData.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.SelectTargetSetting</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SelectTargetSettingViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary>
		/// Setting name; SelectTargetDialogData carries a SettingName string as well.
		/// </summary>
		[DataMember]
		public System.String Name { get; set; }

		/// <summary>
		/// Stated in the negative, while SelectTargetDialogData names its flag IsOpenDialog; false
		/// by default.
		/// </summary>
		[DataMember]
		public System.Boolean IsNotOpenDialog { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
