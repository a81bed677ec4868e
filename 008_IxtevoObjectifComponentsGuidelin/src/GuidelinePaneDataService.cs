/*
 * Builds the pane view data for a Guideline from its filtered chapters and an owner id, without
 * the name the dialog copies. It follows the same read path as the dialog service. This class
 * overrides only the read step and has no write or create override.
 */
namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDataServices
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineEntityWrapper;
    using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;

    /// <summary>
    /// The view data service for the Guideline entity in the pane.
    /// </summary>
    public class GuidelinePaneDataService : EntityViewDataServiceBase<GuidelinePaneData, Guideline>
    {
        #region Overrides of EntityViewDataServiceBase<GuidelinePaneData,Guideline>

        protected override void CopyFromEntity(RiaSession session, GuidelinePaneData resultViewData, object parentEntity, Guideline sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Starts as an empty list rather than null; the filtered chapters replace it only when
            // a source entity exists.
            IEnumerable<GuidelineChapter> chapters = new List<GuidelineChapter>();
            if (sourceEntity != null)
            {
                chapters = GetItems(session, sourceEntity.Chapters, "Chapters", filter);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildNumbers = null;
                // Counts are fetched only at depth 1; deeper calls pass null to the chapter query.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildNumbers = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Chapters = ViewDataServiceFactory.QueryViewDataCollection<GuidelinePaneChapterViewData>(session, chapters, depth, filter, grandChildNumbers);

                // Project takes priority over organization; if neither is set, OwnerEntityId is
                // left untouched.
                if (sourceEntity.Project != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
                }
                else if (sourceEntity.Organization != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Organization);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        #endregion
    }
}
