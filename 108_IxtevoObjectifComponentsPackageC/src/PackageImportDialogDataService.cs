/*
 * Loads and saves the edit dialog for an Import element, and creates new Imports under a parent.
 * Loading first reads the user's tab position settings. It then either copies name, note and a
 * generic element view from an existing import, or, for a new one, takes the owner from the parent
 * and initialises an empty element view. Saving writes settings, name, note and the element view
 * back, then persists the import. Creating attaches a new Import to an IElement parent and unwraps
 * domain entity wrappers first.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class PackageImportDialogDataService : EntityViewDataServiceBase<PackageImportDialogData, Import>
    {
        protected override void CopyFromEntity(RiaSession session, PackageImportDialogData resultViewData, object parentEntity, Import sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int grandChildDepth = Math.Max(0, depth - 1);

            DatabaseUser databaseUser = session.GetDatabaseUser();
            // The settings are keyed by the database user and the view data's runtime type, so
            // they are loaded whether or not an import exists.
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    // add element has one child count for origin
                    EntityId ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, ownerEntityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.Note = sourceEntity.Note;
                // The nested ElementViewData gets the same depth and entityType, not
                // grandChildDepth, so it loads at the same level as this dialog.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // For a new import, the element view is initialised from the parent entity instead
                // of being queried.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, Import targetEntity, PackageImportDialogData sourceViewData)
        {
            // Settings are saved under the same runtime-type key used when loading, so the tab
            // positions round-trip.
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

            targetEntity.Name = sourceViewData.Name;
            targetEntity.Note = sourceViewData.Note;

            // A null element view leaves the generic element fields of the import untouched.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            // SaveOrUpdate handles both a freshly created import and an existing one.
            session.SaveOrUpdate(targetEntity);
        }

        protected override Import CreateEntity(RiaSession session, object parentEntity)
        {
            Import targetEntity = null;

            // An IElement parent becomes the new import's Parent. A domain entity wrapper is
            // unwrapped via GetInstance and retried, so a wrapper around an IElement ends up here.
            // Any other parent returns null.
            if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;

                targetEntity = new Import();

                targetEntity.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                targetEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return targetEntity;
        }
    }
}
