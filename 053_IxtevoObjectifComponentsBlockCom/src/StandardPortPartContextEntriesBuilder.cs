/*
 * Builds context entries for a standard port part and appends them to a caller-supplied list. The
 * entries cover connector relationships attached to the part itself, and the realizes and uses
 * relationships of the StandardPort it refers to. BuildEntries appends connector entries first
 * (outgoing, then incoming), then realizes entries, then uses entries. Unlike a filtering builder,
 * nothing here checks ViewDataTypeInformation first: the indexer is read directly with each
 * relationship's and far element's type. For a connector, the far end is found by probing its
 * target or source slots in a fixed order and handing the first non-null one to a Set*EntryData
 * helper. GetOwnerName and GetOwnerId resolve the owning aggregation, reference property or block.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices
{
    /// <summary>
    /// Has no state of its own; every method only reads the model and appends to or fills the view
    /// data passed in.
    /// </summary>
    public class StandardPortPartContextEntriesBuilder
    {
        /// <summary>
        /// The three passes run in this order, so the list holds connector entries, then realizes
        /// entries, then uses entries.
        /// </summary>
        public void BuildEntries(RiaSession session, StandardPortPart standardPortPart, List<ShowNodeContextEntryViewData> entryViewDatas,
                                 ViewDataTypeInformation viewDataTypeInformation)
        {
            BuildConnectorRelationshipEntries(session, standardPortPart, entryViewDatas, viewDataTypeInformation);
            BuildStandardPortRealizesRelationshipEntries(session, standardPortPart, entryViewDatas, viewDataTypeInformation);
            BuildStandardPortUsesRelationshipEntries(session, standardPortPart, entryViewDatas, viewDataTypeInformation);
        }

        /// <summary>
        /// Produces one "Servers" entry per uses relationship of the part's StandardPort, and none
        /// if that collection is empty. The part itself appears in none of the fields.
        /// </summary>
        static void BuildStandardPortUsesRelationshipEntries(RiaSession session, StandardPortPart standardPortPart, List<ShowNodeContextEntryViewData> entryViewDatas,
                                                             ViewDataTypeInformation viewDataTypeInformation)
        {
            foreach (StandardPortUsesRelationship standardPortUsesRelationship in standardPortPart.StandardPort.StandardPortUsesRelationships)
            {
                // The relationship's StandardPort becomes the entry's context element, while the
                // BlockInterface is what the entry shows as the far end.
                StandardPort otherElement = standardPortUsesRelationship.StandardPort;
                BlockInterface blockInterface = standardPortUsesRelationship.BlockInterface;

                ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData();
                entryViewData.ContextElementId = EntityService.GetEntityId(session, otherElement);
                entryViewData.RelationshipStereotypeName = standardPortUsesRelationship.StereoType.Name;
                entryViewData.RelationshipName = standardPortUsesRelationship.Name;
                entryViewData.RelationshipId = EntityService.GetEntityId(session, standardPortUsesRelationship);
                entryViewData.RelationshipViewDataFullName = viewDataTypeInformation[standardPortUsesRelationship.GetType()];
                // The far-end fields come from the interface. No owner name or owner id is set for
                // these entries.
                entryViewData.OtherElementStereotypeName = blockInterface.StereoType.Name;
                entryViewData.OtherElementName = blockInterface.Name;
                entryViewData.OtherElementId = EntityService.GetEntityId(session, blockInterface);
                entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[blockInterface.GetType()];
                entryViewData.DirectionName = "Servers";

                entryViewDatas.Add(entryViewData);
            }
        }
        /// <summary>
        /// Same shape as the uses pass, but over realizes relationships. Entries are also tagged
        /// "Servers", with the port as the context element and the interface as the far end.
        /// </summary>
        static void BuildStandardPortRealizesRelationshipEntries(RiaSession session, StandardPortPart standardPortPart, List<ShowNodeContextEntryViewData> entryViewDatas,
                                                                 ViewDataTypeInformation viewDataTypeInformation)
        {
            foreach (StandardPortRealizesRelationship standardPortRealizesRelationship in standardPortPart.StandardPort.StandardPortRealizesRelationships)
            {
                StandardPort otherElement = standardPortRealizesRelationship.StandardPort;
                BlockInterface blockInterface = standardPortRealizesRelationship.BlockInterface;

                ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData();
                // The context id is the relationship's StandardPort, not the StandardPortPart
                // being shown.
                entryViewData.ContextElementId = EntityService.GetEntityId(session, otherElement);
                entryViewData.RelationshipStereotypeName = standardPortRealizesRelationship.StereoType.Name;
                entryViewData.RelationshipName = standardPortRealizesRelationship.Name;
                entryViewData.RelationshipId = EntityService.GetEntityId(session, standardPortRealizesRelationship);
                entryViewData.RelationshipViewDataFullName = viewDataTypeInformation[standardPortRealizesRelationship.GetType()];
                entryViewData.OtherElementStereotypeName = blockInterface.StereoType.Name;
                entryViewData.OtherElementName = blockInterface.Name;
                entryViewData.OtherElementId = EntityService.GetEntityId(session, blockInterface);
                // The indexer is keyed by the interface's runtime type, with no ContainsEntityType
                // check before it.
                entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[blockInterface.GetType()];
                entryViewData.DirectionName = "Servers";

                entryViewDatas.Add(entryViewData);
            }
        }

        /// <summary>
        /// Outgoing connectors become "Servers" entries whose far end is the connector's target.
        /// Incoming connectors become "Clients" entries whose far end is the connector's source.
        /// </summary>
        void BuildConnectorRelationshipEntries(RiaSession session, StandardPortPart standardPortPart, List<ShowNodeContextEntryViewData> entryViewDatas,
                                               ViewDataTypeInformation viewDataTypeInformation)
        {
            foreach (ConnectorRelationship outgoingConnectorRelationship in standardPortPart.OutgoingConnectorRelationships)
            {
                // In both loops the context element is the part being shown, unlike the realizes
                // and uses passes, which use the port.
                StandardPortPart contextElement = standardPortPart;

                ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData();
                entryViewData.ContextElementId = EntityService.GetEntityId(session, contextElement);
                entryViewData.RelationshipStereotypeName = outgoingConnectorRelationship.StereoType.Name;
                entryViewData.RelationshipName = outgoingConnectorRelationship.Name;
                entryViewData.RelationshipId = EntityService.GetEntityId(session, outgoingConnectorRelationship);
                entryViewData.RelationshipViewDataFullName = viewDataTypeInformation[outgoingConnectorRelationship.GetType()];
                entryViewData.DirectionName = "Servers";

                // Target slots are tried in the order port, port part, aggregation, reference
                // property. The first non-null slot decides which helper fills the far-end fields,
                // and any later non-null slots are ignored.
                if (outgoingConnectorRelationship.TargetStandardPort != null)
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
                else if (outgoingConnectorRelationship.TargetReferenceProperty != null)
                {
                    SetReferencePropertyEntryData(session, outgoingConnectorRelationship.TargetReferenceProperty, entryViewData, viewDataTypeInformation);
                }
                else
                {
                    // With no target set, the entry built above is dropped. Its relationship ids
                    // and view-data name were still computed.
                    continue;
                }
                entryViewDatas.Add(entryViewData);
            }

            // Mirror of the outgoing loop, reading Source slots in the same priority order.
            foreach (ConnectorRelationship incomingConnectorRelationship in standardPortPart.IncomingConnectorRelationships)
            {
                StandardPortPart contextElement = standardPortPart;

                ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData();
                entryViewData.ContextElementId = EntityService.GetEntityId(session, contextElement);
                entryViewData.RelationshipStereotypeName = incomingConnectorRelationship.StereoType.Name;
                entryViewData.RelationshipName = incomingConnectorRelationship.Name;
                entryViewData.RelationshipId = EntityService.GetEntityId(session, incomingConnectorRelationship);
                entryViewData.RelationshipViewDataFullName = viewDataTypeInformation[incomingConnectorRelationship.GetType()];
                // Incoming connectors are tagged "Clients", the opposite of the outgoing tag.
                entryViewData.DirectionName = "Clients";

                if (incomingConnectorRelationship.SourceStandardPort != null)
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
                else if (incomingConnectorRelationship.SourceReferenceProperty != null)
                {
                    SetReferencePropertyEntryData(session, incomingConnectorRelationship.SourceReferenceProperty, entryViewData, viewDataTypeInformation);
                }
                else
                {
                    // A connector with no source set produces no entry.
                    continue;
                }
                entryViewDatas.Add(entryViewData);
            }
        }

        /// <summary>
        /// For a port part, the displayed name and stereotype come from its StandardPort, while the
        /// id and view-data type come from the part itself. This is the only helper that writes
        /// OwnerName and OwnerId. Example: a part whose BlockAggregation has PartRoleName "engine"
        /// gets OwnerName "engine" and the aggregation's id as OwnerId.
        /// </summary>
        void SetStandardPortPartEntryData(RiaSession session, StandardPortPart otherElement, ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
        {
            // If the part has neither an aggregation nor a reference property, this yields
            // string.Empty and the id call below yields null.
            string otherElementOwnerName = GetOwnerName(otherElement);
            RiaFramework.RiaViewData.EntityId otherElementOwnerId = GetOwnerId(session, otherElement);

            entryViewData.OtherElementStereotypeName = otherElement.StandardPort.StereoType.Name;
            entryViewData.OtherElementName = otherElement.StandardPort.Name;
            entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];

            entryViewData.OtherElementOwnerName = otherElementOwnerName;
            entryViewData.OtherElementOwnerId = otherElementOwnerId;
        }

        /// <summary>
        /// The displayed name of an aggregation is its PartRoleName, not a Name. The entry's owner
        /// fields are not assigned here.
        /// </summary>
        void SetBlockAggregationEntryData(RiaSession session, BlockAggregation otherElement, ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
        {
            var otherElementName = GetOwnerName(otherElement);
            var otherElementId = GetOwnerId(session, otherElement);

            entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
            entryViewData.OtherElementName = otherElement.PartRoleName;
            entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
        }

        /// <summary>
        /// Fills the far-end fields from the reference property's own name, stereotype, id and
        /// type. The entry's owner fields are not assigned here.
        /// </summary>
        void SetReferencePropertyEntryData(RiaSession session, ReferenceProperty otherElement, ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
        {
            var otherElementName = GetOwnerName(otherElement);
            var otherElementId = GetOwnerId(session, otherElement);

            entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
            entryViewData.OtherElementName = otherElement.Name;
            entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
        }

        /// <summary>
        /// Fills the far-end fields from the port's own name, stereotype, id and type. The entry's
        /// owner fields are not assigned here.
        /// </summary>
        void SetStandardPortEntryData(RiaSession session, StandardPort otherElement, ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
        {
            var otherElementOwnerName = GetOwnerName(otherElement);
            var otherElementOwnerId = GetOwnerId(session, otherElement);

            entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
            entryViewData.OtherElementName = otherElement.Name;
            entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
        }

        /// <summary>
        /// Finds the owner of a model element by runtime type. For a port part or flow port part,
        /// its BlockAggregation takes priority over its ReferenceProperty. For a port it is the
        /// Block, for an aggregation its ParentBlock, and for a reference property its Block.
        /// </summary>
        RiaFramework.RiaViewData.EntityId GetOwnerId(RiaSession session, object element)
        {
            if (element is StandardPortPart standardPortPart)
            {
                if (standardPortPart.BlockAggregation != null)
                {
                    return EntityService.GetEntityId(session, standardPortPart.BlockAggregation);
                }
                // Reached only when the part has no BlockAggregation. If the reference property is
                // also null, execution falls through to the final return null.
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
                return EntityService.GetEntityId(session, blockAggregation.ParentBlock);
            }
            else if (element is ReferenceProperty referenceProperty)
            {
                return EntityService.GetEntityId(session, referenceProperty.Block);
            }
            // Null covers unrecognized types and parts that have neither an aggregation nor a
            // reference property.
            return null;
        }

        /// <summary>
        /// Mirrors GetOwnerId branch for branch, so the name and id it returns describe the same
        /// owner. It returns PartRoleName for aggregation-owned parts and Name for the other
        /// owners.
        /// </summary>
        string GetOwnerName(object element)
        {

            if (element is StandardPortPart standardPortPart)
            {
                if (standardPortPart.BlockAggregation != null)
                {
                    return standardPortPart.BlockAggregation.PartRoleName;
                }
                // Used only when no BlockAggregation is set, just as in GetOwnerId.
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
                // An aggregation's owner name is that of its ParentBlock, while the aggregation
                // itself is displayed by its PartRoleName.
                return blockAggregation.ParentBlock.Name;
            }
            else if (element is ReferenceProperty referenceProperty)
            {
                return referenceProperty.Block.Name;
            }
            // The fallback is an empty string, whereas GetOwnerId falls back to null for the same
            // inputs.
            return string.Empty;
        }
    }
}
