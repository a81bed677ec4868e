/*
 * Pairs a full-text language's numeric identifier with its name.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions
{
    public class FulltextLanguageInfo
    {
        public int LanguageIdentifier { get; set; }

        public string LanguageName { get; set; }
    }
}
