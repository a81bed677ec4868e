/*
 * Maps a refines link drawn on a requirements diagram to its dialog data. That data nests the
 * dialog data of the refines relationship the link stands for. Reading delegates the nested part
 * to that relationship's dialog service at one level less depth. Writing clears the relationship,
 * inserts a new one and loads it by the returned id, or rebinds and updates an existing one, and
 * then saves the link. CreateEntity attaches a new link to a diagram or an element.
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
    /// Service for RequirementRefinesLinkDialogData ViewData: a refines link drawn on a
    /// requirements diagram, embedding the dialog data of its refines relationship.
    /// </summary>
    public class RequirementRefinesLinkDialogDataService : EntityViewDataServiceBase<RequirementRefinesLinkDialogData, RequirementRefinesLink>
    {
        protected override void CopyFromEntity(RiaSession session, RequirementRefinesLinkDialogData resultViewData, Object parentEntity, RequirementRefinesLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Depth 3 gives 2 for the nested relationship and depth 1 gives 0; it never drops
            // below zero.
            int transformedDepth = Math.Max(0, depth - 1);
            Object parent = parentEntity;
            if (sourceEntity != null && sourceEntity.RefinesReqRship != null)
            {
                RiaContextService.GetElementContext<object>(session, EntityService.GetEntityId(session, sourceEntity.RefinesReqRship), ContextSearchOption.Parents);
            }
            if (sourceEntity != null)
            {
                GrandChildCounts grandCounts = null;
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    // Counts are fetched only at depth 1 and are passed to the nested query.
                    grandCounts = GetGrandChildCounts(session, entityId);
                }
                if (sourceEntity.RefinesReqRship != null)
                {
                    // The nested part is filled by the RefinesReqRshipDialogData service, so its
                    // name, note and owner follow that service's rules.
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<RefinesReqRshipDialogData>(session, sourceEntity.RefinesReqRship, transformedDepth, filter, grandCounts);
                }

                // Only a requirements diagram is read back as owner, as the link's view-data
                // service does; otherwise OwnerEntityId stays unset.
                if (sourceEntity.RequirementsDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    // A new link takes the id of the diagram or element it will be created under.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // A new link gets a nested relationship initialised for the same parent at the
                // reduced depth.
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<RefinesReqRshipDialogData>(session, parent, transformedDepth, filter);
            }
        }

        /// <summary>
        /// Null clears the relationship. A transient element is inserted and then loaded. An
        /// existing one is re-resolved only on an id change, then updated.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, RequirementRefinesLink targetEntity, RequirementRefinesLinkDialogData sourceViewData)
        {
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.RefinesReqRship = null;
            }
            else
            {
                if (sourceViewData.SemanticElement.IsTransient)
                {
                    // The insert returns the new id, and loading by that id makes the link
                    // reference the stored relationship.
                    var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                    targetEntity.RefinesReqRship = EntityService.QueryEntity<RefinesReqRship>(session, entityId);
                }
                else
                {
                    // Comparing ids skips the reload when the link already points at the chosen
                    // relationship; a link with no relationship always loads it.
                    if (targetEntity.RefinesReqRship == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.RefinesReqRship))
                    {
                        targetEntity.RefinesReqRship = EntityService.QueryEntity<RefinesReqRship>(session, sourceViewData.SemanticElement.EntityId);
                    }
                    // The nested data is updated whenever it is not transient, even if the link
                    // kept the same relationship.
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
                }
            }
            // The link is saved on every path, including when the relationship was cleared.
            session.SaveOrUpdate(targetEntity);
        }

        protected override RequirementRefinesLink CreateEntity(RiaSession session, Object parentEntity)
        {
            RequirementRefinesLink newEntity = null;
            // A diagram parent becomes the owner and an element becomes the instance parent. A
            // wrapper is unwrapped and retried, and anything else returns null.
            if (parentEntity is RequirementsDiagram)
            {
                newEntity = new RequirementRefinesLink(session);
                newEntity.RequirementsDiagram = (RequirementsDiagram)parentEntity;
            }
            else if (parentEntity is IElement)
            {
                newEntity = new RequirementRefinesLink(session);
                newEntity.Instance.Parent = (IElement)parentEntity;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;
        }
    }
}
