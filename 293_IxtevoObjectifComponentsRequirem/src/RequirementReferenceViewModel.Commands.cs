/*
 * Supplies the entity ids that form the deviance command context of a requirement reference.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

    public partial class RequirementReferenceViewModel
    {
        /// <summary>
        /// Always yields exactly one id, the referenced requirement's, even when that id is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return RequirementId;
        }
	}
}
