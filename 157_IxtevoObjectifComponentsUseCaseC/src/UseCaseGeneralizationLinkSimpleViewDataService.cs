/*
 * Copies a use case generalization link onto flat view data used to draw the edge. The source is
 * either the live entity or one of its revisions. From the source it copies the edge waypoints and
 * join kind, the generalization's stereotype id and name, the generalization id and the owning
 * diagram id. Fields whose source is null are skipped rather than cleared.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaFilter;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
    using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;





    public  class UseCaseGeneralizationLinkSimpleViewDataService: EntityAndRevisionViewDataServiceBase<UseCaseGeneralizationLinkSimpleViewData, UseCaseGeneralizationLink, UseCaseGeneralizationLinkRevision>
    {
        /// <summary>
        /// Owner resolution: the link's diagram is used when a link is given; parentEntity is used
        /// only when sourceEntity itself is null.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, UseCaseGeneralizationLinkSimpleViewData resultViewData,object parentEntity, UseCaseGeneralizationLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Both values come from the wrapped Instance, which this code assumes is present
                // whenever sourceEntity is.
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;

                if (sourceEntity.UseCaseGeneralization != null)
                {
					// The stereotype is nested under the generalization check; a generalization
					// with no stereotype still yields its own id.
					if (sourceEntity.UseCaseGeneralization.StereoType != null)
					{
						resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.UseCaseGeneralization.StereoType);
						resultViewData.StereoTypeName = sourceEntity.UseCaseGeneralization.StereoType.Name;
					}
                    resultViewData.UseCaseGeneralizationId = EntityService.GetEntityId(session, sourceEntity.UseCaseGeneralization);
				}

                // A link without a diagram leaves OwnerEntityId untouched rather than falling back
                // to parentEntity.
                if (sourceEntity.UseCaseDiagram != null)
                {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Revision path: copies the same layout, stereotype and generalization fields but never
        /// sets OwnerEntityId and ignores parentEntity.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, UseCaseGeneralizationLinkSimpleViewData resultViewData, object parentEntity, UseCaseGeneralizationLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;

                if (sourceEntity.UseCaseGeneralization != null)
                {
					// The same nesting rule applies here: StereoTypeId and StereoTypeName are
					// written only when both levels are non-null.
					if (sourceEntity.UseCaseGeneralization.StereoType != null)
					{
						resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.UseCaseGeneralization.StereoType);
						resultViewData.StereoTypeName = sourceEntity.UseCaseGeneralization.StereoType.Name;
					}
                    resultViewData.UseCaseGeneralizationId = EntityService.GetEntityId(session, sourceEntity.UseCaseGeneralization);
				}
			}
        }
    }
}
