/*
 * Fills the relationship browser view for a project. Its Packages collection is built from the
 * entities that LoadExtendingEntities returns for "Packages", and the owner ID is set as well.
 * Grandchild counting for lazy loading is switched on, and the counting is delegated to
 * ChildCountService.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAssemblyService;
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent;
using Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class RelationshipBrowserViewDataService :
        EntityViewDataServiceBase<RelationshipBrowserViewData, Project>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            RelationshipBrowserViewData resultViewData,
            object parentEntity,
            Project sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // Starts as an empty list and is replaced only when a project is given.
            IEnumerable<KeyValuePair<object, Type>> extendingEntities = new List<KeyValuePair<object, Type>>();


            if (sourceEntity != null)
            {
                // Each result pairs an entity with its type, which lets Packages hold mixed view
                // data kinds under the ViewData base type.
                extendingEntities =
                ViewDataServiceFactory.LoadExtendingEntities<RelationshipBrowserViewData>
                    (session, "Packages", sourceEntity, filter);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // Counts are taken only for the top level; deeper calls pass null.
                if (depth == 1)
                {
                    EntityId currentElementEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, currentElementEntityId);
                }

                resultViewData.Packages =
                    ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session,
                        extendingEntities, depth, filter, grandChildCounts);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId =
                        EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no project, only the owner ID is set, and it comes from parentEntity.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override bool EnableCalculationOfGrandChildCountForLazyLoading
        {
            // Returning true turns the calculation on, and the counts come from
            // CountGrandChildEntities below.
            get { return true; }
        }

        protected override GrandChildCounts CountGrandChildEntities(RiaSession session, EntityId entityId, ViewDataChildEntityInformation viewDataGrandChildEntityInformation)
        {
            // Delegates to CountGrandChildElements, passing the entity ID and the child
            // information unchanged.
            return ChildCountService.CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation);
        }
    }
}
