/*
 * Maps a system context element, or one of its revisions, into node view data that carries scalar
 * fields, the stereotype id and name, and the owner id. CopyToEntity ignores query-only data and
 * schedules an automatic revision when the name changes. It then writes the fields back and
 * resolves the stereotype from its id. CreateEntity attaches a new element to a package, pattern
 * or element parent, unwrapping entity wrappers first.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	public class SystemContextElementNodeSemanticViewDataService : EntityAndRevisionViewDataServiceBase<SystemContextElementNodeSemanticViewData, SystemContextElement, SystemContextElementRevision>
	{
		/// <summary>
		/// With no source element, only the owner id is filled, taken from parentEntity.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, SystemContextElementNodeSemanticViewData resultViewData, object parentEntity, SystemContextElement sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Description = sourceEntity.Description;
				resultViewData.IsNotWithinContext = sourceEntity.IsNotWithinContext;
				resultViewData.Photo = sourceEntity.Photo;
				resultViewData.Name = sourceEntity.Instance.Name;
				// The stereotype is optional; without one, StereoTypeId and StereoTypeName keep
				// their defaults.
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				// Each return ends the method once an owner is found, which makes a package owner
				// win over a pattern owner.
				if (sourceEntity.Parent != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
					return;
				}
				if (sourceEntity.ParentAsPattern != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
					return;
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, SystemContextElement targetEntity, SystemContextElementNodeSemanticViewData sourceViewData)
		{
			// Query-only view data is never written back, so no revision is scheduled and no save
			// happens.
			if (sourceViewData.IsQueryOnly)
			{
				return;
			}

			// The comparison runs before the new name is assigned below, so an automatic revision
			// is scheduled for transaction commit only when the name actually changes.
			if (targetEntity.Name != sourceViewData.Name)
			{
				CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity);
			}

			targetEntity.Description = sourceViewData.Description;
			targetEntity.IsNotWithinContext = sourceViewData.IsNotWithinContext;
			targetEntity.Instance.Name = sourceViewData.Name;
			// The stereotype is resolved from the id each time, so the id in the view data
			// determines what is stored.
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Same parent dispatch as the other services: package, then pattern, then element, then
		/// wrapper recursion; any other parent yields null.
		/// </summary>
		protected override SystemContextElement CreateEntity(RiaSession session, object parentEntity)
		{
			SystemContextElement result = null;

			if (parentEntity is IPackage)
			{
				var parentPackage = (IPackage)parentEntity;
				result = new SystemContextElement(session);
				result.Parent = parentPackage;
			}
			else if (parentEntity is Pattern)
			{
				var parentPattern = (Pattern)parentEntity;
				result = new SystemContextElement(session);
				result.ParentAsPattern = parentPattern;
			}
			else if (parentEntity is IElement)
			{
				var parentElement = (IElement) parentEntity;
				result = new SystemContextElement(session);
				result.Instance.Parent = parentElement;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}

		/// <summary>
		/// The revision variant copies the same fields but sets no owner id, whatever parentEntity
		/// is.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, SystemContextElementNodeSemanticViewData resultViewData, object parentEntity, SystemContextElementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Description = sourceEntity.Description;
				resultViewData.IsNotWithinContext = sourceEntity.IsNotWithinContext;
				resultViewData.Photo = sourceEntity.Photo;
				resultViewData.Name = sourceEntity.Instance.Name;
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
			}
		}
	}
}
