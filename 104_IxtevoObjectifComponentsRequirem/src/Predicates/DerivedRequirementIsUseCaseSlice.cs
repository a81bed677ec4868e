using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Predicates
{
    using System.Linq;

    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// Requirement Filters Grid based on whether the derived requirement is in a slice of its use case
    /// </summary>
    [PredicateConfiguration(true)]
    public class DerivedRequirementIsUseCaseSlice
            : PredicateBase<UseCaseDerivedReqRshp>
    {
        /// <inheritdoc />
        public override bool Invoke(RiaSession session, UseCaseDerivedReqRshp rship, string propertyName, string param)
        {
            // True when any slice story of the derived requirement belongs to the same use case
            // the relationship links to; slices of other use cases do not count.
            return rship.Requirement.UseCaseSliceStoryRshps.Any(sliceRship => sliceRship.UseCaseStory.UseCase == rship.UseCase);
        }
    }
}
