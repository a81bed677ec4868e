/*
 * Read-only wrapper over one revision of a ReqIF specification, with Specification named by the
 * attributes as the wrapper it is a revision of. Id, Version, Name, StereoType and AllProperties
 * read straight from the wrapped IDomainElementRevision. Description searches that revision's
 * domain element properties for one named Description and returns its RTF value. Nothing is
 * cached; each read goes back to the instance.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions
{
  using EntityComponent.EntityRevisions;
  using Entities = EntityComponent.Entities;
  using System;
  using System.Linq;
  using ReqIfSupportComponent.ReqIfSupportEntityWrappers;
  using RiaFramework.RiaEntityAttributes;
  using RiaFramework.RiaServices;
  using RiaFramework.RiaServices.EntityWrapper;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;

  [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
  [RevisionOfDomainEntityWrapper(typeof(Specification))]
  public class SpecificationRevision : AbstractDomainEntityWrapperRevision
  {
    protected RiaSession RiaSession { get; private set; }
    public IDomainElementRevision Instance { get; private set; }
    [DomainElementInstanceProperty]
    public long Id { get { return Instance != null ? Instance.Id : 0; } }
    [DomainElementInstanceProperty]
    public long Version { get { return Instance != null ? Instance.Version : 0; } }
    public override object GetInstance()
    {
      return Instance;
    }

    [DomainElementInstanceProperty]
    public string Name
    {
      get
      {
        // Unlike Id and Version, this has no null check; it relies on the constructor rejecting a
        // null instance.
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
    public ReadOnlyCollection <IPropertyRevision> AllProperties
    {
      get
      {
        return Instance.AllProperties;
      }

    }

    /// <summary>
    /// The description as the specification kept it at this revision (RTF); "" when it had none.
    /// </summary>
    [DomainElementProperty]
    [LargeTextFormat("RTF")]
    public string Description
    {
      get
      {
        // The name must match exactly; if several properties carry it, the first one in the list
        // wins.
        var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
        // Both a missing property and a property whose RTF value is null give "", so callers never
        // receive null.
        return prop != null && prop.ValueAsRtf != null ? prop.ValueAsRtf : "";
      }
    }


    /// <summary>
    /// Both arguments are required so every property after construction can use the session and
    /// instance.
    /// </summary>
    public SpecificationRevision(RiaSession session, IDomainElementRevision instance)
    {
      // The checks run before either value is stored, so every getter can assume a session and an
      // instance.
      if (session == null)
        throw new ArgumentNullException("session");

      if (instance == null)
        throw new ArgumentNullException("instance");

      RiaSession = session;
      Instance = instance;
    }
  }
}
