/*
 * Maps a BinaryFile entity to and from the dialog view data that edits it, and creates new
 * BinaryFile entities under a parent. Reading fills the name, an embedded element view data and
 * the owner id, plus tab positions for the current user. Writing stores the tab positions, copies
 * the name, pushes the element view data back and saves the entity through the session. The
 * element part is handed to the view data service factory in both directions, so this class only
 * handles its own fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

using DiagramViewDatas = Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class BinaryFileDialogDataService :
        EntityViewDataServiceBase<BinaryFileDialogData, BinaryFile>
    {
        /// <summary>
        /// Tab position settings are looked up for the current database user and the view data's
        /// runtime type, so they are filled even when no entity exists yet. With no source entity,
        /// the owner comes from the parent and the element view data is initialised from the parent
        /// instead of being queried.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, BinaryFileDialogData resultViewData, object parentEntity, BinaryFile sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int grandChildDepth = Math.Max(0, depth - 1);
            DatabaseUser databaseUser = session.GetDatabaseUser();
            #region tabPositionSettings
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());
            #endregion
            if (sourceEntity != null)
            {
                #region GetChildCounts
                // Grandchild counts are only requested at the top level of a query, where depth is
                // exactly one.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                #endregion

                resultViewData.Name = sourceEntity.Name;
                {
                    resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);

                }
                #region OwnerId
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
                #endregion

            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }
        /// <summary>
        /// Tab positions are stored before any entity field is touched. A null Element leaves the
        /// entity's element data as it is, while the name is always overwritten.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, BinaryFile targetEntity, BinaryFileDialogData sourceViewData)
        {
            #region tabPositionSetting
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
            #endregion

            targetEntity.Name = sourceViewData.Name;

            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
        }
        /// <summary>
        /// A package parent is set as the new file's Package, and an element parent takes the file
        /// into its owned elements. A wrapper is unwrapped and the method recurses on the wrapped
        /// instance. Any other parent yields null, and a null parent throws at the GetType call.
        /// </summary>
        protected override BinaryFile CreateEntity(RiaSession session, object parentEntity)
        {
            #region Initialisation
            BinaryFile entity = null;
            #endregion
            if (parentEntity is IPackage)
            {
                IPackage package = (IPackage)parentEntity;
                entity = new BinaryFile();
                entity.Package = package;
            }
            else if (parentEntity is IElement)
            {
                IElement ownedElement = (IElement)parentEntity;
                entity = new BinaryFile();
                ownedElement.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());                    
            }
            return entity;
        }
    }
}
