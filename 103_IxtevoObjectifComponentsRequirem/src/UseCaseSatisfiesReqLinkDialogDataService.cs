/*
 * Maps a use-case satisfies-requirement link to dialog data; its SemanticElement holds the dialog
 * data of the linked SatisfiesReqRship. CopyFromEntity loads that relationship one level
 * shallower, with grandchild counts for depth-1 requests, and takes the use-case diagram as owner.
 * For a new link, it initialises a relationship under the parent instead. CopyToEntity clears,
 * inserts or re-points the relationship from the dialog before saving the link. CreateEntity
 * places new links under an element, unwrapping domain wrappers.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class UseCaseSatisfiesReqLinkDialogDataService : EntityViewDataServiceBase<UseCaseSatisfiesReqLinkDialogData, UseCaseSatisfiesReqLink>
    {
        protected override void CopyFromEntity(RiaSession session,
                                               UseCaseSatisfiesReqLinkDialogData resultViewData,
                                               object parentEntity,
                                               UseCaseSatisfiesReqLink sourceEntity,
                                               Type entityType,
                                               int depth,
                                               IEnumerable<Filter> filter)
        {
            // Clamped so nested loads never go below zero: depth 3 gives 2, and depth 0 stays 0.
            var childDepth = Math.Max(0, depth - 1);

            var searchParentEntity = parentEntity;


            if (sourceEntity != null)
            {
                GrandChildCounts counts = null;

                // Only a depth-1 request computes counts; they go to the nested relationship
                // query, which otherwise receives null.
                if (depth == 1)
                {
                    var targetEntityId = EntityService.GetEntityId(session, sourceEntity);
                    counts = GetGrandChildCounts(session, targetEntityId);
                }

                // Without a linked relationship, SemanticElement keeps the value it had on entry.
                if (sourceEntity.SatisfiesReqRship != null)
                {
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<SatisfiesReqRshipDialogData>(
                        session, sourceEntity.SatisfiesReqRship, childDepth, filter, counts);
                }

                // The owner is the diagram that contains the link, not the relationship.
                if (sourceEntity.UseCaseDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
                }

            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // A new link gets a relationship initialised against the same parent, at the
                // reduced depth.
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<SatisfiesReqRshipDialogData>(
                    session, searchParentEntity, childDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session,
                                             UseCaseSatisfiesReqLink targetEntity,
                                             UseCaseSatisfiesReqLinkDialogData sourceViewData)
        {
            // Clearing the dialog's element only detaches the relationship from the link; nothing
            // here deletes it.
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.SatisfiesReqRship = null;
            }
            else
            {
                // A transient relationship is inserted, then reloaded by its new id, so the link
                // holds the stored entity.
                if (sourceViewData.SemanticElement.IsTransient)
                {
                    var newEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                    targetEntity.SatisfiesReqRship = EntityService.QueryEntity<SatisfiesReqRship>(session, newEntityId);
                }
                else
                {
                    // The entity is looked up again only when the link has none or the ids differ,
                    // which avoids a query when the reference already matches.
                    if (targetEntity.SatisfiesReqRship == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.SatisfiesReqRship))
                    {
                        targetEntity.SatisfiesReqRship = EntityService.QueryEntity<SatisfiesReqRship>(session, sourceViewData.SemanticElement.EntityId);
                    }

                    // Edits to an existing relationship are written whether or not the reference
                    // changed.
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
                }
            }

            // Runs after all the relationship work above, so the saved link carries its final
            // reference.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Only an IElement parent, or a domain wrapper around one, produces a link; any other
        /// parent returns null.
        /// </summary>
        protected override UseCaseSatisfiesReqLink CreateEntity(RiaSession session, object parentEntity)
        {
            UseCaseSatisfiesReqLink result = null;

            if (parentEntity is IElement parentElement)
            {
                {
                    result = new UseCaseSatisfiesReqLink(session);
                    result.Instance.Parent = parentElement;
                }
            }
            else
            {
                // parentEntity must be non-null, since GetType is called on it; each wrapper layer
                // is removed by one recursive call until an element or an unsupported type is
                // reached.
                if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                {
                    result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
                }
            }

            return result;
        }
    }
}
