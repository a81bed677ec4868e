/*
 * Wraps a stored domain-element revision as one step of a test-case scenario. It exposes the
 * step's identity, name, stereotype and properties, an RTF description read from a named property,
 * and the owning scenario. The parent is resolved the same way the scenario wrapper finds its test
 * case: follow Parent, re-read it through EntityService if needed, and wrap it only when its
 * subtype is the scenario.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
  using System;
  using System.Linq;
    
  using Ixtevo.RiaFramework.RiaEntityAttributes;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    
  using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
  using System.Collections.ObjectModel;
    
  [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseScenarioStep))]
  [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
  public class TestCaseScenarioStepRevision : AbstractDomainEntityWrapperRevision 
  {
    protected RiaSession RiaSession { get; private set;}
    public IDomainElementRevision Instance { get; private set; }
    
    [DomainElementInstanceProperty]
    public long Id
    {
      get
      {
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
    /// Rejects a null session or instance, so Instance is set for every later read.
    /// </summary>
    public TestCaseScenarioStepRevision(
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
    [DomainElementProperty]
    [LargeTextFormat("RTF")]
    public string StepDiscription
    {
      get
      {
        // Starts empty so callers get an empty string, never null, when there is no description.
        string result = "";
        // Takes the first property named exactly StepDiscription. Any later properties with the
        // same name are ignored.
        IDomainElementPropertyRevision element = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "StepDiscription");
        // Both a missing property and a property with no RTF value leave the empty result.
        if (element != null && element.ValueAsRtf != null)
        {
          result = element.ValueAsRtf;
        }
        return result;
      }
    }
    [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseScenarioRevision")]
    public virtual TestCaseScenarioRevision ParentTestCaseScenario
    {
      get
      {
        // Follows Parent. A step with no parent gives null.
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
        // A parent of any other subtype, or a lookup that yields null, gives null.
        if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseScenario")
        {
          return new TestCaseScenarioRevision(this.RiaSession, revision);
        }
        return null;
      }
    }
  }
}
