/*
 * Presents a generic IDomainElement as an earned-value tree-map chart instance. Name, StereoType,
 * Id, Version and the property list pass straight through to the wrapped element, while
 * EarnedValueKind and ColorIndicatorValueKind are stored as named IDomainElementProperty rows on
 * it. Validation and lifecycle events go to static delegate chains that every instance of the
 * class shares, registered through the Add and Remove methods. The two kind setters raise the
 * updated chain and then call Touch on the element, only when the stored value actually changes.
 * Package maps to the element's parent, and ViewGroupReferenceItems picks matching client
 * dependencies and wraps each through EntityService.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
    [DomainEntityWrapper(typeof(IDomainElement))]
    [AllowedCopyMoveAction(CopyMoveAction.Move, false)]
    public class EarnedValueTreeMapChartInstance : AbstractDomainEntityWrapper
    {
        #region Attributes
        #region Updating and Lifecycle methods
        /// <summary>
        /// Static handler chains shared by all instances. Each property setter replaces the whole
        /// chain reference with Interlocked.Exchange, so a reader gets either the old chain or the
        /// new one.
        /// </summary>
        private static Func<RiaSession, EarnedValueTreeMapChartInstance, string> _validationMethod;
        private static Action<RiaSession, EarnedValueTreeMapChartInstance, string> _updatedMethod;
        private static Action<RiaSession, EarnedValueTreeMapChartInstance> _savedMethod;
        private static Action<RiaSession, EarnedValueTreeMapChartInstance> _deletedMethod;
        private static Action<RiaSession, EarnedValueTreeMapChartInstance> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Passed as the first argument to every handler and to EntityService. Set only in the
        /// constructors, which reject null.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The wrapped element that every pass-through member reads and writes. It is assigned only
        /// in the constructors.
        /// </summary>
        public IDomainElement Instance { get; private set; }

        public override object GetInstance()
        {
            return Instance;
        }

        public override bool IsEntityTransient
        {
            get { return Instance.IsEntityTransient; }
        }
        
        public override bool IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }
        
        public override bool IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }

        #region Id
        [DomainElementInstanceProperty]
        public long Id
        {
            // Returns 0 instead of throwing when there is no wrapped element; Version below
            // follows the same rule.
            get { return Instance != null ? Instance.Id : 0; }
        }
        #endregion

        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance != null ? Instance.Version : 0; }
        }
        #endregion //Updating and lifecycle methods

        /// <summary>
        /// Runs each handler on its own through GetInvocationList, because invoking a multicast
        /// Func directly would return only the last handler's string. A newline is inserted only
        /// when both the text so far and the new result are non-empty. For example, results "A", ""
        /// and "B" build "A", then "A", then "A" + newline + "B".
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string message = string.Empty;
                foreach (var m in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, EarnedValueTreeMapChartInstance, string>>())
                {
                    var result = m(RiaSession, this);
                    message += (string.IsNullOrEmpty(message) || string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + result;
                }
                return message;
            }
            // With no handlers registered, validation passes with an empty message.
            return string.Empty;
        }
        /// <summary>
        /// The private setter means the chain changes only through AddValidationMethod and
        /// RemoveValidationMethod.
        /// </summary>
        public static Func<RiaSession, EarnedValueTreeMapChartInstance, string> ValidationMethod { get { return _validationMethod; } private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); } }
        public static void AddValidationMethod(Func<RiaSession, EarnedValueTreeMapChartInstance, string> validationMethod)
        {
            // Delegate combination keeps duplicates, so adding the same handler twice runs it
            // twice. Removing takes out the last matching occurrence, and removing a handler that
            // was never added does nothing.
            ValidationMethod += validationMethod;
        }
        public static void RemoveValidationMethod(Func<RiaSession, EarnedValueTreeMapChartInstance, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }

        /// <summary>
        /// Called by the kind setters with the changed property's name, before the element is
        /// touched.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }
        public static Action<RiaSession, EarnedValueTreeMapChartInstance, string> UpdatedMethod { get { return _updatedMethod; } private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); } }
        public static void AddUpdatedMethod(Action<RiaSession, EarnedValueTreeMapChartInstance, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }
        public static void RemoveUpdatedMethod(Action<RiaSession, EarnedValueTreeMapChartInstance, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        /// <summary>
        /// Forwards the save notification to the shared SavedMethod chain, if any handler is
        /// registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }
        public static Action<RiaSession, EarnedValueTreeMapChartInstance> SavedMethod { get { return _savedMethod; } private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); } }
        public static void AddSavedMethod(Action<RiaSession, EarnedValueTreeMapChartInstance> savedMethod)
        {
            SavedMethod += savedMethod;
        }
        public static void RemoveSavedMethod(Action<RiaSession, EarnedValueTreeMapChartInstance> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        /// <summary>
        /// Forwards the delete notification to the shared DeletedMethod chain, if any handler is
        /// registered.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }
        public static Action<RiaSession, EarnedValueTreeMapChartInstance> DeletedMethod { get { return _deletedMethod; } private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); } }
        public static void AddDeletedMethod(Action<RiaSession, EarnedValueTreeMapChartInstance> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }
        public static void RemoveDeletedMethod(Action<RiaSession, EarnedValueTreeMapChartInstance> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        public static Action<RiaSession, EarnedValueTreeMapChartInstance> EntityLifecycleUpdatedMethod { get { return _entityLifecycleUpdatedMethod; } private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); } }
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, EarnedValueTreeMapChartInstance> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, EarnedValueTreeMapChartInstance> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Forwards the lifecycle change to the shared EntityLifecycleUpdatedMethod chain, if any
        /// handler is registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }
        #region Properties
        /// <summary>
        /// Pass-through to the element. Unlike the kind setters, it raises no updated notification
        /// here.
        /// </summary>
        [DomainElementInstanceProperty]
        public String Name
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
        [Subsets(typeof(IElement), "StereoType")]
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
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }
        /// <summary>
        /// Adds and removes directly on the element without raising EntityUpdated.
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }
        #endregion //Properties
        #endregion // Attributes

        /// <summary>
        /// Creates a fresh element and stamps its SubtypeName with this wrapper's full type name.
        /// Subtype names like this are what ViewGroupReferenceItems filters on below.
        /// </summary>
        public EarnedValueTreeMapChartInstance(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            RiaSession = session;
            Instance = new IDomainElement();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueTreeMapChartInstance";
        }
        
        /// <summary>
        /// Wraps an existing element without changing its SubtypeName, so that element keeps
        /// whatever subtype it already had.
        /// </summary>
        public EarnedValueTreeMapChartInstance(RiaSession session, IDomainElement instance)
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
            // The element is unproxied through EntityService before it is stored, so members work
            // on the result of that call rather than the object passed in.
            Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }
        [DomainElementProperty]
        public Int64 EarnedValueKind
        {
            get
            {
                // Yields 0 both when no row exists and when the row's value is null, so a missing
                // value reads the same as a stored 0.
                Int64 __value = 0;
                var __prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "EarnedValueKind");
                if (__prop != null)
                {
                    if (__prop.ValueAsLong.HasValue)
                    {
                        __value = __prop.ValueAsLong.Value;
                    }
                }
                return __value;
            }
            set
            {
                // Looks up the row by its exact property name. If there is no row, one is created
                // and linked to the element through DomainElement, and the notification fires even
                // when the first value written is 0.
                var __prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "EarnedValueKind");
                if (__prop == null)
                {
                    __prop = new IDomainElementProperty();
                    __prop.PropertyName = "EarnedValueKind";
                    __prop.DomainElement = Instance;
                    __prop.ValueAsLong = value;
                    // EntityUpdated runs before Touch, so handlers see the new value before the
                    // element is touched.
                    EntityUpdated("EarnedValueKind");
                    Instance.Touch();
                }
                else if (__prop.ValueAsLong != value)
                {
                    __prop.ValueAsLong = value;
                    EntityUpdated("EarnedValueKind");
                    Instance.Touch();
                }
            }
        }
        [DomainElementProperty]
        public Int64 ColorIndicatorValueKind
        {
            get
            {
                Int64 __value = 0;
                // Same lookup and defaulting as EarnedValueKind, keyed by the name
                // "ColorIndicatorValueKind".
                var __prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ColorIndicatorValueKind");
                if (__prop != null)
                {
                    if (__prop.ValueAsLong.HasValue)
                    {
                        __value = __prop.ValueAsLong.Value;
                    }
                }
                return __value;
            }
            set
            {
                // Same create-or-compare logic as the EarnedValueKind setter: notify, then touch,
                // only on a change.
                var __prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ColorIndicatorValueKind");
                if (__prop == null)
                {
                    __prop = new IDomainElementProperty();
                    __prop.PropertyName = "ColorIndicatorValueKind";
                    __prop.DomainElement = Instance;
                    __prop.ValueAsLong = value;
                    EntityUpdated("ColorIndicatorValueKind");
                    Instance.Touch();
                }
                else if (__prop.ValueAsLong != value)
                {
                    __prop.ValueAsLong = value;
                    EntityUpdated("ColorIndicatorValueKind");
                    Instance.Touch();
                }
            }
        }
        /// <summary>
        /// Maps the element's parent to an IPackage. Neither direction raises EntityUpdated.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual IPackage Package
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                // GetParentAs is asked for an IPackage, so the getter is typed to packages rather
                // than returning the raw parent.
                IPackage result = Instance.GetParentAs<IPackage>();
                return result;
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    // Passing null detaches the element from its parent.
                    Instance.Parent = null;
                }
                else
                {
                    // The parent is reassigned only when it is null or not Equal to the new value,
                    // so setting the same package again leaves Parent untouched.
                    if (Instance.Parent == null || !Instance.Parent.Equals(value))
                    {
                        Instance.Parent = value;
                    }
                }
            }
        }

        [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")]
        public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
        {
            get
            {
                // A new list is built on every read, so adding to or removing from it does not
                // change the element's clients.
                IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
                var collection = Instance?.Clients;
                // Returns an empty list when there is no element or it has no clients.
                if (collection == null)
                {
                    return result;
                }

                // Keeps only IDomainDependency clients whose SubtypeName exactly matches the view
                // group reference item type name; other clients are skipped.
                foreach (var item in collection.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
                {
                    // Each match is wrapped through EntityService using the same type name that
                    // was used for filtering.
                    result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem", item));
                }
                return result;
            }
        }
        /// <summary>
        /// Raises the shared updated chain for a property name without touching the element, just
        /// as EntityUpdated does.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
    }
}
