/*
 * Fills the owner reference of a topmost-label view data from an aggregation shared part. For a
 * revision it supplies nothing. The entity path picks one owner id using a fixed fallback order.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices {
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
    using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions;
    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    
    
    public class ClassAggregationTopMostLabelViewDataService : EntityAndRevisionViewDataServiceBase<ClassAggregationTopMostLabelViewData, ClassAggregationSharedPart, ClassAggregationSharedPartRevision> {
        
        protected override void CopyFromEntity(RiaSession session, ClassAggregationTopMostLabelViewData resultViewData, object parentEntity, ClassAggregationSharedPart sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
            if ((sourceEntity != null)) {
                // Owner precedence: the aggregation link wins, and the previous shared part is
                // used only when no link is set. With neither, the owner id is left as it was.
                if ((sourceEntity.ClassAggregationLink != null)) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ClassAggregationLink);
                }
                else {
                    if ((sourceEntity.PreviousAggrSharedPart != null)) {
                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PreviousAggrSharedPart);
                    }
                }
            }
            else {
                // With no source entity, such as when a new item is being prepared, the caller's
                // parent entity becomes the owner.
                if ((parentEntity != null)) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
        
        /// <summary>
        /// Revisions add no fields, so the view data stays as passed in.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ClassAggregationTopMostLabelViewData resultViewData, object parentEntity, ClassAggregationSharedPartRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
        }
    }
}
