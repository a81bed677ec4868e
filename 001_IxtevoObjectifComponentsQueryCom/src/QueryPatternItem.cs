using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
namespace Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers
{
    /// <summary>
    /// Wraps an IDomainDependency entity as a query pattern item.
    /// </summary>
    [DomainEntityWrapper(typeof(IDomainDependency))]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public class QueryPatternItem : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Contains a method which is used to validate this entity.
        /// </summary>
        private static Func<RiaSession, QueryPatternItem, string> _validationMethod = null;
        /// <summary>
        /// Contains a method which is used to react on updates of this entity.
        /// </summary>
        private static Action<RiaSession, QueryPatternItem, string> _updatedMethod = null;
        /// <summary>
        /// Contains a method which is used to react on saving of this entity.
        /// </summary>
        private static Action<RiaSession, QueryPatternItem> _savedMethod = null;
        /// <summary>
        /// Contains a method which is used to react on deleting of this entity.
        /// </summary>
        private static Action<RiaSession, QueryPatternItem> _deletedMethod = null;
        /// <summary>
        /// Contains a method which is used to react on lifecycle updates of this entity.
        /// </summary>
        private static Action<RiaSession, QueryPatternItem> _entityLifecycleUpdatedMethod = null;
        /// <summary>
        /// Gets the RiaSession object in which this instance is accessed.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Gets or sets the instance of domain element which was wrapped. You can upcast to the generated entity class if you want to access more options.
        /// </summary>
        public IDomainDependency Instance { get; private set; }

        /// <inheritdoc />
        public override object GetInstance()
        {
            // The raw entity is returned, not the wrapper, so callers get the stored
            // IDomainDependency.
            return Instance;
        }

        /// <inheritdoc />
        public override bool IsEntityTransient
        {
            // Lifecycle flags are read straight from the wrapped entity. Unlike Id and Version,
            // they have no null guard, so they throw if Instance is null.
            get { return Instance.IsEntityTransient; }
        }

