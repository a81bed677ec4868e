/*
 * Wraps a stored revision of a diagram node as a read-only test-case view. It exposes the node's
 * identity, name, stereotype and properties, and it navigates to related revisions. Every
 * navigation property rebuilds its answer from Instance on each read. The link lists filter the
 * node's incoming or outgoing simple edges by subtype name and wrap each edge. TestCase and the
 * two diagram properties each follow one reference, fetch a full revision through EntityService
 * when the referenced object lacks the needed interface, and keep it only when its subtype name
 * matches. The constructor's session is handed to every query and every new wrapper.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
    
  using Ixtevo.RiaFramework.RiaEntityAttributes;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
  using System.Collections.ObjectModel;
    
  [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode))]
  [DomainEntityWrapperRevision(typeof(IAbstractDiagramNodeRevision))]
  public class TestCaseNodeRevision : AbstractDomainEntityWrapperRevision 
  {
    /// <summary>
    /// Used for the EntityService lookups below and passed on to each wrapper this class creates.
    /// </summary>
    protected RiaSession RiaSession { get; private set;}
    public IAbstractDiagramNodeRevision Instance { get; private set; }
    
    [DomainElementInstanceProperty]
    public long Id
    {
      get
      {
        // Gives 0 instead of throwing when there is no wrapped revision.
        if(Instance != null) return Instance.Id;
        else return 0;
      }
    }

    [DomainElementInstanceProperty]
    public long Version
    {
      get
      {
        if(Instance != null) return Instance.Version;
        else return 0;
      }
    }

    public override object GetInstance()
    {
      // Hands back the raw wrapped revision, typed as object.
      return Instance;
    }
    
    [DomainElementInstanceProperty]
    public string Name
    {
      get
      {
        return Instance.Name;
      }
    }
    
    [Subsets(typeof(IElementRevision), "StereoType")]
    public IStereoTypeRevision StereoType
    {
      get
      {
        return Instance.StereoType;
      }
    }
    
    [Subsets(typeof(IElementRevision), "AllProperties")]
    public ReadOnlyCollection<IPropertyRevision> AllProperties
    {
      get
      {
        return Instance.AllProperties;
      }
    }

    /// <summary>
    /// Both arguments are required. Instance is only assigned here and has a private setter, so it
    /// stays non-null and unchanged for the life of the wrapper.
    /// </summary>
    public TestCaseNodeRevision(
      RiaSession session,
      IAbstractDiagramNodeRevision instance
    )
    {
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
    [Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseRevision")]
    public virtual TestCaseRevision TestCase
    {
      get
      {
        // The explicit cast throws InvalidCastException if the wrapped node revision does not also
        // implement IDiagramElementRevision. The null-conditional guards only against a null
        // instance.
        IElementRevision source = ((IDiagramElementRevision)this.Instance)?.SemanticElement;
        if (source is null)
        {
          return default;
        }
        IDomainElementRevision revision = source as IDomainElementRevision;
        if (revision is null)
        {
          // A reference that is only an IElementRevision is re-read by its Id and
          // ContextRevisionPointId to get the domain-element view of that same revision.
          revision = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, source.Id, source.ContextRevisionPointId);
        }
        // Any other subtype, or a lookup that yields null, gives null. For example, a node whose
        // semantic element is a scenario reports no test case.
        if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
        {
          return new TestCaseRevision(this.RiaSession, revision);
        }
        return null;
      }
    }
    public virtual IList<TestCaseVerifyReqLinkRevision> TestCaseVerifyReqLinks
    {
      get
      {
        // A new list of new wrappers is built on every read, so changing the returned list does
        // not affect the node.
        IList<TestCaseVerifyReqLinkRevision> result = new List<TestCaseVerifyReqLinkRevision>();
        if (this.Instance == null)
        {
          return result;
        }

        // Keeps only outgoing edges whose subtype name exactly equals the verify-requirement link
        // name. Order follows OutgoingSimpleEdges.
        foreach (IAbstractDiagramEdgeRevision diagramelement in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqLink"))
        {
          result.Add(new TestCaseVerifyReqLinkRevision(this.RiaSession, diagramelement));
        }
        return result;
      }
    }
    [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
    public virtual IDomainEntityWrapper RequirementsDiagram
    {
      get
      {
        // Follows the node's Parent, not its SemanticElement.
        IElementRevision source = ((IDiagramElementRevision)this.Instance)?.Parent;
        if (source is null)
        {
          return default;
        }
        IDiagramElementRevision source1 = source as IDiagramElementRevision;
        if (source1 is null)
        {
          source1 = EntityService.QueryEntity<IDiagramElementRevision>(this.RiaSession, source.Id, source.ContextRevisionPointId);
        }
        // A failed lookup compares as null and falls through to return null. The match uses the
        // diagram's subtype name, but the wrapper is then created from the revision type name
        // passed to GetWrapperInstance.
        if ((source1 is null ? default : source1.SubtypeName) == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
        {
          return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision", source1);
        }
        return null;
      }
    }
    [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
    public virtual IDomainEntityWrapper UseCaseDiagram
    {
      get
      {
        // Uses the same Parent lookup as RequirementsDiagram. Because the two compare against
        // different subtype names, at most one of them is non-null for a given parent.
        IElementRevision source = ((IDiagramElementRevision)this.Instance)?.Parent;
        if (source is null)
        {
          return default;
        }
        IDiagramElementRevision source1 = source as IDiagramElementRevision;
        if (source1 is null)
        {
          source1 = EntityService.QueryEntity<IDiagramElementRevision>(this.RiaSession, source.Id, source.ContextRevisionPointId);
        }
        if ((source1 is null ? default : source1.SubtypeName) == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
        {
          return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision", source1);
        }
        return null;
      }
    }
    public virtual IList<TestCaseVerifyUseCaseLinkRevision> TestCaseVerifyUseCaseLinks
    {
      get
      {
        IList<TestCaseVerifyUseCaseLinkRevision> result = new List<TestCaseVerifyUseCaseLinkRevision>();
        if (this.Instance == null)
        {
          return result;
        }

        foreach (IAbstractDiagramEdgeRevision diagramelement in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseLink"))
        {
          result.Add(new TestCaseVerifyUseCaseLinkRevision(this.RiaSession, diagramelement));
        }
        return result;
      }
    }
    /// <summary>
    /// Control links leaving this node. A control link from node A to node B appears in A's
    /// successors and in B's predecessors.
    /// </summary>
    public virtual IList<TestCaseControlLinkRevision> TestCaseSuccessorLinks
    {
      get
      {
        IList<TestCaseControlLinkRevision> result = new List<TestCaseControlLinkRevision>();
        if (this.Instance == null)
        {
          return result;
        }

        foreach (IAbstractDiagramEdgeRevision diagramelement in Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlLink"))
        {
          result.Add(new TestCaseControlLinkRevision(this.RiaSession, diagramelement));
        }
        return result;
      }
    }
    public virtual IList<TestCaseControlLinkRevision> TestCasePredecessorLinks
    {
      get
      {
        IList<TestCaseControlLinkRevision> result = new List<TestCaseControlLinkRevision>();
        if (this.Instance == null)
        {
          return result;
        }

        // Same subtype filter as the successors, but applied to incoming edges.
        foreach (IAbstractDiagramEdgeRevision diagramelement in Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlLink"))
        {
          result.Add(new TestCaseControlLinkRevision(this.RiaSession, diagramelement));
        }
        return result;
      }
    }
  }
}
