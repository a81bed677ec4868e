/*
 * Fills a SelectProjectGroupDialogData from a Project. The project's entities under
 * "ProjectGroups" are loaded and turned into a view data collection, and the project's owner id is
 * recorded. At depth 1, grandchild counts for the project are computed and passed along with the
 * collection query. With no project, only the parent's id is stored as owner.
 */
using System.Linq;
using Collections = System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ria = Ixtevo.RiaFramework;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// This class is responsible for the import and export of SelectProjectGroupDialogData.
    /// </summary>
    /// <remarks>
    /// The import method is called to fill a detached SelectProjectGroupDialogData with data from the entity.
    /// The export method is called to transfer data from the detached SelectProjectGroupDialogData to the entity.
    /// </remarks>
    public class SelectProjectGroupDialogDataService : EntityViewDataServiceBase<SelectProjectGroupDialogData, Project>
    {
        protected override void CopyFromEntity(RiaSession session, SelectProjectGroupDialogData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, Collections.IEnumerable<Filter> filter)
        {
            // Empty default that is replaced when a project is given; with a null project the
            // collection query below is never reached.
            Collections.IEnumerable<Collections.KeyValuePair<object, Type>> childrenSource = new Collections.List<Collections.KeyValuePair<object, Type>>();

            if (sourceEntity is object)
            {
                // The caller's filter is passed through, so it narrows which project groups are
                // loaded.
                childrenSource = ViewDataServiceFactory.LoadExtendingEntities<SelectProjectGroupDialogData>(session, "ProjectGroups", sourceEntity, filter);
            }

            if (sourceEntity is object)
            {
                GrandChildCounts grandChildCounts = null;
                // The int depth is widened to compare with 1L, so only a depth of exactly 1
                // computes counts; any other depth passes null.
                if (depth == 1L)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, sourceEntityId);
                }
                resultViewData.ProjectGroups = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, childrenSource, depth, filter, grandChildCounts);

                if (sourceEntity.Owner is object)
                {
                    // If the project has no owner, OwnerEntityId stays unset.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity is object)
            {
                // No project means a new item, so the parent becomes the owner and ProjectGroups
                // is left unset.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }
}
