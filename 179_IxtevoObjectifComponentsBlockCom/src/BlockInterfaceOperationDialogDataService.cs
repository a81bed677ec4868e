/*
 * Maps a BlockInterfaceOperation to and from the dialog data used to edit it, and creates new
 * operations under a parent. Reading copies the description, the declaration and the Instance's
 * name, queries the nested Element view, and sets OwnerEntityId from the owning block interface.
 * With no source entity, only the owner id and an initialised Element view are filled, both from
 * the parent. Writing copies the three fields back, updates the Instance from any nested Element
 * view, and then saves the operation.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices {
    public class BlockInterfaceOperationDialogDataService : EntityViewDataServiceBase<BlockInterfaceOperationDialogData, BlockInterfaceOperation> {
        ///<summary>
		///Sets attribute values in ViewData from entity + init other ViewData instances
		///</summary>
		protected override void CopyFromEntity(RiaSession session, BlockInterfaceOperationDialogData resultViewData, object parentEntity, BlockInterfaceOperation sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter) {
			
			var childDepth = Math.Max(0, depth - 1);
			// content start OnCopyFromBlockInterfaceOperationToBlockInterfaceOperationDialogData.750F2B3E-35DD-4108-A9A9-B1D54299F75D
			if (sourceEntity != null) {
				// Only the top-level request (depth 1) looks up grand-child counts for this
				// operation's id.
				if (depth == 1) {
					var mainEntityId = EntityService.GetEntityId(session, sourceEntity);
					var grandChildCounts = base.GetGrandChildCounts(session, mainEntityId);
				}
                // Description and Declaration are read from the operation itself, while Name is
                // read from its wrapped Instance.
                resultViewData.Description = sourceEntity.Description;
            resultViewData.Name = sourceEntity.Instance.Name;
            resultViewData.Declaration = sourceEntity.Declaration;
            // The nested element view uses the same depth and filter as this call.
            resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				// The owning block interface supplies OwnerEntityId; without one the field is left
				// unset.
				if(sourceEntity.BlockInterface != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockInterface);
					return;
				}
			}
			else {
				// Without a source entity, the owner id and the Element view both come from
				// parentEntity, so a dialog for a new operation is prefilled from where it will be
				// created.
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
			}
			// content end
		}
		
		///<summary>
		///Sets attribute values of entity from ViewData + sets relation to other entities
		///</summary>
		protected override void CopyToEntity(RiaSession session, BlockInterfaceOperation targetEntity, BlockInterfaceOperationDialogData sourceViewData) {
		
			// content start OnCopyFromBlockInterfaceOperationDialogDataToBlockInterfaceOperation.15DC0F08-9ABA-47E2-8881-FB11F05D6459
			targetEntity.Description = sourceViewData.Description;
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Declaration = sourceViewData.Declaration;
            // Element data is updated only when the dialog sent an Element view; a null one leaves
            // the Instance's element data unchanged.
            if (sourceViewData.Element != null) {
            ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }
			
			// Persisting runs only after all fields and the nested update are applied.
			session.SaveOrUpdate(targetEntity);
			// content end
		}
		
		protected override BlockInterfaceOperation CreateEntity(RiaSession session, object parentEntity) {
		
			BlockInterfaceOperation newEntity = null;
			// content start OnCreateBlockInterfaceOperationDialogDataService.DABA07B9-8670-47D8-A6CC-4A38E21BA525
			if(parentEntity is BlockInterface) {
				// Dispatch order matters: a BlockInterface parent is checked before the wider
				// IElement case. A parent that matches nothing leaves newEntity null.
				var parent = (BlockInterface)parentEntity;
				newEntity = new BlockInterfaceOperation(session);
				newEntity.BlockInterface = parent;
			}
			else if(parentEntity is IElement) {
				var parent = (IElement)parentEntity;
				newEntity = new BlockInterfaceOperation(session);
				newEntity.Instance.Parent = parent;
			}
            else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                // Wrappers are unwrapped, and the same checks rerun on the wrapped instance.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
			// content end
			return newEntity;
		}
    }
}
