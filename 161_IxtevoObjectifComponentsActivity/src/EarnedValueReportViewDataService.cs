using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
	/// <summary>
	/// <para>
	/// Provides ViewData (de-)serialization for entities of type <see cref="Object"/>.
	/// </para>
	///
	/// <para>
	/// The ViewData type is <see cref="EarnedValueReportViewData"/>.
	/// </para>
	/// </summary>
	public class EarnedValueReportViewDataService : EntityViewDataServiceBase<EarnedValueReportViewData, object>
	{
		#region EntityViewDataServiceBase<EarnedValueReportViewData,object> overrides

		/// <summary>
		/// Report points carry no data taken from an entity; everything is filled in by the chart
		/// calculation, so this override copies nothing.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, EarnedValueReportViewData resultViewData, Object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			
		}

		#endregion
	}
}
