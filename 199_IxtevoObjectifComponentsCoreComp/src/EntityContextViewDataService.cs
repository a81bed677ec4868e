/*
 * Provides the view data service for EntityContextViewData over untyped entities; its copy step
 * transfers nothing from the entity.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class EntityContextViewDataService : EntityViewDataServiceBase<EntityContextViewData, object>
	{
		/// <summary>
		/// The body is empty, so the result carries only what the base class sets.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, EntityContextViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
		}
	}
}
