/*
 * Maps a BlockInterfaceOperation, or a revision of it, to and from the node view data shown under
 * a block interface, and creates new operations under a parent. Reading copies the name and
 * stereotype from the wrapped Instance, builds the nested ElementView through
 * ViewDataServiceFactory, and records the owning block interface's id as OwnerEntityId. When no
 * source entity is given, only the owner id and a freshly initialised ElementView are filled, both
 * from the parent. Writing copies the name back, pushes any nested ElementView into the Instance
 * and then saves the operation, so the nested update always runs before SaveOrUpdate.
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
    public class BlockInterfaceNodeBlockInterfaceOperationViewDataService : EntityAndRevisionViewDataServiceBase<BlockInterfaceNodeBlockInterfaceOperationViewData, BlockInterfaceOperation, BlockInterfaceOperationRevision> {
        ///<summary>
		///Sets attribute values in ViewData from entity + init other ViewData instances
		///</summary>
		protected override void CopyFromEntity(RiaSession session, BlockInterfaceNodeBlockInterfaceOperationViewData resultViewData, object parentEntity, BlockInterfaceOperation sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter) {
			
			// Depth for nested views is one less than the current depth, clamped at zero, so depth
			// 3 gives 2 and depth 0 gives 0.
			var childDepth = Math.Max(0, depth - 1);
			// content start OnCopyFromBlockInterfaceOperationToBlockInterfaceNodeBlockInterfaceOperationViewData.DB266668-6599-43DD-8018-77189D6BFB93
			if (sourceEntity != null && sourceEntity.Instance.StereoType != null) {
			    resultViewData.StereoTypeHierarchy = IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.Instance.StereoType, session);
			}
			if (sourceEntity != null) {
				// Grand-child counts are looked up only for the top-level request (depth 1), keyed
				// by this operation's entity id.
				if (depth == 1) {
					var mainEntityId = EntityService.GetEntityId(session, sourceEntity);
					var grandChildCounts = base.GetGrandChildCounts(session, mainEntityId);
				}
                resultViewData.Name = sourceEntity.Instance.Name;
            // Stereotype id and name are copied together and only when a stereotype is set; an
            // operation without one leaves both fields unassigned.
            if (sourceEntity.Instance.StereoType != null) {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
            }
            // The nested element view is queried from the wrapped Instance at the same depth and
            // filter as this call, not at childDepth.
            resultViewData.ElementView = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				// The owner is the block interface the operation belongs to; an operation with no
				// block interface gets no OwnerEntityId here.
				if(sourceEntity.BlockInterface != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockInterface);
					return;
				}
			}
			else {
				// With no entity yet, the owner id comes from the parent, and the ElementView is
				// initialised from that parent instead of being queried.
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			resultViewData.ElementView = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
			}
			// content end
		}
		
		///<summary>
		///Sets attribute values in ViewData from entity + init other ViewData instances
		///</summary>
		protected override void CopyFromEntityRevision(RiaSession session, BlockInterfaceNodeBlockInterfaceOperationViewData resultViewData, object parentEntity, BlockInterfaceOperationRevision sourceEntity, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter) {
			
			// The revision path mirrors CopyFromEntity with several differences. It sets no
			// stereotype hierarchy and no owner id, and passes no entity type to the element
			// query. It leaves the view data untouched when the revision is null.
			var childDepth = Math.Max(0, depth - 1);
			// content start OnCopyFromBlockInterfaceOperationRevisionToBlockInterfaceNodeBlockInterfaceOperationViewData.9031D444-693F-45BA-B7FC-2B9A04DC36A9
			if (sourceEntity != null) {
				if (depth == 1) {
					var mainEntityId = EntityService.GetEntityId(session, sourceEntity);
					var grandChildCounts = base.GetGrandChildCounts(session, mainEntityId);
				}
                resultViewData.Name = sourceEntity.Instance.Name;
            if (sourceEntity.Instance.StereoType != null) {
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
            }
            resultViewData.ElementView = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, depth, filter);
			}
			// content end
		}
		
		///<summary>
		///Sets attribute values of entity from ViewData + sets relation to other entities
		///</summary>
		protected override void CopyToEntity(RiaSession session, BlockInterfaceOperation targetEntity, BlockInterfaceNodeBlockInterfaceOperationViewData sourceViewData) {
		
			// content start OnCopyFromBlockInterfaceNodeBlockInterfaceOperationViewDataToBlockInterfaceOperation.40FEA7F6-2CEA-4529-A2BA-6AEB534BA8F0
			targetEntity.Instance.Name = sourceViewData.Name;
            // A null ElementView leaves the Instance's element data as it was, so only the name is
            // written in that case.
            if (sourceViewData.ElementView != null) {
            ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.ElementView);
            }
			
			// Saving comes last so the name and the element update are both in place when the
			// operation is persisted.
			session.SaveOrUpdate(targetEntity);
			// content end
		}
		
		protected override BlockInterfaceOperation CreateEntity(RiaSession session, object parentEntity) {
		
			// Stays null when the parent matches none of the cases below, and the caller then
			// receives null.
			BlockInterfaceOperation newEntity = null;
			// content start OnCreateBlockInterfaceNodeBlockInterfaceOperationViewDataService.EA48D7AC-E045-42A3-A3A1-C8E1CFC728A5
			if(parentEntity is BlockInterface) {
				// Checks run in order and the first match wins. A BlockInterface parent becomes
				// the owner, and any other IElement parent becomes the Instance's parent.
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
                // A wrapper is unwrapped through GetInstance, and the same dispatch runs again on
                // the inner object.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
			// content end
			return newEntity;
		}
    }
}
