 

/*
 * Hands out an ILanguage, looked up by its name.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon
{
    public interface ILanguageComponent
    {
        ILanguage GetLanguage(string languageName);
    }
}
