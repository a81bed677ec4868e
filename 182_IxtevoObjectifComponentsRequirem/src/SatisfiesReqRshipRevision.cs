/*
 * Presents a revision of a dependency relationship in which an element satisfies a requirement,
 * reading every value through to the wrapped IDomainDependencyRevision. The constructor stores the
 * session and the instance. Getters then pass that session to each child wrapper they create and
 * to EntityService lookups for related elements that are not already revision objects. Each
 * diagram-link list filters DiagramElements by subtype and builds new wrappers on every read, so
 * nothing is cached and two reads return different list objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
  [DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
  [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.SatisfiesReqRship))]
  public class SatisfiesReqRshipRevision : AbstractDomainEntityWrapperRevision
  {
    #region Properties
    /// <summary>
    /// Kept so that wrappers and queries created later by the getters run against the same session
    /// this wrapper was built with.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }
    public IDomainDependencyRevision Instance { get; private set; }
    [DomainElementInstanceProperty]
    public Int64 Id { get { return Instance != null ? Instance.Id : 0; } }
    [DomainElementInstanceProperty]
    public Int64 Version { get { return Instance != null ? Instance.Version : 0; } }
    /// <summary>
    /// Hands the raw wrapped revision to callers that work through the base class rather than this
    /// concrete type.
    /// </summary>
    public override object GetInstance()
    {
      return Instance;
    }
    [DomainElementInstanceProperty]
    public String Name { get { return Instance.Name;} }

    [Subsets(typeof(IElementRevision), "StereoType")]
    public IStereoTypeRevision StereoType
    {
      get { return Instance.StereoType; }
    }

    [Subsets(typeof(IElementRevision), "AllProperties")]
    public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
    {
      get { return Instance.AllProperties; }
    }

    #endregion
    public SatisfiesReqRshipRevision(RiaSession session, IDomainDependencyRevision instance)
    {
      // Both arguments are rejected here, and the setters are private, so the getters that
      // dereference Instance without a check can rely on it being set.
      if (session == null) throw new ArgumentNullException("session");
      if (instance == null) throw new ArgumentNullException("instance");
      RiaSession = session;
      Instance = instance;
    }
    [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.ClassDiagramSatisfiesReqLinkRevision")]
    public virtual IList<ClassDiagramSatisfiesReqLinkRevision> SatisfiesReqLinks
    {
      get
      {
        IList<ClassDiagramSatisfiesReqLinkRevision> result = new List<ClassDiagramSatisfiesReqLinkRevision>();
        if (Instance == null) return result;

        // OfType drops diagram elements that are not edges. The subtype test is an exact ordinal
        // string comparison. For example, a node and two edges, only one of which has the
        // ClassDiagramSatisfiesReqLink subtype, yield a list with a single wrapper.
        foreach (var item in from p in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>()
                             where p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ClassDiagramSatisfiesReqLink"
                             select p)
          result.Add(new ClassDiagramSatisfiesReqLinkRevision(RiaSession, item));
        return result;
      }
    }
    [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.BlockDiagramSatisfiesReqLinkRevision")]
    public virtual IList<BlockDiagramSatisfiesReqLinkRevision> BlockDiagramSatisfiesReqLinks
    {
      get
      {
        IList<BlockDiagramSatisfiesReqLinkRevision> result = new List<BlockDiagramSatisfiesReqLinkRevision>();
        if (Instance == null) return result;

        // Same filtering as the class-diagram list; only the subtype string and the wrapper type
        // differ.
        foreach (var item in from p in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>()
                             where p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.BlockDiagramSatisfiesReqLink"
                             select p)
          result.Add(new BlockDiagramSatisfiesReqLinkRevision(RiaSession, item));
        return result;
      }
    }
    [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.InternalBlockDiagramSatisfiesReqLinkRevision")]
    public virtual IList<InternalBlockDiagramSatisfiesReqLinkRevision> InternalBlockDiagramSatisfiesReqLinks
    {
      get
      {
        IList<InternalBlockDiagramSatisfiesReqLinkRevision> result = new List<InternalBlockDiagramSatisfiesReqLinkRevision>();
        if (Instance == null) return result;

        foreach (var item in from p in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>()
                             where p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.InternalBlockDiagramSatisfiesReqLink"
                             select p)
          result.Add(new InternalBlockDiagramSatisfiesReqLinkRevision(RiaSession, item));
        return result;
      }
    }
    [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.UseCaseSatisfiesReqLinkRevision")]
    public virtual IList<UseCaseSatisfiesReqLinkRevision> UseCaseSatisfiesReqLinks
    {
      get
      {
        IList<UseCaseSatisfiesReqLinkRevision> result = new List<UseCaseSatisfiesReqLinkRevision>();
        if (Instance == null) return result;

        foreach (var item in from p in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>()
                             where p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseSatisfiesReqLink"
                             select p)
          result.Add(new UseCaseSatisfiesReqLinkRevision(RiaSession, item));
        return result;
      }
    }
    [Subsets(typeof(IElementRevision), "Owner")]
    public virtual IElementRevision ParentElement
    {
      get 
      {
        // The explicit cast requires the wrapped instance to implement
        // IDependsRelationshipRevision, and the null-conditional applies after it. A parent that
        // is already an IElementRevision is returned as is. Otherwise it is queried by Id and
        // ContextRevisionPointId, so the result comes from the same revision point.
        var instance = ((IDependsRelationshipRevision)Instance)?.Parent;
        if (instance == null) return null;
        if (instance is IElementRevision element)
          return element;
        return EntityService.QueryEntity<IElementRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);
      }
    }
    [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
    public virtual IElementRevision Element
    {
      get 
      {
        // Resolves the client side of the dependency the same way ParentElement resolves the
        // parent.
        var instance = ((IDependsRelationshipRevision)Instance)?.ClientElement;
        if (instance == null) return null;
        if (instance is IElementRevision element)
          return element;
        return EntityService.QueryEntity<IElementRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);
      }
    }
    [Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
    public virtual RequirementRevision Requirement
    {
      get 
      {
        var instance = ((IDependsRelationshipRevision)Instance)?.ServerElement;
        if (instance == null) return null;
        // The server element is used directly when it is already a domain element revision, and is
        // fetched through EntityService otherwise.
        var de = instance as IDomainElementRevision;
        if (de == null)
          de = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);
        // Only a Requirement subtype is wrapped. A server element of any other subtype, or one the
        // query cannot find, yields null rather than an exception.
        if (de != null && de.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
          return new RequirementRevision(RiaSession, de);
        return null;
      }
    }
    [DomainElementInstanceProperty]
    [LargeTextFormat("RTF")]
    public String Note { get { return Instance == null ? null : Instance.Note;} }
  }
}
