/*
 * Converts between stakeholder diagram nodes (and their revisions) and the dialog view data used
 * to edit them, including the stakeholder each node shows. Reading copies position, size, z-order
 * and the expanded flag, then queries the stakeholder's view data one level shallower. For a node
 * that does not exist yet, it instead prepares fresh stakeholder view data under the owner of the
 * parent diagram. Writing copies the layout back and resolves the owner from its id, then inserts,
 * relinks or updates the stakeholder before saving the node.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices {
	using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
	using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
	using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
	using System;
	using System.Collections.Generic;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
	using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
	
	public class StakeholderNodeDialogDataService : EntityAndRevisionViewDataServiceBase<StakeholderNodeDialogData, StakeholderNode, StakeholderNodeRevision> {
		
		protected override void CopyFromEntity(RiaSession session, StakeholderNodeDialogData resultViewData, object parentEntity, StakeholderNode sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter) {
			// Nested view data is queried one level shallower and never below zero: depth 2 gives
			// 1, while depth 1 and depth 0 both give 0.
			int childDepth = Math.Max(0, depth - 1);
			// Starts as the parent and is replaced by the parent's owner, where a new stakeholder
			// belongs; it is only used when no node exists yet.
			object parentOfSemanticElement = parentEntity;
			if (parentEntity != null) {
				// The parent must be a domain entity wrapper around an element, and its Owner
				// decides where the stakeholder lives.
				var parentElement = ((Components.EntityComponent.Entities.IElement)((AbstractDomainEntityWrapper)parentEntity).GetInstance()).Owner;
				if (parentElement is Components.EntityComponent.Entities.IPackage) {
					parentOfSemanticElement=parentElement;
				} else if (parentElement is Components.EntityComponent.Entities.Pattern) {
					parentOfSemanticElement=parentElement;
				} else {
					// An owner that is neither a package nor a pattern makes the whole read fail.
					throw new Exception("ParentDiagramNode_Exception_InvalidParentType");
				}
			}
			if (sourceEntity != null) {
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are fetched only at depth 1, where the stakeholder is queried
				// at depth 0.
				if (depth == 1) {
					var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, sourceEntityId );
				}

				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				if (sourceEntity.Stakeholder != null) {
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<StakeholderDialogData>(session, sourceEntity.Stakeholder, childDepth, filter, grandChildCounts);
				}
				// The goal diagram takes precedence; if the node is on neither diagram, the owner
				// id is left unchanged.
				if (sourceEntity.GoalDiagram != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
				} else if (sourceEntity.RequirementsDiagram != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
				}
			} else {
				// With no node, the view data describes one to be created under parentEntity, with
				// an empty stakeholder prepared under the parent's owner.
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<StakeholderDialogData>(session, parentOfSemanticElement, childDepth, filter);
			}
		}
		protected override void CopyToEntity(RiaSession session, StakeholderNode targetEntity, StakeholderNodeDialogData sourceViewData) {
			// The node's own name is always cleared, and its stereotype is looked up globally by
			// the fixed name on every write.
			targetEntity.Instance.Name = String.Empty;
			targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("StakeholderNode");
			// OwnerEntityId must resolve to a domain entity wrapper whose instance is an element.
			targetEntity.Instance.Owner = (EntityService.QueryEntity(session, sourceViewData.OwnerEntityId) as AbstractDomainEntityWrapper).GetInstance() as Components.EntityComponent.Entities.IElement;
			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;

			if (sourceViewData.SemanticElement == null) {
				targetEntity.Stakeholder = null;
			} else if (sourceViewData.SemanticElement.IsTransient) {
				var semanticElementEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
				targetEntity.Stakeholder = EntityService.QueryEntity<Stakeholder>(session, semanticElementEntityId);
			} else {
				// An existing stakeholder is relinked only when its id differs from the current
				// link; its view data is written back in both cases.
				if (targetEntity.Stakeholder == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.Stakeholder)) {
					targetEntity.Stakeholder = EntityService.QueryEntity<Stakeholder>(session, sourceViewData.SemanticElement.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
			}

			session.SaveOrUpdate(targetEntity);
		}
		
		/// <summary>
		/// The first matching parent type decides how the node is attached; null is returned if
		/// none matches.
		/// </summary>
		protected override StakeholderNode CreateEntity(RiaSession session, object parentEntity) {
			StakeholderNode stakeholderNode = null;
			if (parentEntity is GoalDiagram) {
				var goalDiagram = ((GoalDiagram)(parentEntity));
				stakeholderNode = new StakeholderNode(session);
				stakeholderNode.GoalDiagram = goalDiagram;
			} else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram") {
				var requirementsDiagram = ((AbstractDomainEntityWrapper)parentEntity);
				stakeholderNode = new StakeholderNode(session);
				stakeholderNode.SetOwnerWrapper(requirementsDiagram);
			} else if (parentEntity is Components.EntityComponent.Entities.IElement) {
				var parent = ((Components.EntityComponent.Entities.IElement)(parentEntity));
				stakeholderNode = new StakeholderNode(session);
				stakeholderNode.Instance.Parent = parent;
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				stakeholderNode = CreateEntity(session, ((IDomainEntityWrapper)(parentEntity)).GetInstance());
			}
			return stakeholderNode;
		}
		/// <summary>
		/// Copies the same layout and stakeholder data as for a live node, but sets no owner id and
		/// prepares nothing when the revision is absent.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, StakeholderNodeDialogData resultViewData, object parentEntity, StakeholderNodeRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Filter> filter) {
			int childDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null) {
				GrandChildCounts grandChildCounts = null;
				if (depth == 1) {
					var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
				}
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				if (sourceEntity.Stakeholder != null) {
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<StakeholderDialogData>(session, sourceEntity.Stakeholder, childDepth, filter, grandChildCounts);
				}
			}
		}
	}
}
