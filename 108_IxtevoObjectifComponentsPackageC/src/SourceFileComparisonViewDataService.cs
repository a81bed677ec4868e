/*
 * Maps a source file to the light view data used when comparing packages, which carries the name,
 * stereotype and owner, and maps edits back. The package comparison view data service requests
 * this view data type for each package's source files. Creation attaches a new file to a package
 * or an element, the same way the code dialog service does.
 */
using System;
using System.Collections.Generic;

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
    public class SourceFileComparisonViewDataService :
        EntityViewDataServiceBase<SourceFileComparisonViewData, SourceFile>
    {
        /// <summary>
        /// Depth, filter and entity type are not read, so the result is the same at any depth. With
        /// no source entity, only the owner id is filled, from the parent.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SourceFileComparisonViewData resultViewData, object parentEntity, SourceFile sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                #region Stereotype
                // The stereotype id and name are set together, so both stay unset when the file
                // has no stereotype.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                #endregion
                #region OwnerId
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
                #endregion

            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
        protected override void CopyToEntity(RiaSession session, SourceFile targetEntity, SourceFileComparisonViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            #region Stereotype
            // The stereotype is replaced on every save with whatever the view data's id resolves
            // to.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            #endregion

            session.SaveOrUpdate(targetEntity);
        }
        /// <summary>
        /// A package parent sets ParentAsPackage, and an element parent adds the file to its owned
        /// elements. A wrapper is unwrapped and retried. Other parents give null, and a null parent
        /// throws at GetType.
        /// </summary>
        protected override SourceFile CreateEntity(RiaSession session, object parentEntity)
        {
            #region Initialisation
            SourceFile entity = null;
            #endregion
            if (parentEntity is IPackage)
            {
                IPackage package = (IPackage)parentEntity;
                entity = new SourceFile();
                entity.ParentAsPackage = package;
            }
            else if (parentEntity is IElement)
            {
                IElement ownedElement = (IElement)parentEntity;
                entity = new SourceFile();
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
