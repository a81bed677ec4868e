using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Const = Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// Helper that provides extra functionality for IEnumeration.
    /// </summary>
    public static class IEnumerationExtension
    {
        /// <summary>
        /// Convert a string into an IEnumeration model.
        /// Assumes that the string is written in the associated signature syntax of the IEnumeration.
        /// </summary>
        /// <param name="enumeration">IEnumeration to be set.</param>
        /// <param name="session">An open session instance where entity changes should be saved. 
        /// If this is null a new session is opened and closed for this method call.</param>
        /// <param name="signature">The expression, written in signature text, associated with the method.</param>
        public static void SetDeclaration(this IEnumeration enumeration, RiaSession session, string signature)
        {
            if (signature == null)
            {
                throw new ArgumentNullException("signature");
            }
            // The language comes from the element's own assignment, so the same text can parse
            // differently for enumerations assigned to different languages.
            ILanguage language = LC.GetLanguage(IElementExtension.GetAssignedLanguage(enumeration));
            IList<object> signatureTree = null;
            // Parse is only attempted when the language declares textual enumerations; otherwise
            // signatureTree stays null and the call fails below.
            bool isEnumeration = language.KnowsElementsOfType(Const.LanguageElementType.ENUMERATION)
                                 && language.Parse(Const.LanguageElementType.ENUMERATION, signature,
                                                   out signatureTree);
            // A parse failure and a language without textual enumerations both end here with the
            // same exception, so callers cannot tell them apart.
            if (!isEnumeration)
            {
                throw new Exception("Signature is not valid.");
            }
            // The model is only changed after a successful parse, so an invalid signature leaves
            // the enumeration untouched.
            LC.GetLanguageComponentsServerWrapper()
              .ReverseSignature(session, Const.LanguageElementType.ENUMERATION, enumeration, language, signatureTree);
        }

        /// <summary>
        /// Convert an IEnumeration instance into a signature text.
        /// </summary>
        /// <param name="enumeration">IEnumeration.</param>
        /// <returns>Textual expression of the IEnumeration.</returns>
        public static string GetDeclaration(this IEnumeration enumeration)
        {
            ILanguage language = LC.GetLanguage(IElementExtension.GetAssignedLanguage(enumeration));
            string result;
            bool success = language.Generate(Const.LanguageElementType.ENUMERATION,
                                             LC.GetLanguageComponentsServerWrapper().
                                                ConstructSignatureTreeAsList(Const.LanguageElementType.ENUMERATION,
                                                                             enumeration, language), out result);
            // A failed generation throws rather than returning null or an empty string, so callers
            // always get usable text or an exception.
            if (!success)
            {
                throw new Exception("Cannot generate signature.");
            }
            return result;
        }

        /// <summary>
        /// Creates an enumeration value and adds it to the enumeration.
        /// </summary>
        /// <param name="enumeration">The parent IEnumeration.</param>
        /// <param name="session">An open session instance where entity changes should be saved.</param>
        /// <param name="name">The name of the value.</param>
        /// <param name="technicalName">The technical name of the value.</param>
        /// <param name="value">The actual value.</param>
        /// <returns>The IEnumerationValue that was created.</returns>
        public static IEnumerationValue CreateEnumerationValue(this IEnumeration enumeration, RiaSession session,
                                                               string name, string technicalName, string value)
        {
            // Name and technical name are checked before anything is created, so bad input never
            // leaves a half-built value owned by the enumeration.
            if (name == "" || name == null)
            {
                throw new ArgumentException("Name must not be null or empty.");
            }
            if (technicalName == "" || technicalName == null)
            {
                throw new ArgumentException("TechnicalName must not be null or empty.");
            }
            IEnumerationValue enumeValue = new IEnumerationValue {Owner = enumeration};
            enumeValue.Name = name;
            enumeValue.TechnicalName = technicalName;
            enumeValue.Value = value;
            // The stereotype is set before saving so the value is stored already typed as an
            // enumeration value.
            enumeValue.SetTargetStereoType(session, "EnumerationValue");
            session.SaveOrUpdate(enumeValue);
            return enumeValue;
        }
    }
}
