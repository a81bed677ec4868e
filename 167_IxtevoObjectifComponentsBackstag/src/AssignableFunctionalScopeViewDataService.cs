/*
 * Maps FunctionalScope entities to AssignableFunctionalScopeViewData and back through three
 * overrides of EntityViewDataServiceBase. CopyFromEntity reads an existing scope, or only its
 * owner id when there is no scope yet. CreateEntity builds a new scope attached to its parent.
 * CopyToEntity persists the scope as it stands.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	public class AssignableFunctionalScopeViewDataService : EntityViewDataServiceBase<AssignableFunctionalScopeViewData, FunctionalScope>
	{
		protected override void CopyFromEntity(RiaSession session, AssignableFunctionalScopeViewData resultViewData, object parentEntity, FunctionalScope sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				// The stereotype hierarchy is resolved through the session and is left unset when
				// the scope has no stereotype.
				if (sourceEntity.StereoType != null)
					resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
				resultViewData.Name = sourceEntity.Name;
				if (sourceEntity.Owner != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				return;
			}
			// With no source entity, the only field filled is OwnerEntityId, taken from the
			// parent.
			if (parentEntity != null)
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
		}
		
		/// <summary>
		/// Persists targetEntity through session.SaveOrUpdate without reading any field of
		/// sourceViewData.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, FunctionalScope targetEntity, AssignableFunctionalScopeViewData sourceViewData)
		{
			session.SaveOrUpdate(targetEntity);
		}
		
		protected override FunctionalScope CreateEntity(RiaSession session, object parentEntity)
		{
			FunctionalScope result = null;
			
			// The parent's kind decides the link: a package becomes ParentPackage, and an element
			// gets the scope among its owned elements. A wrapper is unwrapped and tried again, and
			// any other parent yields null. parentEntity must not be null, because the wrapper
			// test calls its GetType.
			if (parentEntity is IPackage)
			{
				IPackage parent = (IPackage)parentEntity;
				result = new FunctionalScope();
				result.ParentPackage = parent;
			}
			else if (parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;
				result = new FunctionalScope();
				parent.AddItemToOwnedElements(result);
			}
			else if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
				result = this.CreateEntity(session, ((Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
			return result;
		}
	}
}
