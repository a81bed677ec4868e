/*
 * Converts project ICS file settings between stored entities and their view data, in both
 * directions. The two read methods copy the attendee and attachment flags, the requirement start
 * and end date properties, and the linked directory product's id and name, taking them either from
 * the current entity or from one of its revisions. CopyToEntity writes the view data back, fills
 * in defaults, resolves or updates the linked product and saves through the session. CreateEntity
 * builds a new settings entity and attaches it to its parent.
 */
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDataServices
{
   using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
   using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
   using Ixtevo.RiaFramework.RiaServices;
   using System;
   using System.Collections.Generic;   
   using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappersRevisions;

   public class IcsFileSettingsViewDataService : EntityAndRevisionViewDataServiceBase<IcsFileSettingsViewData, ProjectIcsFileSettings, ProjectIcsFileSettingsRevision>   
    {
        /// <summary>
        /// When sourceEntity is null, only OwnerEntityId is set, taken from parentEntity, so the
        /// view still records its owner before any settings exist. When the entity has no directory
        /// product, the product id and name are left as they were.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, IcsFileSettingsViewData resultViewData, object parentEntity, ProjectIcsFileSettings sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.AppendAttendees = sourceEntity.AppendAttendees;
                resultViewData.AppendAttachments = sourceEntity.AppendAttachments;
                resultViewData.RequirementStartDateProperty = sourceEntity.RequirementStartDateProperty;
                resultViewData.RequirementEndDateProperty = sourceEntity.RequirementEndDateProperty;
                if (sourceEntity.IcsDirectoryProduct != null)
                {
                    resultViewData.IcsDirectoryProductId = EntityService.GetEntityId(session, sourceEntity.IcsDirectoryProduct);
                    resultViewData.IcsDirectoryProductName = sourceEntity.IcsDirectoryProduct.Name;
                }
                if (sourceEntity.Project != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
            }
            else
            {
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);                
            }
        }

        /// <summary>
        /// Unlike CopyFromEntity, this never sets OwnerEntityId, and a null revision leaves
        /// resultViewData unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, IcsFileSettingsViewData resultViewData, object parentEntity, ProjectIcsFileSettingsRevision sourceEntity, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.AppendAttendees = sourceEntity.AppendAttendees;
                resultViewData.AppendAttachments = sourceEntity.AppendAttachments;
                resultViewData.RequirementStartDateProperty = sourceEntity.RequirementStartDateProperty;
                resultViewData.RequirementEndDateProperty = sourceEntity.RequirementEndDateProperty;
                if (sourceEntity.IcsDirectoryProduct != null)
                {
                    resultViewData.IcsDirectoryProductId = EntityService.GetEntityId(session, sourceEntity.IcsDirectoryProduct);
                    resultViewData.IcsDirectoryProductName = sourceEntity.IcsDirectoryProduct.Name;
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, ProjectIcsFileSettings targetEntity, IcsFileSettingsViewData sourceViewData)
        {
            // Name and StereoType are set only when unset, so values already on an existing entity
            // are kept.
            if (targetEntity.Name == null)
                targetEntity.Name = String.Empty;

            if (targetEntity.StereoType == null)
                targetEntity.StereoType = Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(ProjectIcsFileSettings));

            targetEntity.AppendAttendees = sourceViewData.AppendAttendees;
            targetEntity.AppendAttachments = sourceViewData.AppendAttachments;
            targetEntity.RequirementStartDateProperty = sourceViewData.RequirementStartDateProperty;
            targetEntity.RequirementEndDateProperty = sourceViewData.RequirementEndDateProperty;

            // This is the id of the currently linked product, or null when there is none, and it
            // is compared with the id sent back in the view data.
            var instanceId = targetEntity.IcsDirectoryProduct == null ? null : EntityService.GetEntityId(session, targetEntity.IcsDirectoryProduct);

            // A null id in the view data removes the product link.
            if (sourceViewData.IcsDirectoryProductId == null)
            {
                targetEntity.IcsDirectoryProduct = null;
            }
            else if (!sourceViewData.IcsDirectoryProductId.EqualsIgnoreVersion(instanceId))
            {
                targetEntity.IcsDirectoryProduct = EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct>(session, sourceViewData.IcsDirectoryProductId);
            }
            else if (instanceId == sourceViewData.IcsDirectoryProductId)
            {
                targetEntity.IcsDirectoryProduct.Name = sourceViewData.IcsDirectoryProductName;
                session.SaveOrUpdate(targetEntity.IcsDirectoryProduct);
            }
            else
                throw new Ixtevo.RiaFramework.RiaServiceInterface.MultiUserException(Ixtevo.RiaFramework.RiaServiceInterface.MultiUserExceptionKind.EntityVersionConflict);
    
            // The settings entity is saved only after the product branch has finished, so when the
            // conflict exception is thrown it is not saved here.
            session.SaveOrUpdate(targetEntity);
        }

        protected override ProjectIcsFileSettings CreateEntity(RiaSession session, object parentEntity)
        {
            ProjectIcsFileSettings projectIcsFileSettings = null;

            // A Project parent becomes the settings' Project, while an IElement parent becomes the
            // parent of the settings' Instance.
            if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Project)
            {
                var project = (Ixtevo.Objectif.Components.EntityComponent.Entities.Project)parentEntity;
                projectIcsFileSettings = new ProjectIcsFileSettings(session);
                projectIcsFileSettings.Project = project;
            }
            else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
            {
                var parentInstance = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;                
                projectIcsFileSettings = new ProjectIcsFileSettings(session);
                projectIcsFileSettings.Instance.Parent = parentInstance;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))            
                projectIcsFileSettings = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());

            return projectIcsFileSettings;
        }
    }
}
