/*
 * Maps an internal-block-diagram link entity to and from its dialog view data. The link holds one
 * SatisfiesReqRship relationship, which appears in the dialog as the nested SemanticElement.
 * CopyFromEntity loads the nested relationship and the owning diagram's id from an existing link.
 * When there is no link, it initialises a new relationship view data from the caller's parent.
 * CopyToEntity resolves, inserts or updates the relationship before saving the link, and
 * CreateEntity attaches a new link to its diagram, to an element, or to the instance inside a
 * wrapper. Nested data goes through ViewDataServiceFactory rather than being copied field by
 * field.
 */
using System;
using NHibernate;
using System.Linq;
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
    /// Service for InternalBlockDiagramSatisfiesReqLinkDialogData ViewData.
    /// </summary>
    public class InternalBlockDiagramSatisfiesReqLinkDialogDataService : EntityViewDataServiceBase<InternalBlockDiagramSatisfiesReqLinkDialogData, InternalBlockDiagramSatisfiesReqLink>
    {
        protected override void CopyFromEntity(RiaSession session, InternalBlockDiagramSatisfiesReqLinkDialogData resultViewData, Object parentEntity, InternalBlockDiagramSatisfiesReqLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The nested relationship is loaded one level shallower with a floor of zero: depth 3
            // gives 2, depth 1 gives 0, and depth 0 stays 0.
            int transformedDepth = Math.Max(0, depth - 1);
            Object parent = parentEntity;
            if (sourceEntity != null)
            {
                GrandChildCounts grandCounts = null;
                // Grandchild counts are computed only at depth 1 and handed to the nested query;
                // at other depths the nested query receives null.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandCounts = GetGrandChildCounts(session, entityId);
                }
                if (sourceEntity.SatisfiesReqRship != null)
                {
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<SatisfiesReqRshipDialogData>(session, sourceEntity.SatisfiesReqRship, transformedDepth, filter, grandCounts);
                }

                // OwnerEntityId is set from the owning internal block diagram; if the link has
                // none, the field keeps its existing value.
                if (sourceEntity.InternalBlockDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);
                }
            }
            else
            {
                // Without a link, the caller's parent is used as owner and as the context for
                // initialising an empty relationship view data.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<SatisfiesReqRshipDialogData>(session, parent, transformedDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, InternalBlockDiagramSatisfiesReqLink targetEntity, InternalBlockDiagramSatisfiesReqLinkDialogData sourceViewData)
        {
            // A null SemanticElement clears the link's reference only; the relationship entity is
            // left in place.
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.SatisfiesReqRship = null;
            }
            else
            {
                // A new relationship is inserted through its own view data service and read back
                // by the returned id, so the link holds the persisted entity.
                if (sourceViewData.SemanticElement.IsTransient)
                {
                    var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                    targetEntity.SatisfiesReqRship = EntityService.QueryEntity<SatisfiesReqRship>(session, entityId);
                }
                else
                {
                    // The reference is replaced only when the link has no relationship or the ids
                    // differ, which avoids a lookup when the selection is unchanged; the
                    // relationship's fields are updated either way.
                    if (targetEntity.SatisfiesReqRship == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.SatisfiesReqRship))
                    {
                        targetEntity.SatisfiesReqRship = EntityService.QueryEntity<SatisfiesReqRship>(session, sourceViewData.SemanticElement.EntityId);
                    }
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
                }
            }
            // The link is saved after its relationship, so it refers to a relationship that
            // already exists in the session.
            session.SaveOrUpdate(targetEntity);
        }

        protected override InternalBlockDiagramSatisfiesReqLink CreateEntity(RiaSession session, Object parentEntity)
        {
            InternalBlockDiagramSatisfiesReqLink newEntity = null;
            // The parent must have exactly this full type name, so subclasses fall through to the
            // later branches; on a match it is cast to AbstractDomainEntityWrapper and set as
            // owner.
            if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
            {
                var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
                newEntity = new InternalBlockDiagramSatisfiesReqLink(session);
                newEntity.SetOwnerWrapper(parentWrapper);
            }
            else if (parentEntity is IElement)
            {
                // Plain element parents are attached as the Parent of the link's instance instead.
                var parentElement = (IElement)parentEntity;
                newEntity = new InternalBlockDiagramSatisfiesReqLink(session);
                newEntity.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Other wrappers are unwrapped and the method recurses on the inner instance. If
                // no branch applies, null is returned to the caller.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;
        }
    }
}
