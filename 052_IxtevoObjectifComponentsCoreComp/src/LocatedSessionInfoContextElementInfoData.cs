using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.LocatedSessionInfoContextElementInfo</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class LocatedSessionInfoContextElementInfoData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary> Name of the located element. </summary>
		[DataMember]
		public System.String Name { get; set; }

		/// <summary> Contains the path to the located element. </summary>
		[DataMember]
		public System.String Path { get; set; }

		/// <summary> Contains the possibility to switch to an alternative element / package. </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<LocatedSessionInfoContextElementInfoItemData> PossibleAlternatives { get; set; }

		/// <summary> Contains the id of the active project user contained by the second given session info context element. </summary>
		[DataMember]
		public EntityId ProjectUserId { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
