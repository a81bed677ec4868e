/*
 * Maps a Goal, or a stored revision of it, to the compact data shown on a goal node: name,
 * content, stereotype, current state and owner. CopyToEntity writes name, stereotype and content
 * back unless the data is query-only, and requests an automatic revision when the name changes.
 * CreateEntity attaches a new goal to a package, pattern or element parent.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices {
	using System;
	using System.Collections.Generic;
	using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
	using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
	using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaViewData;

	public class GoalNodeSemanticViewDataService : EntityAndRevisionViewDataServiceBase<GoalNodeSemanticViewData, Goal, GoalRevision> {
		protected override void CopyFromEntity(RiaSession session, GoalNodeSemanticViewData resultViewData, Object parentEntity, Goal sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter) {
			if (sourceEntity != null) {
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Content = sourceEntity.Content;
				// Stereotype and current-state fields are filled only when those references exist;
				// otherwise they keep their defaults.
				if (sourceEntity.Instance.StereoType != null) {
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if (sourceEntity.Instance.CurrentState != null) {
					resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
					resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
					resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
				}
				// Package wins over ParentAsPattern; with neither, OwnerEntityId is not set.
				if (sourceEntity.Package != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				} else if (sourceEntity.ParentAsPattern != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}
			} else if (parentEntity != null) {
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, Goal targetEntity, GoalNodeSemanticViewData sourceViewData) {
			// Query-only data is never written back and nothing is saved.
			if (sourceViewData.IsQueryOnly) {
				return;
			}

			// The name is compared before it is overwritten below; only a name change requests the
			// revision, which is created when the transaction commits, so content-only edits
			// create none.
			if (targetEntity.Name != sourceViewData.Name) {
				CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity);
			}

			targetEntity.Instance.Name = sourceViewData.Name;
			// The stereotype is reloaded from its id on every save rather than kept from the
			// current goal.
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			targetEntity.Content = sourceViewData.Content;
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Package is tested before Pattern and IElement; a wrapper is unwrapped and retried, and
		/// any other parent returns null.
		/// </summary>
		protected override Goal CreateEntity(RiaSession session, Object parentEntity) {
			Goal sourceEntity = null;
			if (parentEntity is IPackage) {
				var parentPackage = (IPackage)parentEntity;
				sourceEntity = new Goal(session);
				sourceEntity.Package = parentPackage;
			} else if (parentEntity is Pattern) {
				var parentPattern = (Pattern)parentEntity;
				sourceEntity = new Goal(session);
				sourceEntity.ParentAsPattern = parentPattern;
			} else if (parentEntity is IElement) {
				var parentElement = (IElement)parentEntity;
				sourceEntity = new Goal(session);
				sourceEntity.Instance.Parent = parentElement;
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				sourceEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return sourceEntity;
		}

		/// <summary>
		/// Fills the same name, content, stereotype and state fields as CopyFromEntity from a
		/// revision, but sets no owner id.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, GoalNodeSemanticViewData resultViewData, Object parentEntity, GoalRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter) {
			if (sourceEntity != null) {
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Content = sourceEntity.Content;
				if (sourceEntity.Instance.StereoType != null) {
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if (sourceEntity.Instance.CurrentState != null) {
					resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
					resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
					resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
				}
			}
		}
	}
}
