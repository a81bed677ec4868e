/*
 * Wraps a diagram node revision in a typed reference-node view and exposes its related revisions
 * as other typed wrappers. The constructor stores a session and a node. Every navigation getter
 * reads from that node. When a related element does not already implement the interface it needs,
 * the getter fetches it through EntityService using the session and the element's Id and
 * ContextRevisionPointId. A related element is kept or dropped by comparing its SubtypeName
 * exactly with a full type-name string, and each match is wrapped in a new revision object that
 * shares the same session. Getters build new wrappers and lists on every call, so nothing is
 * cached between calls.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
  [DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
  [RevisionOfDomainEntityWrapper(typeof(ReferenceNode))]
  public class ReferenceNodeRevision: AbstractDomainEntityWrapperRevision
  {
    /// <summary>
    /// Passed to every wrapper this class creates and to each EntityService lookup, so related
    /// revisions are resolved in the same session as this node.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }
    /// <summary>
    /// Never null once constructed, because the constructor rejects null and the setter is private.
    /// Name, StereoType and AllProperties rely on this and dereference it without a check.
    /// </summary>
    public IAbstractDiagramNodeRevision Instance { get; private set; }

    [DomainElementInstanceProperty()]
    public long Id => (Instance != null ?
                      Instance.Id :
                      0);

    [DomainElementInstanceProperty()]
    public long Version => (Instance != null ?
                           Instance.Version :
                           0);

    /// <summary>
    /// Returns the stored node reference itself, not this wrapper.
    /// </summary>
    public override object GetInstance() => Instance;

    [DomainElementInstanceProperty()]
    public string Name => this.Instance.Name;

    [Subsets(typeof (IElementRevision), "StereoType")]
    public IStereoTypeRevision StereoType => this.Instance.StereoType;

    [Subsets(typeof (IElementRevision), "AllProperties")]
    public ReadOnlyCollection<IPropertyRevision> AllProperties => this.Instance.AllProperties;

    /// <summary>
    /// Initializes a new instance of the ReferenceNodeRevision class based on a Diagram Node Revision.
    /// </summary>
    public ReferenceNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
    {
      // Both arguments are checked before either is assigned, so an instance is never left with
      // only one of the two set.
      if (session == null)
      {
        throw new ArgumentNullException("session");
      }
      if (instance == null)
      {
        throw new ArgumentNullException("instance");
      }

      this.RiaSession = session;
      this.Instance = instance;
    }

    [Subsets(typeof (IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ReferencePropertyRevision")]
    public virtual ReferencePropertyRevision ReferenceProperty
    {
      get
      {
        // Casts the node to IDiagramElementRevision to reach SemanticElement. A node without a
        // semantic element returns null before any query is made.
        var abstractDomainElementRevision1 = ((IDiagramElementRevision)this.Instance)?.SemanticElement;
        if (abstractDomainElementRevision1 == null)
          return null;
        // Uses the element directly when it already implements IDomainElementRevision, which
        // avoids a query. Otherwise it loads the element by Id and ContextRevisionPointId, so the
        // lookup stays within that element's revision context.
        var abstractDomainElementRevision2 = abstractDomainElementRevision1 as IDomainElementRevision ?? EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, abstractDomainElementRevision1.Id, abstractDomainElementRevision1.ContextRevisionPointId);
        // The comparison is exact string equality. An element of any other subtype, or one the
        // lookup did not return, yields null rather than an exception.
        return (abstractDomainElementRevision2 != null && abstractDomainElementRevision2.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty" ? 
        new ReferencePropertyRevision(this.RiaSession, abstractDomainElementRevision2) :
        null);
      }
    }

    [Subsets(typeof (IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortPartNodeRevision")]
    public virtual IList<StandardPortPartNodeRevision> StandardPortPartNodes
    {
      get
      {
        // A new list is built on each call, so a caller that changes it does not affect the node
        // or later results.
        IList<StandardPortPartNodeRevision> standardPortPartNodeList = new List<StandardPortPartNodeRevision>();
        if (Instance == null)
          return standardPortPartNodeList;
        // OfType drops child elements that are not nodes before the subtype filter runs. For
        // example, a child whose SubtypeName ends in StandardPortPartNode is wrapped here but not
        // by PortPartNodes, because the match is exact rather than by inheritance.
        foreach (IAbstractDiagramNodeRevision diagramNodeRevision in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where<IAbstractDiagramNodeRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPartNode"))
          standardPortPartNodeList.Add(new StandardPortPartNodeRevision(this.RiaSession, diagramNodeRevision));
        return standardPortPartNodeList;
      }
    }

    [Subsets(typeof (IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortPartNodeRevision")]
    public virtual IList<FlowPortPartNodeRevision> FlowPortPartNodes
    {
      get
      {
        IList<FlowPortPartNodeRevision> flowPortPartNodeList = new List<FlowPortPartNodeRevision>();
        if (Instance == null)
          return flowPortPartNodeList;
        // Uses the same filter as StandardPortPartNodes but with the FlowPortPartNode subtype.
        // Result order follows ChildDiagramElements.
        foreach (IAbstractDiagramNodeRevision diagramNodeRevision in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where<IAbstractDiagramNodeRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPartNode"))
          flowPortPartNodeList.Add(new FlowPortPartNodeRevision(this.RiaSession, diagramNodeRevision));
        return flowPortPartNodeList;
      }
    }

    [Subsets(typeof (IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
    public virtual InternalBlockDiagramRevision InternalBlockDiagram
    {
      get
      {
        // Resolves Parent the same way ReferenceProperty resolves its element, but against
        // IAbstractDiagramRevision. A parent diagram of any other subtype yields null.
        var elementRevision1 = ((IDiagramElementRevision)this.Instance)?.Parent;
        if (elementRevision1 == null)
          return null;
        var elementRevision2 = elementRevision1 as IAbstractDiagramRevision ?? EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, elementRevision1.Id, elementRevision1.ContextRevisionPointId);
        return (elementRevision2 != null && elementRevision2.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram" ? 
        new InternalBlockDiagramRevision(this.RiaSession, elementRevision2) :
        null);
      }
    }

    public virtual IList<ConnectorRelationshipLinkRevision> OutgoingConnectorRelationshipLinks
    {
      get
      {
        IList<ConnectorRelationshipLinkRevision> linkRevisionList = new List<ConnectorRelationshipLinkRevision>();
        if (Instance == null)
          return linkRevisionList;
        // No OfType step is needed because OutgoingSimpleEdges already yields edge revisions.
        // Edges of other subtypes, such as item-flow links, are left out here and are picked up by
        // the ItemFlow getters instead.
        foreach (IAbstractDiagramEdgeRevision diagramEdgeRevision in Instance.OutgoingSimpleEdges.Where<IAbstractDiagramEdgeRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink"))
          linkRevisionList.Add(new ConnectorRelationshipLinkRevision(this.RiaSession, diagramEdgeRevision));
        return linkRevisionList;
      }
    }

    public virtual IList<ConnectorRelationshipLinkRevision> IncomingConnectorRelationshipLinks
    {
      get
      {
        IList<ConnectorRelationshipLinkRevision> linkRevisionList = new List<ConnectorRelationshipLinkRevision>();
        if (Instance == null)
          return linkRevisionList;
        // Mirrors the outgoing getter but reads IncomingSimpleEdges. A link's direction relative
        // to this node decides which of the two lists contains it.
        foreach (IAbstractDiagramEdgeRevision diagramEdgeRevision in Instance.IncomingSimpleEdges.Where<IAbstractDiagramEdgeRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink"))
          linkRevisionList.Add(new ConnectorRelationshipLinkRevision(this.RiaSession, diagramEdgeRevision));
        return linkRevisionList;
      }
    }

    [Subsets(typeof (IElementRevision), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.PortPartNodeRevision")]
    public virtual IList<PortPartNodeRevision> PortPartNodes
    {
      get
      {
        IList<PortPartNodeRevision> portPartNodeList = new List<PortPartNodeRevision>();
        if (Instance == null)
          return portPartNodeList;
        // Matches SubtypeName equal to PortPartNode exactly, so standard and flow port part nodes
        // do not appear here.
        foreach (IAbstractDiagramNodeRevision diagramNodeRevision in Instance.ChildDiagramElements.OfType<IAbstractDiagramNodeRevision>().Where<IAbstractDiagramNodeRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPartNode"))
          portPartNodeList.Add(new PortPartNodeRevision(this.RiaSession, diagramNodeRevision));
        return portPartNodeList;
      }
    }

    public virtual IList<ItemFlowRelationshipLinkRevision> OutgoingItemFlowRelationshipLinks
    {
      get
      {
        IList<ItemFlowRelationshipLinkRevision> linkRevisionList = new List<ItemFlowRelationshipLinkRevision>();
        if (Instance == null)
          return linkRevisionList;
        // Outgoing edges whose subtype is ItemFlowRelationshipLink are wrapped in list order.
        // Connector links are excluded by the exact comparison.
        foreach (IAbstractDiagramEdgeRevision diagramEdgeRevision in Instance.OutgoingSimpleEdges.Where<IAbstractDiagramEdgeRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink"))
          linkRevisionList.Add(new ItemFlowRelationshipLinkRevision(this.RiaSession, diagramEdgeRevision));
        return linkRevisionList;
      }
    }

    public virtual IList<ItemFlowRelationshipLinkRevision> IncomingItemFlowRelationshipLinks
    {
      get
      {
        IList<ItemFlowRelationshipLinkRevision> linkRevisionList = new List<ItemFlowRelationshipLinkRevision>();
        if (Instance == null)
          return linkRevisionList;
        // Incoming counterpart of the outgoing item-flow getter, with the same exact subtype
        // filter.
        foreach (IAbstractDiagramEdgeRevision diagramEdgeRevision in Instance.IncomingSimpleEdges.Where<IAbstractDiagramEdgeRevision>(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink"))
          linkRevisionList.Add(new ItemFlowRelationshipLinkRevision(this.RiaSession, diagramEdgeRevision));
        return linkRevisionList;
      }
    }
  }
}
