/*
 * Builds the read-only data for a dialog that replaces an activity's realized requirement,
 * starting from either an existing activity–requirement realization or a bare requirement. It
 * gathers the requirement's id, name and planned workload, the activity and workload share of an
 * existing realization, and the project's default working time per day, then fills the two child
 * lists through ViewDataServiceFactory. Only CopyFromEntity is overridden, so this service only
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ReplaceActivityRealizedRequirementDialogDataService : EntityViewDataServiceBase<ReplaceActivityRealizedRequirementDialogData, object>
    {
        /// <summary>
        /// Every local starts empty or null, so an unhandled source type still yields empty child
        /// lists and leaves the scalar fields at their defaults.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ReplaceActivityRealizedRequirementDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<Requirement> containedRequirements = new List<Requirement>();
            IEnumerable<ActivityRealizeReqRship> existingRealizedRequirements = new List<ActivityRealizeReqRship>();
            Requirement currentRequirement = null;
            ActivityRealizeReqRship currentExistingRealization = null;
            Project currentProject = null;

            // A realization supplies everything: its requirement, the project through its
            // activity, and the realizations beneath that activity for the existing-realizations
            // list.
            if (sourceEntity is ActivityRealizeReqRship realization)
            {
                currentExistingRealization = realization;
                currentRequirement = realization.Requirement;
                currentProject = realization.Activity.Project;
                existingRealizedRequirements = realization.Activity.GetChildActivityRealizeReqRships(session);
            }
            else if (sourceEntity is Requirement requirement)
            {
                currentRequirement = requirement;
                // The context is cast with as, so a context that is not a Project leaves
                // currentProject null and DefaultWorkingTimePerDay unset.
                currentProject = requirement.Instance.GetElementContext(session) as Project;
            }

            if (currentRequirement is not null)
            {
                resultViewData.RequirementId = EntityService.GetEntityId(session, currentRequirement);
                resultViewData.RequirementName = currentRequirement.Name;
                resultViewData.RequirementPlannedWorkload = currentRequirement.PlannedWorkload;
                // Contained requirements are the targets of this requirement's outgoing contains
                // relationships; Select is deferred, so they are enumerated only when the factory
                // reads the sequence.
                containedRequirements = currentRequirement.OutgoingContainsReqRship.Select(rship => rship.TargetRequirement);
            }

            // Filled only for the realization case; a bare requirement leaves activity and
            // workload share fields at their defaults.
            if (currentExistingRealization is not null)
            {
                resultViewData.ActivityId = EntityService.GetEntityId(session, currentExistingRealization.Activity);
                resultViewData.ActivityName = currentExistingRealization.Activity.Name;
                resultViewData.RequirementRelativeWorkload = currentExistingRealization.RelativeWorkload;
                // The realized workload is the requirement's planned workload times the relative
                // share; with a planned workload of 40 and a relative workload of 0.5 it is 20.
                resultViewData.RequirementRealizedWorkload = currentExistingRealization.Requirement.PlannedWorkload * currentExistingRealization.RelativeWorkload;
            }

            if (currentProject != null)
            {
                resultViewData.DefaultWorkingTimePerDay = currentProject.DefaultWorkingTimePerDay;
            }

            // Both lists are always assigned, using the empty lists when no source provided data,
            // and depth and filter are passed through unchanged.
            resultViewData.ContainedRequirements = ViewDataServiceFactory.QueryViewDataCollection<ReplaceReqContainedRequirementViewData>(session, containedRequirements, depth, filter);
            resultViewData.ExistingRealizedRequirements = ViewDataServiceFactory.QueryViewDataCollection<ReplaceReqDialogRealizedRequirementViewData>(session, existingRealizedRequirements, depth, filter);
        }
    }
}
