/*
 * Marks a LanguageComponentBase subclass with attributes naming it "Modeling" and listing
 * "Modeling" as its available language.
 */
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;

namespace Ixtevo.Objectif.Components.ModelingLanguage.Modeling {
    [LanguageComponentName("Modeling")]
    [AvailableLanguages("Modeling")]
    public class ModelingComponent : LanguageComponentBase {

        /// <summary>
        /// Does no setup of its own beyond the base constructor.
        /// </summary>
        public ModelingComponent() {
        }
    }
}
