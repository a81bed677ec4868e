/*
 * Presents a generic domain element as a typed settings object. It forwards identity, status,
 * Name, StereoType and the property collection to the wrapped element, and stores the values named
 * "ScrollPosition", "ViewUuid" and "ScrollScale" as separate named property records on that
 * element. Static delegate chains, shared by every instance of this type, let outside code hook
 * validation, update, save, delete and lifecycle events. Each override calls its chain with the
 * wrapper's session and the wrapper itself. The setters for the stored values raise EntityUpdated
 * and call Touch only when they create a record or change its value.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    [DomainEntityWrapperAttribute(typeof(IDomainElement))]
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
    [RemovableEntity(RemovableEntityKind.RemovableEntity, SemanticElementReferenceKind.None)]
    public class ProjectRoadMapChartInstanceSettings : AbstractDomainEntityWrapper
    {
        #region Properties

        /// <summary>
        /// Set once by either constructor, and never null afterwards because both constructors
        /// reject a null session. Every hook this wrapper invokes receives this session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The wrapped element that holds all data. The first constructor always creates a new one;
        /// the second uses the unproxied element it was given.
        /// </summary>
        public IDomainElement Instance { get; private set; }

        /// <summary>
        /// Returns the wrapped element rather than the wrapper, so callers working with the raw
        /// entity bypass the typed accessors below.
        /// </summary>
        public override Object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// This flag and the two after it read the wrapped element directly, with no null guard,
        /// unlike Id and Version.
        /// </summary>
        public override Boolean IsEntityTransient
        {
            get
            {
                return Instance.IsEntityTransient;
            }
        }

        public override Boolean IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }

        public override Boolean IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }
        }

        /// <summary>
        /// Falls back to 0 when there is no wrapped element, so a missing instance and an element
        /// with Id 0 look the same.
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public Int64 Id
        {
            get
            {
                return (Instance != null) ? Instance.Id : 0L;
            }
        }

        [DomainElementInstancePropertyAttribute]
        public Int64 Version
        {
            get
            {
                return (Instance != null) ? Instance.Version : 0L;
            }
        }

        /// <summary>
        /// Calls each validator separately through GetInvocationList. Invoking the multicast Func
        /// directly would return only the last result. Results are joined with a newline, which is
        /// added only when the text so far is non-empty. For example, validators returning "A", "",
        /// "C" give "A", then "A\n", then "A\n\nC"; returning "", "B" gives just "B". With no
        /// validators the result is empty.
        /// </summary>
        public override String Validate()
        {
            if (ValidationMethod != null)
            {
                String validationString = String.Empty;
                foreach (Func<RiaSession, ProjectRoadMapChartInstanceSettings, String> single in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ProjectRoadMapChartInstanceSettings, String>>())
                {
                    validationString += (string.IsNullOrEmpty(validationString) ? "" : Environment.NewLine) + single(RiaSession, this);
                }
                return validationString;
            }
            return String.Empty;
        }

        /// <summary>
        /// Static, so one chain serves all wrappers of this type. Delegates are immutable, so each
        /// add or remove builds a new chain, and the private setter swaps it in with
        /// Interlocked.Exchange.
        /// </summary>
        private static Func<RiaSession, ProjectRoadMapChartInstanceSettings, String> _validationMethod;
        public static Func<RiaSession, ProjectRoadMapChartInstanceSettings, String> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Delegate.Combine with a null chain returns the new delegate alone. Adding the same
        /// delegate twice makes it run twice per Validate.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, ProjectRoadMapChartInstanceSettings, String> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, ProjectRoadMapChartInstanceSettings, String>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove drops the last matching occurrence and leaves the chain unchanged if
        /// there is no match. Removing the only entry leaves null, and Validate then returns an
        /// empty string.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, ProjectRoadMapChartInstanceSettings, String> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, ProjectRoadMapChartInstanceSettings, String>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Reached from the stored-value setters with the changed property's name. All handlers in
        /// the chain run in registration order, and an exception from one stops the rest.
        /// </summary>
        public override void EntityUpdated(String propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Shared chain of change handlers. It is used both here and by InvokeUpdatedMethods.
        /// </summary>
        private static Action<RiaSession, ProjectRoadMapChartInstanceSettings, String> _updatedMethod;
        public static Action<RiaSession, ProjectRoadMapChartInstanceSettings, String> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        /// <summary>
        /// Same combine pattern as AddValidationMethod; a handler added twice is called twice per
        /// change.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, ProjectRoadMapChartInstanceSettings, String> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ProjectRoadMapChartInstanceSettings, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, ProjectRoadMapChartInstanceSettings, String> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ProjectRoadMapChartInstanceSettings, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Runs every registered save handler, or does nothing when none is registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        private static Action<RiaSession, ProjectRoadMapChartInstanceSettings> _savedMethod;
        public static Action<RiaSession, ProjectRoadMapChartInstanceSettings> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        public static void AddSavedMethod(Action<RiaSession, ProjectRoadMapChartInstanceSettings> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ProjectRoadMapChartInstanceSettings>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, ProjectRoadMapChartInstanceSettings> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ProjectRoadMapChartInstanceSettings>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Runs every registered delete handler, or does nothing when none is registered.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        private static Action<RiaSession, ProjectRoadMapChartInstanceSettings> _deletedMethod;
        public static Action<RiaSession, ProjectRoadMapChartInstanceSettings> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        public static void AddDeletedMethod(Action<RiaSession, ProjectRoadMapChartInstanceSettings> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ProjectRoadMapChartInstanceSettings>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, ProjectRoadMapChartInstanceSettings> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ProjectRoadMapChartInstanceSettings>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Shared chain for lifecycle changes, invoked only by EntityLifecycleUpdated.
        /// </summary>
        private static Action<RiaSession, ProjectRoadMapChartInstanceSettings> _entityLifecycleUpdatedMethod;
        public static Action<RiaSession, ProjectRoadMapChartInstanceSettings> EntityLifecycleUpdatedMethod
        {
            get
            {
                return _entityLifecycleUpdatedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ProjectRoadMapChartInstanceSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ProjectRoadMapChartInstanceSettings>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ProjectRoadMapChartInstanceSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ProjectRoadMapChartInstanceSettings>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Checks and invokes through the property, which reads the field twice.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Read and written directly on the wrapped element. This setter raises no EntityUpdated,
        /// unlike the stored-value setters.
        /// </summary>
        [DomainElementInstancePropertyAttribute]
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

        /// <summary>
        /// Passes through to the element without comparison or notification.
        /// </summary>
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

        /// <summary>
        /// Read-only view; changes must go through the add and remove methods below, which delegate
        /// to the element.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }

        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }
        #endregion Properties


        #region Constructors

        /// <summary>
        /// Builds a fresh element and records this wrapper's full type name as its SubtypeName,
        /// tagging the element with this wrapper type.
        /// </summary>
        public ProjectRoadMapChartInstanceSettings(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            RiaSession = session;
            Instance = new IDomainElement();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectRoadMapChartInstanceSettings";
        }

        /// <summary>
        /// Wraps an existing element after unproxying it within the given session, so the wrapper
        /// holds the underlying entity. Both arguments are required.
        /// </summary>
        public ProjectRoadMapChartInstanceSettings(RiaSession session, IDomainElement instance)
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
            Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }
        #endregion Constructors

        /// <summary>
        /// Stored as a double in a property record named "ScrollPosition", found by a linear search
        /// of the element's property records.
        /// </summary>
        [DomainElementPropertyAttribute]
        public Double ScrollPosition
        {
            get
            {
                // Default when there is no record or its ValueAsDouble is null.
                Double result = 0D;
                IDomainElementProperty value = Instance.DomainElementProperties
                        .FirstOrDefault(p => p.PropertyName ==
                        "ScrollPosition");

                if (value != null)
                {
                    if (value.ValueAsDouble != null)
                        result = value.ValueAsDouble.Value;
                }
                return result;
            }
            set
            {
                IDomainElementProperty domainElementProperty = Instance.DomainElementProperties
                        .FirstOrDefault(p => p.PropertyName ==
                        "ScrollPosition");

                // First write: creates a record pointing at this element, stores the value, then
                // notifies handlers and touches the element.
                if (domainElementProperty == null)
                {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "ScrollPosition";
                    domainElementProperty.DomainElement = Instance;
                    domainElementProperty.ValueAsDouble = value;
                    EntityUpdated("ScrollPosition");
                    Instance.Touch();
                }
                else
                {
                    // Comparing a nullable double with a double: a stored null never equals the
                    // new value, so it is replaced. Setting 1.5 over a stored 1.5 does nothing.
                    // NaN never equals itself, so writing NaN always notifies.
                    if (domainElementProperty.ValueAsDouble != value)
                    {
                        domainElementProperty.ValueAsDouble = value;
                        EntityUpdated("ScrollPosition");
                        Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// Stored as a string in the "ViewUuid" record; the attribute marks it as referring to a
        /// ProjectRoadMapChartInstance element.
        /// </summary>
        [DomainElementPropertyAttribute]
        [RemovableEntityIdentifierReferenceAttribute(typeof(IDomainElement), typeof(ProjectRoadMapChartInstance), false,
    true)]
        public String ViewUuid
        {
            get
            {
                // Returned when the record is missing or holds null, so callers never see null
                // from this getter.
                String result = "";
                IDomainElementProperty value = Instance.DomainElementProperties
                        .FirstOrDefault(p => p.PropertyName ==
                        "ViewUuid");

                if (value != null && value.ValueAsString != null)
                {
                    result = value.ValueAsString;
                }
                return result;
            }
            set
            {
                IDomainElementProperty domainElementProperty = Instance.DomainElementProperties
                        .FirstOrDefault(p => p.PropertyName ==
                        "ViewUuid");

                if (domainElementProperty == null)
                {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "ViewUuid";
                    domainElementProperty.DomainElement = Instance;
                    domainElementProperty.ValueAsString = value;
                    EntityUpdated("ViewUuid");
                    Instance.Touch();
                }
                else
                {
                    // Ordinal string comparison. Writing null over a stored value stores null, and
                    // the getter then yields an empty string again.
                    if (domainElementProperty.ValueAsString != value)
                    {
                        domainElementProperty.ValueAsString = value;
                        EntityUpdated("ViewUuid");
                        Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// Same storage and change rules as ScrollPosition, but under the record name
        /// "ScrollScale".
        /// </summary>
        [DomainElementPropertyAttribute]
        public Double ScrollScale
        {
            get
            {
                // Zero is returned for a missing or null value, so an unset scale reads as 0.
                Double result = 0D;
                IDomainElementProperty value = Instance.DomainElementProperties
                        .FirstOrDefault(p => p.PropertyName ==
                        "ScrollScale");

                if (value != null)
                {
                    if (value.ValueAsDouble != null)
                        result = value.ValueAsDouble.Value;
                }
                return result;
            }
            set
            {
                IDomainElementProperty domainElementProperty = Instance.DomainElementProperties
                        .FirstOrDefault(p => p.PropertyName ==
                        "ScrollScale");

                if (domainElementProperty == null)
                {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "ScrollScale";
                    domainElementProperty.DomainElement = Instance;
                    domainElementProperty.ValueAsDouble = value;
                    EntityUpdated("ScrollScale");
                    Instance.Touch();
                }
                else
                {
                    // Notification and Touch happen only on an actual change, for example 1.0 to
                    // 2.0 but not 2.0 to 2.0.
                    if (domainElementProperty.ValueAsDouble != value)
                    {
                        domainElementProperty.ValueAsDouble = value;
                        EntityUpdated("ScrollScale");
                        Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// The owner is the element's parent, read as a User. A null element yields null on read,
        /// and a write is then ignored.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual User User
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                return Instance.GetParentAs<User>();
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }
                // A null value always clears the parent, even when it is already null.
                if (value == null)
                {
                    Instance.Parent = null;
                }
                else if (Instance.Parent == null || !Instance.Parent.Equals(value))
                {
                    Instance.Parent = value;
                }
            }
        }

        /// <summary>
        /// Runs the same handler chain as EntityUpdated. Copying the chain into a local first means
        /// a concurrent removal that sets it to null cannot happen between the null check and the
        /// call.
        /// </summary>
        public override void InvokeUpdatedMethods(String propertyName)
        {
            var tmp = UpdatedMethod;
            tmp?.Invoke(RiaSession, this, propertyName);
        }
    }
}
