namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;

    /// <summary>
    /// Produces the <see cref="QueryRelationshipPropertiesViewData"/>.
    /// </summary>
    public class QueryRelationshipPropertiesViewDataService : EntityAndRevisionViewDataServiceBase<QueryRelationshipPropertiesViewData, Object, Object>
    {
        #region additional copy methods

        /// <summary>
        /// Create the result view data from an entity.
        /// </summary>
        /// <param name="session">The Session in which all the operations take place.</param>
        /// <param name="resultViewData">The result view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The source entity.</param>
        /// <param name="entityType">The type of the entity being processed.</param>
        /// <param name="depth">The depth for object graph traversal.</param>
        /// <param name="filter">The filter.</param>
        protected override void CopyFromEntity(RiaSession session, QueryRelationshipPropertiesViewData resultViewData, object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // This value is not used; the collection below is queried with the original depth.
            int newDepth = Math.Max(0, depth - 1);

            // The list is always empty, so QueryProperties always comes from an empty source,
            // whatever the source entity is.
            IEnumerable<Object> queryPropertiesEntities = new List<Object>();


            // This is the only assignment, and it does not depend on sourceEntity or parentEntity.
            resultViewData.QueryProperties = ViewDataServiceFactory.QueryViewDataCollection<QueryPropertiesViewData>(session, queryPropertiesEntities, depth, filter);
        }

        /// <summary>
        /// Create the result view data from an entity revision.
        /// </summary>
        /// <param name="session">The Session in which all the operations take place.</param>
        /// <param name="resultViewData">The result view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The source entity.</param>
        /// <param name="depth">The depth for object graph traversal.</param>
        /// <param name="filter">The filter.</param>
        protected override void CopyFromEntityRevision(RiaSession session, QueryRelationshipPropertiesViewData resultViewData, object parentEntity, Object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // The revision path mirrors the entity path: the list is always empty and newDepth
            // goes unused.
            int newDepth = Math.Max(0, depth - 1);

            IEnumerable<Object> queryPropertiesEntities = new List<Object>();


            // QueryProperties is always built from an empty source here too.
            resultViewData.QueryProperties = ViewDataServiceFactory.QueryViewDataCollection<QueryPropertiesViewData>(session, queryPropertiesEntities, depth, filter);
        }
        #endregion
    }
}
