/*
 * Maps a containment link between requirements (ContainsReqRship) and its revision to and from
 * dialog view data. Reading produces an owner id plus nested view data for the target requirement,
 * built one depth level lower through ViewDataServiceFactory. Writing resolves or inserts the
 * target requirement, pushes its nested view data back, then saves the link. New links are created
 * under a requirement, an element or a wrapper that is unwrapped first, and get an empty name, a
 * global stereotype and a source requirement at creation.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class RequirementDialogContainedViewDataService : EntityAndRevisionViewDataServiceBase<RequirementDialogContainedViewData, ContainsReqRship, ContainsReqRshipRevision>
    {
        protected override void CopyFromEntity(RiaSession session, RequirementDialogContainedViewData resultViewData, Object parentEntity, ContainsReqRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Nested data is read one level shallower, clamped at zero: depth 2 gives the target
            // requirement depth 1, and depth 0 stays 0 instead of becoming -1.
            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only when this link is the last level expanded
                // (depth 1), keyed by the link's own id, and handed to the target requirement's
                // view data; at any other depth null is passed.
                if (depth == 1)
                {
                    // Query the counts for the children of the edges
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                if (sourceEntity.TargetRequirement != null)
                {
                    resultViewData.TargetRequirement = ViewDataServiceFactory.QueryViewData<ReqDialogRequirementViewData>(session, sourceEntity.TargetRequirement, childDepth, filter, grandChildCounts);
                }

                if (sourceEntity.Parent != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // With no link, the dialog gets an empty target requirement initialised against
                // the parent entity; this call runs even when parentEntity is null.
                resultViewData.TargetRequirement = ViewDataServiceFactory.InitViewData<ReqDialogRequirementViewData>(session, parentEntity, childDepth, filter);
            }
        }

        /// <summary>
        /// Reads a stored revision like CopyFromEntity but never sets an owner id, and a null
        /// revision leaves the view data unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RequirementDialogContainedViewData resultViewData, Object parentEntity, ContainsReqRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    // Query the counts for the children of the edges
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                if (sourceEntity.TargetRequirement != null)
                {
                    resultViewData.TargetRequirement = ViewDataServiceFactory.QueryViewData<ReqDialogRequirementViewData>(session, sourceEntity.TargetRequirement, childDepth, filter, grandChildCounts);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, ContainsReqRship targetEntity, RequirementDialogContainedViewData sourceViewData)
        {
            // The target is resolved in one of three ways: cleared when the view data has none,
            // inserted first when it is transient so the stored requirement can be loaded by its
            // new id, or reused when it already exists.
            if (sourceViewData.TargetRequirement == null)
            {
                targetEntity.TargetRequirement = null;
            }
            else if (sourceViewData.TargetRequirement.IsTransient)
            {
                EntityId newEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.TargetRequirement);
                targetEntity.TargetRequirement = EntityService.QueryEntity<Requirement>(session, newEntityId);
            }
            else
            {
                // The link is repointed only when it has no target or its target's id differs from
                // the view data's; in both cases the nested requirement's edits are then written
                // through UpdateViewData.
                if (targetEntity.TargetRequirement == null || sourceViewData.TargetRequirement.EntityId != EntityService.GetEntityId(session, targetEntity.TargetRequirement))
                {
                    targetEntity.TargetRequirement = EntityService.QueryEntity<Requirement>(session, sourceViewData.TargetRequirement.EntityId);
                }

                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.TargetRequirement);
            }

            // The link is saved only after its target has been resolved, so it is stored with its
            // final target.
            session.SaveOrUpdate(targetEntity);
        }

        protected override ContainsReqRship CreateEntity(RiaSession session, Object parentEntity, RequirementDialogContainedViewData sourceViewData)
        {
            ContainsReqRship entity = CreateEntity(session, parentEntity);

            //When we add a new entity, we have to initialize the mandatory fields, because the data are not filled later.
            entity.Name = String.Empty;
            // The stereotype is the global one for the base type of the entity's runtime type.
            entity.StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, entity.GetType().BaseType);
            // Copies whatever Parent the two-argument CreateEntity set, which is the requirement
            // when the parent entity was a Requirement.
            entity.SourceRequirement = entity.Parent;

            return entity;
        }

        protected override ContainsReqRship CreateEntity(RiaSession session, Object parentEntity)
        {
            ContainsReqRship reqRship = null;
            // Parent types are tested in order and the first match wins; a wrapper is unwrapped
            // and retried recursively, and any other type yields null.
            if (parentEntity is Requirement)
            {
                Requirement req = (Requirement)parentEntity;
                reqRship = new ContainsReqRship(session);
                reqRship.Parent = req;
            }
            else if (parentEntity is Entities.IElement)
            {
                Entities.IElement element = (Entities.IElement)parentEntity;
                reqRship = new ContainsReqRship(session);
                reqRship.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                reqRship = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return reqRship;
        }
    }
}
