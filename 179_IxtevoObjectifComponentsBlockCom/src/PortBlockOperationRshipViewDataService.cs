/*
 * Maps the relationship between a port and a block operation to and from
 * PortBlockOperationRshipViewData, and creates such relationships under a port or element. Reading
 * gives the linked operation's id, its block's id, its name and its stereotype, and takes the
 * owner from the parent port. Writing fills in missing defaults, then clears, swaps or renames the
 * linked operation depending on how the view data's operation id compares with the current one.
 */
#region

using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

#endregion

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices {
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
	using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
	using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
	public class PortBlockOperationRshipViewDataService : EntityAndRevisionViewDataServiceBase<PortBlockOperationRshipViewData, PortBlockOperationRship, PortBlockOperationRshipRevision>
	{
		/// <summary>
		/// The stereotype fields come from the linked block operation's instance, not from the
		/// relationship itself. Without an operation, none of the operation fields are set. A null
		/// sourceEntity only records parentEntity as owner.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, PortBlockOperationRshipViewData resultViewData, object parentEntity, PortBlockOperationRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if(sourceEntity != null)
			{
				if(sourceEntity.BlockOperation != null)
				{
					resultViewData.BlockOperationId = EntityService.GetEntityId(session, sourceEntity.BlockOperation);
					if(sourceEntity.BlockOperation.Block != null)
						resultViewData.BlockId = EntityService.GetEntityId(session, sourceEntity.BlockOperation.Block);
					resultViewData.BlockOperationName = sourceEntity.BlockOperation.Instance.Name;
					if(sourceEntity.BlockOperation.Instance.StereoType != null)
					{
						resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.BlockOperation.Instance.StereoType);
						resultViewData.StereoTypeName = sourceEntity.BlockOperation.Instance.StereoType.Name;
					}
				}
				if(sourceEntity.ParentPort != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPort);
				}
			}
			else
			{
				if(parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}
		protected override void CopyToEntity(RiaSession session, PortBlockOperationRship targetEntity, PortBlockOperationRshipViewData sourceViewData)
		{
			// Defaults apply only to null fields, so an existing name, port or stereotype is kept
			// on later saves. Port falls back to the ParentPort that CreateEntity sets for port
			// parents.
			if(targetEntity.Name == null)
				targetEntity.Name = string.Empty;
			if(targetEntity.Port == null)
				targetEntity.Port = targetEntity.ParentPort;
			if(targetEntity.StereoType == null)
				targetEntity.StereoType = session.GetGlobalStereoTypeByType(targetEntity.GetType());
			// This is the current operation's id, or null when none is linked, for comparison with
			// the view data's id.
			var entityId = targetEntity.BlockOperation == null ? null : EntityService.GetEntityId(session, targetEntity.BlockOperation);
			// A null id unlinks the operation. An id for another operation, compared ignoring
			// version, relinks without applying the name. For the same operation, the name is
			// saved onto it when == also holds for the ids. Otherwise an EntityVersionConflict is
			// thrown and the relationship is not saved.
			if(sourceViewData.BlockOperationId == null)
				targetEntity.BlockOperation = null;
			else if(!sourceViewData.BlockOperationId.EqualsIgnoreVersion(entityId))
				targetEntity.BlockOperation = EntityService.QueryEntity<BlockOperation>(session, sourceViewData.BlockOperationId);
			else if(entityId == sourceViewData.BlockOperationId)
			{
				targetEntity.BlockOperation.Instance.Name = sourceViewData.BlockOperationName;
				session.SaveOrUpdate(targetEntity.BlockOperation);
			}
			else
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			session.SaveOrUpdate(targetEntity);
		}
		/// <summary>
		/// A Port parent sets ParentPort and any other IElement becomes the instance parent. A
		/// wrapper is unwrapped and tried again. Any other type returns null, and a null
		/// parentEntity fails at GetType.
		/// </summary>
		protected override PortBlockOperationRship CreateEntity(RiaSession session, object parentEntity)
		{
			PortBlockOperationRship entity = null;
			if(parentEntity is Port)
			{
				var port = (Port)parentEntity;
				entity = new PortBlockOperationRship(session);
				entity.ParentPort = port;
			}
			else if(parentEntity is IElement)
			{
				var element = (IElement)parentEntity;
				entity = new PortBlockOperationRship(session);
				entity.Instance.Parent = element;
			}
			else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}
		/// <summary>
		/// Copies only when both the revision and its operation exist, and unlike CopyFromEntity it
		/// never sets an owner id.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, PortBlockOperationRshipViewData resultViewData, object parentEntity, PortBlockOperationRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if(sourceEntity != null && sourceEntity.BlockOperation != null)
			{
				resultViewData.BlockOperationId = EntityService.GetEntityId(session, sourceEntity.BlockOperation);
				if(sourceEntity.BlockOperation.Block != null)
					resultViewData.BlockId = EntityService.GetEntityId(session, sourceEntity.BlockOperation.Block);
				resultViewData.BlockOperationName = sourceEntity.BlockOperation.Instance.Name;
				if(sourceEntity.BlockOperation.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.BlockOperation.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.BlockOperation.Instance.StereoType.Name;
				}
			}
		}
	}
}
