/*
 * Maps a Pattern to AvailablePatternViewData and back, and creates patterns under a package or an
 * element. CopyFromEntity reads the name, the context-menu flag, the stereotype id and name, and
 * the owner id. Without a source it only records the parent as owner. CopyToEntity writes back
 * just the name and the context-menu flag before saving. CreateEntity unwraps IDomainEntityWrapper
 * parents by recursion.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    public class AvailablePatternViewDataService : EntityViewDataServiceBase<AvailablePatternViewData, Pattern>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            AvailablePatternViewData resultViewData,
            object parentEntity,
            Pattern sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity == null)
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
            else
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.ApplyCommandIsTopLevelCommandInContextMenu = sourceEntity.ApplyCommandIsTopLevelCommandInContextMenu;

                // The stereotype id and name are set together or left unset together.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName  = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, Pattern targetEntity, AvailablePatternViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            targetEntity.ApplyCommandIsTopLevelCommandInContextMenu = sourceViewData.ApplyCommandIsTopLevelCommandInContextMenu;
            session.SaveOrUpdate(targetEntity);
        }

        protected override Pattern CreateEntity(RiaSession session, object parentEntity)
        {
            Pattern newEntity = null;
            // IPackage is tested before IElement, so a parent matching both is attached as the
            // package parent rather than added to owned elements.
            if (parentEntity is IPackage package)
            {
                    newEntity = new Pattern();
                newEntity.ParentAsPackage = package;
            }
            else if (parentEntity is IElement element)
            {
                    newEntity = new Pattern();
                // An element parent takes the new pattern into its owned elements, instead of
                // through a direct parent property.
                element.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }
    }
}
