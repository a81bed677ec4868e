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
    /// Service class for the ClassAggregationLink simple view data service.
    /// </summary>
    public class ClassAggregationLinkSimpleViewDataService : EntityAndRevisionViewDataServiceBase<ClassAggregationLinkSimpleViewData, ClassAggregationLink, ClassAggregationLinkRevision>
    {
        /// <summary>
        /// Copy the properties of the <paramref name="sourceEntity"/> instance to resultViewData.
        /// </summary>
        /// <param name="session">RIA session</param>
        /// <param name="resultViewData">The destination view data instance</param>
        /// <param name="parentEntity">The parent entity</param>
        /// <param name="sourceEntity">The source entity instance</param>
        /// <param name="entityType">likely ClassAggregationLink, should be ignored</param>
        /// <param name="depth">of the viewdata (for nested view data services)</param>
        /// <param name="filter">Array of filters</param>
        protected override void CopyFromEntity(RiaSession session, ClassAggregationLinkSimpleViewData resultViewData, object parentEntity, ClassAggregationLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // With no link, only the owner id is set, taken from the parent; every other field
            // keeps its default.
            if (sourceEntity != null)
            {
                // The wrapped instance is read without a null check, so a link is expected to
                // always carry one.
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;
                if (sourceEntity.Aggregation != null)
                {
                    // Composition is copied before the ids, and only when an aggregation exists;
                    // without one the flag keeps its default, so the client cannot tell "no
                    // aggregation" from "plain aggregation" by this field alone.
                    resultViewData.AggregationComposition = sourceEntity.Aggregation.Composition;
                    resultViewData.AggregationId = session.GetEntityId(sourceEntity.Aggregation);
                    // The stereotype is optional; when it is absent, its id and name stay at their
                    // defaults.
                    if (sourceEntity.Aggregation.StereoType != null)
                    {
                        resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Aggregation.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.Aggregation.StereoType.Name;
                    }
                }

                // The owner is the diagram the link is drawn on, not the aggregation's owner.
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
        protected override void CopyFromEntityRevision(RiaSession session, ClassAggregationLinkSimpleViewData resultViewData, object parentEntity, ClassAggregationLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // A revision sets no OwnerEntityId and ignores the parent, and a null revision leaves
            // the view data untouched.
            if (sourceEntity != null)
            {
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;

                if (sourceEntity.Aggregation != null)
                {
                    resultViewData.AggregationComposition = sourceEntity.Aggregation.Composition;
                    resultViewData.AggregationId = session.GetEntityId(sourceEntity.Aggregation);
                    if (sourceEntity.Aggregation.StereoType != null)
                    {
                        resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Aggregation.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.Aggregation.StereoType.Name;
                    }
                }
            }
        }
    }
}
