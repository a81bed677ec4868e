/*
 * Maps file products to and from the import view data for files. Reading copies the file's
 * timestamps, size, attributes, checksum and name, plus an owner id. Unlike the directory version,
 * it descends into no child lists, so depth and filter go unused. Writing runs through
 * CreateEntity, which links a new file under its parent, and CopyToEntity, which initialises a new
 * file, copies the same fields back and saves it.
 */
using System;
using System.Collections.Generic;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using EntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
    public class ImportFileProductViewDataService : EntityViewDataServiceBase<ImportFileProductViewData, FileProduct>
    {
        #region Implementation Methods for EntityViewDataServiceBase
    
        /// <summary>
        /// A null file with a non-null parent still gets an owner id taken from the parent; when
        /// both are null, nothing is set.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ImportFileProductViewData resultViewData, Object parentEntity, FileProduct sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {    
            // View properties
            if (sourceEntity != null)
            {
    
                // Copy properties
                resultViewData.FileCreationDate = sourceEntity.FileCreationDate;
                resultViewData.FileModificationDate = sourceEntity.FileModificationDate;
                resultViewData.FileAccessDate = sourceEntity.FileAccessDate;
                resultViewData.FileSizeInBytes = sourceEntity.FileSizeInBytes;
                resultViewData.FileAttributes = sourceEntity.FileAttributes;
                resultViewData.Checksum = sourceEntity.Checksum;
                resultViewData.Name = sourceEntity.Name;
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
        /// A transient file gets its global stereotype and the initial state for its element
        /// context before the fields are copied; an existing file keeps both.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, FileProduct targetEntity, ImportFileProductViewData sourceViewData)
        {
            // Initialization for a new created entity
            if (targetEntity.IsEntityTransient)
            {
                targetEntity.StereoType = ServiceComponent.ServerExtensions.SessionExtension.GetGlobalStereoTypeByType(session, typeof(FileProduct));
                targetEntity.CurrentState = EntityComponent.EntityExtensions.IStateMachineExtension.GetInitialState(targetEntity, session, EntityComponent.EntityExtensions.IElementExtension.GetElementContext(targetEntity, session));
            }
    
            // Copy properties            
            targetEntity.FileCreationDate = sourceViewData.FileCreationDate;
            targetEntity.FileModificationDate = sourceViewData.FileModificationDate;
            targetEntity.FileAccessDate = sourceViewData.FileAccessDate;
            targetEntity.FileSizeInBytes = sourceViewData.FileSizeInBytes;
            targetEntity.FileAttributes = sourceViewData.FileAttributes;
            targetEntity.Checksum = sourceViewData.Checksum;
            targetEntity.Name = sourceViewData.Name;
    
            // A file owns no lists, so this save is the last step of the write.
            session.SaveOrUpdate(targetEntity);
        }
    
        /// <summary>
        /// Parent types are tested in order. A directory or pattern parent is set through its own
        /// property, and any other IElement takes the file into its owned elements.
        /// </summary>
        protected override FileProduct CreateEntity(RiaSession session, Object parentEntity)
        {
            FileProduct targetEntity = null;
            if (parentEntity is DirectoryProduct)
            {
                DirectoryProduct directory = (DirectoryProduct)parentEntity;
                targetEntity = new FileProduct();
                targetEntity.ParentDirectoryProduct = directory;
            }
            else if (parentEntity is Pattern)
            {
                Pattern pattern = (Pattern)parentEntity;
                targetEntity = new FileProduct();
                targetEntity.ParentAsPattern = pattern;
            }
            else if (parentEntity is IElement)
            {
                IElement owner = (IElement)parentEntity;
                targetEntity = new FileProduct();
                owner.AddItemToOwnedElements(targetEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                targetEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Null for a parent of any other type, including an Extension, which the directory
            // version accepts.
            return targetEntity;
        }
                #endregion
    }
}
