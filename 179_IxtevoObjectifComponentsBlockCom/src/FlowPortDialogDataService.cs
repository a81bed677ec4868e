/*
 * Maps a FlowPort entity to and from FlowPortDialogData for its editing dialog, and creates new
 * FlowPort entities under a parent. CopyFromEntity fills the view data from an existing port, or,
 * when sourceEntity is null, prepares it for a new port under the given parent. CopyToEntity
 * writes the edited values back, resolves the port's type by id and saves. CreateEntity builds the
 * new entity linked to its parent. Dialog settings are read for the session's database user and
 * written back on save, and the nested ElementViewData goes through ViewDataServiceFactory.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	public class FlowPortDialogDataService : EntityViewDataServiceBase<FlowPortDialogData, FlowPort>
	{
		protected override void CopyFromEntity(RiaSession session, FlowPortDialogData resultViewData, object parentEntity, FlowPort sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Depth for nested queries is one level less, clamped at zero: depth 3 gives 2, and
			// depth 0 stays 0.
			int depth_m1 = Math.Max(0, depth - 1);
			object ownerEntity = null;
			// Diagram parents are replaced by the model element they show: a BlockNode or
			// InternalBlockDiagram becomes its Block, and a PartNode becomes its BlockAggregation.
			// The new-port branch below then uses that element for the owner id and the initial
			// Element data.
			if (parentEntity is BlockNode)
			{
				parentEntity = ((BlockNode)parentEntity).Block;
			}
			else if (parentEntity is InternalBlockDiagram)
			{
				parentEntity = ((InternalBlockDiagram)parentEntity).Block;
			}
			else if (parentEntity is PartNode)
			{
				parentEntity = ((PartNode)parentEntity).BlockAggregation;
			}
			DatabaseUser databaseUser = session.GetDatabaseUser();
			// Settings are looked up by the database user and the concrete view data type.
			resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType());
			if (sourceEntity != null)
			{
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GrandChildCounts grandChildCounts = GetGrandChildCounts(session, entityId);
				}
				resultViewData.In = sourceEntity.In;
				resultViewData.Out = sourceEntity.Out;
				resultViewData.IsConjugated = sourceEntity.IsConjugated;
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Description = sourceEntity.Description;
				resultViewData.IsAtomic = sourceEntity. IsAtomic;
				// TypeId and TypeName stay unset when the port has no type, and CopyToEntity reads
				// a null TypeId as clearing the type.
				if (sourceEntity.Type != null)
				{
					resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
					resultViewData.TypeName = sourceEntity.Type.Name;
				}
				// Element is queried at the full depth, not at depth_m1.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
				if (sourceEntity.Block != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
				}
			}
			else
			{
				// With no entity, the dialog is for a new port: the owner is the parent, possibly
				// mapped above, and Element is initialised rather than queried.
				if(parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
			}
			if (ownerEntity != null)
			{
				resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, ownerEntity, depth_m1, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, FlowPort targetEntity, FlowPortDialogData sourceViewData)
		{
			// A null name becomes an empty string before it is copied to Instance.Name.
			if (sourceViewData.Name == null)
			{
				sourceViewData.Name = "";
			}
			// The stereotype is reset to the global FlowPort stereotype on every save.
			targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByType(typeof(FlowPort));
			
			SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());
			
			targetEntity.In = sourceViewData.In;
			targetEntity.Out = sourceViewData.Out;
			targetEntity.IsConjugated = sourceViewData.IsConjugated;
			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Description = sourceViewData.Description;
			targetEntity.IsAtomic = sourceViewData.IsAtomic;

			// The type is resolved by entity id. A null TypeId clears it, and an id that differs
			// even ignoring version rebinds Type to the queried element. An id that is == the
			// current one renames the existing type and saves it. An id equal only ignoring
			// version throws MultiUserException of kind ElementLockByAnotherUser.
			EntityId typeId = targetEntity.Type == null ? null : EntityService.GetEntityId(session, targetEntity.Type);
			if (sourceViewData.TypeId == null)
			{
				targetEntity.Type = null;
			}
			else if (!sourceViewData.TypeId.EqualsIgnoreVersion(typeId))
			{
				targetEntity.Type = EntityService.QueryEntity<IElement>(session, sourceViewData.TypeId);
			}
			else if (typeId == sourceViewData.TypeId)
			{
				targetEntity.Type.Name = sourceViewData.TypeName;
				session.SaveOrUpdate(targetEntity.Type);
			}
			else
			{
				throw new MultiUserException(MultiUserExceptionKind.ElementLockByAnotherUser);
			}
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
			}
			// The port is saved after its type and Element changes.
			session.SaveOrUpdate(targetEntity);
		}

		protected override FlowPort CreateEntity(RiaSession session, object parentEntity)
		{
			FlowPort entity = null;
			// Block is tested before IElement, so a Block parent sets the Block link, while other
			// IElement parents only set Instance.Parent.
			if (parentEntity is Block)
			{
				Block parentEntity_m = (Block)parentEntity;
				entity = new FlowPort(session);
				entity.Block = parentEntity_m;
			}
			else if (parentEntity is IElement)
			{
				IElement parentEntity_m = (IElement)parentEntity;
				entity = new FlowPort(session);
				entity.Instance.Parent = parentEntity_m;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and the call recurses on its instance. A parent that
				// matches no branch yields null.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}
	}
}
