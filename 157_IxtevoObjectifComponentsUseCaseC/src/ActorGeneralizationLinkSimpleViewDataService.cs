/*
 * Maps a use case generalization link, given either as a current entity or as a stored revision,
 * onto a flat view data object. The object holds the diagram waypoints, edge join kind, stereotype
 * id and name, the generalization's id and the owning diagram's id. Each copy method writes only
 * fields whose source is non-null; other fields keep whatever resultViewData already held.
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





    public  class ActorGeneralizationLinkSimpleViewDataService: EntityAndRevisionViewDataServiceBase<ActorGeneralizationLinkSimpleViewData, ActorGeneralizationLink, ActorGeneralizationLinkRevision>
    {
        /// <summary>
        /// When sourceEntity is null, the result still gets an OwnerEntityId, taken from
        /// parentEntity.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ActorGeneralizationLinkSimpleViewData resultViewData,object parentEntity, ActorGeneralizationLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Layout values are read through sourceEntity.Instance, which is dereferenced
                // unchecked, so it must be non-null here.
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;

                if (sourceEntity.ActorGeneralization != null)
                {
					// Stereotype fields are set only when both the generalization and its
					// stereotype exist; otherwise they keep their prior values.
					if (sourceEntity.ActorGeneralization.StereoType != null)
					{
						resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.ActorGeneralization.StereoType);
						resultViewData.StereoTypeName = sourceEntity.ActorGeneralization.StereoType.Name;
					}
                    resultViewData.ActorGeneralizationId = EntityService.GetEntityId(session, sourceEntity.ActorGeneralization);
				}

                // With no diagram, OwnerEntityId stays unset; the parentEntity fallback is not
                // used, because it applies only when sourceEntity is null.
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
        /// Same copy for a revision, except that no OwnerEntityId is set and a null sourceEntity
        /// leaves the result untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ActorGeneralizationLinkSimpleViewData resultViewData, object parentEntity, ActorGeneralizationLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;

                if (sourceEntity.ActorGeneralization != null)
                {
					if (sourceEntity.ActorGeneralization.StereoType != null)
					{
						resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.ActorGeneralization.StereoType);
						resultViewData.StereoTypeName = sourceEntity.ActorGeneralization.StereoType.Name;
					}
                    resultViewData.ActorGeneralizationId = EntityService.GetEntityId(session, sourceEntity.ActorGeneralization);
				}
			}
        }
    }
}
