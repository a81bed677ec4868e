/*
 * Maps use-case flow steps between domain entities, their revisions and view data objects, as
 * overrides of a generic entity-and-revision view data service base. Reading copies the step's
 * uuid, description, name, number and position into view data, plus the owner's entity id, or the
 * parent's id when there is no entity yet. Writing copies the same fields back and saves the
 * entity through the session. Creating a step first attaches a new entity to its parent, then
 * gives it an empty name, the global stereotype for the step type and the view data's intermediary
 * id as its uuid, and saves it.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using Revisions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using  Views = Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class UseCaseFlowStepViewDataService : EntityAndRevisionViewDataServiceBase<Views.UseCaseFlowStepViewData, Entities.UseCaseFlowStep, Revisions.UseCaseFlowStepRevision>
	{
		/// <summary>
		/// With no source entity but a parent, only OwnerEntityId is filled, so the view data
		/// points at the owner it will belong to.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, Views.UseCaseFlowStepViewData resultViewData, object parentEntity,
			Entities.UseCaseFlowStep sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			// COPY INTERMEDIARY ID FIELD
			if (sourceEntity != null)
			{
				// IntermediaryId carries the entity's Uuid; CreateEntity writes this value back as
				// the Uuid of a newly created step.
				resultViewData.IntermediaryId = sourceEntity.Uuid;
			}

			if (sourceEntity != null)
			{
				// Field names differ between the two sides: Description maps to StepDescription
				// and Position to StepPosition.
				resultViewData.Description = sourceEntity.StepDescription;
				resultViewData.Name = sourceEntity.Name;
				resultViewData.StepNumber = sourceEntity.StepNumber;
				resultViewData.Position = sourceEntity.StepPosition;

				if (sourceEntity.Owner != null)
				{
					// OwnerEntityId is only assigned when an owner exists; otherwise it keeps its
					// previous value.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, Entities.UseCaseFlowStep targetEntity, Views.UseCaseFlowStepViewData sourceViewData)
		{
			// The empty-string default is written into the view data object itself, so the
			// caller's object is changed too.
			if (sourceViewData.Name == null)
			{
				sourceViewData.Name = string.Empty;
			}

			targetEntity.StepDescription = sourceViewData.Description;
			targetEntity.Name = sourceViewData.Name;
			targetEntity.StepNumber = sourceViewData.StepNumber;
			targetEntity.StepPosition = sourceViewData.Position;

			session.SaveOrUpdate(targetEntity);
		}

		protected override Entities.UseCaseFlowStep CreateEntity(RiaSession session, object parentEntity, Views.UseCaseFlowStepViewData sourceViewData)
		{
			// The two-argument overload decides how the new step is attached to its parent.
			Entities.UseCaseFlowStep result = CreateEntity(session, parentEntity);
			result.Name = string.Empty;
			result.StereoType = session.GetGlobalStereoTypeByType(typeof(Entities.UseCaseFlowStep));
			// The client-assigned IntermediaryId becomes the stored Uuid, which CopyFromEntity
			// later returns as IntermediaryId.
			result.Uuid = sourceViewData.IntermediaryId;
			session.SaveOrUpdate(result);
			return result;
		}

		protected override Entities.UseCaseFlowStep CreateEntity(RiaSession session, object parentEntity)
		{
			Entities.UseCaseFlowStep result = null;

			 // Parent kinds are tested in order and the first match wins; if none matches, result
			 // stays null.
			 if (parentEntity is Entities.UseCaseFlow)
			{
				Entities.UseCaseFlow parent = (Entities.UseCaseFlow)parentEntity;
				result = new Entities.UseCaseFlowStep();
				result.UseCaseFlow = parent;
			}
			else if (parentEntity is Entities.IElement)
			{
				Entities.IElement parent = (Entities.IElement)parentEntity;
				result = new Entities.UseCaseFlowStep();
				parent.AddItemToOwnedElements(result);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{ // parent is wrapper
				// A wrapper is unwrapped with GetInstance and the call recurses, so a wrapped flow
				// or element is handled like an unwrapped one.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}

		/// <summary>
		/// Same field mapping as CopyFromEntity, but the revision path sets no OwnerEntityId.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, Views.UseCaseFlowStepViewData resultViewData, object parentEntity, Revisions.UseCaseFlowStepRevision sourceEntity,
			Int32 depth, IEnumerable<Filter> filter)
		{
			// COPY INTERMEDIARY ID FIELD
			if (sourceEntity != null)
			{
				resultViewData.IntermediaryId = sourceEntity.Uuid;
			}

			if (sourceEntity != null)
			{
				resultViewData.Description = sourceEntity.StepDescription;
				resultViewData.Name = sourceEntity.Name;
				resultViewData.StepNumber = sourceEntity.StepNumber;
				resultViewData.Position = sourceEntity.StepPosition;
			}
		}

	}
}
