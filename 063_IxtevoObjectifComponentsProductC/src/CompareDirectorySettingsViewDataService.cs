/*
 * Moves a project user's directory-compare settings between the stored entity and its view data,
 * and creates new settings records. The same four fields (column visibility, filtering of
 * unchanged products, requirement expansion and the recent requirement string) are copied in each
 * direction, and CopyToEntity saves the entity after copying. The recent requirement string is
 * passed through unchanged here; it is
 * CompareDirectoryDialogDataService.GetRequirementsFromSettings that splits it into ids.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
    public class CompareDirectorySettingsViewDataService :
        EntityViewDataServiceBase<CompareDirectorySettingsViewData, CompareDirectorySettings>
    {
        protected override void CopyFromEntity(RiaSession session,
                                               CompareDirectorySettingsViewData resultViewData,
                                               object parentEntity,
                                               CompareDirectorySettings sourceEntity,
                                               Type entityType,
                                               Int32 depth,
                                               IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.AllColumnsVisible = sourceEntity.AllColumnsVisible;
                resultViewData.IsFilteringUnchangedProducts = sourceEntity.IsFilteringUnchangedProducts;
                resultViewData.IsRequirementsExpanded = sourceEntity.IsRequirementsExpanded;
                resultViewData.RecentlySatisfiedRequirements = sourceEntity.RecentlySatisfiedRequirements;

                // The owner is the project user the settings belong to; with no source entity, the
                // owner id comes from the caller's parent instead.
                if (sourceEntity.ProjectUser != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProjectUser);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, 
                                             CompareDirectorySettings targetEntity, 
                                             CompareDirectorySettingsViewData sourceViewData)
        {
            targetEntity.AllColumnsVisible = sourceViewData.AllColumnsVisible;
            targetEntity.IsFilteringUnchangedProducts = sourceViewData.IsFilteringUnchangedProducts;
            targetEntity.IsRequirementsExpanded = sourceViewData.IsRequirementsExpanded;
            targetEntity.RecentlySatisfiedRequirements = sourceViewData.RecentlySatisfiedRequirements;
            // Saving happens after all four fields are set, so a single save or update stores the
            // full set of values.
            session.SaveOrUpdate(targetEntity);
        }
        
        /// <summary>
        /// A ProjectUser parent becomes the settings' ProjectUser; any other element is set as the
        /// parent of the underlying instance; a wrapper is unwrapped and the call recurses on its
        /// inner instance. Any other parent gives null.
        /// </summary>
        protected override CompareDirectorySettings CreateEntity(RiaSession session, object parentEntity)
        {
            CompareDirectorySettings instance = null;

            if (parentEntity is ProjectUser)
            {
                var projectUser = (ProjectUser)parentEntity;
                instance = new CompareDirectorySettings(session);
                instance.ProjectUser = projectUser;
            }
            else if (parentEntity is IElement)
            {
                var element = (IElement)parentEntity;
                instance = new CompareDirectorySettings(session);
                instance.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                instance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return instance;
        }
    }
}
