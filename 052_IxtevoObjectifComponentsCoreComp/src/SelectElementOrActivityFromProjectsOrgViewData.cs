using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.SelectElementOrActivityFromProjectsOrg</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SelectElementOrActivityFromProjectsOrgViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary>  Tells the Element GUI whether this Organization is active or inactive </summary>
		[DataMember]
		public OrganizationKind OrganizationKind { get; set; }

		/// <summary>  Organization's internal name. Not sortable </summary>
		[DataMember]
		public System.String ShortName { get; set; }

		/// <summary>
		/// Display name of the organization. ShortName holds the internal name.
		/// </summary>
		[DataMember]
		public System.String Name { get; set; }

		/// <summary>  Direct child projects in this Organization </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SelectElementOrActivityFromProjectsProjectViewData> Projects { get; set; }

		/// <summary>  Direct children organizations in hierarchy </summary>
		[DataMember]
		[LazyViewDataChildViewCollection]
		public LazyViewDataCollection<SelectElementOrActivityFromProjectsOrgViewData> ChildOrganizations { get; set; }

		/// <summary>
		/// Display name of the stereotype, sent next to StereoTypeId.
		/// </summary>
		[DataMember]
		public System.String StereoTypeName { get; set; }

		/// <summary> Specifies the stereotype of this entity </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }

		/// <summary> Contains all stereotype types arranged in an inheritance hierarchy. </summary>
		[DataMember]
		public System.String StereoTypeHierarchy { get; set; }

		/// <summary>
		/// Packages of the organization loaded lazily as extension child views. Entries are of the
		/// base ViewData type, so consumers have to check the concrete type.
		/// </summary>
		[DataMember]
		[LazyViewDataChildViewExtensionCollection]
		public LazyViewDataCollection<ViewData> Packages { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
