/*
 * Answers dialog queries about blocks by reading entities from a RiaSession and turning them into
 * flat view-data lists. ExecuteCommand is the entry point: it picks one of four public query
 * methods by operation id. Each of those reads the first input view data, resolves the entity
 * behind it through session.QueryEntity, and hands it to a private builder. The element and port
 * builders produce ShowBlockElementsEntryViewData rows carrying a name, a stereotype name, an
 * entity id and, for ports seen through a part or reference, the id of the matching port part. The
 * diagram builders gather distinct related diagrams and convert them with session.QueryViewData,
 * and no state is kept between calls apart from the session passed in.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices
{
    /// <summary>
    /// Implements IModelService; callers normally go through ExecuteCommand, though the query
    /// methods are public and can be called directly with the same arguments.
    /// </summary>
    public class BlockElementService : IModelService
    {
        /// <summary>
        /// Lists every element owned by the block behind an internal block diagram window. The
        /// block is looked up by the window's OwnerEntityId, not by the window's own EntityId.
        /// Because the two-argument port builders are used, PortPartId stays null on every row.
        /// </summary>
        public ViewData GetAllBlockElements(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ShowBlockElementsDialogData result = null;
            // The as cast gives null when the first input has a different type, and FirstOrDefault
            // gives null when there is no input; both cases return null rather than an empty
            // dialog.
            InternalBlockDiagramWindowData inputData = inputViewDatas.FirstOrDefault() as InternalBlockDiagramWindowData;
            if (inputData == null)
            {
                return result;
            }

            Block contextBlock = session.QueryEntity<Block>(inputData.OwnerEntityId);
            // Entries are copied with ToList before wrapping, so the dialog holds a snapshot of
            // the block's collections at this moment.
            var entries = BuildAllContextEntries(session, contextBlock);
            result = new ShowBlockElementsDialogData
            {
                Entries = new ViewDataCollection<ShowBlockElementsEntryViewData>(entries.ToList())
            };
            return result;
        }

        /// <summary>
        /// Concatenates rows in a fixed group order: flow ports, standard ports, plain ports,
        /// parts, then child reference properties, each group in its collection's order. A block
        /// with 1 flow port, 0 standard ports, 2 ports, 1 part and 0 references yields 4 rows, with
        /// the flow port first and the part last.
        /// </summary>
        private IEnumerable<ShowBlockElementsEntryViewData> BuildAllContextEntries(RiaSession session, Block contextBlock)
        {
            var entries = new List<ShowBlockElementsEntryViewData>();

            foreach (FlowPort p in contextBlock.FlowPorts)
            {
                entries.Add(BuildFlowPortEntry(session, p));
            }

            foreach (StandardPort p in contextBlock.StandardPorts)
            {
                entries.Add(BuildStandardPortEntry(session, p));
            }

            foreach (Port p in contextBlock.Ports)
            {
                entries.Add(BuildPortEntry(session, p));
            }

            foreach (BlockAggregation p in contextBlock.Parts)
            {
                entries.Add(BuildPartEntry(session, p));
            }

            foreach (ReferenceProperty p in contextBlock.ChildReferenceProperties)
            {
                entries.Add(BuildReferenceEntry(session, p));
            }

            return entries;
        }

        /// <summary>
        /// Builds a block interface row in the same shape as the other element rows, with no port
        /// part id.
        /// </summary>
        private ShowBlockElementsEntryViewData BuildBlockInterfaceEntry(RiaSession session, BlockInterface blockInterface)
        {
            return new ShowBlockElementsEntryViewData
            {
                ElementName = blockInterface.Name,
                ElementStereotypeName = blockInterface.StereoType.Name,
                ElementId = session.GetEntityId(blockInterface)
            };
        }

        /// <summary>
        /// Lists the ports of a part's block type as seen through one aggregation. Ports come from
        /// aggregation.Part, while the port part ids come from the aggregation's own FlowPortParts,
        /// StandardPortParts and PortParts, matched by port Id. If the part's block has flow ports
        /// A and B and the aggregation holds a FlowPortPart only for B, then A's row has a null
        /// PortPartId and B's row carries that part's id.
        /// </summary>
        private IEnumerable<ShowBlockElementsEntryViewData> BuildContextPortEntries(RiaSession session, BlockAggregation aggregation)
        {
            var entries = new List<ShowBlockElementsEntryViewData>();
            Block block = aggregation.Part;

            foreach (FlowPort p in block.FlowPorts)
            {
                // Port parts whose FlowPort is null are passed over by the match. If several point
                // at the same port, FirstOrDefault takes the first in collection order. If none
                // match, the result is null.
                FlowPortPart existingPortPart = aggregation.FlowPortParts.FirstOrDefault(cur => cur.FlowPort != null && cur.FlowPort.Id == p.Id);
                entries.Add(BuildFlowPortEntry(session, p, existingPortPart));
            }

            foreach (StandardPort p in block.StandardPorts)
            {
                StandardPortPart existingPortPart = aggregation.StandardPortParts.FirstOrDefault(cur => cur.StandardPort != null && cur.StandardPort.Id == p.Id);
                entries.Add(BuildStandardPortEntry(session, p, existingPortPart));
            }

            foreach (Port p in block.Ports)
            {
                PortPart existingPortPart = aggregation.PortParts.FirstOrDefault(cur => cur.Port != null && cur.Port.Id == p.Id);
                entries.Add(BuildPortEntry(session, p, existingPortPart));
            }

            return entries;
        }

        /// <summary>
        /// Same matching as the aggregation overload, but the ports come from the reference's Type
        /// block and the port parts come from the reference property's own collections.
        /// </summary>
        private IEnumerable<ShowBlockElementsEntryViewData> BuildContextPortEntries(RiaSession session, ReferenceProperty referenceProperty)
        {
            var entries = new List<ShowBlockElementsEntryViewData>();
            Block block = referenceProperty.Type;

            foreach (FlowPort p in block.FlowPorts)
            {
                FlowPortPart existingPortPart = referenceProperty.FlowPortParts.FirstOrDefault(cur => cur.FlowPort != null && cur.FlowPort.Id == p.Id);
                entries.Add(BuildFlowPortEntry(session, p, existingPortPart));
            }

            foreach (StandardPort p in block.StandardPorts)
            {
                StandardPortPart existingPortPart = referenceProperty.StandardPortParts.FirstOrDefault(cur => cur.StandardPort != null && cur.StandardPort.Id == p.Id);
                entries.Add(BuildStandardPortEntry(session, p, existingPortPart));
            }

            foreach (Port p in block.Ports)
            {
                PortPart existingPortPart = referenceProperty.PortParts.FirstOrDefault(cur => cur.Port != null && cur.Port.Id == p.Id);
                entries.Add(BuildPortEntry(session, p, existingPortPart));
            }

            return entries;
        }

        /// <summary>
        /// Lists a block's own ports in the order flow, standard, then plain. The two-argument
        /// builders are used, so every PortPartId is null.
        /// </summary>
        private IEnumerable<ShowBlockElementsEntryViewData> BuildContextPortEntries(RiaSession session, Block block)
        {
            var entries = new List<ShowBlockElementsEntryViewData>();

            foreach (FlowPort p in block.FlowPorts)
            {
                entries.Add(BuildFlowPortEntry(session, p));
            }

            foreach (StandardPort p in block.StandardPorts)
            {
                entries.Add(BuildStandardPortEntry(session, p));
            }

            foreach (Port p in block.Ports)
            {
                entries.Add(BuildPortEntry(session, p));
            }

            return entries;
        }

        /// <summary>
        /// Overload for ports listed directly on a block; it passes null, so the row carries no
        /// port part id.
        /// </summary>
        private ShowBlockElementsEntryViewData BuildFlowPortEntry(RiaSession session, FlowPort flowPort)
        {
            return BuildFlowPortEntry(session, flowPort, null);
        }

        /// <summary>
        /// Builds one flow port row. The session is asked for a port part id only when a matching
        /// part was found; otherwise PortPartId stays null.
        /// </summary>
        private ShowBlockElementsEntryViewData BuildFlowPortEntry(RiaSession session, FlowPort flowPort, FlowPortPart existingFlowPortPart)
        {
            EntityId existingFlowPortPartId = null;
            if (existingFlowPortPart != null)
            {
                existingFlowPortPartId = session.GetEntityId(existingFlowPortPart);
            }

            return new ShowBlockElementsEntryViewData
            {
                ElementName = flowPort.Name,
                ElementStereotypeName = flowPort.StereoType.Name,
                ElementId = session.GetEntityId(flowPort),
                PortPartId = existingFlowPortPartId
            };
        }

        /// <summary>
        /// Standard port counterpart of the two-argument flow port overload; it passes null for the
        /// port part.
        /// </summary>
        private ShowBlockElementsEntryViewData BuildStandardPortEntry(RiaSession session, StandardPort standardPort)
        {
            return BuildStandardPortEntry(session, standardPort, null);
        }

        /// <summary>
        /// Same as the flow port builder but for standard ports: PortPartId is set only when a
        /// matching StandardPortPart is supplied.
        /// </summary>
        private ShowBlockElementsEntryViewData BuildStandardPortEntry(RiaSession session, StandardPort standardPort, StandardPortPart existingStandardPortPart)
        {
            EntityId existingStandardPortPartId = null;
            if (existingStandardPortPart != null)
            {
                existingStandardPortPartId = session.GetEntityId(existingStandardPortPart);
            }

            return new ShowBlockElementsEntryViewData
            {
                ElementName = standardPort.Name,
                ElementStereotypeName = standardPort.StereoType.Name,
                ElementId = session.GetEntityId(standardPort),
                PortPartId = existingStandardPortPartId
            };
        }

        /// <summary>
        /// Plain port counterpart of the two-argument overloads; it passes null for the port part.
        /// </summary>
        private ShowBlockElementsEntryViewData BuildPortEntry(RiaSession session, Port port)
        {
            return BuildPortEntry(session, port, null);
        }

        /// <summary>
        /// Same as the other port builders, for plain ports and their PortPart.
        /// </summary>
        private ShowBlockElementsEntryViewData BuildPortEntry(RiaSession session, Port port, PortPart existingPortPart)
        {
            EntityId existingPortPartId = null;
            if (existingPortPart != null)
            {
                existingPortPartId = session.GetEntityId(existingPortPart);
            }

            return new ShowBlockElementsEntryViewData
            {
                ElementName = port.Name,
                ElementStereotypeName = port.StereoType.Name,
                ElementId = session.GetEntityId(port),
                PortPartId = existingPortPartId
            };
        }

        /// <summary>
        /// Row for a child reference property; like part rows, it has no PortPartId.
        /// </summary>
        private ShowBlockElementsEntryViewData BuildReferenceEntry(RiaSession session, ReferenceProperty reference)
        {
            return new ShowBlockElementsEntryViewData
            {
                ElementName = reference.Name,
                ElementStereotypeName = reference.StereoType.Name,
                ElementId = session.GetEntityId(reference)
            };
        }

        /// <summary>
        /// Row for a part. The shown name is the aggregation's PartRoleName rather than a Name
        /// property, while the stereotype and id come from the aggregation itself.
        /// </summary>
        private ShowBlockElementsEntryViewData BuildPartEntry(RiaSession session, BlockAggregation part)
        {
            return new ShowBlockElementsEntryViewData
            {
                ElementName = part.PartRoleName,
                ElementStereotypeName = part.StereoType.Name,
                ElementId = session.GetEntityId(part)
            };
        }

        /// <summary>
        /// Dispatches on an exact, case-sensitive match of operationId against four names. Any
        /// other value, including null, throws a plain Exception that names the id. A known id can
        /// still return null when the chosen query finds no usable input.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            if (operationId == "GetAllBlockElements")
            {
                result = GetAllBlockElements(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetBlockPorts")
            {
                result = GetBlockPorts(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetBlockDiagrams")
            {
                result = GetBlockDiagrams(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetGeneralisationSets")
            {
                result = GetGeneralisationSets(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        /// <summary>
        /// Lists ports for the node selected in a diagram. Only the first input view data decides
        /// the branch, and the first matching type test wins: block node, then part node, then
        /// reference node. Each branch queries by the id of the model element nested in the view
        /// data (Block, Part or ReferenceProperty), not by the node's own id. Any other first type
        /// returns null.
        /// </summary>
        public ViewData GetBlockPorts(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ShowBlockElementsDialogData result = null;
            // An empty input returns null at once; the type tests below would also fail on it,
            // because FirstOrDefault yields null.
            if (inputViewDatas.Count() == 0)
            {
                return result;
            }

            if (inputViewDatas.FirstOrDefault() is BlockNodeViewData)
            {
                EntityId blockId = (inputViewDatas.First() as BlockNodeViewData).Block.EntityId;
                Block contextBlock = session.QueryEntity<Block>(blockId);
                // Block node: plain port rows, all without port part ids.
                var entries = BuildContextPortEntries(session, contextBlock);
                result = new ShowBlockElementsDialogData
                {
                    Entries = new ViewDataCollection<ShowBlockElementsEntryViewData>(entries.ToList())
                };
            }
            else if (inputViewDatas.FirstOrDefault() is PartNodeViewData)
            {
                EntityId partId = (inputViewDatas.First() as PartNodeViewData).Part.EntityId;
                BlockAggregation contextPart = session.QueryEntity<BlockAggregation>(partId);
                // Part node: ports are matched against the aggregation's port parts, so existing
                // port parts show their ids.
                var entries = BuildContextPortEntries(session, contextPart);
                result = new ShowBlockElementsDialogData
                {
                    Entries = new ViewDataCollection<ShowBlockElementsEntryViewData>(entries.ToList())
                };
            }
            else if (inputViewDatas.FirstOrDefault() is ReferenceNodeViewData)
            {
                EntityId referenceId = (inputViewDatas.First() as ReferenceNodeViewData).ReferenceProperty.EntityId;
                ReferenceProperty contextReferenceProperty = session.QueryEntity<ReferenceProperty>(referenceId);
                // Reference node: ports come from the reference's Type and are matched against the
                // reference property's port parts.
                var entries = BuildContextPortEntries(session, contextReferenceProperty);
                result = new ShowBlockElementsDialogData
                {
                    Entries = new ViewDataCollection<ShowBlockElementsEntryViewData>(entries.ToList())
                };
            }

            return result;
        }

        /// <summary>
        /// Lists diagrams related to the selected element. Unlike the port queries, the first input
        /// view data's own EntityId is used to query the entity. Node and window inputs pass the
        /// diagram they sit on as contextDiagram, while model-element inputs pass null. The type
        /// tests run in the order written and the first match returns; an empty input or an
        /// unmatched type returns null.
        /// </summary>
        public ViewData GetBlockDiagrams(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ShowBlockDiagramsDialogData result = null;
            ViewData inputData = inputViewDatas.FirstOrDefault();
            if (inputData == null)
            {
                return result;
            }

            if (inputData is BlockViewData)
            {
                Block contextElement = session.QueryEntity<Block>(inputData.EntityId);
                var entries = BuildContextDiagramEntries(session, contextElement, null);
                return new ShowBlockDiagramsDialogData
                {
                    BlockDiagrams = new ViewDataCollection<BlockDiagramElementViewData>(entries.ToList())
                };
            }
            else if (inputData is BlockNodeViewData)
            {
                // For a block node, the related element is the node's Block and the context
                // diagram is the block diagram the node sits on.
                BlockNode node = session.QueryEntity<BlockNode>(inputData.EntityId);
                var entries = BuildContextDiagramEntries(session, node.Block, node.BlockDiagram.Instance);
                return new ShowBlockDiagramsDialogData
                {
                    BlockDiagrams = new ViewDataCollection<BlockDiagramElementViewData>(entries.ToList())
                };
            }
            else if (inputData is InternalBlockDiagramWindowData)
            {
                // The window's internal block diagram supplies both the block (its Block) and the
                // context diagram (its Instance).
                InternalBlockDiagram contextElement = session.QueryEntity<InternalBlockDiagram>(inputData.EntityId);
                var entries = BuildContextDiagramEntries(session, contextElement.Block, contextElement.Instance);
                return new ShowBlockDiagramsDialogData
                {
                    BlockDiagrams = new ViewDataCollection<BlockDiagramElementViewData>(entries.ToList())
                };
            }
            else if (inputData is PartNodeViewData)
            {
                PartNode contextElement = session.QueryEntity<PartNode>(inputData.EntityId);
                // A part node leads to its BlockAggregation, and its internal block diagram
                // becomes the context diagram.
                var entries = BuildContextDiagramEntries(session, contextElement.BlockAggregation, contextElement.InternalBlockDiagram.Instance);
                return new ShowBlockDiagramsDialogData
                {
                    BlockDiagrams = new ViewDataCollection<BlockDiagramElementViewData>(entries.ToList())
                };
            }
            else if (inputData is BlockAggregationViewData)
            {
                BlockAggregation contextElement = session.QueryEntity<BlockAggregation>(inputData.EntityId);
                var entries = BuildContextDiagramEntries(session, contextElement, null);
                return new ShowBlockDiagramsDialogData
                {
                    BlockDiagrams = new ViewDataCollection<BlockDiagramElementViewData>(entries.ToList())
                };
            }
            else if (inputData is ReferenceNodeViewData)
            {
                ReferenceNode contextElement = session.QueryEntity<ReferenceNode>(inputData.EntityId);
                // A reference node leads to its ReferenceProperty, and its internal block diagram
                // becomes the context diagram.
                var entries = BuildContextDiagramEntries(session, contextElement.ReferenceProperty, contextElement.InternalBlockDiagram.Instance);
                return new ShowBlockDiagramsDialogData
                {
                    BlockDiagrams = new ViewDataCollection<BlockDiagramElementViewData>(entries.ToList())
                };
            }
            else if (inputData is ReferencePropertyViewData)
            {
                ReferenceProperty contextElement = session.QueryEntity<ReferenceProperty>(inputData.EntityId);
                var entries = BuildContextDiagramEntries(session, contextElement, null);
                return new ShowBlockDiagramsDialogData
                {
                    BlockDiagrams = new ViewDataCollection<BlockDiagramElementViewData>(entries.ToList())
                };
            }

            return result;
        }

        /// <summary>
        /// Collects block diagrams from the block's BlockNodes and internal block diagrams from the
        /// part nodes of every aggregation in the block's Containers, keeping each diagram once by
        /// Id. Block diagrams come first, sorted by Name, followed by internal block diagrams
        /// sorted by Name. OrderBy is stable, so equal names keep the order in which they were
        /// found. For example, block diagrams named Zeta and Alpha plus an internal diagram named
        /// Beta yield Alpha, Zeta, Beta.
        /// </summary>
        private IList<BlockDiagramElementViewData> BuildContextDiagramEntries(RiaSession session, Block contextElement, IAbstractDiagram contextDiagram)
        {
            List<IAbstractDiagram> blockDiagrams = new List<IAbstractDiagram>();
            List<IAbstractDiagram> internalBlockDiagrams = new List<IAbstractDiagram>();
            List<BlockDiagramElementViewData> entries = new List<BlockDiagramElementViewData>();

            foreach (BlockNode blockNode in contextElement.BlockNodes)
            {
                IAbstractDiagram blockDiagram = blockNode.BlockDiagram.Instance;
                // Leaves out the diagram the request came from; when contextDiagram is null,
                // nothing is skipped.
                if (contextDiagram != null && blockDiagram.Id == contextDiagram.Id)
                {
                    continue;
                }

                // Several nodes for the same block on one diagram would otherwise add that diagram
                // more than once. The Id lookup is a linear scan, so the cost grows with the
                // square of the number of diagrams found.
                if (blockDiagrams.FirstOrDefault(diagram => diagram.Id == blockDiagram.Id) == null)
                {
                    blockDiagrams.Add(blockDiagram);
                }
            }

            foreach (BlockAggregation aggregation in contextElement.Containers)
            {
                foreach (PartNode partNode in aggregation.PartNodes)
                {
                    IAbstractDiagram internalBlockDiagram = partNode.InternalBlockDiagram.Instance;
                    if (internalBlockDiagrams.FirstOrDefault(diagram => diagram.Id == internalBlockDiagram.Id) == null)
                    {
                        internalBlockDiagrams.Add(internalBlockDiagram);
                    }
                }
            }

            foreach (IAbstractDiagram diagram in blockDiagrams.OrderBy(diagram => diagram.Name))
            {
                // The session converts each diagram into view data, and entries keep the order of
                // these two loops.
                entries.Add(session.QueryViewData<BlockDiagramElementViewData>(diagram));
            }

            foreach (IAbstractDiagram diagram in internalBlockDiagrams.OrderBy(diagram => diagram.Name))
            {
                entries.Add(session.QueryViewData<BlockDiagramElementViewData>(diagram));
            }

            return entries;
        }

        /// <summary>
        /// Same shape as the Block overload, but block diagrams come from the part's type
        /// (Part.BlockNodes) and internal block diagrams come from the aggregation's own PartNodes.
        /// Both kinds are filtered by contextDiagram and deduplicated by Id.
        /// </summary>
        private IList<BlockDiagramElementViewData> BuildContextDiagramEntries(RiaSession session, BlockAggregation contextElement, IAbstractDiagram contextDiagram)
        {
            List<IAbstractDiagram> blockDiagrams = new List<IAbstractDiagram>();
            List<IAbstractDiagram> internalBlockDiagrams = new List<IAbstractDiagram>();
            List<BlockDiagramElementViewData> entries = new List<BlockDiagramElementViewData>();

            foreach (BlockNode blockNode in contextElement.Part.BlockNodes)
            {
                IAbstractDiagram blockDiagram = blockNode.BlockDiagram.Instance;
                if (contextDiagram != null && blockDiagram.Id == contextDiagram.Id)
                {
                    continue;
                }

                if (blockDiagrams.FirstOrDefault(diagram => diagram.Id == blockDiagram.Id) == null)
                {
                    blockDiagrams.Add(blockDiagram);
                }
            }

            foreach (PartNode partNode in contextElement.PartNodes)
            {
                IAbstractDiagram internalBlockDiagram = partNode.InternalBlockDiagram.Instance;
                // For a part node input, this drops the internal block diagram that
                // GetBlockDiagrams passed in as contextDiagram.
                if (contextDiagram != null && internalBlockDiagram.Id == contextDiagram.Id)
                {
                    continue;
                }

                if (internalBlockDiagrams.FirstOrDefault(diagram => diagram.Id == internalBlockDiagram.Id) == null)
                {
                    internalBlockDiagrams.Add(internalBlockDiagram);
                }
            }

            foreach (IAbstractDiagram diagram in blockDiagrams.OrderBy(diagram => diagram.Name))
            {
                entries.Add(session.QueryViewData<BlockDiagramElementViewData>(diagram));
            }

            foreach (IAbstractDiagram diagram in internalBlockDiagrams.OrderBy(diagram => diagram.Name))
            {
                entries.Add(session.QueryViewData<BlockDiagramElementViewData>(diagram));
            }

            return entries;
        }

        /// <summary>
        /// Counterpart of the aggregation overload for reference properties: block diagrams of the
        /// reference's Type and internal block diagrams from its ReferenceNodes. Both are filtered
        /// by contextDiagram, deduplicated by Id and sorted by Name within their kind.
        /// </summary>
        private IList<BlockDiagramElementViewData> BuildContextDiagramEntries(RiaSession session, ReferenceProperty contextElement, IAbstractDiagram contextDiagram)
        {
            List<IAbstractDiagram> blockDiagrams = new List<IAbstractDiagram>();
            List<IAbstractDiagram> internalBlockDiagrams = new List<IAbstractDiagram>();
            List<BlockDiagramElementViewData> entries = new List<BlockDiagramElementViewData>();

            foreach (BlockNode blockNode in contextElement.Type.BlockNodes)
            {
                IAbstractDiagram blockDiagram = blockNode.BlockDiagram.Instance;
                if (contextDiagram != null && blockDiagram.Id == contextDiagram.Id)
                {
                    continue;
                }

                if (blockDiagrams.FirstOrDefault(diagram => diagram.Id == blockDiagram.Id) == null)
                {
                    blockDiagrams.Add(blockDiagram);
                }
            }

            foreach (ReferenceNode p in contextElement.ReferenceNodes)
            {
                IAbstractDiagram internalBlockDiagram = p.InternalBlockDiagram.Instance;
                if (contextDiagram != null && internalBlockDiagram.Id == contextDiagram.Id)
                {
                    continue;
                }

                if (internalBlockDiagrams.FirstOrDefault(diagram => diagram.Id == internalBlockDiagram.Id) == null)
                {
                    internalBlockDiagrams.Add(internalBlockDiagram);
                }
            }

            foreach (IAbstractDiagram diagram in blockDiagrams.OrderBy(diagram => diagram.Name))
            {
                entries.Add(session.QueryViewData<BlockDiagramElementViewData>(diagram));
            }

            foreach (IAbstractDiagram diagram in internalBlockDiagrams.OrderBy(diagram => diagram.Name))
            {
                entries.Add(session.QueryViewData<BlockDiagramElementViewData>(diagram));
            }

            return entries;
        }

        #region Generalisation Set

        /// <summary>
        /// Lists the generalisation sets of a selected block node. Only a BlockNodeViewData first
        /// input is handled, so any other input, or none, returns null. The rows reuse the element
        /// dialog shape and have no PortPartId.
        /// </summary>
        public ViewData GetGeneralisationSets(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ShowBlockElementsDialogData result = null;
            if (inputViewDatas.Count() == 0)
            {
                return result;
            }

            if (inputViewDatas.FirstOrDefault() is BlockNodeViewData)
            {
                // The block is found through the node's nested Block id, as in GetBlockPorts.
                EntityId blockId = (inputViewDatas.First() as BlockNodeViewData).Block.EntityId;
                Block contextBlock = session.QueryEntity<Block>(blockId);
                var entries = BuildContextGeneralisationSetEntries(session, contextBlock);
                result = new ShowBlockElementsDialogData
                {
                    Entries = new ViewDataCollection<ShowBlockElementsEntryViewData>(entries.ToList())
                };
            }

            return result;
        }

        /// <summary>
        /// One row per generalisation set, in the block's collection order; an empty collection
        /// gives an empty list, not null.
        /// </summary>
        private IEnumerable<ShowBlockElementsEntryViewData> BuildContextGeneralisationSetEntries(RiaSession session, Block block)
        {
            var entries = new List<ShowBlockElementsEntryViewData>();

            foreach (GeneralisationSet p in block.GeneralisationSets)
            {
                entries.Add(BuildGeneralisationSetEntry(session, p));
            }

            return entries;
        }

        /// <summary>
        /// Row for a generalisation set, using its Name, its stereotype name and its session id.
        /// </summary>
        private ShowBlockElementsEntryViewData BuildGeneralisationSetEntry(RiaSession session, GeneralisationSet generalisationSet)
        {
            return new ShowBlockElementsEntryViewData
            {
                ElementName = generalisationSet.Name,
                ElementStereotypeName = generalisationSet.StereoType.Name,
                ElementId = session.GetEntityId(generalisationSet)
            };
        }

        #endregion
    }
}
