/*
 * Supplies the fallback identifier prefix for activities. TryGetIdentierPrefixFallback always
 * succeeds and hands out whatever the static helper returns, so every activity stereotype gets the
 * same prefix.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;

    /// <summary>
    /// Service for generation identifier prefix for a given <see cref="Activity" />.
    /// </summary>
    public class ActivityIdentifierGenerationPrefixService : IdentifierGenerationPrefixServiceBase<Activity>
    {
       /// <inheritdoc />
        public override bool TryGetIdentierPrefixFallback(IStereoType stereoType, out string fallbackPrefix)
        {
            fallbackPrefix = GetIdentierPrefixFallback(stereoType);
            return true;
        }

        /// <summary>
        /// Ignores stereoType entirely and returns the constant "AC", so it yields the same result
        /// for any input, including null.
        /// </summary>
        public static string GetIdentierPrefixFallback(IStereoType stereoType)
        {
            return "AC";
        }
    }
}
