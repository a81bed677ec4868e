/*
 * Provides the rank value for use cases as a calculated query property. Writing the value is
 * passed to the shared element ranking logic in the base class. The class also names the backlog
 * view data types for which the property is not supported.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.QueryInstancePropertyExtension
{
    public class UseCaseElementRanking : ElementRankingBase<IUseCase>
    {
        public override void SetPropertyValue(RiaSession session, IUseCase useCase, object value)
        {
            // No use-case-specific handling; the base method stores the rank for the given use
            // case.
            base.SetElementRankValue(session, useCase, value);
        }

        /// <summary>
        /// A new list of full view data type names is built on each read; these are the four
        /// requirements backlog views.
        /// </summary>
        public override IEnumerable<string> UnsupportedViewTypes => new List<string>
        {
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogRequirementViewData",
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogRequirementReferenceViewData",
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogUseCaseViewData",
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogUseCaseReferenceViewData"
        };

    }
}
