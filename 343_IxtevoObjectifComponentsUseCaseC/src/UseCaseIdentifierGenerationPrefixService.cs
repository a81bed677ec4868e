using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices
{
	/// <summary>
	/// Identifier generation prefix service for <see cref="IUseCase"/>.
	/// </summary>
	public class UseCaseIdentifierGenerationPrefixService : IdentifierGenerationPrefixServiceBase<IUseCase>
	{
		/// <summary>
		/// Gets identifier generation prefix fallback for the given stereotype.
		/// </summary>
		/// <param name="stereoType">The stereotype.</param>
		/// <param name="fallbackPrefix">The fallback prefix.</param>
		/// <returns><code>true</code>, if a fallback prefix exists; otherwise <code>false</code>.</returns>
		public override bool TryGetIdentierPrefixFallback(IStereoType stereoType, out string fallbackPrefix)
		{
			// Always succeeds, so every use case stereotype, including null, gets a fallback.
			fallbackPrefix = GetIdentierPrefixFallback(stereoType);
			
			return true;
		}

		/// <summary>
		/// Gets identifier prefix fallback for the given stereoType.
		/// </summary>
		/// <param name="stereoType">The stereoType.</param>
		/// <returns>Fallback prefix.</returns>
		public static string GetIdentierPrefixFallback(IStereoType stereoType)
		{
			// Fixed two-letter prefix for use cases; the stereotype is ignored.
			return "UC";
		}
	}
}
