/*
 * Dispatches diagram edge commands by operation id to methods that split or merge the chain of
 * parts making up an edge, linked through PreviousSharedPart. Each operation takes an ordered list
 * of view datas whose first entry is the pivot part, and reads selected values from them by
 * reflection through GetPropertyValue. Splits insert a new part from a view data and relink the
 * chain around it. Merges move links, waypoints or label settings onto a surviving entity, then
 * delete the pivot and any trailing view datas. Every operation shown returns null.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;


namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramServices
{
    /// <summary>
    /// The class has no fields. All state it reads or changes lives in the session and in the
    /// entities and view datas passed to each call.
    /// </summary>
    public class EdgeModelService : IModelService
    {

        /// <summary>
        /// Expects at least three view datas: the pivot, the multi-edge and the previous part. The
        /// context part gives up its multi-edge and takes the pivot's waypoints. A new part built
        /// from the multi-edge view data becomes its previous part. The label settings of the
        /// previous-part view data are then copied onto the detached edge.
        /// </summary>
        public ViewData SplitTopmostSharedPart(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            // Count() walks the whole sequence. Without this check, ElementAt(2) below would throw
            // a less descriptive ArgumentOutOfRangeException.
            if (inputViewDatas.Count() < 3)
            {
                throw new System.ArgumentException("Too few ViewDatas", "inputViewDatas");
            }

            ViewData inputViewData_Pivot = inputViewDatas.First();
            
            ViewData inputViewData_MultiEdge = inputViewDatas.ElementAt(1);
            ViewData inputViewData_PreviousPart = inputViewDatas.ElementAt(2);

            // Throws unless contextEntity is a shared edge part or exposes an Instance property
            // that holds one.
            var abstractSharedEdgePart = CastAsAbstractSharedEdgePart(contextEntity);
            // The edge is held in a local before the part's reference is cleared, because the
            // label values at the end of the method are written onto it.
            IAbstractDiagramEdge multiEdge = abstractSharedEdgePart.MultiEdge;
            abstractSharedEdgePart.MultiEdge = null;
            abstractSharedEdgePart.WaypointsAsString = (string)GetPropertyValue(inputViewData_Pivot, "WaypointsAsString");

            // The owner is set before insertion, so the part created from this view data belongs
            // to the previous part's entity.
            inputViewData_MultiEdge.OwnerEntityId = inputViewData_PreviousPart.EntityId;
            // InsertViewData returns only an id, so the entity is queried back to get an object
            // that can be assigned as PreviousSharedPart.
            EntityId keepedPartEntityId = ViewDataServiceFactory.InsertViewData(session, inputViewData_MultiEdge);
            IAbstractSharedEdgePart newSharedPart = EntityService.QueryEntity<IAbstractSharedEdgePart>(session, keepedPartEntityId);
            abstractSharedEdgePart.PreviousSharedPart = newSharedPart;

            // These are unboxing casts. They throw InvalidCastException unless the property holds
            // exactly a LabelAnchorKind or a double.
            multiEdge.EdgeLabelAnchor = (LabelAnchorKind)GetPropertyValue(inputViewData_PreviousPart, "EdgeLabelAnchor");
            multiEdge.EdgeLabelX = (double)GetPropertyValue(inputViewData_PreviousPart, "EdgeLabelX");
            multiEdge.EdgeLabelY = (double)GetPropertyValue(inputViewData_PreviousPart, "EdgeLabelY");

            return null;
        }

        /// <summary>
        /// Finds the first public property whose name matches exactly, with case counting, on the
        /// runtime type of the view data, and returns its value. If the type has no such property,
        /// First throws InvalidOperationException; for example, asking for "WaypointsAsString" on a
        /// type without it throws.
        /// </summary>
        private static object GetPropertyValue(ViewData updatedSharedPartViewData, string propertyName)
        {
            return new List<PropertyInfo>(updatedSharedPartViewData.GetType().GetProperties()).First(pi => pi.Name.Equals(propertyName)).GetValue(updatedSharedPartViewData, null);
        }

        /// <summary>
        /// Throws a plain Exception when the entity is null, when TryCastToIElement reports
        /// failure, or when it succeeds but yields null.
        /// </summary>
        private static IElement CastEntityAsElement(object entity)
        {
            if (entity == null || !entity.TryCastToIElement(out var result) || result == null)
            {
                throw new Exception(string.Format("entity is not an IElement or an element wrapper."));
            }

            return result;
        }

        /// <summary>
        /// The direct interface check comes first. Only after it fails is an "Instance" property
        /// read by reflection. A missing property, a null value or a value of another type all end
        /// in the final throw.
        /// </summary>
        private static IAbstractSharedEdgePart CastAsAbstractSharedEdgePart(object entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            if (entity is IAbstractSharedEdgePart directPart)
            {
                return directPart;
            }

            var instanceProp = entity.GetType().GetProperty("Instance");
            if (instanceProp != null)
            {
                var instance = instanceProp.GetValue(entity, null);
                if (instance is IAbstractSharedEdgePart edgePart)
                {
                    return edgePart;
                }
            }

            throw new Exception(string.Format("entity is neither IAbstractSharedEdgePart nor wrapper thereof."));
        }

        /// <summary>
        /// Operation ids are compared as exact, case-sensitive strings. An id matching none of the
        /// seven branches throws instead of returning null.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData resultViewData = null;
            if (operationId == "SplitTopmostSharedPart")
            {
                resultViewData = this.SplitTopmostSharedPart(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SplitInnerSharedPart")
            {
                resultViewData = this.SplitInnerSharedPart(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SplitUniquePart")
            {
                resultViewData = this.SplitUniquePart(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "MergeToTopmostSharedPart")
            {
                resultViewData = this.MergeToTopmostSharedPart(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "MergeToInnerSharedPart")
            {
                resultViewData = this.MergeToInnerSharedPart(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "MergeToSimpleEdge")
            {
                resultViewData = this.MergeToSimpleEdge(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "MergeToUniquePart")
            {
                resultViewData = this.MergeToUniquePart(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return resultViewData;
        }

        /// <summary>
        /// Needs at least two view datas: the pivot first and the new part's data last, so any
        /// entries in between are ignored. A new part is inserted directly behind the context part:
        /// if the context part A pointed to P, afterwards A points to the new part N and N points
        /// to P.
        /// </summary>
        public ViewData SplitInnerSharedPart(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            if (inputViewDatas.Count() < 2)
            {
                throw new System.ArgumentException("Too few ViewDatas", "inputViewDatas");
            }
            ViewData inputViewData_Pivot = inputViewDatas.First();
            ViewData inputViewData_PreviousPart = inputViewDatas.Last();

            var abstractSharedEdgePart = CastAsAbstractSharedEdgePart(contextEntity);

            // The old link must be read here, before it is overwritten further down; otherwise the
            // new part could not be pointed at the former previous part.
            var grandPreviousSharedPart = abstractSharedEdgePart.PreviousSharedPart;
            abstractSharedEdgePart.WaypointsAsString = (string)GetPropertyValue(inputViewData_Pivot, "WaypointsAsString");

            EntityId newPreviousPartEntityId = ViewDataServiceFactory.InsertViewData(session, inputViewData_PreviousPart);
            IAbstractSharedEdgePart newPreviousSharedPart = EntityService.QueryEntity<IAbstractSharedEdgePart>(session, newPreviousPartEntityId);
            abstractSharedEdgePart.PreviousSharedPart = newPreviousSharedPart;

            newPreviousSharedPart.PreviousSharedPart = grandPreviousSharedPart;

            return null;
        }
        /// <summary>
        /// Works like SplitInnerSharedPart, but the context entity is a unique part, reached
        /// through CastEntityAsElement and then cast with as, instead of a shared part.
        /// </summary>
        public ViewData SplitUniquePart(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            if (inputViewDatas.Count() < 2)
            {
                throw new System.ArgumentException("Too few ViewDatas", "inputViewDatas");
            }
            ViewData inputViewData_Pivot = inputViewDatas.First();
            ViewData inputViewData_PreviousPart = inputViewDatas.Last();

            IAbstractUniqueEdgePart uniqueEdgePart = CastEntityAsElement(contextEntity) as IAbstractUniqueEdgePart;
            var grandPreviousSharedPart = uniqueEdgePart.PreviousSharedPart;
            uniqueEdgePart.WaypointsAsString = (string)GetPropertyValue(inputViewData_Pivot, "WaypointsAsString");

            EntityId newPreviousPartEntityId = ViewDataServiceFactory.InsertViewData(session, inputViewData_PreviousPart);
            IAbstractSharedEdgePart newPreviousSharedPart = EntityService.QueryEntity<IAbstractSharedEdgePart>(session, newPreviousPartEntityId);
            uniqueEdgePart.PreviousSharedPart = newPreviousSharedPart;

            newPreviousSharedPart.PreviousSharedPart = grandPreviousSharedPart;

            return null;
        }

        /// <summary>
        /// Needs at least two view datas: the pivot, then the part that becomes topmost. That part
        /// takes its waypoints from its own view data, loses its previous link and receives the
        /// pivot's multi-edge. The pivot's view data is then deleted.
        /// </summary>
        public ViewData MergeToTopmostSharedPart(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (inputViewDatas.Count() < 2)
            {
                throw new System.ArgumentException("Too few ViewDatas", "inputViewDatas");
            }
            var inputViewData_Pivot = inputViewDatas.First();
            var inputViewData_MultiEdge = inputViewDatas.ElementAt(1);

            IAbstractSharedEdgePart pivotPart = EntityService.QueryEntity<IAbstractSharedEdgePart>(session, inputViewData_Pivot.EntityId);

            IAbstractSharedEdgePart multiEdgePart = EntityService.QueryEntity<IAbstractSharedEdgePart>(session, inputViewData_MultiEdge.EntityId);

            multiEdgePart.WaypointsAsString = (string)GetPropertyValue(inputViewData_MultiEdge, "WaypointsAsString");
            multiEdgePart.PreviousSharedPart = null;
            // The edge is read from the pivot before the pivot's reference is cleared, so it can
            // be handed to the surviving part.
            IAbstractDiagramEdge multiEdge = pivotPart.MultiEdge;
            pivotPart.MultiEdge = null;
            multiEdgePart.MultiEdge = multiEdge;

            ViewDataServiceFactory.DeleteViewData(session, inputViewData_Pivot.ViewDataId);
            // Every view data from the third entry on is deleted too. With exactly two inputs,
            // only the pivot is deleted.
            foreach (var inputViewData_PreviousPart in inputViewDatas.Skip(2))
            {
                ViewDataServiceFactory.DeleteViewData(session, inputViewData_PreviousPart.ViewDataId);
            }

            return null;
        }

        /// <summary>
        /// The part in the second view data takes over the pivot's place in the chain. If the pivot
        /// pointed to Q, then afterwards that part points to Q, the pivot points to nothing, and
        /// the pivot's view data is deleted along with every entry from the third on.
        /// </summary>
        public ViewData MergeToInnerSharedPart(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (inputViewDatas.Count() < 2)
            {
                throw new System.ArgumentException("Too few ViewDatas", "inputViewDatas");
            }
            var inputViewData_Pivot = inputViewDatas.First();
            var inputViewData_PreviousPart = inputViewDatas.ElementAt(1);

            var pivotPart = EntityService.QueryEntity<IAbstractSharedEdgePart>(session, inputViewData_Pivot.EntityId);
            var previousPart = EntityService.QueryEntity<IAbstractSharedEdgePart>(session, inputViewData_PreviousPart.EntityId);

            previousPart.WaypointsAsString = (string)GetPropertyValue(inputViewData_PreviousPart, "WaypointsAsString");

            previousPart.PreviousSharedPart = pivotPart.PreviousSharedPart;
            pivotPart.PreviousSharedPart = null;

            ViewDataServiceFactory.DeleteViewData(session, inputViewData_Pivot.ViewDataId);
            foreach (var inputViewData_RestOfParts in inputViewDatas.Skip(2))
            {
                ViewDataServiceFactory.DeleteViewData(session, inputViewData_RestOfParts.ViewDataId);
            }

            return null;
        }

        /// <summary>
        /// Needs at least three view datas: the pivot shared part, the end-point unique part and
        /// the multi-edge. The multi-edge becomes a plain edge between the end point's unique
        /// element and the former common element, and it takes the end point's label settings,
        /// semantic element and waypoints.
        /// </summary>
        public ViewData MergeToSimpleEdge(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (inputViewDatas.Count() < 3)
            {
                throw new System.ArgumentException("Too few ViewDatas", "inputViewDatas");
            }
            var pivotViewData = inputViewDatas.First();
            var endPointViewData = inputViewDatas.ElementAt(1);
            var multiEdgeViewData = inputViewDatas.ElementAt(2);

            var pivotPart = EntityService.QueryEntity<IAbstractSharedEdgePart>(session, pivotViewData.EntityId);
            var endPointPart = EntityService.QueryEntity<IAbstractUniqueEdgePart>(session, endPointViewData.EntityId);

            var multiEdge = EntityService.QueryEntity<IAbstractDiagramEdge>(session, multiEdgeViewData.EntityId);

            // The join kind is read from the multi-edge view data, not from the entity. Target
            // makes the end point's element the target and fills the target label. Any other value
            // takes the source branch.
            if ((EdgeJoinKind)GetPropertyValue(multiEdgeViewData, "CurrentEdgeJoinKind") == EdgeJoinKind.Target)
            {
                multiEdge.IsTargetLabelVisible = endPointPart.IsLabelVisible;
                multiEdge.TargetLabelAnchor = endPointPart.LabelAnchor;
                multiEdge.TargetLabelX = endPointPart.LabelX;
                multiEdge.TargetLabelY = endPointPart.LabelY;

                multiEdge.Target = endPointPart.UniqueElement;
                multiEdge.Source = multiEdge.CommonElement;
            }
            else
            {
                multiEdge.IsSourceLabelVisible = endPointPart.IsLabelVisible;
                multiEdge.SourceLabelAnchor = endPointPart.LabelAnchor;
                multiEdge.SourceLabelX = endPointPart.LabelX;
                multiEdge.SourceLabelY = endPointPart.LabelY;

                multiEdge.Source = endPointPart.UniqueElement;
                multiEdge.Target = multiEdge.CommonElement;
            }

            // The common element and join kind are reset only after both branches have read
            // CommonElement.
            multiEdge.CommonElement = null;
            multiEdge.CurrentEdgeJoinKind = EdgeJoinKind.Undefined;
            multiEdge.SemanticElement = endPointPart.SemanticElement;
            multiEdge.WaypointsAsString = (string)GetPropertyValue(endPointViewData, "WaypointsAsString");


            // The pivot entity is deleted through the session directly, not through its view data.
            // The end-point and multi-edge view datas are not deleted here; only entries from the
            // fourth on are.
            session.Delete(pivotPart);
            foreach (var inputViewData_RestOfParts in inputViewDatas.Skip(3))
            {
                ViewDataServiceFactory.DeleteViewData(session, inputViewData_RestOfParts.ViewDataId);
            }
            return null;
        }

        /// <summary>
        /// Same chain relinking as MergeToInnerSharedPart, but the surviving second part is queried
        /// as a unique part: it takes the pivot's previous link, and the pivot and any entries from
        /// the third on are deleted.
        /// </summary>
        public ViewData MergeToUniquePart(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (inputViewDatas.Count() < 2)
            {
                throw new System.ArgumentException("Too few ViewDatas", "inputViewDatas");
            }
            var inputViewData_Pivot = inputViewDatas.First();
            var inputViewData_PreviousPart = inputViewDatas.ElementAt(1);

            var pivotPart = EntityService.QueryEntity<IAbstractSharedEdgePart>(session, inputViewData_Pivot.EntityId);
            var previousPart = EntityService.QueryEntity<IAbstractUniqueEdgePart>(session, inputViewData_PreviousPart.EntityId);

            previousPart.WaypointsAsString = (string)GetPropertyValue(inputViewData_PreviousPart, "WaypointsAsString");

            previousPart.PreviousSharedPart = pivotPart.PreviousSharedPart;
            pivotPart.PreviousSharedPart = null;

            ViewDataServiceFactory.DeleteViewData(session, inputViewData_Pivot.ViewDataId);
            foreach (var inputViewData_RestOfParts in inputViewDatas.Skip(2))
            {
                ViewDataServiceFactory.DeleteViewData(session, inputViewData_RestOfParts.ViewDataId);
            }

            return null;
        }
    }
}
