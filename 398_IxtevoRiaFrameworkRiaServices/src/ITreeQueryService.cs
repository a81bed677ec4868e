namespace Ixtevo.RiaFramework.RiaServices
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// The service that reads the view datas of one view data type by a query (a view type or a
    /// customized view type, the context entity) instead of by entity.
    /// </summary>
    public interface ITreeQueryService
    {
        Type ViewDataType { get; }

        string SourceEntityFullName { get; }

        ViewData ContextViewData { get; set; }

        bool IgnoreWhereCondition { get; set; }

        /// <summary>
        /// The whole result of the query at the revision point (0: the current state).
        /// </summary>
        ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter);

        /// <summary>
        /// The one view data the id names, read again by the query.
        /// </summary>
        ViewData Refresh(RiaSession session, object contextEntity, ViewDataId viewDataId, int depth, ViewData contextViewData, IEnumerable<Filter> filter);

        IEnumerable<ViewData> QueryViewData(RiaSession session, object contextEntity, IEnumerable<ViewDataId> viewDataIds, int depth, IEnumerable<Filter> filter);

        IEnumerable<ViewData> LoadSubTrees(RiaSession session, IEnumerable<SubTreeRequest> subTreeRequests);
    }
}
