using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
	/// <summary>
	/// Class for database services of class Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalOwnsRelationshipViewData
	/// </summary>
	public class GoalOwnsRelationshipViewDataService : EntityAndRevisionViewDataServiceBase<Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalOwnsRelationshipViewData, Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship, Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.OwnsRelationshipRevision>
	{
		/// <summary>
		/// Copies the values of the source entity into the given view data
		/// </summary>
		/// <param name="session"> used to persist the variable state</param>
		/// <param name="resultViewData">target for the copy operation</param>
		/// <param name="parentEntity">parent entity, if available</param>
		/// <param name="sourceEntity">source entity</param>
		/// <param name="entityType">runtime type of the entity, this is important, if polymorphism is used</param>
		/// <param name="depth">levels of related entities, that should be included</param>
		/// <param name="filter">filters for related entities, that should be included</param>
		protected override void CopyFromEntity(RiaSession session, Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalOwnsRelationshipViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			// With no source entity only the owner id is filled, so the result is a blank view
			// data already bound to the parent that a new relation will be created under.
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Content = sourceEntity.Content;
				resultViewData.Weight = sourceEntity.Weight;
                // Stereotype, goal and stakeholder ids are each set only when the reference is
                // present; a missing reference leaves the view data field at whatever value it
                // already held.
                if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
                if (sourceEntity.TargetGoal != null)
				{
					resultViewData.TargetGoalId = EntityService.GetEntityId(session, sourceEntity.TargetGoal);
				}
                if (sourceEntity.SourceStakeholder != null)
				{
					resultViewData.SourceStakeholderId = EntityService.GetEntityId(session, sourceEntity.SourceStakeholder);
				}
                if (sourceEntity.Stakeholder != null)
				{
					// OwnerEntityId is taken from Stakeholder, not from SourceStakeholder; the two
					// are separate references and may point to different records.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Stakeholder);
				}
			}
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
		}

		/// <summary>
		/// Copies the values of the source view data into the given entity
		/// </summary>
		/// <param name="session"> used to persist the variable state</param>
		/// <param name="targetEntity">target for the copy operation</param>
		/// <param name="sourceViewData">source view data</param>
		protected override void CopyToEntity(RiaSession session, Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship targetEntity, Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalOwnsRelationshipViewData sourceViewData)
		{
			// Query-only view data returns before anything is written, so the entity stays
			// untouched and is not saved.
			if (sourceViewData.IsQueryOnly)
				return;
			// A missing stereotype falls back to the global "OwnsRelationship" stereotype, and the
			// id is written back into the view data, so the caller sees the stereotype that was
			// actually stored.
			if (sourceViewData.StereoTypeId == null)
			{
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("OwnsRelationship"));
			}
			targetEntity.Instance.Name = sourceViewData.Name;
			// A null or unknown id is handed straight to QueryEntity, so the stored reference
			// follows the view data even when that leaves it empty.
			targetEntity.SourceStakeholder = EntityService.QueryEntity<Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder>(session, sourceViewData.SourceStakeholderId);
			targetEntity.TargetGoal = EntityService.QueryEntity<Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal>(session, sourceViewData.TargetGoalId);
			targetEntity.Instance.StereoType = EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType>(session, sourceViewData.StereoTypeId);
			targetEntity.Content = sourceViewData.Content;
			targetEntity.Weight = sourceViewData.Weight;
            session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Creates the entity that will correspond to a view data object
		/// </summary>
		/// <param name="session"> used to persist the variable state</param>
		/// <param name="parentEntity">parent entity, if available</param>
		protected override Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship CreateEntity(RiaSession session, object parentEntity)
		{
			Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship result = null;

			// The order of the checks matters: a Stakeholder parent becomes the owner, any other
			// IElement becomes the structural parent, and any other wrapper is unwrapped and
			// resolved again through this method.
			if (parentEntity is Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder)
			{
				Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder pStakeholder = (Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder)parentEntity;
				result = new Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship(session);
				result.Stakeholder =  pStakeholder;
			}
			else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
			{
				Ixtevo.Objectif.Components.EntityComponent.Entities.IElement pElement = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
				result = new Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship(session);
				result.Instance.Parent = pElement;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			// Any other kind of parent gives null, so the caller must handle a relation that was
			// not created.
			return result;
		}

		/// <summary>
		/// Copies the values of the source entity revision into the given view data
		/// </summary>
		/// <param name="session"> used to persist the variable state</param>
		/// <param name="resultViewData">target for the copy operation</param>
		/// <param name="parentEntity">parent entity, if available</param>
		/// <param name="sourceEntity">source entity</param>
		/// <param name="depth">levels of related entities, that should be included</param>
		/// <param name="filter">filters for related entities, that should be included</param>
		protected override void CopyFromEntityRevision(RiaSession session, Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalOwnsRelationshipViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.OwnsRelationshipRevision sourceEntity, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			// Historical versions never fill OwnerEntityId, and a null revision leaves the view
			// data unchanged, so a revision view is not tied to a current owner.
			if (sourceEntity != null)
			{
                resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Content = sourceEntity.Content;
				resultViewData.Weight = sourceEntity.Weight;
                if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
                if (sourceEntity.TargetGoal != null)
				{
					resultViewData.TargetGoalId = EntityService.GetEntityId(session, sourceEntity.TargetGoal);
				}
                if (sourceEntity.SourceStakeholder != null)
				{
					resultViewData.SourceStakeholderId = EntityService.GetEntityId(session, sourceEntity.SourceStakeholder);
				}
			}
		}
	}
}
