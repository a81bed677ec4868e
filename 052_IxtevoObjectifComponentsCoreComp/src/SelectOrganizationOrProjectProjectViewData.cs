using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.SelectOrganizationOrProjectProject</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SelectOrganizationOrProjectProjectViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary>
		/// Display name of the project leaf in the organization tree.
		/// </summary>
		[DataMember]
		public System.String Name { get; set; }

		/// <summary>
		/// Display name of the stereotype, sent next to StereoTypeId so the label needs no extra
		/// lookup.
		/// </summary>
		[DataMember]
		public System.String StereoTypeName { get; set; }

		/// <summary> Specifies the stereotype of this entity </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }

		/// <summary> Contains all stereotype types arranged in an inheritance hierarchy. </summary>
		[DataMember]
		public System.String StereoTypeHierarchy { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
