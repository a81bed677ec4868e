/*
 * Wraps a stored domain-element revision as a test-case scenario. It exposes the scenario's
 * identity, name, stereotype and properties, its steps and its owning test case. Steps are found
 * by filtering the element's DomainElements by subtype name. The parent is found by following
 * Parent, re-reading it through EntityService when it is not already a domain-element revision,
 * and accepting it only if its subtype is the test case. Nothing is cached: each read builds new
 * wrappers that share the constructor's session.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
    
  using Ixtevo.RiaFramework.RiaEntityAttributes;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
  using System.Collections.ObjectModel;
    
  [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseScenario))]
  [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
  public class TestCaseScenarioRevision : AbstractDomainEntityWrapperRevision 
  {
    /// <summary>
    /// Passed to every step and parent wrapper created here and to the EntityService lookup.
    /// </summary>
    protected RiaSession RiaSession { get; private set;}
    public IDomainElementRevision Instance { get; private set; }
    
    [DomainElementInstanceProperty]
    public long Id
    {
      get
      {
        // Gives 0 instead of throwing when there is no wrapped revision.
        if(Instance != null) return Instance.Id;
        else return 0;
      }
    }

    [DomainElementInstanceProperty]
    public long Version
    {
      get
      {
        if(Instance != null) return Instance.Version;
        else return 0;
      }
    }

    public override object GetInstance()
    {
      return Instance;
    }
    
    [DomainElementInstanceProperty]
    public string Name
    {
      get
      {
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
    public ReadOnlyCollection<IPropertyRevision> AllProperties
    {
      get
      {
        return Instance.AllProperties;
      }
    }

    /// <summary>
    /// Rejects a null session or instance. After construction, Instance keeps the revision given
    /// here, since its setter is private.
    /// </summary>
    public TestCaseScenarioRevision(
      RiaSession session,
      IDomainElementRevision instance
    )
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
    [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseScenarioStepRevision")]
    public virtual IList<TestCaseScenarioStepRevision> TestCaseScenarioSteps
    {
      get
      {
        // A new list is returned on each read. An empty list means either no children or none of
        // the step subtype.
        IList<TestCaseScenarioStepRevision> result = new List<TestCaseScenarioStepRevision>();
        if (this.Instance == null)
        {
          return result;
        }

        // Only children whose subtype name exactly equals the step name are wrapped. Other domain
        // elements under the scenario are skipped, and order follows DomainElements.
        foreach (IDomainElementRevision domainelement in this.Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseScenarioStep"))
        {
          result.Add(new TestCaseScenarioStepRevision(this.RiaSession, domainelement));
        }
        return result;
      }
    }
    [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseRevision")]
    public virtual TestCaseRevision ParentTestCase
    {
      get
      {
        IElementRevision source = this.Instance?.Parent;
        if (source is null)
        {
          return default;
        }
        IDomainElementRevision revision = source as IDomainElementRevision;
        if (revision is null)
        {
          // A parent that is only an IElementRevision is re-read by Id and ContextRevisionPointId
          // to get its domain-element view.
          revision = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, source.Id, source.ContextRevisionPointId);
        }
        // A parent of any other subtype, or a lookup that yields null, gives null rather than
        // throwing.
        if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
        {
          return new TestCaseRevision(this.RiaSession, revision);
        }
        return null;
      }
    }
  }
}
