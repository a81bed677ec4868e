/*
 * Runs diagram operations chosen by an operation id. One operation saves a batch of new diagram
 * nodes and links that refer to each other through temporary intermediary ids. The nodes are
 * inserted first, and each intermediary id is mapped to the entity id the insert returns.
 * Reflection then writes those entity ids into the links' node-id properties before the links are
 * inserted or updated. The other operation loads a stored diagram's view data, renders it to
 * bitmap bytes and looks up the diagram's name.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramServices
{
    public class DiagramService : IModelService
    {
        /// <summary>
        /// Entry point that picks the operation by its string id. Any id other than the two handled
        /// ones throws a plain Exception that names the id.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            switch (operationId)
            {
                case "InsertIntermediaryNodesAndEdges":
                    result = InsertIntermediaryNodesAndEdges(session, contextEntity,
                        inputViewDatas, filter);
                    break;
                case "RenderDiagramAsBitmap":
                    // Only the first input view data is used for rendering. It is cast directly,
                    // so an input of another type throws InvalidCastException.
                    result = RenderDiagramAsBitmap(session, contextEntity, (QueryRenderDiagramInformationData)inputViewDatas.FirstOrDefault(),
                        filter);
                    break;
                default:
                    throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return result;
        }

        /// <summary>
        /// Matches generic types by their single type argument. For example, an expected
        /// ViewDataCollection&lt;ViewData&gt; matches ViewDataCollection&lt;NodeViewData&gt; when
        /// NodeViewData derives from ViewData. Two generic types with different definitions, or
        /// with other than one type argument, give false.
        /// </summary>
        private static bool IsAssignaleType(Type typeToExpect, Type typeToTest)
        {
            if (typeToExpect.IsGenericType && typeToTest.IsGenericType)
            {
                if (typeToExpect.GetGenericTypeDefinition() == typeToTest.GetGenericTypeDefinition())
                {
                    var typeToExpectGenericArguments = typeToExpect.GetGenericArguments();
                    var typeToTestGenericArguments = typeToTest.GetGenericArguments();
                    if (typeToExpectGenericArguments.Length == 1 && typeToExpectGenericArguments.Length == typeToTestGenericArguments.Length)
                    {
                        return typeToExpectGenericArguments[0].IsAssignableFrom(
                            typeToTestGenericArguments[0]);
                    }
                }
            }
            else
            {
                // Reached when at least one of the two types is not generic, so plain
                // assignability decides.
                return typeToExpect.IsAssignableFrom(typeToTest);
            }
            return false;
        }

        /// <summary>
        /// Returns the public properties of the type that carry
        /// ViewDataChildViewCollectionAttribute and whose declared type passes IsAssignaleType
        /// against propertyTypeType.
        /// </summary>
        private IList<PropertyInfo> GetPropertiesWithCustomAttributeAndType(Type viewDataTypeInfo, Type customAttributeType, Type propertyTypeType)
        {
            IList<PropertyInfo> properties = new List<PropertyInfo>();
            foreach (PropertyInfo propertyObj in viewDataTypeInfo.GetProperties())
            {
                if (propertyObj.GetCustomAttributes(typeof(ViewDataChildViewCollectionAttribute), false).Count() > 0 && IsAssignaleType(propertyTypeType, propertyObj.PropertyType))
                {
                    properties.Add(propertyObj);
                }
            }
            return properties;
        }

        /// <summary>
        /// Searches two levels of child views by reflection. It takes the attributed ViewData-typed
        /// properties of the given view, then each child's attributed collection properties, then
        /// each collection's Items. It collects items whose UniqueNodeId is still null and that
        /// declare a UniqueNodeIntermediaryId property.
        /// </summary>
        private IList<ViewData> FindIntermediaryUniquePartViewDatas(ViewData possibleViewData)
        {
            IList<ViewData> intermediaryUniqueParts = new List<ViewData>();
            {
                foreach (PropertyInfo viewDataChildViewPropertyInfo in GetPropertiesWithCustomAttributeAndType(possibleViewData.GetType(), typeof(ViewDataChildViewCollectionAttribute), typeof(ViewData)))
                {

                    // A child view property that is unset is skipped instead of being searched.
                    object viewDataChildView = viewDataChildViewPropertyInfo.GetValue(possibleViewData, null);
                    if (viewDataChildView != null)
                    {
                        foreach (PropertyInfo propertyInfo in GetPropertiesWithCustomAttributeAndType(viewDataChildView.GetType(),
                            typeof(ViewDataChildViewCollectionAttribute), typeof(ViewDataCollection<ViewData>)))
                        {
                            object viewDataChildViewEntry = propertyInfo.GetValue(viewDataChildView, null);
                            if (viewDataChildViewEntry != null)
                            {
                                // The Items property is found by name because the collection's
                                // element type is only known at run time.
                                PropertyInfo itemsPropertyInfo = viewDataChildViewEntry.GetType().GetProperty("Items");
                                if (itemsPropertyInfo != null)
                                {
                                    foreach (ViewData itemViewData in itemsPropertyInfo.GetValue(viewDataChildViewEntry, null) as IEnumerable<ViewData>)
                                    {
                                        PropertyInfo uniqueNodePropertyInfo = itemViewData.GetType().GetProperty("UniqueNodeId");
                                        // An item with no UniqueNodeId property, or with a
                                        // UniqueNodeId already set, is not collected.
                                        if (uniqueNodePropertyInfo != null && uniqueNodePropertyInfo.GetValue(itemViewData, null) == null && itemViewData.GetType().GetProperty("UniqueNodeIntermediaryId") != null)
                                        {
                                            intermediaryUniqueParts.Add(itemViewData);
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }
            return intermediaryUniqueParts;
        }

        /// <summary>
        /// Saves the input views in dependency order, so that links can refer to nodes created in
        /// the same call. It always returns null.
        /// </summary>
        public ViewData InsertIntermediaryNodesAndEdges(RiaSession session, object contextEntity,
             IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var intermediaryNodes = new Collection<ViewData>();
            var intermediaryLinks = new Collection<ViewData>();
            foreach (ViewData inputViewData in inputViewDatas)
            {
                var intermediaryNodeProperty = inputViewData.GetType().
                                GetProperty("IntermediaryId");
                var sourceNodeIntermediaryIdProperty = inputViewData.GetType().GetProperty("SourceNodeIntermediaryId");
                var targetNodeIntermediaryIdProperty = inputViewData.GetType().GetProperty("TargetNodeIntermediaryId");
                var commonNodeIntermediaryIdProperty = inputViewData.GetType().GetProperty("CommonNodeIntermediaryId");

                // A view counts as a node only if it declares IntermediaryId and has no EntityId
                // yet. A view that has IntermediaryId but already has an EntityId goes on to the
                // link test below.
                if (intermediaryNodeProperty != null && inputViewData.EntityId == null)
                {
                    intermediaryNodes.Add(inputViewData);
                }
                else if (sourceNodeIntermediaryIdProperty != null ||
                       targetNodeIntermediaryIdProperty != null ||
                       commonNodeIntermediaryIdProperty != null)
                {
                    // A view that declares any of the source, target or common intermediary id
                    // properties is treated as a link.
                    intermediaryLinks.Add(inputViewData);
                }
                else
                {
                    throw new ArgumentException("Only intermediary views expected");
                }

                // Every input, whether node or link, is also searched for unique-part children.
                // Any that are found are queued as links so their UniqueNodeId can be filled in.
                IList<ViewData> intermediaryUniqueParts = FindIntermediaryUniquePartViewDatas(inputViewData);
                foreach (ViewData intermediaryUniquePart in intermediaryUniqueParts)
                {
                    intermediaryLinks.Add(intermediaryUniquePart);
                }
            }
            // Maps each temporary intermediary id to the entity id returned when its node was
            // inserted.
            var intermediaryIdToEntityIdMapping = new Dictionary<string, EntityId>();
            foreach (ViewData intermediaryUniqueView in intermediaryNodes)
            {
                string intermediaryId = intermediaryUniqueView.GetType().
                                GetProperty("IntermediaryId").
                                GetValue(intermediaryUniqueView, null) as string;

                if (string.IsNullOrEmpty(intermediaryId))
                {
                    throw new ArgumentException("Intermediary Id for node expected");
                }
                // The node is inserted before its id is added to the map. A second node with the
                // same IntermediaryId is therefore inserted, and then Add throws
                // ArgumentException.
                var entityId = ViewDataServiceFactory.InsertViewData(session, intermediaryUniqueView);
                intermediaryIdToEntityIdMapping.Add(intermediaryId, entityId);
            }
            var updatedIntermediaryLinks = new List<ViewData>();
            foreach (ViewData intermediaryLinkViewData in intermediaryLinks)
            {
                // Each of the four calls writes the mapped entity id into the matching *NodeId
                // property when the view has that intermediary property set. The nodes must all be
                // inserted before this point, or the lookup fails.
                var updatedSourceIntermediaryNodeId = TryFillIntermediaryProperty(intermediaryLinkViewData, "SourceNodeIntermediaryId", "SourceNodeId", intermediaryIdToEntityIdMapping);
                var updatedTargetIntermediaryNodeId = TryFillIntermediaryProperty(intermediaryLinkViewData, "TargetNodeIntermediaryId", "TargetNodeId", intermediaryIdToEntityIdMapping);
                var updatedCommonIntermediaryNodeId = TryFillIntermediaryProperty(intermediaryLinkViewData, "CommonNodeIntermediaryId", "CommonNodeId", intermediaryIdToEntityIdMapping);
                string updatedUniqueNodeIntermediaryId = TryFillIntermediaryProperty(intermediaryLinkViewData, "UniqueNodeIntermediaryId", "UniqueNodeId", intermediaryIdToEntityIdMapping);

                // Views that got their UniqueNodeId filled are recorded so the save loop below
                // leaves them out.
                if (!string.IsNullOrEmpty(updatedUniqueNodeIntermediaryId))
                {
                    updatedIntermediaryLinks.Add(intermediaryLinkViewData);
                }
            }

            foreach (ViewData intermediaryLink in intermediaryLinks)
            {
                // Reference equality is used, so only the same instance is skipped.
                if (updatedIntermediaryLinks.Exists(v => v == intermediaryLink))
                {
                    continue;
                }
                else if (intermediaryLink.EntityId != null)
                {
                    // A link that already has an EntityId is updated rather than inserted.
                    ViewDataServiceFactory.UpdateViewData(session, intermediaryLink);
                }
                else
                {
                    ViewDataServiceFactory.InsertViewData(session, intermediaryLink);
                }
            }
            return null;
        }

        /// <summary>
        /// Fills propertyToFill from the map when intermediaryPropertyToTest exists and holds a
        /// non-null string, and returns that intermediary id. In every other case it returns null
        /// and changes nothing.
        /// </summary>
        private static string TryFillIntermediaryProperty(ViewData intermediaryLinkViewData, string intermediaryPropertyToTest, string propertyToFill, Dictionary<string, EntityId> inteintermediaryIdToEntityIdMapping)
        {
            PropertyInfo propertyInfoToTest = intermediaryLinkViewData.GetType().
                                GetProperty(intermediaryPropertyToTest);
            if (propertyInfoToTest != null)
            {
                string intermediaryNodeId = propertyInfoToTest.
                    GetValue(intermediaryLinkViewData, null) as string;
                if (intermediaryNodeId != null)
                {
                    // The dictionary indexer throws KeyNotFoundException when the link names an
                    // intermediary id that was not inserted as a node in this call.
                    EntityId entityIdOfSourceNode = inteintermediaryIdToEntityIdMapping[intermediaryNodeId];
                    intermediaryLinkViewData.GetType().GetProperty(propertyToFill).SetValue(intermediaryLinkViewData, entityIdOfSourceNode, null);
                    return intermediaryNodeId;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a DiagramBitmapViewData from the stored diagram that DiagramViewDataId names. The
        /// encoder, factor, size, scaling priority and language tag are passed straight through to
        /// the renderer.
        /// </summary>
        public ViewData RenderDiagramAsBitmap(RiaSession session, object contextEntity, QueryRenderDiagramInformationData inputViewData,
            IEnumerable<Filter> filter)
        {
            var result = new DiagramBitmapViewData();
            ViewData diagramViewData = ViewDataServiceFactory.QueryViewData(session, inputViewData.DiagramViewDataId);
            var stream = DiagramRenderService.RenderDiagramAsBitmapMemoryStream(diagramViewData,
                inputViewData.BitmapEncoder, inputViewData.Factor, inputViewData.Width,
                inputViewData.Height,
                inputViewData.ScalingPriority, inputViewData.IetfLanguageTag);
            result.BitmapType = inputViewData.BitmapEncoder;
            // The stream's bytes are copied into the result so that the bitmap travels with the
            // view data.
            result.BitmapByteArray = stream.ToArray();
            // DiagramName stays empty unless the queried entity provides a name.
            result.DiagramName = string.Empty;
            // The diagram entity is queried again by the view data's EntityId, because the name
            // comes from the entity and not from the view data.
            var diagram = EntityService.QueryEntity(session, diagramViewData.EntityId);
            if (diagram is IElement)
            {
                result.DiagramName = (diagram as IElement).Name;
            }
            else if (diagram is AbstractDomainEntityWrapper)
            {
                // A wrapper entity is unwrapped, and its instance supplies the name if it is an
                // IElement.
                var diagramInstance = (diagram as AbstractDomainEntityWrapper).GetInstance();
                if (diagramInstance is IElement)
                {
                    result.DiagramName = (diagramInstance as IElement).Name;
                }
            }

            return result;
        }
    }
}
