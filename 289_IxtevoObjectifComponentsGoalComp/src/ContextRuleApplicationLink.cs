using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
/// <summary>
/// Defines methods to create instances of <code>Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink</code> wrapper
/// of a new type of domain entities. The only way to create a new entity is by calling one ot the methods listed below.
/// Domain entities are bound to a persistence mechanism (e.g. a database) and therefore have a lifespan and state that is managed
/// by RIA automatically.
/// </summary>
// TypeName of the Quality Attribute: <code>Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink</code>
// BaseTypeName of the Quality Attribute: <code>Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge</code>
// Simple BaseTypeName of the Quality Attribute: <code>IAbstractDiagramEdge</code>
[DomainEntityWrapperAttribute(typeof(IAbstractDiagramEdge))]
public class ContextRuleApplicationLink : AbstractDomainEntityWrapper
{
#region Fields

private static Func<RiaSession, ContextRuleApplicationLink, String> _validationMethod = null;
private static Action<RiaSession, ContextRuleApplicationLink, String> _updatedMethod = null;
private static Action<RiaSession, ContextRuleApplicationLink> _deletedMethod = null;
private static Action<RiaSession, ContextRuleApplicationLink> _savedMethod = null;
private static Action<RiaSession, ContextRuleApplicationLink> _entityLifecycleUpdatedMethod = null;

#endregion // Fields

#region Properties

/// <summary>
/// The RiaSession instance in which this instance is bound to.
/// </summary>
protected RiaSession RiaSession { get; private set; }

/// <summary>
/// The bound domain entity instance. When a domain entity is created using one of the constructors listed below,
/// the instance is created automatically. If this wrapper instance is created from an existing query for a domain entity, the instance
/// is a database persisted entity.
/// </summary>
public IAbstractDiagramEdge Instance { get; private set; }

/// <inheritdoc/>
public override object GetInstance() { return Instance; }

/// <inheritdoc/>
public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }

/// <inheritdoc/>
public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }

/// <inheritdoc/>
public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }

/// <summary>
/// The primary, persistent key (of type Int64) of instance of: <code>Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink</code>.
/// </summary>
[DomainElementInstanceProperty]
public Int64 Id { get { return (Instance != null) ? Instance.Id : 0; } }

/// <summary>
/// The optimistic concurrency version number (of type Int64) of instance of: <code>Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink</code>.
/// </summary>
[DomainElementInstanceProperty]
public Int64 Version { get { return (Instance != null) ? Instance.Version : 0; } }

/// <summary>
/// The name (of type String) of instance of: <code>Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink</code>.
/// </summary>
[DomainElementInstanceProperty]
public String Name
{
get { return Instance.Name; } set { Instance.Name = value; }
}

/// <summary>
/// The <code>Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType</code> (of type IStereoType) of instance of: <code>Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink</code>.
/// </summary>
[SubsetsAttribute(typeof(IElement), "StereoType")]
public IStereoType StereoType
{
get { return Instance.StereoType; } set { Instance.StereoType = value; }
}

/// <summary>
/// The collection of <code>Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty</code> of instance of: <code>Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink</code>.
/// </summary>
[SubsetsAttribute(typeof(IElement), "AllProperties")]
public ReadOnlyCollection<IProperty> AllProperties
{
get { return Instance.AllProperties; }
}

/// <summary>
/// Adds an item of type/subtype Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty to the collection of AllProperties of ContextRuleApplicationLink instance.
/// </summary>
public void AddItemToAllProperties(IProperty item)
{
Instance.AddItemToAllProperties(item);
}

/// <summary>
/// Removes an item of type/subtype Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty from the collection of AllProperties of ContextRuleApplicationLink instance.
/// </summary>
public void RemoveItemFromAllProperties(IProperty item)
{
Instance.RemoveItemFromAllProperties(item);
}

