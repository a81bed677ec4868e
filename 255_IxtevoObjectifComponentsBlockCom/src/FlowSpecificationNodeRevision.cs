/*
 * Presents a revision of a flow specification node as typed, read-only properties over an
 * IAbstractDiagramNodeRevision and a RiaSession given to the constructor. Plain members forward to
 * the wrapped instance. Navigation members start from its semantic element, parent, simple edges
 * or lane references. When a direct cast fails, they resolve the related revision through
 * EntityService. They keep only items whose SubtypeName equals an expected full type name,
 * wrapping each in the same session. Collections are rebuilt on every read.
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
  [RevisionOfDomainEntityWrapper(typeof(FlowSpecificationNode))]
  [DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
  public class FlowSpecificationNodeRevision : AbstractDomainEntityWrapperRevision
  {
    /// <summary>
    /// Shared with every wrapper and every EntityService query made by the getters.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }

    /// <summary>
    /// Assigned once in the constructor after a null check, so the getters that dereference it
    /// directly cannot see null on a constructed object.
    /// </summary>
    public IAbstractDiagramNodeRevision Instance { get; private set; }

    [DomainElementInstanceProperty]
    public long Id { get { return Instance == null ? 0 : Instance.Id; } }

    [DomainElementInstanceProperty]
    public long Version { get { return Instance == null ? 0 : Instance.Version; } }

    /// <summary>
    /// Returns the wrapped revision as object for code that handles wrappers through the base type.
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
    /// Throws ArgumentNullException for a missing session or instance, checking session first, so
    /// nothing is stored on failure.
    /// </summary>
    public FlowSpecificationNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
    {
      if (session == null) throw new ArgumentNullException("session");
      if (instance == null) throw new ArgumentNullException("instance");

      RiaSession = session;
      Instance = instance;
    }

    [Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowSpecificationRevision")]
    public virtual FlowSpecificationRevision FlowSpecification
    {
      get 
      {
        var objValue = this.Instance?.SemanticElement;

        if (objValue == null)
        {
          return null;
        }
        // If the semantic element is not already an IDomainElementRevision, it is fetched by Id
        // and ContextRevisionPointId, keeping the lookup at the same revision point.
        var entity = objValue as IDomainElementRevision ?? EntityService.QueryEntity<IDomainElementRevision>(RiaSession, objValue.Id, objValue.ContextRevisionPointId);
        // Only an exact FlowSpecification subtype name is wrapped; a null lookup or a different
        // subtype returns null.
        if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification")
        {
          return new FlowSpecificationRevision(RiaSession, entity);
        }
        return null;
      }
    }
      
    [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision")]
    public virtual BlockDiagramRevision BlockDiagram
    {
      get 
      {
        var objValue = this.Instance?.Parent;

        if (objValue == null)
        {
          return null;
        }
        // Resolves the parent as a diagram revision in the same way; any parent other than a
        // BlockDiagram gives null.
        var entity = objValue as IAbstractDiagramRevision ?? EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, objValue.Id, objValue.ContextRevisionPointId);
        if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
        {
          return new BlockDiagramRevision(RiaSession, entity);
        }
        return null;
      }
    }
      
    public virtual IList<GeneralisationRelationshipLinkRevision> IncomingGeneralisationRelationshipLinks
    {
      get {

        // A new list is created per read, and it stays empty when the instance has no edge of the
        // GeneralisationRelationshipLink subtype.
        var objValue = new List<GeneralisationRelationshipLinkRevision>();

        if (this.Instance == null)
        {
          return objValue;
        }

        foreach (var entity in this.Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink"))
        {
          objValue.Add(new GeneralisationRelationshipLinkRevision(RiaSession, entity));
        }

        return objValue;
      }
    }
      
    public virtual IList<GeneralisationRelationshipLinkRevision> OutgoingGeneralisationRelationshipLinks
    {
      get {

        var objValue = new List<GeneralisationRelationshipLinkRevision>();

        if (this.Instance == null)
        {
          return objValue;
        }

        foreach (var entity in this.Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink"))
        {
          objValue.Add(new GeneralisationRelationshipLinkRevision(RiaSession, entity));
        }

        return objValue;
      }
    }
      
    public virtual IList<BlockDiagramLaneNodeReferenceRevision> BlockDiagramLaneNodeReferences
    {
      get {

        // A separate list per read, so callers cannot alter the instance's lane references through
        // it.
        var objValue = new List<BlockDiagramLaneNodeReferenceRevision>();

        if (this.Instance == null)
        {
          return objValue;
        }

        // OfType first narrows the lane references to IAbstractDiagramLaneNodeReferenceRevision,
        // dropping any other element types. The remaining items are then filtered on the exact
        // BlockDiagramLaneNodeReference subtype name before wrapping.
        foreach (var entity in this.Instance.LaneReferences.OfType<IAbstractDiagramLaneNodeReferenceRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLaneNodeReference"))
        {
          objValue.Add(new BlockDiagramLaneNodeReferenceRevision(RiaSession, entity));
        }

        return objValue;
      }
    }
      
  }
}
