/*
 * Builds a view-data object from a directory-product entity or its revision, and writes edits back
 * to the entity. CopyFromEntity and CopyFromEntityRevision follow the same path. For each child
 * collection (file products, sub directory products and extension children) they either load the
 * items or keep only a precomputed count. They then copy the scalar fields and wrap the children
 * in lazy collections. CopyToEntity writes the name and position back, and CreateEntity attaches a
 * new entity to whichever kind of parent it is given. The static LoadExtendingEntities offers
 * directory products as extra children of other view-data types.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.EntityViewDataServiceExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
	public class DirectoryProductViewDataService : EntityAndRevisionViewDataServiceBase<DirectoryProductViewData, DirectoryProduct, DirectoryProductRevision>
	{
		/// <summary>
		/// When sourceEntity is null, only the owner id (taken from parentEntity) and an initial
		/// state view are set. Otherwise depth decides whether the children are fetched now or
		/// reported by count.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, DirectoryProductViewData resultViewData,
			object parentEntity, DirectoryProduct sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter,
			ChildCounts childCounts)
		{
			// Within each list/count pair only one side carries data. The list stays empty when
			// only a count is kept, and the count stays null when the items are loaded.
			IEnumerable<FileProduct> fileProductsList = new List<FileProduct>();
			long? fileProductsCount = null;
			if (sourceEntity != null)
			{
				// Items are loaded when expanding (depth > 0) or when no precomputed count exists.
				// For example, at depth 0 with a stored count of 12, only the 12 is kept and no
				// file product is fetched.
				if (depth > 0 || childCounts.GetChildCount("FileProducts") == null)
				{
					fileProductsList = GetItems(session, sourceEntity.FileProducts, "FileProducts", filter);
				}
				else
				{
					fileProductsCount = childCounts.GetChildCount("FileProducts");
				}
			}
			IEnumerable<DirectoryProduct> subDirectoryProductsList = new List<DirectoryProduct>();
			long? subDirectoryProductsCount = null;
			if (sourceEntity != null)
			{
				// Same rule as for file products, applied to the nested directories.
				if (depth > 0 || childCounts.GetChildCount("SubDirectoryProducts") == null)
				{
					subDirectoryProductsList = GetItems(session, sourceEntity.SubDirectoryProducts, "SubDirectoryProducts", filter);
				}
				else
				{
					subDirectoryProductsCount = childCounts.GetChildCount("SubDirectoryProducts");
				}
			}
			IEnumerable<KeyValuePair<object, Type>> additionalChildrenViewDataInfo = new List<KeyValuePair<object, Type>>();
			
			// Stays null at depth > 0. At depth 0 it holds the per-extension counts that go with
			// the loaded info into the lazy collection.
			Dictionary<string, long> additionalChildrenViewDataCounts = null;
			if (sourceEntity != null)
			{
				// At depth > 0 every extending child is loaded. At depth 0, childCounts is also
				// passed to the loader beside the counts read here.
				if (depth > 0)
				{
					additionalChildrenViewDataInfo = ViewDataServiceFactory.LoadExtendingEntities<DirectoryProductViewData>(session, "AdditionalChildren", sourceEntity, filter);
				}
				else
				{
					additionalChildrenViewDataCounts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
					additionalChildrenViewDataInfo = ViewDataServiceFactory.LoadExtendingEntities<DirectoryProductViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
				}
			}

			// Only a present stereotype contributes a hierarchy; without one, StereoTypeHierarchy
			// keeps whatever value it had.
			if ((sourceEntity != null) && (sourceEntity.StereoType != null))
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
			}

			if (sourceEntity != null)
			{
				// Grand child counts are fetched only at depth 1 and stay null at any other depth.
				// They feed only the depth > 0 collection calls below and AdditionalChildren.
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				resultViewData.Name = sourceEntity.Name;

				// ElementPositionId and Position are set together from the same position entity,
				// so both stay unset when there is none.
				if (sourceEntity.ElementPosition != null)
				{
					resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
					resultViewData.Position = sourceEntity.ElementPosition.Position;
				}

				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}

				resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity, entityType, depth, filter);
				// At depth 0 the collections are built from the count or the list chosen above. At
				// deeper levels they are built from the loaded list together with depth, filter
				// and grand child counts.
				if (depth == 0)
				{
					resultViewData.FileProducts = ViewDataServiceFactory.QueryLazyViewDataCollection<FileProductViewData>(session, fileProductsCount, fileProductsList);
					resultViewData.SubDirectoryProducts = ViewDataServiceFactory.QueryLazyViewDataCollection<DirectoryProductViewData>(session, subDirectoryProductsCount, subDirectoryProductsList);
				}
				else
				{
					resultViewData.FileProducts = ViewDataServiceFactory.QueryLazyViewDataCollection<FileProductViewData>(session, fileProductsList, depth, filter, grandChildCounts);
					resultViewData.SubDirectoryProducts = ViewDataServiceFactory.QueryLazyViewDataCollection<DirectoryProductViewData>(session, subDirectoryProductsList, depth, filter, grandChildCounts);
				}
				resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, additionalChildrenViewDataInfo, depth, filter, grandChildCounts, additionalChildrenViewDataCounts);
				// OwnerEntityId is left unchanged when the entity has no owner.
				if (sourceEntity.Owner != null) resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
			}
			else
			{
				// With no source entity, the parent is treated as the owner so a new item can be
				// placed under it.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		/// <summary>
		/// Always true for this type. CountGrandChildEntities below hands the counting to
		/// ChildCountService.
		/// </summary>
		protected override bool EnableCalculationOfGrandChildCountForLazyLoading
		{
			get { return true; }
		}
		protected override GrandChildCounts CountGrandChildEntities(RiaSession session, EntityId entityId,
			ViewDataChildEntityInformation viewDataGrandChildEntityInformation)
		{
			return ChildCountService.CountGrandChildElements(session, entityId, viewDataGrandChildEntityInformation);
		}
		
		/// <summary>
		/// Name is copied unconditionally. The position is then handled in one of three cases:
		/// cleared, replaced or updated in place.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, DirectoryProduct targetEntity, DirectoryProductViewData sourceViewData)
		{
			targetEntity.Name = sourceViewData.Name;

			// Null when the entity has no position yet, so a non-null id from the view data counts
			// as a different position.
			var originalElementPositionId = targetEntity.ElementPosition == null ? null : EntityService.GetEntityId(session, targetEntity.ElementPosition);
			if (sourceViewData.ElementPositionId == null)
			{
				// A null id in the view data unlinks the position; the old position entity is not
				// saved here.
				targetEntity.ElementPosition = null;
			}
			else if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(originalElementPositionId))
			{
				// When the id points at another position, that entity is linked as is and
				// sourceViewData.Position is not applied to it.
				targetEntity.ElementPosition = EntityService.QueryEntity<ElementPosition>(session, sourceViewData.ElementPositionId);
			}
			else
			{
				// The ids match under EqualsIgnoreVersion but not under !=, so the position was
				// edited from another version. The exception is thrown before anything is saved,
				// although Name is already assigned on the entity.
				if (originalElementPositionId != sourceViewData.ElementPositionId)
					throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
				// Same position and same version: the new position value is written and the
				// position entity is saved before its owner.
				targetEntity.ElementPosition.Position = sourceViewData.Position;
				session.SaveOrUpdate(targetEntity.ElementPosition);
			}
			session.SaveOrUpdate(targetEntity);
		}
		
		/// <summary>
		/// Parent kinds are tested in order and the first match wins. For example, an object that
		/// is both an IPackage and an IElement takes the IPackage branch. Returns null when no
		/// branch matches.
		/// </summary>
		protected override DirectoryProduct CreateEntity(RiaSession session, object parentEntity)
		{
			DirectoryProduct newElement = null;
			
			if (parentEntity is IPackage)
			{
				var newParent = (IPackage)parentEntity;
				newElement = new DirectoryProduct();
				newElement.ParentAsPackage = newParent;
			}
			else if (parentEntity is DirectoryProduct)
			{
				var newParent = (DirectoryProduct)parentEntity;
				newElement = new DirectoryProduct();
				newElement.ParentDirectoryProduct = newParent;
			}
			else if (parentEntity is Pattern)
			{
				var newParent = (Pattern)parentEntity;
				newElement = new DirectoryProduct();
				newElement.ParentAsPattern = newParent;
			}
			else if (parentEntity is Extension)
			{
				var newParent = (Extension)parentEntity;
				newElement = new DirectoryProduct();
				newElement.Extension = newParent;
			}
			else if (parentEntity is IElement)
			{
				var newParent = (IElement)parentEntity;
				newElement = new DirectoryProduct();
				// For a generic element parent, the link is made through the parent's
				// owned-elements collection instead of a property on the new entity.
				newParent.AddItemToOwnedElements(newElement);				
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and the call recurses on its instance, so the result
				// depends on what kind of entity the wrapper holds.
				var entityWrapper = (IDomainEntityWrapper)parentEntity;
				var entity = entityWrapper.GetInstance();
				newElement = CreateEntity(session, entity);
			}
			return newElement;
		}
		
		/// <summary>
		/// The parent view-data type is matched by its full name, along with the extension point
		/// name and the parent's runtime kind. Each match yields its items paired with
		/// DirectoryProductViewData. The checks are independent, so more than one can yield for the
		/// same call. As an iterator, nothing is queried until the result is enumerated.
		/// </summary>
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName,
			object parentEntity, IEnumerable<Filter> filter)
		{
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
			{
				foreach (var item in GetItems(session, ((IPackage)parentEntity).DirectoryProducts, "DirectoryProducts", filter))
				{
					yield return new KeyValuePair<object, Type>(item, typeof (DirectoryProductViewData));
				}
			}

			// Same as the package case, but reads the directory products of a package revision.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackageRevision)
			{
				foreach (var item in GetItems(session, ((IPackageRevision)parentEntity).DirectoryProducts, "DirectoryProducts", filter))
				{
					yield return new KeyValuePair<object, Type>(item, typeof (DirectoryProductViewData));
				}
			}

			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Pattern)
			{
				foreach (var item in GetItems(session, ((Pattern)parentEntity).PatternDirectoryProducts, "PatternDirectoryProducts", filter))
				{
					yield return new KeyValuePair<object, Type>(item, typeof (DirectoryProductViewData));
				}
			}

			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
			{
				foreach (var item in GetItems(session, ((IPackage)parentEntity).DirectoryProducts, "DirectoryProducts", filter))
				{
					yield return new KeyValuePair<object, Type>(item, typeof (DirectoryProductViewData));
				}
			}

			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ExtensionViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Extension)
			{
				// The single deployment package is wrapped in a one-element array so it passes
				// through GetItems and its filtering like a collection.
				foreach (var item in GetItems(session, new[] { ((Extension)parentEntity).ExtensionDeploymentPackage }, "ExtensionDeploymentPackage", filter))
				{
					yield return new KeyValuePair<object, Type>(item, typeof (DirectoryProductViewData));
				}
			}
		}

		/// <summary>
		/// Mirrors CopyFromEntity for revisions, with four differences. The stereotype hierarchy
		/// comes from a static helper. The state view is queried without an entity type. No owner
		/// id is set. With a null source, resultViewData is left untouched.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, DirectoryProductViewData resultViewData,
			object parentEntity, DirectoryProductRevision sourceEntity, int depth, IEnumerable<Filter> filter,
			ChildCounts childCounts)
		{
			IEnumerable<FileProductRevision> fileProductsList = new List<FileProductRevision>();
			long? fileProductsCount = null;
			if (sourceEntity != null)
			{
				// Same load-or-count choice as for entities: load at depth > 0 or when no count
				// exists, otherwise keep only the count.
				if (depth > 0 || childCounts.GetChildCount("FileProducts") == null)
				{
					fileProductsList = GetItems(session, sourceEntity.FileProducts, "FileProducts", filter);
				}
				else
				{
					fileProductsCount = childCounts.GetChildCount("FileProducts");
				}
			}
			IEnumerable<DirectoryProductRevision> subDirectoryProductsList = new List<DirectoryProductRevision>();
			long? subDirectoryProductsCount = null;
			if (sourceEntity != null)
			{
				if (depth > 0 || childCounts.GetChildCount("SubDirectoryProducts") == null)
				{
					subDirectoryProductsList = GetItems(session, sourceEntity.SubDirectoryProducts, "SubDirectoryProducts", filter);
				}
				else
				{
					subDirectoryProductsCount = childCounts.GetChildCount("SubDirectoryProducts");
				}
			}
			IEnumerable<KeyValuePair<object, Type>> additionalChildrenViewDataInfo = new List<KeyValuePair<object, Type>>();
			Dictionary<string, long> additionalChildrenViewDataCounts = null;
			if (sourceEntity != null)
			{
				// As for entities, depth 0 keeps the extension counts and passes childCounts to
				// the loader, while deeper levels load everything.
				if (depth > 0)
				{
					additionalChildrenViewDataInfo = ViewDataServiceFactory.LoadExtendingEntities<DirectoryProductViewData>(session, "AdditionalChildren", sourceEntity, filter);
				}
				else
				{
					additionalChildrenViewDataCounts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
					additionalChildrenViewDataInfo = ViewDataServiceFactory.LoadExtendingEntities<DirectoryProductViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
				}
			}

			if ((sourceEntity != null) && (sourceEntity.StereoType != null))
			{
				resultViewData.StereoTypeHierarchy = IStereoTypeRevisionAdditionalExtension.GetStereoTypeHierarchy(sourceEntity.StereoType, session);
			}

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grand child counts come from the revision's own id and are fetched only at depth
				// 1.
				if (depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				resultViewData.Name = sourceEntity.Name;

				if (sourceEntity.ElementPosition != null)
				{
					resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.ElementPosition);
					resultViewData.Position = sourceEntity.ElementPosition.Position;
				}

				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}

				// No entity type is passed here, unlike the entity path.
				resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity, depth, filter);
				// Depth 0 builds the collections from counts or lists; deeper levels build them
				// from the loaded revision lists with grand child counts.
				if (depth == 0)
				{
					resultViewData.FileProducts = ViewDataServiceFactory.QueryLazyViewDataCollection<FileProductViewData>(session, fileProductsCount, fileProductsList);
					resultViewData.SubDirectoryProducts = ViewDataServiceFactory.QueryLazyViewDataCollection<DirectoryProductViewData>(session, subDirectoryProductsCount, subDirectoryProductsList);
				}
				else
				{
					resultViewData.FileProducts = ViewDataServiceFactory.QueryLazyViewDataCollection<FileProductViewData>(session, fileProductsList, depth, filter, grandChildCounts);
					resultViewData.SubDirectoryProducts = ViewDataServiceFactory.QueryLazyViewDataCollection<DirectoryProductViewData>(session, subDirectoryProductsList, depth, filter, grandChildCounts);
				}
				resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, additionalChildrenViewDataInfo, depth, filter, grandChildCounts, additionalChildrenViewDataCounts);
			}
		}
	}
}
