using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.SelectElementOrActivityFromProjectsProject</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SelectElementOrActivityFromProjectsProjectViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary>  Unique project identifier, not sortable </summary>
		[DataMember]
		public System.String ShortName { get; set; }

		/// <summary>
		/// Display name of the project. ShortName holds the unique identifier.
		/// </summary>
		[DataMember]
		public System.String Name { get; set; }

		/// <summary>  Child activities </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CoreActivityViewData> RootActivities { get; set; }

		/// <summary>
		/// Packages of the project loaded lazily as extension child views of the base ViewData
		/// type.
		/// </summary>
		[DataMember]
		[LazyViewDataChildViewExtensionCollection]
		public LazyViewDataCollection<ViewData> Packages { get; set; }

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

		#endregion


		#region Behavior

		#endregion

	}

}
