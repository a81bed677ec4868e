using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.SelectOrganizationOrProjectOrganization</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SelectOrganizationOrProjectOrganizationViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary>
		/// Display name of the organization node in the selection tree.
		/// </summary>
		[DataMember]
		public System.String Name { get; set; }

		/// <summary>
		/// Display name of the stereotype. It is sent next to StereoTypeId so the tree can show the
		/// name without a second lookup.
		/// </summary>
		[DataMember]
		public System.String StereoTypeName { get; set; }

		/// <summary> Specifies the stereotype of this entity </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }

		/// <summary> Children in hierarchy </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SelectOrganizationOrProjectOrganizationViewData> ChildOrganizations { get; set; }

		/// <summary> Child projects </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SelectOrganizationOrProjectProjectViewData> Projects { get; set; }

		/// <summary> Contains all stereotype types arranged in an inheritance hierarchy. </summary>
		[DataMember]
		public System.String StereoTypeHierarchy { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
