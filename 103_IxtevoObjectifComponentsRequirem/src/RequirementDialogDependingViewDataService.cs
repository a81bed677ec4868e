/*
 * Maps a DependsReqRship relationship to and from the dialog's "depending" view data, seen from
 * the requirement that others depend on. Reading fills SourceRequirement from the relationship's
 * ClientRequirement and OwnerEntityId from its ServerRequirement. For a new, empty record, it
 * fills them from the parent entity instead. Saving resolves or inserts the edited requirement
 * before it stores the relationship. CreateEntity builds a new relationship whose parent is the
 * source requirement and whose ServerRequirement is the owner, and it falls back to the plain
 * parent-based overload when no requirement owner is known.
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
    /// <summary>
    /// Mirror of the depends-on service from the other end: the dialog shows the ClientRequirement
    /// as SourceRequirement and the ServerRequirement as the owner.
    /// </summary>
    public class RequirementDialogDependingViewDataService : EntityAndRevisionViewDataServiceBase<RequirementDialogDependingViewData, DependsReqRship, DependsReqRshipRevision>
	{
        
        protected override void CopyFromEntity(RiaSession session, RequirementDialogDependingViewData resultViewData, object parentEntity,
            DependsReqRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Nested view data is loaded one level shallower, and the result is clamped at zero:
            // depth 3 gives 2, while depth 1 and depth 0 both give 0.
            var newDepth = Math.Max(0, depth - 1);
            var realParent = parentEntity;

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only when depth is 1, so they travel with the
                // nested requirement, which is queried at depth 0. At any other depth they stay
                // null.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                if (sourceEntity.ClientRequirement != null)
                {
                    // The client side of the relationship is the requirement shown as the dialog's
                    // source.
                    resultViewData.SourceRequirement = ViewDataServiceFactory.QueryViewData<ReqDialogRequirementViewData>(session, sourceEntity.ClientRequirement, newDepth, filter, grandChildCounts);
                }

                if (sourceEntity.ServerRequirement != null)
                {
                    // The server side is the requirement that owns this dialog row, so only its id
                    // is kept.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ServerRequirement);
				}
            }
            else
            {
                // No relationship exists yet. The owner id comes from the parent, and a fresh
                // SourceRequirement is initialised against that same parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.SourceRequirement = ViewDataServiceFactory.InitViewData<ReqDialogRequirementViewData>(session, realParent, newDepth, filter);
            }
        }
        
        /// <summary>
        /// Revisions fill only SourceRequirement. OwnerEntityId is never set here, and a null
        /// revision leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RequirementDialogDependingViewData resultViewData, object parentEntity, DependsReqRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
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

                if (sourceEntity.ClientRequirement != null)
                {
                    resultViewData.SourceRequirement = ViewDataServiceFactory.QueryViewData<ReqDialogRequirementViewData>(session, sourceEntity.ClientRequirement, newDepth, filter, grandChildCounts);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, DependsReqRship targetEntity, RequirementDialogDependingViewData sourceViewData)
        {
            // Clearing the requirement in the dialog detaches the client side of the relationship.
            if (sourceViewData.SourceRequirement == null)
            {
				targetEntity.ClientRequirement = null;
			}
			else
            {
				// A requirement that has not been saved yet is inserted first, so that it has an
				// id from which the entity can be loaded.
				if (sourceViewData.SourceRequirement.IsTransient)
				{
					var newId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SourceRequirement);
					targetEntity.ClientRequirement = EntityService.QueryEntity<Requirement>(session, newId);
				}
				else
				{
					// The entity is reloaded only when the link is unset or points at a different
					// id. The requirement's edits are pushed through UpdateViewData in both cases.
					if (targetEntity.ClientRequirement == null || sourceViewData.SourceRequirement.EntityId != EntityService.GetEntityId(session, targetEntity.ClientRequirement))
					{
						targetEntity.ClientRequirement = EntityService.QueryEntity<Requirement>(session, sourceViewData.SourceRequirement.EntityId);
					}

					ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SourceRequirement);
				}
			}

			// The relationship is saved last, after the requirement it references has been
			// resolved or inserted.
			session.SaveOrUpdate(targetEntity);
        }

        protected override DependsReqRship CreateEntity(RiaSession session, object parentEntity, RequirementDialogDependingViewData sourceViewData)
        {
            DependsReqRship entity;

            // This path is taken only when the owner id names the Requirement type by its full
            // type name.
            if (sourceViewData.OwnerEntityId != null && sourceViewData.OwnerEntityId.EntityTypeId == typeof(Requirement).FullName)
            {
                // The relationship is parented under the source requirement taken from the view
                // data, and the owner becomes its ServerRequirement.
                entity = CreateEntity(session, EntityService.QueryEntity<Requirement>(session, sourceViewData.SourceRequirement.EntityId));
                entity.ServerRequirement = EntityService.QueryEntity<Requirement>(session, sourceViewData.OwnerEntityId);
            }
            else
            {
                // Without a requirement owner, parenting depends on the type of parentEntity
                // alone.
                entity = CreateEntity(session, parentEntity);
            }
			// Each new relationship gets the global stereotype registered for DependsReqRship and
			// an empty name.
			entity.StereoType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(DependsReqRship));

            entity.Name = string.Empty;
            return entity;
        }

        /// <summary>
        /// The checks run in order: a Requirement parent sets ParentRequirement, and an IElement
        /// parent is set on the underlying Instance. A wrapper is unwrapped through GetInstance and
        /// checked again. The result is null when no case matches.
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
