/*
 * Typed mapping of a configuration section that lists full-text languages, each as an ftsLanguage
 * element with a name and a numeric language id. FtsLanguagesSection exposes one default
 * collection, so these elements sit directly inside the section element with no wrapper.
 * FtsLanguagesCollection creates an FtsLanguageElement for each child and keys it by its name,
 * which is what the string indexer looks up. Each class builds its property metadata once in a
 * static constructor and returns it through Properties, so the configuration system reads only the
 * attributes declared there.
 */
using System.Configuration;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Config
{
    public class FtsLanguageElement : ConfigurationElement
    {
        private static readonly ConfigurationProperty _propName;
        private static readonly ConfigurationProperty _propLangId;
        private static readonly ConfigurationPropertyCollection _properties;

        static FtsLanguageElement()
        {
            // Both attributes are marked required, so an element missing either one fails when the
            // section is read.
            _propName = new ConfigurationProperty("name", typeof(string), null, ConfigurationPropertyOptions.IsRequired);
            _propLangId = new ConfigurationProperty("languageId", typeof(int), 0, ConfigurationPropertyOptions.IsRequired);
            _properties = new ConfigurationPropertyCollection
            {
                _propName,
                _propLangId,
            };
        }

        public string Name
        {
            get
            {
                var collName = (string)this[_propName];
                return collName;
            }
            set
            {
                this[_propName] = value;
            }
        }

        public int LangId
        {
            get
            {
                var langCode = (int)this[_propLangId];
                return langCode;
            }
            set
            {
                this[_propLangId] = value;
            }
        }

        protected override ConfigurationPropertyCollection Properties
        {
            get
            {
                return _properties;
            }
        }
    }

    public class FtsLanguagesCollection : ConfigurationElementCollection
    {
        public FtsLanguagesCollection()
        {
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                // BasicMap means children are written directly as ftsLanguage elements rather than
                // through add, remove and clear directives.
                return ConfigurationElementCollectionType.BasicMap;
            }
        }

        protected override string ElementName
        {
            get
            {
                return "ftsLanguage";
            }
        }

        protected override ConfigurationPropertyCollection Properties
        {
            get
            {
                // The collection element itself declares no attributes of its own.
                return new ConfigurationPropertyCollection();
            }
        }

        public new FtsLanguageElement this[int index]
        {
            get
            {
                return (FtsLanguageElement)BaseGet(index);
            }
            set
            {
                // Any element already at the index is removed first, so the setter replaces it in
                // place instead of pushing it one position down.
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }

                BaseAdd(index, value);
            }
        }

        public new FtsLanguageElement this[string name]
        {
            get
            {
                return (FtsLanguageElement)BaseGet(name);
            }
        }

        public void Add(FtsLanguageElement item)
        {
            BaseAdd(item);
        }

        public void Remove(FtsLanguageElement index)
        {
            BaseRemove(index);
        }

        public void RemoveAt(int index)
        {
            BaseRemoveAt(index);
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new FtsLanguageElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // The name is the map key, so the string indexer finds an element by its name
            // attribute.
            return ((FtsLanguageElement)element).Name;
        }
    }

    public class FtsLanguagesSection : ConfigurationSection
    {
        private static readonly ConfigurationPropertyCollection _properties;
        private static readonly ConfigurationProperty _propFtsLanguages;

        static FtsLanguagesSection()
        {
            // The empty property name together with IsDefaultCollection lets the ftsLanguage
            // elements appear as direct children of the section, and IsRequired makes the
            // collection mandatory.
            _propFtsLanguages = new ConfigurationProperty("", typeof(FtsLanguagesCollection), null, ConfigurationPropertyOptions.IsDefaultCollection | ConfigurationPropertyOptions.IsRequired);
            _properties = new ConfigurationPropertyCollection
            {
                _propFtsLanguages,
            };
        }

        public FtsLanguagesCollection FtsLanguages
        {
            get
            {
                var coll = (FtsLanguagesCollection)this[_propFtsLanguages];
                return coll;
            }
        }

        protected override ConfigurationPropertyCollection Properties
        {
            get
            {
                return _properties;
            }
        }
    }
}
