/*
 * Supplies the identifier prefix for ValueStream entities when no other prefix is found. The
 * fallback is always "VS", whatever stereotype is passed, and the Try method always reports
 * success.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
    public class ValueStreamIdentifierGenerationPrefixService :
        IdentifierGenerationPrefixServiceBase<ValueStream>
    {
        public override bool TryGetIdentierPrefixFallback(IStereoType stereoType, out string fallbackPrefix)
        {
            fallbackPrefix = GetIdentierPrefixFallback(stereoType);
            return true;
        }

        public static string GetIdentierPrefixFallback(IStereoType stereoType)
        {
            return "VS";
        }
    }
}
