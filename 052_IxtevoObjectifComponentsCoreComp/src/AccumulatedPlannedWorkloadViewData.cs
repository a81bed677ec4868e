using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.AccumulatedPlannedWorkload</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class AccumulatedPlannedWorkloadViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary> Work load in seconds stored as a 64bit signed integer number. </summary>
		[DataMember]
		public System.Int64 AccumulatedPlannedWorkload { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
