/*
 * Turns one activity diagram revision into a single history row by asking the view data factory
 * for an ElementHistoryEntryViewData built from the revision's Instance. The diagram history
 * dialog service requests collections of this data type for its HistoryEntries.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    using System;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// Special ViewDataService for <see cref="ModelActivityDiagramHistoryEntryData"/>.
    /// </summary>
    /// <seealso cref="Ixtevo.RiaFramework.RiaServices.RevisionViewDataServiceBase{ModelActivityDiagramHistoryEntryData, ActivityDiagramRevision}" />
    public class ModelActivityDiagramHistoryEntryDataService : RevisionViewDataServiceBase<ModelActivityDiagramHistoryEntryData, ActivityDiagramRevision>
    {
        /// <param name="session">Current session.</param>
        /// <param name="resultViewData">View data to fill.</param>
        /// <param name="parentEntity">Parent entity of the processed view data instance.</param>
        /// <param name="sourceEntity">Entity.</param>
        /// <param name="depth">Recursion depth.</param>
        /// <param name="filter">Filter entities (not revisions) by this filter.</param>
        protected override void CopyFromEntityRevision(RiaSession session, ModelActivityDiagramHistoryEntryData resultViewData, object parentEntity, ActivityDiagramRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // The value is clamped at zero, so a depth of 0 yields 0 and a depth of 2 yields 1.
            int newDepth = Math.Max(0, depth - 1);

            // A null revision leaves ElementHistoryEntryView unset.
            if (sourceEntity != null)
            {
                // Grandchild counts are fetched only when depth equals 1, using the revision's
                // entity id.
                if (depth == 1)
                {
                    var parentEntityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, parentEntityId);
                }

                // The wrapped Instance, not the revision wrapper, is handed to the factory, with
                // unchanged depth and filter.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }
    }
}
