using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.CognitiveServices;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Extensions
{
    /// <summary>
    /// An entity extension for changes on a Requirement.
    ///
    /// Used to update the planned workload values of the parents of the changed requirement and the planned workload values of the derived product use cases.
    /// If a requirement has been set as fixed or its planned workload has been changed, it also update the planned workload values of its parents and the use cases,
    /// both just once, depending on whether the changed requirement had only one or more than one workload parent.
    /// It also handles the state machine change if a requirement's planned workload has been changed.
    /// </summary>
    public class RequirementChangedExtension : EntityWrapperExtensionBase<Requirement>
    {

        /// <inheritdoc />
        public override EntityExtensionType GetExtensionType()
        {
            // Subscribes to delete, save and update; OnSave does nothing, so only delete and
            // update have effect.
            return EntityExtensionType.OnDelete | EntityExtensionType.OnSave | EntityExtensionType.OnUpdate;
        }
        /// <inheritdoc />
        public override void OnDelete(RiaSession session, Requirement entity)
        {
            // Each containing parent gets a state trigger, so a parent's workflow sees the loss of
            // a contained requirement.
            foreach (ContainsReqRship incomingContainsReqRship in entity.IncomingContainsReqRship)
            {
                StateHandler.ChangeState(session, incomingContainsReqRship.Instance, RequirementEntityWrappers.StateMachineEvents.STATEMACHINE_EVENT_CONTAINSRELATIONSHIPREQUIREMENTDELETED);
            }
        }

        /// <inheritdoc />
        public override void OnUpdate(RiaSession session, Requirement requirement, string propertyName)
        {
            // A null session or requirement ends the hook before any recalculation or state
            // change.
            if (session == null || requirement == null)
            {
                return;
            }
            if (propertyName == nameof(Requirement.PlannedWorkload))
            {
                // Update the parents' planned workload
                foreach (ContainsReqRship incomingContainsReqRship in requirement.IncomingContainsReqRship)
                {
                    // Parents marked fixed keep their own workload and are skipped.
                    if (incomingContainsReqRship.SourceRequirement != null && !incomingContainsReqRship.SourceRequirement.IsFixed)
                    {
                        if (incomingContainsReqRship.SourceRequirement.OutgoingContainsReqRship.Any())
                        {
                            // A parent's workload is the sum over all its contained requirements,
                            // each accumulated freshly with a new tracking set; e.g. children of 3
                            // and 5 give 8.
                            var incorrectWorkload = incomingContainsReqRship.SourceRequirement.OutgoingContainsReqRship.Sum(containedRshp => AccumulatedPlannedWorkloadService.CalculateAccumulatedPlannedWorkload(containedRshp.TargetRequirement, new()));
                            // Assigning only on a difference avoids raising a further update on
                            // the parent when the total already matches.
                            if (incomingContainsReqRship.SourceRequirement.PlannedWorkload != incorrectWorkload)
                            {
                                incomingContainsReqRship.SourceRequirement.PlannedWorkload = incorrectWorkload;
                            }
                        }
                    }
                }

                // Update the derived product use cases' planned workload
                foreach(UseCaseDerivedReqRshp useCaseDerivedReqRshp in requirement.UseCaseDerivedReqRshp)
                {
                    if (useCaseDerivedReqRshp.UseCase != null && !useCaseDerivedReqRshp.UseCase.IsFixed)
                    {
                        // The use case total covers every requirement it is derived from, not only
                        // the one changed here.
                        var useCaseDerivedReqRshps = useCaseDerivedReqRshp.UseCase.GetUseCaseDerivedReqRshp(session);
                        if (useCaseDerivedReqRshps.Any())
                        {
                            // Same summing rule as for parents: requirements of 2 and 4 give the
                            // use case 6.
                            var incorrectWorkload = useCaseDerivedReqRshps.Sum(derivedRshp => AccumulatedPlannedWorkloadService.CalculateAccumulatedPlannedWorkload(derivedRshp.Requirement, new()));
                            if (useCaseDerivedReqRshp.UseCase.PlannedWorkload != incorrectWorkload)
                            {
                                useCaseDerivedReqRshp.UseCase.PlannedWorkload = incorrectWorkload;
                            }
                        }
                    }
                }
            }

            if (propertyName == nameof(Requirement.IsFixed))
            {
                /// One update for parent with multiple low-level containment
                if (!requirement.IsFixed && requirement.OutgoingContainsReqRship.Any())
                {
                    // Unfixing a requirement with contained children resets it to their
                    // accumulated sum, replacing any manual value.
                    var incorrectWorkload = requirement.OutgoingContainsReqRship.Sum(containedRshp => AccumulatedPlannedWorkloadService.CalculateAccumulatedPlannedWorkload(containedRshp.TargetRequirement, new()));
                    if (requirement.PlannedWorkload != incorrectWorkload)
                    {
                        requirement.PlannedWorkload = incorrectWorkload;
                    }
                }
            }

            if (propertyName == nameof(Requirement.PlannedWorkload) || propertyName == nameof(Requirement.IsFixed))
            {
                // A requirement without child containment is always marked fixed after either
                // property changes, so a leaf keeps its own workload.
                if (!requirement.ChildContainsReqRships.Any())
                {
                    // this is a leaf node
                    requirement.IsFixed = true;
                }

                // Update the parents' view states because of the changed planned workload value
                foreach (ContainsReqRship incomingContainsReqRship in requirement.IncomingContainsReqRship)
                {
                    // Parents get a workload-changed trigger even when their value was not
                    // recalculated, e.g. because they are fixed.
                    StateHandler.ChangeState(session, incomingContainsReqRship.Instance, RequirementEntityWrappers.StateMachineEvents.STATEMACHINE_EVENT_CONTAINSRELATIONSHIPREQUIREMENTWORKLOADCHANGED);
                }
            }

            // Quality Assessment
            if (propertyName == nameof(Requirement.Content))
            {
                // The quality assessment service may be absent; then no similarity entry is
                // refreshed.
                CognitiveService.QualityAssessmentService?.UpdateSimilaritySearchElementEntry(session, requirement, propertyName);
            }
        }

        /// <inheritdoc />
        public override void OnSave(RiaSession session, Requirement requirement)
        {
        }
    }
}
