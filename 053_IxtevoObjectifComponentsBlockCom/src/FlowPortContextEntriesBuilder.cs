/*
 * Turns the connector relationships attached to one flow port into ShowNodeContextEntryViewData
 * rows and appends them to a list the caller supplies. BuildEntries hands off to a single pass
 * over the connectors. That pass walks outgoing connectors first, labelled "Servers", then
 * incoming ones, labelled "Clients". For each connector it picks the element at the far end by
 * testing four endpoint kinds in a fixed order. One setter per endpoint kind fills the
 * other-element fields, and two helpers find that element's owner name and id by runtime type
 * tests. The class keeps no state, so the session and the list passed in are the only data shared
 * between calls.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices
{
  public class FlowPortContextEntriesBuilder
  {
    /// <summary>
    /// Appends to entryViewDatas without clearing it, so rows from earlier calls stay in the list.
    /// The session is used only to resolve entity ids.
    /// </summary>
    public void BuildEntries(RiaSession session, FlowPort flowPort, List<ShowNodeContextEntryViewData> entryViewDatas, ViewDataTypeInformation viewDataTypeInformation)
    {
      BuildConnectorRelationshipEntries(session, flowPort, entryViewDatas, viewDataTypeInformation);
    }

    /// <summary>
    /// Each connector yields at most one row, and rows keep enumeration order with every outgoing
    /// row ahead of every incoming one.
    /// </summary>
    private void BuildConnectorRelationshipEntries(RiaSession session, FlowPort flowPort, List<ShowNodeContextEntryViewData> entryViewDatas, ViewDataTypeInformation viewDataTypeInformation)
    {
      foreach (ConnectorRelationship outConnectorRelationship in flowPort.OutgoingConnectorRelationships)
      {
        ShowNodeContextEntryViewData viewData = new ShowNodeContextEntryViewData();
		FlowPort lamdaflowPort = flowPort;
        // ContextElementId is the inspected flow port itself, so every row built in one call
        // carries the same context id.
        viewData.ContextElementId = EntityService.GetEntityId(session, lamdaflowPort);
        viewData.RelationshipStereotypeName = outConnectorRelationship.StereoType.Name;
        viewData.RelationshipName = outConnectorRelationship.Name;
        viewData.RelationshipId = EntityService.GetEntityId(session, outConnectorRelationship);
        // The lookup is keyed by the connector's runtime type, not its declared type, so a
        // subclass is looked up under its own type.
        viewData.RelationshipViewDataFullName = viewDataTypeInformation[outConnectorRelationship.GetType()];
        // The direction is a literal label; the incoming loop writes "Clients" into the same
        // field.
        viewData.DirectionName = "Servers";
        // Endpoints are tried in the order flow port, flow port part, block aggregation, reference
        // property. If a connector had both a target flow port and a target flow port part, only
        // the flow port would be used.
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
          // A connector with none of the four targets set is skipped, and its half-filled viewData
          // is dropped before it reaches the list.
          continue;
        }

        // Reached only after one of the four setters has filled the other-element fields.
        entryViewDatas.Add(viewData);
      }

      // Mirrors the outgoing loop but reads the Source endpoints, because for an incoming
      // connector the element at the far end is the source.
      foreach (ConnectorRelationship inConnectorRelationship in flowPort.IncomingConnectorRelationships)
      {
        ShowNodeContextEntryViewData viewData = new ShowNodeContextEntryViewData();
		FlowPort lamdaflowPort = flowPort;
        viewData.ContextElementId = EntityService.GetEntityId(session, lamdaflowPort);
        viewData.RelationshipStereotypeName = inConnectorRelationship.StereoType.Name;
        viewData.RelationshipName = inConnectorRelationship.Name;
        viewData.RelationshipId = EntityService.GetEntityId(session, inConnectorRelationship);
        viewData.RelationshipViewDataFullName = viewDataTypeInformation[inConnectorRelationship.GetType()];
        viewData.DirectionName = "Clients";
        // Source endpoints use the same precedence as the targets in the outgoing loop.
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
          // Incoming connectors without a recognised source are dropped in the same way as
          // outgoing ones without a target.
          continue;
        }

        entryViewDatas.Add(viewData);
      }
    }

    /// <summary>
    /// A block aggregation is shown by its PartRoleName rather than a Name, with its own
    /// stereotype, id and view data type name.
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
    /// A reference property supplies its own Name, stereotype, id and view data type name.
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
    /// This setter and the flow port one fill the owner fields; the other setters leave
    /// OtherElementOwnerName and OtherElementOwnerId as the view data defaults.
    /// </summary>
    private void SetFlowPortPartEntryData(RiaSession session, FlowPortPart otherElement, ShowNodeContextEntryViewData entryViewData, ViewDataTypeInformation viewDataTypeInformation)
    {
      string ownerName = GetOwnerName(otherElement);
      EntityId ownerId = GetOwnerId(session, otherElement);
      // The displayed stereotype and name come from the part's underlying FlowPort, while the id
      // and type lookup use the part itself.
      entryViewData.OtherElementStereotypeName = otherElement.FlowPort.StereoType.Name;
      entryViewData.OtherElementName = otherElement.FlowPort.Name;
      entryViewData.OtherElementId = EntityService.GetEntityId(session, otherElement);
      entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[otherElement.GetType()];
      entryViewData.OtherElementOwnerName = ownerName;
      entryViewData.OtherElementOwnerId = ownerId;
    }

    /// <summary>
    /// For a flow port endpoint the helpers resolve the owner through the port's Block, and both
    /// owner fields are written.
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
    /// Finds the owning element's id by testing the runtime type in a fixed order, where the first
    /// matching branch decides. Example: a FlowPortPart that has a BlockAggregation returns that
    /// aggregation's id, and its ReferenceProperty is never read.
    /// </summary>
    private EntityId GetOwnerId(RiaSession session, object element)
    {
      // Part types are tested before their port counterparts. A part with neither an aggregation
      // nor a reference property falls through to the final null.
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
          // Ports and reference properties resolve to their Block, and an aggregation resolves to
          // its ParentBlock.
          if (element is FlowPort)
            return EntityService.GetEntityId(session, ((FlowPort) element).Block);
          if (element is BlockAggregation)
            return EntityService.GetEntityId(session, ((BlockAggregation) element).ParentBlock);
          if (element is ReferenceProperty)
            return EntityService.GetEntityId(session, ((ReferenceProperty) element).Block);
        }
      }
      // Returned for unrecognised types and ownerless parts; the two setters that write owner
      // fields store this null as the owner id.
      return null;
    }

    /// <summary>
    /// The branches match GetOwnerId one for one, so the name and id returned for an element
    /// describe the same owner. Aggregations contribute PartRoleName, and the other owners
    /// contribute Name.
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
      // Returns an empty string where GetOwnerId returns null, so a row can pair an empty owner
      // name with a null owner id.
      return string.Empty;
    }
  }
}
