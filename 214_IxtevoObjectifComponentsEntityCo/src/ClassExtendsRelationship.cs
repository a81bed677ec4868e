/*
 * Models an extends relationship between two classes on top of the depends-relationship base.
 * ExtendingClass maps onto ClientElement and ExtendedClass onto ServerElement, and both unwrap
 * NHibernate proxies through the attached session. A relationship may also belong to a
 * ClassExtensionPoint, and that property keeps the point's relationship collection in step
 * whenever it changes. Static hook chains for validation, save, delete and update notification are
 * shared by all instances. The lifecycle overrides call them around the base class, and deletion
 * detaches the relationship from its extension point before the base deletion runs.
 */
using System;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using NHibernate.Proxy;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>Entity class <c>ClassExtendsRelationship</c> that represents the element 'Class Extends Relationship' in the Objectif Model.</summary>
    [SemanticEntityName("ClassExtendsRelationship")]
    public class ClassExtendsRelationship : IDependsRelationship
    {

        #region constructors

        /// <summary>
        /// Inherited constructor of <c>ClassExtendsRelationship</c>.
        /// </summary>
        public ClassExtendsRelationship() : base()
        {
        }

        #endregion

        #region properties and operations

        /// <summary>
        /// Extending Class.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement")]
        public virtual IClass ExtendingClass {
            get {
                // Reads the client element. A proxy is reloaded by Id from the session and
                // unproxied, and a client element that is not a class yields null.
                var result = InternalGetClientElement();
                if ((result is NHibernate.Proxy.INHibernateProxy) && (null != _session)) {
                    result = _session.Get<IClass>(result.Id);
                    if (null != result)
                        result = (IClass)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
                }
                return result as IClass;
            }
            set {
                // Reassigns ClientElement only when it differs from value. If ClientElement is
                // null, the assignment always happens.
                if (null == ClientElement || !ClientElement.Equals(value))
                    ClientElement = value;
            }
        }

        /// <summary>
        /// Extended Class.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual IClass ExtendedClass {
            get {
                // Same resolution as ExtendingClass, applied to the server element.
                var result = InternalGetServerElement();
                if ((result is NHibernate.Proxy.INHibernateProxy) && (null != _session)) {
                    result = _session.Get<IClass>(result.Id);
                    if (null != result)
                        result = (IClass)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
                }
                return result as IClass;
            }
            set {
                // Reassigns ServerElement only when it differs, with the same null handling as
                // ExtendingClass.
                if (null == ServerElement || !ServerElement.Equals(value))
                    ServerElement = value;
            }
        }
        #region active backing fields
        /// <summary>
        /// Link to the owning extension point, which may hold an NHibernate proxy. Read it through
        /// the property so the proxy is unwrapped.
        /// </summary>
        private ClassExtensionPoint _classExtensionPoint;
        #endregion

        /// <summary>
        /// Class Extension Point.
        /// </summary>
        public virtual ClassExtensionPoint ClassExtensionPoint {
            get {
                // A proxy is initialized if still unloaded, and its implementation is returned, so
                // callers get the real object instead of the wrapper.
                var proxy = _classExtensionPoint as INHibernateProxy;
                if (proxy != null) {
                    var initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) initializer.Initialize();
                    return (ClassExtensionPoint)initializer.GetImplementation();
                } else
                    return _classExtensionPoint;
            }
            set {
                // Keeps both sides consistent. The relationship leaves the old point's collection
                // before the field changes and joins the new point's collection afterwards. Moving
                // from point P to Q calls remove on P, then add on Q. Assigning null only removes,
                // and assigning the current point does nothing.
                if (_classExtensionPoint != value) {
                    if (_classExtensionPoint != null)
                        _classExtensionPoint.InternalRemoveItemFromClassExtendsRelationships(this);
                    _classExtensionPoint = value;
                    if (_classExtensionPoint != null)
                        _classExtensionPoint.InternalAddItemToClassExtendsRelationships(this);
                }
            }
        }
        #endregion
        #region active reference

        /// <summary/>
        protected override void OnLoad() {
            base.OnLoad();
        }

        /// <summary/>
        protected override void OnSave() {
            base.OnSave();
            // Lifecycle event hook Saved.
            if (ClassExtendsRelationship.SavedMethod != null)
                ClassExtendsRelationship.SavedMethod(_session, this);
        }

        /// <summary/>
        protected override void OnUpdate() {
            base.OnUpdate();
        }

        /// <summary/>
        protected override void OnDelete() {
            // Lifecycle event hook Deleted.
            if (ClassExtendsRelationship.DeletedMethod != null)
                ClassExtendsRelationship.DeletedMethod(_session, this);
            // Setting the point to null runs the setter's remove step, so the owning point drops
            // this relationship before the base deletion. The Deleted hooks ran just before and
            // still saw the point.
            ClassExtensionPoint = null;

            base.OnDelete();
        }

        /// <summary/>
        public override void Validate() {
            // Base validation runs first, and its failure skips this class's validators.
            base.Validate();

            if (ClassExtendsRelationship.ValidationMethod != null) {
                // Joins validator messages with NewLine, skipping the separator while the text is
                // empty. Results of empty, X and Y give X, newline, Y, and any non-empty total
                // throws ValidationFailure.
                var result = string.Empty;
                foreach (var m in ClassExtendsRelationship.ValidationMethod.GetInvocationList().Cast<System.Func<ClassExtendsRelationship, NHibernate.ISession, string>>()) {
                    result += (string.IsNullOrEmpty(result) ? "" : System.Environment.NewLine) + m(this, _session);
                }
                if (!string.IsNullOrEmpty(result))
                    throw new NHibernate.Classic.ValidationFailure(result);
            }
        }

        /// <summary>
        /// Static chain shared by every instance, and null when nothing is registered.
        /// </summary>
        private static System.Func<ClassExtendsRelationship, NHibernate.ISession, string> _validationMethod;

        /// <summary>
        /// Gets delegate collection for operation Validate.
        /// </summary>
        public static System.Func<ClassExtendsRelationship, NHibernate.ISession, string> ValidationMethod {
            get { return _validationMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Adds a validation method.
        /// </summary>
        public static void AddValidationMethod(System.Func<ClassExtendsRelationship, NHibernate.ISession, string> validationMethod)
        {
            // Combine turns a null chain into the added delegate. A delegate added twice runs
            // twice.
            ValidationMethod = (System.Func<ClassExtendsRelationship, NHibernate.ISession, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes a validation method.
        /// </summary>
        public static void RemoveValidationMethod(System.Func<ClassExtendsRelationship, NHibernate.ISession, string> validationMethod)
        {
            // Remove drops the last matching entry and returns null when the chain empties.
            ValidationMethod = (System.Func<ClassExtendsRelationship, NHibernate.ISession, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
        }

        #endregion
        #region lifecycle event hooks

        /// <summary>
        /// Invoked by OnDelete before the extension point is cleared.
        /// </summary>
        private static System.Action<NHibernate.ISession, ClassExtendsRelationship> _deletedMethod;

        /// <summary>
        /// Gets delegate collection for operation Delete.
        /// </summary>
        public static System.Action<NHibernate.ISession, ClassExtendsRelationship> DeletedMethod {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Adds an event delegate to operation Delete.
        /// </summary>
        public static void AddDeletedMethod(System.Action<NHibernate.ISession, ClassExtendsRelationship> deletedMethod)
        {
            DeletedMethod = (System.Action<NHibernate.ISession, ClassExtendsRelationship>)System.Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes an event delegate from operation Delete.
        /// </summary>
        public static void RemoveDeletedMethod(System.Action<NHibernate.ISession, ClassExtendsRelationship> deletedMethod)
        {
            DeletedMethod = (System.Action<NHibernate.ISession, ClassExtendsRelationship>)System.Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Receives session, entity and changed property name, and is run from
        /// InvokeUpdatedMethods.
        /// </summary>
        private static System.Action<NHibernate.ISession, ClassExtendsRelationship, string> _updatedMethod;

        /// <summary>
        /// Gets delegate collection for operation Update.
        /// </summary>
        public static System.Action<NHibernate.ISession, ClassExtendsRelationship, string> UpdatedMethod {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Adds an event delegate to operation Update.
        /// </summary>
        public static void AddUpdatedMethod(System.Action<NHibernate.ISession, ClassExtendsRelationship, string> updatedMethod)
        {
            UpdatedMethod = (System.Action<NHibernate.ISession, ClassExtendsRelationship, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes an event delegate from operation Update.
        /// </summary>
        public static void RemoveUpdatedMethod(System.Action<NHibernate.ISession, ClassExtendsRelationship, string> updatedMethod)
        {
            UpdatedMethod = (System.Action<NHibernate.ISession, ClassExtendsRelationship, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Invoked by OnSave after base.OnSave has completed.
        /// </summary>
        private static System.Action<NHibernate.ISession, ClassExtendsRelationship> _savedMethod;

        /// <summary>
        /// Gets delegate collection for operation Save.
        /// </summary>
        public static System.Action<NHibernate.ISession, ClassExtendsRelationship> SavedMethod {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Adds an event delegate to operation Save.
        /// </summary>
        public static void AddSavedMethod(System.Action<NHibernate.ISession, ClassExtendsRelationship> savedMethod)
        {
            // Combine appends to the existing chain, so hooks run in registration order.
            SavedMethod = (System.Action<NHibernate.ISession, ClassExtendsRelationship>)System.Delegate.Combine(SavedMethod, savedMethod);
        }
        /// <summary>
        /// Invokes all updated event hooks.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
        // Own update hooks run before the base implementation gets the same property name.
        if (UpdatedMethod != null)
            UpdatedMethod(_session, this, propertyName);
        base.InvokeUpdatedMethods(propertyName);
        }
        /// <summary>
        /// Removes an event delegate from operation Save.
        /// </summary>
        public static void RemoveSavedMethod(System.Action<NHibernate.ISession, ClassExtendsRelationship> savedMethod)
        {
            // Remove yields null once the last hook is gone, which OnSave treats as no hooks.
            SavedMethod = (System.Action<NHibernate.ISession, ClassExtendsRelationship> )System.Delegate.Remove(SavedMethod, savedMethod);
        }
        #endregion
    }
}
