/*
 * Tells whether a language is for modeling or for programming.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const
{
    public enum LanguageType
    {
        ModelingLanguage,
        ProgrammingLanguage
    }
}
