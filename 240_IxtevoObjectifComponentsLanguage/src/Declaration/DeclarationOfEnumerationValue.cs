using System;
using System.Collections.Generic;

using Antlr.Runtime.Tree;

using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageClient.Declaration
{
	/// <summary>
	/// Container for a declaration of a constant value of an enumeration.
	/// </summary>
	public class DeclarationOfEnumerationValue : Declaration
	{
		/// <summary>
		/// Contains the name af the constant.
		/// </summary>
		private string name = string.Empty;
		/// <summary>
		/// Gets or sets the name of the constant.
		/// Raises an event, if the specified name is not equal to the current one.
		/// </summary>
		/// <value>The name of the constant.</value>
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				// Setting an equal value raises no notification.
				if (name != value)
				{
					name = value;
					this.FirePropertyChanged("DeclarationAsString");
				}
			}
		}

		/// <summary>
		/// Contains the initializing value of the constant.
		/// </summary>
		private string init = string.Empty;
		/// <summary>
		/// Gets or sets the initializing value of the constant.
		/// Raises an event, if the specified initializing value is not equal to the current one.
		/// </summary>
		/// <value>The initializing value.</value>
		public string Init
		{
			get
			{
				return init;
			}
			set
			{
				if (init != value)
				{
					init = value;
					this.FirePropertyChanged("DeclarationAsString");
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DeclarationOfEnumerationValue"/> class.
		/// </summary>
		/// <param name="language">The language this declaration is written in.</param>
		/// <param name="systemTypes">The system types of the surrounding language.</param>
		public DeclarationOfEnumerationValue (ILanguage language, IList<string> systemTypes)
			: base(LanguageElementType.ENUMERATION_VALUE_DECLARATION, language, systemTypes)
		{
		}

		/// <summary>
		/// Handles the changed event when the semantic name was changed.
		/// </summary>
		/// <param name="oldName">The old declared semantic name.</param>
		/// <param name="newName">The new declared semantic name.</param>
		protected override void SemanticNameChanged(string oldName, string newName)
		{
			// The name follows the semantic name only while it still equals the identifier form of
			// the old one. Unlike in the enumeration, oldName is passed here without a null check.
			if (this.Language.ToIdentifier(this.LanguageElementType, oldName).Equals(this.Name == null ? string.Empty : this.Name))
			{
				this.Name = this.Language.ToIdentifier(this.LanguageElementType, newName);
			}
		}
		
		/// <summary>
		/// Parses the specified declaration.
		/// Populates <see cref="Name"/> and <see cref="Init"/>.
		/// </summary>
		/// <param name="declaration">Declaration.</param>
		/// <returns>A value indiciating the parse status of this instance.</returns>
		protected override bool Parse(string declaration)
		{
			ITree tree = null;
			// An enumeration value carries no modifiers, so only the name and the initializer are
			// taken from the tree.
			if (Language.KnowsElementsOfType(LanguageElementType) && ((ILanguageInternal)Language).Parse(LanguageElementType, declaration == null ? null : declaration.Trim(), out tree) && (tree != null))
			{
				EnumerationValueDeclTreeWalker enumerationValueDeclTW = new EnumerationValueDeclTreeWalker(tree, Language);
				this.Name = enumerationValueDeclTW.Name;
				this.Init = enumerationValueDeclTW.Init;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Converts this instance to a human readable string.
		/// </summary>
		/// <returns>This instance as a string</returns>
		protected override string InternalToString()
		{
			// The tree is rebuilt from the stored name and initializer, so this works without a
			// prior parse.
			EnumerationValueDeclTreeWalker enumerationValueDeclTW = new EnumerationValueDeclTreeWalker(null, Language);
			
			enumerationValueDeclTW.Name = this.Name;
			enumerationValueDeclTW.Init = this.Init;

			string declaration = string.Empty;
			try
			{
				((ILanguageInternal)Language).Generate(LanguageElementType, enumerationValueDeclTW.Tree, out declaration);
			}
			catch
			{}
			// This result is not trimmed, unlike the other declaration kinds, and null is mapped
			// to empty.
			return declaration == null ? string.Empty : declaration;
		}
	}
}
