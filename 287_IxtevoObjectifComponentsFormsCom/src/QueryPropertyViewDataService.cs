/*
 * Provides the view data service for QueryPropertyViewData. Both copy steps are empty, so this
 * class fills no field from a source entity or a revision.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
    using Ixtevo.RiaFramework.RiaServices;

#pragma warning disable SA1649 // File name must match first type name
    public class QueryPropertyViewDataService : EntityAndRevisionViewDataServiceBase<QueryPropertyViewData, object, object>
#pragma warning restore SA1649 // File name must match first type name
    {
        /// <summary>
        /// Leaves resultViewData exactly as it was passed in. Neither the source object nor the
        /// parent is read.
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session,
            QueryPropertyViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
        }

        /// <summary>
        /// The revision counterpart is also empty, so no values are copied from a revision.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            QueryPropertyViewData resultViewData,
            object parentEntity,
            object sourceEntity,
            int depth,
            IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
        }
    }
}
