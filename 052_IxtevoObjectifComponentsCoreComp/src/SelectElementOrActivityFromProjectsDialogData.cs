/*
 * Feeds a dialog that picks an element or activity from projects: an optional preloaded entity
 * with its names and stereotype, plus one organization view whose projects and child organizations
 * form the tree to choose from.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.SelectElementOrActivityFromProjectsDialog</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SelectElementOrActivityFromProjectsDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary>
		/// Entity the dialog starts with; an EntityId, so its kind is not fixed by this type.
		/// </summary>
		[DataMember]
		public EntityId PreloadedEntityId { get; set; }

		/// <summary>
		/// Short form of the name, held beside the full name.
		/// </summary>
		[DataMember]
		public System.String ShortName { get; set; }

		/// <summary>
		/// Full name; null until set.
		/// </summary>
		[DataMember]
		public System.String Name { get; set; }

		/// <summary>
		/// Stereotype is given both by name and by id; nothing here keeps the two consistent.
		/// </summary>
		[DataMember]
		public System.String StereoTypeName { get; set; }

		/// <summary>
		/// Stereotype id matching the name above.
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }

		/// <summary>
		/// Single organization view marked as a child view; it nests project views and a lazy
		/// collection of child organizations.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public SelectElementOrActivityFromProjectsOrgViewData SelectElementOrActivityFromProjectsOrgView { get; set; }

		/// <summary> Contains all stereotype types arranged in an inheritance hierarchy. </summary>
		[DataMember]
		public System.String StereoTypeHierarchy { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
