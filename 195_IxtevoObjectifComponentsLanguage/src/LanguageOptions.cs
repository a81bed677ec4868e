/*
 * Answers which kinds of members a language supports by asking the wrapped ILanguage about related
 * LanguageElementType values. Each CanHave property covers one or more element types, and any one
 * of them being known is enough to return true. The language is fixed at construction, and every
 * property queries it again on each read without caching anything.
 */
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using System;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon
{
    public class LanguageOptions : ILanguageOptions
    {
        public ILanguage Language { get; private set; }

        /// <summary>
        /// A null language is rejected here, so the properties below can call Language without a
        /// null check.
        /// </summary>
        public LanguageOptions(ILanguage language) {
            if (language == null) {
                throw new ArgumentNullException();
            }

            this.Language = language;
        }

        public bool CanHaveAttribute {
            get {
                // True when the language knows fields or constants, since both count as
                // attribute-like members.
                return
                    Language.KnowsElementsOfType(LanguageElementType.FIELD)
                    || Language.KnowsElementsOfType(LanguageElementType.CONSTANT)
                    ;
            }
        }

        public bool CanHaveDelegate {
            get {
                return
                    Language.KnowsElementsOfType(LanguageElementType.DELEGATE)
                    ;
            }
        }

        public bool CanHaveEnumeration {
            get {
                return
                    Language.KnowsElementsOfType(LanguageElementType.ENUMERATION)
                    ;
            }
        }

        public bool CanHaveEvent {
            get {
                return
                    Language.KnowsElementsOfType(LanguageElementType.EVENT)
                    ;
            }
        }

        public bool CanHaveMethod {
            get {
                // Operators, constructors and destructors count as methods, so a language that
                // knows only constructors still reports true.
                return
                    Language.KnowsElementsOfType(LanguageElementType.METHOD)
                    || Language.KnowsElementsOfType(LanguageElementType.OPERATOR)
                    || Language.KnowsElementsOfType(LanguageElementType.CONSTRUCTOR)
                    || Language.KnowsElementsOfType(LanguageElementType.DESTRUCTOR)
                    ;
            }
        }

        public bool CanHaveProperty {
            get {
                return
                    Language.KnowsElementsOfType(LanguageElementType.PROPERTY)
                    || Language.KnowsElementsOfType(LanguageElementType.INDEXER)
                    ;
            }
        }
    }
}
