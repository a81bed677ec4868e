/*
 * Builds ShowNodeContextEntryViewData rows for the connector relationships attached to one flow
 * port part and appends them to a caller's list. The single pass handles outgoing connectors first
 * under "Servers", then incoming ones under "Clients". For each connector it resolves the element
 * at the other end by checking flow port, flow port part, block aggregation and reference property
 * in that order. A setter per endpoint kind fills the other-element fields, and the owner helpers
 * derive an owner name and id from the endpoint's runtime type. Nothing is cached between calls.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices
{
  public class FlowPortPartContextEntriesBuilder
  {
    /// <summary>
    /// Only adds rows; the list is neither cleared nor deduplicated, so calling twice for the same
    /// part doubles its rows.
    /// </summary>
    public void BuildEntries(RiaSession session, FlowPortPart flowPortPart, List<ShowNodeContextEntryViewData> entryViewDatas, ViewDataTypeInformation viewDataTypeInformation)
    {
      BuildConnectorRelationshipEntries(session, flowPortPart, entryViewDatas, viewDataTypeInformation);
    }

    /// <summary>
    /// At most one row per connector, and all outgoing rows come before all incoming rows.
    /// </summary>
    private void BuildConnectorRelationshipEntries(RiaSession session, FlowPortPart flowPortPart, List<ShowNodeContextEntryViewData> entryViewDatas, ViewDataTypeInformation viewDataTypeInformation)
    {
      foreach (ConnectorRelationship outConnectorRelationship in flowPortPart.OutgoingConnectorRelationships)
      {
        ShowNodeContextEntryViewData viewData = new ShowNodeContextEntryViewData();
		FlowPortPart lamdaflowPort = flowPortPart;
        // The context id is that of the flow port part, not of its underlying FlowPort.
        viewData.ContextElementId = EntityService.GetEntityId(session, lamdaflowPort);
        viewData.RelationshipStereotypeName = outConnectorRelationship.StereoType.Name;
        viewData.RelationshipName = outConnectorRelationship.Name;
        viewData.RelationshipId = EntityService.GetEntityId(session, outConnectorRelationship);
        // Keyed by the connector's runtime type, so the stored name follows the concrete connector
        // class.
        viewData.RelationshipViewDataFullName = viewDataTypeInformation[outConnectorRelationship.GetType()];
        // Marks rows built from outgoing connectors; rows from incoming connectors get "Clients"
        // instead.
        viewData.DirectionName = "Servers";
        // The first non-null target wins. For example, a connector with both TargetFlowPortPart
        // and TargetBlockAggregation set is shown as a flow port part entry.
        if (outConnectorRelationship.TargetFlowPort != null)
        {
          SetFlowPortEntryData(session, outConnectorRelationship.TargetFlowPort, viewData, viewDataTypeInformation);
        }
        else if (outConnectorRelationship.TargetFlowPortPart != null)
        {
          SetFlowPortPartEntryData(session, outConnectorRelationship.TargetFlowPortPart, viewData, viewDataTypeInformation);
        }
        else if (outConnectorRelationship.TargetBlockAggregation != null)
        {
          SetBlockAggregationEntryData(session, outConnectorRelationship.TargetBlockAggregation, viewData, viewDataTypeInformation);
        }
        else if (outConnectorRelationship.TargetReferenceProperty != null)
        {
          SetReferencePropertyEntryData(session, outConnectorRelationship.TargetReferenceProperty, viewData, viewDataTypeInformation);
        }
        else
        {
          // A connector whose four target references are all null produces no row.
          continue;
        }

        // Added only once a setter has filled the other-element fields.
        entryViewDatas.Add(viewData);
      }

      // For incoming connectors the far end is read from the Source references, using the same
      // four-step precedence.
      foreach (ConnectorRelationship inConnectorRelationship in flowPortPart.IncomingConnectorRelationships)
      {
        ShowNodeContextEntryViewData viewData = new ShowNodeContextEntryViewData();
		FlowPortPart lamdaflowPort = flowPortPart;
        viewData.ContextElementId = EntityService.GetEntityId(session, lamdaflowPort);
        viewData.RelationshipStereotypeName = inConnectorRelationship.StereoType.Name;
        viewData.RelationshipName = inConnectorRelationship.Name;
        viewData.RelationshipId = EntityService.GetEntityId(session, inConnectorRelationship);
        viewData.RelationshipViewDataFullName = viewDataTypeInformation[inConnectorRelationship.GetType()];
        viewData.DirectionName = "Clients";
        if (inConnectorRelationship.SourceFlowPort != null)
        {
          SetFlowPortEntryData(session, inConnectorRelationship.SourceFlowPort, viewData, viewDataTypeInformation);
        }
        else if (inConnectorRelationship.SourceFlowPortPart != null)
        {
          SetFlowPortPartEntryData(session, inConnectorRelationship.SourceFlowPortPart, viewData, viewDataTypeInformation);
        }
        else if (inConnectorRelationship.SourceBlockAggregation != null)
        {
          SetBlockAggregationEntryData(session, inConnectorRelationship.SourceBlockAggregation, viewData, viewDataTypeInformation);
        }
        else if (inConnectorRelationship.SourceReferenceProperty != null)
        {
          SetReferencePropertyEntryData(session, inConnectorRelationship.SourceReferenceProperty, viewData, viewDataTypeInformation);
        }
        else
        {
          // Incoming connectors lacking every recognised source are left out of the list.
          continue;
        }

        entryViewDatas.Add(viewData);
      }
    }

    /// <summary>
    /// Shows the aggregation by PartRoleName with its own stereotype, id and view data type name.
    /// </summary>
    private void SetBlockAggregationEntryData(RiaSession session, BlockAggregation otherElement, ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
    {
      string ownerName = GetOwnerName(otherElement);
      EntityId ownerId = GetOwnerId(session, otherElement);
      entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
      entryViewData.OtherElementName = otherElement.PartRoleName;
      entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
      entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
    }

    /// <summary>
    /// The reference property provides its own name, stereotype, id and view data type name.
    /// </summary>
    private void SetReferencePropertyEntryData(RiaSession session, ReferenceProperty otherElement, ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
    {
      string ownerName = GetOwnerName(otherElement);
      EntityId ownerId = GetOwnerId(session, otherElement);
      entryViewData.OtherElementStereotypeName = otherElement.StereoType.Name;
      entryViewData.OtherElementName = otherElement.Name;
      entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
      entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
    }

    /// <summary>
    /// This setter and the flow port one set the owner fields. For a part owned through an
    /// aggregation, the owner name is that aggregation's part role name.
    /// </summary>
    private void SetFlowPortPartEntryData(RiaSession session, FlowPortPart otherElement, ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
    {
      string ownerName = GetOwnerName(otherElement);
      EntityId ownerId = GetOwnerId(session, otherElement);
      // Stereotype and name are read through the part's FlowPort, so that FlowPort must be set.
      // The id and type lookup use the part.
      entryViewData.OtherElementStereotypeName = otherElement.FlowPort.StereoType.Name;
      entryViewData.OtherElementName = otherElement.FlowPort.Name;
      entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
      entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
      entryViewData.OtherElementOwnerName = ownerName;
      entryViewData.OtherElementOwnerId = ownerId;
    }

    /// <summary>
    /// Owner fields come from the endpoint port's Block through GetOwnerName and GetOwnerId.
    /// </summary>
    private void SetFlowPortEntryData(RiaSession session, FlowPort otherElement, ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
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
    /// Maps an element to its owner's id by type. Parts resolve to their BlockAggregation, or else
    /// their ReferenceProperty. Ports and reference properties resolve to their Block, and an
    /// aggregation resolves to its ParentBlock.
    /// </summary>
    private EntityId GetOwnerId(RiaSession session, object element)
    {
      // Once an element is a StandardPortPart, no other branch is consulted, even when both of its
      // owner references are null.
      if (element is StandardPortPart)
      {
        StandardPortPart standardPortPart = (StandardPortPart) element;
        if (standardPortPart.BlockAggregation != null)
          return EntityService.GetEntityId(session, standardPortPart.BlockAggregation);
        if (standardPortPart.ReferenceProperty != null)
          return EntityService.GetEntityId(session, standardPortPart.ReferenceProperty);
      }
      else
      {
        if (element is StandardPort)
          return EntityService.GetEntityId(session, ((StandardPort) element).Block);
        if (element is FlowPortPart)
        {
          FlowPortPart flowPortPart = (FlowPortPart) element;
          if (flowPortPart.BlockAggregation != null)
            return EntityService.GetEntityId(session, flowPortPart.BlockAggregation);
          if (flowPortPart.ReferenceProperty != null)
            return EntityService.GetEntityId(session, flowPortPart.ReferenceProperty);
        }
        else
        {
          // Reached only when the element is neither a StandardPortPart, a StandardPort nor a
          // FlowPortPart.
          if (element is FlowPort)
            return EntityService.GetEntityId(session, ((FlowPort) element).Block);
          if (element is BlockAggregation)
            return EntityService.GetEntityId(session, ((BlockAggregation) element).ParentBlock);
          if (element is ReferenceProperty)
            return EntityService.GetEntityId(session, ((ReferenceProperty) element).Block);
        }
      }
      // Unknown types and parts without an owner reference end here, and the null becomes the
      // stored owner id.
      return null;
    }

    /// <summary>
    /// Uses the same precedence as GetOwnerId, so a part owned through an aggregation yields that
    /// aggregation's PartRoleName together with the aggregation's id.
    /// </summary>
    private string GetOwnerName(object element)
    {
      if (element is StandardPortPart)
      {
        StandardPortPart standardPortPart = (StandardPortPart) element;
        if (standardPortPart.BlockAggregation != null)
          return standardPortPart.BlockAggregation.PartRoleName;
        if (standardPortPart.ReferenceProperty != null)
          return standardPortPart.ReferenceProperty.Name;
      }
      else
      {
        if (element is StandardPort)
          return ((StandardPort) element).Block.Name;
        if (element is FlowPortPart)
        {
          FlowPortPart flowPortPart = (FlowPortPart) element;
          if (flowPortPart.BlockAggregation != null)
            return flowPortPart.BlockAggregation.PartRoleName;
          if (flowPortPart.ReferenceProperty != null)
            return flowPortPart.ReferenceProperty.Name;
        }
        else
        {
          if (element is FlowPort)
            return ((FlowPort) element).Block.Name;
          if (element is BlockAggregation)
            return ((BlockAggregation) element).ParentBlock.Name;
          if (element is ReferenceProperty)
            return ((ReferenceProperty) element).Block.Name;
        }
      }
      // Cases that give a null id in GetOwnerId give an empty string here instead of null.
      return string.Empty;
    }
  }
}
