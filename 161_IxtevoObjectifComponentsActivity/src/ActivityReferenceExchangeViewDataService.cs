/*
 * Maps an Activity to and from ActivityReferenceExchangeViewData for the framework's entity
 * view-data service base. CopyFromEntity reads the scheduling, workload and cost fields plus the
 * project and owner ids, then nests an ElementStateExchangeViewData one level shallower.
 * CopyToEntity writes the same fields back, reconciles the linked project by id and saves through
 * the session. CreateEntity builds a new Activity attached to whichever kind of parent it is
 * given. All three methods receive the RiaSession and resolve ids through EntityService.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ActivityReferenceExchangeViewDataService : EntityViewDataServiceBase<ActivityReferenceExchangeViewData, Activity>
    {
        protected override void CopyFromEntity(RiaSession session, ActivityReferenceExchangeViewData resultViewData, object parentEntity, Activity sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // This entity uses up one level, so nested view data is queried at depth minus one,
            // clamped at zero: depth 3 gives 2, and depth 1 or 0 gives 0.
            Int32 containedChildDepth = Math.Max(0, depth - 1);
            IElement element = null;

#pragma warning disable CS0467 // kind-of ambiguous Ref to property
            // element stays null when there is no source entity, which skips the nested state
            // query at the end.
            element = sourceEntity;
            if (sourceEntity != null)
            {
                // This runs only when depth is exactly 1; every other depth skips the preload.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    // Preload entity GrandChildCounts with one single sql statement
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.PercentageDone = sourceEntity.PercentageDone;
                resultViewData.Restriction = sourceEntity.Restriction;
                resultViewData.WorkloadUnit = sourceEntity.WorkloadUnit;
                resultViewData.IsStarted = sourceEntity.IsStarted;
                resultViewData.IsFinished = sourceEntity.IsFinished;
                // The view data names differ from the entity here: Costs holds
                // InternalPersonalPlannedCosts and PersonalCostsActual holds
                // InternalPersonalActualCosts. CopyToEntity maps them back the same way, so
                // renaming either side means changing both methods.
                resultViewData.Costs = sourceEntity.InternalPersonalPlannedCosts;
                resultViewData.PersonalCostsActual = sourceEntity.InternalPersonalActualCosts;
                resultViewData.ActualWorkTime = sourceEntity.ActualWorkTime;
                resultViewData.RemainingWorkTime = sourceEntity.RemainingWorkTime;
                resultViewData.CalculationMode = sourceEntity.CalculationMode;
                resultViewData.StartDate = sourceEntity.StartDate;
                resultViewData.EndDate = sourceEntity.EndDate;
                resultViewData.DurationUnit = sourceEntity.DurationUnit;
                resultViewData.Duration = sourceEntity.Duration;
                resultViewData.RestrictionDate = sourceEntity.RestrictionDate;
                resultViewData.Workload = sourceEntity.Workload;
                resultViewData.Note = sourceEntity.Note;
                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.FixedPlannedWorkload = sourceEntity.FixedPlannedWorkload;
                resultViewData.EarnedValueCalculationKind = sourceEntity.EarnedValueCalculationKind;
                resultViewData.EarnedValueProgressCalculationKind = sourceEntity.EarnedValueProgressCalculationKind;
                resultViewData.Name = sourceEntity.Name;
                resultViewData.SchedulingKind = sourceEntity.SchedulingKind;

                #region additional properties
                resultViewData.InternalPersonalPlannedCumulatedCosts = sourceEntity.InternalPersonalPlannedCumulatedCosts;
                resultViewData.ExternalPersonalPlannedCumulatedCosts = sourceEntity.ExternalPersonalPlannedCumulatedCosts;
                resultViewData.ExternalPersonalActualCosts = sourceEntity.ExternalPersonalActualCosts;
                resultViewData.ExternalPersonalPlannedCosts = sourceEntity.ExternalPersonalPlannedCosts;
                resultViewData.AdditionalPlannedCosts = sourceEntity.AdditionalPlannedCosts;
                resultViewData.AdditionalPlannedCumulatedCosts = sourceEntity.AdditionalPlannedCumulatedCosts;
                resultViewData.AdditionalActualCosts = sourceEntity.AdditionalActualCosts;
                resultViewData.AdditionalActualCumulatedCosts = sourceEntity.AdditionalActualCumulatedCosts;

                resultViewData.InternalPersonalActualCumulatedCosts = sourceEntity.InternalPersonalActualCumulatedCosts;
                resultViewData.ExternalPersonalActualCumulatedCosts = sourceEntity.ExternalPersonalActualCumulatedCosts;
                resultViewData.CumulatedBudget = sourceEntity.CumulatedBudget;
                #endregion
                // Project fields stay unset when the activity has no project; CopyToEntity then
                // reads a null ProjectId and clears the link.
                if (sourceEntity.Project != null)
                {
                    resultViewData.ProjectId = EntityService.GetEntityId(session, sourceEntity.Project);
                    resultViewData.ProjectShortName = sourceEntity.Project.ShortName;
                    resultViewData.ProjectName = sourceEntity.Project.Name;
                }
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // With no source entity, only OwnerEntityId is set, taken from the parent; all
                // other fields keep their defaults.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
#pragma warning restore CS0467 // kind-of ambiguous Ref to property

            // current state
            if (element != null)
            {
                // The nested state view data is built from the same activity, treated as an
                // IElement, at the reduced depth and with the caller's filters.
                resultViewData.Element =
                    ViewDataServiceFactory.QueryViewData<ElementStateExchangeViewData>(session, element,
                        containedChildDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, Activity targetEntity, ActivityReferenceExchangeViewData sourceViewData)
        {
            // Every scalar field read in CopyFromEntity is written back here, so the view data
            // overwrites these entity values, including the cumulated cost and budget totals.
            targetEntity.PercentageDone = sourceViewData.PercentageDone;
            targetEntity.Restriction = sourceViewData.Restriction;
            targetEntity.WorkloadUnit = sourceViewData.WorkloadUnit;
            targetEntity.IsStarted = sourceViewData.IsStarted;
            targetEntity.IsFinished = sourceViewData.IsFinished;
            targetEntity.InternalPersonalPlannedCosts = sourceViewData.Costs;
            targetEntity.InternalPersonalActualCosts = sourceViewData.PersonalCostsActual;
            targetEntity.ActualWorkTime = sourceViewData.ActualWorkTime;
            targetEntity.RemainingWorkTime = sourceViewData.RemainingWorkTime;
            targetEntity.CalculationMode = sourceViewData.CalculationMode;
            targetEntity.StartDate = sourceViewData.StartDate;
            targetEntity.EndDate = sourceViewData.EndDate;
            targetEntity.DurationUnit = sourceViewData.DurationUnit;
            targetEntity.Duration = sourceViewData.Duration;
            targetEntity.RestrictionDate = sourceViewData.RestrictionDate;
            targetEntity.Workload = sourceViewData.Workload;
            targetEntity.Note = sourceViewData.Note;
            targetEntity.Identifier = sourceViewData.Identifier;
            targetEntity.FixedPlannedWorkload = sourceViewData.FixedPlannedWorkload;
            targetEntity.EarnedValueCalculationKind = sourceViewData.EarnedValueCalculationKind;
            targetEntity.EarnedValueProgressCalculationKind = sourceViewData.EarnedValueProgressCalculationKind;
            targetEntity.Name = sourceViewData.Name;
            targetEntity.SchedulingKind = sourceViewData.SchedulingKind;

            #region additional properties
            targetEntity.InternalPersonalPlannedCumulatedCosts = sourceViewData.InternalPersonalPlannedCumulatedCosts;
            targetEntity.ExternalPersonalPlannedCumulatedCosts = sourceViewData.ExternalPersonalPlannedCumulatedCosts;
            targetEntity.ExternalPersonalActualCosts = sourceViewData.ExternalPersonalActualCosts;
            targetEntity.ExternalPersonalPlannedCosts = sourceViewData.ExternalPersonalPlannedCosts;
            targetEntity.AdditionalPlannedCosts = sourceViewData.AdditionalPlannedCosts;
            targetEntity.AdditionalPlannedCumulatedCosts = sourceViewData.AdditionalPlannedCumulatedCosts;
            targetEntity.AdditionalActualCosts = sourceViewData.AdditionalActualCosts;
            targetEntity.AdditionalActualCumulatedCosts = sourceViewData.AdditionalActualCumulatedCosts;

            targetEntity.InternalPersonalActualCumulatedCosts = sourceViewData.InternalPersonalActualCumulatedCosts;
            targetEntity.ExternalPersonalActualCumulatedCosts = sourceViewData.ExternalPersonalActualCumulatedCosts;
            targetEntity.CumulatedBudget = sourceViewData.CumulatedBudget;
            #endregion

            // The current project id is taken before any reassignment, so the comparisons below
            // see the entity's original link.
            var targetProjectId = targetEntity.Project == null ? null : EntityService.GetEntityId(session, targetEntity.Project);
            // A null ProjectId in the view data removes the project link.
            if (sourceViewData.ProjectId == null)
            {
                targetEntity.Project = null;
            }
            else
            {
                // If the project differs, ignoring version, the other project is loaded by id and
                // linked; the ProjectShortName and ProjectName from the view data are not applied
                // in that case.
                if (sourceViewData.ProjectId.EqualsIgnoreVersion(targetProjectId) == false)
                {
                    targetEntity.Project = EntityService.QueryEntity<Project>(session, sourceViewData.ProjectId);
                }
                else
                {
                    // This is the same project, ignoring version. When the ids also compare equal
                    // with ==, the edited short name and name are saved onto the project.
                    // Otherwise the mismatch is raised as an entity version conflict, and nothing
                    // below it runs, including the activity save.
                    if (targetProjectId == sourceViewData.ProjectId)
                    {
                        targetEntity.Project.ShortName = sourceViewData.ProjectShortName;
                        targetEntity.Project.Name = sourceViewData.ProjectName;
                        session.SaveOrUpdate(targetEntity.Project);
                    }
                    else
                    {
                        throw new RiaFramework.RiaServiceInterface.MultiUserException(RiaFramework.RiaServiceInterface.MultiUserExceptionKind.EntityVersionConflict);
                    }
                }
            }
            // The activity is saved last, after its project link is settled.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates the Activity and links it to its parent by the parent's runtime type. It tests
        /// Activity, Project, Pattern, IElement and then a domain wrapper, in that order, so the
        /// first match wins. A wrapper is unwrapped and the method recurses on the wrapped
        /// instance. Any other parent type returns null.
        /// </summary>
        protected override Activity CreateEntity(RiaSession session, object parentEntity)
        {
            Activity entity = null;
            if (parentEntity is Activity)
            {
                Activity parentActivity = (Activity)parentEntity;
                entity = new Activity();
                entity.Parent = parentActivity;
            }
            else if (parentEntity is Project)
            {
                Project parentRemoteProject = (Project)parentEntity;
                entity = new Activity();
                entity.ParentAsProject = parentRemoteProject;
            }
            else if (parentEntity is Pattern)
            {
                Pattern pattern = (Pattern)parentEntity;
                entity = new Activity();
                entity.ParentAsPattern = pattern;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                entity = new Activity();
                // For a generic element, the new activity is added to the parent's owned elements
                // instead of setting a typed parent property.
                parentElement.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
