/*
 * Converts source files and their revisions into SourceFileViewData and writes the name and
 * stereotype back. It also creates new source files under a package or element. Each of the two
 * child collections, uninterpreted text fields and file items, is passed on either as loaded items
 * or as a known count, depending on depth and the precomputed childCounts. At depth 1 the
 * grand-child counts are fetched once and handed to the collection builders. At depth 0 a known
 * count is passed instead of items, leaving the collection to be filled later.
 */
using System;

using System.Collections.Generic;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public partial class SourceFileViewDataService
        : EntityAndRevisionViewDataServiceBase<SourceFileViewData, SourceFile, SourceFileRevision>
    {
        #region Private

        /// <summary>
        /// Gathers child data first, then fills language and stereotype, then the scalar fields and
        /// collections; the child variables are only read inside the non-null sourceEntity branch.
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session,
            SourceFileViewData resultViewData,
            object parentEntity,
            SourceFile sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter,
            ChildCounts childCounts
            )
        {
            // The empty list and null count are defaults for the case where the count path or a
            // null entity leaves them untouched.
            IEnumerable<IUninterpretedTextField> UninterpretedTextFieldsCollection = new List<IUninterpretedTextField>();
            long? UninterpretedTextFieldsCount = null;
            if (sourceEntity != null)
            {
                // Items are fetched whenever depth > 0 or no count is known. For example, depth 0
                // with a count of 5 keeps the count 5 and an empty list, while depth 0 with no
                // count loads the items and leaves the count null.
                if (depth > 0 || !childCounts.GetChildCount("UninterpretedTextFields").HasValue)
                {
                    UninterpretedTextFieldsCollection = GetItems(session, sourceEntity.UninterpretedTextFields, "UninterpretedTextFields", filter);
                }
                else
                {
                    UninterpretedTextFieldsCount = childCounts.GetChildCount("UninterpretedTextFields");
                }

            }

            // Same rule as for the text fields, applied to the file items.
            IEnumerable<FileItem> SourceFileItemsCollection = new List<FileItem>();
            long? SourceFileItemsCount = null;
            if (sourceEntity != null)
            {
                if (depth > 0 || !childCounts.GetChildCount("SourceFileItems").HasValue)
                {
                    SourceFileItemsCollection = GetItems(session, sourceEntity.SourceFileItems, "SourceFileItems", filter);
                }
                else
                {
                    SourceFileItemsCount = childCounts.GetChildCount("SourceFileItems");
                }

            }


            if (sourceEntity != null)
            {
                // The assigned language is set even when the rest of the entity is absent; without
                // an entity it is read from the parent instead.
                resultViewData.AssignedLanguage = sourceEntity.GetAssignedLanguage();
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                }                
            }
            else if (parentEntity != null)
            {
                // The parent is cast directly, so a non-null parent that is not an IElement throws
                // InvalidCastException here.
                IElement element = (IElement)parentEntity;
                resultViewData.AssignedLanguage = element.GetAssignedLanguage();
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grand-child counts are fetched only at depth 1; at any other depth null is
                // passed to the collection builders.
                if(depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }                
                // The current element state view is queried with the same depth and filter as this
                // view data.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity, entityType, depth, filter);
                // At depth 0 the count-or-items pair from above is passed; deeper levels pass the
                // loaded items with depth, filter and grand-child counts so nested view data can
                // apply the same rules.
                if (depth == 0)
                {
                    resultViewData.UninterpretedTextFields = ViewDataServiceFactory.QueryLazyViewDataCollection<UninterpretedTextFieldViewData>(session, UninterpretedTextFieldsCount, UninterpretedTextFieldsCollection);
                    resultViewData.SourceFileItems = ViewDataServiceFactory.QueryLazyViewDataCollection<FileItemViewData>(session, SourceFileItemsCount, SourceFileItemsCollection);
                }
                else
                {
                    resultViewData.UninterpretedTextFields = ViewDataServiceFactory.QueryLazyViewDataCollection<UninterpretedTextFieldViewData>(session, UninterpretedTextFieldsCollection, depth, filter, grandChildCounts);
                    resultViewData.SourceFileItems = ViewDataServiceFactory.QueryLazyViewDataCollection<FileItemViewData>(session, SourceFileItemsCollection, depth, filter, grandChildCounts);
                }
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // Without an entity, the owner is the parent and the element state view is
                // initialised from the parent rather than queried.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }

        }

        /// <summary>
        /// Only the name and stereotype are written back, with no version check; collections and
        /// owner are not touched. The stereotype is replaced by whatever QueryEntity returns for
        /// StereoTypeId.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, SourceFile targetEntity, SourceFileViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// IPackage is tested before IElement, so a parent implementing both is attached as a
        /// package. A wrapper is unwrapped and retried; any other non-null parent returns null, and
        /// a null parent throws on GetType.
        /// </summary>
        protected override SourceFile CreateEntity(RiaSession session, object parentEntity)
        {
            SourceFile result = null;

            if (parentEntity is IPackage)
            {
                IPackage parent = (IPackage)parentEntity;
                result = new SourceFile();
                // A package parent is set through ParentAsPackage, whereas an element parent gets
                // the file added to its owned elements.
                result.ParentAsPackage = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                result = new SourceFile();
                parent.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
        #endregion // Private

        #region EntityRevision

        /// <summary>
        /// Follows the same child-count and depth rules as CopyFromEntity but sets no language or
        /// owner; with a null sourceEntity nothing is written.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            SourceFileViewData resultViewData,
            object parentEntity,
            SourceFileRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter,
            ChildCounts childCounts)
        {
            IEnumerable<IUninterpretedTextFieldRevision> UninterpretedTextFieldsCollection = new List<IUninterpretedTextFieldRevision>();
            long? UninterpretedTextFieldsCount = null;
            if (sourceEntity != null)
            {
                // Items are fetched when depth > 0 or no count is known; otherwise only the count
                // is kept.
                if (depth > 0 || !childCounts.GetChildCount("UninterpretedTextFields").HasValue)
                {
                    UninterpretedTextFieldsCollection = GetItems(session, sourceEntity.UninterpretedTextFields, "UninterpretedTextFields", filter);
                }
                else
                {
                    UninterpretedTextFieldsCount = childCounts.GetChildCount("UninterpretedTextFields");
                }

            }

            IEnumerable<FileItemRevision> SourceFileItemsCollection = new List<FileItemRevision>();
            long? SourceFileItemsCount = null;
            if (sourceEntity != null)
            {
                // Same count-or-items choice for the revision's file items.
                if (depth > 0 || !childCounts.GetChildCount("SourceFileItems").HasValue)
                {
                    SourceFileItemsCollection = GetItems(session, sourceEntity.SourceFileItems, "SourceFileItems", filter);
                }
                else
                {
                    SourceFileItemsCount = childCounts.GetChildCount("SourceFileItems");
                }

            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grand-child counts come from the revision's own entity id, again only at depth
                // 1.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }                
                // This overload takes no entity type, unlike the call in CopyFromEntity.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity, depth, filter);
                // The depth 0 and deeper branches match CopyFromEntity, building view data from
                // revision collections.
                if (depth == 0)
                {
                    resultViewData.UninterpretedTextFields = ViewDataServiceFactory.QueryLazyViewDataCollection<UninterpretedTextFieldViewData>(session, UninterpretedTextFieldsCount, UninterpretedTextFieldsCollection);
                    resultViewData.SourceFileItems = ViewDataServiceFactory.QueryLazyViewDataCollection<FileItemViewData>(session, SourceFileItemsCount, SourceFileItemsCollection);
                }
                else
                {
                    resultViewData.UninterpretedTextFields = ViewDataServiceFactory.QueryLazyViewDataCollection<UninterpretedTextFieldViewData>(session, UninterpretedTextFieldsCollection, depth, filter, grandChildCounts);
                    resultViewData.SourceFileItems = ViewDataServiceFactory.QueryLazyViewDataCollection<FileItemViewData>(session, SourceFileItemsCollection, depth, filter, grandChildCounts);
                }
            }
        }
        #endregion EntityRevision
    } // class
}
