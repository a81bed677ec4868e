/*
 * Provides a view data service for SessionInfoContextElementLocatorViewData over any object
 * entity, whose read step copies nothing.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// Class SessionInfoContextElementLocatorViewDataService
    /// </summary>
    public class SessionInfoContextElementLocatorViewDataService : EntityViewDataServiceBase<SessionInfoContextElementLocatorViewData, object>
    {
        #region Methods

        /// <summary>
        /// Empty override: it leaves the result view data exactly as it received it, whatever
        /// source, parent, depth or filter is given.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SessionInfoContextElementLocatorViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }

        #endregion
    }
}
