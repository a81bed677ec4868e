/*
 * Builds a context menu group's view data by asking the view data factory for four child
 * collections: nested groups, commands, dynamic commands and user-defined commands. Nested groups
 * use this same view data type, so groups form a tree of one shape.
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
    public class ContextMenuConfigurationGroupViewDataService : EntityViewDataServiceBase<ContextMenuConfigurationGroupViewData, Object>
    {
        protected override void CopyFromEntity(RiaSession session, ContextMenuConfigurationGroupViewData resultViewData, object parentEntity, Object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {            
            // Each source sequence is a new empty list, and neither sourceEntity nor parentEntity
            // is read, so the factory receives no entities for any of the four collections.
            IEnumerable<Object> subContextMenuGroups   = new List<Object>();
            IEnumerable<Object> subContextMenuCommands = new List<Object>();
            IEnumerable<Object> subContextMenuDynamicCommands = new List<Object>();
            IEnumerable<Object> subContextMenuUserDefinedCommands = new List<Object>();

            // depth and filter go to every child query exactly as received; this method does not
            // change depth itself.
            resultViewData.ChildContextMenuGroups = ViewDataServiceFactory.QueryViewDataCollection<ContextMenuConfigurationGroupViewData>(session, subContextMenuGroups, depth, filter);
            resultViewData.ContextMenuCommands = ViewDataServiceFactory.QueryViewDataCollection<ContextMenuConfigurationCommandViewData>(session, subContextMenuCommands, depth, filter);
            resultViewData.ContextMenuDynamicCommands = ViewDataServiceFactory.QueryViewDataCollection<ContextMenuConfigurationDynamicCommandViewData>(session, subContextMenuDynamicCommands, depth, filter);
            resultViewData.ContextMenuUserDefinedCommands = ViewDataServiceFactory.QueryViewDataCollection<ContextMenuConfigurationUserDefinedCommandViewData>(session, subContextMenuUserDefinedCommands, depth, filter);
        }
    }
}
