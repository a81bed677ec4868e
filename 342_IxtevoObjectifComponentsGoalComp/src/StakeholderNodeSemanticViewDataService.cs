/*
 * Maps stakeholders and their revisions to the compact view data shown on a stakeholder node:
 * name, identifier, stereotype, current state and the owning package or pattern. Writing back
 * ignores query-only data. Otherwise it schedules an automatic revision when the name changes,
 * then stores the name, stereotype and identifier and saves. New stakeholders are attached to a
 * package, a pattern or an element parent, and entity wrappers are unwrapped first.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices {
	using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using System;
	using System.Collections.Generic;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
	using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
	
	public class StakeholderNodeSemanticViewDataService : EntityAndRevisionViewDataServiceBase<StakeholderNodeSemanticViewData, Stakeholder, StakeholderRevision> {
		
		protected override void CopyFromEntity(RiaSession session, StakeholderNodeSemanticViewData resultViewData, object parentEntity, Stakeholder sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter) {
			if (sourceEntity != null) {
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Identifier = sourceEntity.Identifier;
				
				// Stereotype and state fields are filled only when present; otherwise they keep
				// their defaults.
				if (sourceEntity.Instance.StereoType != null) {
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if (sourceEntity.Instance.CurrentState != null)
				{
					resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
					resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
					resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
				}

				// The package is preferred as owner; a stakeholder under a pattern reports the
				// pattern instead.
				if (sourceEntity.Package != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				} else if(sourceEntity.ParentAsPattern !=null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}
			} else if (parentEntity != null) {
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

		}
		protected override void CopyToEntity(RiaSession session, Stakeholder targetEntity, StakeholderNodeSemanticViewData sourceViewData) {
			// Query-only view data leaves the entity untouched, with no revision and no save.
			if (sourceViewData.IsQueryOnly) {
				return;
			}
			// The name must be compared before it is overwritten below; otherwise the two values
			// would always match and no revision would be scheduled. The revision itself is
			// created when the transaction commits.
			if (targetEntity.Name!= sourceViewData.Name) {
				CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity);
			
			}
			
			targetEntity.Instance.Name = sourceViewData.Name; 
			// The stereotype is replaced on every write with whatever StereoTypeId resolves to.
			targetEntity.Instance.StereoType = EntityService.QueryEntity<Components.EntityComponent.Entities.IStereoType>(session, sourceViewData.StereoTypeId);

			targetEntity.Identifier = sourceViewData.Identifier;
			session.SaveOrUpdate(targetEntity);
		}
		/// <summary>
		/// Checks package, then pattern, then any element as Parent; a wrapper is unwrapped and
		/// checked again, and null is returned if nothing matches.
		/// </summary>
		protected override Stakeholder CreateEntity(RiaSession session, object parentEntity) {
			Stakeholder stakeholderNode = null;

			if (parentEntity is Components.EntityComponent.Entities.IPackage) {
				var package = ((Components.EntityComponent.Entities.IPackage)(parentEntity));
				stakeholderNode = new Stakeholder(session);
				stakeholderNode.Package = package;
			} else if (parentEntity is Components.EntityComponent.Entities.Pattern) {
				var patternOwner = ((Components.EntityComponent.Entities.Pattern)(parentEntity));
				stakeholderNode = new Stakeholder(session);
				stakeholderNode.ParentAsPattern = patternOwner; 
			} else if (parentEntity is Components.EntityComponent.Entities.IElement) {
				var parent = ((Components.EntityComponent.Entities.IElement)(parentEntity));
				stakeholderNode = new Stakeholder(session);
				stakeholderNode.Instance.Parent = parent;
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				stakeholderNode = CreateEntity(session, ((IDomainEntityWrapper)(parentEntity)).GetInstance());
			}
			return stakeholderNode;
		}
		/// <summary>
		/// Copies the same name, identifier, stereotype and state fields as for a live stakeholder,
		/// but no owner id.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, StakeholderNodeSemanticViewData resultViewData, object parentEntity, StakeholderRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Filter> filter) {
			if (sourceEntity != null) {

				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Identifier = sourceEntity.Identifier;

				if (sourceEntity.Instance.StereoType != null) {
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				if (sourceEntity.Instance.CurrentState != null)
				{
					resultViewData.CurrentStateIcon = sourceEntity.Instance.CurrentState.Icon;
					resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.CurrentState);
					resultViewData.CurrentStateName = sourceEntity.Instance.CurrentState.Name;
				}


			}
		}
	}
}
