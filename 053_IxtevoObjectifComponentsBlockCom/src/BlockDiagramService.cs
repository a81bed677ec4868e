/*
 * Implements a model service that runs block-diagram edit commands chosen by a string operation
 * id, reading and writing view data mostly by property name through reflection. The
 * intermediary-insert path first inserts the new nodes and their port sub-nodes, keeping a map
 * from client intermediary ids to the entity ids they received. It then uses that map to resolve
 * edge and part references before saving them. The insert, move/resize and lane-update commands
 * all finish by reparenting the semantic elements of nodes in lanes that have a package into that
 * package, then removing diagram nodes of those elements that sit in lanes bound to some other
 * package.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices
{
    /// <summary>
    /// Has no fields, so any state lives only within a single command call: the id map, the
    /// moved-entity list and the moved-element list.
    /// </summary>
    public class BlockDiagramService : IModelService
    {
        /// <summary>
        /// Compares two types for assignability. When both are generic, they must share a generic
        /// definition and each have exactly one type argument, and only those arguments are
        /// compared; for example List&lt;object&gt; against List&lt;string&gt; gives true because
        /// object is assignable from string. When both are generic but the definitions or argument
        /// counts differ, the result is false.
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
                        return typeToExpectGenericArguments[0].IsAssignableFrom(typeToTestGenericArguments[0]);
                    }
                }
            }
            else
            {
                // Reached when at least one of the two types is not generic, so a plain
                // IsAssignableFrom check decides.
                return typeToExpect.IsAssignableFrom(typeToTest);
            }

            return false;
        }

        /// <summary>
        /// Returns the public properties marked with ViewDataChildViewCollectionAttribute
        /// (inherited attributes are not searched) whose property type passes IsAssignaleType
        /// against propertyTypeType. The result is empty when no property matches.
        /// </summary>
        private IList<PropertyInfo> GetPropertiesWithCustomAttributeAndType(Type viewDataTypeInfo, Type customAttributeType, Type propertyTypeType)
        {
            IList<PropertyInfo> result = new List<PropertyInfo>();
            var properties = viewDataTypeInfo.GetProperties();
            foreach (var property in properties)
            {
                if (property.GetCustomAttributes(typeof(ViewDataChildViewCollectionAttribute), false).Count() > 0 && IsAssignaleType(propertyTypeType, property.PropertyType))
                {
                    result.Add(property);
                }
            }

            return result;
        }

        /// <summary>
        /// Searches two levels below a view data for nested items that still wait for an
        /// intermediary link. It first reads the marked child properties typed as ViewData, then
        /// the marked ViewDataCollection&lt;&gt; properties on each child, then each collection's
        /// Items. It collects the items whose UniqueNodeId value is null and whose type declares a
        /// UniqueNodeIntermediaryId property.
        /// </summary>
        private IList<ViewData> FindIntermediaryUniquePartViewDatas(ViewData possibleViewData)
        {
            var intermediaryUniquePartViewDatas = new List<ViewData>();

            //get child collections of view data children
            var childCollectionProperties = GetPropertiesWithCustomAttributeAndType(possibleViewData.GetType(), typeof(ViewDataChildViewCollectionAttribute), typeof(ViewData));

            foreach (var childCollectionProperty in childCollectionProperties)
            {
                var childDataCollection = childCollectionProperty.GetValue(possibleViewData, null);
                if (childDataCollection != null)
                {
                    // The expected type is the generic ViewDataCollection<ViewData>, so
                    // IsAssignaleType also accepts collections of any element type that is
                    // assignable to ViewData.
                    var childCollectionPropertiesOfChildData = GetPropertiesWithCustomAttributeAndType(childDataCollection.GetType(), typeof(ViewDataChildViewCollectionAttribute), typeof(ViewDataCollection<ViewData>));
                    foreach (var childCollectionPropertyOfChildData in childCollectionPropertiesOfChildData)
                    {
                        //collection of child's children view data
                        var childOfCollectionPropertyOfChildData = childCollectionPropertyOfChildData.GetValue(childDataCollection, null);
                        if (childOfCollectionPropertyOfChildData != null)
                        {
                            // Items is looked up by name, and its value is cast to
                            // IEnumerable<ViewData>; collections without an Items property are
                            // skipped.
                            var itemsPropertyInfo = childOfCollectionPropertyOfChildData.GetType().GetProperty("Items");
                            if (itemsPropertyInfo != null)
                            {
                                foreach (var childCollectionItemViewData in (IEnumerable<ViewData>)itemsPropertyInfo.GetValue(childOfCollectionPropertyOfChildData))
                                {
                                    var uniqueNodePropertyInfo = childCollectionItemViewData.GetType().GetProperty("UniqueNodeId");
                                    if (uniqueNodePropertyInfo != null)
                                    {
                                        var uniqueNodeId = uniqueNodePropertyInfo.GetValue(childCollectionItemViewData, null);
                                        // Only the presence of the UniqueNodeIntermediaryId
                                        // property is checked here; its value is resolved later by
                                        // TryFillIntermediaryProperty.
                                        if (uniqueNodeId == null && childCollectionItemViewData.GetType().GetProperty("UniqueNodeIntermediaryId") != null)
                                        {
                                            intermediaryUniquePartViewDatas.Add(childCollectionItemViewData);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return intermediaryUniquePartViewDatas;
        }

        /// <summary>
        /// Inserts nodes that do not exist yet, together with their sub-nodes, and then the edges
        /// and parts that point at them through intermediary ids. It always returns null. The
        /// context must be a BlockDiagramLane, a BlockDiagram or an InternalBlockDiagram. A lane
        /// also supplies its diagram through its region and gets a lane reference for each new
        /// top-level node.
        /// </summary>
        public ViewData InsertIntermediaryNodesAndSubNodesAndEdges(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            BlockDiagram blockDiagram = null;
            InternalBlockDiagram internalBlockDiagram = null;

            BlockDiagramLane blockDiagramLane = contextEntity as BlockDiagramLane;
            if (blockDiagramLane != null)
            {
                blockDiagram = blockDiagramLane.BlockDiagramRegion.BlockDiagram;
            }
            else
            {
                blockDiagram = contextEntity as BlockDiagram;
                internalBlockDiagram = contextEntity as InternalBlockDiagram;
            }

            // An InternalBlockDiagram context leaves blockDiagram null, so for it the package-lane
            // snapshot is empty and the final package move is skipped.
            if (blockDiagram == null && internalBlockDiagram == null)
            {
                throw new ArgumentException("contextEntity");
            }

            //get current configuration
            var prevNodesInsidePackageLanes = blockDiagram != null ? GetNodesInsidePackageLanes(blockDiagram) : new List<IAbstractDiagramNode>();

            //prepare list to save inserted node ids
            var movedEntities = new List<EntityId>();

            //seperate viewdatas
            Collection<ViewData> nodeViewDatas = new Collection<ViewData>();
            Collection<ViewData> intermediaryLinkViewDatas = new Collection<ViewData>();
            // Sorts the inputs into nodes and links. A node exposes an IntermediaryId property and
            // has no EntityId yet. A link exposes at least one Source, Target or Common
            // intermediary property. An input that fits neither aborts the whole call before
            // anything is inserted.
            foreach (var inputViewData in inputViewDatas)
            {
                var intermediaryIdProperty = inputViewData.GetType().GetProperty("IntermediaryId");
                var sourceNodeIntermediaryIdProperty = inputViewData.GetType().GetProperty("SourceNodeIntermediaryId");
                var targenNodeIntermediaryIdProperty = inputViewData.GetType().GetProperty("TargetNodeIntermediaryId");
                var commonNodeIntermediaryIdProperty = inputViewData.GetType().GetProperty("CommonNodeIntermediaryId");

                // A view data that has IntermediaryId but already carries an EntityId is not a
                // node; it can still be classed as a link if it also has one of the link
                // properties.
                if (intermediaryIdProperty != null && inputViewData.EntityId == null)
                {
                    nodeViewDatas.Add(inputViewData);
                }
                else if (sourceNodeIntermediaryIdProperty != null || targenNodeIntermediaryIdProperty != null || commonNodeIntermediaryIdProperty != null)
                {
                    intermediaryLinkViewDatas.Add(inputViewData);
                }
                else
                {
                    throw new ArgumentException("Only intermediary views expected");
                }

                // Nested part items still waiting for a unique node link are pulled out of every
                // input, node or link alike, so their ids get resolved in the same pass as the
                // edges.
                foreach (var v in FindIntermediaryUniquePartViewDatas(inputViewData))
                {
                    intermediaryLinkViewDatas.Add(v);
                }
            }

            //insert viewdatas first and save id's
            var intermediaryIdToEntityIdMapping = new Dictionary<string, EntityId>();
            // Nodes must all be inserted before any link is handled, because links resolve their
            // node ids through intermediaryIdToEntityIdMapping.
            foreach (var nodeViewData in nodeViewDatas)
            {
                var intermediaryId = GetIntermediaryId(nodeViewData);

                // Dictionary.Add below throws on a repeated intermediary id, so each node and
                // sub-node in one call needs its own id.
                if (string.IsNullOrEmpty(intermediaryId))
                {
                    throw new ArgumentException("Intermediary Id for node expected");
                }

                // The sub-nodes are detached from the node's collections before the node is
                // inserted, so InsertViewData stores the node without them. They are then inserted
                // on their own once the node's new entity id can be set as their owner.
                var subNodes = ExtractSubNodes(nodeViewData);
                var entityId = ViewDataServiceFactory.InsertViewData(session, nodeViewData);
                intermediaryIdToEntityIdMapping.Add(intermediaryId, entityId);
                // Only top-level nodes are recorded as moved; sub-nodes get no lane reference and
                // do not take part in the package move.
                movedEntities.Add(entityId);

                if (blockDiagramLane != null)
                {
                    CreateLaneNodeReference(session, blockDiagramLane, entityId);
                }

                foreach (var subNode in subNodes)
                {
                    subNode.OwnerEntityId = entityId;
                }

                // Each sub-node type must expose IntermediaryId, and its value must not be empty,
                // since GetIntermediaryId reads that property by name.
                foreach (var subNode in subNodes)
                {
                    var subIntermediaryId = GetIntermediaryId(subNode);
                    if (string.IsNullOrEmpty(subIntermediaryId))
                    {
                        throw new ArgumentException("Intermediary Id for node expected");
                    }

                    var subEntityId = ViewDataServiceFactory.InsertViewData(session, subNode);
                    intermediaryIdToEntityIdMapping.Add(subIntermediaryId, subEntityId);
                }
            }

            //insert viewdatas second and update intermediary ids to entity ids
            var invalidIntermediaryLinkViewDatas = new List<ViewData>();
            // Each of the four lookups overwrites the matching entity-id property when the
            // intermediary property exists and holds a string. An intermediary id that is missing
            // from the map makes the dictionary indexer throw.
            foreach (var intermediaryLinkViewData in intermediaryLinkViewDatas)
            {
                TryFillIntermediaryProperty(intermediaryLinkViewData, "SourceNodeIntermediaryId", "SourceNodeId", intermediaryIdToEntityIdMapping);
                TryFillIntermediaryProperty(intermediaryLinkViewData, "TargetNodeIntermediaryId", "TargetNodeId", intermediaryIdToEntityIdMapping);
                TryFillIntermediaryProperty(intermediaryLinkViewData, "CommonNodeIntermediaryId", "CommonNodeId", intermediaryIdToEntityIdMapping);

                // A non-empty return value means UniqueNodeId has just been set on this view data.
                // Such view data are changed in place but left out of the save loop below.
                if (!string.IsNullOrEmpty(TryFillIntermediaryProperty(intermediaryLinkViewData, "UniqueNodeIntermediaryId", "UniqueNodeId", intermediaryIdToEntityIdMapping)))
                {
                    invalidIntermediaryLinkViewDatas.Add(intermediaryLinkViewData);
                }
            }
            foreach (var intermediaryLinkViewData in intermediaryLinkViewDatas)
            {
                // ReferenceEquals is used so that the check matches the exact instance,
                // independent of any equality override on ViewData.
                if (invalidIntermediaryLinkViewDatas.Exists(v => object.ReferenceEquals(v, intermediaryLinkViewData))) continue;

                // An existing EntityId means the link view data is already persisted and only
                // needs an update; otherwise it is inserted as new.
                if (intermediaryLinkViewData.EntityId != null)
                {
                    ViewDataServiceFactory.UpdateViewData(session, intermediaryLinkViewData);
                }
                else
                {
                    ViewDataServiceFactory.InsertViewData(session, intermediaryLinkViewData);
                }
            }

            // Lane references are read again after the inserts so that the new lane references
            // made by CreateLaneNodeReference take part in the package move.
            if (blockDiagram != null)
            {
                var newNodeReferencesInsidePackageLanes = GetNodeReferencesInsidePackageLanes(blockDiagram);
                MoveNodeSemanticElementsToCorrespondingPackages(session, blockDiagram.Package, prevNodesInsidePackageLanes, newNodeReferencesInsidePackageLanes, movedEntities);
            }

            return null;
        }

        /// <summary>
        /// Creates and saves a lane reference with an empty name and the global stereotype for
        /// BlockDiagramLaneNodeReference, pointing at the node just inserted under nodeEntityId. It
        /// does nothing when no lane is given.
        /// </summary>
        private void CreateLaneNodeReference(RiaSession session, BlockDiagramLane blockDiagramLane, EntityId nodeEntityId)
        {
            if (blockDiagramLane == null) return;

            var nodeEntity = EntityService.QueryEntity<IAbstractDiagramNode>(session, nodeEntityId);
            var nodeReference = new BlockDiagramLaneNodeReference(session);
            nodeReference.BlockDiagramLane = blockDiagramLane;
            nodeReference.Instance.Name = String.Empty;
            nodeReference.Instance.StereoType = session.GetGlobalStereoTypeByType(typeof(BlockDiagramLaneNodeReference));
            nodeReference.Instance.AbstractDiagramNode = nodeEntity;
            session.SaveOrUpdate(nodeReference);
        }

        /// <summary>
        /// Reads IntermediaryId by reflection. The view data type must declare that property, and a
        /// value that is not a string yields null.
        /// </summary>
        private string GetIntermediaryId(ViewData nodeViewData)
        {
            return nodeViewData.GetType().GetProperty("IntermediaryId").GetValue(nodeViewData, null) as string;
        }

        /// <summary>
        /// Removes the port and generalisation-set children from block, part and reference node
        /// view data and returns them, in collection order. Any other view data type gives an empty
        /// list and is left unchanged.
        /// </summary>
        private List<ViewData> ExtractSubNodes(ViewData viewData)
        {
            var subNodes = new List<ViewData>();

            if (viewData is BlockNodeViewData)
            {
                var blockNode = viewData as BlockNodeViewData;
                subNodes.AddRange(blockNode.GeneralisationSetNodes.Items);
                subNodes.AddRange(blockNode.FlowPortNodes.Items);
                subNodes.AddRange(blockNode.StandardPortNodes.Items);
                subNodes.AddRange(blockNode.PortNodes.Items);
                // The parent's collections are cleared after copying, so the caller is the only
                // holder of the extracted sub-nodes.
                blockNode.GeneralisationSetNodes.Items.Clear();
                blockNode.FlowPortNodes.Items.Clear();
                blockNode.StandardPortNodes.Items.Clear();
                blockNode.PortNodes.Items.Clear();
            }
            else if (viewData is PartNodeViewData)
            {
                var partNode = viewData as PartNodeViewData;
                subNodes.AddRange(partNode.StandardPortPartNodes.Items);
                subNodes.AddRange(partNode.FlowPortPartNodes.Items);
                subNodes.AddRange(partNode.PortPartNodes.Items);
                partNode.StandardPortPartNodes.Items.Clear();
                partNode.FlowPortPartNodes.Items.Clear();
                partNode.PortPartNodes.Items.Clear();
            }
            else if (viewData is ReferenceNodeViewData)
            {
                var partNode = viewData as ReferenceNodeViewData;
                subNodes.AddRange(partNode.StandardPortPartNodes.Items);
                subNodes.AddRange(partNode.FlowPortPartNodes.Items);
                subNodes.AddRange(partNode.PortPartNodes.Items);
                partNode.StandardPortPartNodes.Items.Clear();
                partNode.FlowPortPartNodes.Items.Clear();
                partNode.PortPartNodes.Items.Clear();
            }

            return subNodes;
        }

        /// <summary>
        /// Copies the entity id mapped to the intermediary id read from intermediaryPropertyToTest
        /// into propertyToFill, and returns that intermediary id. It returns null, setting nothing,
        /// when the view data lacks the tested property or its value is not a non-null string.
        /// Whenever the tested property has a value, the type must also declare propertyToFill.
        /// </summary>
        private static string TryFillIntermediaryProperty(ViewData intermediaryLinkViewData, string intermediaryPropertyToTest, string propertyToFill, Dictionary<string, EntityId> inteintermediaryIdToEntityIdMapping)
        {
            var sourceNodeIntermediaryIdPropertyInfo = intermediaryLinkViewData.GetType().GetProperty(intermediaryPropertyToTest);
            if (sourceNodeIntermediaryIdPropertyInfo != null)
            {
                string intermediaryId = sourceNodeIntermediaryIdPropertyInfo.GetValue(intermediaryLinkViewData, null) as string;
                if (intermediaryId != null)
                {
                    var entityId = inteintermediaryIdToEntityIdMapping[intermediaryId];
                    intermediaryLinkViewData.GetType().GetProperty(propertyToFill).SetValue(intermediaryLinkViewData, entityId, null);
                    return intermediaryId;
                }
            }

            return null;
        }

        /// <summary>
        /// Dispatches on exact, case-sensitive operation id strings. Five ids are recognised, and
        /// any other id throws instead of returning null.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            if (operationId == "InsertIntermediaryNodesAndSubNodesAndEdges")
            {
                result = InsertIntermediaryNodesAndSubNodesAndEdges(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InsertNodeWithNodeReferences")
            {
                result = InsertNodeWithNodeReferences(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InsertNodeWithNodeReferencesAndInitViewData")
            {
                result = InsertNodeWithNodeReferencesAndInitViewData(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UpdateElementsAfterResizeMoveNodes")
            {
                result = UpdateElementsAfterResizeMoveNodes(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UpdateBlockDiagramLane")
            {
                result = UpdateBlockDiagramLane(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception($"Unknown operation id: {operationId}");
            }

            return result;
        }

        /// <summary>
        /// Inserts the node and its lane reference without building fresh view data, so it returns
        /// null.
        /// </summary>
        public ViewData InsertNodeWithNodeReferences(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return InsertNodeWithNodeReferences(session, contextEntity, inputViewDatas, false);
        }

        /// <summary>
        /// Same insert, but returns view data freshly initialised for the inserted dialog data's
        /// type in the diagram's context.
        /// </summary>
        public ViewData InsertNodeWithNodeReferencesAndInitViewData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return InsertNodeWithNodeReferences(session, contextEntity, inputViewDatas, true);
        }

        /// <summary>
        /// Requires a BlockDiagram context and a BlockDiagramLaneViewData among the inputs; when
        /// several lane view data are given, the first one chooses the lane. The node returned by
        /// the inner insert is not used here.
        /// </summary>
        private ViewData InsertNodeWithNodeReferences(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, bool initNewViewData)
        {
            var blockDiagram = contextEntity as BlockDiagram;
            if (blockDiagram == null)
            {
                throw new ArgumentException("contextEntity");
            }

            var blockDiagramLaneViewData = inputViewDatas.OfType<BlockDiagramLaneViewData>().FirstOrDefault();
            if (blockDiagramLaneViewData == null)
            {
                throw new ArgumentException("inputViewDatas");
            }

            var blockDiagramLane = EntityService.QueryEntity<BlockDiagramLane>(session, blockDiagramLaneViewData.EntityId);
            var node = GetNodeDialogDataAndSetOwner(session, inputViewDatas, blockDiagram, blockDiagramLane);

            InsertNodeWithNodeReferences(session, node, blockDiagramLane);

            if (initNewViewData)
            {
                // node holds the dialog data returned by GetNodeDialogDataAndSetOwner, so the type
                // name passed in is that of the dialog data.
                return ViewDataServiceFactory.InitViewData(session, node.GetType().FullName, blockDiagram, 0, new List<Filter>());
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Inserts the dialog data, then resolves the new entity through its wrapper to the diagram
        /// node. It throws if either the wrapper or the node cast fails, so no lane reference is
        /// saved for a malformed insert.
        /// </summary>
        private IAbstractDiagramNode InsertNodeWithNodeReferences(RiaSession session, ViewData dialogData, BlockDiagramLane diagramLane)
        {
            var semanticElementId = ViewDataServiceFactory.InsertViewData(session, dialogData);

            var semanticElement = EntityService.QueryEntity(session, semanticElementId) as IDomainEntityWrapper;
            
            if (semanticElement == null)
            {
                throw new Exception("node not properly created");
            }
            var node = semanticElement.GetInstance() as IAbstractDiagramNode;
            if (node == null)
            {
                throw new Exception("node not properly created");
            }

            // The reference is saved with session.Save, unlike CreateLaneNodeReference, which uses
            // SaveOrUpdate.
            var nodeReference = new BlockDiagramLaneNodeReference(session);
            nodeReference.Instance.Name = String.Empty;
            nodeReference.Instance.StereoType = session.GetGlobalStereoTypeByType(typeof(BlockDiagramLaneNodeReference));
            nodeReference.BlockDiagramLane = diagramLane;
            nodeReference.Instance.AbstractDiagramNode = node;
            session.Save(nodeReference);

            return node;
        }

        /// <summary>
        /// Sets the owner of the node's semantic element before it is inserted. Precedence is the
        /// lane's package, then the diagram's package, then the diagram's ParentAsPattern; if none
        /// is set, it throws before any dialog data is touched.
        /// </summary>
        private ViewData GetNodeDialogDataAndSetOwner(RiaSession session, IEnumerable<ViewData> inputViewDatas, BlockDiagram blockDiagram, BlockDiagramLane blockDiagramLane)
        {
            //determine owner
            EntityId ownerEntityId;
            if (blockDiagramLane.Package != null)
            {
                ownerEntityId = blockDiagramLane.Package.GetEntityId(session);
            }
            else if (blockDiagram.Package != null)
            {
                ownerEntityId = blockDiagram.Package.GetEntityId(session);
            }
            else if (blockDiagram.ParentAsPattern != null)
            {
                ownerEntityId = blockDiagram.ParentAsPattern.GetEntityId(session);
            }
            else
            {
                throw new Exception("ParentDiagramNode_Exception_InvalidParentType");
            }

            // Dialog data kinds are tried in a fixed order: block, block interface, unit, quantity
            // kind, value type, flow specification, signal. The first kind found wins even if the
            // inputs hold several kinds, and later kinds get no owner.
            var blockNodeDialogData = inputViewDatas.OfType<BlockNodeDialogData>().FirstOrDefault();
            if (blockNodeDialogData != null)
            {
                blockNodeDialogData.SemanticElement.OwnerEntityId = ownerEntityId;
                return blockNodeDialogData;
            }
            var blockInterfaceNodeDialogData = inputViewDatas.OfType<BlockInterfaceNodeDialogData>().FirstOrDefault();
            if (blockInterfaceNodeDialogData != null)
            {
                blockInterfaceNodeDialogData.SemanticElement.OwnerEntityId = ownerEntityId;
                return blockInterfaceNodeDialogData;
            }
            var unitNodeDialogData = inputViewDatas.OfType<UnitNodeDialogData>().FirstOrDefault();
            if (unitNodeDialogData != null)
            {
                unitNodeDialogData.SemanticElement.OwnerEntityId = ownerEntityId;
                return unitNodeDialogData;
            }
            var quantityKindNodeDialogData = inputViewDatas.OfType<QuantityKindNodeDialogData>().FirstOrDefault();
            if (quantityKindNodeDialogData != null)
            {
                quantityKindNodeDialogData.SemanticElement.OwnerEntityId = ownerEntityId;
                return quantityKindNodeDialogData;
            }
            var valueTypeNodeDialogData = inputViewDatas.OfType<BlockValueTypeNodeDialogData>().FirstOrDefault();
            if (valueTypeNodeDialogData != null)
            {
                valueTypeNodeDialogData.SemanticElement.OwnerEntityId = ownerEntityId;
                return valueTypeNodeDialogData;
            }
            var flowSpecificationNodeDialogData = inputViewDatas.OfType<FlowSpecificationNodeDialogData>().FirstOrDefault();
            if (flowSpecificationNodeDialogData != null)
            {
                flowSpecificationNodeDialogData.SemanticElement.OwnerEntityId = ownerEntityId;
                return flowSpecificationNodeDialogData;
            }
            var signalNodeDialogData = inputViewDatas.OfType<SignalNodeDialogData>().FirstOrDefault();
            if (signalNodeDialogData != null)
            {
                signalNodeDialogData.SemanticElement.OwnerEntityId = ownerEntityId;
                return signalNodeDialogData;
            }
            // Reached when none of the seven supported dialog data kinds is among the inputs.
            throw new Exception("no valid node dialog data found.");
        }

        /// <summary>
        /// Saves moved or resized view data, then reparents semantic elements that now sit in
        /// package lanes. It requires a BlockDiagram context and always returns null.
        /// </summary>
        public ViewData UpdateElementsAfterResizeMoveNodes(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var blockDiagram = contextEntity as BlockDiagram;
            if (blockDiagram == null)
            {
                throw new ArgumentException("contextEntity");
            }

            var prevNodesInsidePackageLanes = GetNodesInsidePackageLanes(blockDiagram);

            var updatedEntities = new List<EntityId>();
            foreach (var inputViewData in inputViewDatas)
            {
                // Every updated id is recorded so the first pass of
                // MoveNodeSemanticElementsToLanePackage can put these nodes ahead of the others.
                ViewDataServiceFactory.UpdateViewData(session, inputViewData);
                updatedEntities.Add(inputViewData.EntityId);
            }

            // Read after the updates so the move sees the lane memberships that result from the
            // changes.
            var newNodeReferencesInsidePackageLanes = GetNodeReferencesInsidePackageLanes(blockDiagram);
            MoveNodeSemanticElementsToCorrespondingPackages(session, blockDiagram.Package, prevNodesInsidePackageLanes, newNodeReferencesInsidePackageLanes, updatedEntities);

            return null;
        }

        /// <summary>
        /// The move is driven by the lane references gathered after the change and by the ids of
        /// the entities changed in this call.
        /// </summary>
        private void MoveNodeSemanticElementsToCorrespondingPackages(RiaSession session, IPackage diagramPackage, List<IAbstractDiagramNode> prevNodesInsidePackageLanes, List<BlockDiagramLaneNodeReference> newNodeReferencesInsidePackageLanes, List<EntityId> updatedEntities)
        {
            //move semantic elements inside lanes to lane packages
            MoveNodeSemanticElementsToLanePackage(session, newNodeReferencesInsidePackageLanes, updatedEntities);
        }

        /// <summary>
        /// Moves semantic elements in two passes over references in lanes that have a package. The
        /// first pass handles nodes whose id is in updatedEntities, comparing the id string with
        /// node.Id.ToString(). The second pass handles every other node whose element was not moved
        /// earlier in this call. So when one element has nodes in lanes of different packages, a
        /// node just moved or changed decides the target, and the second pass cannot pull the
        /// element elsewhere.
        /// </summary>
        private void MoveNodeSemanticElementsToLanePackage(RiaSession session, IEnumerable<BlockDiagramLaneNodeReference> nodeReferences, List<EntityId> updatedEntities)
        {
            var movedElements = new List<IElement>();

            //move not removed nodes that has moved inside a lane
            foreach (var nodeReference in nodeReferences)
            {
                // Lanes without a package impose no owner, so their nodes are left where they are.
                if (nodeReference.BlockDiagramLane.Package == null) continue;

                IAbstractDiagramNode node = GetLaneNodeIfAffectedByMoveToLanePackage(nodeReference);
                if (node != null && updatedEntities.Any(id => id.Id == node.Id.ToString()))
                {
                    MoveNodeSemanticElementToPackage(session, node, nodeReference.BlockDiagramLane.Package, movedElements);
                }
            }

            //move remaining nodes to lane packages
            foreach (var nodeReference in nodeReferences)
            {
                if (nodeReference.BlockDiagramLane.Package == null) continue;

                var node = GetLaneNodeIfAffectedByMoveToLanePackage(nodeReference);
                // movedElements only holds elements whose owner actually changed; an element
                // already in its first-pass lane's package is not listed and can still be moved
                // here.
                if (node != null && !movedElements.Contains(node.SemanticElement))
                {
                    MoveNodeSemanticElementToPackage(session, node, nodeReference.BlockDiagramLane.Package, movedElements);
                }
            }

            //remove nodes that are inside lanes that provides a package and inside a package, where the block diagram is no longer a child of 
            RemoveBlockDiagramNodesInsideInvalidLanes(session, movedElements);
        }

        /// <summary>
        /// Does nothing when the element's owner already is the target package, so repeated calls
        /// do not reparent it again or list it twice. Write access on the element and the package
        /// is asserted before DragDropService.SetParent runs.
        /// </summary>
        private void MoveNodeSemanticElementToPackage(RiaSession session, IAbstractDiagramNode node, IPackage targetPackage, List<IElement> movedElements)
        {
            if (node.SemanticElement.Owner != targetPackage)
            {
                node.SemanticElement.AssertWriteAccessKind(session);
                targetPackage.AssertWriteAccessKind(session);
                DragDropService.SetParent(session, targetPackage, node.SemanticElement);
                movedElements.Add(node.SemanticElement);
            }
        }

        /// <summary>
        /// Resolves package-lane references to their diagram nodes, dropping references whose node
        /// kind is not handled by GetLaneNodeIfAffectedByMoveToLanePackage.
        /// </summary>
        private List<IAbstractDiagramNode> GetNodesInsidePackageLanes(BlockDiagram blockDiagram)
        {
            var result = new List<IAbstractDiagramNode>();

            var nodeReferencesInsidePackageLanes = GetNodeReferencesInsidePackageLanes(blockDiagram);
            foreach (var nodeReference in nodeReferencesInsidePackageLanes)
            {
                var node = GetLaneNodeIfAffectedByMoveToLanePackage(nodeReference);
                if (node != null)
                {
                    result.Add(node);
                }
            }

            return result;
        }

        /// <summary>
        /// Flattens all regions' lanes that have a package into one list of their node references,
        /// in region and lane order. A diagram without package lanes gives an empty list.
        /// </summary>
        private List<BlockDiagramLaneNodeReference> GetNodeReferencesInsidePackageLanes(BlockDiagram blockDiagram)
        {
            var result = new List<BlockDiagramLaneNodeReference>();

            var lanes = from region in blockDiagram.BlockDiagramRegions
                        from lane in region.BlockDiagramLanes
                        where lane.Package != null
                        select lane;
            foreach (var lane in lanes)
            {
                result.AddRange(lane.LaneNodeReferences);
            }

            return result;
        }

        /// <summary>
        /// Returns the node instance of the first set node property, checked in a fixed order of
        /// seven node kinds matching the dialog data kinds accepted by
        /// GetNodeDialogDataAndSetOwner. It returns null for references to any other node kind, so
        /// those nodes are never reparented.
        /// </summary>
        public static IAbstractDiagramNode GetLaneNodeIfAffectedByMoveToLanePackage(BlockDiagramLaneNodeReference nodeReference)
        {
            if (nodeReference.BlockNode != null)
            {
                return nodeReference.BlockNode.Instance;
            }

            if (nodeReference.BlockInterfaceNode != null)
            {
                return nodeReference.BlockInterfaceNode.Instance;
            }

            if (nodeReference.UnitNode != null)
            {
                return nodeReference.UnitNode.Instance;
            }

            if (nodeReference.QuantityKindNode != null)
            {
                return nodeReference.QuantityKindNode.Instance;
            }

            if (nodeReference.BlockValueTypeNode != null)
            {
                return nodeReference.BlockValueTypeNode.Instance;
            }

            if (nodeReference.FlowSpecificationNode != null)
            {
                return nodeReference.FlowSpecificationNode.Instance;
            }

            if (nodeReference.SignalNode != null)
            {
                return nodeReference.SignalNode.Instance;
            }

            return null;
        }

        /// <summary>
        /// Saves a lane's dialog data and can clear the lane before syncing its nodes' elements to
        /// its package. It requires a BlockDiagramLane context and a BlockDiagramLaneDialogData
        /// input, and always returns null.
        /// </summary>
        public ViewData UpdateBlockDiagramLane(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var blockDiagramLane = contextEntity as BlockDiagramLane;
            if (blockDiagramLane == null)
            {
                throw new ArgumentException("contextEntity");
            }

            var blockDiagramLaneDialogData = inputViewDatas.OfType<BlockDiagramLaneDialogData>().FirstOrDefault();
            if (blockDiagramLaneDialogData == null)
            {
                throw new ArgumentException("inputViewDatas");
            }

            ViewDataServiceFactory.UpdateViewData(session, blockDiagramLaneDialogData);


            if (blockDiagramLaneDialogData.RemoveAllNodes)
            {
                // ToList takes a copy first, so the loop does not enumerate the lane's collection
                // while entries are being removed. Each diagram node is removed before its
                // reference.
                foreach (var nodeReference in blockDiagramLane.LaneNodeReferences.ToList())
                {
                    nodeReference.Instance.AbstractDiagramNode.Remove();
                    nodeReference.Instance.Remove();
                }
            }

            // With an empty id list the first pass matches nothing, so only the second pass runs,
            // over this lane's remaining references.
            MoveNodeSemanticElementsToLanePackage(session, blockDiagramLane.LaneNodeReferences, new List<EntityId>());

            return null;
        }

        /// <summary>
        /// Removes diagram nodes that show a moved element but sit in a lane whose package is not
        /// the element's new owner. For example, an element moved into package P keeps its node in
        /// a lane bound to P and nodes in lanes without a package, but loses a node in a lane bound
        /// to package Q.
        /// </summary>
        public static void RemoveBlockDiagramNodesInsideInvalidLanes(RiaSession session, List<IElement> movedElements)
        {
            var blockDiagramNodesToRemove = new List<IAbstractDiagramNode>();
            foreach (var element in movedElements)
            {
                // A domain element's SubtypeName stands in for its runtime type name when checking
                // against the synchronised type list.
                string declaredType = element.GetType().FullName;
                if (element is IDomainElement)
                {
                    declaredType = ((IDomainElement)element).SubtypeName;
                }

                if (!BlockDiagramConstants.SemanticTypeFullNamesToSynchronizeBlockLanePackage.Contains(declaredType)) continue;

                var package = element.Owner as IPackage;
                if (package == null) continue;

                // One conflicting lane reference is enough to mark a node, hence the break.
                // Removal waits until all elements have been scanned so that no node is removed
                // while its element's collections are still being enumerated.
                foreach (var node in element.DiagramElements.OfType<IAbstractDiagramNode>())
                {
                    foreach (var nodeReference in node.LaneReferences.Where(r => r.SubtypeName == typeof(BlockDiagramLaneNodeReference).FullName))
                    {
                        BlockDiagramLaneNodeReference nodeReferenceWrapper = EntityService.GetWrapperInstance(session, typeof(BlockDiagramLaneNodeReference).FullName, nodeReference) as BlockDiagramLaneNodeReference;
                        // A reference that does not resolve to a BlockDiagramLaneNodeReference
                        // wrapper, or whose lane has no package, never causes removal.
                        if (nodeReferenceWrapper != null && nodeReferenceWrapper.BlockDiagramLane.Package != null && nodeReferenceWrapper.BlockDiagramLane.Package != package)
                        {
                            blockDiagramNodesToRemove.Add(node);
                            break;
                        }
                    }
                }
            }

            foreach (var node in blockDiagramNodesToRemove)
            {
                node.Remove();
            }
        }
    }
}