/// <summary>
/// The <code>Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplication</code> (of type/subtype IDomainDependency) of instance of: <code>Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink</code>.
/// </summary>
[SubsetsAttribute(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplication")]
public virtual ContextRuleApplication ContextRuleApplication
{
get
{
// A wrapper whose entity is missing reads every typed association as null.
if (Instance == null)
{
return null;
}
// The semantic element is read as an IDomainDependency, and only dependencies whose SubtypeName
// matches ContextRuleApplication are wrapped, so a link bound to another dependency kind reads as
// null.
var result = Instance.GetSemanticElementAs<IDomainDependency>();
if ((result != null) && (result.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplication"))
{
return new ContextRuleApplication(RiaSession, result);
}
return null;
}
set
{
// Setting an association on a wrapper without an entity is silently ignored.
if (Instance == null)
{
return;
}
if (value == null)
{
// Assigning null clears the link's semantic element instead of being ignored.
Instance.SemanticElement = null;
}
else
{
// The semantic element is reassigned only when it is unset or refers to a different entity, so
// setting the same rule application again leaves the stored reference untouched.
if((object.Equals(Instance.SemanticElement, null)) || (!Instance.SemanticElement.Equals(value.Instance)))
{
Instance.SemanticElement = value.Instance;
}
}
}
}

/// <summary>
/// The <code>Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRuleNode</code> (of type/subtype IAbstractDiagramNode) of instance of: <code>Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink</code>.
/// </summary>
// Do not use this property in WPF data bindings because it would trigger a service call every time the binding is being updated.
public virtual SystemContextRuleNode SystemContextRuleNode
{
get
{
// The null-conditional read makes a missing entity and a missing source both return null.
var _actual_result = Instance?.Source;
if (_actual_result == null)
{
return null;
}
// Source may be held as a more general entity type; when it is not already an
// IAbstractDiagramNode, the node is fetched again by Id through the session, which costs a service
// call.
var result = _actual_result as IAbstractDiagramNode;
if(result == null)
{
// A query that finds nothing leaves result null, and the getter then returns null.
result = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, _actual_result.Id);
}
// The stored node is wrapped only when its SubtypeName matches exactly; a node of any other
// subtype yields null rather than a wrapper of the wrong kind.
if ((result != null) && (result.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRuleNode"))
{
return new SystemContextRuleNode(RiaSession, result);
}
return null;
}
set
{
if (Instance == null)
{
return;
}
if (value == null)
{
// Assigning null detaches the source end of the edge.
Instance.Source = null;
}
else
{
// Source is reassigned only when it is unset or differs from the given node's entity, so repeated
// assignment of the same node leaves it unchanged.
if((object.Equals(Instance.Source, null)) || (!Instance.Source.Equals(value.Instance)))
{
Instance.Source = value.Instance;
}
}
}
}


/// <summary>
/// Creates an instance that is attached to an existing persistent instance of a domain entity.
/// The domain entity is retrieved from the RiaServices session.
/// </summary>
public ContextRuleApplicationLink(RiaSession session, IAbstractDiagramEdge instance)
{
// Both arguments are required; a wrapper without a session or an entity is never built by this
// constructor.
if (session == null)
{
throw new ArgumentNullException("session");
}
if (instance == null)
{
throw new ArgumentNullException("instance");
}
RiaSession = session;
// The wrapper keeps the unproxied entity returned by the session instead of the reference passed
// in, so later reads go to that entity.
Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
}

/// <summary>
/// The <code>Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram</code> (of type/subtype IAbstractDiagram) of instance of: <code>Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink</code>.
/// </summary>
// Do not use this property in WPF data bindings because it would trigger a service call every time the binding is being updated.
[SubsetsAttribute(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")]
public virtual SystemContextDiagram SystemContextDiagram
{
get
{
if (Instance == null)
{
return null;
}
// The owning diagram is the edge's parent, and it is wrapped only when its SubtypeName is the
// SystemContextDiagram subtype.
var result = Instance.GetParentAs<IAbstractDiagram>();
if ((result != null) && (result.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram"))
{
return new SystemContextDiagram(RiaSession, result);
}
return null;
}
set
{
if (Instance == null)
{
return;
}
if (value == null)
{
// Assigning null detaches the edge from its owning diagram.
Instance.Parent = null;
}
else
{
// The parent is reassigned only when it is unset or differs from the given diagram's entity.
if((object.Equals(Instance.Parent, null)) || (!Instance.Parent.Equals(value.Instance)))
{
Instance.Parent = value.Instance;
}
}
}
}


/// <summary>
/// Creates a new domain entity instance that is not persistent yet. The persistence table will be created automatically. The domain entities will have a
/// persistent key '<code>Id</code>' of type 'Integer', an optimistic concurrency version number, the properties listed below and hold references to object instances
/// of nested domain entities that define their association.
/// </summary>
/// <remarks>To persist this domain entity instance, the SaveEntity method must be called.</remarks>
public ContextRuleApplicationLink(RiaSession session)
{
if (session == null)
{
throw new ArgumentNullException("session");
}
RiaSession = session;
// A new edge starts transient and has no source, target, parent or semantic element until they are
// assigned.
Instance = new IAbstractDiagramEdge();
// The subtype name is what the typed getters compare against, so without it this edge would not be
// recognised as a ContextRuleApplicationLink.
Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink";
}

/// <summary>
/// The <code>Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystemNode</code> (of type/subtype IAbstractDiagramNode) of instance of: <code>Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink</code>.
/// </summary>
// Do not use this property in WPF data bindings because it would trigger a service call every time the binding is being updated.
public virtual PlannedSystemNode PlannedSystemNode
{
get
{
// The null-conditional read makes a missing entity and a missing target both return null.
var _actual_result = Instance?.Target;
if (_actual_result == null)
{
return null;
}
// Target may be held as a more general entity type; when it is not already an
// IAbstractDiagramNode, the node is fetched again by Id through the session, which costs a service
// call.
var result = _actual_result as IAbstractDiagramNode;
if(result == null)
{
result = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, _actual_result.Id);
}
// The target node is wrapped only when its SubtypeName matches the PlannedSystemNode subtype; any
// other node gives null.
if ((result != null) && (result.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystemNode"))
{
return new PlannedSystemNode(RiaSession, result);
}
return null;
}
set
{
if (Instance == null)
{
return;
}
if (value == null)
{
// Assigning null detaches the target end of the edge.
Instance.Target = null;
}
else
{
// Target is reassigned only when it is unset or differs from the given node's entity, so repeated
// assignment of the same node leaves it unchanged.
if((object.Equals(Instance.Target, null)) || (!Instance.Target.Equals(value.Instance)))
{
Instance.Target = value.Instance;
}
}
}
}


#endregion // Properties

#region Validation / Save/ Delete

/// <inheritdoc/>
public override string Validate()
{
// With no validation method registered, the result is an empty string, so an empty result means no
// hook reported a problem.
if (ValidationMethod != null)
{
var result = string.Empty;
// Each registered validation delegate is called separately so that every message is collected,
// whereas invoking the multicast delegate directly would return only the last delegate's result.
foreach (var invocation in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ContextRuleApplicationLink, String>>())
{
result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + invocation(RiaSession, this);
}
return result;
}
return string.Empty;
}

/// <summary>
/// The validation methods that is invoked before the entity is validated.
/// It is a static member (shared for all instance) and any registered user defined validation
/// method will be invoked before the protected Validate(RiaSession, ContextRuleApplicationLink) method.
/// </summary>
public static Func<RiaSession, ContextRuleApplicationLink, String> ValidationMethod
{
get
{
return _validationMethod;
}
private set
{
// The static hook field is replaced by an atomic exchange, and the new delegate is shared by every
// instance of this type.
System.Threading.Interlocked.Exchange(ref _validationMethod, value);
}
}

/// <inheritdoc/>
public override void EntityUpdated(string propertyName)
{
// Without a registered hook an update notification does nothing.
if (UpdatedMethod != null)
{
UpdatedMethod(RiaSession, this, propertyName);
}
}

/// <summary>
/// The static method that is invoked after the entity was locally updated. Since it
/// is a static member (shared for all instance) any user defined implementation will be invoked with
/// every update of any ContextRuleApplicationLink instance.
/// </summary>
public static Action<RiaSession, ContextRuleApplicationLink, String> UpdatedMethod
{
get
{
return _updatedMethod;
}
private set
{
// The updated hook is stored by atomic exchange and shared by all instances.
System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
}
}

/// <inheritdoc/>
public override void EntityDeleted()
{
if (DeletedMethod != null)
{
DeletedMethod(RiaSession, this);
}
}

/// <summary>
/// The static method that is invoked after the entity was deleted. Since it
/// is a static member (shared for all instance) any user defined implementation will be invoked with
/// every deletion of any ContextRuleApplicationLink instance.
/// </summary>
public static Action<RiaSession, ContextRuleApplicationLink> DeletedMethod
{
get
{
return _deletedMethod;
}
private set
{
// The deleted hook is stored by atomic exchange and shared by all instances.
System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
}
}

/// <summary>
/// Adds the specified user defined validation method that is invoked
/// before the ContextRuleApplicationLink is validated.
/// This also means that the execution order of your validation
/// methods will not be deterministic.
/// </summary>
public static void AddValidationMethod(Func<RiaSession, ContextRuleApplicationLink, String> validationMethod)
{
// Delegate combination appends the method, so registering the same method twice makes it run twice
// per validation.
ValidationMethod += validationMethod;
}

/// <summary>
/// Removes the specified user defined validation method that is invoked
/// before the ContextRuleApplicationLink is validated.
/// </summary>
public static void RemoveValidationMethod(Func<RiaSession, ContextRuleApplicationLink, String> validationMethod)
{
// Removing a method that was never added leaves the hook unchanged; removing the last one sets it
// back to null.
ValidationMethod -= validationMethod;
}

/// <summary>
/// Registers a user defined method that is invoked after all getters/
/// setters where called and this instance was updated. This will happen
/// automatically by the RIA framework.
/// You user defined method is invoked after the ContextRuleApplicationLink is updated.
/// This also means that the execution order of your own updated methods
/// will not be deterministic.
/// </summary>
public static void AddUpdatedMethod(Action<RiaSession, ContextRuleApplicationLink, String> updatedMethod)
{
// Adding the same updated method twice makes it run twice per update.
UpdatedMethod += updatedMethod;
}

/// <summary>
/// Removes a user defined method that is invoked after all getters/
/// setters where called and this instance was updated. This will happen
/// automatically by the RIA framework.
/// You user defined method is invoked after the ContextRuleApplicationLink is updated.
/// </summary>
public static void RemoveUpdatedMethod(Action<RiaSession, ContextRuleApplicationLink, String> updatedMethod)
{
UpdatedMethod -= updatedMethod;
}

/// <summary>
/// It is invoked after the ContextRuleApplicationLink was successfully saved to
/// the database. A custom action can be defined in the static memeber <see cref="SavedMethod"/>.
/// </summary>
public override void EntitySaved()
{
if (SavedMethod != null)
{
SavedMethod(RiaSession, this);
}
}

/// <summary>
/// The static method that is invoked after the entity was committed to the database. Since it
/// is a static member (shared for all instance) any user defined implementation will be invoked with
/// every save event of any ContextRuleApplicationLink instance.
/// </summary>
public static Action<RiaSession, ContextRuleApplicationLink> SavedMethod
{
get
{
return _savedMethod;
}
private set
{
// The saved hook is stored by atomic exchange and shared by all instances.
System.Threading.Interlocked.Exchange(ref _savedMethod, value);
}
}

/// <summary>
/// Adds the specified user defined method that is invoked
/// after the ContextRuleApplicationLink was saved. This also means
/// that the execution order of your own saved methods
/// is indeterministic.
/// </summary>
public static void AddSavedMethod(Action<RiaSession, ContextRuleApplicationLink> savedMethod)
{
// Adding the same saved method twice makes it run twice per save.
SavedMethod += savedMethod;
}

/// <summary>
/// Removes the specified user defined method that is invoked
/// after the ContextRuleApplicationLink was saved.
/// </summary>
public static void RemoveSavedMethod(Action<RiaSession, ContextRuleApplicationLink> savedMethod)
{
SavedMethod -= savedMethod;
}

/// <summary>
/// Adds the specified user defined method that is invoked
/// after the ContextRuleApplicationLink was deleted. This also means
/// that the execution order of your own deleted methods
/// is indeterministic.
/// </summary>
public static void AddDeletedMethod(Action<RiaSession, ContextRuleApplicationLink> deletedMethod)
{
// Adding the same deleted method twice makes it run twice per deletion.
DeletedMethod += deletedMethod;
}

/// <summary>
/// Removes the specified user defined method that is invoked
/// after the ContextRuleApplicationLink was deleted.
/// </summary>
public static void RemoveDeletedMethod(Action<RiaSession, ContextRuleApplicationLink> deletedMethod)
{
DeletedMethod -= deletedMethod;
}

/// <summary>
/// The static method that is invoked after the entity was locally updated by the RIA framework.
/// The user defined method is invoked immediately when a local update is recognized.
/// This means that the user defined method is invoked before the local entity was saved via
/// the webservice call to the persistence layer.
/// </summary>
public static Action<RiaSession, ContextRuleApplicationLink> EntityLifecycleUpdatedMethod
{
get
{
return _entityLifecycleUpdatedMethod;
}
private set
{
// The lifecycle hook is stored by atomic exchange and shared by all instances.
System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
}
}

/// <summary>
/// Adds the specified user defined method that is invoked after the
/// ContextRuleApplicationLink was locally updated by the RIA framework.
/// This may happen if another entity with a bidirectional relationship to this entity
/// was updated or if any other entity, that holds a dependency using the
/// HasLifecycleDependencyAttribute, was changed.
/// </summary>
public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ContextRuleApplicationLink> entityLifecycleUpdatedMethod)
{
// Adding the same lifecycle method twice makes it run twice per local update.
EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
}

/// <summary>
/// Removes the specified user defined method that is invoked after the
/// ContextRuleApplicationLink was locally updated by the RIA framework.
/// This may happen if another entity with a bidirectional relationship to this entity
/// was updated or if any other entity, that holds a dependency using the
/// HasLifecycleDependencyAttribute, was changed.
/// </summary>
public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ContextRuleApplicationLink> entityLifecycleUpdatedMethod)
{
EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
}

/// <summary>
/// The RiaServices framework calls this method when the local instance was
/// updated right before the UI will be updated. This method invokes the
/// registered user defined 'EntityLifecycleUpdatedMethod'.
/// </summary>
public override void EntityLifecycleUpdated()
{
// Without a registered hook a lifecycle update does nothing.
if (EntityLifecycleUpdatedMethod != null)
{
EntityLifecycleUpdatedMethod(RiaSession, this);
}
}

/// <summary>
/// The RiaServices framework calls this method when the local instance was
/// updated. This method invokes the registered user defined 'UpdatedMethod'.
/// </summary>
public override void InvokeUpdatedMethods(string propertyName)
{
// Does the same as EntityUpdated, using a null-conditional call instead of an explicit check.
UpdatedMethod?.Invoke(RiaSession, this, propertyName);
}

#endregion // Validation / Save/ Delete
}
}
