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
  /// The revision of wrapper FileProductDownloadSettings.
  /// </summary>
  [DomainEntityWrapperRevisionAttribute(typeof(IDomainElementRevision))]
  [RevisionOfDomainEntityWrapperAttribute(typeof(FileProductDownloadSettings))]
  public class FileProductDownloadSettingsRevision : AbstractDomainEntityWrapperRevision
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
        // Instance is set only by the constructor, which rejects null, so 0 is only a fallback and
        // is not reached for objects built that way.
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
        // Reads Instance with no null check and depends on the constructor having refused a null
        // instance.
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
    /// Initializes a new instance of the <see cref="FileProductDownloadSettingsRevision"/> class.
    /// </summary>
    /// <param name="session">Current RiaSession.</param>
    /// <param name="instance">The instance.</param>
    public FileProductDownloadSettingsRevision(RiaSession session, IDomainElementRevision instance)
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
    /// Gets the UseWorkingFolders.
    /// </summary>
    /// <value>The UseWorkingFolders.</value>
    [DomainElementProperty()]
    public bool UseWorkingFolders
    {
      get
      {
        var result = false;
        // Looked up by property name on every read; the first match is used, and a missing
        // property falls back to false.
        var instanceProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "UseWorkingFolders" );
        if (instanceProperty != null)
        {
          // A property present with no stored boolean reads as false, so false cannot tell "off"
          // apart from "never set".
          if (instanceProperty.ValueAsBool != null)
          {
            result = instanceProperty.ValueAsBool.Value;
          }
        }

        return result;
      }
    }


    /// <summary>
    /// Gets the ProjectUser owner of this FileProductDownloadSettings.
    /// </summary>
    /// <value>
    /// The ProjectUser.
    /// </value>
    [SubsetsAttribute(typeof(IElementRevision), "Owner")]
    public virtual ProjectUserRevision ProjectUser
    {
      get
      {
        // An element with no parent has no owner, and null is returned.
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
