/*
 * Builds the dialog data for picking a block's flow properties. It reads the block's
 * FlowProperties through GetItems with the filter and turns them into SelectFlowPropertyViewData
 * items through the view data service factory. The owner id is set from the block's package or
 * pattern, or from the parent when there is no block. Writing back reads nothing from the dialog
 * data and only saves the block. Creation places a new block under a package, pattern or element
 * parent, unwrapping domain entity wrappers by recursion.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	// Generated.

	/// <summary>
	/// View data service for select flow properties dialog data
	/// </summary>
	public class SelectFlowPropertiesDialogDataService : EntityViewDataServiceBase<SelectFlowPropertiesDialogData, Block>
	{
		#region EntityViewDataServiceBase overrides ...
		/// <summary>
		/// Copy from entity to view data
		/// </summary>
		/// <param name="session"></param>
		/// <param name="resultViewData"></param>
		/// <param name="parentEntity"></param>
		/// <param name="sourceEntity"></param>
		/// <param name="entityType"></param>
		/// <param name="depth"></param>
		/// <param name="filter"></param>
		protected override void CopyFromEntity(RiaSession session, SelectFlowPropertiesDialogData resultViewData,
			object parentEntity, Block sourceEntity, Type entityType,
			int depth, IEnumerable<Filter> filter)
		{
			// Clamped at zero: depth 3 gives 2, depth 0 gives 0.
			int nextDepth = Math.Max(0, depth - 1);

			// Empty by default; replaced by the filtered FlowProperties collection only when a
			// block is given.
			IEnumerable<FlowProperty> flowPropertyEntities = new List<FlowProperty>();
			if (sourceEntity != null)
				flowPropertyEntities = GetItems<FlowProperty>(session, sourceEntity.FlowProperties, "FlowProperties", filter);
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are fetched, by the block's entity id, only at depth 1; at
				// other depths null is passed to the factory.
				if (depth == 1)
				{
					EntityId id = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, id);
				}
				// Each filtered flow property becomes a SelectFlowPropertyViewData, built with the
				// same depth and filter as this call.
				resultViewData.FlowProperties = ViewDataServiceFactory.QueryViewDataCollection<SelectFlowPropertyViewData>(session, flowPropertyEntities, depth, filter, grandChildCounts);
			}


			if (sourceEntity != null)
			{
				// Package is checked before ParentAsPattern; when both are null, OwnerEntityId
				// stays unset.
				if (sourceEntity.Package != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				else if (sourceEntity.ParentAsPattern != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
			}
			else if (parentEntity != null)
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
		}
		/// <summary>
		/// Copy data from view data to target entity.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="targetEntity"></param>
		/// <param name="sourceViewData"></param>
		protected override void CopyToEntity(RiaSession session, Block targetEntity,
			 SelectFlowPropertiesDialogData sourceViewData)
		{
			// The dialog data is not copied onto the block; the block is only saved.
			session.SaveOrUpdate(targetEntity);
		}
		/// <summary>
		/// Create new entity
		/// </summary>
		/// <param name="session"></param>
		/// <param name="parentEntity"></param>
		/// <returns></returns>
		protected override Block CreateEntity(RiaSession session, object parentEntity)
		{
			// Stays null, and is returned as null, when parentEntity matches none of the branches.
			Block newBlock = null;
			// The order of the tests matters: a parent that is both an IPackage and an IElement is
			// attached as a package, and a Pattern is checked before IElement.
			if (parentEntity is IPackage)
			{
				IPackage package = (IPackage)parentEntity;
				newBlock = new Block(session);
				newBlock.Package = package;
			}
			else if (parentEntity is Pattern)
			{
				Pattern pattern = (Pattern)parentEntity;
				newBlock = new Block(session);
				newBlock.ParentAsPattern = pattern;
			}
			else if (parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;
				newBlock = new Block(session);
				newBlock.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
				newBlock = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());

			// A wrapper parent is handled by recursing on its wrapped instance. A null
			// parentEntity reaches GetType and throws NullReferenceException.
			return newBlock;
		}
		#endregion
	}

}
