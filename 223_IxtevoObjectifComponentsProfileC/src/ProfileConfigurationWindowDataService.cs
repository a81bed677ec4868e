/*
 * Builds the profile configuration window for a Profile and writes edits back. CopyFromEntity
 * gathers the profile's stereotype and component entries, every visible Component in the database,
 * the current database user's tab position settings and an ApplicationStereotypesView from the
 * session context. The component list, tab settings and stereotypes view are filled even when no
 * profile exists. CopyToEntity stores the tab settings, copies name and flags, saves the profile
 * and then hands both owned lists to the factory. CreateEntity attaches a new profile to a package
 * or element parent, unwrapping domain-entity wrappers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDataServices
{
    /// <summary>
    /// Service for viewData ProfileConfigurationWindowData
    /// </summary>
    [Service(typeof(IViewDataService<ProfileConfigurationWindowData>))]
    [Service(typeof(IViewDataService))]
    public class ProfileConfigurationWindowDataService : EntityViewDataServiceBase<ProfileConfigurationWindowData, Profile>
    {

        /// <see cref="EntityViewDataServiceBase{TViewData, TEntity}.CopyFromEntity"/>
        protected override void CopyFromEntity(RiaSession session, ProfileConfigurationWindowData resultViewData, object parentEntity, Profile sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Depth used only for the stereotypes view; Math.Max keeps it non-negative, e.g. depth
            // 2 gives 1 and depth 0 gives 0 instead of -1.
            int childDepth = Math.Max(0, depth - 1);
            // ProfileStereoTypes:
            IEnumerable<ProfileStereoType> profileStereoTypes = new List<ProfileStereoType>();
            if (sourceEntity != null)
            {
                profileStereoTypes = GetItems(session, sourceEntity.ProfileStereoTypes, nameof(resultViewData.ProfileStereoTypes), filter);
            }
            // ProfileComponents:
            IEnumerable<ProfileComponent> profileComponents = new List<ProfileComponent>();
            if (sourceEntity != null)
            {
                profileComponents = GetItems(session, sourceEntity.ProfileComponents, nameof(resultViewData.ProfileComponents), filter);
            }
            // ApplicationComponents:
            IEnumerable<Component> applicationComponents = new List<Component>();
            // Queries all rows by the entity name "Component" through the NHibernate session and
            // filters them in memory with IsVisible. The result does not depend on the source
            // profile and replaces the empty default list.
            applicationComponents = session.GetNHibernateSession().CreateCriteria("Component").List<Component>().Where((ac) => ac.IsVisible());
            // ApplicationStereotypesView:
            object applicationStereotypesView = null;
            // The session context object becomes the source of ApplicationStereotypesView; when it
            // is null that property is left unset further down.
            applicationStereotypesView = session.GetContextOrDefault();
            DatabaseUser databaseUser = session.GetDatabaseUser();
            // Tab settings are looked up per database user and per runtime type of the view data.
            resultViewData.TabPositionSettings = Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils.SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1; otherwise the collection queries
                // get null.
                if (depth == 1)
                {
                    EntityId ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, ownerEntityId);
                }
                resultViewData.Name = sourceEntity.Name;
                resultViewData.IsBuildIn = sourceEntity.IsBuildIn;
                resultViewData.IsPrivate = sourceEntity.IsPrivate;
                // Both owned lists use the full depth and the shared grandChildCounts.
                resultViewData.ProfileStereoTypes = ViewDataServiceFactory.QueryViewDataCollection<ProfileConfigurationStereoTypeViewData>(session, profileStereoTypes, depth, filter, grandChildCounts);
                resultViewData.ProfileComponents = ViewDataServiceFactory.QueryViewDataCollection<ProfileConfigurationComponentViewData>(session, profileComponents, depth, filter, grandChildCounts);
                // Handle OwnerPropertyName:
                if (sourceEntity.Owner != null)
                {
                    // OwnerEntityId stays unset when the profile has no Owner.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // Handle new instances of nonexistent entities:
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
            // Filled for new and existing profiles alike, with full depth and without grandchild
            // counts.
            resultViewData.ApplicationComponents = ViewDataServiceFactory.QueryViewDataCollection<ApplicationComponentViewData>(session, applicationComponents, depth, filter);
            if (applicationStereotypesView != null)
            {
                // Only this view uses the reduced childDepth.
                resultViewData.ApplicationStereotypesView = ViewDataServiceFactory.QueryViewData<ApplicationStereotypesViewData>(session, applicationStereotypesView, childDepth, filter);
            }
        }

        /// <see cref="EntityViewDataServiceBase{TViewData, TEntity}.CopyToEntity"/>
        protected override void CopyToEntity(RiaSession session, Profile targetEntity, ProfileConfigurationWindowData sourceViewData)
        {
            // Permanently store TabPositionSettings
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
            // Tab settings are stored first, keyed by the runtime type of the view data; then name
            // and both flags are copied.
            targetEntity.Name = sourceViewData.Name;
            targetEntity.IsBuildIn = sourceViewData.IsBuildIn;
            targetEntity.IsPrivate = sourceViewData.IsPrivate;
            // The profile itself is saved before its owned stereotype and component entries are
            // passed to SaveOwnedEntityList.
            session.SaveOrUpdate(targetEntity);
            // Call factory method to save owned entities of type ProfileStereoType
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ProfileStereoTypes, sourceViewData.ProfileStereoTypes);
            // Call factory method to save owned entities of type ProfileComponent
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ProfileComponents, sourceViewData.ProfileComponents);
        }

        /// <see cref="EntityViewDataServiceBase{TViewData, TEntity}.CreateEntity"/>
        protected override Profile CreateEntity(RiaSession session, object parentEntity)
        {
            Profile entity = null;
            // IPackage is checked first, so a parent that is both package and element only gets
            // the Package reference set.
            if (parentEntity is IPackage)
            {
                IPackage package = (IPackage) parentEntity;
                entity = new Profile();
                // A package parent is linked only through the Package property, not through a
                // collection.
                entity.Package = package;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement) parentEntity;
                entity = new Profile();
                // An element parent takes the new profile into its owned elements.
                element.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrapped parents are unwrapped and retried recursively.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Null when the unwrapped parent is neither package nor element.
            return entity;
        }

    }
}
