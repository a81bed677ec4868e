/*
 * Fills a project's view data for a selection context and writes edits back. CopyFromEntity copies
 * name, short name, stereotype fields and owner id, and builds lazy collections for the
 * "Packages", "Activities" and "RestApiConfigurations" extension points. With a positive depth the
 * extending entities are loaded directly. At depth 0 or below, the stored counts for each
 * extension point are read from childCounts and passed along with the load and the collection.
 * CountGrandChildEntities supplies grandchild counts through ChildCountService, and CreateEntity
 * attaches a new project to an organization or element parent.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using System;
    using System.Collections.Generic;

    public class SelectViewGroupCommandItemContextElementProjectViewDataService : EntityViewDataServiceBase<SelectViewGroupCommandItemContextElementProjectViewData, Project>
    {
        /// <inheritdoc/>
        protected override void CopyFromEntity(RiaSession session, SelectViewGroupCommandItemContextElementProjectViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            // The list starts empty and the counts start null; they keep those values when there
            // is no project. The counts are set only by the depth-0-or-below branch.
            IEnumerable<KeyValuePair<object, Type>> packages = new List<KeyValuePair<object, Type>>();
            Dictionary<string, long> packagesCounts = null;
            // A positive depth loads the Packages children without counts. Otherwise the stored
            // Packages counts are kept for the lazy collection, and childCounts goes into the
            // load.
            if (sourceEntity != null && depth > 0)
            {
                packages = ViewDataServiceFactory.LoadExtendingEntities<SelectViewGroupCommandItemContextElementProjectViewData>(session, "Packages", sourceEntity, filter);
            }
            else if (sourceEntity != null)
            {
                packagesCounts = childCounts.GetExtensionChildrenCounts("Packages");
                packages = ViewDataServiceFactory.LoadExtendingEntities<SelectViewGroupCommandItemContextElementProjectViewData>(session, "Packages", sourceEntity, filter, childCounts);
            }

            // Activities follow the same depth rule as Packages. Their counts stay null whenever
            // depth is positive.
            IEnumerable<KeyValuePair<object, Type>> activities = new List<KeyValuePair<object, Type>>();
            Dictionary<string, long> activitiesCounts = null;
            if (sourceEntity != null && depth > 0)
            {
                activities = ViewDataServiceFactory.LoadExtendingEntities<SelectViewGroupCommandItemContextElementProjectViewData>(session, "Activities", sourceEntity, filter);
            }
            else if (sourceEntity != null)
            {
                activitiesCounts = childCounts.GetExtensionChildrenCounts("Activities");
                activities = ViewDataServiceFactory.LoadExtendingEntities<SelectViewGroupCommandItemContextElementProjectViewData>(session, "Activities", sourceEntity, filter, childCounts);
            }

            IEnumerable<KeyValuePair<object, Type>> restApiConfigurations = new List<KeyValuePair<object, Type>>();
            Dictionary<string, long> restApiConfigurationsCounts = null;
            if (sourceEntity != null && depth > 0)
            {
                restApiConfigurations = ViewDataServiceFactory.LoadExtendingEntities<SelectViewGroupCommandItemContextElementProjectViewData>(session, "RestApiConfigurations", sourceEntity, filter);
            }
            else if (sourceEntity != null)
            {
                restApiConfigurationsCounts = childCounts.GetExtensionChildrenCounts("RestApiConfigurations");
                restApiConfigurations = ViewDataServiceFactory.LoadExtendingEntities<SelectViewGroupCommandItemContextElementProjectViewData>(session, "RestApiConfigurations", sourceEntity, filter, childCounts);
            }

            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                // Like StereoTypeId below, the hierarchy is set only when the project has a
                // stereotype.
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (null != sourceEntity)
            {
                // This stays null except at depth 1. Then it is fetched by the project's entity id
                // and shared by all three collections.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, id);
                }
                
                resultViewData.Name = sourceEntity.Name;
                resultViewData.ShortName = sourceEntity.ShortName;
                // Without a stereotype, StereoTypeId and StereoTypeName are left as resultViewData
                // already had them.
                if (null != sourceEntity.StereoType)
                {
                    resultViewData.StereoTypeId = sourceEntity.StereoType == null ? null : EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                // Each collection gets the same depth, filter and grandChildCounts, plus its own
                // counts dictionary. For example, at depth 2 every dictionary is null and
                // grandChildCounts is null too.
                resultViewData.Packages = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, packages, depth, filter, grandChildCounts, packagesCounts);
                resultViewData.Activities = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, activities, depth, filter, grandChildCounts, activitiesCounts);
                resultViewData.RestApiConfigurations = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, restApiConfigurations, depth, filter, grandChildCounts, restApiConfigurationsCounts);
                // The owner id is set only when the project has an owner.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = sourceEntity.Owner == null ? null : EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (null != parentEntity)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <inheritdoc/>
        protected override bool EnableCalculationOfGrandChildCountForLazyLoading => true;

        /// <inheritdoc/>
        protected override GrandChildCounts CountGrandChildEntities(RiaSession session, EntityId entityId, ViewDataChildEntityInformation viewDataGrandChildEntityInformation)
        {
            return Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions.ChildCountService.CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation);
        }

        /// <summary>
        /// Only Name and ShortName are written back before saving. Stereotype, owner and child
        /// collections are not changed here.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Project targetEntity, SelectViewGroupCommandItemContextElementProjectViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            targetEntity.ShortName = sourceViewData.ShortName;
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Returns null when the parent is none of the handled kinds. A wrapper parent is unwrapped
        /// and passed back in, so a wrapped Organization ends in the first branch.
        /// </summary>
        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project entity = null;
            if (parentEntity is Organization)
            {
                // An Organization parent is linked through ParentOrganization rather than through
                // an owned-elements list.
                Organization parentOrganization = (Organization)parentEntity;
                entity = new Project
                {
                    ParentOrganization = parentOrganization,
                };
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                entity = new Project();
                // An element parent takes the new project into its owned elements.
                parentElement.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }
    }
}
