using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.LocatedSessionInfoContextElementInfoItem</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class LocatedSessionInfoContextElementInfoItemData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary> Name of the located element. </summary>
		[DataMember]
		public System.String Name { get; set; }

		/// <summary> Contains the path to the located element. </summary>
		[DataMember]
		public System.String Path { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
