using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.QueryStereoType</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class QueryStereoTypeViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary> Name of the stereotype to query for </summary>
		[DataMember]
		public System.String Name { get; set; }

		/// <summary>  the object type to query for </summary>
		[DataMember]
		public System.String ObjectifType { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
