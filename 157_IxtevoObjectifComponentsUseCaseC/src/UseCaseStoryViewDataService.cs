/*
 * Converts use case stories and their saved revisions into story view data, writes edits back, and
 * creates new stories. Both read paths copy the name, the note and the filtered flow relationships
 * as assigned flows; only the live entity path also fills the owner id. The three-argument
 * CreateEntity builds the story through the parent-based overload, then gives it the global
 * stereotype for stories and an empty name. CopyToEntity saves the story before it saves the
 * edited flow relationship list.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class UseCaseStoryViewDataService :
        EntityAndRevisionViewDataServiceBase<UseCaseStoryViewData, UseCaseStory, UseCaseStoryRevision>
    {
        protected override void CopyFromEntity(RiaSession session,
                                               UseCaseStoryViewData resultViewData,
                                               object parentEntity,
                                               UseCaseStory sourceEntity,
                                               Type entityType,
                                               int depth,
                                               IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // At depth 1 the story's grandchild counts are looked up by id and passed to the
                // flow relationship query; at other depths null is passed.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);

                    grandChildCounts =
                        GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.Note = sourceEntity.Note;
                var items =
                    GetItems(session, sourceEntity.UseCaseFlowRshps, "UseCaseFlowRshps", filter);
                // The entity's UseCaseFlowRshps appear in the view data under
                // AssignedUseCaseFlows, the property that CopyToEntity reads back.
                resultViewData.AssignedUseCaseFlows =
                    ViewDataServiceFactory.QueryViewDataCollection<UseCaseFlowRshpViewData>(
                       session, items, depth, filter, grandChildCounts);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session,
                                                                                     sourceEntity.Owner);
                }
            }
            else
            {
                // For a story not yet created, the owner id comes from the parent, so a new story
                // view still points at the entity it will be created under.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>
        /// Reads a stored revision the same way as the live entity but leaves OwnerEntityId unset,
        /// and does nothing when the revision is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,
                                                       UseCaseStoryViewData resultViewData,
                                                       object parentEntity,
                                                       UseCaseStoryRevision sourceEntity,
                                                       int depth,
                                                       IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts here are looked up with the revision's own entity id.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);

                    grandChildCounts =
                        GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.Note = sourceEntity.Note;
                var items =
                    GetItems(session, sourceEntity.UseCaseFlowRshps, "UseCaseFlowRshps", filter);
                resultViewData.AssignedUseCaseFlows =
                    ViewDataServiceFactory.QueryViewDataCollection<UseCaseFlowRshpViewData>(
                       session, items, depth, filter, grandChildCounts);
            }
        }

        protected override UseCaseStory CreateEntity(RiaSession session,
                                                             object parentEntity,
                                                             UseCaseStoryViewData sourceViewData)
        {
            // Depends on the overload below returning an entity. For a parent that matches none of
            // its types it returns null, and the next line throws.
            var entity = CreateEntity(session, parentEntity);

            // Every story created through this path starts with the session's global stereotype
            // registered for UseCaseStory.
            entity.StereoType = session.GetGlobalStereoTypeByType(typeof (UseCaseStory));
            // A new story starts with an empty string as its name; the view data's name is not
            // applied here.
            entity.Name = string.Empty;

            return entity;
        }

        protected override void CopyToEntity(RiaSession session,
                                                     UseCaseStory targetEntity,
                                                     UseCaseStoryViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            targetEntity.Note = sourceViewData.Note;
            session.SaveOrUpdate(targetEntity);


            // Runs after SaveOrUpdate, so the flow relationships are reconciled with a story that
            // has already been handed to the session.
            ViewDataServiceFactory.SaveOwnedEntityList<UseCaseFlowRshp, UseCaseFlowRshpViewData>(
               session, targetEntity, targetEntity.UseCaseFlowRshps, sourceViewData.AssignedUseCaseFlows);
        }

        protected override UseCaseStory CreateEntity(RiaSession session, object parentEntity)
        {
            UseCaseStory entity = null;

            // Same parent handling as the dialog service: the use case link first, then the
            // owned-element list, then unwrap a wrapper and retry. A null parent throws at
            // GetType.
            if (parentEntity is IUseCase)
            {
                var useCase = parentEntity as IUseCase;
                entity = new UseCaseStory();
                entity.UseCase = useCase;
            }
            else if (parentEntity is IElement)
            {
                var parentIElement = parentEntity as IElement;
                entity = new UseCaseStory();
                parentIElement.AddItemToOwnedElements(entity);
            }
            else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, (((IDomainEntityWrapper) parentEntity).GetInstance()));
            }

            return entity;
        }
    }
}
