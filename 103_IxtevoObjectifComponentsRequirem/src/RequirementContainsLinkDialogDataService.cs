/*
 * Maps a requirement containment link entity to and from its dialog view data. The link holds one
 * ContainsReqRship relationship, which appears in the dialog as the nested SemanticElement. An
 * existing link may sit on a requirements diagram or on a block diagram, and CopyFromEntity takes
 * its owner from whichever is set. A new link takes its owner from the caller's parent, along with
 * initialised relationship view data. CopyToEntity inserts, swaps or updates the relationship and
 * then saves the link. CreateEntity picks the attachment from the parent's kind, and the order of
 * its type tests decides which branch wins.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices.ContextServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    /// <summary>
    /// Service for RequirementContainsLinkDialogData ViewData.
    /// </summary>
    public class RequirementContainsLinkDialogDataService : EntityViewDataServiceBase<RequirementContainsLinkDialogData, RequirementContainsLink>
    {
        protected override void CopyFromEntity(RiaSession session, RequirementContainsLinkDialogData resultViewData, Object parentEntity, RequirementContainsLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Nested view data is loaded one level shallower, clamped at zero: depth 2 gives 1,
            // depth 1 gives 0, and depth 0 stays 0.
            int transformedDepth = Math.Max(0, depth - 1);
            Object parent = parentEntity;
            if (sourceEntity != null && sourceEntity.ContainsReqRship != null)
            {
                // Looks up the relationship's element context with a parent search before the
                // dialog data is built.
                RiaContextService.GetElementContext<object>(session, EntityService.GetEntityId(session, sourceEntity.ContainsReqRship), ContextSearchOption.Parents);
            }
            if (sourceEntity != null)
            {
                GrandChildCounts grandCounts = null;
                // Grandchild counts are fetched only when depth is 1 and passed to the nested
                // relationship query; otherwise null is passed.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandCounts = GetGrandChildCounts(session, entityId);
                }
                if (sourceEntity.ContainsReqRship != null)
                {
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<ContainsReqRshipDialogData>(session, sourceEntity.ContainsReqRship, transformedDepth, filter, grandCounts);
                }

                // A requirements diagram takes precedence. The block diagram supplies the owner
                // only when no requirements diagram is set, and with neither set the owner id is
                // left unchanged.
                if (sourceEntity.RequirementsDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
                }
                else if (sourceEntity.BlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
                }
            }
            else
            {
                // No link exists, so the caller's parent becomes owner and the nested relationship
                // view data is initialised against it.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<ContainsReqRshipDialogData>(session, parent, transformedDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, RequirementContainsLink targetEntity, RequirementContainsLinkDialogData sourceViewData)
        {
            // A null SemanticElement detaches the relationship from the link without deleting it.
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.ContainsReqRship = null;
            }
            else
            {
                // A transient relationship is inserted first and then queried by the returned id,
                // so the link references the stored entity.
                if (sourceViewData.SemanticElement.IsTransient)
                {
                    var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                    targetEntity.ContainsReqRship = EntityService.QueryEntity<ContainsReqRship>(session, entityId);
                }
                else
                {
                    // The reference changes only when the link has none or the dialog points at a
                    // different id; the relationship's own edits are then written regardless.
                    if (targetEntity.ContainsReqRship == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.ContainsReqRship))
                    {
                        targetEntity.ContainsReqRship = EntityService.QueryEntity<ContainsReqRship>(session, sourceViewData.SemanticElement.EntityId);
                    }
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
                }
            }
            // The link itself is saved only after the relationship step, so it never refers to an
            // uninserted relationship.
            session.SaveOrUpdate(targetEntity);
        }

        protected override RequirementContainsLink CreateEntity(RiaSession session, Object parentEntity)
        {
            RequirementContainsLink newEntity = null;
            // A typed RequirementsDiagram parent is set directly as the link's diagram; this test
            // comes before the name check and the IElement test.
            if (parentEntity is RequirementsDiagram)
            {
                var parentDiagram = (RequirementsDiagram)parentEntity;
                newEntity = new RequirementContainsLink(session);
                newEntity.RequirementsDiagram = parentDiagram;
            }
            else if(parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
            {
                // A block diagram is recognised by exact full type name only, then cast to
                // AbstractDomainEntityWrapper and set as the owner wrapper.
                var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
                newEntity = new RequirementContainsLink(session);
                newEntity.SetOwnerWrapper(parentWrapper);
            }
            else if (parentEntity is IElement)
            {
                // Any other element becomes the Parent of the link's underlying instance.
                var parentElement = (IElement)parentEntity;
                newEntity = new RequirementContainsLink(session);
                newEntity.Instance.Parent = parentElement;

            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Remaining wrappers are unwrapped and the method recurses on the inner instance.
                // When nothing matches, the method returns null.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;
        }
    }
}
