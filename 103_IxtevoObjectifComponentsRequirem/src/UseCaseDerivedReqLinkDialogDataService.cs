/*
 * Maps a use-case-derived requirement link to dialog view data; its SemanticElement holds the
 * dialog data of the linked UseCaseDerivedReqRshp. CopyFromEntity loads that relationship one
 * level shallower and sets the owner to the use-case diagram. For a new link, it initialises a
 * relationship under the parent instead. CopyToEntity inserts, re-points or clears the
 * relationship to match the dialog, then saves the link. CreateEntity places a new link under an
 * element, unwrapping domain wrappers.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class UseCaseDerivedReqLinkDialogDataService : EntityViewDataServiceBase<UseCaseDerivedReqLinkDialogData, UseCaseDerivedReqLink>
    {
        protected override void CopyFromEntity(RiaSession session,
                                               UseCaseDerivedReqLinkDialogData resultViewData,
                                               object parentEntity,
                                               UseCaseDerivedReqLink sourceEntity,
                                               Type entityType,
                                               int depth,
                                               IEnumerable<Filter> filter)
        {
            // Nested data is one level shallower and clamped at zero: depth 2 gives 1, while depth
            // 1 and depth 0 both give 0.
            var childDepth = Math.Max(0, depth - 1);

            var searchParentEntity = parentEntity;

            if (sourceEntity != null && sourceEntity.UseCaseDerivedReqRshp != null)
            {
                // Looks up the parent context of the linked relationship; the returned value is
                // discarded.
                RiaContextService.GetElementContext<object>(session, EntityService.GetEntityId(session, sourceEntity.UseCaseDerivedReqRshp), ContextSearchOption.Parents);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts counts = null;

                // Grandchild counts are fetched only for a depth-1 request and are passed on to
                // the nested query; at any other depth, counts stays null.
                if (depth == 1)
                {
                    var targetEntityId = EntityService.GetEntityId(session, sourceEntity);
                    counts = GetGrandChildCounts(session, targetEntityId);
                }

                // Without a linked relationship, SemanticElement keeps whatever value it had on
                // entry.
                if (sourceEntity.UseCaseDerivedReqRshp != null)
                {
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<UseCaseDerivedReqRshpDialogData>(
                        session, sourceEntity.UseCaseDerivedReqRshp, childDepth, filter, counts);
                }

                // The owner is the use-case diagram that holds the link, not the relationship.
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
                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<UseCaseDerivedReqRshpDialogData>(
                    session, searchParentEntity, childDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session,
                                             UseCaseDerivedReqLink targetEntity,
                                             UseCaseDerivedReqLinkDialogData sourceViewData)
        {
            // A null SemanticElement detaches the relationship from the link; nothing in this
            // method deletes it.
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.UseCaseDerivedReqRshp = null;
            }
            else
            {
                // A transient relationship is inserted first, then reloaded by its new id, so the
                // link references the stored entity.
                if (sourceViewData.SemanticElement.IsTransient)
                {
                    var newEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                    targetEntity.UseCaseDerivedReqRshp = EntityService.QueryEntity<UseCaseDerivedReqRshp>(session, newEntityId);
                }
                else
                {
                    // The relationship is looked up again only when the link has none or the
                    // dialog names a different id; this avoids a query when the reference already
                    // matches.
                    if (targetEntity.UseCaseDerivedReqRshp == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.UseCaseDerivedReqRshp))
                    {
                        targetEntity.UseCaseDerivedReqRshp = EntityService.QueryEntity<UseCaseDerivedReqRshp>(session, sourceViewData.SemanticElement.EntityId);
                    }

                    // Edits to an existing relationship are written whether or not the reference
                    // changed.
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
                }
            }

            // Runs last, so the reference set above already points at an inserted or queried
            // relationship.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Only an element parent, or a domain wrapper around one, produces a link; any other
        /// parent returns null.
        /// </summary>
        protected override UseCaseDerivedReqLink CreateEntity(RiaSession session, object parentEntity)
        {
            UseCaseDerivedReqLink result = null;

            if (parentEntity is IElement parentElement)
            {
                {
                    result = new UseCaseDerivedReqLink(session);
                    result.Instance.Parent = parentElement;
                }
            }
            else
            {
                // parentEntity must be non-null here, since GetType is called on it; each wrapper
                // layer is unwrapped by one recursive call.
                if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                {
                    result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
                }
            }

            return result;
        }
    }
}
