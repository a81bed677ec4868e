using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.Core.Model.ArtefactImportSetting</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ArtefactImportSettingViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary> Represents the name of the setting which is need to be changed. </summary>
		[DataMember]
		public System.String SettingKey { get; set; }

		/// <summary> Parent element id. </summary>
		[DataMember]
		public EntityId ParentElementId { get; set; }

		/// <summary> The name of the artefact for witch the setting should be changed. </summary>
		[DataMember]
		public System.String ArtefactName { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
