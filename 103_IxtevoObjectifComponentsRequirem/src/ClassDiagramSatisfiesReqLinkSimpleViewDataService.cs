/*
 * Builds ClassDiagramSatisfiesReqLinkSimpleViewData from a ClassDiagramSatisfiesReqLink or its
 * revision, and offers those links as extra children of a class diagram view. Both copy methods
 * take the waypoints, the edge join kind and the satisfies relationship with its stereotype. Only
 * the entity path sets OwnerEntityId. LoadExtendingEntities is a static lazy iterator. It
 * recognises a class diagram parent by full type-name strings, gathers that diagram's link
 * children through GetItems, and pairs each one with this view-data type. Every id comes from
 * EntityService.GetEntityId with the caller's session.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class ClassDiagramSatisfiesReqLinkSimpleViewDataService : EntityAndRevisionViewDataServiceBase<ClassDiagramSatisfiesReqLinkSimpleViewData, ClassDiagramSatisfiesReqLink, ClassDiagramSatisfiesReqLinkRevision>
    {
        /// <summary>
        /// Fills resultViewData from one link; depth, entityType and filter are not read here.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ClassDiagramSatisfiesReqLinkSimpleViewData resultViewData, 
            object parentEntity, ClassDiagramSatisfiesReqLink sourceEntity, System.Type entityType, int depth,
            IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                if (sourceEntity.SatisfiesReqRship != null)
                {
                    // Stereotype id and name are written together, and only when a stereotype
                    // exists; otherwise both keep their earlier values, while the relationship id
                    // below is still set.
                    if (sourceEntity.SatisfiesReqRship.Instance.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.SatisfiesReqRship.Instance.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.SatisfiesReqRship.Instance.StereoType.Name;
                    }
                    resultViewData.SatisfiesReqRshipId = EntityService.GetEntityId(session, sourceEntity.SatisfiesReqRship);
                }
                // The owning class diagram supplies OwnerEntityId; without one, the owner id is
                // left as it was.
                if (sourceEntity.ClassDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ClassDiagram);
                }
            }
            else if (parentEntity != null)
            {
                // With no source link, the parent entity passed in by the caller is used as the
                // owner.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Because it uses yield, no check or lookup runs until the result is enumerated, so any
        /// exception also surfaces only then.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, System.Type>> LoadExtendingEntities(RiaSession session, System.Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            // Matching uses exact full names, so a subclass of ClassDiagram has a different
            // FullName and matches neither branch. Because && short-circuits, parentEntity is
            // touched only after the view-data type and "AdditionalChildren" both match, and it
            // must then be non-null.
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramSimpleViewData") && (extensionPointName == "AdditionalChildren") && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram"))
            {
                var entityWrapper = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var extendingClassDiagramSatisfiesReq in GetItems(session, entityWrapper.GetDiagramChildWrappers<ClassDiagramSatisfiesReqLink>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, System.Type>(extendingClassDiagramSatisfiesReq, typeof(ClassDiagramSatisfiesReqLinkSimpleViewData));
                }
            }
            // One parent object has only one FullName, so at most one of the two branches yields.
            // A ClassDiagramRevision parent yields link revisions, which are still described by
            // the same simple view-data type.
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramSimpleViewData") && (extensionPointName == "AdditionalChildren") && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision"))
            {
                var entityRevision = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var extendingClassDiagramSatisfiesReqRev in GetItems(session, entityRevision.GetDiagramChildWrappers<ClassDiagramSatisfiesReqLinkRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, System.Type>(extendingClassDiagramSatisfiesReqRev, typeof(ClassDiagramSatisfiesReqLinkSimpleViewData));
                }
            }
        }

        /// <summary>
        /// Uses the same field mapping as CopyFromEntity, but it never sets OwnerEntityId, and a
        /// null source leaves resultViewData untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ClassDiagramSatisfiesReqLinkSimpleViewData resultViewData, 
            object parentEntity, ClassDiagramSatisfiesReqLinkRevision sourceEntity, int depth,
            IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                if (sourceEntity.SatisfiesReqRship != null)
                {
                    if (sourceEntity.SatisfiesReqRship.Instance.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.SatisfiesReqRship.Instance.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.SatisfiesReqRship.Instance.StereoType.Name;
                    }
                    resultViewData.SatisfiesReqRshipId = EntityService.GetEntityId(session, sourceEntity.SatisfiesReqRship);
                }
            }
        }
    }
}
