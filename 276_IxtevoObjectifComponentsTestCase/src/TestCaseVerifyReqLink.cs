/*
 * Wraps a diagram edge entity so it can be handled as a link from a test case to a requirement it
 * verifies. Simple properties forward to the wrapped IAbstractDiagramEdge. Navigation properties
 * read the edge's Source, Target, Parent and SemanticElement and return a typed wrapper only when
 * the referenced element's SubtypeName matches the expected one. Static delegate chains hold the
 * validation, update, delete, save and lifecycle hooks and are shared by every instance. The
 * overridden entity callbacks read the current chain and invoke it with this wrapper's session.
 */
using System;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Linq;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper
{
  [DomainEntityWrapper(typeof (IAbstractDiagramEdge))]
  public class TestCaseVerifyReqLink : AbstractDomainEntityWrapper
  {
    /// <summary>
    /// Hook chains are static, so a handler added once runs for every TestCaseVerifyReqLink in
    /// every session; each chain stays null until a handler is added.
    /// </summary>
    private static Func<RiaSession, TestCaseVerifyReqLink, string> _validationMethod;
    private static Action<RiaSession, TestCaseVerifyReqLink, string> _updatedMethod;
    private static Action<RiaSession, TestCaseVerifyReqLink> _deletedMethod;
    private static Action<RiaSession, TestCaseVerifyReqLink> _savedMethod;
    private static Action<RiaSession, TestCaseVerifyReqLink> _entityLifecycleUpdatedMethod;

    /// <summary>
    /// Session passed to every hook and used to build related wrappers and run entity queries.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }

    /// <summary>
    /// The forwarding properties read and write this edge directly, so changes made through the
    /// wrapper land on the entity itself.
    /// </summary>
    public IAbstractDiagramEdge Instance { get; private set; }

    public override object GetInstance()
    {
      return Instance;
    }

    /// <summary>
    /// Persistence state is reported by the wrapped entity, not tracked in the wrapper.
    /// </summary>
    public override bool IsEntityTransient
    {
      get
      {
        return this.Instance.IsEntityTransient;
      }
    }

    public override bool IsEntityPersistent
    {
      get
      {
        return this.Instance.IsEntityPersistent;
      }
    }

    public override bool IsEntityDeleted
    {
      get
      {
        return this.Instance.IsEntityDeleted;
      }
    }

    /// <summary>
    /// Returns 0 rather than throwing when no instance is wrapped; Version behaves the same way.
    /// </summary>
    [DomainElementInstanceProperty]
    public long Id
    {
      get
      {
        if (this.Instance == null)
          return 0;
        return this.Instance.Id;
      }
    }

    [DomainElementInstanceProperty]
    public long Version
    {
      get
      {
        if (this.Instance == null)
          return 0;
        return this.Instance.Version;
      }
    }

    [DomainElementInstanceProperty]
    public string Name
    {
      get
      {
        return this.Instance.Name;
      }
      set
      {
        this.Instance.Name = value;
      }
    }

    [Subsets(typeof (IElement), "StereoType")]
    public IStereoType StereoType
    {
      get
      {
        return this.Instance.StereoType;
      }
      set
      {
        this.Instance.StereoType = value;
      }
    }

    /// <summary>
    /// The collection is read-only; change it through AddItemToAllProperties and
    /// RemoveItemFromAllProperties, which forward to the entity.
    /// </summary>
    [Subsets(typeof (IElement), "AllProperties")]
    public ReadOnlyCollection<IProperty> AllProperties
    {
      get
      {
        return this.Instance.AllProperties;
      }
    }

    public void AddItemToAllProperties(IProperty item)
    {
      this.Instance.AddItemToAllProperties(item);
    }

    public void RemoveItemFromAllProperties(IProperty item)
    {
      this.Instance.RemoveItemFromAllProperties(item);
    }

    /// <summary>
    /// Rejects a null session or instance, then stores the entity as returned by
    /// EntityService.UnproxyEntity for this session rather than the argument itself.
    /// </summary>
    public TestCaseVerifyReqLink(RiaSession session, IAbstractDiagramEdge instance)
    {
      if (session == null)
        throw new ArgumentNullException(nameof (session));
      if (instance == null)
        throw new ArgumentNullException(nameof (instance));
      this.RiaSession = session;
      this.Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
    }

    /// <summary>
    /// Creates a fresh edge entity and stamps it with this wrapper's SubtypeName, the string that
    /// subtype checks compare against to recognise a TestCaseVerifyReqLink.
    /// </summary>
    public TestCaseVerifyReqLink(RiaSession session)
    {
      if (session == null)
        throw new ArgumentNullException(nameof (session));
      this.RiaSession = session;
      this.Instance = new IAbstractDiagramEdge();
      this.Instance.SubtypeName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqLink";
    }

    /// <summary>
    /// The getter builds a new wrapper on each call, and only when the semantic element is an
    /// IDomainDependency tagged as TestCaseVerifyReqRshp; any other semantic element reads as null.
    /// Assigning null clears the semantic element.
    /// </summary>
    [Subsets(typeof (IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp")]
    public virtual TestCaseVerifyReqRshp TestCaseVerifyReqRshp
    {
      get
      {
        if (this.Instance == null)
          return null;
        IDomainDependency semanticElementAs = this.Instance.GetSemanticElementAs<IDomainDependency>();
        if (semanticElementAs != null && semanticElementAs.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp")
          return new TestCaseVerifyReqRshp(this.RiaSession, semanticElementAs);
        return null;
      }
      set
      {
        if (this.Instance == null)
          return;
        if (value == null)
        {
          this.Instance.SemanticElement = null;
        }
        else
        {
          // Skip the write when the same element is already set, so the entity is not changed for
          // a no-op assignment.
          if (!(this.Instance.SemanticElement == null) && this.Instance.SemanticElement.Equals(value.Instance))
            return;
          this.Instance.SemanticElement = value.Instance;
        }
      }
    }

    /// <summary>
    /// Maps to the edge's Source end.
    /// </summary>
    public virtual TestCaseNode TestCaseNode
    {
      get
      {
        IDiagramElement diagramElement = this.Instance == null ? null : Instance.Source;
        if (diagramElement == null)
          return null;
        // If Source is not already typed as a node, it is fetched again by Id through
        // EntityService.QueryEntity, and the result must still carry the TestCaseNode subtype name
        // to be wrapped.
        IAbstractDiagramNode abstractDiagramNode = diagramElement as IAbstractDiagramNode;
        if (abstractDiagramNode == null)
          abstractDiagramNode = EntityService.QueryEntity<IAbstractDiagramNode>(this.RiaSession, diagramElement.Id);
        if (abstractDiagramNode != null && abstractDiagramNode.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode")
          return new TestCaseNode(this.RiaSession, abstractDiagramNode);
        return null;
      }
      set
      {
        if (this.Instance == null)
          return;
        if (value == null)
        {
          this.Instance.Source = null;
        }
        else
        {
          if (this.Instance.Source != null && this.Instance.Source.Equals(value.Instance))
            return;
          this.Instance.Source = value.Instance;
        }
      }
    }

    /// <summary>
    /// Shares Instance.Parent with UseCaseDiagram, so assigning either one replaces the other; the
    /// getter yields a wrapper only when the parent carries the requirements diagram subtype name.
    /// </summary>
    [Subsets(typeof (IElement), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
    public virtual IDomainEntityWrapper RequirementsDiagram
    {
      get
      {
        if (this.Instance == null)
          return null;
        IDiagramElement parentAs = Instance.GetParentAs<IDiagramElement>();
        if (parentAs != null && parentAs.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
          return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram", parentAs);
        return null;
      }
      set
      {
        if (this.Instance == null)
          return;
        if (value == null)
        {
          Instance.Parent = null;
        }
        else
        {
          // The value's instance is cast with as, so an instance that is not an IDiagramElement
          // compares unequal and then sets Parent to null.
          if (Instance.Parent != null && Instance.Parent.Equals(value.GetInstance() as IDiagramElement))
            return;
          Instance.Parent = value.GetInstance() as IDiagramElement;
        }
      }
    }

    /// <summary>
    /// Maps to the edge's Target end and resolves the wrapper through
    /// EntityService.GetWrapperInstance by subtype name, so the requirement node type is referred
    /// to only by its name string.
    /// </summary>
    public virtual IDomainEntityWrapper RequirementNode
    {
      get
      {
        IDiagramElement semanticElement = this.Instance == null ? null : Instance.Target;
        if (semanticElement == null)
          return null;
        IDiagramElement diagramElement = semanticElement;
        if (diagramElement == null)
          diagramElement = EntityService.QueryEntity<IDiagramElement>(this.RiaSession, semanticElement.Id);
        if (diagramElement != null && diagramElement.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode")
          return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode", diagramElement);
        return null;
      }
      set
      {
        if (this.Instance == null)
          return;
        if (value == null)
        {
          this.Instance.Target = null;
        }
        else
        {
          if (this.Instance.Target != null && this.Instance.Target.Equals(value.GetInstance() as IDiagramElement))
            return;
          this.Instance.Target = value.GetInstance() as IDiagramElement;
        }
      }
    }

    /// <summary>
    /// Calls each handler in the validation chain in turn and joins their results; a newline goes
    /// before a result only once the text gathered so far is non-empty. Handlers returning "A" and
    /// "B" give "A", newline, "B"; handlers returning "" and "B" give just "B". With no handlers
    /// the result is empty.
    /// </summary>
    public override string Validate()
    {
      if (TestCaseVerifyReqLink.ValidationMethod != null)
      {
        string errors = string.Empty;
        // GetInvocationList is needed because invoking a multicast Func directly returns only the
        // last handler's result.
        foreach (var invocation in TestCaseVerifyReqLink.ValidationMethod.GetInvocationList().Cast<Func<RiaSession, TestCaseVerifyReqLink, string>>())
        {
          var error = invocation(this.RiaSession, this);
          errors += (string.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + error;
        }
        return errors;
      }
      return string.Empty;
    }

    public static Func<RiaSession, TestCaseVerifyReqLink, string> ValidationMethod
    {
      get
      {
        return TestCaseVerifyReqLink._validationMethod;
      }
      private set
      {
        // Delegates are immutable, so each add or remove builds a new chain object, which is then
        // stored with Interlocked.Exchange instead of altering the chain a reader already holds.
        System.Threading.Interlocked.Exchange<Func<RiaSession, TestCaseVerifyReqLink, string>>(ref TestCaseVerifyReqLink._validationMethod, value);
      }
    }

    public override void EntityUpdated(string propertyName)
    {
      // Copying the static chain to a local before the null check means the call uses one
      // consistent chain even if handlers are added or removed meanwhile.
      Action<RiaSession, TestCaseVerifyReqLink, string> updatedMethod = TestCaseVerifyReqLink.UpdatedMethod;
      if (updatedMethod == null)
        return;
      updatedMethod(this.RiaSession, this, propertyName);
    }

    public static Action<RiaSession, TestCaseVerifyReqLink, string> UpdatedMethod
    {
      get
      {
        return TestCaseVerifyReqLink._updatedMethod;
      }
      private set
      {
        System.Threading.Interlocked.Exchange<Action<RiaSession, TestCaseVerifyReqLink, string>>(ref TestCaseVerifyReqLink._updatedMethod, value);
      }
    }

    public override void EntityDeleted()
    {
      Action<RiaSession, TestCaseVerifyReqLink> deletedMethod = TestCaseVerifyReqLink.DeletedMethod;
      if (deletedMethod == null)
        return;
      deletedMethod(this.RiaSession, this);
    }

    public static Action<RiaSession, TestCaseVerifyReqLink> DeletedMethod
    {
      get
      {
        return TestCaseVerifyReqLink._deletedMethod;
      }
      private set
      {
        System.Threading.Interlocked.Exchange<Action<RiaSession, TestCaseVerifyReqLink>>(ref TestCaseVerifyReqLink._deletedMethod, value);
      }
    }

    public static void AddValidationMethod(Func<RiaSession, TestCaseVerifyReqLink, string> validationMethod)
    {
      // Combining with a null chain yields just the new handler, so the first add needs no special
      // case.
      TestCaseVerifyReqLink.ValidationMethod = TestCaseVerifyReqLink.ValidationMethod + validationMethod;
    }

    public static void RemoveValidationMethod(Func<RiaSession, TestCaseVerifyReqLink, string> validationMethod)
    {
      // Removes the last matching occurrence; removing a handler not in the chain leaves it
      // unchanged, and removing the only handler sets the chain back to null.
      TestCaseVerifyReqLink.ValidationMethod = TestCaseVerifyReqLink.ValidationMethod - validationMethod;
    }

    public static void AddUpdatedMethod(Action<RiaSession, TestCaseVerifyReqLink, string> updatedMethod)
    {
      TestCaseVerifyReqLink.UpdatedMethod = TestCaseVerifyReqLink.UpdatedMethod + updatedMethod;
    }

    public static void RemoveUpdatedMethod(Action<RiaSession, TestCaseVerifyReqLink, string> updatedMethod)
    {
      TestCaseVerifyReqLink.UpdatedMethod = TestCaseVerifyReqLink.UpdatedMethod - updatedMethod;
    }

    /// <summary>
    /// Saved, deleted and lifecycle hooks take no property name; handlers get only the session and
    /// this wrapper.
    /// </summary>
    public override void EntitySaved()
    {
      Action<RiaSession, TestCaseVerifyReqLink> savedMethod = TestCaseVerifyReqLink.SavedMethod;
      if (savedMethod == null)
        return;
      savedMethod(this.RiaSession, this);
    }

    public static Action<RiaSession, TestCaseVerifyReqLink> SavedMethod
    {
      get
      {
        return TestCaseVerifyReqLink._savedMethod;
      }
      private set
      {
        System.Threading.Interlocked.Exchange<Action<RiaSession, TestCaseVerifyReqLink>>(ref TestCaseVerifyReqLink._savedMethod, value);
      }
    }

    public static void AddSavedMethod(Action<RiaSession, TestCaseVerifyReqLink> savedMethod)
    {
      TestCaseVerifyReqLink.SavedMethod = TestCaseVerifyReqLink.SavedMethod + savedMethod;
    }

    public static void RemoveSavedMethod(Action<RiaSession, TestCaseVerifyReqLink> savedMethod)
    {
      TestCaseVerifyReqLink.SavedMethod = TestCaseVerifyReqLink.SavedMethod - savedMethod;
    }

    public static void AddDeletedMethod(Action<RiaSession, TestCaseVerifyReqLink> deletedMethod)
    {
      TestCaseVerifyReqLink.DeletedMethod = TestCaseVerifyReqLink.DeletedMethod + deletedMethod;
    }

    public static void RemoveDeletedMethod(Action<RiaSession, TestCaseVerifyReqLink> deletedMethod)
    {
      TestCaseVerifyReqLink.DeletedMethod = TestCaseVerifyReqLink.DeletedMethod - deletedMethod;
    }

    /// <summary>
    /// Uses the same Parent slot as RequirementsDiagram; since the parent has a single SubtypeName,
    /// at most one of the two getters returns a wrapper at a time.
    /// </summary>
    [Subsets(typeof (IElement), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
    public virtual IDomainEntityWrapper UseCaseDiagram
    {
      get
      {
        if (this.Instance == null)
          return null;
        IDiagramElement parentAs = Instance.GetParentAs<IDiagramElement>();
        if (parentAs != null && parentAs.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
          return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram", parentAs);
        return null;
      }
      set
      {
        if (this.Instance == null)
          return;
        if (value == null)
        {
          Instance.Parent = null;
        }
        else
        {
          if (Instance.Parent != null && Instance.Parent.Equals(value.GetInstance() as IDiagramElement))
            return;
          Instance.Parent = value.GetInstance() as IDiagramElement;
        }
      }
    }

    public static Action<RiaSession, TestCaseVerifyReqLink> EntityLifecycleUpdatedMethod
    {
      get
      {
        return TestCaseVerifyReqLink._entityLifecycleUpdatedMethod;
      }
      private set
      {
        System.Threading.Interlocked.Exchange<Action<RiaSession, TestCaseVerifyReqLink>>(ref TestCaseVerifyReqLink._entityLifecycleUpdatedMethod, value);
      }
    }

    public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, TestCaseVerifyReqLink> entityLifecycleUpdatedMethod)
    {
      TestCaseVerifyReqLink.EntityLifecycleUpdatedMethod = TestCaseVerifyReqLink.EntityLifecycleUpdatedMethod + entityLifecycleUpdatedMethod;
    }

    public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, TestCaseVerifyReqLink> entityLifecycleUpdatedMethod)
    {
      TestCaseVerifyReqLink.EntityLifecycleUpdatedMethod = TestCaseVerifyReqLink.EntityLifecycleUpdatedMethod - entityLifecycleUpdatedMethod;
    }

    public override void EntityLifecycleUpdated()
    {
      Action<RiaSession, TestCaseVerifyReqLink> lifecycleUpdatedMethod = TestCaseVerifyReqLink.EntityLifecycleUpdatedMethod;
      if (lifecycleUpdatedMethod == null)
        return;
      lifecycleUpdatedMethod(this.RiaSession, this);
    }

    /// <summary>
    /// Runs the same updated chain as EntityUpdated, with the same single read of the static field
    /// and null check.
    /// </summary>
    public override void InvokeUpdatedMethods(string propertyName)
    {
      Action<RiaSession, TestCaseVerifyReqLink, string> updatedMethod = TestCaseVerifyReqLink.UpdatedMethod;
      if (updatedMethod == null)
        return;
      updatedMethod(this.RiaSession, this, propertyName);
    }
  }
}
