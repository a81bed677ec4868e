using System;
using System.Collections.Generic;

using Antlr.Runtime.Tree;

using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageClient.Declaration
{
	/// <summary>
	/// Container for a declaration of an event.
	/// </summary>
	public class DeclarationOfEvent : Declaration
	{
		/// <summary>
		/// The name of the event.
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
		/// The type of the event.
		/// </summary>
		private TypeTreeWalker type = null;
		
		/// <summary>
		/// Gets or sets the type.
		/// </summary>
		/// <value>The type.</value>
		public TypeTreeWalker Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
				// The Type setter also raises a notification for itself, which the other setters
				// of this class do not.
				FirePropertyChanged("Type");
				FirePropertyChanged("DeclarationAsString");
			}
		}
		
		/// <summary>
		/// Contains the parameters of the event.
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
		/// Initializes a new instance of the <see cref="DeclarationOfEvent"/> class.
		/// </summary>
		/// <param name="language">The language the declaration is written in.</param>
		/// <param name="systemTypes">The system types of the surrounding language.</param>
		public DeclarationOfEvent(ILanguage language, IList<string> systemTypes)
			: base(LanguageElementType.EVENT_DECLARATION, language, systemTypes)
		{
		}

		/// <summary>
		/// Handles the changed event of the semantic name.
		/// Changes the name of the event if necessary
		/// </summary>
		/// <param name="oldName">The old semantic name.</param>
		/// <param name="newName">The new semantic name.</param>
		protected override void SemanticNameChanged(string oldName, string newName)
		{
			// Only a name that still matches the identifier form of the old semantic name is
			// renamed.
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
			
			if (Language.KnowsElementsOfType(LanguageElementType) && ((ILanguageInternal)Language).Parse(LanguageElementType, declaration == null ? null : declaration.Trim(), out tree) && (tree != null))
			{
				EventDeclTreeWalker eventDeclTW = new EventDeclTreeWalker(tree, Language);
				
				IList<string> theVisibilities = new List<string>();
				IList<string> theSpecifiers = new List<string>();
				foreach (string modifier in eventDeclTW.Modifiers)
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
				
				// The parameters are not taken from the parsed tree and are not passed to the
				// generator.
				Type = eventDeclTW.Type;
				Name = eventDeclTW.Name;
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
			// The declaration is regenerated from the stored properties on every call.
			EventDeclTreeWalker eventDeclTW = new EventDeclTreeWalker(null, Language);
			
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

			eventDeclTW.Name = Name;
			eventDeclTW.Type = Type;
			// Trimming keeps a single visibility from leaving a trailing empty entry, but with no
			// modifiers the split still gives one empty string.
			eventDeclTW.Modifiers = theModifiers.Trim().Split(' ');

			string declaration = string.Empty;
			// Generation errors are swallowed, and the declaration then stays empty.
			try
			{
				((ILanguageInternal)Language).Generate(LanguageElementType, eventDeclTW.Tree, out declaration);
			}
			catch
			{}
			return declaration.Trim();
		}
	}
}
