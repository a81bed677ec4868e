/*
 * Maps FileProduct entities and their revisions to FileProductViewData and back, on top of
 * EntityAndRevisionViewDataServiceBase. Both read paths first gather the "AdditionalChildren"
 * extension children. They load them in full when depth is above zero, and otherwise go through
 * the supplied ChildCounts. They then copy scalar fields and build a nested state view and a lazy
 * child collection from those children. CopyToEntity writes four properties back and saves.
 * CreateEntity attaches a new file to its parent by the parent's type. The static
 * LoadExtendingEntities serves a pattern's file products as children of a PatternViewData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using NHibernate;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
	/// <summary>
	/// View data service for FileProduct.
	/// </summary>
	public class FileProductViewDataService : EntityAndRevisionViewDataServiceBase<FileProductViewData, FileProduct, FileProductRevision>
	{
		#region Overrides

		/// <summary>
		/// Copies properties from FileProduct to FileProductViewData.
		/// </summary>
		/// <param name="session">RiaServices data session.</param>
		/// <param name="resultViewData">FileProductViewData to produce.</param>
		/// <param name="parentEntity">Entity for which the method at hand builds child objects.</param>
		/// <param name="sourceEntity">FileProduct to get properties from.</param>
		/// <param name="depth">Specifies the depth of the returned structure.
		/// 0 Entity without children
		/// 1 Immediate children
		/// 2 Children and grandchildren
		/// etc.</param>
		protected override void CopyFromEntity(RiaSession session, FileProductViewData resultViewData, object parentEntity, FileProduct sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
		{
			IEnumerable<KeyValuePair<object, Type>> additionalChildren = new List<KeyValuePair<object, Type>>();
			Dictionary<string, long> counts = null;

			// With depth above zero the extension children are loaded in full. At depth zero or
			// below, the precomputed counts are used instead, and counts is kept for the lazy
			// collection built further down.
			if ((sourceEntity != null) && (depth > 0))
			{
				additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<FileProductViewData>(session,
					"AdditionalChildren",
					sourceEntity,
					filter);
			}
			else if (sourceEntity != null)
			{
				// childCounts is dereferenced here, so a caller asking for depth zero or below on
				// an existing entity must pass a non-null ChildCounts.
				counts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");

				additionalChildren =
					ViewDataServiceFactory.LoadExtendingEntities<FileProductViewData>(session, "AdditionalChildren",
						sourceEntity,
						filter,
						childCounts);
			}

			if (sourceEntity != null)
			{
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
				}

				// Set administrator rights for the file
				var databaseUser = session.GetDatabaseUser();
				// A session without a database user gives false instead of dereferencing null.
				resultViewData.CurrentUserIsAdminForFile = databaseUser != null &&
				                                           databaseUser.IsAdminInContextOfElement(session, sourceEntity);

				// Set maximum file size
				resultViewData.MaxFileSize = sourceEntity.GetContextElementMaxSizeLimit(true);
			}

			if (sourceEntity != null)
			{
				GrandChildCounts childGrandChildCounts = null;
				// Grandchild counts are fetched, by the entity's id, only at depth 1. At any other
				// depth null reaches the lazy collection below.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					childGrandChildCounts = GetGrandChildCounts(session, entityId);
				}

				//viewdata properties
				resultViewData.CheckOutPath = sourceEntity.CheckOutPath;
				resultViewData.Name = sourceEntity.Name;
				{
					if (sourceEntity.CheckOutUser != null)
					{
						resultViewData.CheckOutUserFullName = sourceEntity.CheckOutUser.FullName;
						resultViewData.CheckOutUserId = EntityService.GetEntityId(session, sourceEntity.CheckOutUser);
					}
					if (sourceEntity.StereoType != null)
					{
						resultViewData.StereoTypeId = EntityService.GetEntityId(session,
							sourceEntity.StereoType);
						resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
					}

					// The state view is queried with the same depth and filter as this file.
					resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session,
						sourceEntity, entityType, depth, filter);

					// For example, at depth 1 the children are fully loaded, childGrandChildCounts
					// is set and counts stays null. At depth 0 counts comes from childCounts and
					// childGrandChildCounts stays null.
					resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session,
						additionalChildren,
						depth, filter,
						childGrandChildCounts,
						counts);

					// Without an owner, OwnerEntityId keeps whatever value the view data already
					// had.
					if (sourceEntity.Owner != null)
					{
						resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
					}
				}
			}
			else
			{
				// A null source stands for a view data without an entity. The owner id then comes
				// from the parent, and the state view is initialised rather than queried.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(
					session, parentEntity, entityType, depth, filter);
			}
		}

		/// <summary>
		/// Copies properties from FileProductViewData to FileProduct.
		/// Save or Update target entity.
		/// </summary>
		/// <param name="session">RiaServices data session.</param>
		/// <param name="targetEntity">FileProduct to produce.</param>
		/// <param name="sourceViewData">FileProductViewData to get properties from.</param>
		protected override void CopyToEntity(RiaSession session, FileProduct targetEntity,
			FileProductViewData sourceViewData)
		{
			// Only stereotype, checkout path, name and checkout user are written back. Owner,
			// state view, admin flag and size limit are not copied to the entity.
			targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session,
				sourceViewData.StereoTypeId);


			targetEntity.CheckOutPath = sourceViewData.CheckOutPath;
			targetEntity.Name = sourceViewData.Name;
			targetEntity.CheckOutUser = EntityService.QueryEntity<DatabaseUser>(session,
				sourceViewData.CheckOutUserId);

			// Saving comes after every assignment, so the stored entity carries all four copied
			// values.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Creates a new FileProduct.
		/// </summary>
		/// <param name="session">RiaServices data session.</param>
		/// <param name="parentEntity">Entity, the new FileProduct instance belongs to.</param>
		/// <returns>Created FileProduct.</returns>
		protected override FileProduct CreateEntity(RiaSession session, object parentEntity)
		{
			FileProduct result = null;

			// The type checks run in order, and the first match decides how the new file is
			// attached. A directory parent sets ParentDirectoryProduct, a pattern sets
			// ParentAsPattern, and any other element adds the file to its owned elements.
			if (parentEntity is DirectoryProduct)
			{
				var parentAsDirectoryProduct = (DirectoryProduct)parentEntity;
				result = new FileProduct();
				result.ParentDirectoryProduct = parentAsDirectoryProduct;
			}
			else if (parentEntity is Pattern)
			{
				var patternParent = (Pattern)parentEntity;
				result = new FileProduct();
				result.ParentAsPattern = patternParent;
			}
			else if (parentEntity is IElement)
			{
				var parentAsElement = (IElement)parentEntity;
				result = new FileProduct();

				parentAsElement.AddItemToOwnedElements(result);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper parent is unwrapped and creation runs again with the wrapped
				// instance. No branch matches null, and a null parent throws at GetType();
				// a parent of any other type returns null.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}

		/// <summary>
		///     Loads the extending entities.
		/// </summary>
		/// <param name="session">The RiaSession.</param>
		/// <param name="parentViewDataType">Type of the parent view data.</param>
		/// <param name="extensionPointName">Name of the extension point.</param>
		/// <param name="parentEntity">The parent entity.</param>
		/// <param name="filter">The filter.</param>
		/// <returns>A list of <see cref="KeyValuePair" /> containing the extension point childs.</returns>
		public new static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session,
			Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			// The parent view data type is compared by its full name string. Any other type,
			// extension point or parent entity gives an empty sequence. As an iterator, the method
			// runs only when the result is enumerated.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData"
			    && extensionPointName == "AdditionalChildren" && parentEntity is Pattern)
			{
				// Each pattern file product returned by GetItems under the filter is paired with
				// FileProductViewData, which tells the caller which view data type to build it as.
				foreach (var item in GetItems(session, ((Pattern)parentEntity).PatternFileProducts, "PatternFileProducts",
					filter))
				{
					yield return new KeyValuePair<object, Type>(item, typeof(FileProductViewData));
				}
			}

		}
		#endregion

		#region Overrides of EntityAndRevisionViewDataServiceBase<FileProductViewData,FileProduct,FileProductRevision>

		/// <summary>
		/// This is the revision counterpart of CopyFromEntity. It sets no admin flag, size limit or
		/// owner id, and it does nothing at all for a null source, having no branch that
		/// initialises the state view.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, FileProductViewData resultViewData, object parentEntity,
			FileProductRevision sourceEntity, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
		{
			IEnumerable<KeyValuePair<object, Type>> additionalChildren = new List<KeyValuePair<object, Type>>();
			Dictionary<string, long> counts = null;

			// The split matches CopyFromEntity: depth above zero loads the children in full, and
			// lower depths read childCounts, which must then be non-null.
			if (sourceEntity != null
				&& (depth > 0))
			{
				additionalChildren = ViewDataServiceFactory.LoadExtendingEntities<FileProductViewData>(session,
					"AdditionalChildren",
					sourceEntity,
					filter);
			}
			else if (sourceEntity != null)
			{
				counts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");

				additionalChildren =
					ViewDataServiceFactory.LoadExtendingEntities<FileProductViewData>(session,
						"AdditionalChildren",
						sourceEntity,
						filter,
						childCounts);
			}

			// The hierarchy is built only when the revision has a stereotype. Otherwise
			// StereoTypeHierarchy is left as it was.
			if (sourceEntity != null && sourceEntity.StereoType != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
			}

			if (sourceEntity != null)
			{
				GrandChildCounts childGrandChildCounts = null;
				// As in CopyFromEntity, grandchild counts are looked up only at depth 1, here by
				// the revision's own entity id.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					childGrandChildCounts = GetGrandChildCounts(session, entityId);
				}

				//viewdata properties
				resultViewData.CheckOutPath = sourceEntity.CheckOutPath;
				resultViewData.Name = sourceEntity.Name;
				{
					if (sourceEntity.CheckOutUser != null)
					{
						resultViewData.CheckOutUserFullName = sourceEntity.CheckOutUser.FullName;
						resultViewData.CheckOutUserId = EntityService.GetEntityId(session, sourceEntity.CheckOutUser);
					}

					if (sourceEntity.StereoType != null)
					{
						resultViewData.StereoTypeId = EntityService.GetEntityId(session,
							sourceEntity.StereoType);
						resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
					}

					// This QueryViewData call takes no entityType argument, unlike the one in
					// CopyFromEntity.
					resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session,
						sourceEntity, depth, filter);

					resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session,
						additionalChildren,
						depth, filter,
						childGrandChildCounts,
						counts);
				}
			}
		}

		#endregion
	}
}
