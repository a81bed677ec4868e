/*
 * Pairs a full-text stoplist's id with its name.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions
{
    public class FulltextStoplistInfo
    {
        public long Id { get; set; }

        public string Name { get; set; }
    }
}
