/*
 * Lets a requirement's rank be set through the shared element ranking logic, and keeps this
 * property out of four backlog view types.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.QueryInstancePropertyExtension
{
    public class ElementRanking: ElementRankingBase<Requirement>
    {
        public override void SetPropertyValue(RiaSession session, Requirement requirement, object value)
        {
            // The ranking logic receives the wrapped instance, not the Requirement wrapper itself.
            SetElementRankValue(session, requirement.Instance, value);
        }

        /// <summary>
        /// A new list on each access, naming the requirement and use case backlog view data types
        /// that don't offer ranking.
        /// </summary>
        public override IEnumerable<string> UnsupportedViewTypes => new List<string>
        {
            typeof(RequirementsBacklogRequirementViewData).FullName,
            typeof(RequirementsBacklogRequirementReferenceViewData).FullName,
            typeof(RequirementsBacklogUseCaseViewData).FullName,
            typeof(RequirementsBacklogUseCaseReferenceViewData).FullName,
        };
    }
}
