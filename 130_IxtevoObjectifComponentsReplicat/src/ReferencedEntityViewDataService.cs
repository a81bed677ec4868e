/*
 * Declares the view data service for a referenced entity. CopyFromEntity has an empty body, so the
 * view data keeps its default values.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
	public class ReferencedEntityViewDataService : EntityViewDataServiceBase<ReferencedEntityViewData, object>
	{
		/// <summary>
		/// Ignores every argument; with object as the entity type, any source yields an untouched
		/// view data.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ReferencedEntityViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
		}
	}
}
