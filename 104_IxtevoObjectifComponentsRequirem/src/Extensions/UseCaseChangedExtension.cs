using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Extensions
{
    /// <summary>
    /// An entity extension for changes on a use case.
    ///
    /// Used to update the accumulated planned workload value of the use case.
    /// If a use case has been set as fixed, it also updates the planned workload values of the derived product use cases.
    /// </summary>
    public class UseCaseChangedExtension : EntityExtensionBase<IUseCase>
    {
        /// <inheritdoc />
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnUpdate;
        }

        /// <inheritdoc />
        public override void OnUpdate(ISession session, IUseCase useCase, string propertyName)
        {
            // Without a RIA session the derived relationships cannot be queried, so the hook does
            // nothing.
            if (!session.TryGetRiaSession(out var riaSession))
            {
                return;
            }

            if (propertyName == nameof(IUseCase.IsFixed))
            {
                // Update the planned workload values of the derived product use cases
                if (!useCase.IsFixed && useCase.GetUseCaseDerivedReqRshp(riaSession).Any())
                {
                    // Unfixing a use case resets its workload to the accumulated sum of all
                    // requirements it derives from; e.g. 1 and 7 give 8.
                    var incorrectWorkload = useCase.GetUseCaseDerivedReqRshp(riaSession)
                        .Sum(derivedRshp => AccumulatedPlannedWorkloadService.CalculateAccumulatedPlannedWorkload(derivedRshp.Requirement, new()));
                    // Assigning only on a difference avoids a redundant update of the use case.
                    if (useCase.PlannedWorkload != incorrectWorkload)
                    {
                        useCase.PlannedWorkload = incorrectWorkload;
                    }
                }
            }
        }
    }
}
