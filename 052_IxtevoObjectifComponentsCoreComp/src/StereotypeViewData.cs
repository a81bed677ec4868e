/*
 * Carries only a stereotype's name in the data contract; the class is StereoTypeViewData despite
 * the lowercase t in its file name.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.Stereotype.Model.Stereotype</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class StereoTypeViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary>
		/// Stereotype name; null until set.
		/// </summary>
		[DataMember]
		public System.String Name { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
