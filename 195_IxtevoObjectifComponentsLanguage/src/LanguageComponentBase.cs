using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Reflection;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon
{
    /// <summary>
    /// Common base for all language components.
    /// </summary>
    public class LanguageComponentBase : ILanguageComponent
    {
        /// <summary>
        /// Cache of language instances created by this component, keyed by plain (not fully
        /// qualified) language name.
        /// </summary>
        private ConcurrentDictionary<string, ILanguage> _loadedLanguages = new ConcurrentDictionary<string, ILanguage>();

        // this method can be quite slow so use sparingly
        private ILanguage FindLanguageInAssembly(string languageName, Assembly assembly)
        {
            // find implementer of ILanguage with same name, load, add to _loadedLanguages and return
            foreach (Type t in assembly.GetTypes())
            {
                // Interfaces are matched by simple name only, so any interface called ILanguage in
                // any namespace qualifies.
                var interfaces = t.FindInterfaces((fType, o) => fType.Name.Equals(typeof(ILanguage).Name), null);
                if (interfaces.Length > 0)
                {
                    var nameAttributes = t.GetCustomAttributes(typeof(LanguageNameAttribute), false);
                    foreach (var nameAttribute in nameAttributes)
                    {
                        var attribute = nameAttribute as LanguageNameAttribute;
                        if (attribute != null && attribute.Value.Equals(languageName))
                        {
                            // The language type needs a public parameterless constructor.
                            ILanguage language = (ILanguage)Activator.CreateInstance(t);
                            // AddOrUpdate lets concurrent lookups for the same name both succeed;
                            // the instance stored last is the one kept in the cache.
                            _loadedLanguages.AddOrUpdate(languageName, language, (key, oldValue) => language);
                            return language;
                        }
                    }
                }
            }
            return null;
        }

        #region ILanguageComponent implementation

        /// <summary>
        /// Returns the language implementation for the specified language
        /// </summary>
        /// <param name="languageName">Name of the language the implementation should be returned for</param>
        /// <returns>The language implementation</returns>
        public virtual ILanguage GetLanguage(string languageName)
        {
            AvailableLanguagesAttribute al = GetType().GetCustomAttributes(typeof(AvailableLanguagesAttribute), false).FirstOrDefault() as AvailableLanguagesAttribute;
            // Only languages listed on this component's own AvailableLanguages attribute can be
            // returned; any other name gives null without searching the assembly.
            if (al == null || !al.Names.Contains(languageName))
                return null;

            ILanguage language;
            if (!_loadedLanguages.TryGetValue(languageName, out language))
                language = FindLanguageInAssembly(languageName, GetType().Assembly);

            return language;
        }

        #endregion
    }
}
