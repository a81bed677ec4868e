/*
 * Holds the inputs of one full-text search request: the search text, the context stereotype and
 * query instance, and two flags. The constructor sets every value and the private setters keep
 * outside code from changing them later.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchServices.FullText
{
    public class FullTextSearchRequestInfo
    {
        /// <summary>
        /// The flags come in the order isSearchWithQuery then crossProjectSearch, so positional
        /// callers must not swap them.
        /// </summary>
        public FullTextSearchRequestInfo(string searchExpression, IStereoType contextStereoType, QueryInstance contextQueryInstance, bool isSearchWithQuery, bool crossProjectSearch)
        {
            SearchExpression = searchExpression;
            ContextStereoType = contextStereoType;
            ContextQueryInstance = contextQueryInstance;
            CrossProjectSearch = crossProjectSearch;
            IsSearchWithQuery = isSearchWithQuery;
        }

        public QueryInstance ContextQueryInstance { get; private set; }

        public IStereoType ContextStereoType { get; private set; }

        public bool CrossProjectSearch { get; private set; }

        public bool IsSearchWithQuery { get; private set; }

        public string SearchExpression { get; private set; }
    }
}
