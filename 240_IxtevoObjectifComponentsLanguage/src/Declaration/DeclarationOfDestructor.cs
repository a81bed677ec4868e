using System;
using System.Collections.Generic;

using Antlr.Runtime.Tree;

using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageClient.Declaration
{
	/// <summary>
	/// Container for a declaration of a destructor.
	/// </summary>
	public class DeclarationOfDestructor : Declaration
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DeclarationOfDestructor"/> class.
		/// </summary>
		/// <param name="language">The language this declaration is written in.</param>
		/// <param name="systemTypes">The system types of the underlying language.</param>
		public DeclarationOfDestructor(ILanguage language, IList<string> systemTypes)
			: base(LanguageElementType.DESTRUCTOR_DECLARATION, language, systemTypes)
		{
		}
		
		/// <summary>
		/// Handles the changed event of the semantic name.
		/// Does nothing for a destructor.
		/// </summary>
		/// <param name="oldName">The old semantic name.</param>
		/// <param name="newName">The new semantic name.</param>
		protected override void SemanticNameChanged(string oldName, string newName)
		{}
		
		/// <summary>
		/// Parses the specified declaration.
		/// </summary>
		/// <param name="declaration">The declaration.</param>
		/// <returns></returns>
		protected override bool Parse(string declaration)
		{
			// Parse follows the constructor pattern, but with a destructor tree walker.
			ITree tree = null;

			if (Language.KnowsElementsOfType(LanguageElementType) && ((ILanguageInternal)Language).Parse(LanguageElementType, declaration == null ? null : declaration.Trim(), out tree) && (tree != null))
			{
				Walker = new DestructorDeclTreeWalker(tree, Language);
				
				IList<string> theVisibilities = new List<string>();
				IList<string> theSpecifiers = new List<string>();
				// Modifiers that are neither visibilities nor specifiers are dropped and are lost
				// when the text is regenerated.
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

			// Before a successful parse, ToString returns an empty string.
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
				// The split keeps an empty entry when the modifier text is empty.
				Walker.Modifiers = theModifiers.Split(' ');

				// Generation errors are swallowed and give an empty result.
				try
				{
					((ILanguageInternal)Language).Generate(LanguageElementType, Walker.Tree, out declaration);
				}
				catch
				{}
			}
			return declaration.Trim();
		}
	}
}
