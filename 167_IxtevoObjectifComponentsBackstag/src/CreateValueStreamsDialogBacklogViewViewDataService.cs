/*
 * Maps a CustomizedViewType to the backlog-view view data of the value-stream creation dialog.
 * CopyFromEntity fills name, stereotype hierarchy and owner path, then builds the context and
 * composition child collections through ViewDataServiceFactory, which hands each child to its own
 * view-data service. At depth 1 it fetches grandchild counts first and passes them down with the
 * children. CopyToEntity saves the view type before handing both owned lists to the factory.
 * CreateEntity attaches a new view type to whichever kind of parent it receives.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    public class CreateValueStreamsDialogBacklogViewViewDataService : EntityViewDataServiceBase<CreateValueStreamsDialogBacklogViewViewData, CustomizedViewType>
    {
        protected override void CopyFromEntity(RiaSession session, CreateValueStreamsDialogBacklogViewViewData resultViewData, object parentEntity, CustomizedViewType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);

                // The path is cut at the element context, so owners at or above that context are
                // left out.
                resultViewData.OwnerPath = CalculateOwnerPath(sourceEntity, sourceEntity.GetElementContext(session));
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1; at every other depth null is
                // passed to the child collections.
                if (depth == 1)
                {
                    EntityId sourceEntityID = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityID);
                }

                resultViewData.Name = sourceEntity.Name;
                // Each child collection is selected with the view-data property name alongside the
                // filter, so filters are matched per collection.
                IEnumerable<CustomizedViewTypeContext> customizedViewTypeContexts = GetItems(session, sourceEntity.ContextElements, nameof(resultViewData.ContextElements), filter);
                IEnumerable<CustomizedViewTypeComposition> customizedViewConpositionsTypes = GetItems(session, sourceEntity.ChildCustomizedViewTypeCompositions, nameof(resultViewData.ChildCustomizedViewTypeCompositions), filter);
                // Contexts are converted by the backlog-context service and compositions by the
                // composition service, both with the same depth, filter and grandchild counts.
                resultViewData.ContextElements = ViewDataServiceFactory.QueryViewDataCollection<CreateValueStreamsDialogBacklogContextViewData>(session, customizedViewTypeContexts, depth, filter, grandChildCounts);
                resultViewData.ChildCustomizedViewTypeCompositions = ViewDataServiceFactory.QueryViewDataCollection<CreateValueStreamsDialogBacklogCompositionViewData>(session, customizedViewConpositionsTypes, depth, filter, grandChildCounts);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // With no entity, only the owner id from the parent is recorded.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, CustomizedViewType targetEntity, CreateValueStreamsDialogBacklogViewViewData sourceViewData)
        {
            // The view type is saved before its owned lists, so it is already persisted when
            // SaveOwnedEntityList handles the children owned by it.
            session.SaveOrUpdate(targetEntity);

            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ContextElements, sourceViewData.ContextElements);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildCustomizedViewTypeCompositions, sourceViewData.ChildCustomizedViewTypeCompositions);
        }

        /// <summary>
        /// Package, composition, extension and pattern parents are tested before the general
        /// IElement case, so any of them that is also an IElement gets its dedicated parent
        /// property rather than AddItemToOwnedElements; unmatched non-wrapper parents return null.
        /// </summary>
        protected override CustomizedViewType CreateEntity(RiaSession session, object parentEntity)
        {
            CustomizedViewType viewType = null;

            if (parentEntity is IPackage parentAsPackage)
            {
                viewType = new CustomizedViewType();
                viewType.ParentAsPackage = parentAsPackage;
            }
            else if (parentEntity is CustomizedViewTypeComposition parentAsComposition)
            {
                viewType = new CustomizedViewType();
                viewType.ParentAsCustomizedViewTypeComposition = parentAsComposition;
            }
            else if (parentEntity is CustomizedViewTypeExtension parentAsExtension)
            {
                viewType = new CustomizedViewType();
                viewType.ParentAsCustomizedViewTypeExtension = parentAsExtension;
            }
            else if (parentEntity is Pattern parentAsPattern)
            {
                viewType = new CustomizedViewType();
                viewType.ParentAsPattern = parentAsPattern;
            }
            else if (parentEntity is IElement parentAsElement)
            {
                viewType = new CustomizedViewType();
                parentAsElement.AddItemToOwnedElements(viewType);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrappers are unwrapped and the parent checks repeat on the wrapped instance.
                viewType = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return viewType;
        }

        /// <summary>
        /// Walks owners upward from the element's owner, excluding the element itself, and stops
        /// before upperCapElement or at the root; unnamed owners appear as " - ". Example: element
        /// owned by C, C by B, B by the cap A gives the list C, B, which becomes "B\C".
        /// </summary>
        private string CalculateOwnerPath(IElement element, IElement upperCapElement)
        {
            if (element == null)
                return string.Empty;

            List<string> pathElements = new List<string>();
            for (IElement crawler = element.Owner; crawler != null && crawler != upperCapElement; crawler = crawler.Owner)
            {
                if (string.IsNullOrEmpty(crawler.Name))
                    pathElements.Add(" - ");
                else
                    pathElements.Add(crawler.Name);
            }
            // Empty when the element has no owner or its direct owner is the cap.
            if (pathElements.Count == 0)
                return string.Empty;

            pathElements.Reverse();
            // Reversing puts the topmost owner first before joining with backslashes.
            return string.Join(@"\", pathElements);
        }
    }
}
