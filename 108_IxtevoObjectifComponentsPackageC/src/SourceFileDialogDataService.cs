/*
 * Reads and writes the dialog data for a source file, working from either the live entity or a
 * stored revision. CopyFromEntity fills the dialog from an existing file. When no file is given,
 * it fills the dialog from the parent the new file will sit under. CopyToEntity writes the edited
 * name, code page, element data and the user's tab positions back, then saves the file.
 * CreateEntity makes a new file and attaches it to its parent. In both directions the nested
 * element part is passed to ViewDataServiceFactory as ElementViewData, so those fields are not
 * copied here.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class SourceFileDialogDataService :
    EntityAndRevisionViewDataServiceBase<SourceFileDialogData, SourceFile, SourceFileRevision>
    {
        protected override void CopyFromEntity(RiaSession session, SourceFileDialogData resultViewData, object parentEntity,
            SourceFile sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // A new file, with no source entity, takes its ParentPath from the parent it will be
            // created under. The parent types are tested in this order, and a parent matching none
            // of the three leaves ParentPath unset.
            if (sourceEntity == null && parentEntity is IPackage)
            {
                resultViewData.ParentPath = (parentEntity as IPackage).GetPath();
            }
            else if (sourceEntity == null && parentEntity is Release)
            {
                resultViewData.ParentPath = (parentEntity as Release).GetPath();
            }
            else if (sourceEntity == null && parentEntity is DevelopmentTemplate)
            {
                resultViewData.ParentPath = (parentEntity as DevelopmentTemplate).GetPath();
            }
            else if (sourceEntity != null && sourceEntity.ParentAsPackage != null)
            {
                // An existing file shows the path of its package. A file whose ParentAsPackage is
                // null gets no ParentPath.
                resultViewData.ParentPath = sourceEntity.ParentAsPackage.GetPath();
            }

            DatabaseUser databaseUser = session.GetDatabaseUser();
            // Tab positions are looked up per database user and keyed by the view data type.
            // CopyToEntity writes them back under the same type key.
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, databaseUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
                // Grandchild counts are requested only when depth is 1, not when this data is
                // loaded as part of a deeper query.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.CodePage = sourceEntity.CodePage;

                // An existing file's element data is queried from the file itself, while the else
                // branch builds initial element data from the parent.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, entityType, depth, filter);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // For a new file the parent becomes the owner id, so OwnerEntityId is filled
                // whether or not the file exists yet.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, SourceFile targetEntity, SourceFileDialogData sourceViewData)
        {
            // The tab positions go to the user's view settings, not to the file, and use the same
            // view data type key as CopyFromEntity.
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

            targetEntity.Name = sourceViewData.Name;
            targetEntity.CodePage = sourceViewData.CodePage;

            // A null Element leaves the file's element fields as they are.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
        }

        protected override SourceFile CreateEntity(RiaSession session, object parentEntity)
        {
            SourceFile targetEntity = null;
            // IPackage is tested before IElement, so a parent matching both is linked through
            // ParentAsPackage. A wrapper is unwrapped and the method runs again on its instance.
            // Any other parent returns null.
            if (parentEntity is IPackage)
            {
                IPackage parentPackage = (IPackage)parentEntity;
                targetEntity = new SourceFile();
                targetEntity.ParentAsPackage = parentPackage;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                targetEntity = new SourceFile();
                parent.AddItemToOwnedElements(targetEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                targetEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return targetEntity;
        }

        /// <summary>
        /// The revision path fills only the name, code page and element data. Unlike
        /// CopyFromEntity, it sets no ParentPath, owner or tab settings.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, SourceFileDialogData resultViewData, object parentEntity, SourceFileRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.CodePage = sourceEntity.CodePage;

                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity, depth, filter);
            }
        }
    }
}
