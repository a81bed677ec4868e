/*
 * Describes one full-text catalog by id and name, with its default and accent-sensitivity flags
 * and a population status held as an int.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions
{
    public class FulltextCatalogInfo
    {
        public long Id { get; set; }
        
        public string Name { get; set; }
        
        public bool IsDefault { get; set; }

        public bool IsAccentSensitive { get; set; }
        
        public int PopulateStatus { get; set; }
    }
}
