using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices
{
	/// <summary>
	/// Identifier generation prefix service for <see cref="Persona"/>.
	/// </summary>
	public class PersonaIdentifierGenerationPrefixService : IdentifierGenerationPrefixServiceBase<Persona>
	{
		/// <summary>
		/// Gets identifier generation prefix fallback for the given stereotype.
		/// </summary>
		/// <param name="stereoType">The stereotype.</param>
		/// <param name="fallbackPrefix">The fallback prefix.</param>
		/// <returns><code>true</code>, if a fallback prefix exists; otherwise <code>false</code>.</returns>
		public override bool TryGetIdentierPrefixFallback(IStereoType stereoType, out string fallbackPrefix)
		{
			// Always reports success, so personas never lack a fallback prefix.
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
			// Fixed prefix for personas; the stereotype is ignored.
			return "P";
		}
	}
}
