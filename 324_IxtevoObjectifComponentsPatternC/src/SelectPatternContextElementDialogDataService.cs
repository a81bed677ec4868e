/*
 * Maps a Pattern to the view data of the dialog in which a context element is chosen before the
 * pattern is applied, and maps it back. CopyFromEntity fills in the name, the context menu flag
 * and the owner id; for a pattern not yet created, the owner id comes from the parent entity. It
 * also assigns the available context element list through ViewDataServiceFactory. CopyToEntity
 * writes only the name and saves the pattern. CreateEntity places a new pattern in a package or
 * under an element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices
{
    public class SelectPatternContextElementDialogDataService : EntityViewDataServiceBase<SelectPatternContextElementDialogData, Pattern>
    {
        protected override void CopyFromEntity(RiaSession session, SelectPatternContextElementDialogData resultViewData, object parentEntity, Pattern sourceEntity, Type entityType,
            int depth, IEnumerable<Filter> filter)
        {
            var nextDepth = Math.Max(0, depth - 1);

            IEnumerable<IElement> availablePatternContextElements = new List<IElement>();
            
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var eId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, eId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.ApplyCommandIsTopLevelCommandInContextMenu = sourceEntity.ApplyCommandIsTopLevelCommandInContextMenu;
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
            
            // The list is assigned whether or not a pattern was given, so the property is set for
            // a null pattern too, using the caller's depth and filter.
            resultViewData.AvailablePatternContextElements = 
                    ViewDataServiceFactory.QueryViewDataCollection<AvailablePatternContextElementData>(
                            session, availablePatternContextElements, depth, filter);
        }

        protected override void CopyToEntity(RiaSession session, Pattern targetEntity, SelectPatternContextElementDialogData sourceViewData)
        {
            // Only the name is written back; the context menu flag shown in the dialog is not
            // persisted by this method.
            targetEntity.Name = sourceViewData.Name;

            session.SaveOrUpdate(targetEntity);
        }

        protected override Pattern CreateEntity(RiaSession session, object parentEntity)
        {
            Pattern createdEntity = null;

            // A package parent is set through ParentAsPackage, while an element parent takes the
            // pattern into its owned elements. The package test comes first, so a parent that is
            // both is treated as a package.
            if (parentEntity is IPackage)
            {
                IPackage owner = (IPackage)parentEntity;
                    
                createdEntity = new Pattern();
                createdEntity.ParentAsPackage = owner;
            }
            else if (parentEntity is IElement)
            {
                IElement owner = (IElement)parentEntity;
                
                createdEntity = new Pattern();
                owner.AddItemToOwnedElements(createdEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrappers are unwrapped and the call is retried with the inner instance. Any
                // other parent yields null, and a null parent throws at GetType().
                createdEntity =
                    CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return createdEntity;
        }
    }
}
