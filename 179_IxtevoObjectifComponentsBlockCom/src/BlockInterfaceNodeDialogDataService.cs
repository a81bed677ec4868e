/*
 * Converts block interface nodes, the diagram shapes of block interfaces, between entity wrappers
 * and the dialog data clients edit. CopyFromEntity first resolves the parent's owning package or
 * pattern. It then fills geometry, the nested interface dialog data and the owning diagram's id,
 * or initialises the nested data against that package or pattern when no node is given.
 * CopyToEntity writes geometry back, forces the global BlockInterfaceNode stereotype, inserts or
 * updates the nested interface and saves. CreateEntity attaches a new node to a block diagram, an
 * internal block diagram or an element.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;
using BlockComponent_EntityWrappers = Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using BlockComponent_ViewDatas = Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using EntityComponent_Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	/// <summary>
	/// Binds the dialog data type to the block interface node wrapper; unlike the link service
	/// there is no revision support here.
	/// </summary>
	public class BlockInterfaceNodeDialogDataService : EntityViewDataServiceBase<BlockComponent_ViewDatas.BlockInterfaceNodeDialogData, BlockComponent_EntityWrappers.BlockInterfaceNode>
	{

		#region fill in view data from entity

		/// <summary>
		/// <para>Copies values from entity to view data.</para>
		/// </summary>
		/// <param name="session">Instantiated Server Session.</param>
		/// <param name="resultViewData">Destination ViewData.</param>
		/// <param name="parentEntity">Parent Entity (for attribute copying from parent to view data).</param>
		/// <param name="sourceEntity">Source Entity.</param>
		/// <param name="depth">Desired Grandchildren Depth.</param>
		/// <param name="filter">Desired Filtered Attributes.</param>
		protected override void CopyFromEntity(RiaSession session, BlockComponent_ViewDatas.BlockInterfaceNodeDialogData resultViewData, object parentEntity, BlockComponent_EntityWrappers.BlockInterfaceNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Example: depth 1 reads the nested interface at depth 0, and depth 0 stays 0.
			int childDepth = Math.Max(0, depth - 1); // decrease depth, but not below 0
			object parent = parentEntity;
			// This runs whether or not a node is given. parentEntity must be an
			// AbstractDomainEntityWrapper whose instance is an IElement, and that element's Owner
			// must be a package or a pattern. Otherwise the exception is thrown, even when reading
			// an existing node.
			if (parentEntity != null)
			{
				EntityComponent_Entities.IElement newParent = ((EntityComponent_Entities.IElement)((AbstractDomainEntityWrapper)parentEntity).GetInstance()).Owner;
					// A package wins over a pattern. The result is used only to initialise the
					// nested interface for a new node.
					EntityComponent_Entities.IPackage package = newParent as EntityComponent_Entities.IPackage;
					if (package != null)
						parent = package;
					else
					{
						EntityComponent_Entities.Pattern pattern = newParent as EntityComponent_Entities.Pattern;
						if (pattern != null)
							parent = pattern;
						else throw new Exception("ParentDiagramNode_Exception_InvalidParentType");
					}
			}

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are fetched only at depth 1 and passed to the nested interface
				// query.
				if (depth == 1)
				{
					RiaViewData.EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, entityId);
				}

				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				if (sourceEntity.BlockInterface != null)
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<BlockComponent_ViewDatas.BlockInterfaceDialogData>(session, sourceEntity.BlockInterface, childDepth, filter, grandChildCounts);
				// A block diagram owner is preferred; the internal block diagram is used only when
				// no block diagram is set.
				if (sourceEntity.BlockDiagram != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
				else if (sourceEntity.InternalBlockDiagram != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);
			}
			else
			{
				// New node: the owner id is taken from parentEntity itself, while the nested
				// interface is initialised against its resolved package or pattern.
				if (parentEntity != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<BlockComponent_ViewDatas.BlockInterfaceDialogData>(session, parent, childDepth, filter);
			}
		}

		#endregion fill in view data from entity

		#region fill in entity from view data

		/// <summary>
		/// <para>Copies values from view data to entity.</para>       
		/// </summary>
		/// <param name="session">Instantiated Server Session.</param>
		/// <param name="targetEntity">Target Entity.</param>
		/// <param name="sourceViewData">Source ViewData.</param>
		protected override void CopyToEntity(RiaSession session, BlockComponent_EntityWrappers.BlockInterfaceNode targetEntity, BlockComponent_ViewDatas.BlockInterfaceNodeDialogData sourceViewData)
		{
			// The name is cleared and the stereotype reset to the global BlockInterfaceNode one on
			// every save, regardless of the dialog data.
			targetEntity.Instance.Name = "";
			targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("BlockInterfaceNode");
			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;
			// Three cases: null detaches the interface; transient data is inserted, then loaded by
			// its new id; persisted data is re-bound only when its id changes, then updated.
			if (sourceViewData.SemanticElement == null)
				targetEntity.BlockInterface = null;
			else if (sourceViewData.SemanticElement.IsTransient)
			{
				var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
				targetEntity.BlockInterface = EntityService.QueryEntity<BlockComponent_EntityWrappers.BlockInterface>(session, entityId);
			}
			else
			{
				if (targetEntity.BlockInterface == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.BlockInterface))
					targetEntity.BlockInterface = EntityService.QueryEntity<BlockComponent_EntityWrappers.BlockInterface>(session, sourceViewData.SemanticElement.EntityId);
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
			}
			session.SaveOrUpdate(targetEntity);
		} 

		#endregion fill in entity from view data

		#region create new entity

		/// <summary>
		/// A block diagram or internal block diagram parent sets the matching owner property, and
		/// an element sets the instance's Parent. A domain wrapper is unwrapped and the call
		/// repeats on its instance; any other parent returns null.
		/// </summary>
		protected override BlockComponent_EntityWrappers.BlockInterfaceNode CreateEntity(RiaSession session, object parentEntity)
		{
			BlockComponent_EntityWrappers.BlockInterfaceNode entity = null;

			if (parentEntity is BlockComponent_EntityWrappers.BlockDiagram)
			{
				var diagram = (BlockComponent_EntityWrappers.BlockDiagram)parentEntity;
				entity = new BlockComponent_EntityWrappers.BlockInterfaceNode(session);
				entity.BlockDiagram = diagram;
			}
			else if (parentEntity is BlockComponent_EntityWrappers.InternalBlockDiagram)
			{
				var idiagram = (BlockComponent_EntityWrappers.InternalBlockDiagram)parentEntity;
				entity = new BlockComponent_EntityWrappers.BlockInterfaceNode(session);
				entity.InternalBlockDiagram = idiagram;
			}
			else if (parentEntity is EntityComponent_Entities.IElement)
			{ // examples: Actor, UseCase, Block
				var element = (EntityComponent_Entities.IElement)parentEntity;
				entity = new BlockComponent_EntityWrappers.BlockInterfaceNode(session);
				entity.Instance.Parent = element; // ONLY ALLOWED WHEN CREATING A NEW ENTITY!	
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
				// examples: ActorWrapper, UserCaseWrapper, BlockWrapper
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			return entity;
		}

		#endregion create new entity

	}
}
