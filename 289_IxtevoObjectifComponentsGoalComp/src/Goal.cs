namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Threading;
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
  using Ixtevo.RiaFramework.RiaEntityAttributes;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

  /// <summary>
  /// Represents a goal that defines one of the project owners
  /// organizational targets.
  /// </summary>
  [AllowedCopyMoveAction(CopyMoveAction.Copy | CopyMoveAction.Move, false), DomainEntityWrapper(typeof(IDomainElement))]
  public class Goal : AbstractDomainEntityWrapper
  {
    /// <summary>
    /// These hook fields are static, so one set of hooks serves every Goal in every session. Each
    /// hook receives the session as an argument for that reason.
    /// </summary>
    private static System.Func<RiaSession, Goal, string> validationMethodField;
    private static System.Action<RiaSession, Goal, string> updatedMethodField;
    private static System.Action<RiaSession, Goal> deletedMethodField;
    private static System.Action<RiaSession, Goal> savedMethodField;
    private static System.Action<RiaSession, Goal> entityLifecycleUpdatedMethodField;

    /// <summary>The domain session.</summary>
    protected RiaSession RiaSession { get; private set; }

    /// <summary>Gets the instance.</summary>
    /// <value>The instance.</value>
    public IDomainElement Instance { get; private set; }

    /// <summary>Gets the instance.</summary>
    /// <returns>The IElement instance.</returns>
    public override object GetInstance()
    {
      // This returns the unproxied entity stored by the constructor.
      return this.Instance;
    }

    /// <summary>Gets a value indicating whether the instance has not yet been
    /// saved to the database.</summary>
    public override bool IsEntityTransient
    {
      get
      {
        return this.Instance.IsEntityTransient;
      }
    }

    /// <summary>Gets a value indicating whether the instance has been
    /// saved to the database.</summary>
    public override bool IsEntityPersistent
    {
      get
      {
        return this.Instance.IsEntityPersistent;
      }
    }

    /// <summary>Gets a value indicating whether the instance has been
    /// marked for deletion but not yet deleted from the database.</summary>
    public override bool IsEntityDeleted
    {
      get
      {
        return this.Instance.IsEntityDeleted;
      }
    }

    /// <summary>Gets the identifier of the wrapped instance.</summary>
    /// <value>The identifier, or 0 if there is no instance.</value>
    [DomainElementInstanceProperty]
    public long Id 
    { 
      get
      {
        // Id reads 0 when no instance is wrapped.
        if (this.Instance != null)
        {
          return this.Instance.Id;
        }
        else
        {
          return 0;
        }
      }
    }

    /// <summary>Gets the version of the wrapped instance.</summary>
    /// <value>The version, or 0 if there is no instance.</value>
    [DomainElementInstanceProperty]
    public long Version 
    { 
      get
      {
        // Version also reads 0 when no instance is wrapped.
        if (this.Instance != null)
        {
          return this.Instance.Version;
        }
        else
        {
          return 0;
        }
      }
    }

    /// <summary>
    /// The name of the goal.
    /// </summary>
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

    /// <summary>Gets / sets the stereotype. The subsets for this property is determined by model configuration.</summary>
    /// <value>The stereo type.</value>
    [Subsets(typeof(IElement), "StereoType")]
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

    /// <summary>Get all properties of this instance.</summary>
    /// <value>All properties in this instance.</value>
    [Subsets(typeof(IElement), "AllProperties")]
    public ReadOnlyCollection<IProperty> AllProperties
    {
      get
      {
        return this.Instance.AllProperties;
      }
    }

    /// <summary>Add a single instance to the AllProperties subset.</summary>
    /// <param name="item">The element to add to the AllProperties.</param>
    public void AddItemToAllProperties(IProperty item)
    {
      this.Instance.AddItemToAllProperties(item);
    }

    /// <summary>Remove a single instance to the AllProperties subset.</summary>
    /// <param name="item">The element to remove from the AllProperties.</param>
    public void RemoveItemFromAllProperties(IProperty item)
    {
      this.Instance.RemoveItemFromAllProperties(item);
    }

    /// <summary>Initializes a new instance of the <see cref="Goal"/>
    /// class for an existing entity instance.</summary>
    /// <param name="session">The session that the new instance is associated with.</param>
    /// <param name="instance">The wrapped instance.</param>
    public Goal(RiaSession session, IDomainElement instance)
    {
      // Both constructors reject a null session. This one also rejects a null instance, so
      // Instance is set whenever a constructor finishes.
      if (session == null)
      {
        throw new System.ArgumentNullException("session");
      }
      
      if (instance == null)
      {
        throw new System.ArgumentNullException("instance");
      }

      this.RiaSession = session;
      // The instance is unproxied so that Instance holds the session's actual entity rather than a
      // proxy around it.
      this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
    }

    /// <summary>Initializes a new instance of the <see cref="Goal"/> class.</summary>
    public Goal(RiaSession session)
    {
      if (session == null)
      {
        throw new System.ArgumentNullException("session");
      }
      
      this.RiaSession = session;

      // A fresh entity is created for a new goal. It stays transient until it is saved.
      this.Instance = new IDomainElement();
      // The collection getters find wrappers by this subtype string, so it must match the full
      // type name used in those filters exactly.
      this.Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal";
    }

    /// <summary>
    /// Gets/sets a collection of the goal nodes in a use case diagram that refer to this <see cref="Goal"/> instance.
    /// </summary>
    [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode")]
    public virtual IList<GoalNode> GoalNodes
    {
      get
      {
        IList<GoalNode> list = new List<GoalNode>();
        if (this.Instance == null)
        {
          return list;
        }
        // Only diagram nodes whose subtype name marks them as goal nodes are wrapped. A new
        // wrapper is built on every read, and the returned list is a fresh copy, so adding to or
        // removing from it does not change the model.
        foreach (IAbstractDiagramNode var in this.Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode"))
        {
          list.Add(new GoalNode(this.RiaSession, var));
        }

        return list;
      }
    }
    /// <summary>
    /// Gets/sets the package that contain this goal.
    /// </summary>
    [Subsets(typeof(IElement), "Owner")]
    public virtual IPackage Package
    { 
      get
      {
        if (this.Instance == null)
        {
          return default(IPackage);
        }
        return this.Instance.GetParentAs<IPackage>();
      }
      set
      {
        if (this.Instance == null)
        {
          return;
        }

        // A null value clears Parent whatever kind of owner it currently is. Package and
        // ParentAsPattern share the single Parent reference, so setting either one replaces the
        // other.
        if (value == null)
        {
          this.Instance.Parent = null;
          return;
        }

        // Parent is assigned only when it differs by Equals, so setting the same package again
        // leaves the entity untouched.
        if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value))
        {
          this.Instance.Parent = value;
        }
      }
    }

    /// <summary>
    /// More explaining content for this goal.
    /// </summary>
    [DomainElementProperty]
    [LargeTextFormat("RTF")]
    public  string Content
    {
      get
      {
        string value = "";
        // The getter never returns null. A missing property, or one with null RTF, reads as an
        // empty string.
        IDomainElementProperty property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Content");
        if (property != null && property.ValueAsRtf != null)
        {
          value = property.ValueAsRtf;
        }
        return value;
      }
      set
      {
        IDomainElementProperty property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Content");
        // When no stored property exists yet, a new one is attached to this element. Update hooks
        // and Touch then run even if the value equals what the getter returned before.
        if (property == null)
        {
          property = new IDomainElementProperty();
          property.PropertyName = "Content";
          property.DomainElement = this.Instance;
          property.ValueAsRtf = value;
          // Update hooks run before Touch on both paths.
          this.EntityUpdated("Content");
          this.Instance.Touch();
          return;
        }
        // An existing property is written, and hooks fire, only when the string differs by ordinal
        // comparison. An unchanged value causes no notification.
        if (property.ValueAsRtf != value)
        {
          property.ValueAsRtf = value;
          this.EntityUpdated("Content");
          this.Instance.Touch();
        }
      }
    }

    /// <summary>
    /// Gets/sets a collection of the GoalAndRelationship instances that refer to this Goal via the Client property.
    /// </summary>
    [Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndRelationship")]
    public virtual IList<GoalAndRelationship> GoalAndRelationships
    {
      get
      {
        IList<GoalAndRelationship> list = new List<GoalAndRelationship>();
        if (this.Instance == null)
        {
          return list;
        }
        // Dependencies, Servers and Clients are filtered by subtype name. The same underlying
        // collection therefore feeds the And, Or, Conflict and Demand lists without overlap.
        foreach (IDomainDependency var in this.Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndRelationship"))
        {
          list.Add(new GoalAndRelationship(this.RiaSession, var));
        }

        return list;
      }
    }

    /// <summary>
    /// Gets/sets a collection of the GoalAndRelationship instances that refer to this Goal via the Server property.
    /// </summary>
    [Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndRelationship")]
    public virtual IList<GoalAndRelationship> OutgoingGoalAndRelationships
    {
      get
      {
        IList<GoalAndRelationship> list = new List<GoalAndRelationship>();
        if (this.Instance == null)
        {
          return list;
        }
        // This getter reads the Servers collection, while the incoming lists read Clients and
        // GoalAndRelationships reads Dependencies.
        foreach (IDomainDependency var in this.Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndRelationship"))
        {
          list.Add(new GoalAndRelationship(this.RiaSession, var));
        }

        return list;
      }
    }

    /// <summary>
    /// Gets/sets a collection of the GoalAndRelationship instances that refer to this Goal via the Client property.
    /// </summary>
    [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndRelationship")]
    public virtual IList<GoalAndRelationship> IncomingGoalAndRelationships
    {
      get
      {
        IList<GoalAndRelationship> list = new List<GoalAndRelationship>();
        if (this.Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency var in this.Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndRelationship"))
        {
          list.Add(new GoalAndRelationship(this.RiaSession, var));
        }

        return list;
      }
    }

    /// <summary>
    /// Gets/sets a collection of the GoalOrRelationship instances that refer to this Goal via the Client property.
    /// </summary>
    [Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrRelationship")]
    public virtual IList<GoalOrRelationship> GoalOrRelationships
    {
      get
      {
        IList<GoalOrRelationship> list = new List<GoalOrRelationship>();
        if (this.Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency var in this.Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrRelationship"))
        {
          list.Add(new GoalOrRelationship(this.RiaSession, var));
        }

        return list;
      }
    }

    /// <summary>
    /// Gets/sets a collection of the GoalOrRelationship instances that refer to this Goal via the Server property.
    /// </summary>
    [Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrRelationship")]
    public virtual IList<GoalOrRelationship> OutgoingGoalOrRelationships
    {
      get
      {
        IList<GoalOrRelationship> list = new List<GoalOrRelationship>();
        if (this.Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency var in this.Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrRelationship"))
        {
          list.Add(new GoalOrRelationship(this.RiaSession, var));
        }

        return list;
      }
    }

    /// <summary>
    /// Gets/sets a collection of the GoalOrRelationship instances that refer to this Goal via the Client property.
    /// </summary>
    [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrRelationship")]
    public virtual IList<GoalOrRelationship> IncomingGoalOrRelationships
    {
      get
      {
        IList<GoalOrRelationship> list = new List<GoalOrRelationship>();
        if (this.Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency var in this.Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrRelationship"))
        {
          list.Add(new GoalOrRelationship(this.RiaSession, var));
        }

        return list;
      }
    }

    /// <summary>
    /// Gets/sets a collection of the GoalConflictRelationship instances that refer to this Goal via the Client property.
    /// </summary>
    [Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalConflictRelationship")]
    public virtual IList<GoalConflictRelationship> GoalConflictRelationships
    {
      get
      {
        IList<GoalConflictRelationship> list = new List<GoalConflictRelationship>();
        if (this.Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency var in this.Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalConflictRelationship"))
        {
          list.Add(new GoalConflictRelationship(this.RiaSession, var));
        }

        return list;
      }
    }

    /// <summary>
    /// Gets/sets a collection of the GoalConflictRelationship instances that refer to this Goal via the Server property.
    /// </summary>
    [Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalConflictRelationship")]
    public virtual IList<GoalConflictRelationship> OutgoingGoalConflictRelationships
    {
      get
      {
        IList<GoalConflictRelationship> list = new List<GoalConflictRelationship>();
        if (this.Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency var in this.Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalConflictRelationship"))
        {
          list.Add(new GoalConflictRelationship(this.RiaSession, var));
        }

        return list;
      }
    }

    /// <summary>
    /// Gets/sets a collection of the GoalConflictRelationship instances that refer to this Goal via the Client property.
    /// </summary>
    [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalConflictRelationship")]
    public virtual IList<GoalConflictRelationship> IncomingGoalConflictRelationships
    {
      get
      {
        IList<GoalConflictRelationship> list = new List<GoalConflictRelationship>();
        if (this.Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency var in this.Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalConflictRelationship"))
        {
          list.Add(new GoalConflictRelationship(this.RiaSession, var));
        }

        return list;
      }
    }

    /// <summary>
    /// Gets/sets a collection of the GoalDemandRelationship instances that refer to this Goal via the Client property.
    /// </summary>
    [Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDemandRelationship")]
    public virtual IList<GoalDemandRelationship> GoalDemandRelationships
    {
      get
      {
        IList<GoalDemandRelationship> list = new List<GoalDemandRelationship>();
        if (this.Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency var in this.Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDemandRelationship"))
        {
          list.Add(new GoalDemandRelationship(this.RiaSession, var));
        }

        return list;
      }
    }

    /// <summary>
    /// Gets/sets a collection of the GoalDemandRelationship instances that refer to this Goal via the Server property.
    /// </summary>
    [Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDemandRelationship")]
    public virtual IList<GoalDemandRelationship> OutgoingGoalDemandRelationships
    {
      get
      {
        IList<GoalDemandRelationship> list = new List<GoalDemandRelationship>();
        if (this.Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency var in this.Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDemandRelationship"))
        {
          list.Add(new GoalDemandRelationship(this.RiaSession, var));
        }

        return list;
      }
    }

    /// <summary>
    /// Gets/sets a collection of the GoalDemandRelationship instances that refer to this Goal via the Client property.
    /// </summary>
    [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDemandRelationship")]
    public virtual IList<GoalDemandRelationship> IncomingGoalDemandRelationships
    {
      get
      {
        IList<GoalDemandRelationship> list = new List<GoalDemandRelationship>();
        if (this.Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency var in this.Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDemandRelationship"))
        {
          list.Add(new GoalDemandRelationship(this.RiaSession, var));
        }

        return list;
      }
    }

    public override string Validate()
    {
      // With no hooks registered, validation yields an empty string, never null.
      if (ValidationMethod != null)
      {
        string ruleValidationText = string.Empty;
        // Each hook is called separately through GetInvocationList. Invoking a multicast Func
        // directly would return only the last hook's result.
        foreach (Func<RiaSession, Goal, string> item in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, Goal, string>>())
        {
          // A newline is added only when the text gathered so far is non-empty. For hooks
          // returning "A", "" and "B", the result is "A", then "A\n", then "A\n\nB". For hooks
          // returning "" and "B", the result is just "B". A null result joins like an empty
          // string.
          ruleValidationText = ruleValidationText + (string.IsNullOrEmpty(ruleValidationText) ? "" : System.Environment.NewLine) + item(this.RiaSession, this);
        }
        return ruleValidationText;
      }
      return string.Empty;
    }

    /// <summary>Gets or sets a static reference to the method that validates entity instances
    /// that are wrapped by this type.</summary>
    public static System.Func<RiaSession, Goal, string> ValidationMethod
    {
      get
      {
        return validationMethodField;
      }
      private set
      {
        // Only the store is done through Interlocked.Exchange. The Add and Remove methods read the
        // current value, combine it with the new delegate and then store the result.
        Interlocked.Exchange(ref validationMethodField, value);
      }
    }

    /// <summary>
    /// Gets/sets a collection of the OwnsRelationship instances that refer to this Goal via the Client property.
    /// </summary>
    [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship")]
    public virtual IList<OwnsRelationship> IncomingOwnsRelationships
    {
      get
      {
        IList<OwnsRelationship> list = new List<OwnsRelationship>();
        if (this.Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency var in this.Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.OwnsRelationship"))
        {
          list.Add(new OwnsRelationship(this.RiaSession, var));
        }

        return list;
      }
    }

    /// <summary>
    /// Additional information of restrictions, such as legal, policies, and constraints, in relation to this
    /// element.
    /// </summary>
    [DomainElementProperty]
    [LargeTextFormat("RTF")]
    public  string Restrictions
    {
      get
      {
        string value = "";
        IDomainElementProperty property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Restrictions");
        if (property != null && property.ValueAsRtf != null)
        {
          value = property.ValueAsRtf;
        }
        return value;
      }
      set
      {
        // This follows the same create-or-compare rules as Content, keyed by the name
        // "Restrictions".
        IDomainElementProperty property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Restrictions");
        if (property == null)
        {
          property = new IDomainElementProperty();
          property.PropertyName = "Restrictions";
          property.DomainElement = this.Instance;
          property.ValueAsRtf = value;
          this.EntityUpdated("Restrictions");
          this.Instance.Touch();
          return;
        }
        if (property.ValueAsRtf != value)
        {
          property.ValueAsRtf = value;
          this.EntityUpdated("Restrictions");
          this.Instance.Touch();
        }
      }
    }

    /// <summary>
    /// The source of this element. It may refer to e.g. a document, a meeting, or an author/architect.
    /// </summary>
    [DomainElementProperty]
    [LargeTextFormat("RTF")]
    public  string Source
    {
      get
      {
        string value = "";
        IDomainElementProperty property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Source");
        if (property != null && property.ValueAsRtf != null)
        {
          value = property.ValueAsRtf;
        }
        return value;
      }
      set
      {
        // This follows the same rules, keyed by "Source".
        IDomainElementProperty property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Source");
        if (property == null)
        {
          property = new IDomainElementProperty();
          property.PropertyName = "Source";
          property.DomainElement = this.Instance;
          property.ValueAsRtf = value;
          this.EntityUpdated("Source");
          this.Instance.Touch();
          return;
        }
        if (property.ValueAsRtf != value)
        {
          property.ValueAsRtf = value;
          this.EntityUpdated("Source");
          this.Instance.Touch();
        }
      }
    }

    /// <summary>
    /// The reason for this element's existence in the project.
    /// May refer to existing documents or discussions that evolved into the element instance.
    /// </summary>
    [DomainElementProperty]
    [LargeTextFormat("RTF")]
    public  string Reason
    {
      get
      {
        string value = "";
        IDomainElementProperty property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Reason");
        if (property != null && property.ValueAsRtf != null)
        {
          value = property.ValueAsRtf;
        }
        return value;
      }
      set
      {
        // This follows the same rules, keyed by "Reason".
        IDomainElementProperty property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Reason");
        if (property == null)
        {
          property = new IDomainElementProperty();
          property.PropertyName = "Reason";
          property.DomainElement = this.Instance;
          property.ValueAsRtf = value;
          this.EntityUpdated("Reason");
          this.Instance.Touch();
          return;
        }
        if (property.ValueAsRtf != value)
        {
          property.ValueAsRtf = value;
          this.EntityUpdated("Reason");
          this.Instance.Touch();
        }
      }
    }

    /// <summary>
    /// Risks of this element. Risks refer to hindrances that currently jeopardize the
    /// achievement of a result (e.g. solution payoff) if nothing is done about them.
    /// </summary>
    [DomainElementProperty]
    [LargeTextFormat("RTF")]
    public  string Risks
    {
      get
      {
        string value = "";
        IDomainElementProperty property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Risks");
        if (property != null && property.ValueAsRtf != null)
        {
          value = property.ValueAsRtf;
        }
        return value;
      }
      set
      {
        // This follows the same rules, keyed by "Risks".
        IDomainElementProperty property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Risks");
        if (property == null)
        {
          property = new IDomainElementProperty();
          property.PropertyName = "Risks";
          property.DomainElement = this.Instance;
          property.ValueAsRtf = value;
          this.EntityUpdated("Risks");
          this.Instance.Touch();
          return;
        }
        if (property.ValueAsRtf != value)
        {
          property.ValueAsRtf = value;
          this.EntityUpdated("Risks");
          this.Instance.Touch();
        }
      }
    }

    /// <summary>
    /// States the benefit for a stakeholder when a goal is achieved.
    /// </summary>
    [DomainElementProperty]
    [LargeTextFormat("RTF")]
    public  string BenefitForStakeholder
    {
      get
      {
        string value = "";
        IDomainElementProperty property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "BenefitForStakeholder");
        if (property != null && property.ValueAsRtf != null)
        {
          value = property.ValueAsRtf;
        }
        return value;
      }
      set
      {
        // This follows the same rules, keyed by "BenefitForStakeholder".
        IDomainElementProperty property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "BenefitForStakeholder");
        if (property == null)
        {
          property = new IDomainElementProperty();
          property.PropertyName = "BenefitForStakeholder";
          property.DomainElement = this.Instance;
          property.ValueAsRtf = value;
          this.EntityUpdated("BenefitForStakeholder");
          this.Instance.Touch();
          return;
        }
        if (property.ValueAsRtf != value)
        {
          property.ValueAsRtf = value;
          this.EntityUpdated("BenefitForStakeholder");
          this.Instance.Touch();
        }
      }
    }

    /// <summary>
    /// A unique Identifier for the element, to aid cross-references.
    /// </summary>
    [DomainElementProperty]
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public  string Identifier
    {
      get
      {
        string value = "";
        // Identifier is held as a plain string in ValueAsString rather than as RTF, unlike the
        // other text properties.
        IDomainElementProperty property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
        if (property != null && property.ValueAsString != null)
        {
          value = property.ValueAsString;
        }
        return value;
      }
      set
      {
        IDomainElementProperty property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
        if (property == null)
        {
          property = new IDomainElementProperty();
          property.PropertyName = "Identifier";
          property.DomainElement = this.Instance;
          property.ValueAsString = value;
          this.EntityUpdated("Identifier");
          this.Instance.Touch();
          return;
        }
        // An empty string and null are different values here. Setting null over an empty stored
        // value therefore counts as a change and notifies.
        if (property.ValueAsString != value)
        {
          property.ValueAsString = value;
          this.EntityUpdated("Identifier");
          this.Instance.Touch();
        }
      }
    }

    /// <summary>
    /// Gets/sets a collection of the goal descriptive link instances that are associated with
    /// this goal, organised in a simple tree structure.
    /// </summary>
    [Subsets(typeof(IElement), "DomainElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDescriptiveLink")]
    public virtual IList<GoalDescriptiveLink> ChildGoalDescriptiveLinks
    {
      get
      {
        IList<GoalDescriptiveLink> list = new List<GoalDescriptiveLink>();
        if (this.Instance == null)
        {
          return list;
        }
        // These are child domain elements, not dependencies, filtered by the descriptive link
        // subtype name.
        foreach (IDomainElement var in this.Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDescriptiveLink"))
        {
          list.Add(new GoalDescriptiveLink(this.RiaSession, var));
        }

        return list;
      }
    }

    /// <summary>
    /// Gets/sets a collection of the GoalDerivedReqRshp instances that refer to this Goal via the Client property.
    /// </summary>
    [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqRshp")]
    public virtual IList<IDomainEntityWrapper> GoalDeriveReqRshps
    {
      get
      {
        IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
        // Clients may be null when there is no instance. In that case an empty list is returned.
        ReadOnlyCollection<IDependsRelationship> dependencies = this.Instance?.Clients;
        if (dependencies == null)
        {
          return list;
        }
        foreach (IDomainDependency var in dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqRshp"))
        {
          // The wrapper type for this relationship lives in the requirement component, so it is
          // built by type name through the entity service. The list is typed as
          // IDomainEntityWrapper for that reason.
          list.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.GoalDerivedReqRshp", var));
        }

        return list;
      }
    }

    /// <summary>
    /// Gets/sets a collection of the GoalDerivedUseCaseRshp instances that refer to this Goal via the Client property.
    /// </summary>
    [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.GoalDerivedUseCaseRshp")]
    public virtual IList<IDomainEntityWrapper> GoalDerivedUseCaseRshps
    {
      get
      {
        IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
        ReadOnlyCollection<IDependsRelationship> dependencies = this.Instance?.Clients;
        if (dependencies == null)
        {
          return list;
        }
        foreach (IDomainDependency var in dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.GoalDerivedUseCaseRshp"))
        {
          // The same by-name construction is used here for the use case relationship type.
          list.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.GoalDerivedUseCaseRshp", var));
        }

        return list;
      }
    }

    /// <summary>
    /// Property setters call this after a change. The hook receives the name of the changed
    /// property.
    /// </summary>
    public override void EntityUpdated(string propertyName)
    {
      if (UpdatedMethod != null)
      {
        UpdatedMethod(this.RiaSession, this, propertyName);
      }
    }

    /// <summary>Gets or sets a static reference to the method that is called after an entity has been updated.</summary>
    public static System.Action<RiaSession, Goal, string> UpdatedMethod
    {
      get
      {
        return updatedMethodField;
      }
      private set
      {
        Interlocked.Exchange(ref updatedMethodField, value);
      }
    }

    /// <summary>
    /// This runs the deleted hook, if one is registered, with this wrapper and its session.
    /// </summary>
    public override void EntityDeleted()
    {
      if (DeletedMethod != null)
      {
        DeletedMethod(this.RiaSession, this);
      }
    }

    /// <summary>Gets or sets a static reference to the method that is called after an entity has been deleted.</summary>
    public static System.Action<RiaSession, Goal> DeletedMethod
    {
      get
      {
        return deletedMethodField;
      }
      private set
      {
        Interlocked.Exchange(ref deletedMethodField, value);
      }
    }

    /// <summary>Adds an entity validation method that is called after an IDomainEntityWrapper has been updated.</summary>
    public static void AddValidationMethod(System.Func<RiaSession, Goal, string> validationMethod)
    {
      // Adding to a null delegate gives the new method alone. Removing the last method sets the
      // property back to null, so Validate then returns an empty string.
      ValidationMethod += validationMethod;
    }

    /// <summary>Removes an entity validation method.</summary>
    public static void RemoveValidationMethod(System.Func<RiaSession, Goal, string> validationMethod)
    {
      ValidationMethod -= validationMethod;
    }
    /// <summary>Adds an entity updated method that is called after an IDomainEntityWrapper has been updated.</summary>
    public static void AddUpdatedMethod(System.Action<RiaSession, Goal, string> updatedMethod)
    {
      UpdatedMethod += updatedMethod;
    }

    /// <summary>Removes an entity updated method.</summary>
    public static void RemoveUpdatedMethod(System.Action<RiaSession, Goal, string> updatedMethod)
    {
      UpdatedMethod -= updatedMethod;
    }

    /// <summary>
    /// This runs the saved hook, if one is registered, with this wrapper and its session.
    /// </summary>
    public override void EntitySaved()
    {
      if (SavedMethod != null)
      {
        SavedMethod(this.RiaSession, this);
      }
    }

    /// <summary>Gets or sets a static reference to the method that is called after an entity has been saved.</summary>
    public static System.Action<RiaSession, Goal> SavedMethod
    {
      get
      {
        return savedMethodField;
      }
      private set
      {
        Interlocked.Exchange(ref savedMethodField, value);
      }
    }

    /// <summary>Adds an entity saved method that is called after an IDomainEntityWrapper has been saved.</summary>
    public static void AddSavedMethod(System.Action<RiaSession, Goal> savedMethod)
    {
      SavedMethod += savedMethod;
    }

    /// <summary>Removes an entity saved method.</summary>
    public static void RemoveSavedMethod(System.Action<RiaSession, Goal> savedMethod)
    {
      SavedMethod -= savedMethod;
    }

    /// <summary>Adds an entity deleted method that is called after an IDomainEntityWrapper has been deleted.</summary>
    public static void AddDeletedMethod(System.Action<RiaSession, Goal> deletedMethod)
    {
      DeletedMethod += deletedMethod;
    }

    /// <summary>Removes an entity deleted method.</summary>
    public static void RemoveDeletedMethod(System.Action<RiaSession, Goal> deletedMethod)
    {
      DeletedMethod -= deletedMethod;
    }

    /// <summary>
    /// Gets or sets the pattern that owns this wrapper via the parent property.
    /// </summary>
    [Subsets(typeof(IElement), "Owner")]
    public virtual Pattern ParentAsPattern
    {
      get
      {
        if (this.Instance == null)
        {
          return default(Pattern);
        }
        return this.Instance.GetParentAs<Pattern>();
      }
      set
      {
        if (this.Instance == null)
        {
          return;
        }

        // This shares Parent with Package. Clearing or setting it here also changes the value
        // Package returns.
        if (value == null)
        {
          this.Instance.Parent = null;
          return;
        }

        if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value))
        {
          this.Instance.Parent = value;
        }
      }
    }

    /// <summary>Gets or sets a static reference to the method that is called after an entity lifecycle has been updated.</summary>
    public static System.Action<RiaSession, Goal> EntityLifecycleUpdatedMethod
    {
      get
      {
        return entityLifecycleUpdatedMethodField;
      }
      private set
      {
        Interlocked.Exchange(ref entityLifecycleUpdatedMethodField, value);
      }
    }

    /// <summary>Adds an entity lifecycle updated method that is called after an IDomainEntityWrapper has been updated.</summary>
    public static void AddEntityLifecycleUpdatedMethod(System.Action<RiaSession, Goal> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
    }

    /// <summary>Removes an entity lifecycle updated method.</summary>
    public static void RemoveEntityLifecycleUpdatedMethod(System.Action<RiaSession, Goal> entityLifecycleUpdatedMethod)
    {
      EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
    }

    /// <summary>
    /// This raises only the lifecycle hook. The ordinary update hooks are not called here.
    /// </summary>
    public override void EntityLifecycleUpdated()
    {
      if (EntityLifecycleUpdatedMethod != null)
      {
        EntityLifecycleUpdatedMethod(this.RiaSession, this);
      }
    }
    /// <summary>
    /// This performs the same call as EntityUpdated, raising the update hook for the named
    /// property.
    /// </summary>
    public override void InvokeUpdatedMethods(string propertyName)
    {

      if (UpdatedMethod != null)
      {
          UpdatedMethod(RiaSession, this, propertyName);
      }
    }

    /// <summary>
    /// Return the plain Text of the Content.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public string ContentAsPlainText 
	{ 
      get
      {
        // This yields null when there is no instance, whereas the RTF getter Content returns an
        // empty string in that case.
        return Instance?.GetDomainPropertyValueAsPlainText("Content");
      }
     }

    /// <summary>
    /// Return the plain Text of the Restrictions.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public string RestrictionsAsPlainText 
	{ 
      get
      {
        return Instance?.GetDomainPropertyValueAsPlainText("Restrictions");
      }
     }

    /// <summary>
    /// Return the plain Text of the Source.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public string SourceAsPlainText 
	{ 
      get
      {
        return Instance?.GetDomainPropertyValueAsPlainText("Source");
      }
     }

    /// <summary>
    /// Return the plain Text of the Reason.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public string ReasonAsPlainText 
	{ 
      get
      {
        return Instance?.GetDomainPropertyValueAsPlainText("Reason");
      }
     }

    /// <summary>
    /// Return the plain Text of the Risks.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public string RisksAsPlainText 
	{ 
      get
      {
        return Instance?.GetDomainPropertyValueAsPlainText("Risks");
      }
     }

    /// <summary>
    /// Return the plain Text of the BenefitForStakeholder.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public string BenefitForStakeholderAsPlainText 
	{ 
      get
      {
        return Instance?.GetDomainPropertyValueAsPlainText("BenefitForStakeholder");
      }
     }

  }
}
