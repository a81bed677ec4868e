/*
 * Maps a diagram node for a block value type between its persisted entity and dialog data, and
 * creates such nodes under a given parent. Reading copies the node's position, size and z-order
 * and nests the value type's own dialog data one depth level lower. With no entity, it builds
 * empty nested data scoped to the package or pattern that owns the parent's element. Writing
 * copies the geometry back, fixes the name and stereotype, inserts, re-points or updates the
 * nested value type, and saves the node last. Creation attaches the node to a block diagram or an
 * element, unwrapping wrapper parents first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	/// <summary>
	/// Service class for class BlockValueTypeNode.
	/// </summary>
	public class BlockValueTypeNodeDialogDataService : EntityViewDataServiceBase<global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockValueTypeNodeDialogData, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode>
	{
		/// <inheritdoc/>
		protected override void CopyFromEntity(RiaSession session, global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockValueTypeNodeDialogData resultViewData, object parentEntity, BlockValueTypeNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Nested data is read one level shallower and never below zero: depth 2 gives 1, while
			// depth 1 and depth 0 both give 0.
			int nextDepth = Math.Max(0, depth - 1);
			
			object relationParentEntity = parentEntity;
			if (parentEntity != null)
			{
			    // Assumes the parent is a domain entity wrapper whose instance is an element, and
			    // only that element's owner is used to scope the nested data.
			    var owner = ((IElement)((AbstractDomainEntityWrapper)parentEntity).GetInstance()).Owner;
			    if (owner is IPackage package)
                {
                    relationParentEntity = package;
                }
                else if (owner is Pattern pattern )
                {
                    relationParentEntity = pattern; 
                }
                else
                {
                    // Any owner other than a package or a pattern ends the copy with an exception,
                    // even when a source entity is given, because this check runs before the
                    // source entity is looked at.
                    throw new Exception("ParentDiagramNode_Exception_InvalidParentType");
                }
            }
			 
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCount = null;
				// Grandchild counts are fetched only at depth 1, where the nested query runs at
				// depth 0, and are passed to it; at any other depth null is passed instead.
				if (depth == 1)
				{
					EntityId currentEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCount = GetGrandChildCounts(session, currentEntityId);
				}
            
					    			resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
					resultViewData.Width = sourceEntity.Instance.Width;
					resultViewData.X = sourceEntity.Instance.X;
					resultViewData.Y = sourceEntity.Instance.Y;
					resultViewData.Height = sourceEntity.Instance.Height;

					// A node without a value type leaves SemanticElement unset.
					if (sourceEntity.ValueType != null)
			{
				resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockValueTypeDialogData>(session, sourceEntity.ValueType, nextDepth, filter, grandChildCount);
				
			}
				
				// The owner id comes from the block diagram, and a node without one keeps the
				// default id.
				if (sourceEntity.BlockDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
					return;
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				
				
				// For a node not yet backed by an entity, the nested value type data is
				// initialised against the package or pattern found above rather than against the
				// diagram parent.
				resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockValueTypeDialogData>(session, relationParentEntity, nextDepth, filter);
	}
}
	
		
		/// <inheritdoc/>
		protected override void CopyToEntity(RiaSession session, BlockValueTypeNode targetEntity, global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockValueTypeNodeDialogData sourceViewData)
		{
		    
		    		
			// Name and stereotype come from fixed values, not from the dialog data.
			targetEntity.Instance.Name = "";
			targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("BlockValueTypeNode");				
			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;

		            
		    // Three cases apply. Null clears the link. Transient nested data is inserted first and
		    // the new entity is looked up by the returned id. Persisted data re-points the link
		    // only when its id differs from the current one, and its fields are then updated.
		    if (sourceViewData.SemanticElement == null)
			{
				targetEntity.ValueType = null;
			}
			else if (sourceViewData.SemanticElement.IsTransient)
			{
				EntityId id = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
				targetEntity.ValueType = EntityService.QueryEntity<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType>(session, id);
			}
			else
			{
				if (targetEntity.ValueType == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.ValueType))
				{
				targetEntity.ValueType = EntityService.QueryEntity<global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType>(session, sourceViewData.SemanticElement.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);	
			}
					// Saved after all references are resolved, so the node is stored with its
					// final value type reference.
					session.SaveOrUpdate(targetEntity);
		}

		/// <inheritdoc/>
		protected override global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode CreateEntity(RiaSession session, object parentEntity)
		{
			BlockValueTypeNode entity = null;
			// Parent types are tried in order. A wrapper that matches neither case is unwrapped to
			// its instance and retried, and any other parent yields null.
			if (parentEntity is global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram)
			{
			var diagram = (BlockDiagram)parentEntity;
			entity = new BlockValueTypeNode(session);
            entity.BlockDiagram = diagram;
			}
			else if (parentEntity is global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
			{
			var ownerElement = (IElement)parentEntity;
			entity = new BlockValueTypeNode(session);
            entity.Instance.Parent = ownerElement;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
			// If can not find correct create method then use the instances created by wrapper
			entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
           
		}
	}
}
