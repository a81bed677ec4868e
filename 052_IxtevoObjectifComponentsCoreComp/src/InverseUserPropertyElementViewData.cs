using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.InverseUserPropertyElement</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class InverseUserPropertyElementViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary> Holds a copy of the Element's Id. </summary>
		[DataMember]
		public EntityId ElementId { get; set; }

		/// <summary> Holds a copy of the Name of the Element if it exists. </summary>
		[DataMember]
		public System.String Name { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
