/*
 * Maps goal diagram nodes, and their revisions, to and from dialog data. A node carries layout
 * (z-order, expanded flag, position, size) and a link to a Goal, which travels as nested
 * GoalDialogData built one depth level lower. CopyFromEntity and CopyFromEntityRevision read
 * layout and goal; CopyToEntity checks the version, writes layout and owner, then inserts, relinks
 * or updates the goal before saving the node. CreateEntity creates a node under a diagram or an
 * element.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices {
	using System;
	using System.Collections.Generic;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
	using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
	using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
	using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaViewData;

	public class GoalNodeDialogDataService : EntityAndRevisionViewDataServiceBase<GoalNodeDialogData, GoalNode, GoalNodeRevision> {
		protected override void CopyFromEntity(RiaSession session, GoalNodeDialogData resultViewData, Object parentEntity, GoalNode sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter) {
			// Nested goal data is read one level shallower, clamped at zero: depth 2 gives 1,
			// depth 1 and depth 0 both give 0.
			var newDepth = Math.Max(0, depth - 1);

			Object databaseParent = parentEntity;
			// Use the package or pattern owning the parent as parent of the semantic element
			if (parentEntity != null) {
				// parentEntity is cast to AbstractDomainEntityWrapper wrapping an IElement; its
				// Owner, not the parent itself, becomes the parent for a new goal, so the goal
				// sits in the package or pattern rather than in the diagram.
				var owner = ((IElement)((AbstractDomainEntityWrapper)parentEntity).GetInstance()).Owner;
				var parentAsPackage = owner as IPackage;
				if (parentAsPackage != null) {
					databaseParent = parentAsPackage;
				} else {
					var parentAsPattern = owner as Pattern;
					if (parentAsPattern != null) {
						databaseParent = parentAsPattern;
					} else {
						// Any owner other than a package or pattern aborts the read.
						throw new Exception("ParentDiagramNode_Exception_InvalidParentType");
					}
				}
			}

			if (sourceEntity != null) {
				GrandChildCounts grandChildCounts = null;
				// At depth 1 the node's grandchild counts are fetched and handed to the nested
				// goal query; otherwise null is passed.
				if (depth == 1) {
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				resultViewData.Width = sourceEntity.Instance.Width;
				if (sourceEntity.Goal != null) {
					// A node without a goal leaves SemanticElement at its prior value.
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<GoalDialogData>(session, sourceEntity.Goal, newDepth, filter, grandChildCounts);
				}

				if (sourceEntity.GoalDiagram != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
				}
			} else {
				if (parentEntity != null) {
					// The new node's owner is the parent itself, while its default goal below is
					// initialised under the package or pattern found above.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<GoalDialogData>(session, databaseParent, newDepth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, GoalNode targetEntity, GoalNodeDialogData sourceViewData) {
			// Optimistic concurrency: a stored version differing from the one the dialog was
			// loaded with rejects the save before anything is changed.
			if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version) {
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// Every save blanks the name and resets the stereotype to the global one looked up by
			// the name "GoalNode", whatever the view data holds.
			targetEntity.Instance.Name = string.Empty;
			targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("GoalNode");
			// The owner is resolved from OwnerEntityId by loading its wrapper and taking the
			// wrapped IElement.
			targetEntity.Instance.Owner = (EntityService.QueryEntity(session, sourceViewData.OwnerEntityId) as AbstractDomainEntityWrapper).GetInstance() as IElement;
			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;
			targetEntity.Instance.Width = sourceViewData.Width;
			// Three cases: no semantic element unlinks the goal; a transient one is inserted first
			// and the new id is used to load the Goal; an existing one is relinked only if its id
			// differs from the current goal, then updated either way.
			if (sourceViewData.SemanticElement == null) {
				targetEntity.Goal = null;
			} else if (sourceViewData.SemanticElement.IsTransient) {
				var idSemanticElement = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
				targetEntity.Goal = EntityService.QueryEntity<Goal>(session, idSemanticElement);
			} else {
				if (targetEntity.Goal == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.Goal)) {
					targetEntity.Goal = EntityService.QueryEntity<Goal>(session, sourceViewData.SemanticElement.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
			}
			// The node is saved last, after any goal insert, so it is stored referencing the
			// persisted goal.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// A GoalDiagram parent sets the node's diagram, an IElement sets the instance parent, a
		/// wrapper is unwrapped and retried, and anything else returns null.
		/// </summary>
		protected override GoalNode CreateEntity(RiaSession session, Object parentEntity) {
			GoalNode sourceEntity = null;
			if (parentEntity is GoalDiagram) {
				var parentDiagram = (GoalDiagram)parentEntity;
				sourceEntity = new GoalNode(session);
				sourceEntity.GoalDiagram = parentDiagram;
			} else if (parentEntity is IElement) {
				var parentElement = (IElement)parentEntity;
				sourceEntity = new GoalNode(session);
				sourceEntity.Instance.Parent = parentElement;
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				sourceEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return sourceEntity;
		}

		/// <summary>
		/// Mirrors CopyFromEntity for a stored revision but sets no owner id; a null revision
		/// leaves the view data untouched.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, GoalNodeDialogData resultViewData, Object parentEntity, GoalNodeRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter) {
			var newDepth = Math.Max(0, depth - 1);

			if (sourceEntity != null) {
				GrandChildCounts grandChildCounts = null;
				if (depth == 1) {
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				resultViewData.Width = sourceEntity.Instance.Width;
				if (sourceEntity.Goal != null) {
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<GoalDialogData>(session, sourceEntity.Goal, newDepth, filter, grandChildCounts);
				}
			}
		}
	}
}
