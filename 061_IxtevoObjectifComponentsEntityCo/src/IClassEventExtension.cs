/*
 * Extension methods on IClassEvent that read an event declaration written in the event's assigned
 * language into the event, and rebuild that text from it. Both methods resolve the ILanguage
 * through LC from the event's assigned language. SetSignature parses the text as an event
 * declaration and gives the resulting tree to the wrapper's ReverseSignature. GetSignature asks
 * the wrapper for a tree built from the event and generates the declaration text from that tree.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

using Ixtevo.RiaFramework.RiaServices;

using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class IClassEventExtension
    {
        public static void SetSignature(this IClassEvent classEvent, RiaSession session, string signature)
        {
            if (signature == null)
            {
                throw new ArgumentNullException("signature");
            }

            ILanguage language = LC.GetLanguage(classEvent.GetAssignedLanguage());
            IList<object> signatureTree = null;

            // Parsing is tried only when the language knows events. A language without events and
            // text that fails to parse both end in the same exception, with the event left
            // unchanged.
            if (!(language.KnowsElementsOfType(LanguageElementType.EVENT)
              && language.Parse(LanguageElementType.EVENT_DECLARATION, signature, out signatureTree)))
            {
                throw new Exception("Signature is not valid.");
            }

            LC.GetLanguageComponentsServerWrapper().ReverseSignature(session, LanguageElementType.EVENT_DECLARATION, classEvent, language, signatureTree);
        }

        public static String GetSignature(this IClassEvent classEvent)
        {
            ILanguage language = LC.GetLanguage(classEvent.GetAssignedLanguage());
            String signature = null;

            // The same EVENT_DECLARATION type both builds the tree and drives generation. If
            // generation fails, the exception gives no event name, unlike the attribute version.
            if (!language.Generate(LanguageElementType.EVENT_DECLARATION, LC.GetLanguageComponentsServerWrapper().ConstructSignatureTreeAsList(LanguageElementType.EVENT_DECLARATION, classEvent, language), out signature))
            {
                throw new Exception("Cannot generate signature.");
            }
            return signature;
        }
    }
}