        /// <inheritdoc />
        public override bool IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }

        /// <inheritdoc />
        public override bool IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }

        /// <summary>
        /// The internal ID of the element.
        /// </summary>
        [DomainElementInstanceProperty()]
        public Int64 Id { get { return Instance != null ? Instance.Id : 0; } }

        /// <summary>
        /// The modification counter of the element.
        /// </summary>
        [DomainElementInstanceProperty()]
        public Int64 Version { get { return Instance != null ? Instance.Version : 0; } }

        /// <summary>
        /// Validates this entity using the validation method.
        /// </summary>
        /// <returns>String containing the validation message. <see cref="string.Empty"/> if no message occurred.</returns>
        public override string Validate()
        {
            // With no validators registered, validation yields an empty string, which callers read
            // as "no messages".
            if (ValidationMethod != null)
            {
                string messages = string.Empty;
                // Each registered validator is invoked separately through the invocation list.
                // Invoking the combined delegate would return only the last validator's result and
                // drop the others.
                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, QueryPatternItem, string>>())
                {
                    // Results are joined in registration order with a newline between them. The
                    // separator depends only on whether the text so far is empty. For validators
                    // returning "", "A" and "B", the first adds nothing, the second adds "A" with
                    // no leading newline, and the third adds a newline and "B", giving "A\nB".
                    // Once text exists, a validator that returns "" still adds a newline.
                    messages = messages + (string.IsNullOrEmpty(messages) ? string.Empty : Environment.NewLine) + method.Invoke(RiaSession, this);
                }
                return messages;
            }
            return string.Empty;
        }

        /// <summary>
        /// Contains a method which is used to validate this entity.
        /// </summary>
        public static Func<RiaSession, QueryPatternItem, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The exchange makes storing the new delegate atomic. The += and -= callers still read
            // the old value first, so concurrent add or remove calls can overwrite each other's
            // change.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// This method adds to the validation method which is called when the entity is validated.
        /// </summary>
        /// <param name="validationMethod">The method which is called to validate this entity.</param>
        public static void AddValidationMethod(Func<RiaSession, QueryPatternItem, string> validationMethod)
        {
            // Delegates are combined, so adding the same method twice makes it run twice per
            // validation.
            ValidationMethod += validationMethod;
        }

        /// <summary>
        /// This method removes the method which is called when the entity is validated.
        /// </summary>
        /// <param name="validationMethod">The method which is called to validate this entity.</param>
        public static void RemoveValidationMethod(Func<RiaSession, QueryPatternItem, string> validationMethod)
        {
            // Only the last added occurrence of a matching method is removed. Removing a method
            // that was never added leaves the list unchanged.
            ValidationMethod -= validationMethod;
        }

        /// <summary>
        /// Called when a property of this entity was updated.
        /// </summary>
        /// <param name="propertyName">Name of the property which was updated.</param>
        public override void EntityUpdated(String propertyName)
        {
            // The handler is read twice, once for the check and once for the call. If another
            // thread removes the last handler in between, the call throws NullReferenceException.
            if (UpdatedMethod != null) { UpdatedMethod(RiaSession, this, propertyName); }
        }

        /// <summary>
        /// Contains a method which is used to react on updates of this entity.
        /// </summary>
        public static Action<RiaSession, QueryPatternItem, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// This method adds to the updated method which is called when the entity was updated.
        /// </summary>
        /// <param name="updatedMethod">The method which is called when the entity was updated.</param>
        public static void AddUpdatedMethod(Action<RiaSession, QueryPatternItem, string> updatedMethod)
        {
            // Handlers are stored statically, so they apply to every QueryPatternItem in every
            // session, not just this instance.
            UpdatedMethod += updatedMethod;
        }

        /// <summary>
        /// This method removes the method which is called when the entity was updated.
        /// </summary>
        /// <param name="updatedMethod">The method which is called when the entity was updated.</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, QueryPatternItem, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        /// <summary>
        /// Called when this entity was saved.
        /// </summary>
        public override void EntitySaved()
        {
            // Save handlers get the session and the wrapper. Those registered later run after
            // those registered earlier.
            if (SavedMethod != null) { SavedMethod(RiaSession, this); }
        }

        /// <summary>
        /// Contains a method which is used to react on saving of this entity.
        /// </summary>
        public static Action<RiaSession, QueryPatternItem> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// This method adds to the saved method which is called when the entity was saved.
        /// </summary>
        /// <param name="savedMethod">The method which is called when the entity was saved.</param>
        public static void AddSavedMethod(Action<RiaSession, QueryPatternItem> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        /// <summary>
        /// This method removes the method which is called when the entity was saved.
        /// </summary>
        /// <param name="savedMethod">The method which is called when the entity was saved.</param>
        public static void RemoveSavedMethod(Action<RiaSession, QueryPatternItem> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        /// <summary>
        /// Called when this entity has been deleted.
        /// </summary>
        public override void EntityDeleted()
        {
            // The delete callback receives the wrapper even though the wrapped entity is already
            // marked deleted. Handlers should check IsEntityDeleted rather than assume the entity
            // is still usable.
            if (DeletedMethod != null) { DeletedMethod(RiaSession, this); }
        }

        /// <summary>
        /// Contains a method which is used to react on deleting of this entity.
        /// </summary>
        public static Action<RiaSession, QueryPatternItem> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// This method adds to the deleted method which is called when the entity was deleted.
        /// </summary>
        /// <param name="deletedMethod">The method which is called when the entity was deleted.</param>
        public static void AddDeletedMethod(Action<RiaSession, QueryPatternItem> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// This method removes the method which is called when the entity was deleted.
        /// </summary>
        /// <param name="deletedMethod">The method which is called when the entity was deleted.</param>
        public static void RemoveDeletedMethod(Action<RiaSession, QueryPatternItem> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        /// <summary>
        /// Contains a method which is used to react on lifecycle updates of this entity.
        /// </summary>
        public static Action<RiaSession, QueryPatternItem> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        /// This method adds to the lifecycle updated method which is called when the entity’s lifecycle was updated.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The method which is called when the entity’s lifecycle was updated.</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, QueryPatternItem> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// This method removes the method which is called when the entity’s lifecycle was updated.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The method which is called when the entity’s lifecycle was updated.</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, QueryPatternItem> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Called when the lifecycle state of this entity was updated in a session.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            // The same check-then-call pattern as the other hooks applies here, with the same race
            // on handler removal.
            if (EntityLifecycleUpdatedMethod != null) { EntityLifecycleUpdatedMethod(RiaSession, this); }
        }

        /// <summary>
        /// Name of this element.
        /// </summary>
        [DomainElementInstanceProperty()]
        public String Name
        {
            // Name has no null guard, unlike Id and Version.
            get { return Instance.Name; }
            set { Instance.Name = value; }
        }

        /// <summary>
        /// The optional value of the stereotype of this object.
        /// </summary>
        [Subsets(typeof (IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }

        /// <summary>
        /// The adjacent IProperty elements.
        /// </summary>
        [Subsets(typeof (IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        /// <summary>
        /// Adds the specified item to the collection being the value of AllProperties.
        /// </summary>
        /// <param name="item">The item which is to be added.</param>
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Removes the specified item from the collection being the value of AllProperties.
        /// </summary>
        /// <param name="item">The item which is to be removed.</param>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }


        /// <summary>
        /// Creates a new wrapper for a new transient IDomainDependency entity.
        /// </summary>
        /// <param name="session">Session to use for creating the entity. The session must not be <c>null</c>.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The parameters is checked in the next statement.")]
        public QueryPatternItem(RiaSession session)
        {
            // The session is checked before anything is assigned, so an invalid call creates no
            // entity.
            if (session == null) { throw new ArgumentNullException("session"); }
            RiaSession = session;
            // A new IDomainDependency is created as a transient entity for this wrapper.
            Instance = new IDomainDependency();
            // The subtype name tags the dependency as a query pattern item.
            // GetReferencingQueryPatternItems filters on this exact string, so the two must stay
            // identical or new items will not be found.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryPatternItem";
        }

        /// <summary>
        /// Creates a new wrapper for the specified IDomainDependency entity.
        /// </summary>
        /// <param name="session">Session to use for creating the entity. The session must not be <c>null</c>.</param>
        /// <param name="instance">IDomainDependency entity to wrap. The element must not be <c>null</c>.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "The parameters is checked in the next statement.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "The parameters is checked in the next statement.")]
        public QueryPatternItem(RiaSession session, IDomainDependency instance)
        {
            if (session == null) { throw new ArgumentNullException("session"); }
            if (instance == null) { throw new ArgumentNullException("instance"); }
            RiaSession = session;
            // The instance is unproxied so that Instance holds the underlying entity rather than
            // the proxy passed in.
            Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
        }


        /// <summary>
        /// The element A of the relationship A –> B.
        /// </summary>
        [Subsets(typeof(IElement), "ReferencedElement")]
        public virtual Pattern ReferencedPattern
        {
            // A null Instance yields null here instead of throwing. This differs from Name and the
            // lifecycle flags.
            get { if (Instance == null) { return null; }
                return Instance.GetReferencedElementAs<Pattern>(); }
            set { if (Instance == null) { return; }
                // Assigning null clears the reference directly and skips the equality check.
                if (value == null)
                {
                    Instance.ReferencedElement = null;
                    return;
                };
                // The reference is written only when it actually changes, so setting an equal
                // value does not mark the entity updated.
                if (Instance.ReferencedElement == null || !(Instance.ReferencedElement.Equals(value))) { Instance.ReferencedElement = value; } }
        }

        /// <summary>
        /// Owner of this ownable element.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual QueryInstance ParentQueryInstance
        {
            // ParentQueryInstance and ParentHierarchicalQuery share one underlying Parent. Setting
            // either one replaces the other, and each getter casts the same parent to its own
            // type.
            get { if (Instance == null) { return null; }
                return Instance.GetParentAs<QueryInstance>(); }
            set { if (Instance == null) { return; }
                if (value == null)
                {
                    Instance.Parent = null;
                    return;
                };
                if (Instance.Parent == null || !(Instance.Parent.Equals(value))) { Instance.Parent = value; } }
        }

        /// <summary>
        /// The element B of the relationship A –> B.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement")]
        public virtual QueryInstance QueryInstance
        {
            // QueryInstance and HierarchicalQuery share ClientElement, so only one of the two can
            // be set at a time. The getter for the type that is not stored returns whatever
            // GetClientElementAs gives for a mismatched element.
            get { if (Instance == null) { return null; }
                return Instance.GetClientElementAs<QueryInstance>(); }
            set { if (Instance == null) { return; }
                if (value == null)
                {
                    Instance.ClientElement = null;
                    return;
                };
                if (Instance.ClientElement == null || !(Instance.ClientElement.Equals(value))) { Instance.ClientElement = value; } }
        }

        /// <summary>
        /// The element depending on the A classifier.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual IElement PatternContextElement
        {
            // PatternContextElement maps to the server side of the dependency, while the query
            // maps to the client side.
            get { if (Instance == null) { return null; }
                return Instance.GetServerElementAs<IElement>(); }
            set { if (Instance == null) { return; }
                if (value == null)
                {
                    Instance.ServerElement = null;
                    return;
                };
                if (Instance.ServerElement == null || !(Instance.ServerElement.Equals(value))) { Instance.ServerElement = value; } }
        }

        /// <summary>
        /// Owner of this ownable element.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual HierarchicalQuery ParentHierarchicalQuery
        {
            get { if (Instance == null) { return null; }
                return Instance.GetParentAs<HierarchicalQuery>(); }
            set { if (Instance == null) { return; }
                if (value == null)
                {
                    Instance.Parent = null;
                    return;
                };
                // Writing the shared Parent here overwrites any ParentQueryInstance that was set
                // before.
                if (Instance.Parent == null || !(Instance.Parent.Equals(value))) { Instance.Parent = value; } }
        }

        /// <summary>
        /// The element B of the relationship A –> B.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement")]
        public virtual HierarchicalQuery HierarchicalQuery
        {
            get { if (Instance == null) { return null; }
                return Instance.GetClientElementAs<HierarchicalQuery>(); }
            set { if (Instance == null) { return; }
                if (value == null)
                {
                    Instance.ClientElement = null;
                    return;
                };
                // Writing ClientElement here replaces any QueryInstance that was set before.
                if (Instance.ClientElement == null || !(Instance.ClientElement.Equals(value))) { Instance.ClientElement = value; } }
        }

        /// <summary>
        /// Invokes the methods which react on updates of this entity.
        /// </summary>
        /// <param name="propertyName">Name of the property which was updated.</param>
        public override void InvokeUpdatedMethods(String propertyName)
        {
            // The updated handlers run in the same way as in EntityUpdated. This entry point lets
            // the framework trigger them with an explicit property name.
            if (UpdatedMethod != null) { UpdatedMethod(RiaSession, this, propertyName); }
        }
    }
}
