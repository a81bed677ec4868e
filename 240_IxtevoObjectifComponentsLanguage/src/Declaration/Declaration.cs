using System;
using System.Collections.Generic;
using Antlr.Runtime.Tree;
using System.ComponentModel;

using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageClient.Declaration
{
	/// <summary>
	/// Base for the editable declaration of one kind of language element. It stores the visible
	/// text, parses it into parts through the language, and rebuilds the text from those parts.
	/// Derived classes choose the element kind and do the element specific parsing and generation.
	/// </summary>
	public abstract class Declaration : INotifyPropertyChanged
	{
		/// <summary>
		/// The language specific tokens on this declaration.
		/// </summary>
		private SyntaxTokens syntaxTokens = null;

		/// <summary>
		/// Remembers the declared semantic name.
		/// </summary>
		private string semanticName = string.Empty;

		/// <summary>
		/// Gets or sets the declared semantic name, validates it with respect to the underlying language.
		/// Raises an event, if the declared semantic name was changed.
		/// </summary>
		/// <value>The declared semantic name.</value>
		public string SemanticName
		{
			get
			{
				return semanticName;
			}
			set
			{
				if (semanticName != value)
				{	
					// The old name is kept before the field is overwritten so that derived classes
					// can compare it with their current identifier and rename only when the two
					// still match.
					string oldName = semanticName ;
					semanticName = value;
					// The derived hook runs before the notifications so that bound views read the
					// updated name and text.
					SemanticNameChanged(oldName, value);
					FirePropertyChanged("DeclarationAsString");
					// Validity depends on the semantic name when ValidateSemanticName is set, so
					// an empty name turns the declaration invalid.
					FirePropertyChanged("IsValid");
				}
			}
		}
		/// <summary>
		/// Called when the semantic name was changed.
		/// Implement to match your needs.
		/// </summary>
		/// <param name="oldName">The old declared semantic name.</param>
		/// <param name="newName">The new declared semantic name.</param>
		protected abstract void SemanticNameChanged(string oldName, string newName);


		/// <summary>
		/// Helper to initialize the default values.
		/// </summary>
		/// <param name="languageElementType">Bitmask indicating a supported language element, see <see cref="LanguageElementType"/>.</param>
		/// <param name="language">The language implementation knowing the language specific elements.</param>
		/// <param name="systemTypes">The sytem data types of the underlying language.</param>
		private void Init(LanguageElementType languageElementType, ILanguage language, IList<string> systemTypes)
		{
			// Semantic name validation is on by default. Callers that allow unnamed declarations
			// must switch it off after construction.
			ValidateSemanticName = true;
			LanguageElementType = languageElementType;
			Language = language;
			// The visibility and specifier masks come from the language for this element type.
			// Parse later writes the selected bits into these same objects.
			Visibilities = language.GetVisibilities(languageElementType);
			Specifiers = language.GetSpecifiers(languageElementType);
			SystemTypes = systemTypes;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="languageElementType">Bitmask indicating a supported language element, see <see cref="LanguageElementType"/>.</param>
		/// <param name="language">The language implementation knowing the language specific elements.</param>
		public Declaration(LanguageElementType languageElementType, ILanguage language)
		{
			// Without system types, SyntaxTokens receives null when it is first built.
			Init(languageElementType, language, null);
		}


		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="languageElementType">Bitmask indicating a supported language element, see <see cref="LanguageElementType"/>.</param>
		/// <param name="language">The language implementation knowing the language specific elements.</param>
		/// <param name="systemTypes">The system data types of the underlying language.</param>
		public Declaration(LanguageElementType languageElementType, ILanguage language, IList<string> systemTypes)
		{
			Init(languageElementType, language, systemTypes);
		}


		/// <summary>
		/// Gets or sets the visible form of the generated declaration as it is shown in user editable controls.
		/// May have to be reparsed to generate other text.
		/// The change is notified by and event.
		/// </summary>
		/// <value>The declaration as string.</value>
		public string DeclarationAsString
		{
			get
			{
				return VisibleText;
			}
			set
			{
				// The raw text is stored before parsing and is kept even when Parse fails, so
				// IsValid can report the failure for the text the user typed. The getter returns
				// this text, not a regenerated one.
				VisibleText = value;
				this.Parse(value);
				FirePropertyChanged("DeclarationAsString");
				FirePropertyChanged("IsValid");
			}
		}

		/// <summary>
		/// The language used for hostering this <see cref="Declaration"/>.
		/// </summary>
		/// <value>The language.</value>
		public ILanguage Language { get; private set; }

		/// <summary>
		/// Gets a flag indicating if the declaration is valid or not.
		/// Uses the underlying languages parser to check for validity.
		/// </summary>
		/// <value>
		/// A flag indicating the valid state of this declaration.
		/// <see langword="true"/> if the declaration is valid, otherwise <see langword="false" />.
		/// </value>
		public virtual bool IsValid
		{
			get
			{
				try
				{
					// The text is trimmed here as in the derived Parse methods, so leading or
					// trailing whitespace never makes text invalid. Any exception from the parser
					// is turned into false instead of reaching the bound view.
					return ((!ValidateSemanticName || !string.IsNullOrEmpty(this.SemanticName)) && this.Language.Parse(this.LanguageElementType, this.VisibleText == null ? null : this.VisibleText.Trim()));
				}
				catch { return false; }
			}
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			// Subclasses build this text from the parsed parts, so it can differ from the text in
			// DeclarationAsString.
			return InternalToString();

		}
		/// <summary>
		/// Handles the changed event when visibility modifiers have been changed.
		/// </summary>
		protected virtual void OnVisibilitiesChanged()
		{
			FirePropertyChanged("DeclarationAsString");
			FirePropertyChanged("IsValid");
		}
		
		/// <summary>
		/// Handles the changed event when specifier modifiers have been changed.
		/// </summary>
		protected virtual void OnSpecifiersChanged()
		{
			FirePropertyChanged("DeclarationAsString");
			FirePropertyChanged("IsValid");
		}

		/// <summary>
		/// Parses the specified declaration to populate the individual properties.
		/// </summary>
		/// <param name="declaration">Declaration.</param>
		/// <returns>Result of the operation.</returns>
		protected abstract bool Parse(string declaration);

		/// <summary>
		/// Converts this instance to a string.
		/// Used by <see cref="ToString()"/>
		/// </summary>
		/// <returns>This instance as a string.</returns>
		protected abstract string InternalToString();

		
		/// <summary>
		/// Bitmask indicating the kind of supported language element.
		/// </summary>
		/// <value>The language element type.</value>
		public LanguageElementType LanguageElementType { get;  private set; }
		
		/// <summary>
		/// Gets the language specific tokens on this declaration.
		/// </summary>
		/// <value>The language specific tokens</value>
		public SyntaxTokens SyntaxTokens
		{
			get
			{	
				// The tokens are built once on first use and then cached. Later changes to the
				// language or the system types are not picked up.
				if (syntaxTokens == null)
				{
					syntaxTokens = this.Language.GetSyntaxTokens(this.LanguageElementType, SystemTypes);
				}
				return syntaxTokens;
			}
		}
		
		/// <summary>
		/// Gets the mask for visibilities.
		/// </summary>
		/// <value>The visibilities.</value>
		protected ModifierCombination Visibilities { get; private set; }
		
		/// <summary>
		/// Gets the mask for specifiers.
		/// </summary>
		/// <value>The specifiers.</value>
		protected ModifierCombination Specifiers { get; private set; }
		
		/// <summary>
		/// Gets a list containing the current systemtypes
		/// </summary>
		/// <value>The list of system types.</value>
		public IList<string> SystemTypes { get; private set; }

		#region INotifyPropertyChanged Members

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Tells the subscribers of <see cref="PropertyChanged"/> that a property has changed.
		/// </summary>
		/// <param name="changedPropertyName">Name of the changed property.</param>
		public void FirePropertyChanged(string changedPropertyName)
		{
			// Notifications are skipped when nobody has subscribed.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(changedPropertyName));
			}
		}
		#endregion INotifyPropertyChanged Members
		
		/// <summary>
		/// Flag indicating, if the semantic name should be validated.
		/// </summary>
		/// <value>If validation should be done.</value>
		public bool ValidateSemanticName { get; set; }

		/// <summary>
		/// Gets or sets the Walker for different classes
		/// </summary>
		/// <value>The walker.</value>
		protected TreeWalker Walker { get; set; }

		/// <summary>
		/// Holds the text exactly as the user last entered it through DeclarationAsString.
		/// </summary>
		protected string VisibleText { get; set; }
	}
}
