/*
 * Builds the context entries that show what a port is connected to through item flow
 * relationships. BuildEntries appends one ShowNodeContextEntryViewData per outgoing relationship,
 * labelled "Servers", and one per incoming relationship, labelled "Clients". Each entry names the
 * port, the relationship and the element at the far end. The far end is a port when the
 * relationship has one, otherwise a block; the Set...EntryData helpers fill the other-element
 * fields, and GetOwnerName and GetOwnerId supply the owner for ports and port parts. The two
 * constructor values switch on an internal-block-diagram mode, in which the far end is shown
 * through a port part, part aggregation or reference property instead of the bare port or block.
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
    public class PortContextEntriesBuilder
    {
        /// <summary>
        /// Together with _internalBlockDiagramId, enables internal-block-diagram mode, which is on
        /// when this flag is true or the id is non-null.
        /// </summary>
        bool _isShowContextOfInternalBlockDiagram;
        /// <summary>
        /// Only tested against null; its value is not otherwise read.
        /// </summary>
        EntityId _internalBlockDiagramId;

        /// <summary>
        /// Stores the two mode switches; nothing is computed until BuildEntries.
        /// </summary>
        public PortContextEntriesBuilder(EntityId internalBlockDiagramId, bool isShowContextOfInternalBlockDiagram)
        {
            _internalBlockDiagramId = internalBlockDiagramId;
            _isShowContextOfInternalBlockDiagram = isShowContextOfInternalBlockDiagram;
        }

        /// <summary>
        /// Appends to the caller's list without clearing it, so repeated calls with different ports
        /// accumulate entries. viewDataTypeInformation must map the runtime types of relationships
        /// and far-end elements to view data names.
        /// </summary>
        public void BuildEntries(
            RiaSession session,
            Port port,
            List<ShowNodeContextEntryViewData> entryViewDatas,
            ViewDataTypeInformation viewDataTypeInformation)
        {
            BuildItemFlowRelationshipEntries(session, port, entryViewDatas, viewDataTypeInformation);
        }

        private void BuildItemFlowRelationshipEntries(
            RiaSession session, 
            Port port, 
            List<ShowNodeContextEntryViewData> entryViewDatas,
            ViewDataTypeInformation viewDataTypeInformation)
        {
            // Outgoing relationships are listed first and incoming ones after, each in its
            // collection's own order.
            foreach (ItemFlowRelationship relationship in port.OutgoingItemFlowRelationships)
            {
                Port servicePort = port;
                ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData();
                // ContextElementId always identifies the port being described; the relationship's
                // far end goes into the OtherElement fields.
                entryViewData.ContextElementId = EntityService.GetEntityId(session, servicePort);
                entryViewData.RelationshipStereotypeName = relationship.StereoType.Name;
                entryViewData.RelationshipName = relationship.Name;
                entryViewData.RelationshipId = EntityService.GetEntityId(session, relationship);
                entryViewData.RelationshipViewDataFullName = viewDataTypeInformation[relationship.GetType()];
                // Marks the far end as the target of an outgoing flow; incoming flows use
                // "Clients".
                entryViewData.DirectionName = "Servers";
                if (relationship.TargetPort != null)
                {
                    SetPortEntryData(session, relationship.TargetPort, entryViewData, viewDataTypeInformation);
                    // In internal mode, the target port's first port part replaces the port data
                    // just set, including owner name and id. Example: a target port on block B
                    // with a port part in part "wheel" gets owner "B" normally, but "wheel" in
                    // internal mode.
                    if ((_internalBlockDiagramId != null || _isShowContextOfInternalBlockDiagram) && relationship.TargetPort.PortParts.Any())
                    {
                        SetPortPartEntryData(session, relationship.TargetPort.PortParts.First(), entryViewData, viewDataTypeInformation);
                    }
                }
                else
                {
                    // A relationship with neither a target port nor a target block produces no
                    // entry.
                    if (relationship.TargetBlock == null)
                    {
                        continue;
                    }
                    if (_internalBlockDiagramId != null || _isShowContextOfInternalBlockDiagram)
                    {
                        // In internal mode, a flow back to the port's own block is not listed;
                        // blocks are compared by Id.
                        if (relationship.TargetBlock.Id == servicePort.Block.Id)
                        {
                            continue;
                        }
                        // In internal mode the first containing aggregation wins, then the first
                        // reference property, else the block itself. These branches add the entry
                        // themselves and skip ahead so it is not added twice.
                        if (relationship.TargetBlock.Containers.Any())
                        {
                            SetBlockAggregationEntryData(session, relationship.TargetBlock.Containers.First(), entryViewData, viewDataTypeInformation);
                            entryViewDatas.Add(entryViewData);
                            continue;
                        }
                        if (relationship.TargetBlock.ReferenceProperties.Any())
                        {
                            SetReferencePropertyEntryData(session, relationship.TargetBlock.ReferenceProperties.First(), entryViewData, viewDataTypeInformation);
                            entryViewDatas.Add(entryViewData);
                            continue;
                        }
                    }
                    // Reached outside internal mode, or when the target block has no container and
                    // no reference property.
                    SetBlockEntryData(session, relationship.TargetBlock, entryViewData, viewDataTypeInformation);
                }
                entryViewDatas.Add(entryViewData);
            }

            // Mirrors the outgoing loop, using SourcePort and SourceBlock for the far end.
            foreach (ItemFlowRelationship relationship in port.IncomingItemFlowRelationships)
            {
                Port servicePort = port;
                ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData();
                entryViewData.ContextElementId = EntityService.GetEntityId(session, servicePort);
                entryViewData.RelationshipStereotypeName = relationship.StereoType.Name;
                entryViewData.RelationshipName = relationship.Name;
                entryViewData.RelationshipId = EntityService.GetEntityId(session, relationship);
                entryViewData.RelationshipViewDataFullName = viewDataTypeInformation[relationship.GetType()];
                entryViewData.DirectionName = "Clients";
                if (relationship.SourcePort != null)
                {
                    SetPortEntryData(session, relationship.SourcePort, entryViewData, viewDataTypeInformation);
                    if ((_internalBlockDiagramId != null || _isShowContextOfInternalBlockDiagram) && relationship.SourcePort.PortParts.Any())
                    {
                        SetPortPartEntryData(session, relationship.SourcePort.PortParts.First(), entryViewData, viewDataTypeInformation);
                    }
                }
                else
                {
                    if (relationship.SourceBlock == null)
                    {
                        continue;
                    }
                    if (_internalBlockDiagramId != null || _isShowContextOfInternalBlockDiagram)
                    {
                        // Same self-block exclusion as for outgoing flows.
                        if (relationship.SourceBlock.Id == servicePort.Block.Id)
                        {
                            continue;
                        }
                        if (relationship.SourceBlock.Containers.Any())
                        {
                            SetBlockAggregationEntryData(session, relationship.SourceBlock.Containers.First(), entryViewData, viewDataTypeInformation);
                            entryViewDatas.Add(entryViewData);
                            continue;
                        }
                        if (relationship.SourceBlock.ReferenceProperties.Any())
                        {
                            SetReferencePropertyEntryData(session, relationship.SourceBlock.ReferenceProperties.First(), entryViewData, viewDataTypeInformation);
                            entryViewDatas.Add(entryViewData);
                            continue;
                        }
                    }
                    SetBlockEntryData(session, relationship.SourceBlock, entryViewData, viewDataTypeInformation);
                }
                entryViewDatas.Add(entryViewData);
            }
        }

        /// <summary>
        /// Fills the far end from a port whose owner is the block that holds it.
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
        /// A block entry carries no owner fields; only stereotype, name, id and view data name are
        /// set.
        /// </summary>
        private void SetBlockEntryData(
            RiaSession session, 
            Block otherElement,
            ShowNodeContextEntryViewData entryViewData,
            ViewDataTypeInformation viewDataTypeInformation)
        {
            entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
            entryViewData.OtherElementName = otherElement.Name;
            entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
        }


        /// <summary>
        /// Name and stereotype come from the port that the part belongs to, while id and view data
        /// name belong to the part itself. The owner is the part's aggregation or reference
        /// property.
        /// </summary>
        private void SetPortPartEntryData(
            RiaSession session,
            PortPart otherElement,
            ShowNodeContextEntryViewData entryViewData,
            ViewDataTypeInformation viewDataTypeInformation)
        {
            string ownerName = GetOwnerName(otherElement);
            EntityId ownerId = GetOwnerId(session, otherElement);

            entryViewData.OtherElementStereotypeName = otherElement.Port.StereoType.Name;
            entryViewData.OtherElementName = otherElement.Port.Name;
            entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
            entryViewData.OtherElementOwnerName = ownerName;
            entryViewData.OtherElementOwnerId = ownerId;
        }

        private void SetReferencePropertyEntryData(
            RiaSession session,
            ReferenceProperty otherElement,
            ShowNodeContextEntryViewData entryViewData,
            ViewDataTypeInformation viewDataTypeInformation)
        {
            string ownerName = GetOwnerName(otherElement);
            EntityId ownerId = GetOwnerId(session, otherElement);

            entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
            entryViewData.OtherElementName = otherElement.Name;
            entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
        }

        /// <summary>
        /// The displayed name is the aggregation's part role name rather than a block name.
        /// </summary>
        private void SetBlockAggregationEntryData(
            RiaSession session,
            BlockAggregation otherElement,
            ShowNodeContextEntryViewData entryViewData,
            ViewDataTypeInformation viewDataTypeInformation)
        {
            string ownerName = GetOwnerName(otherElement);
            EntityId ownerId = GetOwnerId(session, otherElement);

            entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
            entryViewData.OtherElementName = otherElement.PartRoleName;
            entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
            entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
        }

        /// <summary>
        /// Resolves the owner id by the element's runtime type, tested in the order shown, so the
        /// first matching type decides; a port part prefers its aggregation over its reference
        /// property.
        /// </summary>
        private EntityId GetOwnerId(RiaSession session, object element)
        {
            if (element is PortPart)
            {
                PortPart portpart = (PortPart)element;
                if (portpart.BlockAggregation != null)
                {
                    return EntityService.GetEntityId(session, portpart.BlockAggregation);
                }
                else if (portpart.ReferenceProperty != null)
                {
                    return EntityService.GetEntityId(session, portpart.ReferenceProperty);
                }
            }
            else if (element is Port)
            {
                Port port = element as Port;
                return EntityService.GetEntityId(session, port.Block);
            }
            else if (element is BlockAggregation)
            {
                BlockAggregation blockAggregation = element as BlockAggregation;
                // For an aggregation, the owner is the parent block that holds the part.
                return EntityService.GetEntityId(session, blockAggregation.ParentBlock);
            }
            else if (element is ReferenceProperty)
            {
                ReferenceProperty refProp = element as ReferenceProperty;
                return EntityService.GetEntityId(session, refProp.Block);
            }
            else if (element is Block)
            {
                Block block = element as Block;
                // A block is its own owner.
                return EntityService.GetEntityId(session, block);
            }

            // Reached for any other type, and for a port part with neither an aggregation nor a
            // reference property.
            return null;
        }

        /// <summary>
        /// Uses the same type order and choices as GetOwnerId, returning a display name: the part
        /// role name for an aggregation owner, the element's name otherwise.
        /// </summary>
        private string GetOwnerName(object element)
        {
            if (element is PortPart)
            {
                PortPart portpart = (PortPart)element;
                if (portpart.BlockAggregation != null)
                {
                    return portpart.BlockAggregation.PartRoleName;
                }
                else if (portpart.ReferenceProperty != null)
                {
                    return portpart.ReferenceProperty.Name;
                }
            }
            else if (element is Port)
            {
                return ((Port)element).Block.Name;
            }
            else if (element is BlockAggregation)
            {
                return ((BlockAggregation)element).ParentBlock.Name;
            }
            else if (element is ReferenceProperty)
            {
                return ((ReferenceProperty)element).Block.Name;
            }
            else if (element is Block)
            {
                return ((Block)element).Name;
            }

            // Returned for any other type, and for a port part with no aggregation or reference
            // property.
            return string.Empty;
        }
    }
}
