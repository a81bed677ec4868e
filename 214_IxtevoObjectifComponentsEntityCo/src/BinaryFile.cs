/*
 * Represents a binary element that stores a raw byte array and belongs to a package. It also keeps
 * static hook chains for validation, save, delete and update notification, and one set of chains
 * serves every instance in the process. Package reads and writes the inherited owner, and it
 * reloads NHibernate proxies through the attached session so callers get the concrete object.
 * Hooks are added and removed through the static Add/Remove pairs. The lifecycle overrides run
 * them around the base class's own handling, and Validate gathers all validator messages into one
 * ValidationFailure.
 */
using System;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Criterion;
using NHibernate.Proxy;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>Entity class <c>BinaryFile</c> that represents the element 'Binary File' in the Objectif Model.</summary>
    [SemanticEntityName("BinaryFile")]
    public class BinaryFile : IElement
    {
        #region active backing fields

        /// <summary>
        /// Holds the bytes exactly as assigned. The property neither copies nor checks the array,
        /// so null and empty arrays are stored as given.
        /// </summary>
        private byte[] _content;

        #endregion

        #region properties and operations

        /// <summary>
        /// Content.
        /// </summary>
        [ByteArrayFormat("Undefined")]
        public virtual byte[] Content {
            get { return _content; }
            set {
                _content = value;
            }
        }

        #region active interface properties

        /// <summary>
        /// Package.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual IPackage Package {
            // Yields the owner only when it is a package. Any other owner type, or no owner, gives
            // null through the final as cast.
            get {
                var result = InternalGetOwner();
                // A lazy proxy is replaced by the instance the session loads under the same Id,
                // which is then unproxied. Without a session the proxy passes through unchanged.
                if ((result is NHibernate.Proxy.INHibernateProxy) && (null != _session)) {
                    result = _session.Get<IPackage>(result.Id);
                    if (null != result)
                        result = (IPackage)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
                }
                return result as IPackage;
            }
            set {
                // Assigns Owner only when it differs from value. When Owner is null, the
                // assignment still happens, even for a null value.
                if (null == Owner || !Owner.Equals(value))
                    Owner = value;
            }
        }

        #endregion

        #endregion
        #region lifecycle event hooks

        /// <summary>
        /// Static, so one validator chain serves all BinaryFile instances. Null means no validator
        /// is registered.
        /// </summary>
        private static System.Func<BinaryFile, NHibernate.ISession, string> _validationMethod;

        /// <summary>
        /// Gets delegate collection for operation Validate.
        /// </summary>
        public static System.Func<BinaryFile, NHibernate.ISession, string> ValidationMethod {
            get { return _validationMethod; }
            // The setter is private, so the chain changes only through AddValidationMethod and
            // RemoveValidationMethod.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Adds a validation method.
        /// </summary>
        public static void AddValidationMethod(System.Func<BinaryFile, NHibernate.ISession, string> validationMethod)
        {
            // Delegate.Combine returns the other operand when one is null, so the first
            // registration becomes the whole chain. Adding the same delegate twice makes it run
            // twice.
            ValidationMethod = (System.Func<BinaryFile, NHibernate.ISession, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes a validation method.
        /// </summary>
        public static void RemoveValidationMethod(System.Func<BinaryFile, NHibernate.ISession, string> validationMethod)
        {
            // Delegate.Remove drops the last matching entry and yields null once the chain is
            // empty, which Validate treats as no validators.
            ValidationMethod = (System.Func<BinaryFile, NHibernate.ISession, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
        }

        private static System.Action<NHibernate.ISession, BinaryFile> _deletedMethod;

        /// <summary>
        /// Gets delegate collection for operation Delete.
        /// </summary>
        public static System.Action<NHibernate.ISession, BinaryFile> DeletedMethod {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Adds an event delegate to operation Delete.
        /// </summary>
        public static void AddDeletedMethod(System.Action<NHibernate.ISession, BinaryFile> deletedMethod)
        {
            DeletedMethod = (System.Action<NHibernate.ISession, BinaryFile>)System.Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes an event delegate from operation Delete.
        /// </summary>
        public static void RemoveDeletedMethod(System.Action<NHibernate.ISession, BinaryFile> deletedMethod)
        {
            DeletedMethod = (System.Action<NHibernate.ISession, BinaryFile>)System.Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Receives the session, the entity and the changed property name. It is run from
        /// InvokeUpdatedMethods, not from OnUpdate.
        /// </summary>
        private static System.Action<NHibernate.ISession, BinaryFile, string> _updatedMethod;

        /// <summary>
        /// Gets delegate collection for operation Update.
        /// </summary>
        public static System.Action<NHibernate.ISession, BinaryFile, string> UpdatedMethod {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Adds an event delegate to operation Update.
        /// </summary>
        public static void AddUpdatedMethod(System.Action<NHibernate.ISession, BinaryFile, string> updatedMethod)
        {
            UpdatedMethod = (System.Action<NHibernate.ISession, BinaryFile, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes an event delegate from operation Update.
        /// </summary>
        public static void RemoveUpdatedMethod(System.Action<NHibernate.ISession, BinaryFile, string> updatedMethod)
        {
            UpdatedMethod = (System.Action<NHibernate.ISession, BinaryFile, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        private static System.Action<NHibernate.ISession, BinaryFile> _savedMethod;

        /// <summary>
        /// Gets delegate collection for operation Save.
        /// </summary>
        public static System.Action<NHibernate.ISession, BinaryFile> SavedMethod {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Adds an event delegate to operation Save.
        /// </summary>
        public static void AddSavedMethod(System.Action<NHibernate.ISession, BinaryFile> savedMethod)
        {
            SavedMethod = (System.Action<NHibernate.ISession, BinaryFile>)System.Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes an event delegate from operation Save.
        /// </summary>
        public static void RemoveSavedMethod(System.Action<NHibernate.ISession, BinaryFile> savedMethod)
        {
            SavedMethod = (System.Action<NHibernate.ISession, BinaryFile> )System.Delegate.Remove(SavedMethod, savedMethod);
        }
        #endregion

        /// <summary>
        /// Invokes all updated event hooks.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
        // This class's update hooks run first, then the call passes to the base implementation
        // with the same property name.
        if (UpdatedMethod != null)
            UpdatedMethod(_session, this, propertyName);
        base.InvokeUpdatedMethods(propertyName);
        }
        #region lifecycle event hooks

        /// <summary/>
        protected override void OnLoad() {
            base.OnLoad();
        }

        /// <summary/>
        protected override void OnSave() {
            // Base save handling runs before the Saved hooks, so hooks see any state the base sets
            // while saving.
            base.OnSave();
            // Lifecycle event hook Saved.
            if (BinaryFile.SavedMethod != null)
                BinaryFile.SavedMethod(_session, this);
        }

        /// <summary/>
        protected override void OnUpdate() {
            base.OnUpdate();
        }

        /// <summary/>
        protected override void OnDelete() {
            // Lifecycle event hook Deleted.
            if (BinaryFile.DeletedMethod != null)
                BinaryFile.DeletedMethod(_session, this);
            // Deleted hooks run before base.OnDelete, so they see the entity before the base
            // class's deletion steps.
            base.OnDelete();
        }

        /// <summary/>
        public override void Validate() {
            // Base validation runs first, and if it throws, this class's validators are not
            // called.
            base.Validate();

            if (BinaryFile.ValidationMethod != null) {
                // Messages are joined with NewLine, and no separator is added while the text is
                // still empty. For example, validators returning empty, A and B give A, newline,
                // B. Once text exists, an empty return still appends a separator, so A followed by
                // empty ends in a newline. Any non-empty total throws.
                var result = string.Empty;
                foreach (var m in BinaryFile.ValidationMethod.GetInvocationList().Cast<System.Func<BinaryFile, NHibernate.ISession, string>>()) {
                    result += (string.IsNullOrEmpty(result) ? "" : System.Environment.NewLine) + m(this, _session);
                }
                if (!string.IsNullOrEmpty(result))
                    throw new NHibernate.Classic.ValidationFailure(result);
            }
        }
        #endregion
    }
}
