/*
 * Fills the selection-list view data for a block operation with its name, stereotype id and name,
 * and owner id, without nested views or grandchild counts. With no operation, it only records the
 * parent as the owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class SelectBlockOperationViewDataService : Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.SelectBlockOperationViewData, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation>
    {
        #region CopyFromEntity

        /// <summary>
        /// This method copies values from the entity object to the viewdata.
        /// </summary>
        /// <param name="entity">The entity object.</param>
        /// <param name="resultViewData">The viewdata.</param>
        /// <param name="depth">The depth of the traversion.</param>
        /// <param name="session">The RiaSession</param>
        protected override void CopyFromEntity(RiaSession session, SelectBlockOperationViewData resultViewData, object parentEntity, BlockOperation sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            //RiaReadOperation            
            if (sourceEntity != null)
            {
                // Name is read from the instance under the wrapper, not from the wrapper itself.
                resultViewData.Name = sourceEntity.Instance.Name;

                // Stereotype fields keep their defaults when the instance has no stereotype.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // A block owner takes precedence over a pattern owner; with neither, OwnerEntityId
                // keeps its default.
                if (sourceEntity.Block != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else
            {
                // A null operation stands for a new entry; if the parent is null as well, nothing
                // is filled in.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
        #endregion

    }
}
