/*
 * Builds the history dialog for a SystemContextRule from either the current entity or one of its
 * revisions. Each path asks the source for its revisions within fixed revision-time bounds. The
 * factory then maps every revision to a SystemContextRuleHistoryEntryViewData row. Name comes from
 * the source's Instance. An owner id is resolved only when reading the current entity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    public class SystemContextRuleHistoryDialogDataService : EntityAndRevisionViewDataServiceBase<SystemContextRuleHistoryDialogData, SystemContextRule, SystemContextRuleRevision>
    {
        #region Protected Methods

        protected override void CopyFromEntity(RiaSession session, SystemContextRuleHistoryDialogData resultViewData, object parentEntity, SystemContextRule sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var actualDepth = Math.Max(0, depth - 1);
            // An empty list is the default, so the factory still receives a collection when no
            // entity is given.
            IEnumerable<SystemContextRuleRevision> revisions = new List<SystemContextRuleRevision>();
            if (sourceEntity != null)
            {
                revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }

            if (sourceEntity != null)
            {
                // The grandchild count lookup happens only at depth 1.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                // Parent takes precedence over ParentAsPattern. If neither is set, OwnerEntityId
                // stays unset.
                if (sourceEntity.Parent != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
                else if (sourceEntity.ParentAsPattern != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
            }
            else if (parentEntity != null)
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<SystemContextRuleHistoryEntryViewData>(session, revisions, depth, filter);
        }

        /// <summary>
        /// Reads the history through a revision instead of the entity. Revisions are queried from
        /// that revision, and the owner id is left untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, SystemContextRuleHistoryDialogData resultViewData, object parentEntity, SystemContextRuleRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            var actualDepth = Math.Max(0, depth - 1);

            IEnumerable<SystemContextRuleRevision> revisions = new List<SystemContextRuleRevision>();
            if (sourceEntity != null)
            {
                revisions = sourceEntity.GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
            }

            // The history entries are filled even when the revision is null, and are then empty.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<SystemContextRuleHistoryEntryViewData>(session, revisions, depth, filter);
        }

        #endregion
    }
}
