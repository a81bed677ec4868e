/*
 * Builds ApplicationViewTypeViewData from a ViewType, including five child collections whose items
 * are converted by their own view-data services through ViewDataServiceFactory. Each child
 * sequence starts as an empty list and is replaced only when a source entity exists, and the
 * resulting view-data collections are assigned only in that case too. Four sequences go through
 * GetItems with the request filter, while extension command types are flattened from all extension
 * view types. Extending view types and child compositions are further narrowed to profile-relevant
 * items. At depth 1 one set of grandchild counts is fetched and shared by all five collection
 * queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDataServices
{
    /// <summary>
    /// Service für viewData ApplicationViewTypeViewData
    /// </summary>
    [Service(typeof(IViewDataService<ApplicationViewTypeViewData>))]
    [Service(typeof(IViewDataService))]
    public class ApplicationViewTypeViewDataService : EntityViewDataServiceBase<ApplicationViewTypeViewData, ViewType>
    {

        /// <see cref="EntityViewDataServiceBase{TViewData, TEntity}.CopyFromEntity"/>
        protected override void CopyFromEntity(RiaSession session, ApplicationViewTypeViewData resultViewData, object parentEntity, ViewType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // ViewAttributes:
            IEnumerable<ViewAttribute> viewAttributes = new List<ViewAttribute>();
            if (sourceEntity != null)
            {
                // GetItems receives the name of the target view-data collection together with the
                // filter.
                viewAttributes = GetItems(session, sourceEntity.ViewAttributes, nameof(resultViewData.ViewAttributes), filter);
            }
            // CommandTypes:
            IEnumerable<ViewCommandType> commandTypes = new List<ViewCommandType>();
            if (sourceEntity != null)
            {
                commandTypes = GetItems(session, sourceEntity.CommandTypes, nameof(resultViewData.CommandTypes), filter);
            }
            // ExtensionCommandTypes:
            IEnumerable<ViewCommandType> extensionCommandTypes = new List<ViewCommandType>();
            if (sourceEntity != null)
            {
                // SelectMany flattens the commands of every extension view type into one sequence
                // without going through GetItems. For example, extension view types holding 2 and
                // 3 commands yield 5 commands, in that order.
                extensionCommandTypes = sourceEntity.CommandExtensionViewTypes
                    .SelectMany(itemIn_CommandExtensionViewTypes => itemIn_CommandExtensionViewTypes.CommandTypes, (itemIn_CommandExtensionViewTypes, itemIn_CommandTypes) => itemIn_CommandTypes);
            }
            // ExtendingViewTypes:
            IEnumerable<ViewTypeExtension> extendingViewTypes = new List<ViewTypeExtension>();
            if (sourceEntity != null)
            {
                extendingViewTypes = GetItems(session, sourceEntity.ExtendingViewTypes, nameof(resultViewData.ExtendingViewTypes), filter);
            }
            // ChildViewTypeCompositions:
            IEnumerable<ViewTypeComposition> childViewTypeCompositions = new List<ViewTypeComposition>();
            if (sourceEntity != null)
            {
                // Compositions not marked IsProfileRelevant are dropped after GetItems has run.
                childViewTypeCompositions = GetItems(session, sourceEntity.ChildViewTypeCompositions, nameof(resultViewData.ChildViewTypeCompositions), filter)
                    .Where(c => c.IsProfileRelevant);
            }
            // Applied outside the null check; on the empty default list it simply yields nothing.
            // Like the other LINQ steps, it runs only when the sequence is enumerated.
            extendingViewTypes = extendingViewTypes.Where(e => e.IsProfileRelevant);
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1; at any other depth null is passed
                // to every collection query.
                if (depth == 1)
                {
                    EntityId ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, ownerEntityId);
                }
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Type = sourceEntity.Type;
                resultViewData.IsProfileRelevant = sourceEntity.IsProfileRelevant;
                resultViewData.ViewUuid = sourceEntity.ViewUuid;
                // All five collections receive the unchanged depth, the same filter and the same
                // grandChildCounts object.
                resultViewData.ViewAttributes = ViewDataServiceFactory.QueryViewDataCollection<ApplicationViewAttributeViewData>(session, viewAttributes, depth, filter, grandChildCounts);
                resultViewData.CommandTypes = ViewDataServiceFactory.QueryViewDataCollection<ApplicationCommandTypeViewData>(session, commandTypes, depth, filter, grandChildCounts);
                resultViewData.ExtensionCommandTypes = ViewDataServiceFactory.QueryViewDataCollection<ApplicationExtensionCommandTypeViewData>(session, extensionCommandTypes, depth, filter, grandChildCounts);
                resultViewData.ExtendingViewTypes = ViewDataServiceFactory.QueryViewDataCollection<ApplicationViewTypeExtensionViewData>(session, extendingViewTypes, depth, filter, grandChildCounts);
                resultViewData.ChildViewTypeCompositions = ViewDataServiceFactory.QueryViewDataCollection<ApplicationViewTypeCompositionViewData>(session, childViewTypeCompositions, depth, filter, grandChildCounts);
                // Handle OwnerPropertyName:
                if (sourceEntity.Component != null)
                {
                    // The owner of a view type is its component; without one OwnerEntityId stays
                    // unset.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Component);
                }
            }
            else
            {
                // Handle new instances of nonexistent entities:
                if (parentEntity != null)
                {
                    // A new view type gets only its owner from the parent; name, type and
                    // collections are not assigned.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

    }
}
