/*
 * Reads and writes the diagram node that displays a flow specification and creates such nodes
 * under a block diagram or element. Reading copies geometry and nests the linked specification's
 * dialog data one level shallower. For a new node, it resolves the parent's owning package or
 * pattern and initialises the nested specification against it. Writing blanks the name, fixes the
 * stereotype and stores geometry. It then links the specification: cleared when absent, inserted
 * when transient, otherwise relinked by id and updated. Saving comes last.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices {
	public class FlowSpecificationNodeDialogDataService : EntityViewDataServiceBase<FlowSpecificationNodeDialogData,FlowSpecificationNode> {
		protected override void CopyFromEntity(RiaSession session, FlowSpecificationNodeDialogData resultViewData, object parentEntity, FlowSpecificationNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
			int parentDepth = Math.Max(0, depth - 1);
			// parentEntity must be an AbstractDomainEntityWrapper whose instance is an IElement,
			// or the casts throw. Its owner must be a package (checked first) or a pattern, or the
			// exception below is thrown, including when the owner is null.
			object navigationParent = parentEntity; 
			if (parentEntity != null) {
				IElement parentOwner = ((IElement)((AbstractDomainEntityWrapper)parentEntity).GetInstance()).Owner; 
				IPackage packageOwner = parentOwner as IPackage;
				if (packageOwner != null) {
					navigationParent = packageOwner;
				} else {
					Pattern patternOwner = parentOwner as Pattern;
					if (patternOwner != null) {
						navigationParent = patternOwner;
					} else { 
						throw new Exception("ParentDiagramNode_Exception_InvalidParentType");
					}
				}
			}

			if (sourceEntity != null) {

				GrandChildCounts grandChildCounts = null; 
				// At depth 1, grandchild counts are computed from this node's own id and passed to
				// the nested specification query below.
				if (depth == 1) {
					EntityId parentId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, parentId);
				}
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				if (sourceEntity.FlowSpecification != null) {
					// The nested specification is read at parentDepth, for example depth 2 gives
					// 1, which bounds how far nesting recurses.
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<FlowSpecificationDialogData>(session, sourceEntity.FlowSpecification, parentDepth, filter, grandChildCounts);
				}
				if (sourceEntity.BlockDiagram != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockDiagram);
				}

			}
			else {


				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				// Using navigationParent here means the new specification's data is initialised
				// against the owning package or pattern rather than the diagram wrapper.
				resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<FlowSpecificationDialogData>(session, navigationParent, parentDepth, filter);


			}
		}
		protected override void CopyToEntity(RiaSession session, FlowSpecificationNode targetEntity, FlowSpecificationNodeDialogData sourceViewData) {
			// Name is always blanked and the stereotype fixed to the global
			// "FlowSpecificationNode", so the view data cannot change either.
			targetEntity.Instance.Name = "";
			targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("FlowSpecificationNode");
			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;
			if (sourceViewData.SemanticElement == null) {
				targetEntity.FlowSpecification = null;
			}
			else {
				// A transient specification is inserted first. The returned id is then used to
				// load the new entity so the node can reference it.
				if (sourceViewData.SemanticElement.IsTransient) {
					EntityId elementId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
					targetEntity.FlowSpecification = EntityService.QueryEntity<FlowSpecification>(session, elementId);
				}
				else {
					// The link is replaced only when missing or pointing at a different id. Edits
					// to the specification are pushed in every case.
					if (targetEntity.FlowSpecification == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.FlowSpecification)) {

						targetEntity.FlowSpecification = EntityService.QueryEntity<FlowSpecification>(session, sourceViewData.SemanticElement.EntityId);
					}
					ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
				}
			}
			// The node is saved after linking, so it references an inserted specification rather
			// than a transient one.
			session.SaveOrUpdate(targetEntity);
		}

		protected override FlowSpecificationNode CreateEntity(RiaSession session, object parentEntity) {
			FlowSpecificationNode result = null;
			// BlockDiagram is tested before IElement, so a diagram parent sets BlockDiagram rather
			// than Instance.Parent. Wrappers are unwrapped and retried, and anything else yields
			// null.
			if (parentEntity is BlockDiagram) {
				BlockDiagram parentBlockDiagram = (BlockDiagram)parentEntity;
				result = new FlowSpecificationNode(session);
				result.BlockDiagram = parentBlockDiagram;
			}
			else if (parentEntity is IElement) {
				IElement parentElement = (IElement)parentEntity;
				result = new FlowSpecificationNode(session);
				result.Instance.Parent = parentElement;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}
	}
}
