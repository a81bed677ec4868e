using System;
using System.Collections.Generic;

using Antlr.Runtime.Tree;

using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageClient.Declaration
{
	/// <summary>
	/// Container for a declaration of a delegate.
	/// </summary>
	public class DeclarationOfDelegate : Declaration
	{
		/// <summary>
		/// The name of the delegate.
		/// </summary>
		private string name = string.Empty;
		
		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
				FirePropertyChanged("DeclarationAsString");
			}
		}
		
		/// <summary>
		/// The return type of the delegate.
		/// </summary>
		private ReturnTypeTreeWalker returnType = null;
		
		/// <summary>
		/// Gets the return type.
		/// </summary>
		/// <value>The return type.</value>
		public ReturnTypeTreeWalker ReturnType
		{
			get
			{
				return returnType;
			}
			set
			{
				returnType = value;
				FirePropertyChanged("DeclarationAsString");
			}
		}
		
		/// <summary>
		/// Contains the parameters of the delegate.
		/// </summary>
		private IList<ParameterTreeWalker> parameters = new List<ParameterTreeWalker>();
		
		/// <summary>
		/// Gets the Parameters.
		/// </summary>
		/// <value>The Parameters.</value>
		public IList<ParameterTreeWalker> Parameters
		{
			get
			{
				return parameters;
			}
			set
			{
				parameters = value;
				FirePropertyChanged("DeclarationAsString");
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DeclarationOfDelegate"/> class.
		/// </summary>
		/// <param name="language">The language the declaration is written in.</param>
		/// <param name="systemTypes">The system types of the surrounding language.</param>
		public DeclarationOfDelegate(ILanguage language, IList<string> systemTypes)
			: base(LanguageElementType.DELEGATE_DECLARATION, language, systemTypes)
		{
		}


		/// <summary>
		/// Handles the changed event of the semantic name.
		/// Changes the name of the delegate if necessary
		/// </summary>
		/// <param name="oldName">The old semantic name.</param>
		/// <param name="newName">The new semantic name.</param>
		protected override void SemanticNameChanged(string oldName, string newName)
		{
			// The name is renamed only when it still equals the identifier form of the old
			// semantic name. A name the user has edited by hand is therefore kept.
			if (this.Language.ToIdentifier(this.LanguageElementType, oldName).Equals(this.Name == null ? string.Empty : this.Name))
			{
				this.Name = this.Language.ToIdentifier(this.LanguageElementType, newName);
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
			
			if (this.Language.KnowsElementsOfType(this.LanguageElementType) && ((ILanguageInternal)this.Language).Parse(this.LanguageElementType, declaration == null ? null : declaration.Trim(), out tree) && (tree != null))
			{
				// The walker is used only to extract the parts. InternalToString builds a fresh
				// walker from the stored properties instead.
				DelegateDeclTreeWalker delegateDeclTW = new DelegateDeclTreeWalker(tree, this.Language);
				
				IList<string> theVisibilities = new List<string>();
				IList<string> theSpecifiers = new List<string>();
				foreach (string modifier in delegateDeclTW.Modifiers)
				{
					if (this.Visibilities.ContainsModifier(modifier))
					{
						theVisibilities.Add(modifier);
					}
					else if (this.Specifiers.ContainsModifier(modifier))
					{
						theSpecifiers.Add(modifier);
					}
				}
				this.Visibilities.SelectedBitmask = this.Visibilities.ToBitmask(theVisibilities);
				this.Specifiers.SelectedBitmask = this.Specifiers.ToBitmask(theSpecifiers);
				
				// Each assignment raises DeclarationAsString.
				this.ReturnType = delegateDeclTW.ReturnType;
				this.Name = delegateDeclTW.Name;
				this.Parameters = delegateDeclTW.Parameters;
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
			// The tree is rebuilt from the stored parts without a parsed tree, so this also works
			// before any parse.
			DelegateDeclTreeWalker delegateDeclTW = new DelegateDeclTreeWalker(null, this.Language);

			string theModifiers = string.Empty;
			theModifiers += this.Visibilities;
			if (this.Specifiers.ToString() != string.Empty)
			{
				if (theModifiers != string.Empty)
				{
					theModifiers += " ";
				}

				theModifiers += this.Specifiers;
			}

			delegateDeclTW.Name = this.Name;
			delegateDeclTW.ReturnType = this.ReturnType;
			// The modifiers are trimmed before splitting, but with no modifiers at all the split
			// still yields one empty string.
			delegateDeclTW.Modifiers = theModifiers.Trim().Split(' ');
			delegateDeclTW.Parameters = this.Parameters;

			// Generate is not wrapped in a try block here, unlike the other declaration kinds, so
			// its exceptions reach ToString.
			string declaration = string.Empty;
			((ILanguageInternal)this.Language).Generate(this.LanguageElementType, delegateDeclTW.Tree, out declaration);

			return declaration.Trim();
		}		
	}
}
