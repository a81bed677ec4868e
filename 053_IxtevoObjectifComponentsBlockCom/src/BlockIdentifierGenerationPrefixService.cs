/*
 * Gives Block entities the fixed identifier prefix fallback "BLOCK"; the stereotype argument is
 * never read, so every input, null included, gets the same prefix and the Try method always
 * reports success.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices
{
	public class BlockIdentifierGenerationPrefixService : IdentifierGenerationPrefixServiceBase<Block>
	{
		public override bool TryGetIdentierPrefixFallback(IStereoType stereoType, out string fallbackPrefix)
		{
			fallbackPrefix = GetIdentierPrefixFallback(stereoType);
			return true;
		}

		public static string GetIdentierPrefixFallback(IStereoType stereoType)
		{
			return "BLOCK";
		}
	}
}
