/*
 * Builds the detail row of a value stream's project for a value streams view. CopyFromEntity
 * derives the schedule span and cost totals from the project's root activities, reads the priority
 * property, and copies the project's identity and current state. CopyToEntity changes which
 * project the value stream points to, or updates the currency of the same project, and then saves.
 * CreateEntity places a new value stream under a project, an element or a wrapped instance.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
	public class ValueStreamsViewProjectDetailViewDataService : EntityViewDataServiceBase<ValueStreamsViewProjectDetailViewData, ValueStream>
	{
        protected override void CopyFromEntity(RiaSession session, ValueStreamsViewProjectDetailViewData resultViewData, object parentEntity, ValueStream sourceEntity,
          Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// HasActivities stays false unless the project exists and has at least one root
			// activity.
			resultViewData.HasActivities = false;

            if (sourceEntity != null && sourceEntity.ValueStreamProject != null)
            {
                // The Any() check guards the aggregates: without root activities the dates and
                // totals are not set.
                if (sourceEntity.ValueStreamProject.RootActivities.Any())
                {
                    // The span runs from the earliest root start to the latest root end. Costs are
                    // summed over root activities only, so roots costing 100 and 250 give a
                    // planned total of 350.
                    resultViewData.StartDate = sourceEntity.ValueStreamProject.RootActivities.Min(a => a.StartDate);
                    resultViewData.EndDate = sourceEntity.ValueStreamProject.RootActivities.Max(a => a.EndDate);
                
                    resultViewData.TotalPlannedCosts = sourceEntity.ValueStreamProject.RootActivities.Sum(a => a.InternalPersonalPlannedCosts);
                    resultViewData.TotalActualCosts = sourceEntity.ValueStreamProject.RootActivities.Sum(a => a.InternalPersonalActualCumulatedCosts);
				    
                    resultViewData.HasActivities = true;
                }
            }

            if (sourceEntity != null)
            {
                // The English property name is tried first; a null, empty or whitespace value
                // falls back to the German name Priorität.
                string priority = sourceEntity.GetPropertyValueAsString("Priority", sourceEntity.Container);
                if (string.IsNullOrWhiteSpace(priority))
                {
                    priority = sourceEntity.GetPropertyValueAsString("Priorität", sourceEntity.Container);
                }
                
                resultViewData.ProjectPriority = priority;
            }

            if( sourceEntity != null )
            {
                if (sourceEntity.ValueStreamProject != null)
                {
                    resultViewData.CurrencyUnit = sourceEntity.ValueStreamProject.CurrencyUnit;
                    resultViewData.ProjectId = EntityService.GetEntityId(session, sourceEntity.ValueStreamProject);
                    resultViewData.ProjectShortName = sourceEntity.ValueStreamProject.ShortName;
                    resultViewData.ProjectStatus = sourceEntity.ValueStreamProject.ProjectStatus;
                    resultViewData.ProjectName = sourceEntity.ValueStreamProject.Name;
                    // The state icon, id and name are set only when the project has a current
                    // state.
                    if (sourceEntity.ValueStreamProject.CurrentState != null)
                    {
                        resultViewData.ProjectCurrentStateIcon = sourceEntity.ValueStreamProject.CurrentState.Icon;
                        resultViewData.ProjectCurrentStateId = EntityService.GetEntityId(session, sourceEntity.ValueStreamProject.CurrentState);
                        resultViewData.ProjectCurrentStateName = sourceEntity.ValueStreamProject.CurrentState.Name;
                    }            
                }
                
                if (sourceEntity.Owner != null)
                {
                    // The owner id comes from the value stream's Owner; the parent is used only
                    // when there is no source entity.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
		}

		protected override void CopyToEntity(RiaSession session, ValueStream targetEntity, ValueStreamsViewProjectDetailViewData sourceViewData)
		{
			// The old project id is read before any change, so the incoming id can be compared
			// with it.
			EntityId oldEntityId = targetEntity.ValueStreamProject == null ? null : EntityService.GetEntityId(session, targetEntity.ValueStreamProject);
			// There are four outcomes. A null ProjectId detaches the project. An id for another
			// entity, compared ignoring version, loads and links that project. An id equal to the
			// old one updates the currency of the linked project. An id for the same entity that
			// is not equal under == is treated as an entity version conflict.
			if (sourceViewData.ProjectId == null)
				targetEntity.ValueStreamProject = null;
			else if (!sourceViewData.ProjectId.EqualsIgnoreVersion(oldEntityId))
				targetEntity.ValueStreamProject = EntityService.QueryEntity<Project>(session, sourceViewData.ProjectId);
			else if (oldEntityId == sourceViewData.ProjectId)
			{
				// Currency is written back only when the project is unchanged; switching projects
				// ignores the incoming CurrencyUnit.
				targetEntity.ValueStreamProject.CurrencyUnit = sourceViewData.CurrencyUnit;
				session.SaveOrUpdate(targetEntity.ValueStreamProject);
			}
			else
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			// Every branch except the conflict reaches this line, so the value stream is saved
			// after its link changes.
			session.SaveOrUpdate(targetEntity);
		}

		protected override ValueStream CreateEntity(RiaSession session, object parentEntity)
		{
            ValueStream entity = null;
			// Project is tested before IElement, so a project parent becomes the Container
			// directly instead of going through AddItemToOwnedElements.
			if (parentEntity is Project)
			{
				Project project = (Project)parentEntity;
				entity = new ValueStream();
				entity.Container = project;
			}
			else if (parentEntity is IElement)
			{
				IElement container = (IElement)parentEntity;
				entity = new ValueStream();
				container.AddItemToOwnedElements(entity);
			}
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the call repeats on its instance; any other parent
                // type returns null.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}
	}
}
