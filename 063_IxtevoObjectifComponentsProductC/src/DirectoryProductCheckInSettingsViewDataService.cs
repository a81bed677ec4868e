/*
 * Moves directory check-in settings between the entity and its view data. CopyFromEntity reads two
 * flags and the owner id, CopyToEntity writes the flags back and saves, and CreateEntity builds
 * new settings attached to a project user or an element. The owner id comes from the ProjectUser
 * when an entity exists, otherwise from the parent.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
    public class DirectoryProductCheckInSettingsViewDataService : EntityViewDataServiceBase<DirectoryProductCheckInSettingsViewData, DirectoryProductCheckInSettings>
    {
        /// <summary>
        /// Turns on the base class's ignore-version-conflicts switch for this service.
        /// </summary>
        protected override bool IgnoreVersionConflicts => true;

        protected override void CopyFromEntity(
            RiaSession session,
            DirectoryProductCheckInSettingsViewData resultViewData,
            object parentEntity,
            DirectoryProductCheckInSettings sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.ImportNewProducts = sourceEntity.ImportNewProducts;
                resultViewData.IncludeEmptyDirectories = sourceEntity.IncludeEmptyDirectories;

                if (sourceEntity.ProjectUser != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProjectUser);
                }
            }
            else if (parentEntity != null)
            {
                // With no entity yet, the owner id is taken from the parent, so the view data
                // already points at where CreateEntity will attach the new settings.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(
            RiaSession session,
            DirectoryProductCheckInSettings targetEntity,
            DirectoryProductCheckInSettingsViewData sourceViewData)
        {
            targetEntity.ImportNewProducts = sourceViewData.ImportNewProducts;
            targetEntity.IncludeEmptyDirectories = sourceViewData.IncludeEmptyDirectories;
            // Only the two flags are written back, and OwnerEntityId is not. The save follows the
            // assignments so that it stores them.
            session.SaveOrUpdate(targetEntity);
        }

        protected override DirectoryProductCheckInSettings CreateEntity(RiaSession session, object parentEntity)
        {
            DirectoryProductCheckInSettings result = null;

            // Branches are tried in order and the first match wins. A wrapper is unwrapped with
            // GetInstance and tried again, and a parent matching none of the branches yields null.
            // parentEntity must not be null, since the last test calls GetType on it.
            if (parentEntity is ProjectUser pu)
            {
                result = new DirectoryProductCheckInSettings(session);
                result.ProjectUser = pu;
            }
            else if (parentEntity is IElement element)
            {
                result = new DirectoryProductCheckInSettings(session);
                result.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
    }
}
