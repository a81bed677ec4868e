using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappersRevisions
{
  /// <summary>
  /// The revision of wrapper RecentlyUsedPathSetting.
  /// </summary>
  [DomainEntityWrapperRevisionAttribute(typeof(IDomainElementRevision))]
  [RevisionOfDomainEntityWrapperAttribute(typeof(RecentlyUsedPathSetting))]
  public class RecentlyUsedPathSettingRevision : AbstractDomainEntityWrapperRevision
  {
    /// <summary>
    /// Gets the RiaSession to wich the instance belongs.
    /// </summary>
    /// <value>The session.</value>
    protected RiaSession RiaSession { get; private set; }

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public IDomainElementRevision Instance { get; private set; }

    /// <summary>
    /// Gets ID of the instance.
    /// </summary>
    /// <value>The ID.</value>
    [DomainElementInstanceProperty()]
    public long Id
    {
      get
      {
        // Instance is set only by the constructor, which rejects null, so this guard never fails
        // for an object built through that constructor; 0 is the fallback id.
        if (this.Instance != null)
        {
          return this.Instance.Id;
        }
        return 0;
      }
    }

    /// <summary>
    /// Gets the version of the wrapped instance.
    /// </summary>
    /// <value>The version.</value>
    [DomainElementInstanceProperty()]
    public long Version
    {
      get
      {
        // Same guard as Id: a wrapper with no instance reports version 0 rather than throwing.
        if (this.Instance != null)
        {
          return this.Instance.Version;
        }
        return 0;
      }
    }
    
    /// <summary>
    /// Gets the instance of this wrapper.
    /// </summary>
    /// <returns>The instance.</returns>
    public override object GetInstance()
    {
      return this.Instance;
    }

    // NOTE: Inherited properties are generated and inherited
    // separately only if their type is a non-abstract wrapper

    /// <summary>
    /// Gets the Name.
    /// </summary>
    /// <value>The Name.</value>
    [DomainElementInstanceProperty()]
    public string Name
    {
      get
      {
        // Unlike Id and Version, this reads Instance without a null check and relies on the
        // constructor having rejected null.
        return this.Instance.Name;
      }
    }

    /// <summary>
    /// Gets the StereoType.
    /// </summary>
    /// <value>The StereoType.</value>
    [SubsetsAttribute(typeof(IElementRevision), "StereoType")]
    public IStereoTypeRevision StereoType
    {
      get
      {
        return this.Instance.StereoType;
      }
    }

    /// <summary>
    /// Gets the AllProperties.
    /// </summary>
    /// <value>The AllProperties.</value>
    [SubsetsAttribute(typeof(IElementRevision), "AllProperties")]
    public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
    {
      get
      {
        return this.Instance.AllProperties;
      }
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="RecentlyUsedPathSettingRevision"/> class.
    /// </summary>
    /// <param name="session">Current RiaSession.</param>
    /// <param name="instance">The instance.</param>
    public RecentlyUsedPathSettingRevision(RiaSession session, IDomainElementRevision instance)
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

    /// <summary>
    /// Gets the FilePath.
    /// </summary>
    /// <value>The FilePath.</value>
    [DomainElementProperty()]
    public string FilePath
    {
      get
      {
        var result = "";
        // Properties are looked up by name on each read, so the first match wins if the name
        // occurs more than once, and renaming the stored property silently yields the default.
        var instanceProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FilePath" );
        // A missing property and a property with no string value both give an empty string, never
        // null, so callers need not null-check the path.
        if (instanceProperty != null && instanceProperty.ValueAsString != null )
        {
          result = instanceProperty.ValueAsString;
        }

        return result;
      }
    }


    /// <summary>
    /// Gets the ProjectUser owner of this RecentlyUsedPathSetting.
    /// </summary>
    /// <value>
    /// The ProjectUser.
    /// </value>
    [SubsetsAttribute(typeof(IElementRevision), "Owner")]
    public virtual ProjectUserRevision ProjectUser
    {
      get
      {
        // The null-conditional allows a missing instance; an element without a parent has no
        // owning user and yields null.
        var owner = this.Instance?.Parent;
        if (owner == null)
        {
          return null;
        }

        // if revision in CheckedOut state, there is no need to fetch it from the service
        if (owner is ProjectUserRevision ownerRevision)
        {
          return ownerRevision;
        }

        // otherwise fetch Revision from the RIA service.
        return EntityService.QueryEntity<ProjectUserRevision>(this.RiaSession, owner.Id, owner.ContextRevisionPointId);
      }
    }
  }
}
