using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	/// <summary>
	/// Maps StandardPortNode entities and revisions to StandardPortNodeViewData and back, keeping
	/// layout values, the standard port and the owner link in step.
	/// </summary>
	public class StandardPortNodeViewDataService : EntityAndRevisionViewDataServiceBase<StandardPortNodeViewData, StandardPortNode, StandardPortNodeRevision>
	{
		/// <summary>
		/// Read-From-DB strategy (first section)
		/// Copies the data from a StandardPortNode to a StandardPortNodeViewData. 
		/// </summary>
		/// <param name="session">RiaSession to query dependent data and manage lazy collections</param>
		/// <param name="resultViewData">The StandardPortNodeViewData which will be filled with the data</param>
		/// <param name="parentEntity">The parent Entity (used for initializing ViewData)</param>
		/// <param name="sourceEntity">The StandardPortNode this ViewData is to be initialized with</param>
		/// <param name="entityType">The Type of the source entity</param>
		/// <param name="depth">During WCF serialization, the depth indicates how deep (nested) you want to retrieve your entities. If (<code>depth == 0</code>), we use the typical primitive-copying strategy to copy data over. If (<code>depth &gt; 0</code>), we iterate thorugh the <see cref="ViewData" />s and query the content of dependent <see cref="ViewData" />s.</param>
		/// <param name="filter">[Optional filter parameter] The filter which is applied to the result ViewData's dependent ViewData. Use "null" if you don't want any filter to be applied.</param>
		protected override void CopyFromEntity(RiaSession session, StandardPortNodeViewData resultViewData, object parentEntity, StandardPortNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Nested view data is requested one level shallower, clamped at zero so a depth of 0
			// never goes negative.
			int depth2 = Math.Max(0, depth - 1);
			// Kept under a separate name because the transient branch hands the same parent on to
			// the nested port view data.
			object parentParent = parentEntity;
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are loaded only at depth 1, where children are fetched but
				// their own children are not; at any other depth null is passed on.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = base.GetGrandChildCounts(session, entityId);
				}
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				// With no standard port the StandardPort property is left untouched rather than
				// set to null.
				if (sourceEntity.StandardPort != null)
				{
					resultViewData.StandardPort = ViewDataServiceFactory.QueryViewData<StandardPortNodeStandardPortViewData>(session, sourceEntity.StandardPort, depth2, filter, grandChildCounts);
				}
				// A block node takes precedence as owner; the early return means an internal block
				// diagram is looked at only when there is no block node.
				if (sourceEntity.BlockNode != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockNode);
					return;
				}
				// If the node has neither a block node nor an internal block diagram,
				// OwnerEntityId is left unset.
				if (sourceEntity.InternalBlockDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);
					return;
				}
			}
			else
			{
				// Without a source entity this fills a blank view data for a new node, so the
				// owner comes from the parent passed in, if any.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				// The nested port view data is initialised against the same parent even when that
				// parent is null.
				resultViewData.StandardPort = ViewDataServiceFactory.InitViewData<StandardPortNodeStandardPortViewData>(session, parentParent, depth2, filter);
			}
		}

		/// <summary>
		/// A list of other ViewDataServices may control the creation process by overwriting this method
		/// </summary>
		/// <summary>
		/// create a new StandardPortNode instance for the given (optional) parent
		/// </summary>
		protected override StandardPortNode CreateEntity(RiaSession session, object parentEntity)
		{
			// Parents are tried in order: BlockNode, then InternalBlockDiagram, then IElement,
			// then an entity wrapper; a parent matching none yields null.
			if (parentEntity is BlockNode)
			{
				BlockNode blockNode = (BlockNode)parentEntity;
				StandardPortNode standardPortNode = new StandardPortNode(session);
				standardPortNode.BlockNode = blockNode;
				return standardPortNode;
			}
			if (parentEntity is InternalBlockDiagram)
			{
				InternalBlockDiagram internalBlockDiagram = (InternalBlockDiagram)parentEntity;
				StandardPortNode standardPortNode2 = new StandardPortNode(session);
				standardPortNode2.InternalBlockDiagram = internalBlockDiagram;
				return standardPortNode2;
			}
			if (parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;
				StandardPortNode standardPortNode3 = new StandardPortNode(session);
				// A generic element parent is linked through the instance's Parent, not through an
				// owner property.
				standardPortNode3.Instance.Parent = parent;
				return standardPortNode3;
			}
			// This throws on a null parent, because GetType is called on it; only a non-null
			// parent reaches this test.
			if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Unwraps the wrapper and hands the inner instance back to this method's own type
				// checks.
				return CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return null;
		}

		/// <summary>
		/// Write-To-DB strategy
		/// Copies the data from a StandardPortNodeViewData to a StandardPortNode.
		/// Create entity in DB if it is transient.
		/// </summary>
		/// <param name="session">RiaSession to query dependent data and manage lazy collections</param>
		/// <param name="targetEntity">The StandardPortNode which will be filled with the data</param>
		/// <param name="sourceViewData">The StandardPortNodeViewData the entity is to be initialized with</param>
		protected override void CopyToEntity(RiaSession session, StandardPortNode targetEntity, StandardPortNodeViewData sourceViewData)
		{
			// Name and stereotype are overwritten on every save, so whatever the client sent for
			// them never reaches the stored node.
			targetEntity.Instance.Name = "";
			targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("StandardPortNode");
			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;
			// A missing port in the view data clears the link on the entity.
			if (sourceViewData.StandardPort == null)
			{
				targetEntity.StandardPort = null;
			}
			else if (sourceViewData.StandardPort.IsTransient)
			{
				// A new port is inserted first, and the link is then set to the entity loaded back
				// by the returned id.
				EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.StandardPort);
				targetEntity.StandardPort = EntityService.QueryEntity<StandardPort>(session, entityId);
			}
			else
			{
				// The port is reloaded only when the link is missing or points at a different id,
				// so an unchanged link keeps the same loaded object.
				if (targetEntity.StandardPort == null || sourceViewData.StandardPort.EntityId != EntityService.GetEntityId(session, targetEntity.StandardPort))
				{
					targetEntity.StandardPort = EntityService.QueryEntity<StandardPort>(session, sourceViewData.StandardPort.EntityId);
				}
				// The existing port's own fields are written back even when the link itself did
				// not change.
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.StandardPort);
			}
			// Saved last, after the link has been resolved, so the stored node never refers to a
			// port that was not yet inserted.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Read-From-DB strategy (first section)
		/// Copies the data from a StandardPortNodeRevision to a StandardPortNodeViewData. In contrast to the above method there is no parent entity needed as some revisions are not direct children of entities.
		/// </summary>
		/// <param name="session">RiaSession to query dependent data and manage lazy collections</param>
		/// <param name="resultViewData">The StandardPortNodeViewData which will be filled with the data</param>
		/// <param name="parentEntity">The parent Entity (used for initializing ViewData)</param>
		/// <param name="sourceEntity">The StandardPortNodeRevision this ViewData is to be initialized with</param>
		/// <param name="depth">During WCF serialization, the depth indicates how deep (nested) you want to retrieve your entities. If (<code>depth == 0</code>), we use the typical primitive-copying strategy to copy data over. If (<code>depth &gt; 0</code>), we iterate thorugh the <see cref="ViewData" />s and query the content of dependent <see cref="ViewData" />s.</param>
		/// <param name="filter">[Optional filter parameter] The filter which is applied to the result ViewData's dependent ViewData. Use "null" if you don't want any filter to be applied.</param>
		protected override void CopyFromEntityRevision(RiaSession session, StandardPortNodeViewData resultViewData, object parentEntity, StandardPortNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// Revisions carry no owner link, so only layout and port are copied and OwnerEntityId
			// stays unset.
			int depth2 = Math.Max(0, depth - 1);
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = base.GetGrandChildCounts(session, entityId);
				}
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				if (sourceEntity.StandardPort != null)
				{
					resultViewData.StandardPort = ViewDataServiceFactory.QueryViewData<StandardPortNodeStandardPortViewData>(session, sourceEntity.StandardPort, depth2, filter, grandChildCounts);
				}
			}
		}
	}
}
