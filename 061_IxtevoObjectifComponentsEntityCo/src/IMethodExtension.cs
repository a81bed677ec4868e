using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Const = Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// Helper that provides extra functionality for IMethod.
    /// </summary>
    public static class IMethodExtension
    {
        /// <summary>
        /// Convert a string into an IMethod model.
        /// Assumes that the string is written in the associated signature syntax of the IMethod.
        /// </summary>
        /// <param name="method">IMethod to be set.</param>
        /// <param name="session">An open session instance where entity changes should be saved. 
        /// If this is null a new session is opened and closed for this method call.</param>
        /// <param name="signature">The expression, written in signature text, associated with the method.</param>
        public static void SetSignature(this IMethod method, RiaSession session, string signature)
        {
            if (method == null)
            {
                throw new ArgumentNullException("method");
            }
            if (signature == null)
            {
                throw new ArgumentNullException("signature");
            }
            ILanguage language = LC.GetLanguage(IElementExtension.GetAssignedLanguage(method));
            IList<object> signatureTree = null;
            // Starts as METHOD and is only replaced when a later syntax parses, so it always names
            // the form that produced signatureTree.
            var languageElementType = Const.LanguageElementType.METHOD;
            // Order of attempts matters: method, then constructor, destructor and getter; the
            // first syntax that parses wins, so text valid in two forms is read as the earlier
            // one.
            bool hasSucceededRead = language.KnowsElementsOfType(Const.LanguageElementType.METHOD)
                                    && language.Parse(Const.LanguageElementType.METHOD, signature, out signatureTree);
            if (!hasSucceededRead)
            {
                // Each fallback overwrites signatureTree through its out parameter, so only the
                // tree of the last attempt is passed on.
                hasSucceededRead =
                    language.KnowsElementsOfType(Const.LanguageElementType.CONSTRUCTOR)
                    && language.Parse(Const.LanguageElementType.CONSTRUCTOR, signature, out signatureTree);
                if (hasSucceededRead)
                {
                    languageElementType = Const.LanguageElementType.CONSTRUCTOR;
                }
            }
            if (!hasSucceededRead)
            {
                hasSucceededRead =
                    language.KnowsElementsOfType(Const.LanguageElementType.DESTRUCTOR)
                    && language.Parse(Const.LanguageElementType.DESTRUCTOR, signature, out signatureTree);
                if (hasSucceededRead)
                {
                    languageElementType = Const.LanguageElementType.DESTRUCTOR;
                }
            }
            if (!hasSucceededRead)
            {
                hasSucceededRead =
                    language.KnowsElementsOfType(Const.LanguageElementType.PROPERTY_ACCESSOR)
                    && language.Parse(Const.LanguageElementType.PROPERTY_ACCESSOR, signature, out signatureTree);
                if (hasSucceededRead)
                {
                    languageElementType = Const.LanguageElementType.PROPERTY_ACCESSOR;
                }
            }
            // Reached only when none of the four forms parsed or the language knows none of them.
            if (!hasSucceededRead)
            {
                throw new Exception("Signature is not valid.");
            }
            // The detected element type is passed on so the model is rebuilt as the matching kind
            // of method.
            LC.GetLanguageComponentsServerWrapper().ReverseSignature(session, languageElementType, method, language,
                                                                     signatureTree);
        }

        /// <summary>
        /// Convert an IMethod instance into a signature text.
        /// </summary>
        /// <param name="method">The IMethod to convert into a signature.</param>
        /// <returns>Textual expression of the IMethod.</returns>
        public static string GetSignature(this IMethod method)
        {
            if (method == null)
            {
                throw new ArgumentNullException("method");
            }
            ILanguage language = LC.GetLanguage(IElementExtension.GetAssignedLanguage(method));
            // The basic element type is taken from the stored method, so generation follows what
            // the method is rather than how it was last typed.
            Const.LanguageElementType elementType = LC.GetLanguageComponentsServerWrapper()
                                                      .GetBasicLanguageElementType(method);
            string result;
            // The same combined flag is used for building the tree and generating, so both agree
            // on the signature form.
            bool success = language.Generate(elementType | Const.LanguageElementType.DECLARATION,
                                             LC.GetLanguageComponentsServerWrapper().
                                                                     ConstructSignatureTreeAsList(
                                                                         elementType | Const.LanguageElementType.DECLARATION,
                                                                         method, language), out result);
            if (!success)
            {
                throw new Exception("Cannot generate signature.");
            }
            return result;
        }
        /// <summary>
        /// builds a string for a method's return type
        /// </summary>
        public static string GetReturnTypeAsString(this IMethod method)
        {
            if (method == null)
            {
                throw new ArgumentNullException("method");
            }
            // Without a linked type the return type is read as free text from the named code, e.g.
            // a type written by hand that is not in the model.
            if (method.ReturnType == null)
            {
                return method.GetNamedCode("ReturnType").String;
            }
            else
            {
                return method.ReturnType.TechnicalName;
            }
           
        }
    }
}
