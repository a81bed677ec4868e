/*
 * Builds the view data for a whole context menu configuration, whose only filled member is its
 * list of top-level groups, obtained from the view data factory.
 */
#region imports

using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.SqlCommand;

#endregion

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ContextMenuConfigurationViewDataService : EntityViewDataServiceBase<ContextMenuConfigurationViewData, Object>
    {
        protected override void CopyFromEntity(RiaSession session, ContextMenuConfigurationViewData resultViewData, object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The source passed to the factory is a new empty list and the source entity is not
            // read; depth and filter are passed through unchanged.
            IEnumerable<Object> contextMenuGroups = new List<Object>();

            resultViewData.ContextMenuGroups = ViewDataServiceFactory.QueryViewDataCollection<ContextMenuConfigurationGroupViewData>(session, contextMenuGroups, depth, filter);
        }
    }
}
