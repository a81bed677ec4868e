/*
 * Provides the view-data service for TextSnippetViewData over untyped entities.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// Implements a ViewDataService for TextSnippet.
    /// </summary>
    public class TextSnippetViewDataService : EntityViewDataServiceBase<TextSnippetViewData, object>
    {
        /// <summary>
        /// The empty body copies no entity values; resultViewData keeps its prior values, and every
        /// argument is ignored.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, TextSnippetViewData resultViewData, object parentEntity, object sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }
    }
}
