/*
 * Wraps a domain element revision in a typed reference-property-reference view and resolves its
 * referenced element and its parent into typed revision wrappers. Each getter reads from the
 * stored element. It uses a related element directly when that element already implements the
 * needed interface, and otherwise fetches it through EntityService by Id and
 * ContextRevisionPointId. The result is wrapped only when its SubtypeName equals the expected
 * type-name string. Nothing is cached, so each call resolves and wraps again with the stored
 * session.
 */
using System;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
  [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
  [RevisionOfDomainEntityWrapper(typeof(ReferencePropertyReference))]
  public class ReferencePropertyReferenceRevision : AbstractDomainEntityWrapperRevision
  {
    protected RiaSession RiaSession { get; private set; }
    /// <summary>
    /// Non-null after construction, because the constructor rejects null and the setter is private.
    /// Name, StereoType and AllProperties depend on this.
    /// </summary>
    public IDomainElementRevision Instance { get; private set; }

    [DomainElementInstanceProperty()]
    public long Id => (Instance != null ?
                      Instance.Id :
                      0);

    [DomainElementInstanceProperty()]
    public long Version => (Instance != null ?
                           Instance.Version :
                           0);

    /// <summary>
    /// Returns the stored element reference, not this wrapper.
    /// </summary>
    public override object GetInstance() => Instance;

    [DomainElementInstanceProperty()]
    public string Name => this.Instance.Name;

    [Subsets(typeof (IElementRevision), "StereoType")]
    public IStereoTypeRevision StereoType => this.Instance.StereoType;

    [Subsets(typeof (IElementRevision), "AllProperties")]
    public ReadOnlyCollection<IPropertyRevision> AllProperties => this.Instance.AllProperties;

    /// <summary>
    /// Initializes a new instance of the ReferencePropertyReferenceRevision class based on a Domain Element Revision.
    /// </summary>
    public ReferencePropertyReferenceRevision(RiaSession session, IDomainElementRevision instance)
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

    [Subsets(typeof (IElementRevision), "ReferencedElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.ReferencePropertyRevision")]
    public virtual ReferencePropertyRevision ReferenceProperty
    {
      get
      {
        // A reference with no target returns null before any lookup is made.
        var p = this.Instance?.ReferencedElement;
        if (p == null)
          return null;
        // Reuses the target when it is already an IDomainElementRevision. Otherwise it loads the
        // target in its own revision context by Id and ContextRevisionPointId.
        var abstractDomainElementRevision = p as IDomainElementRevision ?? EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, p.Id, p.ContextRevisionPointId);
        // Only an exact ReferenceProperty subtype is wrapped. Any other target, or a failed
        // lookup, gives null.
        return (abstractDomainElementRevision != null && abstractDomainElementRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty" ? 
        new ReferencePropertyRevision(this.RiaSession, abstractDomainElementRevision) :
        null);
      }
    }

    [Subsets(typeof (IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAggregationRevision")]
    public virtual BlockAggregationRevision BlockAggregation
    {
      get
      {
        // The parent is resolved as a dependency revision rather than a plain element, because
        // that is the type BlockAggregationRevision is built from here.
        var p = this.Instance?.Parent;
        if (p == null)
          return null;
        var abstractDomainElementRevision = p as IDomainDependencyRevision ?? EntityService.QueryEntity<IDomainDependencyRevision>(this.RiaSession, p.Id, p.ContextRevisionPointId);
        return (abstractDomainElementRevision != null && abstractDomainElementRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation" ? 
        new BlockAggregationRevision(this.RiaSession, abstractDomainElementRevision) :
        null);
      }
    }

    [Subsets(typeof (IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockAssociationRevision")]
    public virtual BlockAssociationRevision BlockAssociation
    {
      get
      {
        // Reads the same Parent as BlockAggregation. Because the two subtype strings differ, a
        // parent whose SubtypeName matches one of them makes the other getter return null.
        var p = this.Instance?.Parent;
        if (p == null)
          return null;
        var abstractDomainElementRevision = p as IDomainDependencyRevision ?? EntityService.QueryEntity<IDomainDependencyRevision>(this.RiaSession, p.Id, p.ContextRevisionPointId);
        return (abstractDomainElementRevision != null && abstractDomainElementRevision.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation" ? 
        new BlockAssociationRevision(this.RiaSession, abstractDomainElementRevision) :
        null);
      }
    }
  }
}
