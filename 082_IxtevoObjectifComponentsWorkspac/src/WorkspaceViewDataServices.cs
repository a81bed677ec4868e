using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
	/// <summary>
	///  Service class copying data between organization entities and <see cref="SelectViewGroupCommandItemContextElementOrgViewData"/> objects.
	/// </summary>
	public class SelectViewGroupCommandItemContextElementOrgViewDataService : EntityViewDataServiceBase<SelectViewGroupCommandItemContextElementOrgViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.Organization>
    {
        /// <summary>
		/// Copies an entity to a viewdata object. 
		/// </summary>
        /// <param name="session">The Nhibernate session of the query.</param>
        /// <param name="resultViewData">The view data to populate from the entity.</param>
        /// <param name="parentEntity">The owner entity of the <paramref name="resultViewData"/>.</param>
        /// <param name="sourceEntity">The entity with the data to copy into the <paramref name="resultViewData"/>.</param>
        /// <param name="entityType">The type of the entity.</param>
        /// <param name="depth">How deep should the the IEnumrable loops go when reading an IEnumerable field?</param>
        /// <param name="filter">The collection of filters to filter the objects selected to copy to this object.</param>
        /// <param name="childCounts">The known child counts of the entity.</param>
        protected override void CopyFromEntity(RiaSession session, SelectViewGroupCommandItemContextElementOrgViewData resultViewData, object parentEntity,
               Ixtevo.Objectif.Components.EntityComponent.Entities.Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            // An empty list is the default, so a null sourceEntity or a count-only branch still
            // hands a non-null sequence to the collection builders.
            IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.Organization> childOrganizations = new List<Ixtevo.Objectif.Components.EntityComponent.Entities.Organization>();
            long? childOrganizationsAmount = null;
            if (sourceEntity != null)
            {
                // At depth 0 or below, when the child count is already known, only that count is
                // kept and the child organizations are not loaded. If the count is unknown, they
                // are loaded even at depth 0.
                if (depth <= 0 && childCounts.GetChildCount("ChildOrganizations").HasValue)
                {
                    childOrganizationsAmount = childCounts.GetChildCount("ChildOrganizations");
                }
                else
                {
                    childOrganizations = GetItems(session, sourceEntity.ChildOrganizations, "ChildOrganizations", filter);
                }
            }

            // An empty default for the same reason as the child organization list.
            IEnumerable<KeyValuePair<object, Type>> extendingPackages = new List<KeyValuePair<object, Type>>();
            Dictionary<string, long> extendingPackagesAmounts = null;
            if (sourceEntity != null)
            {
                // The packages come from extending entities, not from a mapped collection. At
                // depth 0 or below, the known extension counts are passed along so loading can
                // rely on them.
                if (depth <= 0)
                {
                    // This stays null when depth is above 0. The lazy package collection then
                    // receives no precomputed amounts.
                    extendingPackagesAmounts = childCounts.GetExtensionChildrenCounts("Packages");
                    extendingPackages = ViewDataServiceFactory.LoadExtendingEntities<SelectViewGroupCommandItemContextElementOrgViewData>(session, "Packages", sourceEntity, filter, childCounts);
                }
                else
                {
                    extendingPackages = ViewDataServiceFactory.LoadExtendingEntities<SelectViewGroupCommandItemContextElementOrgViewData>(session, "Packages", sourceEntity, filter);
                }
            }

            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1. The children built at the next
                // level down therefore get their counts without loading their own children. At
                // other depths, null is passed on.
                if (depth == 1)
                {
                    var id = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, id);
                }
                resultViewData.Name = sourceEntity.Name;
                resultViewData.OrganizationKind = sourceEntity.OrganizationKind;
                resultViewData.ShortName = sourceEntity.ShortName;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                // Projects are always loaded and filtered, whatever the depth. The depth only
                // controls how deep the project view data goes.
                IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.Project> projects = GetItems(session, sourceEntity.Projects, "Projects", filter);
                resultViewData.Projects = ViewDataServiceFactory.QueryViewDataCollection<SelectViewGroupCommandItemContextElementProjectViewData>(session, projects, depth, filter, grandChildCounts);
                // At depth 0 the lazy collection is built from the count in
                // childOrganizationsAmount. That count is null when the children were loaded
                // instead, in which case the loaded list is used. A negative depth takes the else
                // branch with the loaded list.
                if (depth == 0)
                {
                    resultViewData.ChildOrganizations = ViewDataServiceFactory.QueryLazyViewDataCollection<SelectViewGroupCommandItemContextElementOrgViewData>(session, childOrganizationsAmount, childOrganizations);
                }
                else
                {
                    // Below the top level, the loaded children are passed down with the depth and
                    // filters. grandChildCounts is non-null only when depth is 1.
                    resultViewData.ChildOrganizations = ViewDataServiceFactory.QueryLazyViewDataCollection<SelectViewGroupCommandItemContextElementOrgViewData>(session, childOrganizations, depth, filter, grandChildCounts);
                }
                // The amounts from the depth-0 branch are passed with the loaded packages, so both
                // a count and a list can reach the lazy collection.
                resultViewData.Packages = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, extendingPackages, depth, filter, grandChildCounts, extendingPackagesAmounts);
                // The owner id comes from Owner only when it is set. Otherwise OwnerEntityId keeps
                // whatever value the view data already had.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

		/// <summary>
		/// Copies the view data into the entity and saves it.
		/// </summary>
		/// <param name="session">The Nhibernate session of the query.</param>
		/// <param name="targetEntity">The target entity.</param>
		/// <param name="sourceViewData">The source view data.</param>
        protected override void CopyToEntity(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.Organization targetEntity,
             SelectViewGroupCommandItemContextElementOrgViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            targetEntity.OrganizationKind = sourceViewData.OrganizationKind;
            targetEntity.ShortName = sourceViewData.ShortName;
            // The organization is saved before its project list is synced. SaveOwnedEntityList
            // then works against the persisted owner.
            session.SaveOrUpdate(targetEntity);
            // Only Projects are written back. ChildOrganizations and Packages are read-only in
            // this direction.
            ViewDataServiceFactory.SaveOwnedEntityList<Ixtevo.Objectif.Components.EntityComponent.Entities.Project, Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.SelectViewGroupCommandItemContextElementProjectViewData>(session, targetEntity, targetEntity.Projects, sourceViewData.Projects);
        }

        /// <summary>
		/// Represents the method that will create a adequat target entity type depending on what parentEntity type is given as parameter.
		/// </summary>
		/// <param name="session">The Nhibernate session of the query.</param>
		/// <param name="parentEntity">The parent entity to the created object.</param>
		/// <returns>An created instance of the target model data type recieved in the service class name.</returns>
        protected override Ixtevo.Objectif.Components.EntityComponent.Entities.Organization CreateEntity(RiaSession session, object parentEntity)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.Organization result = null;
            // An organization parent makes the new entity a child organization through
            // ParentOrganization.
            if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Organization)
            {
                Ixtevo.Objectif.Components.EntityComponent.Entities.Organization targetParent = (Ixtevo.Objectif.Components.EntityComponent.Entities.Organization)parentEntity;
                result = new Ixtevo.Objectif.Components.EntityComponent.Entities.Organization();
                result.ParentOrganization = targetParent;
            }
            else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
            {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IElement targetParent = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
                result = new Ixtevo.Objectif.Components.EntityComponent.Entities.Organization();
                targetParent.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapper is unwrapped and resolved again against the same rules. A wrapped
                // instance of any other type yields null.
                result = CreateEntity(session, ((IDomainEntityWrapper)(parentEntity)).GetInstance());
            }
            // Null when the parent is neither an organization, an IElement nor a wrapper of one.
            return result;
        }
    }

    /// <summary>
    ///  Service class copying data between organization entities and <see cref="SelectViewGroupCommandItemContextElementDialogData"/> objects.
    /// </summary>
    public class SelectViewGroupCommandItemContextElementDialogDataService : EntityViewDataServiceBase<SelectViewGroupCommandItemContextElementDialogData, Ixtevo.Objectif.Components.EntityComponent.Entities.Organization>
	{
		/// <summary>
		/// Copies an entity to a viewdata object. 
		/// </summary>
		/// <param name="session">The Nhibernate session of the query.</param>
		/// <param name="resultViewData">The view data to populate from the entity.</param>
		/// <param name="parentEntity">The owner entity of the <paramref name="resultViewData"/>.</param>
		/// <param name="sourceEntity">The entity with the data to copy into the <paramref name="resultViewData"/>.</param>
		/// <param name="entityType">The type of the entity.</param>
		/// <param name="depth">How deep should the the IEnumrable loops go when reading an IEnumerable field?</param>
		/// <param name="filter">The collection of filters to filter the objects selected to copy to this object.</param>
        protected override void CopyFromEntity(RiaSession session, SelectViewGroupCommandItemContextElementDialogData resultViewData, object parentEntity,
               Ixtevo.Objectif.Components.EntityComponent.Entities.Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Same rule as the org view: grandchild counts are fetched only at depth 1.
                if (depth == 1)
                {
                    var id = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, id);
                }

                resultViewData.ShortName = sourceEntity.ShortName;
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                // The nested org view is read from the same organization, with the same depth and
                // filters. The dialog therefore carries the full org view data alongside its own
                // fields.
                resultViewData.SelectViewGroupCommandItemContextElementOrgView = ViewDataServiceFactory.QueryViewData<SelectViewGroupCommandItemContextElementOrgViewData>(session, sourceEntity, entityType, depth, filter);
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // For a dialog that has no entity yet, the nested org view is initialised against
                // the parent so it is ready for a new organization.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.SelectViewGroupCommandItemContextElementOrgView = ViewDataServiceFactory.InitViewData<SelectViewGroupCommandItemContextElementOrgViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

		/// <summary>
		/// Copies the view data into the entity and saves it.
		/// </summary>
		/// <param name="session">The Nhibernate session of the query.</param>
		/// <param name="targetEntity">The target entity.</param>
		/// <param name="sourceViewData">The source view data.</param>
        protected override void CopyToEntity(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.Organization targetEntity,
             SelectViewGroupCommandItemContextElementDialogData sourceViewData)
        {
            targetEntity.ShortName = sourceViewData.ShortName;
            targetEntity.Name = sourceViewData.Name;
            // The nested view is applied only when present, so a dialog without it leaves the
            // projects untouched.
            if (sourceViewData.SelectViewGroupCommandItemContextElementOrgView != null)
            {
                // The nested view is written before SaveOrUpdate, so its changes are saved
                // together with ShortName and Name.
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.SelectViewGroupCommandItemContextElementOrgView);
            }
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
		/// Represents the method that will create a adequat target entity type depending on what parentEntity type is given as parameter.
		/// </summary>
		/// <param name="session">The Nhibernate session of the query.</param>
		/// <param name="parentEntity">The parent entity to the created object.</param>
		/// <returns>An created instance of the target model data type recieved in the service class name.</returns>
        protected override Ixtevo.Objectif.Components.EntityComponent.Entities.Organization CreateEntity(RiaSession session, object parentEntity)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.Organization result = null;
            if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Organization)
            {
                Ixtevo.Objectif.Components.EntityComponent.Entities.Organization targetParent = (Ixtevo.Objectif.Components.EntityComponent.Entities.Organization)parentEntity;
                result = new Ixtevo.Objectif.Components.EntityComponent.Entities.Organization();
                result.ParentOrganization = targetParent;
            }
            else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
            {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IElement targetParent = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
                result = new Ixtevo.Objectif.Components.EntityComponent.Entities.Organization();
                targetParent.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapper is unwrapped and resolved again. A wrapped instance of any other
                // type yields null.
                result = CreateEntity(session, ((IDomainEntityWrapper)(parentEntity)).GetInstance());
            }
            return result;
        }
    }

    /// <summary>
    ///  Service class copying data between stereotype settings entities and <see cref="CachedStereotypeSettingsViewData"/> objects.
    /// </summary>
    public class CachedStereotypeSettingsViewDataService : EntityViewDataServiceBase<CachedStereotypeSettingsViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeSettings>
    {
		/// <summary>
		/// Copies an entity to a viewdata object. 
		/// </summary>
		/// <param name="session">The Nhibernate session of the query.</param>
		/// <param name="resultViewData">The view data to populate from the entity.</param>
		/// <param name="parentEntity">The owner entity of the <paramref name="resultViewData"/>.</param>
		/// <param name="sourceEntity">The entity with the data to copy into the <paramref name="resultViewData"/>.</param>
		/// <param name="entityType">The type of the entity.</param>
		/// <param name="depth">How deep should the the IEnumrable loops go when reading an IEnumerable field?</param>
		/// <param name="filter">The collection of filters to filter the objects selected to copy to this object.</param>
        protected override void CopyFromEntity(RiaSession session, CachedStereotypeSettingsViewData resultViewData, object parentEntity,
               Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeSettings sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Color is copied as it is into CustomColor, with no default applied when it is
                // unset.
                resultViewData.CustomColor = sourceEntity.Color;
                // When both Organization and Project are set, the Organization wins as owner. With
                // neither set, OwnerEntityId is left unchanged.
                if (sourceEntity.Organization != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Organization);
                }
                else if (sourceEntity.Project != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

		/// <summary>
		/// Copies the view data into the entity and saves it.
		/// </summary>
		/// <param name="session">The Nhibernate session of the query.</param>
		/// <param name="targetEntity">The target entity.</param>
		/// <param name="sourceViewData">The source view data.</param>
        protected override void CopyToEntity(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeSettings targetEntity,
             CachedStereotypeSettingsViewData sourceViewData)
        {
            // Only the color is written back. The owning organization or project is never changed
            // after creation.
            targetEntity.Color = sourceViewData.CustomColor;
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
		/// Represents the method that will create a adequat target entity type depending on what parentEntity type is given as parameter.
		/// </summary>
		/// <param name="session">The Nhibernate session of the query.</param>
		/// <param name="parentEntity">The parent entity to the created object.</param>
		/// <returns>An created instance of the target model data type recieved in the service class name.</returns>
        protected override Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeSettings CreateEntity(RiaSession session, object parentEntity)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeSettings result = null;
            if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Organization)
            {
                Ixtevo.Objectif.Components.EntityComponent.Entities.Organization targetParent = (Ixtevo.Objectif.Components.EntityComponent.Entities.Organization)parentEntity;
                result = new Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeSettings();
                // The settings are attached through the parent's own add method, so the parent
                // holds the new item in its collection.
                targetParent.AddItemToStereotypeSettings(result);
            }
            else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Project)
            {
                Ixtevo.Objectif.Components.EntityComponent.Entities.Project targetParent = (Ixtevo.Objectif.Components.EntityComponent.Entities.Project)parentEntity;
                result = new Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeSettings();
                // The same attachment as for an organization, but on a project parent.
                targetParent.AddItemToStereotypeSettings(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)(parentEntity)).GetInstance());
            }
            return result;
        }
    }

    /// <summary>
    ///  Service class copying data between available hierarchical query entities and <see cref="HierarchicalQueryForStereotypeViewData"/> objects.
    /// </summary>
    public class HierarchicalQueryForStereotypeViewDataService : EntityViewDataServiceBase<HierarchicalQueryForStereotypeViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.AvailableHierarchicalQueryForStereotype>
	{
		/// <summary>
		/// Copies an entity to a viewdata object. 
		/// </summary>
		/// <param name="session">The Nhibernate session of the query.</param>
		/// <param name="resultViewData">The view data to populate from the entity.</param>
		/// <param name="parentEntity">The owner entity of the <paramref name="resultViewData"/>.</param>
		/// <param name="sourceEntity">The entity with the data to copy into the <paramref name="resultViewData"/>.</param>
		/// <param name="entityType">The type of the entity.</param>
		/// <param name="depth">How deep should the the IEnumrable loops go when reading an IEnumerable field?</param>
		/// <param name="filter">The collection of filters to filter the objects selected to copy to this object.</param>
        protected override void CopyFromEntity(RiaSession session, HierarchicalQueryForStereotypeViewData resultViewData, object parentEntity,
               Ixtevo.Objectif.Components.EntityComponent.Entities.AvailableHierarchicalQueryForStereotype sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.CommandContextMenuGroupName = sourceEntity.CommandContextMenuGroupName;
                resultViewData.CommandContextMenuWeight = sourceEntity.CommandContextMenuWeight;
                // Localizations are copied by assignment in both directions, not merged.
                resultViewData.CommandLocalizations = sourceEntity.CommandLocalizations;
                resultViewData.CommandIcon = sourceEntity.CommandIcon;
                // Without a hierarchical query, both HierarchicalQueryId and Name keep their
                // previous values. Name comes from the query, not from this entity.
                if (sourceEntity.HierarchicalQuery != null)
                {
                    resultViewData.HierarchicalQueryId = EntityService.GetEntityId(session, sourceEntity.HierarchicalQuery);
                    resultViewData.Name = sourceEntity.HierarchicalQuery.Name;
                }
                // The owner is the context element configuration. Without one, OwnerEntityId is
                // left unchanged.
                if (sourceEntity.ContextElementConfiguration != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ContextElementConfiguration);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

		/// <summary>
		/// Copies the view data into the entity and saves it.
		/// </summary>
		/// <param name="session">The Nhibernate session of the query.</param>
		/// <param name="targetEntity">The target entity.</param>
		/// <param name="sourceViewData">The source view data.</param>
        protected override void CopyToEntity(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.AvailableHierarchicalQueryForStereotype targetEntity,
             HierarchicalQueryForStereotypeViewData sourceViewData)
        {
            // The query reference is looked up again by id on every save, so the view data only
            // needs to carry the id, not the query itself.
            targetEntity.HierarchicalQuery = EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery>(session, sourceViewData.HierarchicalQueryId);
            // The menu group, weight, localizations and icon are overwritten even when they are
            // null in the view data.
            targetEntity.CommandContextMenuGroupName = sourceViewData.CommandContextMenuGroupName;
            targetEntity.CommandContextMenuWeight = sourceViewData.CommandContextMenuWeight;
            targetEntity.CommandLocalizations = sourceViewData.CommandLocalizations;
            targetEntity.CommandIcon = sourceViewData.CommandIcon;
            session.SaveOrUpdate(targetEntity);
        }

		/// <summary>
		/// Represents the method that will create a adequat target entity type depending on what parentEntity type is given as parameter.
		/// </summary>
		/// <param name="session">The Nhibernate session of the query.</param>
		/// <param name="parentEntity">The parent entity to the created object.</param>
		/// <returns>An created instance of the target model data type recieved in the service class name.</returns>
        protected override Ixtevo.Objectif.Components.EntityComponent.Entities.AvailableHierarchicalQueryForStereotype CreateEntity(RiaSession session, object parentEntity)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.AvailableHierarchicalQueryForStereotype result = null;
            if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.ContextElementConfiguration)
            {
                Ixtevo.Objectif.Components.EntityComponent.Entities.ContextElementConfiguration targetParent = (Ixtevo.Objectif.Components.EntityComponent.Entities.ContextElementConfiguration)parentEntity;
                result = new Ixtevo.Objectif.Components.EntityComponent.Entities.AvailableHierarchicalQueryForStereotype();
                // The new entity is tied to its configuration only through this reference; no
                // collection on the parent is updated here.
                result.ContextElementConfiguration = targetParent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapper is unwrapped and resolved again against the configuration rule.
                result = CreateEntity(session, ((IDomainEntityWrapper)(parentEntity)).GetInstance());
            }
            return result;
        }
    }
}
