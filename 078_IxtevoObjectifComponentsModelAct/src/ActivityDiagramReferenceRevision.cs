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
  ///  Wrapper class for ActivityDiagramReferenceRevision
  ///</summary>
  [DomainEntityWrapperRevision(typeof (IDomainDependencyRevision))]
  [RevisionOfDomainEntityWrapper(typeof (Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramReference))]
  public class ActivityDiagramReferenceRevision : AbstractDomainEntityWrapperRevision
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
        // As in the other wrapper, Name, StereoType and AllProperties have no null guard on
        // Instance, unlike Id and Version.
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
    public ActivityDiagramReferenceRevision(RiaSession session, IDomainDependencyRevision instance)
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
    [Subsets(typeof(IElementRevision), "Owner")]
    public virtual IPackageRevision ParentPackage
    {
      get
      {
        // The owner is expected to be a package revision. If it is not one already, it is
        // re-queried at its revision point.
        IElementRevision elementRevision1 = this.Instance?.Parent;
        if (elementRevision1 == null)
          return null;
        IElementRevision elementRevision2 = elementRevision1 as IPackageRevision;
        if (elementRevision2 != null)
          return elementRevision2 as IPackageRevision;
        // The query result is returned without a subtype check, so any package revision the query
        // yields is accepted. Null comes back if nothing matches.
        return EntityService.QueryEntity<IPackageRevision>(this.RiaSession, elementRevision1.Id, elementRevision1.ContextRevisionPointId);
      }
    }

    /// <summary>
    /// The client element.
    /// </summary>
    [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
    public virtual IPackageRevision ClientPackage
    {
      get
      {
        // The client package is resolved the same way as the owner.
        IElementRevision elementRevision1 = this.Instance?.ClientElement;
        if (elementRevision1 == null)
          return null;
        IElementRevision elementRevision2 = elementRevision1 as IPackageRevision;
        if (elementRevision2 != null)
          return elementRevision2 as IPackageRevision;
        return EntityService.QueryEntity<IPackageRevision>(this.RiaSession, elementRevision1.Id, elementRevision1.ContextRevisionPointId);
      }
    }

    /// <summary>
    /// The supplier element.
    /// </summary>
    [Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision")]
    public virtual ActivityDiagramRevision ActivityDiagram
    {
      get
      {
        // Only a supplier whose subtype is ActivityDiagram yields a wrapper. Any other diagram
        // kind yields null.
        IElementRevision elementRevision1 = this.Instance?.ServerElement;
        if (elementRevision1 == null)
          return null;
        IElementRevision elementRevision2 = elementRevision1 as IAbstractDiagramRevision;
        if (elementRevision2 == null)
          elementRevision2 = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, elementRevision1.Id, elementRevision1.ContextRevisionPointId);
        if (elementRevision2 != null && ((IDiagramElementRevision) elementRevision2).SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")
          return new ActivityDiagramRevision(this.RiaSession, (IAbstractDiagramRevision) elementRevision2);
        return null;
      }
    }
  }
}
