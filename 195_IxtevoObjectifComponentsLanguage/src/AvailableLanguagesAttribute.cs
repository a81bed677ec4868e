using System;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon
{
	/// <summary>
	/// Description of LanguageAttribute, used by LC to determine the available languages
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple=false)]
	public class AvailableLanguagesAttribute : Attribute
	{
        /// <summary>
        /// All language names that are available
        /// </summary>
        public System.Collections.Generic.IList<string> Names { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="languageNames"></param>
        public AvailableLanguagesAttribute(params string[] languageNames)
        {
            // The array is stored as the list, so Names is fixed-size; with no arguments it is
            // empty and the component offers no languages.
            this.Names = languageNames;
        }
	}
}
