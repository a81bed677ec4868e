using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    /// <summary>
    /// Provides information about a property for the autocomplete search
    /// </summary>
    [System.Serializable]
    public class WordPropertyInfo
    {
        /// <summary>
        /// Path to the property
        /// </summary>
        public string NavigationPath { get; private set; }

        /// <summary>
        /// Type of the property
        /// </summary>
        public string TypeAsString { get; private set; }

        /// <summary>
        /// Name of the property in /Shared/LocalizationKeys (empty if no translation is available, e.g. a top vault property)
        /// </summary>
        public List<LocalizationKeyInfo> Localizations { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="navigationPath"></param>
        /// <param name="typeAsString"></param>
        public WordPropertyInfo(string navigationPath, string typeAsString)
        {
            // Localizations starts as an empty list, never null, so callers can enumerate without
            // a null check.
            NavigationPath = navigationPath;
            TypeAsString = typeAsString;
            Localizations = new List<LocalizationKeyInfo>();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="navigationPath"></param>
        /// <param name="typeAsString"></param>
        /// <param name="localizationString"></param>
        public WordPropertyInfo(string navigationPath, string typeAsString, LocalizationKeyInfo localizationString)
        {
            NavigationPath = navigationPath;
            TypeAsString = typeAsString;
            Localizations = new List<LocalizationKeyInfo>();

            // A null key leaves the list empty rather than adding a null entry.
            if (localizationString == null)
                return;

            Localizations.Add(localizationString);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="navigationPath"></param>
        /// <param name="typeAsString"></param>
        /// <param name="localizationStrings"></param>
        public WordPropertyInfo(string navigationPath, string typeAsString, List<LocalizationKeyInfo> localizationStrings)
        {
            NavigationPath = navigationPath;
            TypeAsString = typeAsString;
            Localizations = new List<LocalizationKeyInfo>();

            // A null list keeps the fresh empty list; otherwise the caller's list itself is
            // stored, so later changes by the caller show up here.
            if (localizationStrings == null)
                return;

            // No copy is made and null entries inside the list are kept as given.
            Localizations = localizationStrings;
        }
    }
}
