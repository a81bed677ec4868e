/*
 * Maps file products and their revisions to and from the file product dialog view data, and
 * creates new file products under a parent. Loading starts with CopyFromEntity or
 * CopyFromEntityRevision. These gather related elements, fill the file fields, per-user working
 * folder and lock data, and query nested view data and collections. The matching After method then
 * removes referencing elements that already appear as attachments or satisfied requirements.
 * Saving goes through CopyToEntity, which refuses to write when another user holds the element
 * lock, and then through AfterCopyToEntity, which stores or clears the current user's own working
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using SessionExtension = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions.SessionExtension;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using EntityExtensions = Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using EntityRevisions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using EntityRevisionExtensions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using ProductViewDatas = Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using EntityRevisionId = System.Int32;
using RiaSession = Ixtevo.RiaFramework.RiaServices.RiaSession;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
	/// <summary>
	/// View data service for the file product dialog, covering both the live FileProduct entity and
	/// its FileProductRevision.
	/// </summary>
	public class FileProductDialogViewDataService :
		EntityAndRevisionViewDataServiceBase<ProductViewDatas.FileProductDialogViewData, Entities.FileProduct, EntityRevisions.FileProductRevision>
	{

		#region Load of single entity

		/// <summary>
		/// Fills the dialog for an existing file when sourceEntity is set, or prepares a new file
		/// under parentEntity when it is null.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ProductViewDatas.FileProductDialogViewData resultViewData, object parentEntity, Entities.FileProduct sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// These start as empty lists so the collection queries below get an empty source when
			// there is no entity to load from.
			IEnumerable<object> fileReferencedBys = new List<object>();
			IEnumerable<KeyValuePair<object, Type>> satisfiedRequirements = new List<KeyValuePair<object, Type>>();
			if (sourceEntity != null)
			{
				satisfiedRequirements = ViewDataServiceFactory.LoadExtendingEntities<ProductViewDatas.FileProductDialogViewData>(session, "SatisfiedRequirements", sourceEntity, filter);
			}
			IEnumerable<KeyValuePair<object, Type>> attachments = new List<KeyValuePair<object, Type>>();
			if (sourceEntity != null)
			{
				attachments = ViewDataServiceFactory.LoadExtendingEntities<ProductViewDatas.FileProductDialogViewData>(session, "Attachments", sourceEntity, filter);
			}
			// The current database user is needed for both branches, because working folders are
			// resolved per user.
			Entities.DatabaseUser currentUser = SessionExtension.GetDatabaseUser(session);
			if (sourceEntity != null)
			{
				resultViewData.DefaultWorkingFolderPath = EntityExtensions.FileProductExtension.GetUserDefaultWorkingFolderPath(sourceEntity, currentUser);
				resultViewData.CurrentUserWorkingFolderPath = EntityExtensions.FileProductExtension.GetUserWorkingFolderPath(sourceEntity, currentUser);
				// True when none of the file's user working folders belongs to the current user,
				// which includes the case where the file has no working folders at all.
				resultViewData.IsRelativeWorkingFolderPath = sourceEntity.UserWorkingFolders.All(uwf => uwf.DatabaseUser != currentUser);

				// Lock data is filled only when a lock exists, so the lock and locking-user ids
				// stay at their defaults for unlocked files.
				if (sourceEntity.IsElementLocked(session, out var elementLockEntity, out var lockedByUserEntity))
				{
					resultViewData.ElementLockId = session.GetEntityId(elementLockEntity);
					resultViewData.LockedByUserId = session.GetEntityId(lockedByUserEntity);
					// When the locking user has no full name, the login is shown in angle
					// brackets, so a login abc is shown as <abc>.
					resultViewData.LockedByUserFullName = lockedByUserEntity.FullName ?? $"<{lockedByUserEntity.Login}>";
				}

				// FileReferencedBy ViewDatas are loaded by;
				// combining referencingProperties' Parents and Clients
				// in addition to referencingElements
				// and domainElementProperties' DomainElement
				var relatedElements = new List<object>();
				relatedElements.AddRange(sourceEntity.Clients);
				relatedElements.AddRange(EntityExtensions.IElementExtension.GetReferencingProperties(sourceEntity, session).Select(prop => prop.Parent));
				relatedElements.AddRange(EntityExtensions.IElementExtension.GetReferencingElements(sourceEntity, session));
				relatedElements.AddRange(EntityExtensions.IElementExtension.GetReferencingDomainElementPropertiesForInverseReference(sourceEntity, session).Select(prop => prop.DomainElement));
				// Distinct collapses an element reached by more than one route, such as a client
				// that also holds a referencing property, into a single entry.
				fileReferencedBys = relatedElements.Distinct();
			}
			else
			{
				// We are also called when an FileProduct should be created
				var parDir = parentEntity as Entities.DirectoryProduct;
				// A new file inherits its working folder from the parent directory or pattern;
				// with any other parent, the path is left as the view data had it.
				if (parDir != null)
				{
					// A trailing separator is appended, so a folder path ending in Dir becomes one
					// ending in Dir plus a separator, ready for a file name to be typed after it.
					resultViewData.CurrentUserWorkingFolderPath = EntityExtensions.DirectoryProductExtension.GetUserWorkingFolderPath(parDir, currentUser) + Path.DirectorySeparatorChar;
					resultViewData.MaxFileSize = EntityExtensions.IElementExtension.GetContextElementMaxSizeLimit(parDir, true);
					
				}
				else if (parentEntity is Entities.Pattern)
				{
					// For a pattern parent, the path is the user's root folder of the pattern's
					// context combined with the directory path computed for the pattern, with no
					// trailing separator added.
					resultViewData.CurrentUserWorkingFolderPath = Path.Combine(
							EntityExtensions.DirectoryProductExtension.GetUserRootPath(EntityExtensions.IElementExtension.GetElementContext((Entities.Pattern)parentEntity), currentUser),
							EntityExtensions.DirectoryProductExtension.CalculateDirectoryPath(null, parentEntity, currentUser));
				}
				// A new file has no stored per-user folder yet, so the default equals the current
				// path and the path is marked relative.
				resultViewData.DefaultWorkingFolderPath = resultViewData.CurrentUserWorkingFolderPath;
				resultViewData.IsRelativeWorkingFolderPath = true;
			}

			// Dialog settings are looked up per user and per view data type, and are loaded for
			// both new and existing files.
			resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, currentUser, resultViewData.GetType());

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are only computed for a top-level load, so at any deeper level
				// null is passed on to the collection queries.
				if (depth == 1)
				{
					var sourceId = session.GetEntityId(sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, sourceId);
				}

				resultViewData.FileCreationDate = sourceEntity.FileCreationDate;
				resultViewData.FileModificationDate = sourceEntity.FileModificationDate;
				resultViewData.FileAccessDate = sourceEntity.FileAccessDate;
				resultViewData.FileSizeInBytes = sourceEntity.FileSizeInBytes;
				resultViewData.FileAttributes = sourceEntity.FileAttributes;
				resultViewData.CheckOutPath = sourceEntity.CheckOutPath;
				resultViewData.CheckOutDate = sourceEntity.CheckOutDate;
				resultViewData.CheckOutComputer = sourceEntity.CheckOutComputer;
				resultViewData.Checksum = sourceEntity.Checksum;
				resultViewData.FileDescription = sourceEntity.FileDescription;
				resultViewData.Name = sourceEntity.Name;

				if (sourceEntity.CheckOutUser != null)
				{
					resultViewData.CheckOutUserFullName = sourceEntity.CheckOutUser.FullName;
					resultViewData.CheckOutUserId = session.GetEntityId(sourceEntity.CheckOutUser);
				}

				// Nested element views are queried from the file itself, while the creation branch
				// below initialises them from the parent instead.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter);
				resultViewData.ElementVariation = ViewDataServiceFactory.QueryViewData<ElementVariationViewData>(session, sourceEntity, entityType, depth, filter);
				resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity, entityType, depth, filter);
				// Satisfied requirements and attachments come from extending entities loaded
				// earlier under these names, and are then queried as generic view data.
				resultViewData.SatisfiedRequirements = ViewDataServiceFactory.QueryViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData>(session, satisfiedRequirements, depth, filter, grandChildCounts);
				resultViewData.Attachments = ViewDataServiceFactory.QueryViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData>(session, attachments, depth, filter, grandChildCounts);

				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
				}
			}
			else
			{
				// For a new file the parent becomes the owner id, because the entity has no Owner
				// yet.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
				}

				// Attachments and satisfied requirements are not set on this branch, so only the
				// element views are prepared for a new file.
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
				resultViewData.ElementVariation = ViewDataServiceFactory.InitViewData<ElementVariationViewData>(session, parentEntity, entityType, depth, filter);
				resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.InitViewData<ElementDialogHistoryViewData>(session, parentEntity, entityType, depth, filter);
			}

			// Initialize collection
			resultViewData.FileReferencedBy = ViewDataServiceFactory.QueryViewDataCollection<ProductViewDatas.FileReferencedByElementViewData>(session, fileReferencedBys, depth, filter);
		}

		/// <summary>
		/// Runs after CopyFromEntity and needs all three collections it filled. A referencing
		/// element is dropped when its EntityId matches any attachment or satisfied requirement, so
		/// each entry is listed in one place only.
		/// </summary>
		protected override void AfterCopyFromEntity(RiaSession session, ProductViewDatas.FileProductDialogViewData resultViewData, object parentEntity, Entities.FileProduct sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// remove items that are already displayed in the attachments or satisfied requirements lists
			resultViewData.FileReferencedBy.Items.RemoveAll(fileRef => resultViewData.Attachments.Items.Any(att => att.EntityId == fileRef.EntityId) || resultViewData.SatisfiedRequirements.Items.Any(att => att.EntityId == fileRef.EntityId));
		}

		/// <summary>
		/// Writes the dialog's edits back to the file. Check-out path, date and computer are shown
		/// in the dialog but are not taken from the view data here.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, Entities.FileProduct targetEntity, ProductViewDatas.FileProductDialogViewData sourceViewData)
		{
			// The lock check runs before any change, so a file locked by another user is left
			// untouched; a file with no lock, or one locked by the current user, goes on to be
			// updated.
			if (targetEntity.IsElementLocked(session, out Entities.ElementLock elementLock) && elementLock.UserId != SessionExtension.GetDatabaseUser(session).Id)
			{
				// The message is a resource key followed by pipe-separated arguments, here the
				// file name and the name of the user holding the lock.
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict, $"_MESSAGE_|CoreComponent_Exceptions_ElementLockByAnotherUser|{targetEntity.Name}|{elementLock.UserName}");
			}

			SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

			targetEntity.FileCreationDate = sourceViewData.FileCreationDate;
			targetEntity.FileModificationDate = sourceViewData.FileModificationDate;
			targetEntity.FileAccessDate = sourceViewData.FileAccessDate;
			targetEntity.FileSizeInBytes = sourceViewData.FileSizeInBytes;
			targetEntity.FileAttributes = sourceViewData.FileAttributes;
			targetEntity.Checksum = sourceViewData.Checksum;
			targetEntity.FileDescription = sourceViewData.FileDescription;
			targetEntity.Name = sourceViewData.Name;
			// The check-out user is looked up by the id the dialog sent back, replacing whatever
			// user was set before.
			targetEntity.CheckOutUser = session.QueryEntity<Entities.DatabaseUser>(sourceViewData.CheckOutUserId);

			// Nested views are written back only when the dialog sent them; the history view is
			// load-only and is never written.
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
			}

			if (sourceViewData.ElementVariation != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.ElementVariation);
			}

			// Persists the file after all fields and nested views have been applied.
			session.SaveOrUpdate(targetEntity);
		}

		#endregion

		#region Create of single entity

		/// <summary>
		/// Builds a bare FileProduct attached to its parent. The type tests run in order, so the
		/// first match decides whether the file gets a parent directory, a parent pattern or an
		/// owning element.
		/// </summary>
		protected override Entities.FileProduct CreateEntity(RiaSession session, object parentEntity)
		{
			Entities.FileProduct entity = null;

			if (parentEntity is Entities.DirectoryProduct)
			{
				Entities.DirectoryProduct parentDirectoryProduct = (Entities.DirectoryProduct)parentEntity;
				entity = new Entities.FileProduct();
				entity.ParentDirectoryProduct = parentDirectoryProduct;
			}
			else if (parentEntity is Entities.Pattern)
			{
				Entities.Pattern parentPattern = (Entities.Pattern)parentEntity;
				entity = new Entities.FileProduct();
				entity.ParentAsPattern = parentPattern;
			}
			else if (parentEntity is Entities.IElement)
			{
				Entities.IElement parentElement = (Entities.IElement)parentEntity;
				entity = new Entities.FileProduct();
				parentElement.AddItemToOwnedElements(entity);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and the call repeats with the wrapped instance, so it
				// then takes one of the branches above.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			// Returns null when the parent matches none of the cases.
			return entity;
		}

		/// <summary>
		/// Sets the new file's name to an empty string and assigns the global stereotype registered
		/// for FileProduct. CopyToEntity overwrites Name from the view data when it runs on this
		/// entity.
		/// </summary>
		protected override Entities.FileProduct CreateEntity(RiaSession session, object parentEntity, ProductViewDatas.FileProductDialogViewData sourceViewData)
		{
			Entities.FileProduct targetEntity = CreateEntity(session, parentEntity);

			targetEntity.Name = string.Empty;
			targetEntity.StereoType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(Entities.FileProduct));

			return targetEntity;
		}
		#endregion

		#region Load of single entity revision

		/// <summary>
		/// Revision counterpart of CopyFromEntity. It fills no working folder, lock, dialog
		/// settings or owner data, and a null revision leaves only an empty FileReferencedBy
		/// collection.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, ProductViewDatas.FileProductDialogViewData resultViewData, object parentEntity, EntityRevisions.FileProductRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			IEnumerable<object> fileReferencedBy = new List<object>();
			IEnumerable<KeyValuePair<object, Type>> satisfiedRequirements = new List<KeyValuePair<object, Type>>();
			if (sourceEntity != null)
			{
				satisfiedRequirements = ViewDataServiceFactory.LoadExtendingEntities<ProductViewDatas.FileProductDialogViewData>(session, "SatisfiedRequirements", sourceEntity, filter);
			}
			IEnumerable<KeyValuePair<object, Type>> attachments = new List<KeyValuePair<object, Type>>();
			if (sourceEntity != null)
			{
				attachments = ViewDataServiceFactory.LoadExtendingEntities<ProductViewDatas.FileProductDialogViewData>(session, "Attachments", sourceEntity, filter);
			}
			if (sourceEntity != null)
			{
				// FileReferencedBy ViewDatas are loaded by;
				// combining referencingProperties' Parents and Clients
				// in addition to referencingElements
				// and domainElementProperties' DomainElement
				var relatedElements = new List<object>();
				relatedElements.AddRange(sourceEntity.Clients);
				// Referencing properties are resolved at the revision's own context revision
				// point, so the list reflects references as they stood at that revision.
				relatedElements.AddRange(sourceEntity.GetReferencingProperties(sourceEntity.ContextRevisionPointId).Select(prop => prop.Parent));
				relatedElements.AddRange(EntityRevisionExtensions.IElementRevisionExtension.GetReferencingElements(sourceEntity, session));
				relatedElements.AddRange(EntityRevisionExtensions.IElementRevisionExtension.GetReferencingDomainElementPropertiesForInverseReference(sourceEntity, session).Select(prop => prop.DomainElement));
				fileReferencedBy = relatedElements.Distinct();
			}


			// Grandchild counts follow the same rule as for entities: they are computed only at
			// depth 1 and are otherwise null.
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					var sourceId = session.GetEntityId(sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, sourceId);
				}

				resultViewData.FileCreationDate = sourceEntity.FileCreationDate;
				resultViewData.FileModificationDate = sourceEntity.FileModificationDate;
				resultViewData.FileAccessDate = sourceEntity.FileAccessDate;
				resultViewData.FileSizeInBytes = sourceEntity.FileSizeInBytes;
				resultViewData.FileAttributes = sourceEntity.FileAttributes;
				resultViewData.CheckOutPath = sourceEntity.CheckOutPath;
				resultViewData.CheckOutDate = sourceEntity.CheckOutDate;
				resultViewData.CheckOutComputer = sourceEntity.CheckOutComputer;
				resultViewData.Checksum = sourceEntity.Checksum;
				resultViewData.FileDescription = sourceEntity.FileDescription;
				resultViewData.Name = sourceEntity.Name;

				if (sourceEntity.CheckOutUser != null)
				{
					resultViewData.CheckOutUserFullName = sourceEntity.CheckOutUser.FullName;
					resultViewData.CheckOutUserId = session.GetEntityId(sourceEntity.CheckOutUser);
				}

				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, depth, filter);
				resultViewData.ElementVariation = ViewDataServiceFactory.QueryViewData<ElementVariationViewData>(session, sourceEntity, depth, filter);
				resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity, depth, filter);
				resultViewData.SatisfiedRequirements = ViewDataServiceFactory.QueryViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData>(session, satisfiedRequirements, depth, filter, grandChildCounts);
				resultViewData.Attachments = ViewDataServiceFactory.QueryViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData>(session, attachments, depth, filter, grandChildCounts);
			}

			// Initialize collection
			resultViewData.FileReferencedBy = ViewDataServiceFactory.QueryViewDataCollection<ProductViewDatas.FileReferencedByElementViewData>(session, fileReferencedBy, depth, filter);
		}

		/// <summary>
		/// Applies the same filter as AfterCopyFromEntity to a revision's view data, keeping
		/// referencing elements that are not already shown as attachments or satisfied
		/// requirements.
		/// </summary>
		protected override void AfterCopyFromEntityRevision(RiaSession session, ProductViewDatas.FileProductDialogViewData resultViewData, object parentEntityRevision, EntityRevisions.FileProductRevision sourceEntityRevision, int depth, IEnumerable<Filter> filter)
		{
			// remove items that are already displayed in the attachments or satisfied requirements lists
			resultViewData.FileReferencedBy.Items.RemoveAll(fileRef => resultViewData.Attachments.Items.Any(att => att.EntityId == fileRef.EntityId) || resultViewData.SatisfiedRequirements.Items.Any(att => att.EntityId == fileRef.EntityId));

		}
		#endregion

		#region AfterCopyToEntity

		/// <summary>
		/// Decides whether the current user keeps a personal working folder for this file,
		/// comparing the dialog's path with the user's default path.
		/// </summary>
		protected override void AfterCopyToEntity(RiaSession session, Entities.FileProduct targetEntity, ProductViewDatas.FileProductDialogViewData sourceViewData)
		{
			Entities.DatabaseUser databaseUser = SessionExtension.GetDatabaseUser(session);
			string defaultUserWorkingFolderPath = EntityExtensions.FileProductExtension.GetUserDefaultWorkingFolderPath(targetEntity, databaseUser);

			// A folder is stored only when the path is not relative and differs from the default.
			// For example, with a default of D:\Work\A and an entered path of E:\Files\A, the new
			// path is saved; entering D:\Work\A again clears it instead.
			if (!sourceViewData.IsRelativeWorkingFolderPath
				&& defaultUserWorkingFolderPath != sourceViewData.CurrentUserWorkingFolderPath)
			{
				EntityExtensions.FileProductExtension.SetUserWorkingFolder(targetEntity, session, databaseUser, sourceViewData.CurrentUserWorkingFolderPath);
			}
			else
			{
				// Removes any stored working folder for the current user, so the file falls back
				// to the default path.
				EntityExtensions.FileProductExtension.ResetUserWorkingFolder(targetEntity, databaseUser);
			}
		}

		#endregion
	}
}
