/*
 * Wraps a generic domain element so it reads as a burn-up chart, passing name, stereotype,
 * properties, referenced activity and owning package straight through to the element it holds. A
 * wrapper is built either around a fresh element, stamped with the chart's subtype name, or around
 * an existing element given together with a session. Validation and the updated, saved, deleted
 * and lifecycle notifications go through static multicast delegates, so one registration serves
 * every chart wrapper in the process. Each callback receives the session the wrapper was built
 * with and the wrapper itself, and only handlers registered by the time an event fires take part
 * in it.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
    /// <summary>
    /// Wraps a domain element of type 'BurnupChartInstance': a burn-up chart owned by a package,
    /// drawn for the activity it references (as its sibling EarnedValueAnalysis).
    /// </summary>
    [DomainEntityWrapperAttribute(typeof(IDomainElement))]
    public class BurnupChartInstance : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Static, so the validators registered here apply to every BurnupChartInstance; a null
        /// field means none are registered.
        /// </summary>
        private static Func<RiaSession, BurnupChartInstance, string> _validationMethod;
        /// <summary>
        /// Holds the handlers for property changes; like the other static delegates below, it
        /// changes only through its Add and Remove methods.
        /// </summary>
        private static Action<RiaSession, BurnupChartInstance, string> _updatedMethod;
        private static Action<RiaSession, BurnupChartInstance> _savedMethod;
        private static Action<RiaSession, BurnupChartInstance> _deletedMethod;
        private static Action<RiaSession, BurnupChartInstance> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// The session given at construction; every validator and handler receives it along with
        /// the wrapper.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The wrapped element that every property reads and writes; only the constructors assign
        /// it.
        /// </summary>
        public IDomainElement Instance { get; private set; }

        public override object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        /// The three state flags read Instance without a null check, unlike Id and Version below.
        /// </summary>
        public override bool IsEntityTransient
        {
            get { return this.Instance.IsEntityTransient; }
        }

        public override bool IsEntityPersistent
        {
            get { return this.Instance.IsEntityPersistent; }
        }

        public override bool IsEntityDeleted
        {
            get { return this.Instance.IsEntityDeleted; }
        }

        [DomainElementInstancePropertyAttribute()]
        public long Id
        {
            // Id and Version fall back to 0 when Instance is null instead of throwing.
            get { return this.Instance != null ? this.Instance.Id : 0; }
        }

        [DomainElementInstancePropertyAttribute()]
        public long Version
        {
            get { return this.Instance != null ? this.Instance.Version : 0; }
        }

        /// <summary>
        /// Starts a new chart on a fresh element; a null session throws ArgumentNullException
        /// before anything is created.
        /// </summary>
        public BurnupChartInstance(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            RiaSession = session;
            Instance = new IDomainElement();
            // The subtype name is what the package and activity lookups and the element delete
            // extension match on.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance";
        }

        /// <summary>
        /// Wraps an existing element; both arguments are required, and the stored element is the
        /// one EntityService.UnproxyEntity returns for it, not necessarily the object passed in.
        /// </summary>
        public BurnupChartInstance(RiaSession session, IDomainElement instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");
            RiaSession = session;
            this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }

        /// <summary>
        /// Runs every registered validator in registration order; their messages are joined with a
        /// line break between them. With none registered the result is an empty string.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string errors = string.Empty;
                // Calling a multicast Func directly returns only the last validator's result, so
                // each one is invoked separately to collect every message.
                foreach (Func<RiaSession, BurnupChartInstance, string> validationMethod in ValidationMethod.GetInvocationList())
                    errors += (string.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + validationMethod(this.RiaSession, this);
                return errors;
            }
            return string.Empty;
        }

        public static Func<RiaSession, BurnupChartInstance, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The private setter swaps the whole delegate in one atomic exchange, and outside code
            // can change it only through Add and Remove.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        public static void AddValidationMethod(Func<RiaSession, BurnupChartInstance, string> validationMethod)
        {
            // Delegate.Combine appends, so validators run in registration order; combining with a
            // null current value gives just the new one, adding the same delegate twice makes it
            // run twice, and adding null changes nothing.
            ValidationMethod = (Func<RiaSession, BurnupChartInstance, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<RiaSession, BurnupChartInstance, string> validationMethod)
        {
            // Delegate.Remove drops the last matching registration; removing one never added
            // leaves the list as it is, and removing the only one leaves null.
            ValidationMethod = (Func<RiaSession, BurnupChartInstance, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        public override void EntityUpdated(string propertyName)
        {
            // Runs every update handler in registration order with the changed property name; if a
            // handler throws, the exception propagates and later handlers do not run.
            if (UpdatedMethod != null)
                UpdatedMethod.Invoke(RiaSession, this, propertyName);
        }

        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Runs the same handlers as EntityUpdated with the same arguments.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

        public static Action<RiaSession, BurnupChartInstance, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<RiaSession, BurnupChartInstance, string> updatedMethod)
        {
            // Follows the same combine rules as AddValidationMethod.
            UpdatedMethod = (Action<RiaSession, BurnupChartInstance, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, BurnupChartInstance, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, BurnupChartInstance, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        public override void EntitySaved()
        {
            // Saved, deleted and lifecycle handlers get only the session and the wrapper, with no
            // property name.
            if (SavedMethod != null)
                SavedMethod.Invoke(RiaSession, this);
        }

        public static Action<RiaSession, BurnupChartInstance> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, BurnupChartInstance> savedMethod)
        {
            SavedMethod = (Action<RiaSession, BurnupChartInstance>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, BurnupChartInstance> savedMethod)
        {
            SavedMethod = (Action<RiaSession, BurnupChartInstance>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
                DeletedMethod.Invoke(RiaSession, this);
        }

        public static Action<RiaSession, BurnupChartInstance> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<RiaSession, BurnupChartInstance> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, BurnupChartInstance>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, BurnupChartInstance> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, BurnupChartInstance>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
                EntityLifecycleUpdatedMethod.Invoke(RiaSession, this);
        }

        public static Action<RiaSession, BurnupChartInstance> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, BurnupChartInstance> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, BurnupChartInstance>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, BurnupChartInstance> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, BurnupChartInstance>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        [DomainElementInstancePropertyAttribute()]
        public string Name
        {
            // Name, StereoType and AllProperties pass straight to Instance with no null check.
            get { return this.Instance.Name; }
            set { this.Instance.Name = value; }
        }

        [SubsetsAttribute(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return this.Instance.StereoType; }
            set { this.Instance.StereoType = value; }
        }

        [SubsetsAttribute(typeof(IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
        {
            get { return this.Instance.AllProperties; }
        }

        [SubsetsAttribute(typeof(IElement), "ReferencedElement")]
        public virtual Activity Activity
        {
            get
            {
                // With no element held, the activity reads as null and writes are ignored.
                if (this.Instance == null)
                    return null;
                return this.Instance.GetReferencedElementAs<Activity>();
            }
            set
            {
                if (this.Instance == null)
                    return;
                if (value == null)
                {
                    // Null clears the reference outright, without comparing it to the current
                    // value.
                    this.Instance.ReferencedElement = null;
                    return;
                }
                // Assigns only when nothing is referenced yet or the new activity is not Equal to
                // the current one, so setting the same activity again leaves ReferencedElement
                // untouched.
                if (this.Instance.ReferencedElement == null || this.Instance.ReferencedElement.Equals(value) == false)
                {
                    this.Instance.ReferencedElement = value;
                }
            }
        }

        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual IPackage Package
        {
            get
            {
                if (this.Instance == null)
                    return null;
                // The owner is read through GetParentAs<IPackage>, so the package is the element's
                // Parent.
                return this.Instance.GetParentAs<IPackage>();
            }
            set
            {
                if (this.Instance == null)
                    return;
                if (value == null)
                {
                    this.Instance.Parent = null;
                    return;
                }
                // Applies the Activity setter's rules to Parent: null clears the owner, and an
                // Equal package is not reassigned.
                if (this.Instance.Parent == null || this.Instance.Parent.Equals(value) == false)
                {
                    this.Instance.Parent = value;
                }
            }
        }
    }
}
