/*
 * Converts a GoalOwnsLink entity to and from its dialog view data, whose SemanticElement holds the
 * nested owns-relationship dialog data built through ViewDataServiceFactory. CopyFromEntity fills
 * the dialog from an existing link, or, when there is none, from the parent with a freshly
 * initialised nested element. CopyToEntity resolves or inserts that nested element before saving
 * the link. CreateEntity builds a new link attached to its parent.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    public class GoalOwnsLinkDialogDataService : EntityViewDataServiceBase<GoalOwnsLinkDialogData, GoalOwnsLink>
    {
        protected override void CopyFromEntity(RiaSession session, GoalOwnsLinkDialogData resultViewData, object parentEntity, GoalOwnsLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The nested element is read one level shallower, clamped at zero: depth 3 gives 2,
            // and depth 0 gives 0 rather than -1.
            var limitDepth = Math.Max(0, depth - 1);
            var sourceParentEntity = parentEntity;

            if (sourceEntity != null)
            {
               GrandChildCounts grandChildCounts = null;
               // Grandchild counts are fetched only for a top-level read (depth 1) and handed to
               // the nested query; at any other depth null is passed.
               if (depth == 1)
               {
                  var entityId = EntityService.GetEntityId(session, sourceEntity);
                  grandChildCounts = GetGrandChildCounts(session, entityId);
               }
               if (sourceEntity.OwnsRelationship != null)
               {
                  resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<GoalOwnsRelationshipDialogData>(session, sourceEntity.OwnsRelationship, limitDepth, filter, grandChildCounts);
               }

               if (sourceEntity.GoalDiagram != null)
               {
                  resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
               }
            }
            else
            {
                // With no link yet, the owner comes from the parent entity and the nested element
                // is initialised rather than queried.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<GoalOwnsRelationshipDialogData>(session, sourceParentEntity, limitDepth, filter);
            }
        }


        protected override void CopyToEntity(RiaSession session, GoalOwnsLink targetEntity, GoalOwnsLinkDialogData sourceViewData)
        {
            // There are three cases. A missing nested element clears the relationship. A transient
            // one is inserted first, and the saved entity is loaded by its new id. A persisted one
            // is re-linked only when its id differs from the current relationship's, and is then
            // updated.
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.OwnsRelationship = null;
            }
            else if (sourceViewData.SemanticElement.IsTransient)
            {
                EntityId id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);

                targetEntity.OwnsRelationship = EntityService.QueryEntity<OwnsRelationship>(session, id);
            }
            else
            {
                if (targetEntity.OwnsRelationship == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.OwnsRelationship))
                {
                    targetEntity.OwnsRelationship = EntityService.QueryEntity<OwnsRelationship>(session, sourceViewData.SemanticElement.EntityId);
                }

                // Runs whether or not the relationship was swapped, so edits made to the nested
                // element are written in both cases.
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
            }

            session.SaveOrUpdate(targetEntity);
        }

        protected override GoalOwnsLink CreateEntity(RiaSession session, object parentEntity)
        {
            GoalOwnsLink result = null;
            // Parent types are tested in order, so a GoalDiagram parent is attached as the diagram
            // before the generic IElement test is reached; any parent type matching none of the
            // tests gives null.
            if (parentEntity is GoalDiagram)
            {
                GoalDiagram by = (GoalDiagram)parentEntity;
                result = new GoalOwnsLink(session);
                result.GoalDiagram = by;
            }
            else if (parentEntity is IElement)
            {
                IElement packageableElement = (IElement)parentEntity;
                result = new GoalOwnsLink(session);
                result.Instance.Parent = packageableElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped, and its inner instance goes through the same tests.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

    }
}
