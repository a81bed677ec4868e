/*
 * Wraps a dependency entity from the domain model as a typed relationship running from a
 * PersonaScenario (client) to a use case (server), forwarding most properties to the wrapped
 * Instance. The constructors either adopt an existing entity or create a new one tagged with this
 * class's full name in SubtypeName. That same string convention is how the navigation properties
 * recognise the parent scenario, the client scenario and the child link edges. Static delegate
 * fields hold hooks shared by all wrappers of this type: the Add and Remove methods combine or
 * strip delegates, and the overridden lifecycle methods call them with the wrapper's session and
 * itself.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Threading;
    using System.Xml.Linq;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using ꓸIDomainDependency = Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency;
    using ꓸIElement = Ixtevo.Objectif.Components.EntityComponent.Entities.IElement;
    using ꓸIRelationship = Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship;
    using ꓸIStereoType = Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType;
    using ꓸIProperty = Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty;
    using ꓸIAbstractDiagramEdge = Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge;
    using ꓸIDomainElement = Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement;
    using ꓸIUseCase = Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;

    [DomainEntityWrapper(typeof(ꓸIDomainDependency))]
    public class PersonaScenSpecializeUseCaseRshp : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Each hook field holds a multicast delegate built by its matching Add method and is null
        /// until one is registered; being static, a registration affects every instance of this
        /// wrapper.
        /// </summary>
        private static Func<RiaSession, PersonaScenSpecializeUseCaseRshp, string> _validationMethod;
        private static Action<RiaSession, PersonaScenSpecializeUseCaseRshp, string> _updatedMethod;
        private static Action<RiaSession, PersonaScenSpecializeUseCaseRshp> _deletedMethod;
        private static Action<RiaSession, PersonaScenSpecializeUseCaseRshp> _savedMethod;
        private static Action<RiaSession, PersonaScenSpecializeUseCaseRshp> _entityLifecycleUpdatedMethod;

        protected RiaSession RiaSession { get; private set; }

        public ꓸIDomainDependency Instance { get; private set; }

        public override object GetInstance() { return this.Instance; }

        public override bool IsEntityTransient { get { return this.Instance.IsEntityTransient; } }
        public override bool IsEntityPersistent { get { return this.Instance.IsEntityPersistent; } }
        public override bool IsEntityDeleted { get { return this.Instance.IsEntityDeleted; } }

        /// <summary>
        /// Id and Version fall back to 0 when there is no Instance instead of throwing.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id { get { return this.Instance != null ? this.Instance.Id : 0; } }

        [DomainElementInstanceProperty]
        public long Version { get { return this.Instance != null ? this.Instance.Version : 0; } }

        /// <summary>
        /// Each handler is called on its own because invoking a multicast Func directly would
        /// return only the last handler's string. With no handlers registered, the result is an
        /// empty string.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                var s = string.Empty;

                foreach (var handler in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, PersonaScenSpecializeUseCaseRshp, string>>())
                {
                    // A separator is added only once s is non-empty. For example, handlers
                    // returning "" then "B" give "B", and "A" then "B" give "A", NewLine, "B".
                    // However, "A" then "" gives "A" followed by a trailing NewLine.
                    s += (string.IsNullOrEmpty(s) ? "" : Environment.NewLine) + handler(RiaSession, this);
                }

                return s;
            }

            return string.Empty;
        }
        
        /// <summary>
        /// The private setter swaps the field with Interlocked.Exchange, so only the Add and Remove
        /// methods below change the registered handlers.
        /// </summary>
        public static Func<RiaSession, PersonaScenSpecializeUseCaseRshp, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        [DomainElementInstanceProperty]
        public string Name
        {
            get { return this.Instance.Name; }
            set { this.Instance.Name = value; }
        }
        [Subsets(typeof(ꓸIElement), "StereoType")]
        public ꓸIStereoType StereoType
        {
            get { return this.Instance.StereoType; }
            set { this.Instance.StereoType = value; }
        }

        /// <summary>
        /// The collection is read-only, so items change only through the two forwarding methods
        /// below, which act on the wrapped entity.
        /// </summary>
        [Subsets(typeof(ꓸIElement), "AllProperties")]
        public ReadOnlyCollection<ꓸIProperty> AllProperties { get { return this.Instance.AllProperties; } }

        public void AddItemToAllProperties(ꓸIProperty item) { this.Instance.AddItemToAllProperties(item); }
        public void RemoveItemFromAllProperties(ꓸIProperty item) { this.Instance.RemoveItemFromAllProperties(item); }
        /// <summary>
        /// Wraps an existing entity. Both arguments are required, and the entity is passed through
        /// EntityService.UnproxyEntity with this session before being stored.
        /// </summary>
        public PersonaScenSpecializeUseCaseRshp(RiaSession session, ꓸIDomainDependency instance)
        {
            if (session == null) { throw new ArgumentNullException("session"); }
            if (instance == null) { throw new ArgumentNullException("instance"); }

            this.RiaSession = session;
            this.Instance = EntityService.UnproxyEntity<ꓸIDomainDependency>(session, instance);
        }

        /// <summary>
        /// Creates a fresh entity and stamps SubtypeName with this class's full name. Lookups such
        /// as the child-link filter and parent check below match wrappers only by this exact
        /// string, so renaming either side breaks the match.
        /// </summary>
        public PersonaScenSpecializeUseCaseRshp(RiaSession session)
        {
            if (session == null) { throw new ArgumentNullException("session"); }

            this.RiaSession = session;
            this.Instance = new ꓸIDomainDependency();
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseRshp";
        }

        [Subsets(typeof(ꓸIElement),
            "DiagramElements",
            "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseLink")]
        public virtual IList<PersonaScenSpecializeUseCaseLink> PersonaScenSpecializeUseCaseLinks
        {
            get
            {
                // A new list of new wrapper objects is built on every read. Adding to or removing
                // from the returned list does not change the entity's DiagramElements.
                IList<PersonaScenSpecializeUseCaseLink> nested = new List<PersonaScenSpecializeUseCaseLink>();

                if (this.Instance == null) { return nested; }

                // Only edges whose SubtypeName equals the link wrapper's full name are wrapped;
                // other diagram elements and edges of other subtypes are skipped.
                IEnumerable<ꓸIAbstractDiagramEdge> childInstances = this.Instance.DiagramElements.OfType<ꓸIAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseLink");

                foreach (ꓸIAbstractDiagramEdge childInstance in childInstances)
                {
                    nested.Add(new PersonaScenSpecializeUseCaseLink(this.RiaSession, childInstance));
                }

                return nested;
            }
        }

        [Subsets(typeof(ꓸIElement),
            "Owner",
            "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario")]
        public virtual PersonaScenario ParentPersonaScenario
        {
            get
            {
                if (this.Instance == null) { return null; }

                // A parent that exists but carries a different SubtypeName still yields null here,
                // so null does not mean the entity has no parent.
                ꓸIDomainElement parentInstance = this.Instance.GetParentAs<ꓸIDomainElement>();
                
                if (parentInstance != null && parentInstance.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario")
                {
                    return new PersonaScenario(this.RiaSession, parentInstance);
                }

                return null;
            }
            set
            {
                if (this.Instance == null) { return; }

                // Null clears the parent. Otherwise the wrapped entity of the given scenario is
                // assigned only when it differs by Equals from the current parent, so setting the
                // same scenario again writes nothing.
                if (value == null)
                    this.Instance.Parent = null;
                else if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance))
                    this.Instance.Parent = value.Instance;
            }
        }

        [Subsets(typeof(ꓸIRelationship),
            "ClientElement",
            "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario")]
        public virtual PersonaScenario SourcePersonaScenario
        {
            get
            {
                if (this.Instance == null) { return null; }

                // As with the parent, the client element is returned only when its SubtypeName
                // marks it as a PersonaScenario; any other client gives null.
                ꓸIDomainElement clientInstance = this.Instance.GetClientElementAs<ꓸIDomainElement>();
                
                if (clientInstance != null && clientInstance.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario")
                {
                    return new PersonaScenario(this.RiaSession, clientInstance);
                }

                return null;
            }
            set
            {
                if (this.Instance == null) { return; }

                if (value == null)
                    this.Instance.ClientElement = null;
                else if (this.Instance.ClientElement == null || !this.Instance.ClientElement.Equals(value.Instance))
                    this.Instance.ClientElement = value.Instance;
            }
        }

        /// <summary>
        /// Unlike the scenario properties, this returns the raw use case entity, with no wrapper
        /// and no SubtypeName check. The setter compares and assigns the value itself rather than a
        /// wrapped Instance.
        /// </summary>
        [Subsets(typeof(ꓸIRelationship), "ServerElement")]
        public virtual ꓸIUseCase TargetUseCase
        {
            get
            {
                if (this.Instance == null) { return null; }

                return this.Instance.GetServerElementAs<ꓸIUseCase>();
            }
            set
            {
                if (this.Instance == null) { return; }

                if (value == null)
                    this.Instance.ServerElement = null;
                else if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value))
                    this.Instance.ServerElement = value;
            }
        }

        /// <summary>
        /// Reading gives null and writing does nothing when there is no Instance; the text is
        /// stored as given, marked by the attribute as RTF.
        /// </summary>
        [DomainElementInstanceProperty, LargeTextFormat("RTF")]
        public string Note
        {
            get
            {
                if (this.Instance != null)
                    return this.Instance.Note;
                return null;
            }
            set
            {
                if (this.Instance != null)
                    this.Instance.Note = value;
            }
        }

        /// <summary>
        /// All registered update handlers run in registration order with the changed property's
        /// name. If one throws, the ones after it do not run.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }
        public static Action<RiaSession, PersonaScenSpecializeUseCaseRshp, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Runs the registered delete handlers in order; it does nothing when none are registered.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(this.RiaSession, this);
            }
        }
        public static Action<RiaSession, PersonaScenSpecializeUseCaseRshp> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }
        /// <summary>
        /// Delegate.Combine with a null current value returns the new handler alone. Adding the
        /// same handler twice makes it run twice per Validate call.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, PersonaScenSpecializeUseCaseRshp, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, PersonaScenSpecializeUseCaseRshp, string>)
                Delegate.Combine(ValidationMethod, validationMethod);
        }
        /// <summary>
        /// Delegate.Remove drops the last matching registration and leaves the list unchanged if
        /// the handler was never added. Removing the only handler sets the field back to null.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, PersonaScenSpecializeUseCaseRshp, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, PersonaScenSpecializeUseCaseRshp, string>)
                Delegate.Remove(ValidationMethod, validationMethod);
        }
        public static void AddUpdatedMethod(Action<RiaSession, PersonaScenSpecializeUseCaseRshp, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, PersonaScenSpecializeUseCaseRshp, string>)
                Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        public static void RemoveUpdatedMethod(Action<RiaSession, PersonaScenSpecializeUseCaseRshp, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, PersonaScenSpecializeUseCaseRshp, string>)
                Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        /// <summary>
        /// Runs the registered save handlers with this wrapper and its session, in the order they
        /// were added.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(this.RiaSession, this);
            }
        }
        public static Action<RiaSession, PersonaScenSpecializeUseCaseRshp> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }
        public static void AddSavedMethod(Action<RiaSession, PersonaScenSpecializeUseCaseRshp> savedMethod)
        {
            SavedMethod = (Action<RiaSession, PersonaScenSpecializeUseCaseRshp>)
                Delegate.Combine(SavedMethod, savedMethod);
        }
        public static void RemoveSavedMethod(Action<RiaSession, PersonaScenSpecializeUseCaseRshp> savedMethod)
        {
            SavedMethod = (Action<RiaSession, PersonaScenSpecializeUseCaseRshp>)
                Delegate.Remove(SavedMethod, savedMethod);
        }
        public static void AddDeletedMethod(Action<RiaSession, PersonaScenSpecializeUseCaseRshp> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, PersonaScenSpecializeUseCaseRshp>)
                Delegate.Combine(DeletedMethod, deletedMethod);
        }
        public static void RemoveDeletedMethod(Action<RiaSession, PersonaScenSpecializeUseCaseRshp> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, PersonaScenSpecializeUseCaseRshp>)
                Delegate.Remove(DeletedMethod, deletedMethod);
        }
        /// <summary>
        /// Like the other hooks, this is read publicly but written only through the Add and Remove
        /// methods that follow.
        /// </summary>
        public static Action<RiaSession, PersonaScenSpecializeUseCaseRshp> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PersonaScenSpecializeUseCaseRshp> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, PersonaScenSpecializeUseCaseRshp>)
                Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PersonaScenSpecializeUseCaseRshp> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, PersonaScenSpecializeUseCaseRshp>)
                Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        /// <summary>
        /// Runs the lifecycle handlers registered through AddEntityLifecycleUpdatedMethod; it does
        /// nothing when none are registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// Calls the same update handlers as EntityUpdated, but reads the field once through the
        /// null-conditional call, so the null check and the invocation see the same delegate.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
        /// <summary>
        /// Read-only companion to Note, taken from the wrapped entity's NoteAsPlainText; it gives
        /// null when there is no Instance.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string NoteAsPlainText
        {
            get
            {
                if (this.Instance != null)
                    return this.Instance.NoteAsPlainText;
                return null;
            }
        }
    }
}
