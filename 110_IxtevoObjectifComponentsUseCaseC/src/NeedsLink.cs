/*
 * Wraps one diagram-edge entity together with the RiaSession it belongs to, passing state queries
 * and plain properties through to that entity and giving typed navigation to its semantic element,
 * source, owning diagram and target. Each navigation getter builds a wrapper only when the related
 * entity's SubtypeName string matches the expected wrapper type, and returns null otherwise.
 * Validation, update, save, delete and lifecycle hooks are static delegate chains shared by every
 * instance of this wrapper. Callers register or remove hooks through the static Add/Remove
 * methods, and the overridden Entity* and Validate methods run whatever chain is registered at the
 * moment they are called.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel.DataAnnotations;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Diagnostics.CodeAnalysis;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    /// <summary>
    /// Marks this class as the wrapper for IAbstractDiagramEdge entities, so one underlying entity
    /// type can be presented through this typed view.
    /// </summary>
    [DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge))]
    public class NeedsLink : AbstractDomainEntityWrapper
    {

        /// <summary>
        /// Static, so a validator registered once applies to every NeedsLink in every session; it
        /// holds a multicast chain, or null when nothing is registered.
        /// </summary>
        private static Func<RiaSession, NeedsLink, string> _validationMethod;

        /// <summary>
        /// Multicast chain run with the name of the changed property; shared by all instances.
        /// </summary>
        private static Action<RiaSession, NeedsLink, string> _updatedMethod;

        /// <summary>
        /// Chain run after deletion; null until a handler is added.
        /// </summary>
        private static Action<RiaSession, NeedsLink> _deletedMethod;

        /// <summary>
        /// Chain run after a save; null until a handler is added.
        /// </summary>
        private static Action<RiaSession, NeedsLink> _savedMethod;

        /// <summary>
        /// Chain run on lifecycle-state changes; shared by all instances.
        /// </summary>
        private static Action<RiaSession, NeedsLink> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// The session passed to the constructor; it is handed to every hook and used for entity
        /// lookups and for building related wrappers.
        /// </summary>
        protected RiaSession RiaSession
        {
            get;
            private set;
        }


        /// <summary>
        /// The wrapped entity; almost every property below reads or writes through it.
        /// </summary>
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// Exposes the raw entity; other wrappers' setters in this file read related entities
        /// through this same method.
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        /// Transient, persistent and deleted state come straight from the entity, so they reflect
        /// its current state on each read.
        /// </summary>
        public override bool IsEntityTransient
        {
            get
            {
                return Instance.IsEntityTransient;
            }
        }

        public override bool IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }

        public override bool IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }
        }

        /// <summary>
        /// Id and Version fall back to 0 when there is no instance, while Name and the other
        /// pass-through members read Instance without a null check.
        /// </summary>
        [DomainElementInstanceProperty]
        public Int64 Id
        {
            get { return (Instance == null ? default(Int64) : Instance.Id); }
        }        

        [DomainElementInstanceProperty]
        public Int64 Version
        {
            get { return (Instance == null ? default(Int64) : Instance.Version); }
        }        

        /// <summary>
        /// Reads and writes go directly to the entity's Name.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get
            {
                return Instance.Name;
            }
            set
            {
                Instance.Name = value;
            }
        }        

        /// <summary>
        /// The Subsets attribute ties this property to the StereoType member of IElement.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
        {
            get
            {
                return Instance.StereoType;
            }
            set
            {
                Instance.StereoType = value;
            }
        }        

        /// <summary>
        /// The wrapper hands out the entity's own read-only collection; changes go through the
        /// Add/Remove methods below.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }        

        /// <summary>
        /// Adding and removing properties are delegated to the entity, which owns the collection.
        /// </summary>
        public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Wraps an existing entity. Both arguments are checked for null before any state is
        /// assigned, and the entity passed in is run through UnproxyEntity so that Instance holds
        /// what that call returns rather than the argument itself.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Check already performed in called constructor.")]
        public NeedsLink(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge instance)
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
            // Instance is set only after RiaSession, because UnproxyEntity takes the session.
            this.Instance = EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>(session, instance);
        }
        
        /// <summary>
        /// Creates a wrapper around a new edge entity instead of an existing one.
        /// </summary>
        public NeedsLink(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            this.RiaSession = session;
            this.Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge();
            // Stamps the subtype name; other wrappers' navigation getters compare this exact
            // string before they wrap the entity as a NeedsLink.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsLink";
        }

        /// <summary>
        /// Navigates the edge's semantic element and returns it wrapped as NeedsRship only when the
        /// element is an IDomainDependency whose SubtypeName matches.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsRship")]
        public virtual NeedsRship NeedsRship
        {
            get
            {
                if (Instance == null)
                {
                    return default(NeedsRship);
                }
                // GetSemanticElementAs yields the element typed as IDomainDependency; a null
                // result leads to the null return below.
                var semanticElement = Instance.GetSemanticElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>();
                // A semantic element with any other subtype, for example one stamped as another
                // relationship wrapper, yields null rather than a wrong wrapper.
                if (semanticElement != null
                    && semanticElement.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsRship")
                {
                    return new NeedsRship(this.RiaSession, semanticElement);
                }
                return default(NeedsRship);
            }
            // With no instance the assignment is silently ignored.
            set
            {
                if (Instance == null)
                {
                    return;
                }
                // Assigning null clears the semantic element.
                if (value == null)
                {
                    Instance.SemanticElement = default(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency);
                    return;
                }
                // The reference is written only when it differs, so assigning the same related
                // entity again leaves the entity untouched.
                if (!Object.Equals(Instance.SemanticElement, value.Instance)) 
                {
                    Instance.SemanticElement = value.Instance;
                }
            }
        }

        /// <summary>
        /// Returns the edge's source as a PersonaNode, or null when there is no source or its
        /// subtype does not match.
        /// </summary>
        public virtual PersonaNode SourceNode
        {
            get
            {
                var source = Instance?.Source;
                if (source == null)
                {
                    return null;
                }
                // The source is declared as a diagram element; when it is not already an
                // IAbstractDiagramNode object, it is looked up again by Id in the session.
                var sourceInstance = source as Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode;
                if (sourceInstance == null)
                {
                    sourceInstance = EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(this.RiaSession, source.Id);
                }
                // Both a failed lookup and a node of another subtype lead to null.
                if (sourceInstance != null
                    && sourceInstance.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaNode")
                {
                    return new PersonaNode(this.RiaSession, sourceInstance);
                }
                return null;
            }
            // Same rules as the other navigation setters: no instance ignores the call, null
            // clears Source, and an equal reference is not written again.
            set
            {
                if (Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    Instance.Source = default(Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement);
                    return;
                }
                if (!Object.Equals(Instance.Source, value.Instance)) 
                {
                    Instance.Source = value.Instance;
                }
            }
        }        

        /// <summary>
        /// Navigates the owning diagram and returns it as a generic wrapper, obtained by type name
        /// from EntityService, when the parent's SubtypeName marks it as a requirements diagram.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
        public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper RequirementsDiagram
        {
            get
            {
                if (Instance == null)
                {
                    return default(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper);
                }
                // The null-conditional check below covers a parent that is missing or not an
                // IDiagramElement.
                var owner = Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>();
                if (owner?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
                {
                    // The wrapper is created from its type name string instead of a direct type
                    // reference, and the result is returned through the IDomainEntityWrapper
                    // interface.
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram", owner);
                }
                return default(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper);
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    Instance.Parent = default(Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement);
                    return;
                }
                // A value whose instance is not an IDiagramElement turns into null under the as
                // cast, so such an assignment sets Parent to null.
                if (!Object.Equals(Instance.Parent, value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement)) 
                {
                    Instance.Parent = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement;
                }
            }
        }

        /// <summary>
        /// Returns the edge's target wrapped as a requirement node, by type name through
        /// EntityService, or null when there is no target or its subtype differs.
        /// </summary>
        public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper TargetNode
        {
            get
            {
                var target = Instance?.Target;
                if (target == null)
                {
                    return null;
                }
                var targetInstance = target;
                if (targetInstance == null)
                {
                    targetInstance = EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement>(this.RiaSession, target.Id);
                }
                // Only a target whose SubtypeName names a requirement node is wrapped; any other
                // target gives null.
                if (targetInstance?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode")
                {
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode", targetInstance);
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
                    Instance.Target = default(Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement);
                    return;
                }
                // As with the parent, a value whose instance is not an IDiagramElement makes the
                // as cast yield null, so Target ends up null.
                if (!Object.Equals(Instance.Target, value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement)) 
                {
                    Instance.Target = value.GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement;
                }
            }
        }

        /// <summary>
        /// Runs every registered validator in registration order and joins their messages with
        /// newlines; with no validators it returns an empty string.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                // Validators are called one by one from the invocation list because invoking the
                // multicast Func directly would keep only the last return value.
                string resultString = string.Empty;
                foreach (Func<RiaSession, NeedsLink, string> validationDelegate in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, NeedsLink, string>>())
                {
                    // A newline is added only once the text so far is non-empty. For validators
                    // returning "A" and then "B" the result is "A", a newline, then "B"; for ""
                    // and then "B" it is just "B".
                    resultString += (string.IsNullOrEmpty(resultString) ? "" : Environment.NewLine) + validationDelegate(RiaSession, this);
                }
                return resultString;
            }
            return string.Empty;
        }

        /// <summary>
        /// The setter is private, so the chain changes only through AddValidationMethod and
        /// RemoveValidationMethod.
        /// </summary>
        public static Func<RiaSession, NeedsLink, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Interlocked.Exchange swaps the shared reference atomically, so a reader sees
                // either the old chain or the new one.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Passes the changed property name to every handler in the update chain; nothing happens
        /// when none is registered.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, NeedsLink, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        /// <summary>
        /// Runs the delete chain for this wrapper, if one is registered.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, NeedsLink> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        /// <summary>
        /// Delegate.Combine appends the handler to the end of the chain; combining with a null
        /// chain yields the handler alone, and adding the same handler twice makes it run twice.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, NeedsLink, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, NeedsLink, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove takes out the last occurrence of the handler; removing one that is not
        /// registered leaves the chain unchanged, and removing the only one sets the chain back to
        /// null.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, NeedsLink, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, NeedsLink, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        public static void AddUpdatedMethod(Action<RiaSession, NeedsLink, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, NeedsLink, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, NeedsLink, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, NeedsLink, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Runs the save chain for this wrapper, if one is registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, NeedsLink> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        public static void AddSavedMethod(Action<RiaSession, NeedsLink> savedMethod)
        {
            SavedMethod = (Action<RiaSession, NeedsLink>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, NeedsLink> savedMethod)
        {
            SavedMethod = (Action<RiaSession, NeedsLink>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public static void AddDeletedMethod(Action<RiaSession, NeedsLink> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, NeedsLink>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, NeedsLink> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, NeedsLink>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Like the other hook properties, this can be changed only through its own Add/Remove
        /// pair.
        /// </summary>
        public static Action<RiaSession, NeedsLink> EntityLifecycleUpdatedMethod
        {
            get
            {
                return _entityLifecycleUpdatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, NeedsLink> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, NeedsLink>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, NeedsLink> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, NeedsLink>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }


        /// <summary>
        /// Runs the lifecycle chain with the session and this wrapper.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Invokes the same update chain as EntityUpdated, using the null-conditional form, so it
        /// does nothing when no handler is registered.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }
    }
}
