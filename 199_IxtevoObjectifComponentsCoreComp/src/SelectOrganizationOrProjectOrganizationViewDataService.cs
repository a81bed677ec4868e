/*
 * Maps an Organization to a node of the organization-or-project selection tree and back. Reading
 * fills the name, stereotype data, owner id and two child collections. Child organizations go
 * through this same view data type, and projects go through the project view data, each filtered
 * by GetItems. Writing copies the name, saves the organization, then hands both child collections
 * to SaveOwnedEntityList. CreateEntity attaches a new organization to its parent, and
 * AppendAdditionalFilter adds a negated ProjectIsArchived predicate for the Projects collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class SelectOrganizationOrProjectOrganizationViewDataService : EntityViewDataServiceBase<SelectOrganizationOrProjectOrganizationViewData, Organization>
    {
        protected override void CopyFromEntity(RiaSession session, SelectOrganizationOrProjectOrganizationViewData resultViewData,
                                               object parentEntity, Organization sourceEntity,
                                               Type entityType, int depth,                     
                                               IEnumerable<Filter> filter)
        {
            int depth2 = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                if (sourceEntity.StereoType != null)
                {
                    // The hierarchy is computed only when a stereotype is set. Without one,
                    // StereoTypeHierarchy, StereoTypeId and StereoTypeName all stay unset.
                    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                }

                if (sourceEntity != null)
                {
                    GrandChildCounts grandChildCounts = null;
                    // At depth 1 the grandchild counts of this organization are passed to both
                    // child collections. At any other depth, null is passed.
                    if (depth == 1)
                    {
                        // Also retrieve the number of children of the child objects
                        // This method is not available when using ChildCounts, so we still need to use GrandChildCounts for this
                        // When using ChildCounts, it is always done in the LoadChildCounts method and not the CopyFromEntity method
                        EntityId parentId = EntityService.GetEntityId(session, sourceEntity);
                        grandChildCounts = GetGrandChildCounts(session, parentId);
                    }

                    resultViewData.Name = sourceEntity.Name;
                    if (sourceEntity.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                    }
                    
                    // The collection names given here match the CollectionName that filters carry,
                    // as with the Projects filter produced by AppendAdditionalFilter.
                    IEnumerable<Organization> childOrganizations = GetItems(session, sourceEntity.ChildOrganizations, "ChildOrganizations", filter);
                    IEnumerable<Project> projects = GetItems(session, sourceEntity.Projects, "Projects", filter);

                    // Both collections receive the full depth, not a reduced one.
                    resultViewData.ChildOrganizations = ViewDataServiceFactory.QueryViewDataCollection<SelectOrganizationOrProjectOrganizationViewData>(session, childOrganizations, depth, filter, grandChildCounts);
                    resultViewData.Projects = ViewDataServiceFactory.QueryViewDataCollection<SelectOrganizationOrProjectProjectViewData>(session, projects, depth, filter, grandChildCounts);

                    if (sourceEntity.Owner != null)
                    {
                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                    }
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

        }

        /// <summary>
        /// SaveOrUpdate runs before the child lists are processed, so the parent has already been
        /// handed to the session when its owned organizations and projects are saved.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Organization targetEntity, SelectOrganizationOrProjectOrganizationViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            session.SaveOrUpdate(targetEntity);

            ViewDataServiceFactory.SaveOwnedEntityList<Organization, SelectOrganizationOrProjectOrganizationViewData>(session, targetEntity, targetEntity.ChildOrganizations, sourceViewData.ChildOrganizations);

            ViewDataServiceFactory.SaveOwnedEntityList<Project, SelectOrganizationOrProjectProjectViewData>(session, targetEntity, targetEntity.Projects, sourceViewData.Projects);
        }

        protected override Organization CreateEntity(RiaSession session, object parentEntity)
        {
            Organization createdEntity = null;

            // An Organization parent is tested first and linked through ParentOrganization.
            // AddItemToOwnedElements is used only for other IElement parents.
            if (parentEntity is Organization)
            {
                Organization parentOrganizationEntity = (Organization) parentEntity;
                createdEntity = new Organization();
                createdEntity.ParentOrganization = parentOrganizationEntity;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement) parentEntity;
                createdEntity = new Organization();
                parent.AddItemToOwnedElements(createdEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrappers are unwrapped and the call repeats on the inner instance. A non-null
                // parent that matches no branch yields null.
                createdEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return createdEntity;
        }

        /// <summary>
        /// Yields exactly one filter on every call, whatever the parentEntity, sourceEntity or
        /// alreadyExistingFilter. It targets the Projects collection with a Project context and a
        /// ProjectIsArchived predicate with Negate set.
        /// </summary>
        protected override IEnumerable<Filter> AppendAdditionalFilter(RiaSession session, object parentEntity, Organization sourceEntity, Type entityType, IEnumerable<Filter> alreadyExistingFilter)
        {
            // alwaysFilter them here (even for postponed getAll)
            yield return new Filter("ArchivedProjectFilter") { CollectionName = "Projects", ContextType = typeof(Project).FullName, Condition = new PredicateCondition { Negate = true, PredicateType = "ProjectIsArchived" } };
        }
    }
}
