/*
 * Carries the outcome of index creation: whether the creation scripts ran, and the indexes read
 * back afterwards, which remain null if that read failed.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions;


namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.ViewModels.Commands
{
    public class CreateIndexesCommandInfo
    {
        public bool ScriptsExecuted { get; set; }
        public IList<FulltextIndexDetailInfo> ExistingIndexes { get; set; }
    }
}
