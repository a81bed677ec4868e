/*
 * Wraps an IAbstractUniqueEdgePart entity as a typed part of a class-diagram aggregation.
 * Lifecycle flags, Id, Version, Name, StereoType and the property list are read from or passed to
 * the wrapped entity. The semantic element is exposed as an IAggregation, and the linked previous
 * shared part and unique element are exposed as wrapper objects, but only when the linked entity's
 * SubtypeName matches the expected wrapper's full type name. Static delegate hooks, registered
 * through the Add/Remove methods, are called from the Validate, EntityUpdated, EntitySaved,
 * EntityDeleted and EntityLifecycleUpdated overrides. Because those hooks are static, every
 * instance shares the same handlers.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System;
    using System.Linq;
    /// <summary>
    /// The attribute ties this wrapper type to IAbstractUniqueEdgePart entities.
    /// </summary>
    [DomainEntityWrapper(typeof(IAbstractUniqueEdgePart))]
    public class ClassAggregationUniquePart : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Returns the wrapped entity rather than the wrapper. When the wrapper was built from an
        /// existing entity, this is the unproxied object produced in the constructor.
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }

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
        /// The session is kept for entity lookups, for the wrappers created by the navigation
        /// getters, and as the first argument of every static hook.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        public IAbstractUniqueEdgePart Instance { get; private set; }

        /// <summary>
        /// Id and Version fall back to 0 when there is no wrapped entity.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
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

        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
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
        /// Unlike Id and Version, Name and the members below read the entity with no null check.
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

        /// <summary>
        /// The collection is read-only, so properties are added and removed through the two methods
        /// below, which pass the item straight to the entity.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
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
        /// Both arguments are required. The stored entity is the result of
        /// EntityService.UnproxyEntity, not the reference that was passed in.
        /// </summary>
        public ClassAggregationUniquePart(RiaSession session, IAbstractUniqueEdgePart instance)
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
            this.Instance = EntityService.UnproxyEntity<IAbstractUniqueEdgePart>(session, instance);
        }

        /// <summary>
        /// Creates a fresh entity. Its SubtypeName is set to this class's full name, which is the
        /// string that typed navigation getters compare against when they decide whether to wrap an
        /// entity as ClassAggregationUniquePart.
        /// </summary>
        public ClassAggregationUniquePart(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            this.RiaSession = session;
            this.Instance = new IAbstractUniqueEdgePart();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationUniquePart";
        }

        /// <summary>
        /// The getter returns the entity's semantic element through
        /// GetSemanticElementAs&lt;IAggregation&gt;. The setter clears it on null and does nothing
        /// when there is no entity.
        /// </summary>
        [Subsets(typeof(IDiagramElement), "SemanticElement")]
        public virtual IAggregation Aggregation
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }

                return Instance.GetSemanticElementAs<IAggregation>();
            }

            set
            {
                if (this.Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    Instance.SemanticElement = null;
                    return;
                }

                // Assigns only when the current element is null or not Equals to the new value, so
                // setting the same aggregation again writes nothing.
                if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value))
                {
                    Instance.SemanticElement = value;
                }
            }
        }

        /// <summary>
        /// Returns a wrapper only when the linked shared part's SubtypeName is exactly the
        /// ClassAggregationSharedPart type name. For a link of any other subtype, or no link at
        /// all, it returns null.
        /// </summary>
        [Subsets(typeof(IAbstractUniqueEdgePart), "PreviousSharedPart", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationSharedPart")]
        public virtual ClassAggregationSharedPart PreviousAggrSharedPart
        {
            get
            {
                IAbstractSharedEdgePart entity = this.Instance?.PreviousSharedPart;
                if (entity == null)
                {
                    return default;
                }

                IAbstractSharedEdgePart query = entity;
                if (query == null)
                {
                    query = EntityService.QueryEntity<IAbstractSharedEdgePart>(this.RiaSession, entity.Id);
                }

                if (query != null)
                {
                    if (query.SubtypeName ==
                        "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationSharedPart")
                    {
                        return new ClassAggregationSharedPart(this.RiaSession, query);
                    }
                }

                return default;
            }

            set
            {
                if (this.Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    this.Instance.PreviousSharedPart = null;
                    return;
                }

                // Compares against value.Instance, the wrapped entity, because the stored link is
                // an entity and not a wrapper.
                if (this.Instance.PreviousSharedPart == null || !this.Instance.PreviousSharedPart.Equals(value.Instance))
                {
                    this.Instance.PreviousSharedPart = value.Instance;
                }
            }
        }

        /// <summary>
        /// UniqueElement is typed as IDiagramElement. The getter needs an IAbstractDiagramNode with
        /// SubtypeName equal to the ClassNode type name before it builds a ClassNode wrapper.
        /// </summary>
        public virtual ClassNode UniqueClassNode
        {
            get
            {
                IDiagramElement entity = this.Instance?.UniqueElement;
                if (entity == null)
                {
                    return default;
                }

                // If the element is not already an IAbstractDiagramNode, it is loaded again from
                // the session by its Id. For example, a diagram element with Id 42 that fails the
                // cast is queried as node 42, and null is returned if that query or the subtype
                // check fails.
                IAbstractDiagramNode query = entity as IAbstractDiagramNode;
                if (query == null)
                {
                    query = EntityService.QueryEntity<IAbstractDiagramNode>(this.RiaSession, entity.Id);
                }

                if (query != null)
                {
                    if (query.SubtypeName ==
                        "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode")
                    {
                        return new ClassNode(this.RiaSession, query);
                    }
                }

                return default;
            }

            set
            {
                if (this.Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    this.Instance.UniqueElement = null;
                    return;
                }

                // As with the other setters, the link is only rewritten when it differs, by
                // Equals, from the new node's wrapped entity.
                if (this.Instance.UniqueElement == null || !this.Instance.UniqueElement.Equals(value.Instance))
                {
                    this.Instance.UniqueElement = value.Instance;
                }
            }
        }

        /// <summary>
        /// Joins the messages of all registered validators, putting a newline before each one
        /// except while the result so far is empty. For example, handlers returning "A" then "B"
        /// give "A", newline, "B". Handlers returning "" then "B" give just "B". With no handlers
        /// the result is string.Empty.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string result = string.Empty;

                // The invocation list is walked so that each handler's string is collected.
                // Invoking the multicast delegate directly would yield only the last handler's
                // return value.
                foreach (Func<RiaSession, ClassAggregationUniquePart, string> validationHandler in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ClassAggregationUniquePart, string>>())
                {
                    result += (string.IsNullOrEmpty(result) ? string.Empty : Environment.NewLine) + validationHandler(this.RiaSession, this);
                }

                return result;
            }

            return string.Empty;
        }

        /// <summary>
        /// These static backing fields hold the combined handlers for all instances of this wrapper
        /// in the process.
        /// </summary>
        private static Func<RiaSession, ClassAggregationUniquePart, string> _validationMethod;

        public static Func<RiaSession, ClassAggregationUniquePart, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }

            private set
            {
                // The private setters store through Interlocked.Exchange. Outside code changes
                // handlers only through the Add/Remove methods.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Passes the changed property's name to the update handlers, which run in registration
        /// order.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }

        private static Action<RiaSession, ClassAggregationUniquePart, string> _updatedMethod;

        public static Action<RiaSession, ClassAggregationUniquePart, string> UpdatedMethod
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
        /// Runs the deletion handlers with this wrapper's session and instance. It does nothing
        /// when none are registered.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(this.RiaSession, this);
            }
        }

        private static Action<RiaSession, ClassAggregationUniquePart> _deletedMethod;

        public static Action<RiaSession, ClassAggregationUniquePart> DeletedMethod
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
        /// Uses delegate combination, so adding the same handler twice makes it run twice. Remove
        /// takes out one occurrence per call.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, ClassAggregationUniquePart, string> validationMethod)
        {
            ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<RiaSession, ClassAggregationUniquePart, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }

        public static void AddUpdatedMethod(Action<RiaSession, ClassAggregationUniquePart, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, ClassAggregationUniquePart, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        /// <summary>
        /// Runs the save handlers for this wrapper. As with the other hooks, any exception from a
        /// handler reaches the caller and stops the handlers after it.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(this.RiaSession, this);
            }
        }

        private static Action<RiaSession, ClassAggregationUniquePart> _savedMethod;

        public static Action<RiaSession, ClassAggregationUniquePart> SavedMethod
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

        public static void AddSavedMethod(Action<RiaSession, ClassAggregationUniquePart> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<RiaSession, ClassAggregationUniquePart> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        public static void AddDeletedMethod(Action<RiaSession, ClassAggregationUniquePart> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<RiaSession, ClassAggregationUniquePart> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        /// <summary>
        /// This is a separate hook list for lifecycle-state changes, independent of the update,
        /// save and delete lists.
        /// </summary>
        private static Action<RiaSession, ClassAggregationUniquePart> _entityLifecycleUpdatedMethod;

        public static Action<RiaSession, ClassAggregationUniquePart> EntityLifecycleUpdatedMethod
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

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ClassAggregationUniquePart> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ClassAggregationUniquePart> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Called for lifecycle changes and given no property name, unlike EntityUpdated.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// Invokes the same update handlers as EntityUpdated. The null-conditional reads
        /// UpdatedMethod once before calling it.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }
    }
}
