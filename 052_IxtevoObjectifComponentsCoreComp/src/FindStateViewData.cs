using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.FindState</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class FindStateViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary> Identifier of the state </summary>
		[DataMember]
		public System.Int64 StateId { get; set; }

		/// <summary> Name of the state </summary>
		[DataMember]
		public System.String StateName { get; set; }

		/// <summary> Name of event to trigger </summary>
		[DataMember]
		public System.String EventName { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
