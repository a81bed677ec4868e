using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.ProductUserPropertyInfo</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ProductUserPropertyInfoData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary>  user property key </summary>
		[DataMember]
		public System.String Key { get; set; }

		/// <summary>  user property value </summary>
		[DataMember]
		public System.String Value { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
