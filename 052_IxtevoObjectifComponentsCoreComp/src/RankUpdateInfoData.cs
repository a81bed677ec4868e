/*
 * Pairs a set of entity ids with one rank value, sent as a serializable ViewData.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.RankUpdateInfo</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class RankUpdateInfoData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary>
		/// Plain List rather than a ViewDataCollection, so the ids carry no child view marking;
		/// duplicates and null are not checked here.
		/// </summary>
		[DataMember]
		public List<EntityId> EntitiesToUpdate { get; set; }

		/// <summary>
		/// One 64-bit rank shared by all listed ids, as the type has no per-entity rank; zero when
		/// never set.
		/// </summary>
		[DataMember]
		public System.Int64 RankToSet { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
