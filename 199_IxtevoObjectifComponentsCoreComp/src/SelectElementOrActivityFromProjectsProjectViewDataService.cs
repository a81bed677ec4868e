/*
 * Turns a project into view data with its root activities and extension packages for the selection
 * dialog, and writes its short name and name back. Root activities are always loaded through
 * GetItems with the filter. Packages are loaded in full above depth 0 and with stored counts at
 * depth 0 or less. At depth 1, grandchild counts are fetched and passed to both nested
 * collections. New projects are placed under an organization or element parent, with wrapper
 * parents unwrapped first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class SelectElementOrActivityFromProjectsProjectViewDataService : EntityViewDataServiceBase<SelectElementOrActivityFromProjectsProjectViewData, Project>
    {
        #region Methods

        #region DB => View

        /// <summary>
        /// Fill ViewData by Entity
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SelectElementOrActivityFromProjectsProjectViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            int newDepth = Math.Max(0, depth - 1);


            // retrieve child-entities of sourceEntity
            IEnumerable<Activity> rootActivities = new List<Activity>();
            // Root activities are loaded whenever a project exists, at any depth, with no
            // count-only path as child organizations have in the organization service.
            if (sourceEntity != null)
            {
                // loads the child entities
                rootActivities = GetItems(session, sourceEntity.RootActivities, "RootActivities", filter);

            }


            // find extension-entities that belong to sourceEntity
            IEnumerable<KeyValuePair<object, Type>> extensionEntities = new List<KeyValuePair<object, Type>>();
            Dictionary<string, long> counts = null;
            // Above depth 0, packages are loaded without counts. At depth 0 or less, the stored
            // Packages counts are read and the child counts passed, so the lazy package collection
            // can carry sizes. With no project, the list stays empty and counts stays null.
            if (sourceEntity != null && depth > 0)
            {
                extensionEntities = ViewDataServiceFactory.LoadExtendingEntities<SelectElementOrActivityFromProjectsProjectViewData>(session, "Packages", sourceEntity, filter);
            }
            else if (sourceEntity != null)
            {
                // if none of the above conditions evaluate to TRUE then there is a need
                // to load the information about childCounts
                counts = childCounts.GetExtensionChildrenCounts("Packages");
                extensionEntities = ViewDataServiceFactory.LoadExtendingEntities<SelectElementOrActivityFromProjectsProjectViewData>(session, "Packages", sourceEntity, filter, childCounts);
            }


            if (sourceEntity != null)
            {
                // Befuelle die StereoTypeHierarchy mit Daten
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }


            // retrieve the high-level properties
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts exist only at depth 1; at depth 0, or at 2 and above, null is
                // passed to the root activity and package collections.
                if (depth == 1)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.ShortName = sourceEntity.ShortName;
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }


                // load child-entities as ViewData
                resultViewData.RootActivities = ViewDataServiceFactory.QueryViewDataCollection<CoreActivityViewData>(session, rootActivities, depth, filter, grandChildCounts);


                // counts is filled only when depth is 0 or less, so above that the package
                // collection gets null counts alongside fully loaded entities.
                resultViewData.Packages = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, extensionEntities, depth, filter, grandChildCounts, counts);


                // set OwnerId
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else if (parentEntity != null)
            {
                // With no project, only the owner id is set from the parent; names, stereotype and
                // collections stay unset.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }


        }

        // because in this case we have to join two times on collections
        // we enable the calculation of child-counts of grandchildren
        protected override bool EnableCalculationOfGrandChildCountForLazyLoading
        {
            get
            {
                return true;
            }
        }

        protected override GrandChildCounts CountGrandChildEntities(RiaSession session, EntityId entityId, ViewDataChildEntityInformation viewDataGrandChildEntityInformation)
        {
            // Grandchild counting is handed to the child count service, the same way as in the
            // organization service.
            return ChildCountService.CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation);
        }


        #endregion

        #region View => DB

        /// <summary>
        /// Fill Entity by ViewData
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Project targetEntity, SelectElementOrActivityFromProjectsProjectViewData sourceViewData)
        {
            targetEntity.ShortName = sourceViewData.ShortName;
            targetEntity.Name = sourceViewData.Name;
            // Short name and name are written before the save; activities and packages in the view
            // data are not written back here.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates new entity for proper viewData
        /// </summary>
        /// <param name="session">session</param>
        /// <param name="parentEntity">parent entity</param>
        /// <returns>Created entity</returns>
        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project entity = null;
            // A Project gets ParentOrganization when the parent is an Organization, which is
            // checked before IElement. Wrapper parents recurse on their inner instance, and
            // anything else returns null.
            if (parentEntity is Organization)
            {
                Organization parentOrganization = (Organization)parentEntity;
                entity = new Project();
                entity.ParentOrganization = parentOrganization;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                entity = new Project();
                parentElement.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }

        #endregion
        #endregion
    }
}
