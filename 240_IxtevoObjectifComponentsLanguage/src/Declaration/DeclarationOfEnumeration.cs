using System;
using System.Collections.Generic;

using Antlr.Runtime.Tree;

using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageClient.Declaration
{
	/// <summary>
	/// Container for a declaration of an enumeration.
	/// </summary>
	public class DeclarationOfEnumeration : Declaration
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DeclarationOfEnumeration"/> class.
		/// </summary>
		/// <param name="language">The language this declaration is written in.</param>
		/// <param name="systemTypes">The system types of the underlying language.</param>
		public DeclarationOfEnumeration(ILanguage language, IList<string> systemTypes)
			: base(LanguageElementType.ENUMERATION_DECLARATION, language, systemTypes)
		{
		}
		
		/// <summary>
		/// Handles the changed event of the semantic name.
		/// Changes the name of the enumeration if necessary
		/// </summary>
		/// <param name="oldName">The old semantic name.</param>
		/// <param name="newName">The new semantic name.</param>
		protected override void SemanticNameChanged(string oldName, string newName)
		{
			// The name lives only in the parsed walker, so renaming does nothing until a
			// successful parse has created one.
			if (Walker == null)
			{
				return;
			}

			// Null names are mapped to empty before conversion, so ToIdentifier never receives
			// null here.
			string curOldName = this.Language.ToIdentifier(this.LanguageElementType, oldName == null ? string.Empty : oldName);
			string curNewName = this.Language.ToIdentifier(this.LanguageElementType, newName == null ? string.Empty : newName);
			// The rename applies only if the walker name still matches the old semantic name, so a
			// name the user has edited is kept.
			if (string.Equals(curOldName, this.Walker.Name))
			{
				this.Walker.Name =  curNewName;
			}
		}

		/// <summary>
		/// Parses the specified declaration.
		/// </summary>
		/// <param name="declaration">The declaration.</param>
		/// <returns></returns>
		protected override bool Parse(string declaration)
		{
			ITree tree = null;
			
			if (Language.KnowsElementsOfType(LanguageElementType) && ((ILanguageInternal)Language).Parse(LanguageElementType, declaration == null ? null : declaration.Trim(), out tree) && (tree != null))
			{
				Walker = new EnumerationDeclTreeWalker(tree, Language);
				
				IList<string> theVisibilities = new List<string>();
				IList<string> theSpecifiers = new List<string>();
				// Modifiers that are neither visibilities nor specifiers are discarded.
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
			
			// With no parsed walker there is nothing to generate, and the result is empty.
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
				// The walker's modifiers are replaced by the current mask selection before the
				// tree is generated.
				Walker.Modifiers = theModifiers.Split(' ');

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
