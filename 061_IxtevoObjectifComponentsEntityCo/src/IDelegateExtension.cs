/*
 * Extension methods that convert an IDelegate's signature between declaration text and model form
 * through the language resolved from its assigned language. SetSignature rejects null and any text
 * that cannot be parsed as a delegate declaration, then passes the tree to ReverseSignature.
 * GetSignature builds a tree from the delegate and generates the declaration text, throwing if
 * generation fails.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public static class IDelegateExtension
	{
		public static void SetSignature(this IDelegate _delegate, RiaSession session, string signature)
		{
			if (signature == null)
				throw new ArgumentNullException("signature");

			ILanguage lang = LC.GetLanguage(_delegate.GetAssignedLanguage());
			IList<object> tree = null;
			// The parse is attempted only when the language knows delegates, so a language without
			// them rejects every signature with the same exception.
			if (!(lang.KnowsElementsOfType(LanguageElementType.DELEGATE) && lang.Parse(LanguageElementType.DELEGATE_DECLARATION, signature, out tree)))
				throw new Exception("Signature is not valid.");

			LC.GetLanguageComponentsServerWrapper().ReverseSignature(session, LanguageElementType.DELEGATE_DECLARATION, _delegate, lang, tree);
		}

		public static string GetSignature(this IDelegate _delegate)
		{
			ILanguage lang = LC.GetLanguage(_delegate.GetAssignedLanguage());
			string signature = null;
			if (!lang.Generate(LanguageElementType.DELEGATE_DECLARATION, LC.GetLanguageComponentsServerWrapper().ConstructSignatureTreeAsList(LanguageElementType.DELEGATE_DECLARATION, _delegate, lang), out signature))
				throw new Exception("Cannot generate signature.");
			return signature;
		}
	}
}
