/*
 * Maps a RestApiConfiguration entity to and from RestApiConfigurationViewData, mirroring the
 * dialog service except for the password and the authorization kind, which are neither read nor
 * written here. CopyFromEntity copies the plain fields and the ids and names of four optional
 * linked entities. When there is no entity, it sets only the owner id from the parent.
 * CopyToEntity writes those fields back, resolves each link by comparing ids, and then saves the
 * configuration. CreateEntity attaches a new configuration to a project or element parent,
 * unwrapping domain wrappers first.
 */
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices
{
	/// <summary>
	/// The Service providing the data for the <see cref="RestApiConfigurationViewData"/>.
	/// </summary>
	public class RestApiConfigurationViewDataService : EntityViewDataServiceBase<RestApiConfigurationViewData, RestApiConfiguration>
	{
		/// <see cref="IEntityViewDataService{TViewData, TEntity}.CopyFromEntity"/>
		protected override void CopyFromEntity(
			RiaSession session,
			RestApiConfigurationViewData resultViewData,
			object parentEntity,
			RestApiConfiguration sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
			// Null links below leave their id and name properties as the view data already had
			// them.
			if (sourceEntity != null)
			{
				resultViewData.Application = sourceEntity.Application;
				resultViewData.Login = sourceEntity.Login;
				resultViewData.Url = sourceEntity.Url;
				resultViewData.AdditionalConfiguration = sourceEntity.AdditionalConfiguration;
				// The name is read from Instance, so an entity without an Instance cannot be
				// copied.
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.IsAttachmentSynchronizationEnabled = sourceEntity.IsAttachmentSynchronizationEnabled;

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
					// The owner id is set only for a configuration that belongs to a project.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
				}
			}
			else if (parentEntity != null)
			{
				// With no entity to copy, only the parent's id is recorded as owner.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <see cref="EntityViewDataServiceBase{TViewData, TEntity}.CopyToEntity"/>
		protected override void CopyToEntity(
			RiaSession session,
			RestApiConfiguration targetEntity,
			RestApiConfigurationViewData sourceViewData)
		{

			// This method does not touch the password or the authorization kind, so saving through
			// it leaves their stored values as they were.
			targetEntity.Application = sourceViewData.Application;
			targetEntity.Login = sourceViewData.Login;
			targetEntity.Url = sourceViewData.Url;
			targetEntity.AdditionalConfiguration = sourceViewData.AdditionalConfiguration;
			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.IsAttachmentSynchronizationEnabled = sourceViewData.IsAttachmentSynchronizationEnabled;

			// HierarchicalQuery
			EntityId hierarchicalQueryId =
				(targetEntity.HierarchicalQuery == null)
				? null
				: EntityService.GetEntityId(session, targetEntity.HierarchicalQuery);
			// A null id clears the link. A different id, ignoring version, loads the chosen
			// entity. The same id renames the linked entity. Any other match raises a version
			// conflict.
			if (sourceViewData.HierarchicalQueryId == null)
			{
				targetEntity.HierarchicalQuery = null;
			}
			else if (!sourceViewData.HierarchicalQueryId.EqualsIgnoreVersion(hierarchicalQueryId))
			{
				targetEntity.HierarchicalQuery = EntityService.QueryEntity<Objectif.Components.EntityComponent.Entities.HierarchicalQuery>(
					session,
					sourceViewData.HierarchicalQueryId);
			}
			else if (hierarchicalQueryId == sourceViewData.HierarchicalQueryId)
			{
				// update name
				targetEntity.HierarchicalQuery.Name = sourceViewData.HierarchicalQueryName;
				// The linked entity is saved separately because its name was changed.
				session.SaveOrUpdate(targetEntity.HierarchicalQuery);
			}
			else
			{
				// Reached when the ids agree under EqualsIgnoreVersion but differ under ==.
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
				// The renamed query instance is persisted on its own.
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
				// The package is fetched as IPackage, so any entity implementing it can be linked.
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
				// Saves the renamed directory product.
				session.SaveOrUpdate(targetEntity.DirectoryProduct);
			}
			else
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// The configuration is saved only after every link has been reconciled.
			session.SaveOrUpdate(targetEntity);
		}

		/// <see cref="EntityViewDataServiceBase{TViewData, TEntity}.CreateEntity(RiaSession, object)"/>
		protected override RestApiConfiguration CreateEntity(RiaSession session, object parentEntity)
		{
			RestApiConfiguration targetEntity = null;

			// Project parents set Project, and element parents set Instance.Parent.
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
				// The wrapper's instance goes through this method again, so a wrapped project or
				// element is handled like an unwrapped one.
				targetEntity = CreateEntity(session, ((RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
			}

			// The result is null when the parent fits no branch.
			return targetEntity;
		}
	}
}
