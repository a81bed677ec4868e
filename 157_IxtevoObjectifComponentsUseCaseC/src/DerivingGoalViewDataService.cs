/*
 * Maps goal-to-use-case derivation relationships, and their revisions, to view data that
 * identifies the goal (the server element) and the use case (the client element) by id. Reading
 * fills ids, the goal name and stereotype details only for the ends that are set. Writing clears
 * the name, assigns a default stereotype when none is present, resolves both ends from the ids and
 * saves. CreateEntity attaches a new relationship to a use case, an element, or the instance
 * inside a wrapper. CopyFromEntityRevision repeats the entity read for revisions but leaves the
 * owner unset.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using System;
using System.Collections.Generic;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class DerivingGoalViewDataService: EntityAndRevisionViewDataServiceBase<DerivingGoalViewData, GoalDerivedUseCaseRshp, GoalDerivedUseCaseRshpRevision>
	{
		protected override void CopyFromEntity(RiaSession session, DerivingGoalViewData resultViewData, object parentEntity, GoalDerivedUseCaseRshp sourceEntity, Type entityType, 
			int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				// The stereotype hierarchy is only filled when both the goal and its stereotype
				// exist.
				if (sourceEntity.Instance.ServerElement != null && sourceEntity.Instance.ServerElement.StereoType != null)
				{
					resultViewData.GoalStereoTypeHierarchy = sourceEntity.Instance.ServerElement.StereoType.GetStereoTypeHierarchy(session);
				}

				if (sourceEntity.Instance.ClientElement != null)
				{
					resultViewData.UseCaseId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
				}

				if (sourceEntity.Instance.ServerElement != null)
				{
					// The goal end is the server element, so its id and name go into the Goal
					// fields.
					resultViewData.GoalId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
					resultViewData.GoalName = sourceEntity.Instance.ServerElement.Name;

					if (sourceEntity.Instance.ServerElement.StereoType != null)
					{
						resultViewData.GoalStereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement.StereoType);
						resultViewData.GoalStereoTypeName = sourceEntity.Instance.ServerElement.StereoType.Name;
					}
				}

				if (sourceEntity.ParentUseCase != null)
				{				
					// The owner is the parent use case, not the client element read above.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentUseCase);
				}
			}
			else if (parentEntity != null)
			{
				// With no entity, the dialog is being created and the owner is taken from the
				// parent.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, GoalDerivedUseCaseRshp targetEntity, DerivingGoalViewData sourceViewData)
		{
			// The name is cleared to empty on every save, so the relationship never keeps a name
			// of its own.
			targetEntity.Name = string.Empty;

			if (targetEntity.StereoType == null)
			{
				// The global stereotype with this name is only assigned when none is set, so an
				// existing stereotype is kept.
				targetEntity.StereoType = session.GetGlobalStereoTypeByName("GoalDerivedUseCaseRshp");
			}
			
			if (targetEntity.UseCase == null && sourceViewData.UseCaseId == null)
			{ //For goal problem
				// When neither the entity nor the view data names a use case, the parent use
				// case's id is written into the view data so that the lookup below resolves it.
				sourceViewData.UseCaseId = EntityService.GetEntityId(session, targetEntity.ParentUseCase);
			}

			// Both ends are replaced on every save from the ids in the view data, not only when
			// they have changed.
			targetEntity.Instance.ServerElement = EntityService.QueryEntity<Entities.IElement>(session, sourceViewData.GoalId);
			targetEntity.Instance.ClientElement = EntityService.QueryEntity<Entities.IElement>(session, sourceViewData.UseCaseId);

			session.SaveOrUpdate(targetEntity);
		}

		protected override GoalDerivedUseCaseRshp CreateEntity(RiaSession session, object parentEntity)
		{
			GoalDerivedUseCaseRshp entity = null;

			if (parentEntity != null)
			{
				// IUseCase is checked before IElement, so a parent matching both becomes
				// ParentUseCase rather than the instance parent.
				if (parentEntity is Entities.IUseCase)
				{
					Entities.IUseCase useCase = (Entities.IUseCase) parentEntity;
					entity = new GoalDerivedUseCaseRshp(session);
					entity.ParentUseCase = useCase;
				}
				else if (parentEntity is Entities.IElement)
				{
					Entities.IElement element = (Entities.IElement) parentEntity;
					entity = new GoalDerivedUseCaseRshp(session);
					entity.Instance.Parent = element;
				}
				else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
				{
					// A wrapper is unwrapped and the method recurses on its instance; an instance
					// matching neither interface yields null.
					entity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
				}
			}

			return entity;
		}

		protected override void CopyFromEntityRevision(RiaSession session, DerivingGoalViewData resultViewData, object parentEntity, 
			GoalDerivedUseCaseRshpRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				// Same read as CopyFromEntity, but no OwnerEntityId is set, so a revision's view
				// data carries no owner.
				if (sourceEntity.Instance.ServerElement != null && sourceEntity.Instance.ServerElement.StereoType != null)
				{
					resultViewData.GoalStereoTypeHierarchy = sourceEntity.Instance.ServerElement.StereoType.GetStereoTypeHierarchy(session);
				}

				if (sourceEntity.Instance.ClientElement != null)
				{
					resultViewData.UseCaseId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
				}

				if (sourceEntity.Instance.ServerElement != null)
				{
					resultViewData.GoalId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
					resultViewData.GoalName = sourceEntity.Instance.ServerElement.Name;

					if (sourceEntity.Instance.ServerElement.StereoType != null)
					{
						resultViewData.GoalStereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement.StereoType);
						resultViewData.GoalStereoTypeName = sourceEntity.Instance.ServerElement.StereoType.Name;
					}
				}
			}
		}
	}
}
