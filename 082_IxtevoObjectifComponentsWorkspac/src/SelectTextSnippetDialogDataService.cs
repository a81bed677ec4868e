/*
 * Fills SelectTextSnippetDialogData with a TextSnippets collection that the view-data service
 * factory builds as TextSnippetViewData items.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// Implements a ViewDataService for SelectTextSnippetDialogData.
    /// </summary>
    public class SelectTextSnippetDialogDataService : EntityViewDataServiceBase<SelectTextSnippetDialogData, object>
    {
        protected override void CopyFromEntity(RiaSession session, SelectTextSnippetDialogData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var collection = new List<object> { };
            // The factory is given a new empty list rather than snippets from sourceEntity or
            // parentEntity, and receives depth and filter exactly as they were passed in.
            resultViewData.TextSnippets = ViewDataServiceFactory.QueryViewDataCollection<TextSnippetViewData>(session, collection, depth, filter);
        }
    }
}
