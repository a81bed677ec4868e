/*
 * Builds directory-product view data from either a live DirectoryProduct or a
 * DirectoryProductRevision, writes an edited name back, and creates new directories under a
 * parent. For each of the two child collections, file products and subdirectories, the read
 * methods either load the filtered items or, at depth zero when a child count is already recorded,
 * keep only that count. At depth one they also fetch grandchild counts for the entity itself and
 * hand them to both child collections. The live-entity path also resolves the session user's
 * working folder paths and the owner's entity id, which the revision path does not set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
    public class GetDirectoryProductViewDataService :
        EntityAndRevisionViewDataServiceBase<GetDirectoryProductViewData,
            DirectoryProduct, DirectoryProductRevision>
    {
        /// <summary>
        /// When sourceEntity is null, only OwnerEntityId is set, taken from parentEntity if one is
        /// given; every other field keeps its default.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session,
            GetDirectoryProductViewData resultViewData, object parentEntity, DirectoryProduct sourceEntity,
            Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            var cascadingDepth = Math.Max(0, depth - 1);

            // Starts as an empty list so the depth-zero collection call below still receives a
            // non-null sequence when only the count is kept or the entity is null.
            var fileProducts = new List<FileProduct>() as IEnumerable<FileProduct>;
            long? totalNumberOfFileProducts = null;
            if (sourceEntity != null)
            {
                // Items are loaded when depth is above zero or when no FileProducts count is
                // recorded; only at depth zero with a known count is loading skipped. Example:
                // depth 0 and a stored count of 12 leave fileProducts empty and
                // totalNumberOfFileProducts at 12, while depth 1 loads the filtered items and
                // leaves the total null.
                if (depth > 0 || childCounts.GetChildCount("FileProducts") == null)
                {
                    fileProducts = GetItems(session, sourceEntity.FileProducts,
                        "FileProducts", filter);
                }
                else
                {
                    totalNumberOfFileProducts = childCounts.GetChildCount("FileProducts");
                }
            }
            var subDirectoryProducts = new List<DirectoryProduct>() as IEnumerable<DirectoryProduct>;
            long? totalNumberOfSubDirectoryProducts = null;
            if (sourceEntity != null)
            {
                // Same load-or-count rule as for file products, checked against the
                // SubDirectoryProducts count.
                if (depth > 0 || childCounts.GetChildCount("SubDirectoryProducts") == null)
                {
                    subDirectoryProducts = GetItems(session, sourceEntity.SubDirectoryProducts,
                        "SubDirectoryProducts", filter);
                }
                else
                {
                    totalNumberOfSubDirectoryProducts = childCounts.GetChildCount("SubDirectoryProducts");
                }
            }

            //get WorkingFolderPath
            if (sourceEntity != null)
            {
                // Both working folder paths depend on the user bound to the session, so the same
                // directory can yield different paths for different users.
                var currentUser = session.GetDatabaseUser();
                bool isWorkingFolderManual;
                resultViewData.CurrentUserWorkingFolderPath = sourceEntity.GetUserWorkingFolderPath(currentUser, out isWorkingFolderManual);
                resultViewData.DefaultWorkingFolderPath = sourceEntity.GetUserDefaultWorkingFolderPath(currentUser);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are looked up by this entity's id only at depth one; at every
                // other depth the null value is passed on.
                if (depth == 1)
                {
                    var ownVersionEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, ownVersionEntityId);
                }

                resultViewData.Name = sourceEntity.Name;
                
                // At depth zero the overload taking the recorded total and the item list is used,
                // so a count without items can be passed through; at deeper levels the overload
                // taking depth, filter and grandchild counts builds each child's view data.
                if (depth == 0)
                {
                        
                    resultViewData.FileProducts
                        = ViewDataServiceFactory.QueryLazyViewDataCollection<GetFileProductViewData>(
                            session,
                            totalNumberOfFileProducts,
                            fileProducts);
                    resultViewData.SubDirectoryProducts
                        = ViewDataServiceFactory.QueryLazyViewDataCollection<GetDirectoryProductViewData>(
                            session,
                            totalNumberOfSubDirectoryProducts,
                            subDirectoryProducts);
                }
                else
                {
                    resultViewData.FileProducts
                        = ViewDataServiceFactory.QueryLazyViewDataCollection<GetFileProductViewData>(
                            session,
                            fileProducts,
                            depth, filter, grandChildCounts);
                    resultViewData.SubDirectoryProducts
                        = ViewDataServiceFactory.QueryLazyViewDataCollection<GetDirectoryProductViewData>(
                            session,
                            subDirectoryProducts,
                            depth, filter, grandChildCounts);
                }

                // OwnerEntityId is set only when the entity has an owner; otherwise it keeps its
                // default.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId =
                        EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // With no source entity, the parent entity supplied by the caller stands in as the
                // owner.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId =
                        EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>
        /// Only the name is copied back; child collections in the view data are not written, and
        /// the entity is saved or updated in the session straight away.
        /// </summary>
        protected override void CopyToEntity(RiaSession session,
            DirectoryProduct targetEntity, GetDirectoryProductViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
 
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Picks how to attach the new directory from the parent's runtime type, testing package,
        /// directory, pattern, extension, any other element, then a domain entity wrapper; a parent
        /// matching several checks takes the earliest branch. An unmatched parent returns null, and
        /// a null parent fails every type test and throws at GetType() in the last check.
        /// </summary>
        protected override DirectoryProduct CreateEntity(RiaSession session, object parentEntity)
        {
            DirectoryProduct result = null;
            if (parentEntity is IPackage)
            {
                var package = (IPackage)parentEntity;
                result = new DirectoryProduct { ParentAsPackage = package };
            }
            else if (parentEntity is DirectoryProduct)
            {
                var directory = (DirectoryProduct)parentEntity;
                result = new DirectoryProduct { ParentDirectoryProduct = directory };
            }
            else if (parentEntity is Pattern)
            {
                var pattern = (Pattern)parentEntity;
                result = new DirectoryProduct { ParentAsPattern = pattern };
            }
            else if (parentEntity is Extension)
            {
                var extension = (Extension)parentEntity;

                result = new DirectoryProduct { Extension = extension };
            }
            else if (parentEntity is IElement)
            {
                var element = (IElement)parentEntity;
                result = new DirectoryProduct();
                // A generic element takes the new directory into its owned elements instead of
                // having it set through a parent property.
                element.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper)
                .IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped instance is unwrapped and dispatched through the same checks again;
                // if it matches none of them, null is returned.
                result = CreateEntity(session,
                    ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
 
            return result;
        }
 

        /// <summary>
        /// Revision counterpart of CopyFromEntity with the same load-or-count rule and depth-one
        /// grandchild lookup, but it sets no working folder paths and no OwnerEntityId, and leaves
        /// the view data untouched when sourceEntity is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,
            GetDirectoryProductViewData resultViewData, object parentEntity, DirectoryProductRevision sourceEntity,
            int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            var cascadingDepth = Math.Max(0, depth - 1);

            var fileProducts = new List<FileProductRevision>() as IEnumerable<FileProductRevision>;
            long? totalNumberOfFileProducts = null;
            if (sourceEntity != null)
            {
                if (depth > 0 || childCounts.GetChildCount("FileProducts") == null)
                {
                    fileProducts = GetItems(session, sourceEntity.FileProducts,
                        "FileProducts", filter);
                }
                else
                {
                    totalNumberOfFileProducts = childCounts.GetChildCount("FileProducts");
                }
            }
            var subDirectoryProducts = new List<DirectoryProductRevision>() as IEnumerable<DirectoryProductRevision>;
            long? totalNumberOfSubDirectoryProducts = null;
            if (sourceEntity != null)
            {
                if (depth > 0 || childCounts.GetChildCount("SubDirectoryProducts") == null)
                {
                    subDirectoryProducts = GetItems(session, sourceEntity.SubDirectoryProducts,
                        "SubDirectoryProducts", filter);
                }
                else
                {
                    totalNumberOfSubDirectoryProducts = childCounts.GetChildCount("SubDirectoryProducts");
                }
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                    // Counts are keyed by the revision's own entity id, as the live path keys them
                    // by the entity's id.
                    if (depth == 1)
                    {
                    var ownVersionEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, ownVersionEntityId);
                    }

                    resultViewData.Name = sourceEntity.Name;
                    if (depth == 0)
                    {
                        resultViewData.FileProducts
                            = ViewDataServiceFactory.QueryLazyViewDataCollection<GetFileProductViewData>(
                                session,
                                totalNumberOfFileProducts,
                                fileProducts);
                        resultViewData.SubDirectoryProducts
                            = ViewDataServiceFactory.QueryLazyViewDataCollection<GetDirectoryProductViewData>(
                                session,
                                totalNumberOfSubDirectoryProducts,
                            subDirectoryProducts);
                    }
                    else
                    {
                        resultViewData.FileProducts
                            = ViewDataServiceFactory.QueryLazyViewDataCollection<GetFileProductViewData>(
                                session,
                                fileProducts,
                                depth, filter, grandChildCounts);
                        resultViewData.SubDirectoryProducts
                            = ViewDataServiceFactory.QueryLazyViewDataCollection<GetDirectoryProductViewData>(
                            session,
                                subDirectoryProducts,
                                depth, filter, grandChildCounts);
                    }
            }
        }
    }
}
