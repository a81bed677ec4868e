/*
 * Converts between block-node diagram entities, or their revisions, and BlockNodeDialogData view
 * data, copying Z-order, position and size. The linked Block is handled by the view-data service
 * factory as a nested BlockDialogData. CopyFromEntity and CopyFromEntityRevision fill the view
 * data, and CopyToEntity writes it back, inserts or updates the nested block and saves the node.
 * CreateEntity builds a new node attached to a diagram or an element parent.
 */
using System;
using System.Collections.Generic;

using EntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;
using Filter = Ixtevo.RiaFramework.RiaFilter.Filter;
using IDomainEntityWrapper = Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper;
using RiaSession = Ixtevo.RiaFramework.RiaServices.RiaSession;

using Block = Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block;
using BlockDiagram = Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram;
using BlockNode = Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode;
using BlockNodeDialogData = Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockNodeDialogData;

using Pattern = Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern;
using IElement = Ixtevo.Objectif.Components.EntityComponent.Entities.IElement;
using IPackage = Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage;
using SessionExtension = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions.SessionExtension;
using BlockDialogData = Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDialogData;
using BlockNodeRevision = Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockNodeRevision;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	public class BlockNodeDialogDataService : EntityAndRevisionViewDataServiceBase<BlockNodeDialogData, BlockNode, BlockNodeRevision>
	{
		public BlockNodeDialogDataService ()
		{
		}

		protected override void CopyFromEntity (RiaSession session, BlockNodeDialogData resultViewData, object parentEntity,
			BlockNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The nested block view data is read one level shallower, never below zero. For
			// example, depth 3 gives 2, and depth 0 gives 0.
			int elementChildDepth = Math.Max (0, depth - 1);

			// Starts as the parent itself, so a null parent leaves the package null. Otherwise it
			// is replaced by the parent's owner, which is used only when a fresh block view data
			// is initialised below.
			object package = parentEntity;

			if (parentEntity != null) {
				// Requires the parent to be an AbstractDomainEntityWrapper wrapping an IElement;
				// any other type fails the cast.
				IElement parent = ((IElement)((AbstractDomainEntityWrapper)parentEntity).GetInstance ()).Owner;

				package = parent as IPackage;
				if (package != null) {
				} else {
					// The owner must be a package or a pattern; any other owner type aborts with
					// the exception below.
					Pattern pattern = parent as Pattern;
					if (pattern != null) {
						package = pattern;
					} else {
						throw new Exception ("ParentDiagramNode_Exception_InvalidParentType");
					}
				}
			}

			if (sourceEntity != null) {
				GrandChildCounts viewDataChildCounts = null;
				// Grandchild counts are fetched only for a top-level query at depth 1 and then
				// passed to the nested block query; at other depths null is passed.
				if (depth == 1) {
					EntityId ownerId = EntityService.GetEntityId (session, sourceEntity);
					viewDataChildCounts = GetGrandChildCounts (session, ownerId);
				}

				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;

				// Without a linked block, SemanticElement is left as it was.
				if (sourceEntity.Block != null) {
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<BlockDialogData> (session, sourceEntity.Block, elementChildDepth, filter, viewDataChildCounts);
				}

				if (sourceEntity.BlockDiagram != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId (session, sourceEntity.BlockDiagram);
				}
			} else {
				// For a node that does not exist yet, the owner is the parent entity itself rather
				// than a diagram.
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId (session, parentEntity);
				}

				resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<BlockDialogData> (session, package, elementChildDepth, filter);
			}
		}

		protected override void CopyFromEntityRevision (RiaSession session, BlockNodeDialogData resultViewData, object parentEntity,
			BlockNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int elementChildDepth = Math.Max (0, depth - 1);

			// Unlike CopyFromEntity, this ignores the parent and never sets OwnerEntityId. A null
			// revision leaves the view data untouched.
			if (sourceEntity != null) {
				GrandChildCounts viewDataChildCounts = null;
				if (depth == 1) {
					EntityId ownerId = EntityService.GetEntityId (session, sourceEntity);
					viewDataChildCounts = GetGrandChildCounts (session, ownerId);
				}

				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;

				if (sourceEntity.Block != null) {
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<BlockDialogData> (session, sourceEntity.Block, elementChildDepth, filter, viewDataChildCounts);
				}
			}
		}

		protected override void CopyToEntity (RiaSession session, BlockNode targetEntity, BlockNodeDialogData sourceViewData)
		{
			// Every write clears the name and resets the stereotype, whatever the incoming view
			// data holds.
			targetEntity.Instance.Name = "";
			targetEntity.Instance.StereoType = SessionExtension.GetGlobalStereoTypeByName (session, "BlockNode");
			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;

			// There are three cases. No semantic element unlinks the block. A transient one is
			// inserted first, and the node links to the newly stored block. An existing one is
			// relinked only if its id changed, then updated.
			if (sourceViewData.SemanticElement == null) {
				targetEntity.Block = null;
			} else if (sourceViewData.SemanticElement.IsTransient) {
				EntityId blockId = ViewDataServiceFactory.InsertViewData (session, sourceViewData.SemanticElement);
				targetEntity.Block = EntityService.QueryEntity<Block> (session, blockId);
			} else {
				if (targetEntity.Block == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId (session, targetEntity.Block)) {
					targetEntity.Block = EntityService.QueryEntity<Block> (session, sourceViewData.SemanticElement.EntityId);
				}
				// The nested block is updated even when the link did not change, so edits to the
				// block itself are kept.
				ViewDataServiceFactory.UpdateViewData (session, sourceViewData.SemanticElement);
			}
			session.SaveOrUpdate (targetEntity);
		}

		protected override BlockNode CreateEntity (RiaSession session, object parentEntity)
		{
			BlockNode resultEntity = null;
			// A diagram parent sets BlockDiagram, while an element parent becomes Instance.Parent.
			// A domain wrapper is unwrapped and handled by recursion, and any other type yields
			// null. A null parent fails both type tests and then throws at GetType.
			if (parentEntity is BlockDiagram) {
				BlockDiagram parent = (BlockDiagram)parentEntity;
				resultEntity = new BlockNode (session);
				resultEntity.BlockDiagram = parent;
			} else if (parentEntity  is IElement) {
				IElement parent = (IElement)parentEntity;
				resultEntity = new BlockNode (session);
				resultEntity.Instance.Parent = parent;
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom (parentEntity.GetType ())) {
				resultEntity = CreateEntity (session, ((IDomainEntityWrapper)parentEntity).GetInstance ());
			}

			return resultEntity;
		}
	}
}
