/*
 * Collects the context entries shown for a standard port node, appending one
 * ShowNodeContextEntryViewData per related element to a list the caller owns. BuildEntries runs
 * the connector pass first, then realizes relationships, then uses relationships. Connector
 * entries take their far end from whichever connector end is set. They fill the other-element and
 * owner fields through four setters, which share GetOwnerName and GetOwnerId. Those two helpers
 * dispatch on the runtime type of the element to find its owner: the declaring block of a port,
 * the aggregation or reference property that holds a part, or the block that holds an aggregation
 * or reference property. Realizes and uses entries point straight at the interface and carry no
 * owner.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices
{
    /// <summary>
    /// Keeps no fields; every result goes into the list passed to BuildEntries.
    /// </summary>
    public class StandardPortContextEntriesBuilder
    {
        /// <summary>
        /// Appends to entryViewDatas without clearing it, so repeated calls with one list repeat
        /// the entries. Unlike the block interface builder, this one takes no diagram block id and
        /// does no filtering.
        /// </summary>
        public void BuildEntries(RiaSession session, StandardPort standardPort,  List<ShowNodeContextEntryViewData> entryViewDatas, ViewDataTypeInformation viewDataTypeInformation)
        {
            BuildConnectorRelationshipEntries(session, standardPort, entryViewDatas, viewDataTypeInformation);
            BuildStandardPortRealizesRelationshipEntries(session, standardPort, entryViewDatas, viewDataTypeInformation);
            BuildStandardPortUsesRelationshipEntries(session, standardPort, entryViewDatas, viewDataTypeInformation);
        }

        /// <summary>
        /// Adds one Servers entry per uses relationship. ContextElementId is the relationship's own
        /// StandardPort rather than the port passed in. The other element is the used block
        /// interface, and no owner fields are set.
        /// </summary>
        private static void BuildStandardPortUsesRelationshipEntries(RiaSession session, StandardPort standardPort, List<ShowNodeContextEntryViewData> entryViewDatas, ViewDataTypeInformation viewDataTypeInformation)
        {
            foreach (StandardPortUsesRelationship standardPortUsesRelationship in standardPort.StandardPortUsesRelationships)
            {
                StandardPort otherStandardPort = standardPortUsesRelationship.StandardPort;
                BlockInterface blockInterface = standardPortUsesRelationship.BlockInterface;

                ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData();
                entryViewData.ContextElementId = EntityService.GetEntityId(session, otherStandardPort);
                entryViewData.RelationshipStereotypeName = standardPortUsesRelationship.StereoType.Name;
                entryViewData.RelationshipName = standardPortUsesRelationship.Name;
                entryViewData.RelationshipId = EntityService.GetEntityId(session, standardPortUsesRelationship);
                entryViewData.RelationshipViewDataFullName = viewDataTypeInformation[standardPortUsesRelationship.GetType()];
                entryViewData.OtherElementStereotypeName = blockInterface.StereoType.Name;
                entryViewData.OtherElementName = blockInterface.Name;
                entryViewData.OtherElementId = EntityService.GetEntityId(session, blockInterface);
                entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[blockInterface.GetType()];
                entryViewData.DirectionName = "Servers";
                entryViewDatas.Add(entryViewData);
            }
        }

        /// <summary>
        /// Works like the uses pass but over StandardPortRealizesRelationships; realized interfaces
        /// are also labelled Servers and carry no owner.
        /// </summary>
        private static void BuildStandardPortRealizesRelationshipEntries(RiaSession session, StandardPort standardPort, List<ShowNodeContextEntryViewData> entryViewDatas, ViewDataTypeInformation viewDataTypeInformation)
        {
            foreach (StandardPortRealizesRelationship standardPortRealizesRelationship in standardPort.StandardPortRealizesRelationships)
            {
                StandardPort otherStandardPort = standardPortRealizesRelationship.StandardPort;
                BlockInterface blockInterface = standardPortRealizesRelationship.BlockInterface;

                ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData();
                entryViewData.ContextElementId = EntityService.GetEntityId(session, otherStandardPort);
                entryViewData.RelationshipStereotypeName = standardPortRealizesRelationship.StereoType.Name;
                entryViewData.RelationshipName = standardPortRealizesRelationship.Name;
                entryViewData.RelationshipId = EntityService.GetEntityId(session, standardPortRealizesRelationship);
                entryViewData.RelationshipViewDataFullName = viewDataTypeInformation[standardPortRealizesRelationship.GetType()];
                entryViewData.OtherElementStereotypeName = blockInterface.StereoType.Name;
                entryViewData.OtherElementName = blockInterface.Name;
                entryViewData.OtherElementId = EntityService.GetEntityId(session, blockInterface);
                entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[blockInterface.GetType()];
                entryViewData.DirectionName = "Servers";
                entryViewDatas.Add(entryViewData);
            }
        }

        /// <summary>
        /// Outgoing connectors become Servers entries and incoming connectors become Clients
        /// entries, with the port itself as the context element in both loops.
        /// </summary>
        private void BuildConnectorRelationshipEntries(RiaSession session, StandardPort standardPort, List<ShowNodeContextEntryViewData> entryViewDatas, ViewDataTypeInformation viewDataTypeInformation)
        {
            foreach (ConnectorRelationship connectorRelationship in standardPort.OutgoingConnectorRelationships)
            {
                var contextElement = standardPort;

                ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData();
                entryViewData.ContextElementId = EntityService.GetEntityId(session, contextElement);
                entryViewData.RelationshipStereotypeName = connectorRelationship.StereoType.Name;
                entryViewData.RelationshipName = connectorRelationship.Name;
                entryViewData.RelationshipId = EntityService.GetEntityId(session, connectorRelationship);
                entryViewData.RelationshipViewDataFullName = viewDataTypeInformation[connectorRelationship.GetType()];
                entryViewData.DirectionName = "Servers";

                // The far end is taken from the first non-null target, in the order standard port,
                // standard port part, block aggregation, reference property. Only that one setter
                // runs, so if several ends were set, the later ones are ignored.
                if (connectorRelationship.TargetStandardPort != null)
                {
                    SetStandardPortEntryData(session, connectorRelationship.TargetStandardPort, entryViewData, viewDataTypeInformation);
                }
                else if (connectorRelationship.TargetStandardPortPart != null)
                {
                    SetStandardPortPartEntryData(session, connectorRelationship.TargetStandardPortPart, entryViewData, viewDataTypeInformation);
                }
                else if (connectorRelationship.TargetBlockAggregation != null)
                {
                    SetBlockAggregationEntryData(session, connectorRelationship.TargetBlockAggregation, entryViewData, viewDataTypeInformation);
                }
                else if (connectorRelationship.TargetReferenceProperty != null)
                {
                    SetReferencePropertyEntryData(session, connectorRelationship.TargetReferenceProperty, entryViewData, viewDataTypeInformation);
                }
                else
                {
                    // A connector with no target end set is skipped. The entry built above is
                    // dropped before it reaches the list, so no entry is added without
                    // other-element data.
                    continue;
                }

                entryViewDatas.Add(entryViewData);
            }

            foreach (ConnectorRelationship connectorRelationship in standardPort.IncomingConnectorRelationships)
            {
                var contextElement = standardPort;

                ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData();
                entryViewData.ContextElementId = EntityService.GetEntityId(session, contextElement);
                entryViewData.RelationshipStereotypeName = connectorRelationship.StereoType.Name;
                entryViewData.RelationshipName = connectorRelationship.Name;
                entryViewData.RelationshipId = EntityService.GetEntityId(session, connectorRelationship);
                entryViewData.RelationshipViewDataFullName = viewDataTypeInformation[connectorRelationship.GetType()];
                // An incoming connector's far end is its source, so the label flips to Clients.
                entryViewData.DirectionName = "Clients";

                // Uses the same priority order as the outgoing loop, applied to the source ends,
                // and the same skip when none is set.
                if (connectorRelationship.SourceStandardPort != null)
                {
                    SetStandardPortEntryData(session, connectorRelationship.SourceStandardPort, entryViewData, viewDataTypeInformation);
                }
                else if (connectorRelationship.SourceStandardPortPart != null)
                {
                    SetStandardPortPartEntryData(session, connectorRelationship.SourceStandardPortPart, entryViewData, viewDataTypeInformation);
                }
                else if (connectorRelationship.SourceBlockAggregation != null)
                {
                    SetBlockAggregationEntryData(session, connectorRelationship.SourceBlockAggregation, entryViewData, viewDataTypeInformation);
                }
                else if (connectorRelationship.SourceReferenceProperty != null)
                {
                    SetReferencePropertyEntryData(session, connectorRelationship.SourceReferenceProperty, entryViewData, viewDataTypeInformation);
                }
                else
                {
                    continue;
                }

                entryViewDatas.Add(entryViewData);
            }
        }

        /// <summary>
        /// The entry is labelled with the name and stereotype of the part's StandardPort, while
        /// OtherElementId and the view-data type name belong to the part itself. The entry
        /// therefore reads as the port but identifies the part. The owner name and id come from the
        /// part's aggregation or reference property through the two owner helpers.
        /// </summary>
        private void SetStandardPortPartEntryData(RiaSession session, StandardPortPart otherElement, ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
        {
            var ownerName = GetOwnerName(otherElement);
            EntityId ownerId = GetOwnerId(session, otherElement);

            entryViewData.OtherElementStereotypeName = otherElement.StandardPort.StereoType.Name;
            entryViewData.OtherElementName = otherElement.StandardPort.Name;
            entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
            entryViewData.OtherElementOwnerName = ownerName;
            entryViewData.OtherElementOwnerId = ownerId;
        }

        /// <summary>
        /// A block aggregation is shown by its part role name, and its owner is its ParentBlock.
        /// </summary>
        private void SetBlockAggregationEntryData(RiaSession session, BlockAggregation otherElement, ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
        {
            var ownerName = GetOwnerName(otherElement);
            var ownerId = GetOwnerId(session, otherElement);

            entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
            entryViewData.OtherElementName = otherElement.PartRoleName;
            entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
            entryViewData.OtherElementOwnerName = ownerName;
            entryViewData.OtherElementOwnerId = ownerId;
        }

        /// <summary>
        /// A reference property is shown by its own name and is owned by its Block.
        /// </summary>
        private void SetReferencePropertyEntryData(RiaSession session, ReferenceProperty otherElement, ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
        {
            var ownerName = GetOwnerName(otherElement);
            var ownerId = GetOwnerId(session, otherElement);

            entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
            entryViewData.OtherElementName = otherElement.Name;
            entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
            entryViewData.OtherElementOwnerName = ownerName;
            entryViewData.OtherElementOwnerId = ownerId;
        }
        /// <summary>
        /// A standard port is shown by its own name and is owned by the block that declares it.
        /// </summary>
        private void SetStandardPortEntryData(RiaSession session, StandardPort otherElement, ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
        {
            var ownerName = GetOwnerName(otherElement);
            var ownerId = GetOwnerId(session, otherElement);

            entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
            entryViewData.OtherElementName = otherElement.Name;
            entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
            entryViewData.OtherElementOwnerName = ownerName;
            entryViewData.OtherElementOwnerId = ownerId;
        }

        /// <summary>
        /// Returns the entity id of the element's owner, choosing a branch by runtime type; the
        /// first type tested that matches wins. It returns null for any other type. It also returns
        /// null for a port part whose BlockAggregation and ReferenceProperty are both null, because
        /// those branches fall through to the final return. Example: a StandardPortPart with a
        /// block aggregation yields the aggregation's id, while one with only a reference property
        /// yields the property's id.
        /// </summary>
        private EntityId GetOwnerId(RiaSession session, object element)
        {
            if (element is StandardPortPart standardPortPart)
            {
                // BlockAggregation is preferred over ReferenceProperty when both are set.
                // GetOwnerName follows the same order, so the owner name and owner id describe the
                // same element.
                if (standardPortPart.BlockAggregation != null)
                {
                    return EntityService.GetEntityId(session, standardPortPart.BlockAggregation);
                }
                if (standardPortPart.ReferenceProperty != null)
                {
                    return EntityService.GetEntityId(session, standardPortPart.ReferenceProperty);
                }
            }
            else if (element is StandardPort standardPort)
            {
                return EntityService.GetEntityId(session, standardPort.Block);
            }
            else if (element is FlowPortPart flowPortPart)
            {
                // Flow port parts resolve their owners the same way as standard port parts. The
                // setters in this class pass only standard ports, standard port parts, block
                // aggregations and reference properties, so the flow branches are reached only if
                // other element types are passed.
                if (flowPortPart.BlockAggregation != null)
                {
                    return EntityService.GetEntityId(session, flowPortPart.BlockAggregation);
                }
                if (flowPortPart.ReferenceProperty != null)
                {
                    return EntityService.GetEntityId(session, flowPortPart.ReferenceProperty);
                }
            }
            else if (element is FlowPort flowPort)
            {
                return EntityService.GetEntityId(session, flowPort.Block);
            }
            else if (element is BlockAggregation blockAggregation)
            {
                // An aggregation's owner id is that of its ParentBlock, matching the name
                // GetOwnerName returns.
                return EntityService.GetEntityId(session, blockAggregation.ParentBlock);
            }
            else if (element is ReferenceProperty referenceProperty)
            {
                return EntityService.GetEntityId(session, referenceProperty.Block);
            }
            return null;
        }

        /// <summary>
        /// The name counterpart of GetOwnerId, with the same type order and the same
        /// aggregation-before-reference preference, so each name matches its id. Parts are named by
        /// their aggregation's part role name or their reference property's name. Ports,
        /// aggregations and reference properties are named by their owning block's name. Unmatched
        /// types, and parts with neither holder, give string.Empty rather than null. In those cases
        /// OtherElementOwnerName is empty while OtherElementOwnerId is null.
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
            else if (element is StandardPort standardPort)
            {
                return standardPort.Block.Name;
            }
            else if (element is FlowPortPart flowPortPart)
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
            else if (element is FlowPort flowPort)
            {
                return flowPort.Block.Name;
            }
            else if (element is BlockAggregation blockAggregation)
            {
                return blockAggregation.ParentBlock.Name;
            }
            else if (element is ReferenceProperty referenceProperty)
            {
                return referenceProperty.Block.Name;
            }
            return string.Empty;
        }
    }
}
