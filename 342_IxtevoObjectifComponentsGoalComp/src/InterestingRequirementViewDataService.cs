/*
 * Maps the same interest relationships into InterestingRequirementViewData, which shows the
 * target-element side, and also writes edits back and creates new relationships. The two read
 * overrides copy the weight, client element, target element and its stereotype from an entity or a
 * revision. CopyToEntity fills in defaults, turns ids into entities, guards the target against
 * concurrent edits and saves. CreateEntity builds an unsaved relationship under a stakeholder or
 * element parent, unwrapping domain wrappers first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	public class InterestingRequirementViewDataService : EntityAndRevisionViewDataServiceBase<InterestingRequirementViewData, StakeholderReqInterestRelationship, StakeholderReqInterestRelationshipRevision>
	{
		/// <summary>
		/// Here the stereotype hierarchy is taken from the target element, unlike the
		/// stakeholder-side service.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, InterestingRequirementViewData resultViewData, object parentEntity, StakeholderReqInterestRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null && sourceEntity.TargetElement != null && sourceEntity.TargetElement.StereoType != null)
			{
				resultViewData.TargetElementStereoTypeHierarchy = sourceEntity.TargetElement.StereoType.GetStereoTypeHierarchy(session);
			}
			if (sourceEntity != null)
			{
				resultViewData.Weight = sourceEntity.Weight;
				// The client element is read from the relationship's underlying Instance, not from
				// the wrapper.
				if (sourceEntity.Instance.ClientElement != null)
				{
					resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
				}
				if (sourceEntity.TargetElement != null)
				{
					resultViewData.TargetElementId = EntityService.GetEntityId(session, sourceEntity.TargetElement);
					resultViewData.TargetElementName = sourceEntity.TargetElement.Name;
					if (sourceEntity.TargetElement.StereoType != null)
					{
						resultViewData.TargetElementStereoTypeId = EntityService.GetEntityId(session, sourceEntity.TargetElement.StereoType);
						resultViewData.TargetElementStereoTypeName = sourceEntity.TargetElement.StereoType.Name;
					}
				}
				// The owner id comes only from the parent stakeholder. With no relationship,
				// parentEntity is used instead.
				if (sourceEntity.ParentStakeholder != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentStakeholder);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// The order matters. The client id is defaulted before it is resolved, the target is
		/// reconciled and saved, and the relationship is saved last.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, StakeholderReqInterestRelationship targetEntity, InterestingRequirementViewData sourceViewData)
		{
			// When neither a stakeholder nor a client id is set, the parent stakeholder's id is
			// written back into the view data. The client lookup below then resolves to that
			// stakeholder.
			if (targetEntity.Stakeholder == null && sourceViewData.ClientElementId == null)
			{
				sourceViewData.ClientElementId = EntityService.GetEntityId(session, targetEntity.ParentStakeholder);
			}
			// A missing name becomes an empty string. An existing name is left as it is.
			if (targetEntity.Name == null)
			{
				targetEntity.Name = string.Empty;
			}
			if (targetEntity.StereoType == null)
			{
				// The global stereotype named "StakeholderReqInterestRelationship" is assigned
				// only when none is set, so an existing stereotype is kept.
				targetEntity.StereoType = session.GetGlobalStereoTypeByName("StakeholderReqInterestRelationship");
			}
			targetEntity.Weight = sourceViewData.Weight;
			// The client element is always replaced with whatever the view data's id resolves to.
			targetEntity.Instance.ClientElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ClientElementId);
			// This is the id of the currently linked target, or null when there is none. It is
			// compared against the id sent by the client.
			EntityId actualTargetElementId = (targetEntity.TargetElement == null) ? null : EntityService.GetEntityId(session, targetEntity.TargetElement);
			// There are three cases. A null id unlinks the target. An id for a different entity
			// under EqualsIgnoreVersion relinks the target to that entity. The same entity is
			// renamed in place, but only if the ids are also equal under ==.
			if (sourceViewData.TargetElementId == null)
			{
				targetEntity.TargetElement = null;
			}
			else if (!sourceViewData.TargetElementId.EqualsIgnoreVersion(actualTargetElementId))
			{
				targetEntity.TargetElement = EntityService.QueryEntity<IElement>(session, sourceViewData.TargetElementId);
			}
			else
			{
				// The ids matched when version was ignored but differ under ==. The edit is then
				// rejected as an entity version conflict rather than overwriting the target's
				// name.
				if (!(actualTargetElementId == sourceViewData.TargetElementId))
				{
					throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
				}
				targetEntity.TargetElement.Name = sourceViewData.TargetElementName;
				// The target is saved on its own because its name is edited through this view.
				session.SaveOrUpdate(targetEntity.TargetElement);
			}
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// A Stakeholder parent sets ParentStakeholder, and an IElement parent sets the instance's
		/// Parent. A domain wrapper is unwrapped and passed back into this method, so it ends in
		/// one of the first two branches. Any other parent type returns null.
		/// </summary>
		protected override StakeholderReqInterestRelationship CreateEntity(RiaSession session, object parentEntity)
		{
			StakeholderReqInterestRelationship stakeholderReqInterestRelationship = null;
			if (parentEntity is Stakeholder)
			{
				Stakeholder parentStakeholder = (Stakeholder)parentEntity;
				stakeholderReqInterestRelationship = new StakeholderReqInterestRelationship(session);
				stakeholderReqInterestRelationship.ParentStakeholder = parentStakeholder;
			}
			else if (parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;
				stakeholderReqInterestRelationship = new StakeholderReqInterestRelationship(session);
				stakeholderReqInterestRelationship.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				stakeholderReqInterestRelationship = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return stakeholderReqInterestRelationship;
		}

		/// <summary>
		/// As in the stakeholder-side service, the revision path sets no owner id.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, InterestingRequirementViewData resultViewData, object parentEntity, StakeholderReqInterestRelationshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null && sourceEntity.TargetElement != null && sourceEntity.TargetElement.StereoType != null)
			{
				resultViewData.TargetElementStereoTypeHierarchy = sourceEntity.TargetElement.StereoType.GetStereoTypeHierarchy(session);
			}
			if (sourceEntity != null)
			{
				resultViewData.Weight = sourceEntity.Weight;
				if (sourceEntity.Instance.ClientElement != null)
				{
					resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
				}
				if (sourceEntity.TargetElement != null)
				{
					resultViewData.TargetElementId = EntityService.GetEntityId(session, sourceEntity.TargetElement);
					resultViewData.TargetElementName = sourceEntity.TargetElement.Name;
					if (sourceEntity.TargetElement.StereoType != null)
					{
						resultViewData.TargetElementStereoTypeId = EntityService.GetEntityId(session, sourceEntity.TargetElement.StereoType);
						resultViewData.TargetElementStereoTypeName = sourceEntity.TargetElement.StereoType.Name;
					}
				}
			}
		}
	}
}
