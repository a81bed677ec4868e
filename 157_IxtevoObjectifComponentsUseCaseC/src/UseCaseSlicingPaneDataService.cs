/*
 * Maps a use case to and from the slicing-pane view data and creates new use cases under a parent.
 * Reading copies the name, stereotype, filtered stories and owner id, then converts the basic flow
 * one level shallower. Writing copies the name and stereotype back, saves the use case, then saves
 * the edited story list against it. CreateEntity attaches the new use case to a package, pattern
 * or owning element, and unwraps wrapped domain entities first.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class UseCaseSlicingPaneDataService : EntityViewDataServiceBase<UseCaseSlicingPaneData, IUseCase>
    {
        protected override void CopyFromEntity(RiaSession session,
                                               UseCaseSlicingPaneData resultViewData,
                                               object parentEntity,
                                               IUseCase sourceEntity,
                                               Type entityType,
                                               int depth,
                                               IEnumerable<Filter> filter)
        {
            // Depth for the basic flow: depth 3 gives 2, while 0 or 1 give 0 because Math.Max
            // keeps it from going negative.
            var childDepth = Math.Max(0, depth - 1);
            UseCaseFlow basicUseCaseFlow = null;

            if (sourceEntity != null)
            {
                // Captured here so that the basic flow is converted last, after the stories and
                // owner id have been filled.
                basicUseCaseFlow = sourceEntity.BasicUseCaseFlow;
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);

                    grandChildCounts =
                        GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                // Without a stereotype, StereoTypeId and StereoTypeName keep whatever the view
                // data already held.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session,
                                                                                    sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                // Stories are listed in UseCaseSliceStoryViewData form, the same type that
                // CopyToEntity later saves back.
                var items =
                    GetItems(session, sourceEntity.UseCaseStories, "UseCaseStories", filter);
                resultViewData.UseCaseStories =
                    ViewDataServiceFactory.QueryViewDataCollection<UseCaseSliceStoryViewData>(
                       session, items, depth, filter, grandChildCounts);
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session,
                                                                                     sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }

            if (basicUseCaseFlow != null)
            {
                resultViewData.BasicUseCaseFlow =
                    ViewDataServiceFactory.QueryViewData<UseCaseFlowViewData>(
                       session, basicUseCaseFlow, childDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session,
                                                     IUseCase targetEntity,
                                                     UseCaseSlicingPaneData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            // The stereotype is looked up by the id from the view data and replaces the entity's
            // current one.
            targetEntity.StereoType =
                EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

            session.SaveOrUpdate(targetEntity);

            // Runs after SaveOrUpdate, so the story list is reconciled with a use case that has
            // already been handed to the session.
            ViewDataServiceFactory.SaveOwnedEntityList<UseCaseStory, UseCaseSliceStoryViewData>(
               session, targetEntity, targetEntity.UseCaseStories, sourceViewData.UseCaseStories);
        }

        protected override IUseCase CreateEntity(RiaSession session, object parentEntity)
        {
            IUseCase entity = null;

            // When a parent matches more than one type, branch order decides the parent link:
            // package first, then pattern, then generic owning element.
            if (parentEntity is IPackage)
            {
                var parentPackage = parentEntity as IPackage;
                entity = new IUseCase();
                entity.Parent = parentPackage;
            }
            else if (parentEntity is Pattern)
            {
                var pattern = parentEntity as Pattern;
                entity = new IUseCase();
                entity.ParentAsPattern = pattern;
            }
            else if (parentEntity is IElement)
            {
                var ownerIElement = parentEntity as IElement;
                entity = new IUseCase();
                ownerIElement.AddItemToOwnedElements(entity);
            }
            else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, (((IDomainEntityWrapper) parentEntity).GetInstance()));
            }

            return entity;
        }
    }
}
