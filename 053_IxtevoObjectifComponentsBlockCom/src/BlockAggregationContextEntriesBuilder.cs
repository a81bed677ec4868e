/*
 * Turns the connector and item-flow relationships around one block aggregation into
 * ShowNodeContextEntryViewData rows and appends them to a list the caller supplies. BuildEntries
 * runs the connector pass and then the item-flow pass. Each pass walks outgoing relationships,
 * marked "Servers", and then incoming ones, marked "Clients". For each relationship the
 * relationship fields are filled first, then one Set...EntryData helper picks the element at the
 * other end and fills the OtherElement fields. Those helpers share GetOwnerName and GetOwnerId to
 * find the element owning a port, port part, aggregation or reference property. Ids come from
 * EntityService.GetEntityId with the same session, and view-data names come from
 * ViewDataTypeInformation keyed by runtime type.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices
{
    /// <summary>
    /// Holds no fields; every method works only on its arguments, so one instance can serve any
    /// number of calls.
    /// </summary>
    public class BlockAggregationContextEntriesBuilder
    {
        /// <summary>
        /// The list is only appended to and never cleared, so new entries follow any the caller
        /// already put there. Final order within this call is outgoing connectors, incoming
        /// connectors, outgoing item flows, then incoming item flows.
        /// </summary>
        public void BuildEntries(
            RiaSession session,
            BlockAggregation blockAggregation,
            List<ShowNodeContextEntryViewData> entryViewDatas,
            ViewDataTypeInformation viewDataTypeInformation)
        {
            BuildConnectorRelationshipEntries(session, blockAggregation, entryViewDatas, viewDataTypeInformation);
            // This pass dereferences blockAggregation.Part and blockAggregation.Container, so both
            // must be set on the aggregation, while the connector pass above reads only the
            // aggregation itself.
            BuildItemFlowRelationshipEntries(session, blockAggregation, entryViewDatas, viewDataTypeInformation);
        }

        /// <summary>
        /// Each connector yields at most one entry. The far end is the first non-null target
        /// (outgoing) or source (incoming) in this order: flow port, flow port part, standard port,
        /// standard port part, block aggregation, reference property. A connector with none of
        /// these six set adds nothing.
        /// </summary>
        private void BuildConnectorRelationshipEntries(
            RiaSession session,
            BlockAggregation blockAggregation,
            List<ShowNodeContextEntryViewData> entryViewDatas,
            ViewDataTypeInformation viewDataTypeInformation)
        {
            foreach (ConnectorRelationship outgoingConnectorRelationship in blockAggregation.OutgoingConnectorRelationships)
            {
                // ContextElementId is the aggregation's own id, looked up again for every entry;
                // the relationship fields come from the connector and its runtime type.
                ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData
                {
                    ContextElementId = EntityService.GetEntityId(session, blockAggregation),
                    RelationshipStereotypeName = outgoingConnectorRelationship.StereoType.Name,
                    RelationshipName = outgoingConnectorRelationship.Name,
                    RelationshipId = EntityService.GetEntityId(session, outgoingConnectorRelationship),
                    RelationshipViewDataFullName = viewDataTypeInformation[outgoingConnectorRelationship.GetType()],
                    DirectionName = "Servers"
                };
                // Because this is an else-if chain, only the first set end is used, e.g. a
                // connector with both TargetFlowPort and TargetBlockAggregation set is shown
                // against the flow port.
                if (outgoingConnectorRelationship.TargetFlowPort != null)
                {
                    SetFlowPortEntryData(session, outgoingConnectorRelationship.TargetFlowPort, entryViewData, viewDataTypeInformation);
                }
                else if (outgoingConnectorRelationship.TargetFlowPortPart != null)
                {
                    SetFlowPortPartEntryData(session, outgoingConnectorRelationship.TargetFlowPortPart, entryViewData, viewDataTypeInformation);
                }
                else if (outgoingConnectorRelationship.TargetStandardPort != null)
                {
                    SetStandardPortEntryData(session, outgoingConnectorRelationship.TargetStandardPort, entryViewData, viewDataTypeInformation);
                }
                else if (outgoingConnectorRelationship.TargetStandardPortPart != null)
                {
                    SetStandardPortPartEntryData(session, outgoingConnectorRelationship.TargetStandardPortPart, entryViewData, viewDataTypeInformation);
                }
                else if (outgoingConnectorRelationship.TargetBlockAggregation != null)
                {
                    SetBlockAggregationEntryData(session, outgoingConnectorRelationship.TargetBlockAggregation, entryViewData, viewDataTypeInformation);
                }
                else
                {
                    // The continue skips the Add at the end of the loop, so the entry already
                    // built here is dropped rather than added with empty OtherElement fields.
                    if (outgoingConnectorRelationship.TargetReferenceProperty == null)
                    {
                        continue;
                    }
                    SetReferencePropertyEntryData(session, outgoingConnectorRelationship.TargetReferenceProperty, entryViewData, viewDataTypeInformation);
                }
                entryViewDatas.Add(entryViewData);
            }
            // Mirrors the outgoing loop, reading the Source ends instead of the Target ends and
            // marking entries "Clients".
            foreach (ConnectorRelationship incomingConnectorRelationship in blockAggregation.IncomingConnectorRelationships)
            {
                ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData
                {
                    ContextElementId = EntityService.GetEntityId(session, blockAggregation),
                    RelationshipStereotypeName = incomingConnectorRelationship.StereoType.Name,
                    RelationshipName = incomingConnectorRelationship.Name,
                    RelationshipId = EntityService.GetEntityId(session, incomingConnectorRelationship),
                    RelationshipViewDataFullName = viewDataTypeInformation[incomingConnectorRelationship.GetType()],
                    DirectionName = "Clients"
                };
                if (incomingConnectorRelationship.SourceFlowPort != null)
                {
                    SetFlowPortEntryData(session, incomingConnectorRelationship.SourceFlowPort, entryViewData, viewDataTypeInformation);
                }
                else if (incomingConnectorRelationship.SourceFlowPortPart != null)
                {
                    SetFlowPortPartEntryData(session, incomingConnectorRelationship.SourceFlowPortPart, entryViewData, viewDataTypeInformation);
                }
                else if (incomingConnectorRelationship.SourceStandardPort != null)
                {
                    SetStandardPortEntryData(session, incomingConnectorRelationship.SourceStandardPort, entryViewData, viewDataTypeInformation);
                }
                else if (incomingConnectorRelationship.SourceStandardPortPart != null)
                {
                    SetStandardPortPartEntryData(session, incomingConnectorRelationship.SourceStandardPortPart, entryViewData, viewDataTypeInformation);
                }
                else if (incomingConnectorRelationship.SourceBlockAggregation != null)
                {
                    SetBlockAggregationEntryData(session, incomingConnectorRelationship.SourceBlockAggregation, entryViewData, viewDataTypeInformation);
                }
                else
                {
                    // Same drop rule as the outgoing loop: no source end of any of the six kinds
                    // means no entry.
                    if (incomingConnectorRelationship.SourceReferenceProperty == null)
                    {
                        continue;
                    }
                    SetReferencePropertyEntryData(session, incomingConnectorRelationship.SourceReferenceProperty, entryViewData, viewDataTypeInformation);
                }
                entryViewDatas.Add(entryViewData);
            }
        }

        /// <summary>
        /// A standard port part is shown under the name and stereotype of its StandardPort, while
        /// OtherElementId and the view-data name refer to the part itself. Its owner is the
        /// BlockAggregation it sits on, else its ReferenceProperty; e.g. a part on an aggregation
        /// whose PartRoleName is "pump" gets owner name "pump".
        /// </summary>
        private void SetStandardPortPartEntryData(
            RiaSession session,
            StandardPortPart otherElement,
            ShowNodeContextEntryViewData entryViewData,
            ViewDataTypeInformation viewDataTypeInformation)
        {
            // Owner values are resolved before any field is written; a part with neither
            // BlockAggregation nor ReferenceProperty gives string.Empty and null, which are stored
            // as is.
            string ownerName = GetOwnerName(otherElement);
            EntityId ownerId = GetOwnerId(session, otherElement);
            entryViewData.OtherElementStereotypeName = otherElement.StandardPort.StereoType.Name;
            entryViewData.OtherElementName = otherElement.StandardPort.Name;
            entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
            entryViewData.OtherElementOwnerName = ownerName;
            entryViewData.OtherElementOwnerId = ownerId;
        }

        /// <summary>
        /// A block aggregation is named by its PartRoleName, and no owner fields are written for
        /// it, so OtherElementOwnerName and OtherElementOwnerId keep the values the new entry
        /// started with.
        /// </summary>
        private void SetBlockAggregationEntryData(
            RiaSession session,
            BlockAggregation otherElement,
            ShowNodeContextEntryViewData entryViewData,
            ViewDataTypeInformation viewDataTypeInformation)
        {
            GetOwnerName(otherElement);
            GetOwnerId(session, otherElement);
            entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
            entryViewData.OtherElementName = otherElement.PartRoleName;
            entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
        }

        /// <summary>
        /// The name is the property's own Name, and as with aggregations the owner fields are left
        /// unwritten.
        /// </summary>
        private void SetReferencePropertyEntryData(
            RiaSession session,
            ReferenceProperty otherElement,
            ShowNodeContextEntryViewData entryViewData,
            ViewDataTypeInformation viewDataTypeInformation)
        {
            GetOwnerName(otherElement);
            GetOwnerId(session, otherElement);
            entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
            entryViewData.OtherElementName = otherElement.Name;
            entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
        }

        /// <summary>
        /// Standard ports leave the owner fields unwritten, unlike flow ports and the general Port
        /// handled by SetPortEntryData.
        /// </summary>
        private void SetStandardPortEntryData(
            RiaSession session,
            StandardPort otherElement,
            ShowNodeContextEntryViewData entryViewData,
            ViewDataTypeInformation viewDataTypeInformation)
        {
            GetOwnerName(otherElement);
            GetOwnerId(session, otherElement);
            entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
            entryViewData.OtherElementName = otherElement.Name;
            entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
        }

        /// <summary>
        /// Same pattern as the standard port part: name and stereotype from the underlying
        /// FlowPort, id and view-data type from the FlowPortPart, owner from its BlockAggregation
        /// or ReferenceProperty.
        /// </summary>
        private void SetFlowPortPartEntryData(
            RiaSession session,
            FlowPortPart otherElement,
            ShowNodeContextEntryViewData entryViewData,
            ViewDataTypeInformation viewDataTypeInformation)
        {
            string ownerName = GetOwnerName(otherElement);
            EntityId ownerId = GetOwnerId(session, otherElement);
            // Reading through FlowPort means two parts of one flow port show the same name and
            // stereotype and differ only in id and owner.
            entryViewData.OtherElementStereotypeName = otherElement.FlowPort.StereoType.Name;
            entryViewData.OtherElementName = otherElement.FlowPort.Name;
            entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
            entryViewData.OtherElementOwnerName = ownerName;
            entryViewData.OtherElementOwnerId = ownerId;
        }

        /// <summary>
        /// A flow port is owned by its block, and the owner fields name and identify that block.
        /// </summary>
        private void SetFlowPortEntryData(
            RiaSession session,
            FlowPort otherElement,
            ShowNodeContextEntryViewData entryViewData,
            ViewDataTypeInformation viewDataTypeInformation)
        {
            string ownerName = GetOwnerName(otherElement);
            EntityId ownerId = GetOwnerId(session, otherElement);
            entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
            entryViewData.OtherElementName = otherElement.Name;
            entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
            entryViewData.OtherElementOwnerName = ownerName;
            entryViewData.OtherElementOwnerId = ownerId;
        }

        /// <summary>
        /// Each item flow yields at most one entry. A port end wins over a block end; a port that
        /// has port parts is shown through its first part, otherwise as the port itself. Without a
        /// port, the block end is used unless it is null or is the aggregation's Container.
        /// </summary>
        private void BuildItemFlowRelationshipEntries(
            RiaSession session,
            BlockAggregation blockAggregation,
            List<ShowNodeContextEntryViewData> entryViewDatas,
            ViewDataTypeInformation viewDataTypeInformation)
        {
            // Flows are read from blockAggregation.Part rather than from the aggregation, unlike
            // the connector pass.
            foreach (ItemFlowRelationship outgoingItemFlowRelationship in blockAggregation.Part.OutgoingItemFlowRelationships)
            {
                ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData
                {
                    ContextElementId = EntityService.GetEntityId(session, blockAggregation),
                    RelationshipStereotypeName = outgoingItemFlowRelationship.StereoType.Name,
                    RelationshipName = outgoingItemFlowRelationship.Name,
                    RelationshipId = EntityService.GetEntityId(session, outgoingItemFlowRelationship),
                    RelationshipViewDataFullName = viewDataTypeInformation[outgoingItemFlowRelationship.GetType()],
                    DirectionName = "Servers"
                };
                if (outgoingItemFlowRelationship.TargetPort != null)
                {
                    // First() takes whichever part the collection yields first; with several parts
                    // of one port only that one appears, and the entry names that part's owner
                    // rather than the port's block.
                    if (outgoingItemFlowRelationship.TargetPort.PortParts.Count > 0)
                    {
                        SetPortPartEntryData(session, outgoingItemFlowRelationship.TargetPort.PortParts.First(), entryViewData, viewDataTypeInformation);
                    }
                    else
                    {
                        SetPortEntryData(session, outgoingItemFlowRelationship.TargetPort, entryViewData, viewDataTypeInformation);
                    }
                }
                else
                {
                    // A flow whose block end is missing, or has the same Id as
                    // blockAggregation.Container, is skipped without adding the entry; the test
                    // compares Id values, not references.
                    if (outgoingItemFlowRelationship.TargetBlock == null || outgoingItemFlowRelationship.TargetBlock.Id == blockAggregation.Container.Id)
                    {
                        continue;
                    }
                    // The block is shown through how it is used: its first container aggregation,
                    // else its first reference property. If it has neither, no OtherElement field
                    // is set, yet the entry is still added below with only the relationship fields
                    // filled.
                    if (outgoingItemFlowRelationship.TargetBlock.Containers.Count > 0)
                    {
                        SetBlockAggregationEntryData(session, outgoingItemFlowRelationship.TargetBlock.Containers.First(), entryViewData, viewDataTypeInformation);
                    }
                    else if (outgoingItemFlowRelationship.TargetBlock.ReferenceProperties.Count > 0)
                    {
                        SetReferencePropertyEntryData(session, outgoingItemFlowRelationship.TargetBlock.ReferenceProperties.First(), entryViewData, viewDataTypeInformation);
                    }
                }
                // Reached for every flow not skipped above, including block ends that had no
                // container or reference property.
                entryViewDatas.Add(entryViewData);
            }
            // Mirrors the outgoing item-flow loop using SourcePort and SourceBlock and marking
            // entries "Clients".
            foreach (ItemFlowRelationship incomingItemFlowRelationship in blockAggregation.Part.IncomingItemFlowRelationships)
            {
                ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData
                {
                    ContextElementId = EntityService.GetEntityId(session, blockAggregation),
                    RelationshipStereotypeName = incomingItemFlowRelationship.StereoType.Name,
                    RelationshipName = incomingItemFlowRelationship.Name,
                    RelationshipId = EntityService.GetEntityId(session, incomingItemFlowRelationship),
                    RelationshipViewDataFullName = viewDataTypeInformation[incomingItemFlowRelationship.GetType()],
                    DirectionName = "Clients"
                };
                if (incomingItemFlowRelationship.SourcePort != null)
                {
                    if (incomingItemFlowRelationship.SourcePort.PortParts.Count > 0)
                    {
                        SetPortPartEntryData(session, incomingItemFlowRelationship.SourcePort.PortParts.First(), entryViewData, viewDataTypeInformation);
                    }
                    else
                    {
                        SetPortEntryData(session, incomingItemFlowRelationship.SourcePort, entryViewData, viewDataTypeInformation);
                    }
                }
                else
                {
                    // Same skip rule as the outgoing side: a null source block, or one whose Id
                    // equals the Container's Id, adds nothing.
                    if (incomingItemFlowRelationship.SourceBlock == null || incomingItemFlowRelationship.SourceBlock.Id == blockAggregation.Container.Id)
                    {
                        continue;
                    }
                    if (incomingItemFlowRelationship.SourceBlock.Containers.Count > 0)
                    {
                        SetBlockAggregationEntryData(session, incomingItemFlowRelationship.SourceBlock.Containers.First(), entryViewData, viewDataTypeInformation);
                    }
                    else if (incomingItemFlowRelationship.SourceBlock.ReferenceProperties.Count > 0)
                    {
                        SetReferencePropertyEntryData(session, incomingItemFlowRelationship.SourceBlock.ReferenceProperties.First(), entryViewData, viewDataTypeInformation);
                    }
                }
                entryViewDatas.Add(entryViewData);
            }
        }

        /// <summary>
        /// Handles the general Port type used by item flows; the owner comes from the type checks
        /// in GetOwnerName and GetOwnerId, which for a plain Port give its Block.
        /// </summary>
        private void SetPortEntryData(
            RiaSession session,
            Port otherElement,
            ShowNodeContextEntryViewData entryViewData,
            ViewDataTypeInformation viewDataTypeInformation)
        {
            string ownerName = GetOwnerName(otherElement);
            EntityId ownerId = GetOwnerId(session, otherElement);
            entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
            entryViewData.OtherElementName = otherElement.Name;
            entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
            entryViewData.OtherElementOwnerName = ownerName;
            entryViewData.OtherElementOwnerId = ownerId;
        }

        /// <summary>
        /// Name and stereotype come from the part's Port, id and view-data type from the part
        /// itself, and the owner is the aggregation or reference property holding the part.
        /// </summary>
        private void SetPortPartEntryData(
            RiaSession session,
            PortPart otherElement,
            ShowNodeContextEntryViewData entryViewData,
            ViewDataTypeInformation viewDataTypeInformation)
        {
            string ownerName = GetOwnerName(otherElement);
            EntityId ownerId = GetOwnerId(session, otherElement);
            // Reading through Port means several parts of one port share name and stereotype and
            // differ only in id and owner.
            entryViewData.OtherElementStereotypeName = otherElement.Port.StereoType.Name;
            entryViewData.OtherElementName = otherElement.Port.Name;
            entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
            entryViewData.OtherElementOwnerName = ownerName;
            entryViewData.OtherElementOwnerId = ownerId;
        }

        /// <summary>
        /// Returns the id of the element that owns the given one, testing types in a fixed order
        /// and returning on the first match: StandardPortPart, StandardPort, FlowPortPart,
        /// FlowPort, BlockAggregation, ReferenceProperty, Block, Port, PortPart. Part types resolve
        /// to their BlockAggregation first, then their ReferenceProperty. A Block counts as its own
        /// owner and returns its own id.
        /// </summary>
        private EntityId GetOwnerId(RiaSession session, object element)
        {
            if (element is StandardPortPart standardPortPart)
            {
                if (standardPortPart.BlockAggregation != null)
                {
                    return EntityService.GetEntityId(session, standardPortPart.BlockAggregation);
                }
                if (standardPortPart.ReferenceProperty != null)
                {
                    return EntityService.GetEntityId(session, standardPortPart.ReferenceProperty);
                }
            }
            else
            {
                if (element is StandardPort standardPort)
                {
                    return EntityService.GetEntityId(session, standardPort.Block);
                }
                if (element is FlowPortPart flowPortPart)
                {
                    if (flowPortPart.BlockAggregation != null)
                    {
                        return EntityService.GetEntityId(session, flowPortPart.BlockAggregation);
                    }
                    if (flowPortPart.ReferenceProperty != null)
                    {
                        return EntityService.GetEntityId(session, flowPortPart.ReferenceProperty);
                    }
                }
                else
                {
                    if (element is FlowPort flowPort)
                    {
                        return EntityService.GetEntityId(session, flowPort.Block);
                    }
                    // For an aggregation the owner is its ParentBlock, matching the name
                    // GetOwnerName returns for the same input.
                    if (element is BlockAggregation blockAggregation)
                    {
                        return EntityService.GetEntityId(session, blockAggregation.ParentBlock);
                    }
                    if (element is ReferenceProperty referenceProperty)
                    {
                        return EntityService.GetEntityId(session, referenceProperty.Block);
                    }
                    if (element is Block block)
                    {
                        return EntityService.GetEntityId(session, block);
                    }
                    if (element is Port port)
                    {
                        return EntityService.GetEntityId(session, port.Block);
                    }
                    // This branch runs only for elements that did not match Port above, because
                    // that check returns first.
                    if (element is PortPart portPart)
                    {
                        if (portPart.BlockAggregation != null)
                        {
                            return EntityService.GetEntityId(session, portPart.BlockAggregation);
                        }
                        if (portPart.ReferenceProperty != null)
                        {
                            return EntityService.GetEntityId(session, portPart.ReferenceProperty);
                        }
                    }
                }
            }
            // Any other type, or a part with neither holder set, ends here; the helpers copy the
            // null into OtherElementOwnerId as is.
            return null;
        }
        
        /// <summary>
        /// Name counterpart of GetOwnerId: part types give the PartRoleName of their
        /// BlockAggregation or the Name of their ReferenceProperty, while ports, reference
        /// properties and aggregations give the Name of their Block or ParentBlock. Unmatched input
        /// gives string.Empty rather than null.
        /// </summary>
        private string GetOwnerName(object element)
        {
            if (element is StandardPortPart standardPortPart)
            {
                if (standardPortPart.BlockAggregation != null)
                {
                    return standardPortPart.BlockAggregation.PartRoleName;
                }
                if (standardPortPart.ReferenceProperty != null)
                {
                    return standardPortPart.ReferenceProperty.Name;
                }
            }
            else
            {
                if (element is StandardPort standardPort)
                {
                    return standardPort.Block.Name;
                }
                if (element is FlowPortPart flowPortPart)
                {
                    if (flowPortPart.BlockAggregation != null)
                    {
                        return flowPortPart.BlockAggregation.PartRoleName;
                    }
                    if (flowPortPart.ReferenceProperty != null)
                    {
                        return flowPortPart.ReferenceProperty.Name;
                    }
                }
                else
                {
                    if (element is FlowPort flowPort)
                    {
                        return flowPort.Block.Name;
                    }
                    if (element is BlockAggregation blockAggregation)
                    {
                        return blockAggregation.ParentBlock.Name;
                    }
                    if (element is ReferenceProperty referenceProperty)
                    {
                        return referenceProperty.Block.Name;
                    }
                    if (element is Block block)
                    {
                        return block.Name;
                    }
                    // Here PortPart is tested before Port, and Port sits in the else branch, the
                    // reverse of the order in GetOwnerId; an element matching both types takes the
                    // PortPart route here.
                    if (element is PortPart portPart)
                    {
                        if (portPart.BlockAggregation != null)
                        {
                            return portPart.BlockAggregation.PartRoleName;
                        }
                        if (portPart.ReferenceProperty != null)
                        {
                            return portPart.ReferenceProperty.Name;
                        }
                    }
                    else if (element is Port port)
                    {
                        return port.Block.Name;
                    }
                }
            }
            // This empty string is what the helpers store as owner name when nothing matches, e.g.
            // a FlowPortPart with neither BlockAggregation nor ReferenceProperty set.
            return string.Empty;
        }
    }
}
