/*
 * Extension methods on IAttribute that turn declaration text in the attribute's assigned language
 * into changes on the attribute, rebuild that text from it, and keep its initial-value code in
 * step. Every method except SetInitialValue first resolves an ILanguage through LC from the
 * attribute's assigned language. Each then hands the work to the language components server
 * wrapper. SetSignature parses the text, trying a field declaration before a property declaration,
 * and passes the parsed tree to ReverseSignature. GetSignature goes the other way, asking the
 * wrapper for a tree built from the attribute and letting the language generate text from it.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

using Ixtevo.RiaFramework.RiaServices;

using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class IAttributeExtension
    {
        public static void SetSignature(this IAttribute attribute, RiaSession session, string signature)
        {
            // Null is rejected before any language lookup, while an empty string still goes on to
            // the parsers.
            if (signature == null)
            {
                throw new ArgumentNullException("signature");
            }

            ILanguage language = LC.GetLanguage(attribute.GetAssignedLanguage());
            IList<object> signatureTree = null;
            Boolean isAttributeSignature = false;
            Boolean isAssociationRoleSignature = false;

            // The && stops Parse from running when the language has no fields. Because this
            // attempt comes first, text that parses both ways is treated as a field.
            isAttributeSignature = language.KnowsElementsOfType(LanguageElementType.FIELD)
                                    && language.Parse(LanguageElementType.FIELD_DECLARATION, signature, out signatureTree);

            if (!isAttributeSignature)
            {
                // The property attempt runs only after the field attempt failed, and it overwrites
                // signatureTree through its out parameter.
                isAssociationRoleSignature = language.KnowsElementsOfType(LanguageElementType.PROPERTY)
                                           && language.Parse(LanguageElementType.PROPERTY_DECLARATION, signature, out signatureTree);
            }

            if (!isAttributeSignature && !isAssociationRoleSignature)
            {
                // When neither parse succeeds, the method throws before ReverseSignature is
                // reached, so the attribute is left as it was.
                throw new Exception("Signature is not valid.");
            }

            // The element type passed here is the one whose parse succeeded, so signatureTree is
            // read with the same grammar that produced it.
            LC.GetLanguageComponentsServerWrapper().ReverseSignature(session, isAttributeSignature ? LanguageElementType.FIELD_DECLARATION : LanguageElementType.PROPERTY_DECLARATION, attribute, language, signatureTree);
        }

        public static String GetSignature(this IAttribute attribute)
        {
            ILanguage language = LC.GetLanguage(attribute.GetAssignedLanguage());
            LanguageElementType variant = LC.GetLanguageComponentsServerWrapper().GetBasicLanguageElementType(attribute);
            // OR-ing the attribute's basic element type with the DECLARATION flag gives one
            // combined value, which is used both to build the tree and to generate the text below,
            // so the two steps agree.
            IList<object> signatureTree = LC.GetLanguageComponentsServerWrapper().ConstructSignatureTreeAsList(variant | LanguageElementType.DECLARATION, attribute, language);

            String signature = null;
            if (!language.Generate(variant | LanguageElementType.DECLARATION, signatureTree, out signature))
            {
                throw new Exception(string.Format("Cannot generate signature for attribute '{0}'.", attribute.Name));
            }
            return signature;
        }

        public static void SetInitialValue(this IAttribute attribute, string initialValue)
        {
            INamedCode NamedCode = attribute.GetNamedCode("Init");
            // With an existing "Init" block and empty text, the block is removed. With no block
            // and non-empty text, one is created. With no block and empty text, nothing changes.
            if (NamedCode != null && string.IsNullOrEmpty(initialValue))
            {
                NamedCode.Remove();
            }
            else if (NamedCode == null && !string.IsNullOrEmpty(initialValue))
            {
                NamedCode = attribute.CreateNamedCode("Init", true);
            }
            // This covers both an existing block being updated and one just created.
            if (NamedCode != null)
            {
                NamedCode.String = initialValue;
            }
        }

        public static String GetTypeAsString(this IAttribute attribute)
        {
            ILanguage language = LC.GetLanguage(attribute.GetAssignedLanguage());
            return LC.GetLanguageComponentsServerWrapper().GenerateType(language, attribute);
        }

        public static String GetTypeName(this IAttribute attribute)
        {
            ILanguage language = LC.GetLanguage(attribute.GetAssignedLanguage());
            return LC.GetLanguageComponentsServerWrapper().GetTypeName(language, attribute);
        }
    }
}
