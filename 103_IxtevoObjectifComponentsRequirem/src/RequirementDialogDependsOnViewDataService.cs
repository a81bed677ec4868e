/*
 * Maps a DependsReqRship relationship to and from the dialog's "depends on" view data, seen from
 * the requirement that depends on another. Reading fills TargetRequirement from the relationship's
 * ServerRequirement and OwnerEntityId from its ParentRequirement. For a new record, it fills them
 * from the parent entity instead. Saving resolves or inserts the edited target requirement before
 * it stores the relationship. CreateEntity parents a new relationship under the owner requirement
 * and also makes that requirement the ClientRequirement, and it falls back to parent-type dispatch
 * otherwise.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class RequirementDialogDependsOnViewDataService : EntityAndRevisionViewDataServiceBase<RequirementDialogDependsOnViewData, DependsReqRship, DependsReqRshipRevision>
    {
        
        protected override void CopyFromEntity(RiaSession session, RequirementDialogDependsOnViewData resultViewData, object parentEntity, DependsReqRship sourceEntity, 
            Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The depth drops by one for nested data and never goes below zero; for example, depth
            // 2 gives 1.
            var newDepth = Math.Max(0, depth - 1);
            var realParent = parentEntity;

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are computed only at depth 1 and are handed to the target
                // requirement, which is loaded at depth 0.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                if (sourceEntity.ServerRequirement != null)
                {
                    // The server side of the relationship is the requirement depended upon, shown
                    // as the target.
                    resultViewData.TargetRequirement = ViewDataServiceFactory.QueryViewData<ReqDialogRequirementViewData>(session, sourceEntity.ServerRequirement, newDepth, filter, grandChildCounts);
                }

                if (sourceEntity.ParentRequirement != null)
                {
                    // The owner is read from ParentRequirement, not from ClientRequirement.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentRequirement);
		        }
            }
            else
            {
                // For a missing relationship, the owner id comes from the parent, and
                // TargetRequirement is initialised against that parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.TargetRequirement = ViewDataServiceFactory.InitViewData<ReqDialogRequirementViewData>(session, realParent, newDepth, filter);
            }
        }
        
        /// <summary>
        /// Only TargetRequirement is copied from a revision, and OwnerEntityId stays unset.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RequirementDialogDependsOnViewData resultViewData, object parentEntity, DependsReqRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            var newDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
				if (depth == 1)
        		{
        			var entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
        		}

                if (sourceEntity.ServerRequirement != null)
                {
                    resultViewData.TargetRequirement = ViewDataServiceFactory.QueryViewData<ReqDialogRequirementViewData>(session, sourceEntity.ServerRequirement, newDepth, filter, grandChildCounts);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, DependsReqRship targetEntity, RequirementDialogDependsOnViewData sourceViewData)
        {
            // A null target removes the server side of the relationship.
            if (sourceViewData.TargetRequirement == null)
            {
				targetEntity.ServerRequirement = null;
			}
			else
            {
				// An unsaved target is inserted through its own view data service, and the
				// returned id is used to load the entity.
				if (sourceViewData.TargetRequirement.IsTransient)
				{
					var newId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.TargetRequirement);
					targetEntity.ServerRequirement = EntityService.QueryEntity<Requirement>(session, newId);
				}
				else
				{
					// The entity is re-queried only when the target id changed or no target was
					// set. UpdateViewData still saves the target's edited fields.
					if (targetEntity.ServerRequirement == null || sourceViewData.TargetRequirement.EntityId != EntityService.GetEntityId(session, targetEntity.ServerRequirement))
					{
						targetEntity.ServerRequirement = EntityService.QueryEntity<Requirement>(session, sourceViewData.TargetRequirement.EntityId);
					}

					ViewDataServiceFactory.UpdateViewData(session, sourceViewData.TargetRequirement);
				}
			}
			// The relationship is saved after its target reference is settled.
			session.SaveOrUpdate(targetEntity);
        }

        protected override DependsReqRship CreateEntity(RiaSession session, object parentEntity, RequirementDialogDependsOnViewData sourceViewData)
        {
            DependsReqRship entity;
            // An owner of type Requirement, matched by full type name, becomes both the parent and
            // the client of the new relationship.
            if (sourceViewData.OwnerEntityId != null && sourceViewData.OwnerEntityId.EntityTypeId == typeof(Requirement).FullName)
            {
                // The owner is queried twice, once for parenting and once for ClientRequirement.
                // TargetRequirement is not read here.
                entity = CreateEntity(session, EntityService.QueryEntity<Requirement>(session, sourceViewData.OwnerEntityId));
                entity.ClientRequirement = EntityService.QueryEntity<Requirement>(session, sourceViewData.OwnerEntityId);
            }
            else
            {
                // With no requirement owner, the parent entity decides where the relationship
                // lives.
                entity = CreateEntity(session, parentEntity);
            }
			// New relationships receive the global DependsReqRship stereotype and an empty name.
			entity.StereoType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(DependsReqRship));

            entity.Name = string.Empty;
            return entity;
        }

        /// <summary>
        /// A Requirement parent is matched first, then an IElement parent, then a domain wrapper
        /// that is unwrapped and retried. Any other parent yields null.
        /// </summary>
        protected override DependsReqRship CreateEntity(RiaSession session, object parentEntity)
        {
            DependsReqRship result = null;
            var reqParent = parentEntity as Requirement;
            var iElementParent = parentEntity as EntityComponent.Entities.IElement;
            if (reqParent != null)
            {
                result = new DependsReqRship(session)
                {
                    ParentRequirement = reqParent
                };
            }
            else if (iElementParent != null)
            {
                result = new DependsReqRship(session);
                result.Instance.Parent = iElementParent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
