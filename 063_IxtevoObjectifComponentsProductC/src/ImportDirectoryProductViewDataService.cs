/*
 * Maps directory products to and from the import view data. Reading copies the name and creation
 * date. It also turns the owned file products and sub-directories into nested
 * ImportFileProductViewData and ImportDirectoryProductViewData lists, so a whole directory tree is
 * produced through repeated factory calls. Writing goes the other way: CreateEntity links a new
 * directory to its parent. CopyToEntity then initialises the directory if it is new, copies the
 * scalar fields, saves it, and finally saves the owned file and sub-directory lists through the
 * factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using EntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
    public class ImportDirectoryProductViewDataService : EntityViewDataServiceBase<ImportDirectoryProductViewData, DirectoryProduct>
    {
        #region Implementation Methods for EntityViewDataServiceBase
    
        protected override void CopyFromEntity(RiaSession session, ImportDirectoryProductViewData resultViewData, Object parentEntity, DirectoryProduct sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            // View Depth
            int nextLevel = Math.Max(0, depth - 1);

            // View properties
            if (sourceEntity != null)
            {
    
                // Grand-child counts are looked up only when depth is 1; at any other depth,
                // counts stays null when it is handed to the two child queries below.
                GrandChildCounts counts = null;
                if (depth == 1)
                {
                    EntityId childId = EntityService.GetEntityId(session, sourceEntity);
                    counts = this.GetGrandChildCounts(session, childId);
                }            
    
    
                // Copy properties
                resultViewData.CreationDate = sourceEntity.CreationDate;
                resultViewData.Name = sourceEntity.Name;
                // Each owned collection is passed through GetItems together with its property name
                // and the filter before it is mapped.
                var fileProductsFilter = GetItems(session, sourceEntity.FileProducts, "FileProducts", filter);
                var directoryProductsFilter = GetItems(session, sourceEntity.SubDirectoryProducts, "SubDirectoryProducts", filter);
                resultViewData.FileProducts = ViewDataServiceFactory.QueryViewDataCollection<ImportFileProductViewData>(session, fileProductsFilter, depth, filter, counts);
                // Sub-directories map to this same view-data type, so nested directories are read
                // the same way as this one.
                resultViewData.SubDirectoryProducts = ViewDataServiceFactory.QueryViewDataCollection<ImportDirectoryProductViewData>(session, directoryProductsFilter, depth, filter, counts);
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
        /// Writes the view data back. A transient directory is initialised first, then the fields
        /// are copied and the directory is saved. Only after that are its owned lists saved.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, DirectoryProduct targetEntity, ImportDirectoryProductViewData sourceViewData)
        {
            // Initialization for a new created entity
            if (targetEntity.IsEntityTransient)
            {
                targetEntity.StereoType = ServiceComponent.ServerExtensions.SessionExtension.GetGlobalStereoTypeByType(session, typeof(DirectoryProduct));
                targetEntity.CurrentState = EntityComponent.EntityExtensions.IStateMachineExtension.GetInitialState(targetEntity, session, EntityComponent.EntityExtensions.IElementExtension.GetElementContext(targetEntity));
                // The timestamp is written into the view data rather than the entity, so the copy
                // just below carries it over, and the caller's view data ends up holding it too.
                // An existing directory takes whatever creation date the view data sends.
                sourceViewData.CreationDate = DateTime.Now;
            }
    
            // Copy properties            
            targetEntity.CreationDate = sourceViewData.CreationDate;
            targetEntity.Name = sourceViewData.Name;
    
            // The directory is saved before its two owned lists, which are then saved with
            // targetEntity as their owner.
            session.SaveOrUpdate(targetEntity);
    
            // 1:n Owner/Compositon Relation (ICollection) - OwnedRelatedElement
            ViewDataServiceFactory.SaveOwnedEntityList<FileProduct, ImportFileProductViewData>(session, targetEntity, targetEntity.FileProducts, sourceViewData.FileProducts);
            ViewDataServiceFactory.SaveOwnedEntityList<DirectoryProduct, ImportDirectoryProductViewData>(session, targetEntity, targetEntity.SubDirectoryProducts, sourceViewData.SubDirectoryProducts);
        }
    
        /// <summary>
        /// Creates a new directory and attaches it to parentEntity through the link that matches
        /// the parent's type. The checks run in order, so a parent matching an earlier type never
        /// reaches the generic IElement branch.
        /// </summary>
        protected override DirectoryProduct CreateEntity(RiaSession session, Object parentEntity)
        {
            DirectoryProduct targetEntity = null;
            if (parentEntity is IPackage)
            {
                IPackage package = (IPackage)parentEntity;
                targetEntity = new DirectoryProduct();
                targetEntity.ParentAsPackage = package;
            }
            else if (parentEntity is DirectoryProduct)
            {
                DirectoryProduct subDirectory = (DirectoryProduct)parentEntity;
                targetEntity = new DirectoryProduct();
                targetEntity.ParentDirectoryProduct = subDirectory;
            }
            else if (parentEntity is Pattern)
            {
                Pattern pattern = (Pattern)parentEntity;
                targetEntity = new DirectoryProduct();
                targetEntity.ParentAsPattern = pattern;
            }
            else if (parentEntity is Extension)
            {
                Extension extension = (Extension)parentEntity;
                targetEntity = new DirectoryProduct();
                targetEntity.Extension = extension;
            }
            else if (parentEntity is IElement)
            {
                IElement owner = (IElement)parentEntity;
                targetEntity = new DirectoryProduct();
                owner.AddItemToOwnedElements(targetEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                targetEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Null when the parent matches none of the types above.
            return targetEntity;
        }
                #endregion
    }
}
