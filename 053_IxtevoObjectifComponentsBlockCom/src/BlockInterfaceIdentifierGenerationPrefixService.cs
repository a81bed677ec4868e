/*
 * Supplies "INTERFACE" as the identifier prefix fallback for BlockInterface entities. The
 * stereotype is never read, so TryGetIdentierPrefixFallback returns true with that same value for
 * any input, and the static getter serves callers without an instance.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices
{
	public class BlockInterfaceIdentifierGenerationPrefixService : IdentifierGenerationPrefixServiceBase<BlockInterface>
	{
		public override bool TryGetIdentierPrefixFallback(IStereoType stereoType, out string fallbackPrefix)
		{
			fallbackPrefix = GetIdentierPrefixFallback(stereoType);
			return true;
		}

		public static string GetIdentierPrefixFallback(IStereoType stereoType)
		{
			return "INTERFACE";
		}
	}
}
