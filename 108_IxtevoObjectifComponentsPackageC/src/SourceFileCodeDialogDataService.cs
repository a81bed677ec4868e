/*
 * Edits the code of a source file through a dialog: the "Body" and "CustomAttributes" named code
 * blocks, the file name and its owner. Reading copies each block's text into the view data.
 * Writing first rejects the save if the entity's version differs from the version the dialog was
 * loaded with. It then writes back each block that exists on the entity and was sent, and finally
 * the name. New source files can be created under a package or an element.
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
    public class SourceFileCodeDialogDataService :
        EntityViewDataServiceBase<SourceFileCodeDialogData, SourceFile>
    {
        protected override void CopyFromEntity(RiaSession session, SourceFileCodeDialogData resultViewData, object parentEntity, SourceFile sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {            
            #region Initialize
            // Both texts are cleared first, so a missing named code block, or a null source
            // entity, leaves null rather than an earlier value in a reused view data object.
            resultViewData.Body = null;
            resultViewData.CustomAttributes = null;
            #endregion
            if (sourceEntity != null)
            {
                #region Body
                INamedCode namedCodeBody = sourceEntity.GetNamedCode("Body");
                if (namedCodeBody != null)
                {
                    resultViewData.Body = namedCodeBody.String;
                }
                #endregion
                #region Custom Attributes
                INamedCode namedCodeCustomAttributes = sourceEntity.GetNamedCode("CustomAttributes");
                if (namedCodeCustomAttributes != null)
                {
                    resultViewData.CustomAttributes = namedCodeCustomAttributes.String;
                }
                #endregion
            }
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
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
        protected override void CopyToEntity(RiaSession session, SourceFile targetEntity, SourceFileCodeDialogData sourceViewData)
        {
            #region Collision Detection
            // The version stored in the view data must equal the entity's current version.
            // Otherwise a MultiUserException with EntityVersionConflict is thrown before anything
            // is written.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            #endregion
            #region Body
            INamedCode namedCodeBody = targetEntity.GetNamedCode("Body");
            // A null text in the view data means no change, and a block that does not exist on the
            // entity is not created here. Each changed block is saved on its own before the file
            // itself.
            if (namedCodeBody != null && sourceViewData.Body != null)
            {
                namedCodeBody.String = sourceViewData.Body;
                session.SaveOrUpdate(namedCodeBody);
            }
            #endregion
            #region Custom Attributes
            INamedCode namedCodeCA = targetEntity.GetNamedCode("CustomAttributes");
            if (namedCodeCA != null && sourceViewData.CustomAttributes != null)
            {
                namedCodeCA.String = sourceViewData.CustomAttributes;
                session.SaveOrUpdate(namedCodeCA);
            }
            #endregion
            // The name is always overwritten, even when the view data's name is null.
            targetEntity.Name = sourceViewData.Name;
            session.SaveOrUpdate(targetEntity);
        }
        /// <summary>
        /// A package parent is set as ParentAsPackage, and an element parent takes the file into
        /// its owned elements. A wrapper is unwrapped and passed to a recursive call. Any other
        /// parent returns null, and a null parent throws at GetType.
        /// </summary>
        protected override SourceFile CreateEntity(RiaSession session, object parentEntity)
        {
            #region Initialisation
            SourceFile entity = null;
            #endregion
            #region CreateEntity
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
            #endregion
            return entity;
        }
    }
}
