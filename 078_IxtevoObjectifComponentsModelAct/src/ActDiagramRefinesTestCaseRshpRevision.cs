using System;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions
{
  ///<summary>
  ///  Wrapper class for ActDiagramRefinesTestCaseRshpRevision
  ///</summary>
  [DomainEntityWrapperRevision(typeof (IDomainDependencyRevision))]
  [RevisionOfDomainEntityWrapper(typeof (Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesTestCaseRshp))]
  public class ActDiagramRefinesTestCaseRshpRevision : AbstractDomainEntityWrapperRevision
  {
    /// <summary>
    ///  RiaSession for executing of Server requests
    /// </summary>
    protected RiaSession RiaSession { get; private set; }
    /// <summary>
    ///  The domain instance wich is handled by wrapper.
    ///  This class will add properties to this instance.
    ///  No business logic can be added to the instance, it should be added to this wrapper class.
    /// </summary>
    public IDomainDependencyRevision Instance { get; private set; }

    /// <summary>
    ///  A unique value to identify the object in the language of the repository/database.
    /// </summary>
    [DomainElementInstanceProperty]
    public long Id
    {
      get
      {
        // Id is guarded against a missing instance and falls back to 0. The constructor rejects
        // null, so the guard only matters if Instance is cleared some other way.
        if (Instance == null)
          return 0L;
        return Instance.Id;
      }
    }

    /// <summary>
    ///  Version of the element.
    /// </summary>
    [DomainElementInstanceProperty]
    public long Version
    {
      get
      {
        if (Instance == null)
          return 0L;
        return Instance.Version;
      }
    }

    /// <summary>
    ///  This method returns the handled instance.
    ///  Must be used only from wrapper handling code.
    /// </summary>
    public override object GetInstance()
    {
      return Instance;
    }

    /// <summary>
    ///  Name of element
    /// </summary>
    [DomainElementInstanceProperty]
    public string Name
    {
      get
      {
        // Unlike Id and Version, this getter has no null guard and dereferences Instance directly.
        return this.Instance.Name;
      }
    }

    /// <summary>
    ///  The stereo type of this element. This gives you extra information regarding an element.
    ///        If you need information about the type of an element the subtype is more suited for this
    ///        purpose.
    /// </summary>
    [Subsets(typeof (IElementRevision), "StereoType")]
    public IStereoTypeRevision StereoType
    {
      get
      {
        return this.Instance.StereoType;
      }
    }

    /// <summary>
    ///  Properties associated with this element. This property has a get method that returns all of the associated properties. Useful for scripting.
    /// </summary>
    [Subsets(typeof (IElementRevision), "AllProperties")]
    public ReadOnlyCollection<IPropertyRevision> AllProperties
    {
      get
      {
        return this.Instance.AllProperties;
      }
    }

    /// <summary>
    ///  Constructor for wrapper.
    /// </summary>
    /// <param name="session">RiaSession for executing of Server requests</param>
    /// <param name="instance">Domain instance which is to be handled by wrapper</param>
    /// <exception cref="T:System.ArgumentNullException">Throws if <paramref name="instance" /> is null.</exception>
    public ActDiagramRefinesTestCaseRshpRevision(RiaSession session, IDomainDependencyRevision instance)
    {
      if (session == null)
        throw new ArgumentNullException(nameof (session));
      if (instance == null)
        throw new ArgumentNullException(nameof (instance));
      this.RiaSession = session;
      this.Instance = instance;
    }

    /// <summary>
    /// The owning element.
    /// </summary>
    [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
    public virtual ActivityDiagramRevision ParentActivityDiagram
    {
      get
      {
        // The parent may arrive as a plain element revision. It is only reloaded as a diagram
        // revision when it is not already one.
        IElementRevision elementRevision1 = this.Instance?.Parent;
        if (elementRevision1 == null)
          return null;
        IElementRevision elementRevision2 = elementRevision1 as IAbstractDiagramRevision;
        if (elementRevision2 == null)
          elementRevision2 = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, elementRevision1.Id, elementRevision1.ContextRevisionPointId);
        // Any diagram that is not an activity diagram gives null rather than a wrapper. Both the
        // SubtypeName check and the cast depend on the revision also being an
        // IDiagramElementRevision.
        if (elementRevision2 != null && ((IDiagramElementRevision) elementRevision2).SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
          return new ActivityDiagramRevision(this.RiaSession, (IAbstractDiagramRevision) elementRevision2);
        return null;
      }
    }

    /// <summary>
    /// The client element.
    /// </summary>
    [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
    public virtual ActivityDiagramRevision SourceActivityDiagram
    {
      get
      {
        IElementRevision elementRevision1 = this.Instance?.ClientElement;
        if (elementRevision1 == null)
          return null;
        // The client side is resolved with the same steps as the parent: use it directly if it is
        // already a diagram revision, otherwise re-query at its revision point.
        IElementRevision elementRevision2 = elementRevision1 as IAbstractDiagramRevision;
        if (elementRevision2 == null)
          elementRevision2 = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, elementRevision1.Id, elementRevision1.ContextRevisionPointId);
        if (elementRevision2 != null && ((IDiagramElementRevision) elementRevision2).SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
          return new ActivityDiagramRevision(this.RiaSession, (IAbstractDiagramRevision) elementRevision2);
        return null;
      }
    }

    /// <summary>
    /// The supplier element.
    /// </summary>
    [Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseRevision")]
    public virtual IDomainEntityWrapper TargetTestCase
    {
      get
      {
        // The supplier belongs to the test case component, so it is resolved through a wrapper
        // looked up by type name rather than constructed here. That is why the return type is the
        // general IDomainEntityWrapper.
        IElementRevision elementRevision1 = this.Instance?.ServerElement;
        if (elementRevision1 == null)
          return null;
        IDomainElementRevision domainElementRevision = null;
        // A supplier that is already a domain element revision is used as is, which avoids a
        // server request.
        if (elementRevision1 is IDomainElementRevision revision)
          domainElementRevision = revision;
        else
          domainElementRevision = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, elementRevision1.Id, elementRevision1.ContextRevisionPointId);
        // The null-conditional means a failed query yields null instead of throwing. The subtype
        // compared is the live TestCase type, while the wrapper requested is its revision type.
        if (domainElementRevision?.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
          return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseRevision", domainElementRevision);
        return null;
      }
    }
  }
}
