/*
 * Holds a persistent constraint record with a kind and a string value. It is owned by a
 * ClassExtensionPoint and can point at any element through Reference. It implements NHibernate's
 * classic ILifecycle itself: each callback records the session, then runs an overridable hook.
 * Version doubles as the state flag that equality, the state properties and Remove rely on: zero
 * is transient, positive is persistent, negative is deleted. Saving fills in missing identifiers,
 * while deleting first validates and then detaches from the extension point and the reference.
 * Static delegate chains let outside code add validation, save, delete and update hooks shared by
 * every instance.
 */
using System;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Data.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Criterion;
using NHibernate.Proxy;


namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>Entity class <c>ClassExtensionPointConstraint</c> that represents the element 'Class Extension Point Constraint' in the Objectif Model.</summary>
    [SemanticEntityName("ClassExtensionPointConstraint")]
    public class ClassExtensionPointConstraint : ILifecycle, IValidatable
    {

        #region active backing fields

        /// <summary>
        /// Neither _id nor _version has a setter here. In this class only the delete callback
        /// writes _version.
        /// </summary>
        private long _id;
        private long _version;
        /// <summary>
        /// Changed only by Touch, and exposed read-only through SemanticVersion.
        /// </summary>
        private int _semanticVersion;
        private bool _stub;
        /// <summary>
        /// Stays empty until the first save, when OnSave assigns a fresh Guid.
        /// </summary>
        private System.Guid _uuid;
        private EntityEnums.ClassExtensionPointConstraintKind _kind;
        /// <summary>
        /// Takes the Uuid value at save time if it is still empty then.
        /// </summary>
        private System.Guid _cuid;
        private System.Guid _ouid;
        private string _value;
        /// <summary>
        /// May hold a proxy, so it is read through the ClassExtensionPoint property.
        /// </summary>
        private ClassExtensionPoint _classExtensionPoint;

        /// <summary>
        /// Session this entity is attached to.
        /// </summary>
        protected NHibernate.ISession _session;

        #endregion

        #region constructors

        /// <summary>
        /// Constructor of <c>ClassExtensionPointConstraint</c>.
        /// </summary>
        public ClassExtensionPointConstraint() 
        {
        }

        #endregion

        #region properties and operations

        /// <summary>
        /// Identification.
        /// </summary>
        public virtual long Id { get { return _id; }  }

        /// <summary>
        /// Version.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual long Version { get { return _version; }  }

        /// <summary>
        /// Invoke this method to increment the Semantic Version to trigger an update notification.
        /// </summary>
        public virtual void Touch()
        {
            // Adds one to the semantic counter, and no other member here changes that counter.
            _semanticVersion++;
        }

        /// <summary>
        /// Kind.
        /// </summary>
        public virtual EntityEnums.ClassExtensionPointConstraintKind Kind {
            get { return _kind; }
            set {
                _kind = value;
            }
        }

        /// <summary>
        /// Semantic Version.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        protected internal virtual int SemanticVersion { get { return _semanticVersion; }  }

        /// <summary>
        /// UUID.
        /// </summary>
        public virtual System.Guid Uuid {
            get { return _uuid; }
            set {
                _uuid = value;
            }
        }

        /// <summary>
        /// Stub.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual bool Stub {
            get { return _stub; }
            set {
                _stub = value;
            }
        }

        /// <summary>
        /// Change UUID.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Cuid {
            get { return _cuid; }
            set {
                // Returns early when the value is unchanged, so the field is not rewritten.
                if (_cuid == value) return;
                _cuid = value;
            }
        }

        /// <summary>
        /// Value.
        /// </summary>
        public virtual string Value {
            get { return _value; }
            set {
                _value = value;
            }
        }

        /// <summary>
        /// Owner ID.
        /// </summary>
        public virtual System.Guid Ouid {
            get { return _ouid; }
            set {
                _ouid = value;
            }
        }

        /// <summary>
        /// Class Extension Point.
        /// </summary>
        public virtual ClassExtensionPoint ClassExtensionPoint {
            get {
                // A proxy is initialized if unloaded and its implementation returned, so callers
                // never receive the wrapper.
                var proxy = _classExtensionPoint as INHibernateProxy;
                if (proxy != null) {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) initializer.Initialize();
                    return (ClassExtensionPoint)initializer.GetImplementation();
                } else
                    return _classExtensionPoint;
            }
            set {
                // Keeps the point's Constraints collection in step. The old point drops this
                // constraint before the field changes and the new point adds it after. Moving from
                // P to Q calls remove on P then add on Q, and assigning the current point does
                // nothing.
                if (_classExtensionPoint != value) {
                    if (_classExtensionPoint != null)
                        _classExtensionPoint.InternalRemoveItemFromConstraints(this);
                    _classExtensionPoint = value;
                    if (_classExtensionPoint != null)
                        _classExtensionPoint.InternalAddItemToConstraints(this);
                }
            }
        }

        #endregion

        #region equality

        /// <summary/>
        public override bool Equals(object obj) 
        {
            // Any object that is not a ClassExtensionPointConstraint, including null, is never
            // equal.
            var item = obj as ClassExtensionPointConstraint;
            if (item == null) return false;
            // Two unsaved entities are equal only when they are the same object. In every other
            // case, including one saved and one unsaved, the Ids decide.
            if (IsEntityTransient && item.IsEntityTransient) return ReferenceEquals(this, item);
            return this.Id == item.Id;
        }

        /// <summary/>
        public static bool operator ==(ClassExtensionPointConstraint item1, ClassExtensionPointConstraint item2)
        {
            // The object casts keep these tests from calling this overloaded operator again, which
            // would recurse. Two nulls are equal, and null never equals a non-null instance.
            if ((object)item1 != null)
                return item1.Equals(item2);
            else 
                return ((object)item2 == null);
        }

        /// <summary/>
        public static bool operator !=(ClassExtensionPointConstraint item1, ClassExtensionPointConstraint item2)
        {
            return !(item1 == item2);
        }

        /// <summary/>
        public override int GetHashCode() {
            // Built from the full type name and the Id. Unsaved instances with the same Id share a
            // hash while Equals still tells them apart by reference.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ClassExtensionPointConstraint|" + Id.ToString()).GetHashCode();
        }

        /// <summary/>
        public virtual bool IsEntityTransient { get { return Version == 0; } }

        /// <summary/>
        public virtual bool IsEntityPersistent { get { return Version > 0; } }

        /// <summary/>
        public virtual bool IsEntityDeleted { get { return Version < 0; } }

        #endregion

        #region NHibernate lifecycle

        /// <summary/>
        void ILifecycle.OnLoad(NHibernate.ISession s, object id) 
        {
            // Records the session NHibernate supplies, so hooks and validators later receive it
            // through _session.
            if (_session != s) _session = s;
            OnLoad();
        }

        /// <summary/>
        LifecycleVeto ILifecycle.OnSave(NHibernate.ISession s)
        {
            if (_session != s) _session = s;
            OnSave();
            // Always returns NoVeto, so a save is stopped only by a hook throwing.
            return LifecycleVeto.NoVeto;
        }

        /// <summary/>
        LifecycleVeto ILifecycle.OnUpdate(NHibernate.ISession s) 
        {
            if (_session != s) _session = s;
            // Same session capture as save, and it never vetoes.
            OnUpdate();
            return LifecycleVeto.NoVeto;
        }

        /// <summary/>
        LifecycleVeto ILifecycle.OnDelete(NHibernate.ISession s) 
        {
            if (_session != s) _session = s;
            // Version is set to -1 before the hooks run, so IsEntityDeleted is true inside them
            // and Remove does nothing. If validation or a hook throws, the previous version is
            // restored before the exception propagates. That restore leaves a failed delete with
            // the same state as before.
            long previousVersion = _version;
            _version = -1;
            try
            {
                OnDelete();
            }
            catch
            {
                _version = previousVersion;
                throw;
            }
            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// Static validator chain shared by all instances, and null when none is registered.
        /// </summary>
        private static System.Func<ClassExtensionPointConstraint, NHibernate.ISession, string> _validationMethod;

        /// <summary>
        /// Gets delegate collection for operation Validate.
        /// </summary>
        public static System.Func<ClassExtensionPointConstraint, NHibernate.ISession, string> ValidationMethod {
            get { return _validationMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary/>
        void IValidatable.Validate()
        {
            // Forwards to the virtual Validate, so subclass overrides also apply when NHibernate
            // validates through the interface.
            Validate();
        }

        /// <summary/>
        protected virtual void OnLoad() {
        }

        /// <summary/>
        protected virtual void OnSave() {
            // For a new entity with both ids empty, Uuid gets a fresh Guid G and Cuid becomes G as
            // well. A Cuid set beforehand is kept. Both are filled before the Saved hooks run, so
            // hooks see non-empty identifiers.
            if (_uuid == System.Guid.Empty)
                _uuid = Guid.NewGuid();
            if (_cuid == System.Guid.Empty)
                _cuid = _uuid;
            // Lifecycle event hook Saved.
            if (ClassExtensionPointConstraint.SavedMethod != null)
                ClassExtensionPointConstraint.SavedMethod(_session, this);

        }

        /// <summary/>
        protected virtual void OnUpdate() {
        }

        /// <summary/>
        protected virtual void OnDelete() {
            // Validation runs before anything is detached. A failing validator throws, the
            // lifecycle callback restores Version, and the delete goes no further.
            Validate();

            // Lifecycle event hook Deleted.
            if (ClassExtensionPointConstraint.DeletedMethod != null)
                ClassExtensionPointConstraint.DeletedMethod(_session, this);
            // Clearing the point runs the setter, which removes this constraint from the point's
            // Constraints collection. Reference is simply set to null.
            ClassExtensionPoint = null;
            Reference = null;
        }

        /// <summary/>
        public virtual void Validate() {
            // Joins messages with NewLine, skipping the separator while the text is empty. For
            // example, results of empty, A and B give A, newline, B. Once text exists, an empty
            // result still appends a separator. Any non-empty total throws ValidationFailure.
            if (ClassExtensionPointConstraint.ValidationMethod != null) {
                var result = string.Empty;
                foreach (var m in ClassExtensionPointConstraint.ValidationMethod.GetInvocationList().Cast<System.Func<ClassExtensionPointConstraint, NHibernate.ISession, string>>()) {
                    result += (string.IsNullOrEmpty(result) ? "" : System.Environment.NewLine) + m(this, _session);
                }
                if (!string.IsNullOrEmpty(result))
                    throw new ValidationFailure(result);
            }
        }

        /// <summary/>
        public virtual void Remove() {
            // Only persistent entities are deleted, so transient and already deleted ones are left
            // alone. A persistent entity without a recorded session throws instead.
            if (IsEntityPersistent) {
                if (_session == null)
                    throw new System.Exception("_session is null.");
                _session.Delete(this);
            }
        }

        #endregion

        #region active reference

        /// <summary>
        /// Backing field for the associated element reference.
        /// </summary>
        private IElement _reference;

        /// <summary>
        /// This dependent reference (or subsets thereof) must be called on each mutation to update the server's dependency store.
        /// </summary>
        public virtual IElement Reference {
            get {
                // A proxy is initialized if needed and its implementation returned, mirroring the
                // ClassExtensionPoint getter.
                var proxy = _reference as INHibernateProxy;
                if (proxy != null) {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) initializer.Initialize();
                    return (IElement)initializer.GetImplementation();
                } else
                    return _reference;
            }
            set {
                // Assigns only when the value differs. Unlike ClassExtensionPoint, it updates no
                // collection on the other side.
                if (_reference != value) {
                    _reference = value;
                }
            }
        }

        /// <summary>
        /// Adds a validation method.
        /// </summary>
        public static void AddValidationMethod(System.Func<ClassExtensionPointConstraint, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod = (System.Func<ClassExtensionPointConstraint, NHibernate.ISession, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes a validation method.
        /// </summary>
        public static void RemoveValidationMethod(System.Func<ClassExtensionPointConstraint, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod = (System.Func<ClassExtensionPointConstraint, NHibernate.ISession, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Gets the reference as an instance of <typeparamref name="T"/>, or the default value if it is not one.
        /// </summary>
        public virtual T GetReferenceAs<T>()
        {
            // Reads the raw field so an unloaded proxy is not forced open through the Reference
            // getter. With a session, a proxied element is loaded by Id as T and then unproxied.
            var element = _reference;
            object result = element;
            if ((element is INHibernateProxy) && (null != _session)) {
                result  = _session.Get<T>(element.Id);
                if (null != result)
                    result  = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
            }
            // Returns default(T) when the reference is null, when the session finds nothing, or
            // when the result is not a T. For example, asking for a type the element does not
            // implement yields null for a reference type.
            if (result is T) return (T)result;
            return default(T);
        }

        #endregion

        #region lifecycle event hooks

        /// <summary>
        /// Invoked by OnDelete after validation and before the point and reference are cleared.
        /// </summary>
        private static System.Action<NHibernate.ISession, ClassExtensionPointConstraint> _deletedMethod;

        /// <summary>
        /// Gets delegate collection for operation Delete.
        /// </summary>
        public static System.Action<NHibernate.ISession, ClassExtensionPointConstraint> DeletedMethod {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Adds an event delegate to operation Delete.
        /// </summary>
        public static void AddDeletedMethod(System.Action<NHibernate.ISession, ClassExtensionPointConstraint> deletedMethod)
        {
            // Combine makes the first added hook the whole chain, and a hook added twice runs
            // twice.
            DeletedMethod = (System.Action<NHibernate.ISession, ClassExtensionPointConstraint>)System.Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes an event delegate from operation Delete.
        /// </summary>
        public static void RemoveDeletedMethod(System.Action<NHibernate.ISession, ClassExtensionPointConstraint> deletedMethod)
        {
            // Remove returns null once the last hook is removed.
            DeletedMethod = (System.Action<NHibernate.ISession, ClassExtensionPointConstraint>)System.Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Receives session, entity and changed property name, and is run from
        /// InvokeUpdatedMethods.
        /// </summary>
        private static System.Action<NHibernate.ISession, ClassExtensionPointConstraint, string> _updatedMethod;

        /// <summary>
        /// Gets delegate collection for operation Update.
        /// </summary>
        public static System.Action<NHibernate.ISession, ClassExtensionPointConstraint, string> UpdatedMethod {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Adds an event delegate to operation Update.
        /// </summary>
        public static void AddUpdatedMethod(System.Action<NHibernate.ISession, ClassExtensionPointConstraint, string> updatedMethod)
        {
            UpdatedMethod = (System.Action<NHibernate.ISession, ClassExtensionPointConstraint, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes an event delegate from operation Update.
        /// </summary>
        public static void RemoveUpdatedMethod(System.Action<NHibernate.ISession, ClassExtensionPointConstraint, string> updatedMethod)
        {
            UpdatedMethod = (System.Action<NHibernate.ISession, ClassExtensionPointConstraint, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Invoked at the end of OnSave, after the identifiers are filled in.
        /// </summary>
        private static System.Action<NHibernate.ISession, ClassExtensionPointConstraint> _savedMethod;

        /// <summary>
        /// Gets delegate collection for operation Save.
        /// </summary>
        public static System.Action<NHibernate.ISession, ClassExtensionPointConstraint> SavedMethod {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Adds an event delegate to operation Save.
        /// </summary>
        public static void AddSavedMethod(System.Action<NHibernate.ISession, ClassExtensionPointConstraint> savedMethod)
        {
            // Hooks run in the order they were added.
            SavedMethod = (System.Action<NHibernate.ISession, ClassExtensionPointConstraint>)System.Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes an event delegate from operation Save.
        /// </summary>
        public static void RemoveSavedMethod(System.Action<NHibernate.ISession, ClassExtensionPointConstraint> savedMethod)
        {
            // Remove drops the last matching entry, leaving earlier duplicates in place.
            SavedMethod = (System.Action<NHibernate.ISession, ClassExtensionPointConstraint> )System.Delegate.Remove(SavedMethod, savedMethod);
        }
        /// <summary>
        /// Invokes all updated event hooks.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
        // Runs this class's update hooks with the session and property name. No base
        // implementation is called here.
        if (UpdatedMethod != null)
            UpdatedMethod(_session, this, propertyName);
        }
        #endregion
    }
}
