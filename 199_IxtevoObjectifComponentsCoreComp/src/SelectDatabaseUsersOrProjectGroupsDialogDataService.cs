using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// Default IViewDataService implementation for SelectDatabaseUsersOrProjectGroupsDialogData.
    /// </summary>
    public class SelectDatabaseUsersOrProjectGroupsDialogDataService : EntityViewDataServiceBase<SelectDatabaseUsersOrProjectGroupsDialogData, Project>
    {
        #region Protected Methods


        /// <summary>
        /// This method copies the properties from the transient Project entity to the SelectDatabaseUsersOrProjectGroupsDialogData
        /// </summary>    
        protected override void CopyFromEntity(RiaSession session, SelectDatabaseUsersOrProjectGroupsDialogData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // newDepth is not used; the child collections are queried with depth.
            int newDepth = Math.Max(0, depth - 1);
            // Get children list
            IEnumerable<ProjectGroup> projectGroups = new List<ProjectGroup>();
            if (sourceEntity != null)
            {
                // Project groups come from the source project through GetItems, using the
                // "ProjectGroups" filter key.
                projectGroups = GetItems<ProjectGroup>(session, sourceEntity.ProjectGroups, "ProjectGroups", filter);
            }
            // The database user list is never filled, so DatabaseUsers is always an empty
            // collection.
            IEnumerable<DatabaseUser> databaseUsers = new List<DatabaseUser>();
            // Copies the properties from the transient Project entity to the SelectDatabaseUsersOrProjectGroupsDialogData
            if (sourceEntity != null)
            {
                // Get total child counts
                GrandChildCounts grandChildCounts = null;
                // Grand-child counts are fetched only when depth is exactly 1. At other depths
                // null is passed to the collection query.
                if (depth == 1)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }
                // Query the child view data collection
                resultViewData.ProjectGroups = ViewDataServiceFactory.QueryViewDataCollection<SelectProjectGroupViewData>(session, projectGroups, depth, filter, grandChildCounts);
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // For a new project, only the owner id is set, and ProjectGroups stays unset.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            // Query the child view data collection
            resultViewData.DatabaseUsers = ViewDataServiceFactory.QueryViewDataCollection<SelectDatabaseUserViewData>(session, databaseUsers, depth, filter);
        }

        /// <summary>
        /// This method copies the properties from the SelectDatabaseUsersOrProjectGroupsDialogData to the transient Project entity.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="targetEntity">The transient Project entity instance to copies to.</param>
        /// <param name="sourceViewData">The SelectDatabaseUsersOrProjectGroupsDialogData instance to copies from.</param>
        protected override void CopyToEntity(RiaSession session, Project targetEntity, SelectDatabaseUsersOrProjectGroupsDialogData sourceViewData)
        {
            // No fields are copied back from the view data; the project is only saved or updated.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// This method is used to create a new Project transient entity instance.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="parentEntity">The parent entity object.</param>
        /// <returns>Project</returns>
        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project entity = null;
            // An Organization parent is linked through ParentOrganization and not through owned
            // elements.
            if (parentEntity is Organization parentOrganization)
            {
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
                // A wrapper is unwrapped and the call recurses. No match gives null, and a null
                // parent throws on GetType.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }
        #endregion
    }
}
