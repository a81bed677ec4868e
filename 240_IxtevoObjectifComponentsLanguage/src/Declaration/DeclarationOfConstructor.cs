using System;
using System.Collections.Generic;

using Antlr.Runtime.Tree;

using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageClient.Declaration
{
	/// <summary>
	/// Container for a declaration of a constructor.
	/// </summary>
	public class DeclarationOfConstructor : Declaration
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DeclarationOfConstructor"/> class.
		/// </summary>
		/// <param name="language">The language this declaration is written in.</param>
		/// <param name="systemTypes">The system types of the underlying language.</param>
		public DeclarationOfConstructor(ILanguage language, IList<string> systemTypes)
			: base(LanguageElementType.CONSTRUCTOR_DECLARATION, language, systemTypes)
		{
		}


		/// <summary>
		/// A constructor keeps no separate name, so a change of the semantic name needs no action
		/// here.
		/// </summary>
		protected override void SemanticNameChanged(string oldName, string newName)
		{}		

		/// <summary>
		/// Parses the specified declaration.
		/// </summary>
		/// <param name="declaration">The declaration.</param>
		/// <returns></returns>
		protected override bool Parse(string declaration)
		{
			ITree tree = null;
			
			// The short-circuit order matters. The parser is only called for element types the
			// language knows, and a successful parse that yields no tree still counts as a
			// failure.
			if (Language.KnowsElementsOfType(LanguageElementType) && ((ILanguageInternal)Language).Parse(LanguageElementType, declaration == null ? null : declaration.Trim(), out tree) && (tree != null))
			{
				Walker = new ConstructorDeclTreeWalker(tree, Language);
				
				IList<string> theVisibilities = new List<string>();
				IList<string> theSpecifiers = new List<string>();
				// Each modifier goes to at most one group, with visibilities checked first. A
				// modifier known to neither mask is dropped and will be missing from the
				// regenerated text.
				foreach (string modifier in Walker.Modifiers)
				{
					if (Visibilities.ContainsModifier(modifier))
					{
						theVisibilities.Add(modifier);
					}
					else if (Specifiers.ContainsModifier(modifier))
					{
						theSpecifiers.Add(modifier);
					}
				}
				Visibilities.SelectedBitmask = Visibilities.ToBitmask(theVisibilities);
				Specifiers.SelectedBitmask = Specifiers.ToBitmask(theSpecifiers);
				return true;
			}
			return false;	
		}
		
		/// <summary>
		/// Converts <see langword="this" /> to a readable string.
		/// </summary>
		/// <returns>
		/// <see langword="This" /> as a string.
		/// </returns>
		protected override string InternalToString()
		{
			string declaration = string.Empty;
			
			// Before the first successful parse there is no tree to regenerate from, so the result
			// is empty.
			if (Walker != null)
			{
				string theModifiers = string.Empty;
				theModifiers += Visibilities;
				if (Specifiers.ToString() != string.Empty)
				{
					if (theModifiers != string.Empty)
					{
						theModifiers += " ";
					}
					
					theModifiers += Specifiers;
				}
				// When both masks are empty, the split yields a single empty string rather than an
				// empty array.
				Walker.Modifiers = theModifiers.Split(' ');

				// A generation failure is swallowed and leaves the declaration empty, so ToString
				// never throws.
				try
				{
					((ILanguageInternal)Language).Generate(LanguageElementType, Walker.Tree, out declaration);
				}
				catch
				{}
			};

			return declaration.Trim();
		}
	}
}
