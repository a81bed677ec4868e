/*
 * Describes one entry in the drop operation dialog's collection with two serialized strings and no
 * behavior.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.SelectDropOperationDialogDropOperation</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SelectDropOperationDialogDropOperationViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary>
		/// Operation name; null until set and not validated here.
		/// </summary>
		[DataMember]
		public System.String Name { get; set; }

		/// <summary>
		/// Longer text for the same operation, kept apart from the name so each can be read alone.
		/// </summary>
		[DataMember]
		public System.String Description { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
