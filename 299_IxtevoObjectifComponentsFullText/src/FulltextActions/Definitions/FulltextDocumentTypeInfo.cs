/*
 * Describes one full-text document type, with the identifier, path, version and manufacturer
 * strings of its filter.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions
{
    public class FulltextDocumentTypeInfo
    {
        public string DocumentType { get; set; }

        public string FilterIdentifier { get; set; }

        public string FilterPath { get; set; }

        public string FilterVersion { get; set; }

        public string FilterManufacturer { get; set; }
    }
}
