/*
 * Maps a single use case story to and from its dialog view data and creates new stories under a
 * parent. Reading copies the name and note and builds the shared element-state part from the same
 * story. With no story, it sets the owner id from the parent and initializes an element state for
 * it. Writing copies the name and note, applies the element state when present, then saves the
 * story.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class UseCaseStoryDialogDataService : EntityViewDataServiceBase<UseCaseStoryDialogData, UseCaseStory>
    {
        protected override void CopyFromEntity(RiaSession session,
                                                       UseCaseStoryDialogData resultViewData,
                                                       object parentEntity,
                                                       UseCaseStory sourceEntity,
                                                       Type entityType,
                                                       int depth,
                                                       IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);

                    this.GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.Note = sourceEntity.Note;
                // The element-state part is built from the story itself with the same type, depth
                // and filter, so its fields mirror this entity rather than a child.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // InitViewData receives the parent and is called even when the parent is null.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session,
                                                     UseCaseStory targetEntity,
                                                     UseCaseStoryDialogData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            targetEntity.Note = sourceViewData.Note;

            // A dialog sent back without element state keeps the entity's existing element fields;
            // only the name and note change.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            // Saved last, once the name, note and element state have all been applied.
            session.SaveOrUpdate(targetEntity);
        }

        protected override UseCaseStory CreateEntity(RiaSession session, object parentEntity)
        {
            UseCaseStory entity = null;

            // A use case parent is linked through UseCase, and any other owning element adds the
            // story to its owned elements. Wrappers are unwrapped and retried, and a parent of no
            // matching type yields null.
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
