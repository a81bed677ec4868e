/*
 * Maps stakeholder-requirement interest relationships, as current entities or as revisions, into
 * InterestedStakeholderViewData, which shows the stakeholder side of each link. The two protected
 * overrides are called through the generic base and fill the same fields from their two sources.
 * LoadExtendingEntities supplies these relationships as extra children of a requirement dialog.
 * Each item it yields pairs an entity or revision with the view-data type used to render it.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	public class InterestedStakeholderViewDataService : EntityAndRevisionViewDataServiceBase<InterestedStakeholderViewData, StakeholderReqInterestRelationship, StakeholderReqInterestRelationshipRevision>
	{
		/// <summary>
		/// With a relationship present, the weight and each optional reference are copied, and each
		/// reference is null-checked on its own. With none, as for a new item, only the owner id is
		/// filled from parentEntity.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, InterestedStakeholderViewData resultViewData, object parentEntity, StakeholderReqInterestRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null && sourceEntity.Stakeholder != null && sourceEntity.Stakeholder.StereoType != null)
			{
				// The stereotype hierarchy is only read when a stakeholder with a stereotype is
				// linked, since both are dereferenced.
				resultViewData.StakeholderStereoTypeHierarchy = sourceEntity.Stakeholder.StereoType.GetStereoTypeHierarchy(session);
			}
			if (sourceEntity != null)
			{
				resultViewData.Weight = sourceEntity.Weight;
				if (sourceEntity.TargetElement != null)
				{
					resultViewData.TargetElementId = EntityService.GetEntityId(session, sourceEntity.TargetElement);
				}
				if (sourceEntity.Stakeholder != null)
				{
					resultViewData.StakeholderId = EntityService.GetEntityId(session, sourceEntity.Stakeholder);
					// The identifier is read from the stakeholder wrapper, while the name and
					// stereotype come from its underlying Instance.
					resultViewData.StakeholderIdentifier = sourceEntity.Stakeholder.Identifier;
					resultViewData.StakeholderName = sourceEntity.Stakeholder.Instance.Name;
					if (sourceEntity.Stakeholder.Instance.StereoType != null)
					{
						resultViewData.StakeholderStereoTypeId = EntityService.GetEntityId(session, sourceEntity.Stakeholder.Instance.StereoType);
						resultViewData.StakeholderStereoTypeName = sourceEntity.Stakeholder.Instance.StereoType.Name;
					}
				}
				// The owner is the parent stakeholder of the relationship, not its target element.
				if (sourceEntity.ParentStakeholder != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentStakeholder);
				}
			}
			else if (parentEntity != null)
			{
				// With no relationship yet, the owner is taken from parentEntity so the new item
				// is tied to its container.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// This is a lazy iterator, so nothing is queried until the caller enumerates it. Types are
		/// matched by full-name strings, and only the requirement dialog's "AdditionalChildren"
		/// extension point yields anything. parentEntity must be non-null, because GetType is
		/// called on it.
		/// </summary>
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementDialogData" && extensionPointName == "AdditionalChildren" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
			{
				AbstractDomainEntityWrapper domWrapper = (AbstractDomainEntityWrapper)parentEntity;
				// The requirement's domain dependency targets of the relationship type are passed
				// through GetItems with the collection name and the caller's filter.
				foreach (StakeholderReqInterestRelationship relation in GetItems(session, domWrapper.GetDomainDependencyTargets<StakeholderReqInterestRelationship>(session), "DomainDependencyTargets", filter))
				{
					yield return new KeyValuePair<object, Type>(relation, typeof(InterestedStakeholderViewData));
				}
			}
			// This check is a separate if, not an else. The two parent type names differ, so for
			// any one parent at most one of the two branches yields items.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementDialogData" && extensionPointName == "AdditionalChildren" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")
			{
				AbstractDomainEntityWrapperRevision domWrapper2 = (AbstractDomainEntityWrapperRevision)parentEntity;
				foreach (StakeholderReqInterestRelationshipRevision relation2 in GetItems(session, domWrapper2.GetDomainDependencyTargets<StakeholderReqInterestRelationshipRevision>(session), "DomainDependencyTargets", filter))
				{
					yield return new KeyValuePair<object, Type>(relation2, typeof(InterestedStakeholderViewData));
				}
			}
		}

		/// <summary>
		/// The revision path copies the same stakeholder fields but never sets OwnerEntityId and
		/// has no parentEntity fallback, so a null revision leaves the view data unchanged.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, InterestedStakeholderViewData resultViewData, object parentEntity, StakeholderReqInterestRelationshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null && sourceEntity.StereoType != null)
			{
				// As in the current-entity path, the hierarchy is only read when there is a
				// stereotype.
				resultViewData.StakeholderStereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
			}
			if (sourceEntity != null)
			{
				resultViewData.Weight = sourceEntity.Weight;
				if (sourceEntity.TargetElement != null)
				{
					resultViewData.TargetElementId = EntityService.GetEntityId(session, sourceEntity.TargetElement);
				}
				if (sourceEntity.Stakeholder != null)
				{
					resultViewData.StakeholderId = EntityService.GetEntityId(session, sourceEntity.Stakeholder);
					resultViewData.StakeholderIdentifier = sourceEntity.Stakeholder.Identifier;
					resultViewData.StakeholderName = sourceEntity.Stakeholder.Instance.Name;
					if (sourceEntity.Stakeholder.Instance.StereoType != null)
					{
						resultViewData.StakeholderStereoTypeId = EntityService.GetEntityId(session, sourceEntity.Stakeholder.Instance.StereoType);
						resultViewData.StakeholderStereoTypeName = sourceEntity.Stakeholder.Instance.StereoType.Name;
					}
				}
			}
		}
	}
}
