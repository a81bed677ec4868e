/*
 * Turns an organization into selectable view data holding its projects, child organizations and
 * extension packages, and writes edited kind, name and projects back. Reading depends on depth:
 * above depth 0, child organizations and packages are loaded in full. At depth 0, stored child
 * counts let them come back as lazy collections that carry only counts. At depth 1, grandchild
 * counts are fetched and handed to every nested collection. Each query on this service also
 * receives a filter that drops archived projects, and new organizations are attached under an
 * organization or element parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class SelectElementOrActivityFromProjectsOrgViewDataService : EntityViewDataServiceBase<SelectElementOrActivityFromProjectsOrgViewData, Organization>
    {
        #region Methods
        /// <summary>
        /// Fill View Data by Entity
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SelectElementOrActivityFromProjectsOrgViewData resultViewData, object parentEntity, Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            int newDepth = Math.Max(0, depth - 1);

            // retrieve child-entities of sourceEntity
            IEnumerable<Organization> childOrganizations = new List<Organization>();
            long? childOrganizationsCount = null;
            if (sourceEntity != null)
            {
                // Children are loaded when depth still allows descent or when no stored count
                // exists for ChildOrganizations. Only at depth 0 or less with a known count is the
                // count kept instead: for example, depth 0 with a stored count of 7 leaves the
                // list empty and childOrganizationsCount at 7.
                if (depth > 0 || !childCounts.GetChildCount("ChildOrganizations").HasValue)
                {
                    // loads the child entities
                    childOrganizations =
                        GetItems(session, sourceEntity.ChildOrganizations, "ChildOrganizations", filter);
                }
                else
                {
                    childOrganizationsCount = childCounts.GetChildCount("ChildOrganizations");
                }
            }

            // find extension-entities that belong to sourceEntity
            IEnumerable<KeyValuePair<object, Type>> extensionEntities = new List<KeyValuePair<object, Type>>();
            Dictionary<string, long> counts = null;
            // Packages are extension entities looked up by name. Above depth 0 they are loaded
            // without counts; otherwise the stored per-type Packages counts are read and the child
            // counts are passed along, so the lazy collection can report sizes.
            if (sourceEntity != null && depth > 0)
            {
                extensionEntities = ViewDataServiceFactory.LoadExtendingEntities<SelectElementOrActivityFromProjectsOrgViewData>(session, "Packages", sourceEntity, filter);
            }
            else if (sourceEntity != null)
            {
                // if none of the above conditions evaluate to TRUE then there is a need
                // to load the information about childCounts
                counts = childCounts.GetExtensionChildrenCounts("Packages");
                extensionEntities = ViewDataServiceFactory.LoadExtendingEntities<SelectElementOrActivityFromProjectsOrgViewData>(session, "Packages", sourceEntity, filter, childCounts);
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
                // Grandchild counts are fetched only at depth 1; at any other depth, the nested
                // collections receive null.
                if (depth == 1)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.OrganizationKind = sourceEntity.OrganizationKind;
                resultViewData.ShortName = sourceEntity.ShortName;
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }


                // load child-entities as ViewData
                IEnumerable<Project> projects = GetItems(session, sourceEntity.Projects, "Projects", filter);
                // Projects are always queried in full, with no count-only branch as child
                // organizations have.
                resultViewData.Projects = ViewDataServiceFactory.QueryViewDataCollection<SelectElementOrActivityFromProjectsProjectViewData>(session, projects, depth, filter, grandChildCounts);


                // load childs as viewdata
                if (depth == 0)
                {
                    // At depth 0 the lazy collection gets the count and whatever list was built
                    // above: either a known count with an empty list, or a loaded list with a null
                    // count when no count was stored.
                    resultViewData.ChildOrganizations = ViewDataServiceFactory.
                        QueryLazyViewDataCollection<SelectElementOrActivityFromProjectsOrgViewData>(session, childOrganizationsCount, childOrganizations);
                }
                else
                {
                    // Above depth 0, the loaded children are converted with the same depth and
                    // filter, passing the grandchild counts fetched at depth 1.
                    resultViewData.ChildOrganizations = ViewDataServiceFactory.
                        QueryLazyViewDataCollection<SelectElementOrActivityFromProjectsOrgViewData>(session, childOrganizations, depth, filter, grandChildCounts);
                }


                // counts is null above depth 0 and holds the stored Packages counts otherwise,
                // matching how extensionEntities was loaded.
                resultViewData.Packages = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, extensionEntities, depth, filter, grandChildCounts, counts);


                // set OwnerId
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else if (parentEntity != null)
            {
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

        protected override GrandChildCounts CountGrandChildEntities(RiaSession session, EntityId entityId, 
            ViewDataChildEntityInformation viewDataGrandChildEntityInformation)
        {
            // Grandchild counting is handed to the child count service for this organization's id
            // and the given child entity information.
            return ChildCountService.CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation);
        }


        /// <summary>
        /// Fill Entity by View Data
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Organization targetEntity, SelectElementOrActivityFromProjectsOrgViewData sourceViewData)
        {
            // Only OrganizationKind and Name are copied from the view data here.
            targetEntity.OrganizationKind = sourceViewData.OrganizationKind;
            targetEntity.Name = sourceViewData.Name;

            // Session.SaveOrUpdate() muss vor dem Aufruf von SaveOwnedEntityList() aufgerufen werden
            session.SaveOrUpdate(targetEntity);


            // Projects in the view data are reconciled against the organization's own Projects
            // collection, after the organization itself has been saved.
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity,
                targetEntity.Projects, sourceViewData.Projects);
        }

        /// <summary>
        /// Creates new entity for proper viewData
        /// </summary>
        /// <param name="session">session</param>
        /// <param name="parentEntity">parent entity</param>
        /// <returns>Created entity</returns>
        protected override Organization CreateEntity(RiaSession session, object parentEntity)
        {
            Organization entity = null;
            // An Organization parent is tested before IElement, so it always takes the
            // ParentOrganization branch. Wrapper parents recurse on their inner instance, and any
            // other parent gives null.
            if (parentEntity is Organization)
            {
                Organization parentOrganization = (Organization)parentEntity;
                entity = new Organization();
                entity.ParentOrganization = parentOrganization;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                entity = new Organization();
                parentElement.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }


        /// <summary>
        /// Um immer, bei allen Abfragen, die Archivierten Projekte zu filtern!
        /// </summary>
        protected override IEnumerable<Filter> AppendAdditionalFilter(RiaSession session, object parentEntity, Organization sourceEntity, Type entityType, IEnumerable<Filter> alreadyExistingFilter)
        {
            // As an iterator, this yields exactly one filter on each enumeration, whatever
            // session, parent, entity or existing filters are given. The filter targets the
            // Projects collection of type Project and keeps items for which the ProjectIsArchived
            // predicate does not hold, because Negate is true.
            yield return new Filter("ArchivedProjectFilter")
            {
                CollectionName = "Projects",
                ContextType = typeof(Project).FullName,
                Condition = new PredicateCondition
                {
                    PredicateType = "ProjectIsArchived",
                    Negate = true
                }
            };
        }
        #endregion
    }
}
