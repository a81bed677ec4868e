using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
	/// <summary>
	/// Represents the Select Property modal dialog
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormSelectPropertyDialogData : ViewData
	{
		#region public System.String ContextStereoTypeName

		/// <summary>
		/// Display name that belongs with ContextStereoTypeId.
		/// </summary>
		[DataMember]
		public string ContextStereoTypeName { get; set; }

		#endregion

		#region public EntityId ContextStereoTypeId

		/// <summary>
		/// Stereotype whose properties are offered for selection.
		/// </summary>
		[DataMember]
		public EntityId ContextStereoTypeId { get; set; }

		#endregion

		#region public ViewDataCollection<FormPropertyViewData> FormProperties

		/// <summary>
		/// Gets a system collection of non-owning properties - <see cref="FormPropertyViewData"/> objects
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<FormPropertyViewData> FormProperties { get; set; }

		#endregion

		#region public ViewDataCollection<FormJoinViewData> FormJoins

		/// <summary>
		/// Gets the collection of owned properties - <see cref="FormJoinViewData"/> objects
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<FormJoinViewData> FormJoins { get; set; }

		#endregion
	}
}
