/*
 * Read-only view of one stored revision of a MailDerivedReqRshp dependency, wrapping an
 * IDomainDependencyRevision together with the session it was read in. Identity members pass
 * through to that revision. The three navigation properties cast it to
 * IDependsRelationshipRevision to reach its parent, its client element and its server element.
 * Each end is used directly when it already has the needed revision type and is otherwise fetched
 * through EntityService by Id and ContextRevisionPointId. The requirement ends are also checked by
 * SubtypeName before they are wrapped as RequirementRevision.
 */
using System;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
[DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
[RevisionOfDomainEntityWrapper(typeof(MailDerivedReqRshp))]
public class MailDerivedReqRshpRevision : AbstractDomainEntityWrapperRevision
{
  protected RiaSession RiaSession { get; private set; }

  public IDomainDependencyRevision Instance { get; private set; }

  [DomainElementInstanceProperty]
  public long Id => this.Instance != null ? this.Instance.Id : 0L;

  [DomainElementInstanceProperty]
  public long Version => this.Instance != null ? this.Instance.Version : 0L;

  public override object GetInstance() => Instance;

  [DomainElementInstanceProperty]
  public string Name => this.Instance.Name;

  [Subsets(typeof (IElementRevision), "StereoType")]
  public IStereoTypeRevision StereoType => Instance.StereoType;

  [Subsets(typeof (IElementRevision), "AllProperties")]
  public ReadOnlyCollection<IPropertyRevision> AllProperties
  {
    get => Instance.AllProperties;
  }

  /// <summary>
  /// Both arguments are required, and Instance is assigned only here, so the getters below rely on
  /// it being set.
  /// </summary>
  public MailDerivedReqRshpRevision(RiaSession session, IDomainDependencyRevision instance)
  {
    if (session == null)
      throw new ArgumentNullException(nameof (session));
    if (instance == null)
      throw new ArgumentNullException(nameof (instance));
    this.RiaSession = session;
    this.Instance = instance;
  }

  [Subsets(typeof (IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
  public virtual RequirementRevision ParentRequirement
  {
    get
    {
      // The explicit cast throws InvalidCastException if the dependency revision does not
      // implement IDependsRelationshipRevision.
      IElementRevision parent = ((IDependsRelationshipRevision) this.Instance)?.Parent;
      if (parent == null)
        return null;
      IDomainElementRevision elementRevision = parent as IDomainElementRevision;
      if (elementRevision == null)
        elementRevision = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
      // Only an element whose SubtypeName is the Requirement wrapper type becomes a
      // RequirementRevision. A missing element or any other subtype gives null.
      return elementRevision != null && elementRevision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement" ? new RequirementRevision(this.RiaSession, elementRevision) : null;
    }
  }

  [Subsets(typeof (IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
  public virtual RequirementRevision Requirement
  {
    get
    {
      // The requirement is the client end of the dependency and is resolved the same way as the
      // parent: a direct cast first, then an EntityService query, then the subtype check.
      IElementRevision clientElement = ((IDependsRelationshipRevision) this.Instance)?.ClientElement;
      if (clientElement == null)
        return null;
      IDomainElementRevision elementRevision = clientElement as IDomainElementRevision;
      if (elementRevision == null)
        elementRevision = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, clientElement.Id, clientElement.ContextRevisionPointId);
      return elementRevision != null && elementRevision.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement" ? new RequirementRevision(this.RiaSession, elementRevision) : null;
    }
  }

  [Subsets(typeof (IDependsRelationshipRevision), "ServerElement")]
  public virtual MailRevision Mail
  {
    get
    {
      IElementRevision serverElement = ((IDependsRelationshipRevision) this.Instance)?.ServerElement;
      // The mail is the server end. Unlike the requirement ends, it gets no subtype check, so the
      // result of the EntityService query is returned as is.
      return serverElement == null ? null : (serverElement is MailRevision mailRevision ? mailRevision : EntityService.QueryEntity<MailRevision>(this.RiaSession, serverElement.Id, serverElement.ContextRevisionPointId));
    }
  }
}
