/*
 * Read-only view of one stored revision of an ActivityBacklogSettings element, built from a
 * session and an IDomainElementRevision. Identity and element members pass straight through to
 * that revision. The settings values are looked up by property name in its DomainElementProperties
 * and fall back to defaults when absent. The owning user is resolved from the revision's parent,
 * using the stored session for a query when the parent is not already a UserRevision.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
[DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
[RevisionOfDomainEntityWrapper(typeof(ActivityBacklogSettings))]
public class ActivityBacklogSettingsRevision : AbstractDomainEntityWrapperRevision
{
  protected RiaSession RiaSession { get; private set; }

  public IDomainElementRevision Instance { get; private set; }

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
  /// Both arguments are required. Instance has a private setter that is assigned only here, so
  /// every getter below works on a non-null revision.
  /// </summary>
  public ActivityBacklogSettingsRevision(RiaSession session, IDomainElementRevision instance)
  {
    if (session == null)
      throw new ArgumentNullException(nameof (session));
    if (instance == null)
      throw new ArgumentNullException(nameof (instance));
    this.RiaSession = session;
    this.Instance = instance;
  }

  [DomainElementProperty]
  public string ViewUuid
  {
    get
    {
      string viewUuid = "";
      // FirstOrDefault takes the first property named ViewUuid if several exist. A missing
      // property or a null string value leaves the empty-string default.
      IDomainElementPropertyRevision elementPropertyRevision = this.Instance.DomainElementProperties.FirstOrDefault<IDomainElementPropertyRevision>(p => p.PropertyName == "ViewUuid");
      if (elementPropertyRevision != null && elementPropertyRevision.ValueAsString != null)
        viewUuid = elementPropertyRevision.ValueAsString;
      return viewUuid;
    }
  }

  [DomainElementProperty]
  public bool GridHeadersExpanded
  {
    get
    {
      bool headersExpanded = false;
      IDomainElementPropertyRevision elementPropertyRevision = this.Instance.DomainElementProperties.FirstOrDefault<IDomainElementPropertyRevision>(p => p.PropertyName == "GridHeadersExpanded");
      // A missing property, or one whose ValueAsBool is null, reads as false, so an unset flag and
      // an explicit false look the same to callers.
      if (elementPropertyRevision != null && elementPropertyRevision.ValueAsBool.HasValue)
        headersExpanded = elementPropertyRevision.ValueAsBool.Value;
      return headersExpanded;
    }
  }

  [DomainElementProperty]
  public bool GridGroupingAreaExpanded
  {
    get
    {
      bool groupingAreaExpanded = false;
      IDomainElementPropertyRevision elementPropertyRevision = this.Instance.DomainElementProperties.FirstOrDefault<IDomainElementPropertyRevision>(p => p.PropertyName == "GridGroupingAreaExpanded");
      if (elementPropertyRevision != null && elementPropertyRevision.ValueAsBool.HasValue)
        groupingAreaExpanded = elementPropertyRevision.ValueAsBool.Value;
      return groupingAreaExpanded;
    }
  }

  [Subsets(typeof (IElementRevision), "Owner")]
  public virtual UserRevision User
  {
    get
    {
      IElementRevision parent = this.Instance?.Parent;
      if (parent == null)
        return null;
      // A parent that is already a UserRevision is returned as is. Any other parent is fetched
      // through EntityService by its Id and ContextRevisionPointId, using this object's session.
      if (parent is UserRevision parent1)
        return parent1;
      return EntityService.QueryEntity<UserRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
    }
  }
}
