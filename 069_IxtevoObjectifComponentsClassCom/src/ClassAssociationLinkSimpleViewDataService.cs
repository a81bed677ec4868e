using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    /// <summary>
    /// Service class for the ClassAssociationLink simple view data service.
    /// </summary>
    public class ClassAssociationLinkSimpleViewDataService : EntityAndRevisionViewDataServiceBase<ClassAssociationLinkSimpleViewData, ClassAssociationLink, ClassAssociationLinkRevision>
    {
        /// <summary>
        /// Copy the properties of the <paramref name="sourceEntity"/> instance to resultViewData.
        /// </summary>
        /// <param name="session">RIA session</param>
        /// <param name="resultViewData">The destination view data instance</param>
        /// <param name="parentEntity">The parent entity</param>
        /// <param name="sourceEntity">The source entity instance</param>
        /// <param name="entityType">likely ClassAssociationLink, should be ignored</param>
        /// <param name="depth">of the viewdata (for nested view data services)</param>
        /// <param name="filter">Array of filters</param>
        protected override void CopyFromEntity(RiaSession session, ClassAssociationLinkSimpleViewData resultViewData, object parentEntity, ClassAssociationLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // With no link, only the owner id is set, taken from the parent, so a new link in the
            // client can still be tied to its diagram; every other field keeps its default.
            if (sourceEntity != null)
            {
                // Waypoints and edge join kind come from the wrapped instance, which is read
                // without a null check, so a link is expected to always carry one.
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;

                if (sourceEntity.Association != null)
                {
                    // The stereotype is optional; when it is absent, StereoTypeId and
                    // StereoTypeName keep their defaults rather than being cleared.
                    if (sourceEntity.Association.StereoType != null)
                    {
                        resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Association.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.Association.StereoType.Name;
                    }
                    // The association id is set even when the association has no stereotype, so
                    // the client can resolve the link's semantic element either way.
                    resultViewData.AssociationId = session.GetEntityId(sourceEntity.Association);
                }

                // The owner is the class diagram the link is drawn on, not the association's
                // owner.
                if (sourceEntity.ClassDiagram != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ClassDiagram);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }

        /// <summary>
        /// Copy the properties of the <paramref name="sourceEntity"/> instance to resultViewData.
        /// </summary>
        /// <param name="session">RIA session</param>
        /// <param name="resultViewData">The destination view data instance</param>
        /// <param name="parentEntity">The parent entity</param>
        /// <param name="sourceEntity">The source entity instance</param>
        /// <param name="depth">of the viewdata (for nested view data services)</param>
        /// <param name="filter">Array of filters</param>
        protected override void CopyFromEntityRevision(RiaSession session, ClassAssociationLinkSimpleViewData resultViewData, object parentEntity, ClassAssociationLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // A revision sets no OwnerEntityId and ignores the parent, and a null revision leaves
            // the view data untouched, unlike CopyFromEntity.
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;

                if (sourceEntity.Association != null)
                {
                    if (sourceEntity.Association.StereoType != null)
                    {
                        resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Association.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.Association.StereoType.Name;
                    }
                    resultViewData.AssociationId = session.GetEntityId(sourceEntity.Association);
                }
            }
        }
    }
}
