using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.SelectProjectUserWithRelativeWorkload</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SelectProjectUserWithRelativeWorkloadViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary> Full name of a database user </summary>
		[DataMember]
		public System.String DatabaseUserFullName { get; set; }

		/// <summary> Identifier of the database user </summary>
		[DataMember]
		public EntityId DatabaseUserId { get; set; }

		/// <summary>  work time in seconds </summary>
		[DataMember]
		public System.Int64 WorkingTime { get; set; }

		/// <summary>  User who can add code reviews   </summary>
		[DataMember]
		public EntityId UserId { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
