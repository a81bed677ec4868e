/*
 * Wraps a diagram edge entity for one RiaSession and gives typed, subtype-checked access to its
 * semantic relationship, owning diagram and two endpoints. Navigation getters read the linked
 * entity, compare its SubtypeName string with the expected wrapper's full type name, and return a
 * new wrapper or null; setters write back to the wrapped entity after a null and equality check.
 * Validation, update, save, delete and lifecycle behaviour comes from static delegate chains
 * shared by every GoalConflictLink. Handlers join or leave these chains through the static Add and
 * Remove methods, and the overridden event methods run whatever chain is present when they are
 * called.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
    using System;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    /// <summary>
    /// Wraps an IAbstractDiagramEdge whose SubtypeName marks it as a GoalConflictLink, exposing its
    /// name, stereotype, properties, diagram, demand relationship and endpoints through typed
    /// members and static hooks.
    /// </summary>
    [DomainEntityWrapper(typeof(IAbstractDiagramEdge))]
    public class GoalConflictLink : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Session handed to every wrapper this class creates and to every handler it invokes.
        /// </summary>
        protected RiaSession RiaSession
        {
            get;
            private set;
        }

        /// <summary>
        /// Entity that every member reads and writes; only the constructors assign it.
        /// </summary>
        public IAbstractDiagramEdge Instance
        {
            get;
            private set;
        }

        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// The three state flags are read straight from the wrapped entity, with no null check.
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
    
        [DomainElementInstanceProperty]
		public long Id
		{
			get
			{
				// Falls back to 0 when no entity is wrapped, while Name and StereoType read
				// Instance directly.
				return Instance == null ? 0 : Instance.Id;
			}
		}
	
        [DomainElementInstanceProperty]
		public long Version
		{
			get
			{
				return Instance == null ? 0 : Instance.Version;
			}
		}
	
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
	
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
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
	
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
		{
			get
			{
				return Instance.AllProperties;
			}
		}
	
		/// <summary>
		/// Changes to AllProperties must go through the entity, because the exposed collection is
		/// read-only.
		/// </summary>
		public void AddItemToAllProperties(IProperty item)
		{
			 Instance.AddItemToAllProperties(item);
		}
	
		public void RemoveItemFromAllProperties(IProperty item)
		{
			 Instance.RemoveItemFromAllProperties(item);
		}
	

        public GoalConflictLink(RiaSession session, IAbstractDiagramEdge instance) : base()
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

			RiaSession = session;
			// The stored entity is whatever EntityService.UnproxyEntity returns for the argument,
			// so Instance need not be the same reference that was passed in.
			Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
        }

        public GoalConflictLink(RiaSession session) : base()
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            RiaSession = session;
            // Builds a fresh edge entity. The SubtypeName set next is the marker that typed
            // getters compare against to recognise this edge as a GoalConflictLink.
            this.Instance = new IAbstractDiagramEdge();
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalConflictLink";
        }
    
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalConflictRelationship")]
		public virtual GoalConflictRelationship GoalConflictRelationship		
		{
			get
			{
				if (this.Instance == null) { return null; }
				
				// The semantic element is wrapped only when its SubtypeName matches exactly; any
				// other dependency, or none, yields null. Each read builds a new wrapper object,
				// so two reads never return the same reference.
				var entity = this.Instance.GetSemanticElementAs<IDomainDependency>();
				return entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalConflictRelationship" ? new GoalConflictRelationship(RiaSession, entity) : null;
			}
			set
			{
                if (this.Instance == null) { return; }

				if (value == null)
                {
                    this.Instance.SemanticElement = null;
                }
                else
                {
					// Writes only when the entity does not already hold value's entity by Equals,
					// so assigning the current relationship again leaves the entity untouched.
					if (this.Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.Instance))
					{
						this.Instance.SemanticElement = value.Instance;
					}
				}
			}
		}
	
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")]
		public virtual GoalDiagram GoalDiagram		
		{
			get
			{
				if (this.Instance == null) { return null; }
				
				// The owner is read as an IAbstractDiagram and passes the same exact SubtypeName
				// test before it is wrapped.
				var entity = this.Instance.GetParentAs<IAbstractDiagram>();
				return entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram" ? new GoalDiagram(RiaSession, entity) : null;
			}
			set
			{
                if (this.Instance == null) { return; }

				if (value == null)
                {
                    this.Instance.Parent = null;
                }
                else
                {
					if (this.Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
					{
						this.Instance.Parent = value.Instance;
					}
				}
			}
		}
	
		public virtual GoalNode SourceNode		
		{
			get
			{
				var entity = this.Instance?.Source;
				if (entity == null) { return null; }

				// If Source is already a diagram node, it is used as is; otherwise the node is
				// looked up by Id through EntityService. For example, a Source with Id 42 that is
				// not typed as a node leads to QueryEntity for Id 42. A null result, or a
				// SubtypeName other than GoalNode's, gives null.
				var i = entity as IAbstractDiagramNode ?? EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, entity.Id);
				return i != null && i.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode" ? new GoalNode(RiaSession, i) : null;
			}
			set
			{
                if (this.Instance == null) { return; }

				if (value == null)
                {
                    this.Instance.Source = null;
                }
                else
                {
					if (this.Instance.Source == null || !Instance.Source.Equals(value.Instance))
					{
						this.Instance.Source = value.Instance;
					}
				}
			}
		}
	
		public virtual GoalNode TargetNode		
		{
			get
			{
				var entity = this.Instance?.Target;
				if (entity == null) { return null; }

				// Resolves Target the same way SourceNode resolves Source: direct cast first, then
				// a lookup by Id, then the subtype test.
				var i = entity as IAbstractDiagramNode ?? EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, entity.Id);
				return i != null && i.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode" ? new GoalNode(RiaSession, i) : null;
			}
			set
			{
                if (this.Instance == null) { return; }

				if (value == null)
                {
                    this.Instance.Target = null;
                }
                else
                {
					if (this.Instance.Target == null || !Instance.Target.Equals(value.Instance))
					{
						this.Instance.Target = value.Instance;
					}
				}
			}
		}

        /// <summary>
        /// Validates this instance. 
        /// </summary>
        public override string Validate()
        {
            // The static chain is copied to a local first, so a handler added or removed elsewhere
            // while the loop runs does not change this run.
            var method = ValidationMethod;
            if (method != null)
            {
                string message = string.Empty;
                // Each handler is called on its own because invoking a multicast Func directly
                // would return only the last handler's string.
                foreach (Func<RiaSession, GoalConflictLink, string> theDelegate in method.GetInvocationList().Cast<Func<RiaSession, GoalConflictLink, string>>())
                {
                    // The messages are joined with a line break between them.
                    message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + theDelegate(RiaSession, this);
                }
                // Only the text gathered so far is checked for emptiness. Handlers returning "",
                // "A" and "B" give "A", a line break, then "B". Handlers returning "A" then ""
                // give "A" with a trailing line break.
                return message;
            }
            // With no handler attached, validation reports an empty string, the same result as
            // when every handler returns an empty string.
            return string.Empty;
        }
        
        /// <summary>
        /// Static, so one chain serves every GoalConflictLink instance; Interlocked.Exchange in the
        /// setter makes each replacement of the reference atomic.
        /// </summary>
        private static Func<RiaSession, GoalConflictLink, string> _validationMethod;
        public static Func<RiaSession, GoalConflictLink, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        public override void EntityUpdated(string propertyName)
        {
            // Handlers of a multicast Action run in the order they were added, and an exception
            // from one stops the ones after it.
            var method = UpdatedMethod;
            if (method != null)
                method(RiaSession, this, propertyName);
        }

        private static Action<RiaSession, GoalConflictLink, string> _updatedMethod;
        public static Action<RiaSession, GoalConflictLink, string> UpdatedMethod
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

        public override void EntityDeleted()
        {
            var method = DeletedMethod;
            if (method != null)
                method(RiaSession, this);
        }

        private static Action<RiaSession, GoalConflictLink> _deletedMethod;
        public static Action<RiaSession, GoalConflictLink> DeletedMethod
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

        public static void AddValidationMethod(Func<RiaSession, GoalConflictLink, string> validationMethod)
        {
            // Delegate.Combine returns a new chain. Combining with an empty chain gives the
            // handler itself, combining a null handler leaves the chain unchanged, and adding the
            // same handler twice makes it run twice.
            ValidationMethod = (Func<RiaSession, GoalConflictLink, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<RiaSession, GoalConflictLink, string> validationMethod)
        {
            // Delegate.Remove drops the last matching occurrence. Removing the only remaining
            // handler leaves the chain null, which the event methods treat as having no handler.
            ValidationMethod = (Func<RiaSession, GoalConflictLink, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        public static void AddUpdatedMethod(Action<RiaSession, GoalConflictLink, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, GoalConflictLink, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, GoalConflictLink, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, GoalConflictLink, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// The saved chain is read once into a local before the call, as the other event methods
        /// do.
        /// </summary>
        public override void EntitySaved()
        {
            var method = SavedMethod;
            if (method != null)
                method(RiaSession, this);
        }

        private static Action<RiaSession, GoalConflictLink> _savedMethod;
        public static Action<RiaSession, GoalConflictLink> SavedMethod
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

        public static void AddSavedMethod(Action<RiaSession, GoalConflictLink> savedMethod)
        {
            SavedMethod = (Action<RiaSession, GoalConflictLink>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, GoalConflictLink> savedMethod)
        {
            SavedMethod = (Action<RiaSession, GoalConflictLink>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public static void AddDeletedMethod(Action<RiaSession, GoalConflictLink> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, GoalConflictLink>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, GoalConflictLink> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, GoalConflictLink>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// The lifecycle chain is kept apart from the update chain. Its Add and Remove methods
        /// follow the same Combine and Remove rules as the other hooks.
        /// </summary>
        private static Action<RiaSession, GoalConflictLink> _entityLifecycleUpdatedMethod;
        public static Action<RiaSession, GoalConflictLink> EntityLifecycleUpdatedMethod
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

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, GoalConflictLink> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, GoalConflictLink>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, GoalConflictLink> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, GoalConflictLink>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public override void EntityLifecycleUpdated()
        {
            var method = EntityLifecycleUpdatedMethod;
            if (method != null)
                method(RiaSession, this);
        }

        /// <summary>
        /// Runs the same update chain as EntityUpdated with the same arguments; with no handler
        /// attached, it does nothing.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
    }
}
