using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalServices
{
    /// <summary>
    /// <para>
    /// IdentifierGenerationPrefixService implementation for GoalElement.
    /// </para>
    /// </summary>
    /// <remarks>
    /// Be sure that used identifier templates does not contain tokens
    /// following this token: "{StereoType:Prefix}". This token is
    /// used as prefix of GoalIdentifierGenerationPrefixService service.
    /// This token is replaced by IdentifierGenerationManager
    /// with actual prefix. Moreover the order of token replacement
    /// is determined by name of following token. GoalIdentifierGenerationPrefixService
    /// prefix is inserted in first place and each following token is
    /// replaced with actual value after the first token.
    /// </remarks>
    public class GoalIdentifierGenerationPrefixService : IdentifierGenerationPrefixServiceBase<Goal>
    {
        /// <summary>
        /// Returns a dummy fallback identifier prefix.
        /// </summary>
        /// <param name="stereoType">The stereo type</param>
        /// <param name="fallbackPrefix">[out] The dummy fallback identifier prefix.</param>
        /// <returns>A value indicating whether this operation is successful. This is always TRUE.</returns>
        public override bool TryGetIdentierPrefixFallback(EntityComponent.Entities.IStereoType stereoType, out string fallbackPrefix)
        {
            // This always returns true. The static fallback yields a non-null prefix for every
            // stereotype, so callers never see a failed lookup from this override.
            fallbackPrefix = GetIdentierPrefixFallback(stereoType);
            return true;
        }

        /// <summary>
        /// Returns always a dummy fallback identifier prefix because no stereotype
        /// of Goal is parametrized at the moment.
        /// </summary>
        /// <param name="stereoType">The stereo type.</param>
        /// <returns>The fallback identifier prefix</returns>
        public static string GetIdentierPrefixFallback(EntityComponent.Entities.IStereoType stereoType)
        {
            // BusinessGoal and every stereotype derived from it map to "BG". For example, a
            // sub-stereotype of BusinessGoal also gets "BG".
            if (stereoType.IsStereotypeOrSubStereotypeOf("BusinessGoal"))
            {
                return "BG";
            }

            // Every other stereotype gets "GO", including a plain goal stereotype.
            return "GO";
        }
    }
}
