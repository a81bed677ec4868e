/*
 * Maps a RestApiConfiguration entity to and from the Azure configuration dialog's view data, and
 * creates new configurations under a project or an element. Loading decrypts the stored password
 * and copies the plain fields, along with the ids and names of the linked target package,
 * directory product and project. Saving encrypts the password and writes the fields back. It then
 * reconciles each reference by comparing the id in the view data with the entity's current one.
 * The two CreateEntity overloads chain: the one taking view data builds the entity through the
 * parent-only overload, then assigns the global stereotype.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices
{
    public class AzureRestApiConfigurationDialogDataService : EntityViewDataServiceBase<AzureRestApiConfigurationDialogData, RestApiConfiguration>
    {
        protected override void CopyFromEntity(RiaSession session, AzureRestApiConfigurationDialogData resultViewData, object parentEntity,
           RestApiConfiguration sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                try
                {
                    // The stored password is produced by EncryptData in CopyToEntity, and
                    // decrypting it here restores the clear value for the dialog, so the two calls
                    // must stay paired.
                    resultViewData.Password = RestApiConfigurationDialogDataService.DecryptData(sourceEntity.Password);
                }
                catch (Exception)
                {
                    // Any decryption failure, such as stored data that EncryptData did not
                    // produce, yields an empty password instead of failing the whole load.
                    resultViewData.Password = string.Empty;
                }
                
            }
            if (sourceEntity != null)
            {
                resultViewData.Application = sourceEntity.Application;
                resultViewData.Login = sourceEntity.Login;
                resultViewData.Url = sourceEntity.Url;
                resultViewData.AdditionalConfiguration = sourceEntity.AdditionalConfiguration;
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.IsAttachmentSynchronizationEnabled = sourceEntity.IsAttachmentSynchronizationEnabled;

                if (sourceEntity.TargetPackage != null)
                {
                    // The package is sent as both id and name so that CopyToEntity can later tell
                    // whether the user picked a different package or only renamed the same one.
                    resultViewData.TargetPackageId = EntityService.GetEntityId(session, sourceEntity.TargetPackage);
                    resultViewData.TargetPackageName = sourceEntity.TargetPackage.Name;
                }
                if (sourceEntity.Project != null)
                {
                    resultViewData.ProjectId = EntityService.GetEntityId(session, sourceEntity.Project);
                }

                if (sourceEntity.DirectoryProduct != null)
                {
                    resultViewData.DirectoryProductId = EntityService.GetEntityId(session, sourceEntity.DirectoryProduct);
                    resultViewData.DirectoryProductName = sourceEntity.DirectoryProduct.Name;
                }
                

                // The owner comes only from the project link. An existing configuration without a
                // project leaves OwnerEntityId unset even when parentEntity is given, because the
                // parentEntity branch runs only when sourceEntity is null.
                if (sourceEntity.Project != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
                }
            }
            else if (parentEntity != null)
            {
                // New-entity case: there is no source yet, so the owner is the parent the dialog
                // was opened on.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, RestApiConfiguration targetEntity, AzureRestApiConfigurationDialogData sourceViewData)
        {
            // The password is encrypted on every save, so whatever the dialog holds, including an
            // empty value, replaces the stored one.
            targetEntity.Password = RestApiConfigurationDialogDataService.EncryptData(sourceViewData.Password);
            if (String.IsNullOrWhiteSpace(sourceViewData.Application))
            {
                // A blank or whitespace application falls back to the default. The view data
                // itself is updated too, so the caller sees the value that was saved.
                sourceViewData.Application = "Azure DevOps";
            }
            targetEntity.Application = sourceViewData.Application;
            targetEntity.Login = sourceViewData.Login;
            targetEntity.Url = sourceViewData.Url;
            targetEntity.AdditionalConfiguration = sourceViewData.AdditionalConfiguration;
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.IsAttachmentSynchronizationEnabled = sourceViewData.IsAttachmentSynchronizationEnabled;
            

            #region TargetPackage
            // The old id is captured before any reassignment, so the branches below compare the
            // user's choice with what the entity pointed to when it was loaded.
            EntityId oldTargetPackageId = 
                targetEntity.TargetPackage == null ? null : EntityService.GetEntityId(session, targetEntity.TargetPackage);

            // A null id clears the link, and an id naming another package (ignoring version) loads
            // that package. The same id with == also holding renames the linked package in place.
            // The same entity at a different version means someone else changed it, which is
            // reported as a version conflict.
            if (sourceViewData.TargetPackageId == null)
            {
                targetEntity.TargetPackage = null;
            }
            else if (!sourceViewData.TargetPackageId.EqualsIgnoreVersion(oldTargetPackageId))
            {
                targetEntity.TargetPackage = EntityService.QueryEntity<IPackage>(session, sourceViewData.TargetPackageId);
            }
            else if (oldTargetPackageId == sourceViewData.TargetPackageId)
            {
                // Update non contained entity object, because we have not contained the package
                targetEntity.TargetPackage.Name = sourceViewData.TargetPackageName;
                // The package is not owned by the configuration, so its rename has to be saved
                // separately.
                session.SaveOrUpdate(targetEntity.TargetPackage);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            #endregion

            #region DirectoryProduct
            // Same four-way reconciliation as for the target package, applied to the directory
            // product.
            EntityId oldDirectoryProductId =
                targetEntity.DirectoryProduct == null ? null : EntityService.GetEntityId(session, targetEntity.DirectoryProduct);

            if (sourceViewData.DirectoryProductId == null)
            {
                targetEntity.DirectoryProduct = null;
            }
            else if (!sourceViewData.DirectoryProductId.EqualsIgnoreVersion(oldDirectoryProductId))
            {
                targetEntity.DirectoryProduct = EntityService.QueryEntity<DirectoryProduct>(session, sourceViewData.DirectoryProductId);
            }
            else if (oldDirectoryProductId == sourceViewData.DirectoryProductId)
            {
                // Update non contained entity object, because we have not contained the directory
                targetEntity.DirectoryProduct.Name = sourceViewData.DirectoryProductName;
                session.SaveOrUpdate(targetEntity.DirectoryProduct);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }
            #endregion
            // Saved last, so the entity is persisted with every field and reference change made
            // above.
            session.SaveOrUpdate(targetEntity);
        }

        protected override RestApiConfiguration CreateEntity(RiaSession session, object parentEntity)
        {
            RestApiConfiguration entity = null;
            // A Project parent is linked through Project, any other element becomes
            // Instance.Parent, and a domain wrapper is unwrapped and retried recursively. Any
            // other parent type returns null, and parentEntity must not be null because the last
            // test calls GetType on it.
            if (parentEntity is Project)
            {
                Project project = (Project)parentEntity;
                entity = new RestApiConfiguration(session);
                entity.Project = project;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                entity = new RestApiConfiguration(session);
                entity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }

        protected override RestApiConfiguration CreateEntity(RiaSession session, object parentEntity, AzureRestApiConfigurationDialogData sourceViewData)
        {
            RestApiConfiguration entity = CreateEntity(session, parentEntity);

            // The stereotype is set only on this path, which runs when view data is supplied for a
            // new entity.
            entity.StereoType = session.GetGlobalStereoTypeByType(typeof(RestApiConfiguration));

            return entity;
        }
    }
}
