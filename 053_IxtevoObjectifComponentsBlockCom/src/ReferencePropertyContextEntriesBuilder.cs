/*
 * Builds the context entries listed for a reference property: one ShowNodeContextEntryViewData per
 * relationship that touches it, appended to a list owned by the caller. BuildEntries makes two
 * passes in a fixed order. The first covers connector relationships held on the reference property
 * itself; the second covers item flow relationships held on its Type. Each pass adds outgoing
 * relationships, labelled "Servers", before incoming ones, labelled "Clients". For each
 * relationship the element at the other end is picked from its typed end references, and a
 * Set…EntryData helper copies that element's stereotype, name, id and view data type name into the
 * entry. GetOwnerName and GetOwnerId work out the owner shown beside it.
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
  public class ReferencePropertyContextEntriesBuilder
  {
    /// <summary>
    /// Entries are only appended, so anything already in entryViewDatas stays ahead of them, and
    /// calling this twice on one list duplicates every entry. Example: two outgoing connectors and
    /// one incoming connector with a source port. If one outgoing connector has none of the six end
    /// kinds set, the pass gives two entries, Servers then Clients, and the item flow entries
    /// follow.
    /// </summary>
    public void BuildEntries(RiaSession session, ReferenceProperty referenceProperty, List<ShowNodeContextEntryViewData> entryViewDatas, ViewDataTypeInformation viewDataTypeInformation)
    {
      BuildConnectorRelationshipEntries(session, referenceProperty, entryViewDatas, viewDataTypeInformation);
      BuildItemFlowRelationshipEntries(session, referenceProperty, entryViewDatas, viewDataTypeInformation);
    }

    /// <summary>
    /// The other end is the first non-null of six end references, tested in this order: flow port,
    /// flow port part, standard port, standard port part, block aggregation, reference property. If
    /// several are set, only the first in that order is shown. If none is set, the continue skips
    /// the connector before Add, so no half-filled entry reaches the list.
    /// </summary>
    private void BuildConnectorRelationshipEntries(RiaSession session, ReferenceProperty referenceProperty, List<ShowNodeContextEntryViewData> entryViewDatas, ViewDataTypeInformation viewDataTypeInformation)
    {
      foreach (var outgoingRelationship in referenceProperty.OutgoingConnectorRelationships)
      {
        var localReferenceProperty = referenceProperty;
        // ContextElementId is always the reference property being built for, while the
        // relationship fields come from the connector. The view data name is keyed by the
        // connector's runtime type, not its declared type.
        var showNodeContextEntryViewData = new ShowNodeContextEntryViewData
        {
          ContextElementId = EntityService.GetEntityId(session, localReferenceProperty),
          RelationshipStereotypeName = outgoingRelationship.StereoType.Name,
          RelationshipName = outgoingRelationship.Name,
          RelationshipId = EntityService.GetEntityId(session, outgoingRelationship),
          RelationshipViewDataFullName = viewDataTypeInformation[outgoingRelationship.GetType()],
          DirectionName = "Servers"
        };

        if (outgoingRelationship.TargetFlowPort != null)
        {
          SetFlowPortEntryData(session, outgoingRelationship.TargetFlowPort, showNodeContextEntryViewData, viewDataTypeInformation);
        }
        else if (outgoingRelationship.TargetFlowPortPart != null)
        {
          SetFlowPortPartEntryData(session, outgoingRelationship.TargetFlowPortPart, showNodeContextEntryViewData, viewDataTypeInformation);
        }
        else if (outgoingRelationship.TargetStandardPort != null)
        {
          SetStandardPortEntryData(session, outgoingRelationship.TargetStandardPort, showNodeContextEntryViewData, viewDataTypeInformation);
        }
        else if (outgoingRelationship.TargetStandardPortPart != null)
        {
          SetStandardPortPartEntryData(session, outgoingRelationship.TargetStandardPortPart, showNodeContextEntryViewData, viewDataTypeInformation);
        }
        else if (outgoingRelationship.TargetBlockAggregation != null)
        {
          SetBlockAggregationEntryData(session, outgoingRelationship.TargetBlockAggregation, showNodeContextEntryViewData, viewDataTypeInformation);
        }
        else
        {
          // Reached only when none of the five earlier end kinds is set. A connector without a
          // reference property end either is dropped here.
          if (outgoingRelationship.TargetReferenceProperty == null)
            continue;
          SetReferencePropertyEntryData(session, outgoingRelationship.TargetReferenceProperty, showNodeContextEntryViewData, viewDataTypeInformation);
        }
        entryViewDatas.Add(showNodeContextEntryViewData);
      }
      // Mirror of the outgoing loop: it reads the Source ends in the same order and labels entries
      // Clients.
      foreach (var incomingRelationship in referenceProperty.IncomingConnectorRelationship)
      {
        var localReferenceProperty = referenceProperty;
        var showNodeContextEntryViewData = new ShowNodeContextEntryViewData
        {
          ContextElementId = EntityService.GetEntityId(session, localReferenceProperty),
          RelationshipStereotypeName = incomingRelationship.StereoType.Name,
          RelationshipName = incomingRelationship.Name,
          RelationshipId = EntityService.GetEntityId(session, incomingRelationship),
          RelationshipViewDataFullName = viewDataTypeInformation[incomingRelationship.GetType()],
          DirectionName = "Clients"
        };

        if (incomingRelationship.SourceFlowPort != null)
        {
          SetFlowPortEntryData(session, incomingRelationship.SourceFlowPort, showNodeContextEntryViewData, viewDataTypeInformation);
        }
        else if (incomingRelationship.SourceFlowPortPart != null)
        {
          SetFlowPortPartEntryData(session, incomingRelationship.SourceFlowPortPart, showNodeContextEntryViewData, viewDataTypeInformation);
        }
        else if (incomingRelationship.SourceStandardPort != null)
        {
          SetStandardPortEntryData(session, incomingRelationship.SourceStandardPort, showNodeContextEntryViewData, viewDataTypeInformation);
        }
        else if (incomingRelationship.SourceStandardPortPart != null)
        {
          SetStandardPortPartEntryData(session, incomingRelationship.SourceStandardPortPart, showNodeContextEntryViewData, viewDataTypeInformation);
        }
        else if (incomingRelationship.SourceBlockAggregation != null)
        {
          SetBlockAggregationEntryData(session, incomingRelationship.SourceBlockAggregation, showNodeContextEntryViewData, viewDataTypeInformation);
        }
        else
        {
          if (incomingRelationship.SourceReferenceProperty == null)
            continue;
          SetReferencePropertyEntryData(session, incomingRelationship.SourceReferenceProperty, showNodeContextEntryViewData, viewDataTypeInformation);
        }
        entryViewDatas.Add(showNodeContextEntryViewData);
      }
    }

    private void SetStandardPortPartEntryData(RiaSession session, StandardPortPart otherElement,
      ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
    {
      // Owner name and id are only written into the entry by the port, port part, standard port
      // part, flow port part and flow port setters. Here they are copied; in the block aggregation,
      // reference property and standard port setters they are computed but left unset.
      var ownerName = GetOwnerName(otherElement);
      var ownerId = GetOwnerId(session, otherElement);

      // For a port part, the stereotype and name shown come from the port it belongs to, while the
      // id and view data type name identify the part itself.
      entryViewData.OtherElementStereotypeName = otherElement.StandardPort.StereoType.Name;
      entryViewData.OtherElementName = otherElement.StandardPort.Name;
      entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
      entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
      entryViewData.OtherElementOwnerName = ownerName;
      entryViewData.OtherElementOwnerId = ownerId;
    }

    private void SetBlockAggregationEntryData(RiaSession session, BlockAggregation otherElement,
      ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
    {
      var ownerName = GetOwnerName(otherElement);
      var ownerId = GetOwnerId(session, otherElement);

      entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
      // A block aggregation is shown by its PartRoleName.
      entryViewData.OtherElementName = otherElement.PartRoleName;
      entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
      entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
    }

    /// <summary>
    /// Called for a connector's reference property end, and also from the item flow pass for the
    /// first reference property of a block at the far end.
    /// </summary>
    private void SetReferencePropertyEntryData(RiaSession session, ReferenceProperty otherElement,
      ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
    {
      var ownerName = GetOwnerName(otherElement);
      var ownerId = GetOwnerId(session, otherElement);

      entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
      entryViewData.OtherElementName = otherElement.Name;
      entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
      entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
    }

    private void SetStandardPortEntryData(RiaSession session, StandardPort otherElement,
      ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
    {
      var ownerName = GetOwnerName(otherElement);
      var ownerId = GetOwnerId(session, otherElement);

      entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
      entryViewData.OtherElementName = otherElement.Name;
      entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
      entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
    }

    /// <summary>
    /// Same shape as the standard port part setter: the stereotype and name come from the owning
    /// FlowPort, and the id and type name come from the part. The owner is the aggregation or
    /// reference property the part sits on.
    /// </summary>
    private void SetFlowPortPartEntryData(RiaSession session, FlowPortPart otherElement,
      ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
    {
      var ownerName = GetOwnerName(otherElement);
      var ownerId = GetOwnerId(session, otherElement);

      entryViewData.OtherElementStereotypeName = otherElement.FlowPort.StereoType.Name;
      entryViewData.OtherElementName = otherElement.FlowPort.Name;
      entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
      entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];

      entryViewData.OtherElementOwnerName = ownerName;
      entryViewData.OtherElementOwnerId = ownerId;
    }

    /// <summary>
    /// For a whole flow port, the owner is the Block that declares it, as GetOwnerName and
    /// GetOwnerId resolve it.
    /// </summary>
    private void SetFlowPortEntryData(RiaSession session, FlowPort otherElement,
      ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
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
    /// Item flows are read from the flows held by the reference property's Type, not by the
    /// property itself, while ContextElementId still names this reference property.
    /// </summary>
    private void BuildItemFlowRelationshipEntries(RiaSession session, ReferenceProperty referenceProperty, List<ShowNodeContextEntryViewData> entryViewDatas, ViewDataTypeInformation viewDataTypeInformation)
    {
      foreach (var outgoingRelationship in referenceProperty.Type.OutgoingItemFlowRelationships)
      {
        var localReferenceProperty = referenceProperty;
        var showNodeContextEntryViewData = new ShowNodeContextEntryViewData
        {
          ContextElementId = EntityService.GetEntityId(session, localReferenceProperty),
          RelationshipStereotypeName = outgoingRelationship.StereoType.Name,
          RelationshipName = outgoingRelationship.Name,
          RelationshipId = EntityService.GetEntityId(session, outgoingRelationship),
          RelationshipViewDataFullName = viewDataTypeInformation[outgoingRelationship.GetType()],
          DirectionName = "Servers"
        };

        // Item flows have only two end kinds here, port and block, and the port is tried first.
        if (outgoingRelationship.TargetPort != null)
        {
          // A port with port parts is shown through its first part in collection order. That also
          // makes the owner the part's aggregation or reference property. Only a port with no
          // parts is shown as itself, with its Block as owner.
          if (outgoingRelationship.TargetPort.PortParts.Count != 0)
          {
            SetPortPartEntryData(session, outgoingRelationship.TargetPort.PortParts.First(), showNodeContextEntryViewData, viewDataTypeInformation);
          }
          else
          {
            SetPortEntryData(session, outgoingRelationship.TargetPort, showNodeContextEntryViewData, viewDataTypeInformation);
          }
        }
        else
        {
          // A flow with neither a target port nor a target block is skipped.
          if (outgoingRelationship.TargetBlock == null)
            continue;

          // exists starts true and is cleared when the target block's Id equals the Block.Id of
          // any reference property in this property's type. A cleared flag skips the flow.
          // Example: if the type's reference properties belong to blocks A and B, a flow targeting
          // B adds no entry, while one targeting block C goes on. The loop keeps running after a
          // match, which does not change the outcome.
          bool exists = true;
          foreach (var rp in localReferenceProperty.Type.ReferenceProperties)
          {
            if(outgoingRelationship.TargetBlock.Id == rp.Block.Id)
            {
              exists = false;
            }
          }
          if (!exists)
            continue;

          // A block that passes the filter is shown through its first container, a
          // BlockAggregation, if it has one, otherwise through its first reference property. A
          // block with neither still gets an entry, carrying only the context and relationship
          // fields, with every OtherElement field left at its default.
          if (outgoingRelationship.TargetBlock.Containers.Count != 0)
          {
            SetBlockAggregationEntryData(session, outgoingRelationship.TargetBlock.Containers.First(), showNodeContextEntryViewData, viewDataTypeInformation);
          }
          else if (outgoingRelationship.TargetBlock.ReferenceProperties.Count != 0)
          {
            SetReferencePropertyEntryData(session, outgoingRelationship.TargetBlock.ReferenceProperties.First(), showNodeContextEntryViewData, viewDataTypeInformation);
          }
        }
        entryViewDatas.Add(showNodeContextEntryViewData);
      }

      // Mirror of the outgoing pass over the type's incoming item flows. It reads SourcePort and
      // SourceBlock and labels entries Clients, with the same block filter and the same
      // first-element choices.
      foreach (var incomingRelationship in referenceProperty.Type.IncomingItemFlowRelationships)
      {
        var localReferenceProperty = referenceProperty;
        var showNodeContextEntryViewData = new ShowNodeContextEntryViewData
        {
          ContextElementId = EntityService.GetEntityId(session, localReferenceProperty),
          RelationshipStereotypeName = incomingRelationship.StereoType.Name,
          RelationshipName = incomingRelationship.Name,
          RelationshipId = EntityService.GetEntityId(session, incomingRelationship),
          RelationshipViewDataFullName = viewDataTypeInformation[incomingRelationship.GetType()],
          DirectionName = "Clients"
        };

        if (incomingRelationship.SourcePort != null)
        {
          if (incomingRelationship.SourcePort.PortParts.Count != 0)
          {
            SetPortPartEntryData(session, incomingRelationship.SourcePort.PortParts.First(), showNodeContextEntryViewData, viewDataTypeInformation);
          }
          else
          {
            SetPortEntryData(session, incomingRelationship.SourcePort, showNodeContextEntryViewData, viewDataTypeInformation);
          }
        }
        else
        {
          if (incomingRelationship.SourceBlock == null)
            continue;

          bool exists = true;
          foreach (var rp in localReferenceProperty.Type.ReferenceProperties)
          {
            if (incomingRelationship.SourceBlock.Id == rp.Block.Id)
            {
              exists = false;
            }
          }
          if (!exists)
            continue;

          if (incomingRelationship.SourceBlock.Containers.Count != 0)
          {
            SetBlockAggregationEntryData(session, incomingRelationship.SourceBlock.Containers.First(), showNodeContextEntryViewData, viewDataTypeInformation);
          }
          else if (incomingRelationship.SourceBlock.ReferenceProperties.Count != 0)
          {
            SetReferencePropertyEntryData(session, incomingRelationship.SourceBlock.ReferenceProperties.First(), showNodeContextEntryViewData, viewDataTypeInformation);
          }
        }
        entryViewDatas.Add(showNodeContextEntryViewData);
      }
    }

    /// <summary>
    /// Reached only for an item flow port without port parts; the owner is the port's Block.
    /// </summary>
    private void SetPortEntryData(RiaSession session, Port otherElement,
      ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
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
    /// The stereotype and name come from the port the part belongs to; the id and type name come
    /// from the part itself.
    /// </summary>
    private void SetPortPartEntryData(RiaSession session, PortPart otherElement,
      ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
    {
      var ownerName = GetOwnerName(otherElement);
      var ownerId = GetOwnerId(session, otherElement);

      entryViewData.OtherElementStereotypeName = otherElement.Port.StereoType.Name;
      entryViewData.OtherElementName = otherElement.Port.Name;
      entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
      entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];

      entryViewData.OtherElementOwnerName = ownerName;
      entryViewData.OtherElementOwnerId = ownerId;
    }
    /// <summary>
    /// Type tests run top to bottom and the first match wins, so an object that passes more than
    /// one test takes the earlier branch. A port part of any of the three kinds is owned by its
    /// BlockAggregation if set, else by its ReferenceProperty. A part with neither, or an object of
    /// no listed type, falls through to null. A whole port's owner is its Block, an aggregation's
    /// is its ParentBlock and a reference property's is its Block. A Block counts as its own owner.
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
      else if (element is Block block)
      {
        return EntityService.GetEntityId(session, block);
      }
      else if (element is Port port)
      {
        return EntityService.GetEntityId(session, port.Block);
      }
      else if (element is PortPart portPart)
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
      return null;
    }

    /// <summary>
    /// Covers the same cases as GetOwnerId, though Port and PortPart are tested in the opposite
    /// order. Unmatched objects, and parts with neither owner, give string.Empty rather than null.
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
        // An aggregation as the element reports its ParentBlock's name, whereas an aggregation
        // that owns a port part contributes its own PartRoleName.
        return blockAggregation.ParentBlock.Name;
      }
      else if (element is ReferenceProperty referenceProperty)
      {
        return referenceProperty.Block.Name;
      }
      else if (element is Block block)
      {
        return block.Name;
      }
      else if (element is PortPart portPart)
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
      return string.Empty;
    }
  }
}
