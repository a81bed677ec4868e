/*
 * Maps a RestApiConfiguration entity to and from the dialog's view data, including a password that
 * is stored as protected Base64 text and shown in plain form. CopyFromEntity fills the view data
 * from an existing entity. When no entity exists yet, it fills only the owner id, taken from the
 * parent. CopyToEntity writes the plain fields and the encrypted password back, reconciles the
 * four linked entities by id, and then saves the configuration. The two-argument CreateEntity
 * builds a new configuration under a project or an element, unwrapping a domain wrapper first. The
 * three-argument overload calls it and sets the stereotype.
 */
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices.Extensions;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices
{
	/// <summary>
	/// The Service providing the data for the <see cref="RestApiConfigurationDialogData"/>.
	/// </summary>
	public class RestApiConfigurationDialogDataService : EntityViewDataServiceBase<RestApiConfigurationDialogData, RestApiConfiguration>
	{
		/// <summary>
		/// Entropy value used for encrypting/decrypting a string
		/// </summary>
		private const string ENTROPY_VALUE = "RestApiConfigurationData";
		
		/// <see cref="IEntityViewDataService{TViewData, TEntity}.CopyFromEntity"/>
		protected override void CopyFromEntity(
			RiaSession session,
			RestApiConfigurationDialogData resultViewData,
			object parentEntity,
			RestApiConfiguration sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			if(sourceEntity != null)
			{
				// Decrypt data
				try
				{
					// Unprotect throws when the text was protected on another machine, and Base64
					// decoding throws on malformed text.
					resultViewData.Password = DecryptData(sourceEntity.Password);
				}
				catch (Exception)
				{
					// On such a failure the dialog gets an empty password, and the load does not
					// fail.
					resultViewData.Password = string.Empty;
				}
                // The kind is stored on the entity as a long. The extension turns it back into the
                // view's type, and CopyToEntity casts it back to long.
                resultViewData.AuthorizationKind = sourceEntity.AuthorizationKind.GetRestApiAuthorizationKind();
			}
			
			if (sourceEntity != null)
			{
				resultViewData.Application = sourceEntity.Application;
				resultViewData.Login = sourceEntity.Login;
				resultViewData.Url = sourceEntity.Url;
				resultViewData.AdditionalConfiguration = sourceEntity.AdditionalConfiguration;
				// The name lives on Instance rather than on the configuration itself, so Instance
				// must not be null here.
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.IsAttachmentSynchronizationEnabled = sourceEntity.IsAttachmentSynchronizationEnabled;

				// Each link is optional. When a link is null, its id and name properties keep
				// whatever the view data already held.
				if (sourceEntity.HierarchicalQuery != null)
				{
					resultViewData.HierarchicalQueryId = EntityService.GetEntityId(session, sourceEntity.HierarchicalQuery);
					resultViewData.HierarchicalQueryName = sourceEntity.HierarchicalQuery.Name;
				}

				if (sourceEntity.QueryInstance != null)
				{
					resultViewData.QueryInstanceId = EntityService.GetEntityId(session, sourceEntity.QueryInstance);
					resultViewData.QueryInstanceName = sourceEntity.QueryInstance.Name;
				}

				if (sourceEntity.TargetPackage != null)
				{
					resultViewData.TargetPackageId = EntityService.GetEntityId(session, sourceEntity.TargetPackage);
					resultViewData.TargetPackageName = sourceEntity.TargetPackage.Name;
				}

				if (sourceEntity.DirectoryProduct != null)
				{
					resultViewData.DirectoryProductId = EntityService.GetEntityId(session, sourceEntity.DirectoryProduct);
					resultViewData.DirectoryProductName = sourceEntity.DirectoryProduct.Name;
				}

				if (sourceEntity.Project != null)
				{
					// The owner id comes only from Project. A configuration attached to an element
					// through Instance.Parent gets no owner id from this branch.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
				}
			}
			else if (parentEntity != null)
			{
				// This is the new-entity case: nothing can be copied yet, so only the owner is
				// recorded, taken from the parent.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <see cref="EntityViewDataServiceBase{TViewData, TEntity}.CopyToEntity"/>
		protected override void CopyToEntity(
			RiaSession session,
			RestApiConfiguration targetEntity,
			RestApiConfigurationDialogData sourceViewData)
		{
			// Encrypt data
			targetEntity.Password = EncryptData(sourceViewData.Password);
			// Stored as a long so that CopyFromEntity can map it back with
			// GetRestApiAuthorizationKind.
			targetEntity.AuthorizationKind = (long)sourceViewData.AuthorizationKind;

			targetEntity.Application = sourceViewData.Application;
			targetEntity.Login = sourceViewData.Login;
			targetEntity.Url = sourceViewData.Url;
			targetEntity.AdditionalConfiguration = sourceViewData.AdditionalConfiguration;
			// The name is written to the Instance, matching where CopyFromEntity reads it.
			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.IsAttachmentSynchronizationEnabled = sourceViewData.IsAttachmentSynchronizationEnabled;

			// HierarchicalQuery
			EntityId hierarchicalQueryId =
				(targetEntity.HierarchicalQuery == null)
				? null
				: EntityService.GetEntityId(session, targetEntity.HierarchicalQuery);
			// All four link blocks follow the same rule. A null view id clears the link. An id
			// that differs from the current one, ignoring version, loads the chosen entity. An id
			// equal to the current one renames the linked entity. Example: if the current link has
			// id A and the view holds B, B is loaded; if the view holds A, the name of A is
			// replaced.
			if (sourceViewData.HierarchicalQueryId == null)
			{
				targetEntity.HierarchicalQuery = null;
			}
			else if (!sourceViewData.HierarchicalQueryId.EqualsIgnoreVersion(hierarchicalQueryId))
			{
				// The newly chosen entity is looked up in the session by the id sent from the
				// view.
				targetEntity.HierarchicalQuery = EntityService.QueryEntity<Objectif.Components.EntityComponent.Entities.HierarchicalQuery>(
					session,
					sourceViewData.HierarchicalQueryId);
			}
			else if (hierarchicalQueryId == sourceViewData.HierarchicalQueryId)
			{
				// update name
				targetEntity.HierarchicalQuery.Name = sourceViewData.HierarchicalQueryName;
				// The renamed linked entity is a separate entity, so it is saved on its own.
				session.SaveOrUpdate(targetEntity.HierarchicalQuery);
			}
			else
			{
				// Reached when the ids match under EqualsIgnoreVersion but not under ==. It is
				// reported as a version conflict instead of being written.
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// QueryInstance
			EntityId queryInstanceId =
				(targetEntity.QueryInstance == null)
				? null
				: EntityService.GetEntityId(session, targetEntity.QueryInstance);
			if (sourceViewData.QueryInstanceId == null)
			{
				targetEntity.QueryInstance = null;
			}
			else if (!sourceViewData.QueryInstanceId.EqualsIgnoreVersion(queryInstanceId))
			{
				targetEntity.QueryInstance = EntityService.QueryEntity<Objectif.Components.EntityComponent.Entities.QueryInstance>(
					session,
					sourceViewData.QueryInstanceId);
			}
			else if (queryInstanceId == sourceViewData.QueryInstanceId)
			{
				// update name
				targetEntity.QueryInstance.Name = sourceViewData.QueryInstanceName;
				session.SaveOrUpdate(targetEntity.QueryInstance);
			}
			else
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// TargetPackage
			EntityId targetPackageId =
				(targetEntity.TargetPackage == null)
				? null
				: EntityService.GetEntityId(session, targetEntity.TargetPackage);
			if (sourceViewData.TargetPackageId == null)
			{
				targetEntity.TargetPackage = null;
			}
			else if (!sourceViewData.TargetPackageId.EqualsIgnoreVersion(targetPackageId))
			{
				targetEntity.TargetPackage = EntityService.QueryEntity<Objectif.Components.EntityComponent.Entities.IPackage>(
					session,
					sourceViewData.TargetPackageId);
			}
			else if (targetPackageId == sourceViewData.TargetPackageId)
			{
				// update name
				targetEntity.TargetPackage.Name = sourceViewData.TargetPackageName;
				session.SaveOrUpdate(targetEntity.TargetPackage);
			}
			else
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// DirectoryProduct
			EntityId directoryProductId =
				(targetEntity.DirectoryProduct == null)
				? null
				: EntityService.GetEntityId(session, targetEntity.DirectoryProduct);
			if (sourceViewData.DirectoryProductId == null)
			{
				targetEntity.DirectoryProduct = null;
			}
			else if (!sourceViewData.DirectoryProductId.EqualsIgnoreVersion(directoryProductId))
			{
				targetEntity.DirectoryProduct = EntityService.QueryEntity<Objectif.Components.EntityComponent.Entities.DirectoryProduct>(
					session,
					sourceViewData.DirectoryProductId);
			}
			else if (directoryProductId == sourceViewData.DirectoryProductId)
			{
				// update name
				targetEntity.DirectoryProduct.Name = sourceViewData.DirectoryProductName;
				session.SaveOrUpdate(targetEntity.DirectoryProduct);
			}
			else
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// The configuration is saved last, after all four links have been resolved.
			session.SaveOrUpdate(targetEntity);
		}

		/// <see cref="EntityViewDataServiceBase{TViewData, TEntity}.CreateEntity(RiaSession, object)"/>
		protected override RestApiConfiguration CreateEntity(RiaSession session, object parentEntity)
		{
			RestApiConfiguration targetEntity = null;

			// A project parent is set as Project, and an element parent becomes Instance.Parent. A
			// domain wrapper is unwrapped and passed through this method again, so a wrapped
			// project or element ends in one of the first two branches.
			if (parentEntity is Objectif.Components.EntityComponent.Entities.Project)
			{
				Objectif.Components.EntityComponent.Entities.Project project = (Objectif.Components.EntityComponent.Entities.Project)parentEntity;
				targetEntity = new RestApiConfiguration(session);
				targetEntity.Project = project;
			}
			else if (parentEntity is Objectif.Components.EntityComponent.Entities.IElement)
			{
				Objectif.Components.EntityComponent.Entities.IElement element = (Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
				targetEntity = new RestApiConfiguration(session);
				targetEntity.Instance.Parent = element;
			}
			else if (typeof(RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				targetEntity = CreateEntity(session, ((RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
			}

			// The result is null when the parent matched none of the branches.
			return targetEntity;
		}

		/// <see cref="EntityViewDataServiceBase{TViewData, TEntity}.CreateEntity(RiaSession, object)"/>
		protected override RestApiConfiguration CreateEntity(
			RiaSession session,
			object parentEntity,
			RestApiConfigurationDialogData sourceViewData)
		{
			RestApiConfiguration targetEntity = CreateEntity(session, parentEntity);
			// The stereotype is chosen by the configuration type from the session's project, not
			// from parentEntity.
			targetEntity.StereoType = Objectif.Components.EntityComponent.EntityExtensions.ProjectExtension.GetStereoTypeByType(Objectif.Components.ServiceComponent.ServerExtensions.SessionExtension.GetProject(session), session, typeof(RestApiConfiguration));
			return targetEntity;
		}
		#region Encryption/Decryption

		/// <summary>
		/// Encrypt input string
		/// </summary>
		/// <param name="stringToEncrypt">String that must be encrypted.</param>
		/// <returns>Encrypted string.</returns>
		public static string EncryptData(string stringToEncrypt)
		{
			// Null and empty input are both stored as an empty string and are not protected.
			// DecryptData maps empty back to empty, so an empty password round-trips.
			if (string.IsNullOrEmpty(stringToEncrypt))
			{
				return string.Empty;
			}

			// The text is turned into UTF-16 bytes and protected with Windows DPAPI in machine
			// scope. Any account on the same machine can unprotect it, but only there, and only
			// with the same entropy. Base64 makes the result storable as text.
			return Convert.ToBase64String(ProtectedData.Protect(Encoding.Unicode.GetBytes(stringToEncrypt), Encoding.Unicode.GetBytes(ENTROPY_VALUE), DataProtectionScope.LocalMachine));
		}

		/// <summary>
		/// Decrypt input string
		/// </summary>
		/// <param name="stringToDecrypt">String that must be decrypted.</param>
		/// <returns>Decrypted string.</returns>
		public static string DecryptData(string stringToDecrypt)
		{
			if (string.IsNullOrEmpty(stringToDecrypt))
			{
				return string.Empty;
			}

			// This reverses EncryptData: Base64 decode, unprotect with the same entropy and scope,
			// then decode as UTF-16. It throws on bad input, and CopyFromEntity catches that.
			byte[] decryptedData = ProtectedData.Unprotect(Convert.FromBase64String(stringToDecrypt), Encoding.Unicode.GetBytes(ENTROPY_VALUE), DataProtectionScope.LocalMachine);
			return Encoding.Unicode.GetString(decryptedData);
		}
		#endregion
	}
}
