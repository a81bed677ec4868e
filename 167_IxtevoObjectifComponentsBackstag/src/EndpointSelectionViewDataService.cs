/*
 * Fills EndpointSelectionViewData with EndpointEntryViewData items made by the factory from an
 * endpoint sequence. When a database user is present, it also adds a password-reset view for that
 * user one level shallower.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    // AppGen AssemblyName=BackstageViewDataServices Class=EndpointSelectionViewData
    public class EndpointSelectionViewDataService : EntityViewDataServiceBase<EndpointSelectionViewData, object>
    {
        protected override void CopyFromEntity(RiaSession session, EndpointSelectionViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The child depth is one less than the requested depth, floored at zero: 2 gives 1,
            // while 1 and 0 both give 0.
            int grandDepth = Math.Max(0, (depth - 1));

            IEnumerable<object> endpoints = new List<object>();

            DatabaseUser currentDBUser = null;

            // Endpoint entries use the full requested depth, unlike the reset view below.
            resultViewData.EndpointEntries = ViewDataServiceFactory.QueryViewDataCollection<EndpointEntryViewData>(session, endpoints, depth, filter);

            if (currentDBUser != null)
            {
                resultViewData.DatabaseUserPasswordResetView = ViewDataServiceFactory.QueryViewData<DatabaseUserPasswordResetViewData>(session, currentDBUser, grandDepth, filter);
            }
        }
    }
}
