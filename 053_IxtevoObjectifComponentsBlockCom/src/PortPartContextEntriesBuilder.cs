/*
 * Builds show-node context entries, one for each item flow attached to the port behind a given
 * port part, and appends them to the caller's list. Outgoing flows are labeled "Servers" and
 * incoming ones "Clients". Each entry names the flow and then describes the element at the far end
 * through one of four setters, chosen by whether that end is a port, a port part, a block
 * aggregation or a reference property. Two owner helpers map each of these element kinds to the id
 * and display name of what owns it. The class holds no state, so each call only adds to the list
 * it is given.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices
{
    public class PortPartContextEntriesBuilder
    {
        /// <summary>
        /// Entries are appended, not replaced, so the list may already hold entries from elsewhere.
        /// Only item flow entries are built here.
        /// </summary>
        public void BuildEntries(RiaSession session, PortPart portPart, List<ShowNodeContextEntryViewData> entryViewDatas, ViewDataTypeInformation viewDataTypeInformation)
        {
            BuildItemFlowRelationshipEntries(session, portPart, entryViewDatas, viewDataTypeInformation);
        }

        private void BuildItemFlowRelationshipEntries(RiaSession session, PortPart portPart, List<ShowNodeContextEntryViewData> entryViewDatas, ViewDataTypeInformation viewDataTypeInformation)
        {
            // Flows are read from the port, but ContextElementId is the given port part. So two
            // port parts of the same port get the same set of flows, each under its own id.
            foreach (var itemFlow in portPart.Port.OutgoingItemFlowRelationships)
            {
                var l_container = portPart;

                // RelationshipViewDataFullName is looked up by the flow's runtime type, not its
                // declared type.
                var showNodeContextEntryViewData = new ShowNodeContextEntryViewData
                                                   {
                                                       ContextElementId = session.GetEntityId(l_container),
                                                       RelationshipStereotypeName = itemFlow.StereoType.Name,
                                                       RelationshipName = itemFlow.Name,
                                                       RelationshipId = session.GetEntityId(itemFlow),
                                                       RelationshipViewDataFullName = viewDataTypeInformation[itemFlow.GetType()],
                                                       DirectionName = "Servers"
                                                   };

                // A flow that ends on a port is described by that port's first port part if it has
                // any, otherwise by the port itself. For example, a target port with two port
                // parts yields one entry that points at the first of them.
                if (itemFlow.TargetPort != null)
                {
                    if (itemFlow.TargetPort.PortParts.Count > 0)
                    {
                        SetPortPartEntryData(session, itemFlow.TargetPort.PortParts.First(), showNodeContextEntryViewData, viewDataTypeInformation);
                    }
                    else
                    {
                        SetPortEntryData(session, itemFlow.TargetPort, showNodeContextEntryViewData, viewDataTypeInformation);
                    }
                }
                else if (itemFlow.TargetBlock != null)
                {
                    // The flag starts true. It is cleared if the target block is the container in
                    // one of the port block's aggregations, or is the block of one of its
                    // reference properties. The loops do not stop early, so any single match is
                    // enough.
                    var fromAggregationOrFromRefProperty = true;

                    foreach (var aggregation in l_container.Port.Block.Containers)
                    {
                        if (aggregation.Container.Id == itemFlow.TargetBlock.Id)
                        {
                            fromAggregationOrFromRefProperty = false;
                        }
                    }

                    foreach (var ownedReference in l_container.Port.Block.ReferenceProperties)
                    {
                        if (ownedReference.Block.Id == itemFlow.TargetBlock.Id)
                        {
                            fromAggregationOrFromRefProperty = false;
                        }
                    }

                    // A target block outside those relations is shown through its own first
                    // container aggregation, or failing that its first reference property. A block
                    // with neither still gets an entry, carrying only the relationship fields.
                    if (fromAggregationOrFromRefProperty)
                    {
                        if (itemFlow.TargetBlock.Containers.Count > 0)
                        {
                            SetBlockAggregationEntryData(session, itemFlow.TargetBlock.Containers.First(), showNodeContextEntryViewData, viewDataTypeInformation);
                        }
                        else if (itemFlow.TargetBlock.ReferenceProperties.Count > 0)
                        {
                            SetReferencePropertyEntryData(session, itemFlow.TargetBlock.ReferenceProperties.First(), showNodeContextEntryViewData, viewDataTypeInformation);
                        }
                    }
                    else
                    {
                        // Flows to a block that contains the port's block, or is referenced from
                        // it, are left out of the list.
                        continue;
                    }
                }
                else
                {
                    // A flow with neither a target port nor a target block gets no entry.
                    continue;
                }

                entryViewDatas.Add(showNodeContextEntryViewData);
            }

            // Mirrors the outgoing loop, using the flow's source ends in place of its target ends.
            foreach (var itemFlow in portPart.Port.IncomingItemFlowRelationships)
            {
                var l_container = portPart;

                var showNodeContextEntryViewData = new ShowNodeContextEntryViewData
                                                   {
                                                       ContextElementId = session.GetEntityId(l_container),
                                                       RelationshipStereotypeName = itemFlow.StereoType.Name,
                                                       RelationshipName = itemFlow.Name,
                                                       RelationshipId = session.GetEntityId(itemFlow),
                                                       RelationshipViewDataFullName = viewDataTypeInformation[itemFlow.GetType()],
                                                       DirectionName = "Clients"
                                                   };

                if (itemFlow.SourcePort != null)
                {
                    if (itemFlow.SourcePort.PortParts.Count > 0)
                    {
                        SetPortPartEntryData(session, itemFlow.SourcePort.PortParts.First(), showNodeContextEntryViewData, viewDataTypeInformation);
                    }
                    else
                    {
                        SetPortEntryData(session, itemFlow.SourcePort, showNodeContextEntryViewData, viewDataTypeInformation);
                    }
                }
                else if (itemFlow.SourceBlock != null)
                {
                    var fromAggregationOrFromRefProperty = true;

                    foreach (var aggregation in l_container.Port.Block.Containers)
                    {
                        if (aggregation.Container.Id == itemFlow.SourceBlock.Id)
                        {
                            fromAggregationOrFromRefProperty = false;
                        }
                    }

                    foreach (var ownedReference in l_container.Port.Block.ReferenceProperties)
                    {
                        if (ownedReference.Block.Id == itemFlow.SourceBlock.Id)
                        {
                            fromAggregationOrFromRefProperty = false;
                        }
                    }

                    if (fromAggregationOrFromRefProperty)
                    {
                        // As in the outgoing branch, container aggregation wins. The reference
                        // property is used only when the source block has no containers.
                        if (itemFlow.SourceBlock.Containers.Count > 0)
                        {
                            SetBlockAggregationEntryData(session, itemFlow.SourceBlock.Containers.First(), showNodeContextEntryViewData, viewDataTypeInformation);
                        }
                        else if (itemFlow.SourceBlock.ReferenceProperties.Count > 0)
                        {
                            SetReferencePropertyEntryData(session, itemFlow.SourceBlock.ReferenceProperties.First(), showNodeContextEntryViewData, viewDataTypeInformation);
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    continue;
                }

                entryViewDatas.Add(showNodeContextEntryViewData);
            }
        }

        /// <summary>
        /// Describes a port by its own stereotype, name, id and view data type, with the port's
        /// block as owner.
        /// </summary>
        private void SetPortEntryData(RiaSession session, Port otherElement, ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
        {
            var otherElementOwnerName = GetOwnerName(otherElement);
            var otherElementOwnerId = GetOwnerId(session, otherElement);

            entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
            entryViewData.OtherElementName = otherElement.Name;
            entryViewData.OtherElementId = session.GetEntityId(otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
            entryViewData.OtherElementOwnerName = otherElementOwnerName;
            entryViewData.OtherElementOwnerId = otherElementOwnerId;
        }

        /// <summary>
        /// The stereotype and name come from the underlying port, while the id and view data type
        /// are those of the port part. The owner is the part's block aggregation (by part role
        /// name) or else its reference property.
        /// </summary>
        private void SetPortPartEntryData(RiaSession session, PortPart otherElement, ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
        {
            var otherElementOwnerName = GetOwnerName(otherElement);
            var otherElementOwnerId = GetOwnerId(session, otherElement);

            entryViewData.OtherElementStereotypeName = otherElement.Port.StereoType.Name;
            entryViewData.OtherElementName = otherElement.Port.Name;
            entryViewData.OtherElementId = session.GetEntityId(otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
            entryViewData.OtherElementOwnerName = otherElementOwnerName;
            entryViewData.OtherElementOwnerId = otherElementOwnerId;
        }

        /// <summary>
        /// Only the aggregation's stereotype, part role name, id and view data type are written.
        /// The entry's owner fields keep whatever they held before.
        /// </summary>
        private void SetBlockAggregationEntryData(RiaSession session, BlockAggregation otherElement, ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
        {
            GetOwnerName(otherElement);
            GetOwnerId(session, otherElement);

            entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
            entryViewData.OtherElementName = otherElement.PartRoleName;
            entryViewData.OtherElementId = session.GetEntityId(otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
        }

        /// <summary>
        /// Fills the same four fields as the aggregation setter, using the reference property's
        /// name, and leaves the owner fields unwritten.
        /// </summary>
        private void SetReferencePropertyEntryData(RiaSession session, ReferenceProperty otherElement, ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
        {
            GetOwnerName(otherElement);
            GetOwnerId(session, otherElement);

            entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
            entryViewData.OtherElementName = otherElement.Name;
            entryViewData.OtherElementId = session.GetEntityId(otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
        }

        /// <summary>
        /// Maps an element to its owner's id. A port part maps to its block aggregation or else its
        /// reference property, a port to its block, an aggregation to its parent block, a reference
        /// property to its block, and a block to itself. A port part with neither link, or any
        /// other type, yields null.
        /// </summary>
        private EntityId GetOwnerId(RiaSession session, object element)
        {
            if (element is PortPart)
            {
                var portPart = element as PortPart;

                if (portPart.BlockAggregation != null)
                {
                    return session.GetEntityId(portPart.BlockAggregation);
                }
                else if (portPart.ReferenceProperty != null)
                {
                    return session.GetEntityId(portPart.ReferenceProperty);
                }
            }
            else if (element is Port)
            {
                var port = element as Port;

                return session.GetEntityId(port.Block);
            }
            else if (element is BlockAggregation)
            {
                var blockAggregation = element as BlockAggregation;

                return session.GetEntityId(blockAggregation.ParentBlock);
            }
            else if (element is ReferenceProperty)
            {
                var referenceProperty = element as ReferenceProperty;

                return session.GetEntityId(referenceProperty.Block);
            }
            else if (element is Block)
            {
                var block = element as Block;

                return session.GetEntityId(block);
            }

            return null;
        }

        /// <summary>
        /// Follows the same owner choice as GetOwnerId but returns display names. For a port part
        /// this is the aggregation's part role name rather than a block name. Unmatched cases give
        /// an empty string rather than null.
        /// </summary>
        private string GetOwnerName(object element)
        {
            if (element is PortPart)
            {
                var portPart = (PortPart) element;

                if (portPart.BlockAggregation != null)
                {
                    return portPart.BlockAggregation.PartRoleName;
                }
                else if (portPart.ReferenceProperty != null)
                {
                    return portPart.ReferenceProperty.Name;
                }
            }
            else if (element is Port)
            {
                var port = (Port) element;

                return port.Block.Name;
            }
            else if (element is BlockAggregation)
            {
                var blockAggregation = (BlockAggregation) element;

                return blockAggregation.ParentBlock.Name;
            }
            else if (element is ReferenceProperty)
            {
                var referenceProperty = (ReferenceProperty) element;

                return referenceProperty.Block.Name;
            }
            else if (element is Block)
            {
                var block = (Block) element;

                return block.Name;
            }

            return string.Empty;
        }
    }
}
