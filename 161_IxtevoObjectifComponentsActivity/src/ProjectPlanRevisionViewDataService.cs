/*
 * Maps a revision point onto a ProjectPlanRevisionViewData by copying its id and time, and records
 * the parent as owner when one is given; with no source entity, nothing is set.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
	/// <summary>
	/// <para>
	/// Provides ViewData (de-)serialization for entities of type <see cref="RevisionPoint"/>.
	/// </para>
	///
	/// <para>
	/// The ViewData type is <see cref="ProjectPlanRevisionViewData"/>.
	/// </para>
	/// </summary>
	public class ProjectPlanRevisionViewDataService : EntityViewDataServiceBase<ProjectPlanRevisionViewData,RevisionPoint>
	{
		#region EntityViewDataServiceBase<ProjectPlanRevisionViewData,RevisionPoint> overrides

		protected override void CopyFromEntity(RiaSession session, ProjectPlanRevisionViewData resultViewData, Object parentEntity, RevisionPoint sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.RevisionPointId = sourceEntity.Id;
			}
            if (sourceEntity != null)
			{
				resultViewData.Date = sourceEntity.Time;
				
				// Unlike the other services here, a null source does not fall back to the parent,
				// so the owner id is set only when both the source and the parent are present.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
				}
			}
		}

		#endregion
	}
}
