using System;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageServer.ParserExtensions
{
	/// <summary>Extensions to TreeWalkerReverseOptions. The enum is marked with [Flags], so these extensions don't add a lot.</summary>
	public static class TreeWalkerReverseOptionsExtensions
	{
		/// <summary>Returns whether the option is included. Simple bitwise operator wrapper.</summary>
		public static bool Includes(this TreeWalkerReverseOptions options, TreeWalkerReverseOptions option)
		{
			// All bits of option must be set, so a combined option only matches when every flag is
			// present; a zero option always returns true.
			return (Convert.ToInt32(options) & Convert.ToInt32(option)) == Convert.ToInt32(option);
		}
	}
}
