/*
 * Fills the header view data of a generalisation link between classes, from either the live entity
 * or a stored revision. Both copy methods read the link's waypoints and edge join kind from the
 * wrapped instance. They also read the generalisation's id and, when one exists, its stereotype id
 * and name. Only the live-entity path sets the owner id: it comes from the class diagram, or from
 * the parent entity when no link is given.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    /// <summary>
    /// Base view data service used just for header data of the ClassGeneralisationLink data type
    /// </summary>
    public class ClassGeneralisationLinkSimpleViewDataService : EntityAndRevisionViewDataServiceBase<ClassGeneralisationLinkSimpleViewData, ClassGeneralisationLink, ClassGeneralisationLinkRevision>
    {
        /// <summary>
        /// Copies display fields from the live link. With a null source, only the owner id is
        /// filled, from parentEntity. Fields whose source object is null keep whatever values the
        /// view data already holds, and a link without a class diagram leaves OwnerEntityId
        /// untouched.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ClassGeneralisationLinkSimpleViewData resultViewData, object parentEntity, ClassGeneralisationLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;

                if (sourceEntity.Generalisation != null)
                {
                    // Stereotype id and name are set together and only when a stereotype exists,
                    // while the generalisation id is set whether or not there is a stereotype.
                    if (sourceEntity.Generalisation.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Generalisation.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.Generalisation.StereoType.Name;
                    }
                    resultViewData.GeneralisationId = EntityService.GetEntityId(session, sourceEntity.Generalisation);
                }

                if (sourceEntity.ClassDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ClassDiagram);
                    return;
                }
            }

            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                return;
            }
        }


        /// <summary>
        /// Mirrors the live-entity copy for a revision but never sets OwnerEntityId, does nothing
        /// when the revision is null, and does not read parentEntity, depth or filter.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ClassGeneralisationLinkSimpleViewData resultViewData, object parentEntity, ClassGeneralisationLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                if (sourceEntity.Generalisation != null)
                {
                    if (sourceEntity.Generalisation.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Generalisation.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.Generalisation.StereoType.Name;
                    }
                    resultViewData.GeneralisationId = EntityService.GetEntityId(session, sourceEntity.Generalisation);
                }
            }
        }
    }
}
