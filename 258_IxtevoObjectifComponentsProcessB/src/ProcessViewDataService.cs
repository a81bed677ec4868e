using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewDataServices
{
    /// <summary>
    /// ViewData service for the ProcessBrowser component's type Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewDatas.ProcessViewData.
    /// </summary>
    public class ProcessViewDataService : Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<global::Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewDatas.ProcessViewData, global::Ixtevo.Objectif.Components.EntityComponent.Entities.Project>
    {
        /// <summary>
        /// Copies all properties of a Entities.Project into a ProcessViewData view data.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="resultViewData">The result view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The source entity.</param>
        /// <param name="entityType">Type of the source entity.</param>
        /// <param name="depth">The depth to which the object graph should be cloned.</param>
        /// <param name="filter">Array of filters to apply on result entities</param>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewDatas.ProcessViewData resultViewData, object parentEntity, global::Ixtevo.Objectif.Components.EntityComponent.Entities.Project sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // Starts empty so a null source entity still gives an empty, non-null input to the
            // collection query.
            IEnumerable<KeyValuePair<object, Type>> symbolEntities = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                // Packages are always loaded in full here, whatever the depth; this service does
                // not use precomputed child counts.
                symbolEntities = ViewDataServiceFactory.LoadExtendingEntities<global::Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewDatas.ProcessViewData>(session, "Packages", sourceEntity, filter);
            }
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Only at depth 1, the deepest level loaded, are grandchild counts needed to show
                // whether a package can be expanded further.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // An eager collection is built here, unlike the lazy one used for organizations;
                // grandChildCounts is null whenever depth is not 1.
                resultViewData.Packages = ViewDataServiceFactory.QueryViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData>(session, symbolEntities, depth, filter, grandChildCounts);
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // Without a source entity the owner id is taken from the parent, so the view data
                // still points to its container.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Overrides the component base to return always true to ensure that the calculation is enabled always.
        /// </summary>
        protected override bool EnableCalculationOfGrandChildCountForLazyLoading => true;

        /// <summary>
        /// Count child entities of the given named child relation.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="entityId">The entity id of the parent entity.</param>
        /// <param name="viewDataGrandChildEntityInformation">The view data grand child entity information.</param>
        /// <returns>GrandChildCounts object with counted grand child elements</returns>
        protected override GrandChildCounts CountGrandChildEntities(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.RiaFramework.RiaViewData.EntityId entityId, ViewDataChildEntityInformation viewDataGrandChildEntityInformation)
        {
            // Counting is handed to the shared child count service so these numbers agree with
            // those of other entity view data services.
            return Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions.ChildCountService.CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation);
        }


        /// <summary>
        /// Append additional filters that should be applied to child entities.
        /// </summary>
        /// <param name="session">The current session of the user.</param>
        /// <param name="parentEntity">The parent entity or null.</param>
        /// <param name="sourceEntity">The source entity of the component's view data.</param>
        /// <param name="entityType">Type of the source entity.</param>
        /// <param name="alreadyExistingFilter">Filters that are already prepared for execuation and should be supplemented with new, additional filters.</param>
        /// <returns>New Filters that should be used when executing the query.</returns>
        protected override IEnumerable<Filter> AppendAdditionalFilter(Ixtevo.RiaFramework.RiaServices.RiaSession session, object parentEntity, global::Ixtevo.Objectif.Components.EntityComponent.Entities.Project sourceEntity, System.Type entityType, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> alreadyExistingFilter)
        {
            // Checked by id so the filter is added only once even if the base calls this again
            // with filters already appended.
            if (!alreadyExistingFilter.Any(f => string.Equals(f.Id, "ProcessBrowserPackageFilter")))
            {
                // Same filter id as the organization service, but with a longer stereotype list
                // covering project configuration, templates, profiles, schemas, state machines and
                // variation points; a package counts as a match if any element in its hierarchy
                // has one of them.
                yield return new Ixtevo.RiaFramework.RiaFilter.Filter("ProcessBrowserPackageFilter")
                {
                    CollectionName = "*",
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                    Condition = new PredicateCondition
                    {
                        PredicateType = "AnyElementInHierarchyHasStereotypeIn",
                        Param = "ProjectConfiguration,ProjectTemplates,SpecificationTemplates,Templates,Forms,QueryType,ApplicationProfile,Pattern,DocumentTemplate,Extension,StateMachine,ExtensionSchema,Form,VariationPoint,FunctionalScope",

                    },
                };
            }
        }
    }
}
