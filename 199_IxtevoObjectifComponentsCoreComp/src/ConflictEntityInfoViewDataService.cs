/*
 * Declares a view data service for conflict entity info that accepts both plain entities and
 * entity revisions, with object as every source type.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ConflictEntityInfoViewDataService : EntityAndRevisionViewDataServiceBase<ConflictEntityInfoViewData, object, object>
    {

        /// <summary>
        /// Writes nothing into resultViewData, so the view data keeps whatever it held when it was
        /// passed in.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ConflictEntityInfoViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }

        /// <summary>
        /// This override also leaves resultViewData unchanged for revision sources.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ConflictEntityInfoViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {

        }
    }
}
