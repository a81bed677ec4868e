/*
 * Supplies the view data service for the dynamic commands of a context menu configuration, the
 * type the group service requests for its ContextMenuDynamicCommands collection.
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
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

#endregion

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ContextMenuConfigurationDynamicCommandViewDataService : EntityViewDataServiceBase<ContextMenuConfigurationDynamicCommandViewData, Object>
    {
        /// <summary>
        /// The body is empty, so no member of the view data is set from the source entity in this
        /// step.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ContextMenuConfigurationDynamicCommandViewData resultViewData, object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {  
        }
    }
}
