using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.ElementLocator</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ElementLocatorViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary> Element path is an session info element reference representation without a package. </summary>
		[DataMember]
		public System.String ElementPath { get; set; }

		/// <summary> Can locate an element. </summary>
		[DataMember]
		public System.String ElementIdentifier { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
