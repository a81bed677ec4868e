using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;


namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrapperRevisions
{
  #region DirectoryProduct extension for getting a wrapper
  /// <summary>
  /// Class for getting Domain Element Wrappers.
  /// </summary>
  [EntityWrapperExtension(typeof(DirectoryProductRevision))]
  public static class RestApiEntityWrapperRevisionsDirectoryProductExt
  {
    #region Inverse extension methods from referred element.
    #region Instance => RestApiEntityWrappers.RestApiConfiguration

    /// <summary>
    /// Gets the Domain Elements wrappers <see cref="RestApiConfigurationRevision"/> which has a reverence to the DirectoryProductRevision element and returns them.
    ///<para>ATTENTION: It does not take into account Reference Owner.Owner element when it determines references.</para>
    /// </summary>
    /// <param name="directoryProductRevision">The revision of DirectoryProductRevision.</param>
    /// <param name="session">The current <see cref="RiaSession"/>.</param>
    /// <returns>The List of <see cref="RestApiConfigurationRevision"/>.</returns>
    [ExtensionMethodWrapperType(typeof(RestApiConfigurationRevision))]
    [InverseDomainElementProperty(typeof(IDomainElementPropertyRevision), "Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.RestApiConfiguration", "DirectoryProduct")]
    public static IList<RestApiConfigurationRevision> GetRestApiConfigurations(this DirectoryProductRevision directoryProductRevision, RiaSession session)
    {
      // Never returns null. When nothing refers to the directory product, the result is an empty
      // list.
      IList<RestApiConfigurationRevision> result = new List<RestApiConfigurationRevision>();

      IEnumerable<IDomainElementRevision> referencingElements = directoryProductRevision.GetReferencingDomainElementsForInverseReverence("DirectoryProduct", session);
      // Only referrers whose subtype is exactly RestApiConfiguration are wrapped; any other
      // element that points at this directory product through a "DirectoryProduct" property is
      // skipped.
      foreach (IDomainElementRevision domainElementRevision in referencingElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.RestApiConfiguration"))
      {
        result.Add(new RestApiConfigurationRevision(session, domainElementRevision));
      }
      return result;
    }
    #endregion Instance => RestApiEntityWrappers.RestApiConfiguration
    #endregion
  }
  #endregion DirectoryProduct extension for getting a wrapper

}
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrapperRevisions
{

  /// <summary>
  /// Wrapper class for <see cref="IDomainElementWrapperRevision"/> with type 
  /// <see cref="Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.GitConfiguration"/>.
  /// </summary>
  [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
  [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.GitConfiguration))]
  public class GitConfigurationRevision : AbstractDomainEntityWrapperRevision
  {
    protected RiaSession RiaSession { get; private set; }

    public IDomainElementRevision Instance { get; private set; }

    #region attribute properties
    /// <summary>
    /// Gets the Id of the object in the database.
    /// </summary>
    [DomainElementInstanceProperty]
    public long Id
    {
      // The constructor already rejects a null instance, so the 0 fallback applies only if
      // Instance is reassigned later.
      get { return Instance != null ? Instance.Id : 0; }
    }

    /// <summary>
    /// Gets the version of the object in the database.
    /// </summary>
    [DomainElementInstanceProperty]
    public long Version
    {
      get { return Instance != null ? Instance.Version : 0; }
    }

    public override object GetInstance()
    {
      return Instance;
    }

    [DomainElementInstanceProperty]
    public  string Name
    {
      // This has no null guard, unlike Id and Version. It relies on the constructor having
      // rejected a null instance.
      get { return Instance.Name; }
    }

    [Subsets(typeof(IElementRevision), "StereoType")]
    public  IStereoTypeRevision StereoType
    {
      get { return Instance.StereoType; }
    }

    [Subsets(typeof(IElementRevision), "AllProperties")]
    public  System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
    {
      get { return Instance.AllProperties; }
    }

    #endregion

    /// <summary>
    /// Instantiates an instance <see cref="GitConfigurationRevision"/> for an given 
    /// <see cref="IDomainElementRevision"/> which is of type 
    /// <see cref="Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.GitConfiguration"/>.
    /// </summary>
    /// <param name="session">The current <see cref="RiaSession"/>.</param>
    /// <param name="instance">The <see cref="IDomainElementRevision"/> which provides the object instance.</param>
    public GitConfigurationRevision(RiaSession session, IDomainElementRevision instance)
    {
      // Both arguments are required. Project resolution uses the session, and every property
      // getter reads from the instance.
      if (session == null)
        throw new ArgumentNullException("session");

      if (instance == null)
        throw new ArgumentNullException("instance");

      RiaSession = session;
      Instance = instance;
    }

    #region domain element properties
    [DomainElementProperty]
    public long AuthorizationKind
    {
      get
      {
        // A missing property or a property with no long value both read as 0. Zero therefore
        // cannot be told apart from "not set".
        long result = 0;
        // The property is matched by exact name, and only the first match is used if the name
        // occurs more than once.
        IDomainElementPropertyRevision element = Instance.DomainElementProperties
                   .FirstOrDefault(p => p.PropertyName == "AuthorizationKind");
        if (element != null)
        {
          if (element.ValueAsLong.HasValue)
            result = element.ValueAsLong.Value;
        }
        return result;
      }
    }

    [DomainElementProperty]
    public string Url
    {
      get
      {
        // A missing property or a null value both read as an empty string, so this getter never
        // returns null.
        string result = "";
        IDomainElementPropertyRevision element = Instance.DomainElementProperties
                   .FirstOrDefault(p => p.PropertyName == "Url");
        if (element != null)
        {
          if (element.ValueAsString != null)
            result = element.ValueAsString;
        }
        return result;
      }
    }

    [DomainElementProperty]
    public string ClientID
    {
      get
      {
        // As with Url, an absent or null ClientID becomes an empty string.
        string result = "";
        IDomainElementPropertyRevision element = Instance.DomainElementProperties
                   .FirstOrDefault(p => p.PropertyName == "ClientID");
        if (element != null)
        {
          if (element.ValueAsString != null)
            result = element.ValueAsString;
        }
        return result;
      }
    }

    [DomainElementProperty]
    public string Password
    {
      get
      {
        // As with Url, an absent or null Password becomes an empty string.
        string result = "";
        IDomainElementPropertyRevision element = Instance.DomainElementProperties
                   .FirstOrDefault(p => p.PropertyName == "Password");
        if (element != null)
        {
          if (element.ValueAsString != null)
            result = element.ValueAsString;
        }
        return result;
      }
    }

    #endregion

    #region wrapper properties
    #region owner related generated Methods (Element to EntityWrapper)
    /// <summary>
    /// Gets <see cref="ProjectRevision"/> element owner of the <see cref="GitConfigurationRevision"/>.
    /// </summary>
    [Subsets(typeof(IElementRevision), "Owner")]
    public virtual ProjectRevision Project
    {
      get
      {
        //  owner element is another type (no wrapper exists in the component)
        IElementRevision elementRevision = this.Instance?.Parent;
        // An element without a parent has no owning project, so null is returned rather than an
        // exception.
        if (elementRevision == null)
          return null;

        // owner element could be found already as wrapper type, so use directly ...
        ProjectRevision projectRevisionWrapper = elementRevision as ProjectRevision;
        if (projectRevisionWrapper != null)
          return projectRevisionWrapper;

        // ... otherwise create proper wrapper 

        return EntityService.QueryEntity<ProjectRevision>(RiaSession, elementRevision.Id, elementRevision.ContextRevisionPointId);

      }
    }
    #endregion
    #endregion
  }


  #region class GitConfigurationRevisionExtension

  /// <summary>
  /// Extension methods for <see cref="GitConfigurationRevision"/>.
  /// </summary>
  public static class GitSettingsRevisionExtension
  {
    #region revision extension methods

    /// <summary>
    /// Gets the current revision using <see cref="IDomainElementRevisionExtension"/> and
    /// creates a new <see cref="GitConfigurationRevision"/>. Returns the created wrapper
    /// if its <see cref="IDomainElementRevision"/> has the type 
    /// <see cref="Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.GitConfiguration"/> otherwise <value>null</value>.
    /// </summary>
    /// <param name="wrapper">The <see cref="GitConfiguration"/> contains the DomainElementId.</param>
    /// <param name="session">The current <see cref="RiaSession"/>.</param>
    /// <param name="revisionPointId">The maximum of revisionPointId.</param>
    /// <returns><see cref="GitConfigurationRevision"/>.</returns>
    public static GitConfigurationRevision GetRevisionByRevisionPointId(this GitConfiguration wrapper, RiaSession session, long revisionPointId)
    {
      // Null arguments raise ArgumentException here, not ArgumentNullException as in the wrapper
      // constructor.
      if (wrapper == null)
      {
        string message = "DomainEntityWrapper cannot be null.";
        throw new ArgumentException(message, nameof(wrapper));
      }
      if (session == null)
      {
        string message = "RiaSession cannot be null.";
        throw new ArgumentException(message, nameof(session));
      }
      // Zero stands for an unset revision point and is rejected. Negative values are not checked
      // here.
      if (revisionPointId == 0)
      {
        string message = "RevisionPointId is not set.";
        throw new ArgumentException(message, nameof(revisionPointId));
      }

      // The wrapper's Instance goes to the lookup without a null check here, unlike in
      // GetRevisionsByRevisionTime.
      IDomainElementRevision revision = EntityComponent.EntityRevisions.IDomainElementRevisionExtension.GetRevisionByRevisionPointId(wrapper.Instance, session, revisionPointId);
      // A revision that is found but has another subtype gives null, the same as no revision at
      // all. Callers cannot tell the two cases apart.
      if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.GitConfiguration")
      {
        return new GitConfigurationRevision(session, revision);
      }
      return null;
    }

    /// <summary>
    /// Gets the historic revisions using <see cref="IDomainElementRevisionExtension"/> within the given start and end date
    /// and creates a list with wrappers.
    /// Domain element need to be of type 
    /// <see cref="Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.GitConfiguration"/>.
    /// </summary>
    /// <param name="wrapper">The <see cref="GitConfiguration"/> contains the DomainElementId.</param>
    /// <param name="session">The current <see cref="RiaSession"/>.</param>
    /// <param name="startRevisionTime">The start date of the revision search.</param>
    /// <param name="endRevisionTime">The end date og the revision search.</param>
    /// <returns>List with all <see cref="GitConfigurationRevision"/> from given period.</returns>
    public static IList<GitConfigurationRevision> GetRevisionsByRevisionTime(this GitConfiguration wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
    {
      if (wrapper == null)
      {
        string message = "DomainEntityWrapper cannot be null.";
        throw new ArgumentException(message, nameof(wrapper));
      }
      if (session == null)
      {
        string message = "RiaSession cannot be null.";
        throw new ArgumentException(message, nameof(session));
      }
      // Equal start and end times pass this check. Only a reversed range is rejected.
      if (startRevisionTime > endRevisionTime)
      {
        string message = "Start revision time can't be bigger than end date.";
        throw new ArgumentException(message, nameof(startRevisionTime));
      }

      IList<GitConfigurationRevision> result = new List<GitConfigurationRevision>();
      // A wrapper with no instance has no revision history, so an empty list comes back rather
      // than an exception.
      if (wrapper.Instance == null)
        return result;

      // The subtype filter drops any revision in the range whose subtype is not GitConfiguration.
      // The returned list can therefore be shorter than the set of revisions in the time range.
      var revisions = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime)
        .Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.GitConfiguration");
      foreach (var revision in revisions)
      {
        result.Add(new GitConfigurationRevision(session, revision));
      }
      return result;
    }

    #endregion
  }
  #endregion
}
