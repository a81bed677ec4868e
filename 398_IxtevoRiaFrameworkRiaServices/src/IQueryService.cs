namespace Ixtevo.RiaFramework.RiaServices
{
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Serves the client's query data requests: it finds the query (the context) a query id
    /// names, and the model service and operations that read and update its result.
    /// </summary>
    public interface IQueryService
    {
        string GetServiceId(RiaSession session, object queryContext);

        string GetQueryOperationId(RiaSession session, object queryContext);

        string GetUpdateOperationId(RiaSession session, object queryContext);

        object GetQueryContext(RiaSession session, EntityId queryId);

        bool SupportsSubTreeRefresh(RiaSession session, object queryContext);

        ViewData LoadSubTree(RiaSession session, object queryContext, EntityId dynamicQueryContextEntityId, SubTreeRequest subTreeRequest);

        ViewData LoadSubTree(RiaSession session, object queryContext, EntityId dynamicQueryContextEntityId, ViewDataId contextViewDataId, int depth);
    }
}
