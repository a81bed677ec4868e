/*
 * Presents a revision of a flow port node as typed, read-only properties over an
 * IAbstractDiagramNodeRevision and a RiaSession supplied to the constructor. Plain members forward
 * to the wrapped instance. Navigation members read its semantic element, parent or simple edges.
 * When a plain cast to the needed interface fails, they resolve the related revision through
 * EntityService. They wrap a result only when its SubtypeName equals an expected full type name.
 * The session and instance are set once and never replaced.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
  [RevisionOfDomainEntityWrapper(typeof(FlowPortNode))]
  [DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
  public class FlowPortNodeRevision : AbstractDomainEntityWrapperRevision
  {
    /// <summary>
    /// Passed to every wrapper this class creates and to each EntityService lookup, so related
    /// revisions are read through the same session.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }

    /// <summary>
    /// Set only by the constructor, which rejects null; the getters that dereference it without a
    /// check rely on this.
    /// </summary>
    public IAbstractDiagramNodeRevision Instance { get; private set; }

    [DomainElementInstanceProperty]
    public long Id { get { return Instance == null ? 0 : Instance.Id; } }

    [DomainElementInstanceProperty]
    public long Version { get { return Instance == null ? 0 : Instance.Version; } }

    /// <summary>
    /// Exposes the wrapped revision as object for callers that work through the base wrapper type.
    /// </summary>
    public override object GetInstance()
    {
      return Instance;
    }

    [DomainElementInstanceProperty]
    public string Name
    {
      get {
        return Instance.Name;
      }
    }

    [Subsets(typeof(IElementRevision), "StereoType")]
    public IStereoTypeRevision StereoType
    {
      get {
        return Instance.StereoType;
      }
    }

    [Subsets(typeof(IElementRevision), "AllProperties")]
    public ReadOnlyCollection<IPropertyRevision> AllProperties
    {
      get {
        return Instance.AllProperties;
      }
    }


    /// <summary>
    /// Both arguments are required: a null session or instance throws ArgumentNullException before
    /// any state is stored.
    /// </summary>
    public FlowPortNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
    {
      if (session == null) throw new ArgumentNullException("session");
      if (instance == null) throw new ArgumentNullException("instance");

      RiaSession = session;
      Instance = instance;
    }

    [Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortRevision")]
    public virtual FlowPortRevision FlowPort
    {
      get 
      {
        var objValue = this.Instance?.SemanticElement;

        if (objValue == null)
        {
          return null;
        }
        // Uses the semantic element directly when it already implements IDomainElementRevision.
        // Otherwise it loads that interface by Id and ContextRevisionPointId, so the lookup stays
        // at the same revision point.
        var entity = objValue as IDomainElementRevision ?? EntityService.QueryEntity<IDomainElementRevision>(RiaSession, objValue.Id, objValue.ContextRevisionPointId);
        // Exact, case-sensitive match on the full FlowPort type name. A failed lookup or any other
        // subtype gives null rather than an exception.
        if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort")
        {
          return new FlowPortRevision(RiaSession, entity);
        }
        return null;
      }
    }
      
    [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockNodeRevision")]
    public virtual BlockNodeRevision BlockNode
    {
      get 
      {
        var objValue = this.Instance?.Parent;

        if (objValue == null)
        {
          return null;
        }
        // Same resolve-then-check pattern as FlowPort, applied to the parent as a diagram node. A
        // parent that is not a BlockNode yields null.
        var entity = objValue as IAbstractDiagramNodeRevision ?? EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, objValue.Id, objValue.ContextRevisionPointId);
        if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")
        {
          return new BlockNodeRevision(RiaSession, entity);
        }
        return null;
      }
    }
      
    [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision")]
    public virtual InternalBlockDiagramRevision InternalBlockDiagram
    {
      get 
      {
        var objValue = this.Instance?.Parent;

        if (objValue == null)
        {
          return null;
        }
        // Reads the same Parent as BlockNode but resolves it as a diagram, and accepts only the
        // InternalBlockDiagram subtype.
        var entity = objValue as IAbstractDiagramRevision ?? EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, objValue.Id, objValue.ContextRevisionPointId);
        if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
        {
          return new InternalBlockDiagramRevision(RiaSession, entity);
        }
        return null;
      }
    }
      
    public virtual IList<ConnectorRelationshipLinkRevision> OutgoingConnectorRelationshipLinks
    {
      get {

        // A fresh list is built on each read, so adding to or removing from it does not change the
        // underlying revision. With no matching edges it stays empty.
        var objValue = new List<ConnectorRelationshipLinkRevision>();

        if (this.Instance == null)
        {
          return objValue;
        }

        // Keeps only outgoing simple edges whose SubtypeName is exactly ConnectorRelationshipLink,
        // and wraps each one in the same session.
        foreach (var entity in this.Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink"))
        {
          objValue.Add(new ConnectorRelationshipLinkRevision(RiaSession, entity));
        }

        return objValue;
      }
    }
      
    public virtual IList<ConnectorRelationshipLinkRevision> IncomingConnectorRelationshipLinks
    {
      get {

        var objValue = new List<ConnectorRelationshipLinkRevision>();

        if (this.Instance == null)
        {
          return objValue;
        }

        // Mirror of the outgoing list, filtered on incoming simple edges with the same subtype
        // name.
        foreach (var entity in this.Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink"))
        {
          objValue.Add(new ConnectorRelationshipLinkRevision(RiaSession, entity));
        }

        return objValue;
      }
    }
      
  }
}
