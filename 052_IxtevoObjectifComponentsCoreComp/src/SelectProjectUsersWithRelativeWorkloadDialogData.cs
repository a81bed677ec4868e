/*
 * Carries the project users offered in a workload dialog plus the ids of those selected
 * beforehand.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.SelectProjectUsersWithRelativeWorkloadDialog</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SelectProjectUsersWithRelativeWorkloadDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary>
		/// Each user view carries a database user id and full name, working time in seconds and a
		/// user id.
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SelectProjectUserWithRelativeWorkloadViewData> ProjectUsers { get; set; }

		/// <summary>
		/// Ids are strings while the user views hold EntityId values, so matching preselection to a
		/// user needs a conversion this type does not make; null until set.
		/// </summary>
		[DataMember]
		public List<string> PreSelectedProjectUserIds { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
