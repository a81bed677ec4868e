/*
 * Extension methods that move an IClassProperty between declaration text and model form, using the
 * language resolved from its assigned language through LC. SetSignature parses text and hands the
 * parse tree to the server wrapper's ReverseSignature, and GetSignature builds a tree from the
 * property and generates text from it. CreateStdAttribute links the property to a backing
 * attribute named after its technical name, reusing one on the parent class when it exists.
 * SetAttribute replaces that link and removes a previous standard attribute.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public static class IClassPropertyExtension
	{
		public static void SetSignature(this IClassProperty classProperty, RiaSession session, string signature)
		{
			if (signature == null)
				throw new ArgumentNullException("signature");

			ILanguage lang = LC.GetLanguage(classProperty.GetAssignedLanguage());
			IList<object> tree = null;
			bool isProperty = false;
			bool isReference = false;
			// The property parse is tried first, and the indexer parse runs only if it fails.
			// Whichever one succeeds decides the declaration type passed to ReverseSignature, and
			// a language that knows neither element type rejects the signature.
			isProperty = lang.KnowsElementsOfType(LanguageElementType.PROPERTY) && lang.Parse(LanguageElementType.PROPERTY_DECLARATION, signature, out tree);
			if (!isProperty)
				isReference = lang.KnowsElementsOfType(LanguageElementType.INDEXER) && lang.Parse(LanguageElementType.INDEXER_DECLARATION, signature, out tree);

			if (!isProperty && !isReference)
				throw new Exception("Signature is not valid.");

			LC.GetLanguageComponentsServerWrapper().ReverseSignature(session, (isProperty ? LanguageElementType.PROPERTY_DECLARATION : LanguageElementType.INDEXER_DECLARATION), classProperty, lang, tree);
		}

		public static string GetSignature(this IClassProperty classProperty)
		{
			ILanguage lang = LC.GetLanguage(classProperty.GetAssignedLanguage());
			LanguageElementType type = LC.GetLanguageComponentsServerWrapper().GetBasicLanguageElementType(classProperty);
			string signature = null;
			// OR-ing DECLARATION onto the basic element type selects the declaration form. The
			// same combined value is passed to both tree construction and generation, so the two
			// calls agree on the element kind.
			if (!lang.Generate(type | LanguageElementType.DECLARATION, LC.GetLanguageComponentsServerWrapper().ConstructSignatureTreeAsList(type | LanguageElementType.DECLARATION, classProperty, lang), out signature))
				throw new Exception("Cannot generate signature.");
			return signature;
		}

		/// <summary>
		/// Create or update STD attribute, set it to the passed classProperty and set StdAttributeFlag to true.
		/// </summary>
		public static void CreateStdAttribute(this IClassProperty classProperty, RiaSession session )
		{
			string stdAttributeTechnicalName = CreateStdAttributeTechnicalName(classProperty);

			// If the property already points at an attribute with the expected name, nothing is
			// looked up or created and only the flag below is set.
			if (classProperty.Attribute == null || classProperty.Attribute.TechnicalName != stdAttributeTechnicalName)
			{
				var stdAttribute = classProperty.Parent.Attributes.Where(a=>a.TechnicalName == stdAttributeTechnicalName).FirstOrDefault();

				if (stdAttribute == null)
				{
					// The code is the generated type followed by the name, so a type string of int
					// and a name of _count give "int _count".
					string attributeCode = String.Format("{0} {1}", classProperty.GetTypeAsString(), stdAttributeTechnicalName);
					stdAttribute = classProperty.Parent.CreateOrUpdateAttributeByCode(session, classProperty.Name, attributeCode);

					if (stdAttribute == null)
						throw new Exception(string.Format("Failed to create std. attribute for property {0} in class {1}", classProperty.Name, classProperty.Parent.Name));

					// Access is set only on a newly created attribute; an existing one found on
					// the parent keeps its own access type.
					stdAttribute.AccessType = AccessRight.ACCESS_DEFAULT;
				}

				classProperty.Attribute = stdAttribute;
			}

			classProperty.StdAttribute = true;
		}

        /// <summary>
        /// Set attribute to the passed classProperty and update StdAttributeFlag according to isStdAttribute parameter.
        /// </summary>
        /// <remarks>
        /// This method cleans up existing standard attributes by removing them from the model.
        /// </remarks>
        public static void SetAttribute(this IClassProperty classProperty, IAttribute attribute, bool isStdAttribute)
		{
			// Requires Attribute to be non-null whenever StdAttribute is true, and attribute to be
			// non-null. The old attribute is removed only when it was standard and the new one has
			// a different Name.
			if (classProperty.StdAttribute && attribute.Name != classProperty.Attribute.Name)
				classProperty.Attribute.Remove();
			classProperty.Attribute = attribute;
			classProperty.StdAttribute = isStdAttribute;
		}

		private static string CreateStdAttributeTechnicalName(IClassProperty classProperty)
		{
			// Lowercases the first character and prefixes an underscore, so "Count" becomes
			// "_count". TechnicalName must be non-empty for the Substring calls.
			return String.Format("_{0}{1}", classProperty.TechnicalName.Substring(0, 1).ToLower(), classProperty.TechnicalName.Substring(1, classProperty.TechnicalName.Length - 1));
		}

		public static string GetTypeAsString(this IClassProperty classProperty)
		{
			ILanguage lang = LC.GetLanguage(classProperty.GetAssignedLanguage());
			return LC.GetLanguageComponentsServerWrapper().GenerateType(lang, classProperty);
		}

        public static string GetTypeName(this IClassProperty classProperty)
		{
			ILanguage lang = LC.GetLanguage(classProperty.GetAssignedLanguage());
			return LC.GetLanguageComponentsServerWrapper().GetTypeName(lang, classProperty);
		}
	}
}
