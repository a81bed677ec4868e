/*
 * Maps Organization entities to and from the organization dialog's view data. CopyFromEntity fills
 * the view data from an existing organization, or from the parent when creating one. It also loads
 * every geographical region for the selection list and the user's tab positions. CopyToEntity
 * writes the edited values back, rejects a name already used by a sibling, stores the tab
 * positions and saves the entity. CreateEntity builds the new organization and attaches it to its
 * parent, unwrapping wrapper parents first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices
{
    public class OrganizationDialogDataService : EntityViewDataServiceBase<OrganizationDialogData, Organization>
    {
        protected override void CopyFromEntity(RiaSession session, OrganizationDialogData resultViewData,
            object parentEntity, Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<GeographicalRegion> allGeographicalRegions = new List<GeographicalRegion>();

            // Regions are loaded before the branch on sourceEntity, so both the edit and the
            // create path end with the full list assigned at the end of the method.
            allGeographicalRegions = session.GetNHibernateSession()
                .CreateCriteria(typeof(GeographicalRegion)).List<GeographicalRegion>();

            var databaseUser = session.GetDatabaseUser();

            // Tab positions are read for the current database user and keyed by the view data's
            // runtime type; CopyToEntity writes them back under the same type.
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session,  databaseUser, resultViewData.GetType());
            if (sourceEntity != null)
            {
                // The organization is looked up again as an element by its Ouid; if nothing is
                // found, the template name becomes an empty string rather than null.
                IElement parentIElementEntity = session.QueryElement<Organization>(sourceEntity.Ouid);
                resultViewData.SourceTemplateName = parentIElementEntity?.Name ?? string.Empty;
            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var grandChildCountContainer = base.GetGrandChildCounts(session, EntityService.GetEntityId(session, sourceEntity));
                }
                resultViewData.Note = sourceEntity.Note;
                resultViewData.Name = sourceEntity.Name;
                resultViewData.ShortName = sourceEntity.ShortName;
                resultViewData.CurrencyUnit = sourceEntity.CurrencyUnit;
                resultViewData.DefaultFontName = sourceEntity.DefaultFontName;
                resultViewData.DefaultFontSize = sourceEntity.DefaultFontSize;
                resultViewData.DeleteProtectionDisabled = sourceEntity.DeleteProtectionDisabled;
                resultViewData.GridPagingIsEnabled = sourceEntity.GridPagingIsEnabled;
                resultViewData.GridPagingDefaultSize = sourceEntity.GridPagingDefaultSize;
                // Without a region, GeographicalRegionId keeps whatever value the view data
                // already holds.
                if (sourceEntity.GeographicalRegion != null)
                {
                    resultViewData.GeographicalRegionId = EntityService.GetEntityId(session, sourceEntity.GeographicalRegion);
                }
                // For an existing organization, the nested element data is queried from the
                // organization itself.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // For a new organization, the owner comes from the parent; with a null parent,
                // OwnerEntityId is left unset.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // With no source entity, the element data is initialised from the parent instead
                // of queried.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }

            resultViewData.AllAvailableGeographicalRegions = ViewDataServiceFactory.QueryViewDataCollection<GeographicalRegionViewData>(session, allGeographicalRegions, depth, filter);
        }

        protected override void CopyToEntity(RiaSession session, Organization targetEntity,
            OrganizationDialogData sourceViewData)
        {
            // A null name is turned into an empty string, so the sibling check and the assignment
            // below both see "" rather than null.
            if (string.IsNullOrEmpty(sourceViewData.Name))
                sourceViewData.Name = string.Empty;

            // The global stereotype for Organization is assigned on every save, not only on
            // creation.
            targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(Organization));
            if (targetEntity.ParentOrganization != null)
            {
                // Only siblings under the same parent are compared, and the organization is
                // excluded by Id. For example, saving "Sales" under a parent that already holds
                // another "Sales" with a different Id throws. Re-saving the same organization as
                // "Sales" passes. Organizations without a parent skip the check.
                if (targetEntity.ParentOrganization.ChildOrganizations.Any(cur =>
                    cur.Name == sourceViewData.Name && cur.Id != targetEntity.Id))
                {
                    // The message is a pipe-separated string: a marker, a key, the rejected name
                    // and the parent's name. It is thrown before the tab settings and field values
                    // are written.
                    throw new InvalidOperationException(
                        "_MESSAGE_|CreateOrganizationService_Exceptions_OrganizationNameAlreadyExists|" + sourceViewData.Name + "|" + targetEntity.ParentOrganization.Name);
                }
            }

            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

            targetEntity.Note = sourceViewData.Note;
            targetEntity.Name = sourceViewData.Name;
            targetEntity.ShortName = sourceViewData.ShortName;
            // The region is resolved again from its id on every save rather than kept from the
            // loaded entity.
            targetEntity.GeographicalRegion = EntityService.QueryEntity<GeographicalRegion>(session, sourceViewData.GeographicalRegionId);
            targetEntity.CurrencyUnit = sourceViewData.CurrencyUnit;
            targetEntity.DefaultFontName = sourceViewData.DefaultFontName;
            targetEntity.DefaultFontSize = sourceViewData.DefaultFontSize;
            targetEntity.DeleteProtectionDisabled = sourceViewData.DeleteProtectionDisabled;
            targetEntity.GridPagingIsEnabled = sourceViewData.GridPagingIsEnabled;
            targetEntity.GridPagingDefaultSize = sourceViewData.GridPagingDefaultSize;

            // Element data is written back only when the dialog supplied it.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }
            // Saving happens last, after the scalar fields and the element data are on the entity.
            session.SaveOrUpdate(targetEntity);
        }

        protected override Organization CreateEntity(RiaSession session, object parentEntity)
        {
            Organization entity = null;
            // The Organization test comes first, so an organization parent takes this branch even
            // if it would also match a later one. Setting ParentOrganization is what the
            // sibling-name check in CopyToEntity relies on.
            if (parentEntity is Organization)
            {
                var parentOrganization = (Organization)parentEntity;
                entity = new Organization {ParentOrganization = parentOrganization};
            }
            else if (parentEntity is IElement)
            {
                var parentBrowserEntity = (IElement)parentEntity;
                entity = new Organization();
                // Any other element parent receives the new organization among its owned elements
                // instead of becoming its parent organization.
                parentBrowserEntity.AddItemToOwnedElements(entity);
            }
            else if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the call recurses on the wrapped instance, so the
                // parent rules above apply to whatever it wraps. A null parent, like any other
                // parent type, returns null.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
