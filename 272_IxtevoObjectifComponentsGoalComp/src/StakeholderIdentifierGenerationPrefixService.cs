/*
 * Supplies the fallback identifier prefix for Stakeholder artefacts to
 * IdentifierGenerationPrefixServiceBase.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalServices
{
    public class StakeholderIdentifierGenerationPrefixService : IdentifierGenerationPrefixServiceBase<Stakeholder>
    {
        #region overrides

        /// <summary>
        /// This method always succeeds and never returns false, because the prefix comes from
        /// GetIdentierPrefixFallback.
        /// </summary>
        public override bool TryGetIdentierPrefixFallback(IStereoType stereoType, out string fallbackPrefix)
        {
            fallbackPrefix = GetIdentierPrefixFallback(stereoType);
            return true;
        }

        #endregion overrides

        #region public Methods

        /// <summary>
        /// Returns the constant "SH" for every stereotype, including null, since stereoType is
        /// never read. Being static, it can be called without an instance.
        /// </summary>
        public static string GetIdentierPrefixFallback(IStereoType stereoType)
        {
            return "SH";
        }

        #endregion public Methods
    }
}
