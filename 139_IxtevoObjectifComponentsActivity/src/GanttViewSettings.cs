/*
 * Exposes Gantt view settings as typed properties over a generic domain element, where each
 * setting is stored as a property entry in the element's DomainElementProperties and found by its
 * exact name. Setters find the entry by that name. They create a new entry or overwrite the value
 * only when it differs, then call EntityUpdated with the property name and Touch the wrapped
 * element. Static delegate chains for validation, update, save, delete and lifecycle notifications
 * are shared by every instance. Other code registers handlers through the Add and Remove methods,
 * and the overridden entity callbacks run them with the session and this wrapper. Build one with a
 * session, either around a new element tagged with this type's name or around an existing element
 * unproxied through EntityService.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
    [DomainEntityWrapperAttribute(typeof(IDomainElement))]
    [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
    [RemovableEntityAttribute(RemovableEntityKind.RemovableEntity, SemanticElementReferenceKind.ForeignKey)]
    public class GanttViewSettings : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// These hook fields are static, so a handler registered once fires for every
        /// GanttViewSettings in the process. They are only replaced through the private setters
        /// below, which swap in the whole delegate chain built by Delegate.Combine or
        /// Delegate.Remove.
        /// </summary>
        private static Func<RiaSession, GanttViewSettings, string> _validationMethod;
        private static Action<RiaSession, GanttViewSettings, string> _updatedMethod;
        private static Action<RiaSession, GanttViewSettings> _savedMethod;
        private static Action<RiaSession, GanttViewSettings> _deletedMethod;
        private static Action<RiaSession, GanttViewSettings> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Assigned only by the constructors, which reject a null session. It is the first argument
        /// handed to every validation, update, save, delete and lifecycle handler.
        /// </summary>
        protected RiaSession RiaSession
        {
            get;
            private set;
        }

        /// <summary>
        /// Mandantory extension point
        /// </summary>
        public IDomainElement Instance { get; private set; }

        /// <summary>
        /// Mandantory to enable standard generic method access
        /// </summary>
        public override object GetInstance()
        {
            // Returns the wrapped IDomainElement rather than the wrapper, so generic code works on
            // the stored element itself.
            return Instance;
        }


        /// <summary>
        /// The transient, persistent and deleted flags read straight from Instance with no null
        /// check. They rely on the constructors having assigned it.
        /// </summary>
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

        /// <summary>
        /// map on  IElement.Id
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public long Id
        {
            get
            {
                // Id and Version fall back to 0 when no element is wrapped, instead of throwing.
                if ((Instance != null))
                {
                    return Instance.Id;
                }
                return 0;
            }
        }

        /// <summary>
        /// map on  IElement.Version
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public long Version
        {
            get
            {
                if ((Instance != null))
                {
                    return Instance.Version;
                }
                return 0;
            }
        }
        #region Validation method

        /// <summary>
        /// Validation runs each registered handler separately and concatenates their messages. A
        /// multicast Func called directly returns only the last handler's result, so it is not
        /// called that way here. The result is empty when no handler is registered.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string errors = string.Empty;
                // GetInvocationList yields the handlers in registration order, and the Cast
                // restores the typed signature so each can be called with the session and this
                // wrapper.
                foreach (var tmpValidationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, GanttViewSettings, string>>())
                {
                    // A newline goes before a message only once errors is non-empty. For handlers
                    // returning "A", "" and "B", this gives "A", then "A" plus newline, then "A",
                    // newline, newline, "B". An empty message after a non-empty one still adds a
                    // separator, while leading empty messages add nothing.
                    errors += (string.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + tmpValidationMethod(RiaSession, this);
                }

                return errors;
            }
            return string.Empty;
        }

        public static Func<RiaSession, GanttViewSettings, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Interlocked.Exchange makes the store of the new chain atomic, so a reader sees
                // either the old chain or the new one.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// AddValidationMethod allows any subsequent class to add a new validation method to this class.
        /// </summary>
        /// <param name="validationMethod">Method to add to the list of validation methods</param>
        public static void AddValidationMethod(Func<RiaSession, GanttViewSettings, string> validationMethod)
        {
            // Delegate.Combine returns the new handler when the chain is null and leaves the chain
            // unchanged when the handler is null. Adding the same handler twice makes it run twice
            // per validation.
            ValidationMethod = (Func<RiaSession, GanttViewSettings, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }


        /// <summary>
        /// RemoveValidationMethod allows any subsequent class to remove a validation method from this class.
        /// </summary>
        /// <param name="validationMethod">Method to remove from the list of validation methods</param>
        public static void RemoveValidationMethod(Func<RiaSession, GanttViewSettings, string> validationMethod)
        {
            // Delegate.Remove takes out the last occurrence of the handler and leaves the chain
            // unchanged if it is absent. Removing the only handler sets the chain to null, after
            // which Validate returns an empty string.
            ValidationMethod = (Func<RiaSession, GanttViewSettings, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        #endregion

        #region Update method

        /// <summary>
        /// Every typed setter below calls this with its own property name after changing a value. A
        /// multicast Action runs its handlers in order, and an exception from one stops the rest.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, GanttViewSettings, string> UpdatedMethod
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
        /// AddUpdatedMethod allows any subsequent class to add a new updated method to this class.
        /// </summary>
        /// <param name="updatedMethod">Method to add to the list of updated methods</param>
        public static void AddUpdatedMethod(Action<RiaSession, GanttViewSettings, string> updatedMethod)
        {
            // Same combine rules as AddValidationMethod: a null argument changes nothing and
            // duplicates run once per registration.
            UpdatedMethod = (Action<RiaSession, GanttViewSettings, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }


        /// <summary>
        /// RemoveUpdatedMethod allows any subsequent class to remove an updated method from this class.
        /// </summary>
        /// <param name="updatedMethod">Method to remove from the list of updated methods</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, GanttViewSettings, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, GanttViewSettings, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        #endregion
        #region Save method

        /// <summary>
        /// Runs the saved handlers with the session and this wrapper. It does nothing when none are
        /// registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, GanttViewSettings> SavedMethod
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

        /// <summary>
        /// AddSavedMethod allows any subsequent class to add a new saved method to this class.
        /// </summary>
        /// <param name="savedMethod">Method to add to the list of saved methods</param>
        public static void AddSavedMethod(Action<RiaSession, GanttViewSettings> savedMethod)
        {
            // Appends to the shared saved chain; Delegate.Combine treats a null chain or a null
            // argument as empty.
            SavedMethod = (Action<RiaSession, GanttViewSettings>)Delegate.Combine(SavedMethod, savedMethod);
        }


        /// <summary>
        /// RemoveSavedMethod allows any subsequent class to remove a saved method from this class.
        /// </summary>
        /// <param name="savedMethod">Method to remove from the list of saved methods</param>
        public static void RemoveSavedMethod(Action<RiaSession, GanttViewSettings> savedMethod)
        {
            SavedMethod = (Action<RiaSession, GanttViewSettings>)Delegate.Remove(SavedMethod, savedMethod);
        }
        #endregion

        #region Delete method
        /// <summary>
        /// Runs the deleted handlers with the session and this wrapper. It does nothing when none
        /// are registered.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, GanttViewSettings> DeletedMethod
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

        /// <summary>
        /// AddDeletedMethod allows any subsequent class to add a new deleted method to this class.
        /// </summary>
        /// <param name="deletedMethod">Method to add to the list of deleted methods</param>
        public static void AddDeletedMethod(Action<RiaSession, GanttViewSettings> deletedMethod)
        {
            // Appends to the shared deleted chain following the same Delegate.Combine rules as the
            // other Add methods.
            DeletedMethod = (Action<RiaSession, GanttViewSettings>)Delegate.Combine(DeletedMethod, deletedMethod);
        }


        /// <summary>
        /// RemoveDeletedMethod allows any subsequent class to remove a deleted method from this class.
        /// </summary>
        /// <param name="deletedMethod">Method to remove from the list of deleted methods</param>
        public static void RemoveDeletedMethod(Action<RiaSession, GanttViewSettings> deletedMethod)
        {
            // Removing a handler that was never added leaves the chain unchanged; removing the
            // last one leaves it null.
            DeletedMethod = (Action<RiaSession, GanttViewSettings>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        #endregion

        /// <summary>
        /// Map on  IElement.Name
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public string Name
        {
            get
            {
                // Name and StereoType pass straight through to Instance with no null check and do
                // not call EntityUpdated themselves.
                return Instance.Name;
            }
            set
            {
                Instance.Name = value;
            }
        }

        /// <summary>
        /// Map on  IElement.StereoType
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "StereoType")]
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
        /// map on  IElement.AllProperties
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                // Returns the element's read-only view. Changes go through the two methods below,
                // which forward to the same element.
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

        /// <summary>
        /// This constructor creates a fresh, unsaved element owned by this wrapper.
        /// </summary>
        public GanttViewSettings(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            RiaSession = session;
            Instance = new IDomainElement();
            // The tag equals this class's namespace-qualified name, so it would no longer match if
            // the class were renamed or moved.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.GanttViewSettings";
        }

        /// <summary>
        /// This constructor wraps an element that already exists; both arguments are required.
        /// </summary>
        public GanttViewSettings(RiaSession session, IDomainElement instance)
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
            // The stored Instance is whatever UnproxyEntity returns for the given element, not
            // necessarily the same reference that was passed in.
            Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }

        /// <summary>
        /// map on  IDomainElement.DomainElementProperties
        /// </summary>
        [DomainElementPropertyAttribute]
        [RemovableEntityIdentifierReferenceAttribute(typeof(CustomizedViewType), false, true)]
        public string ViewUuid
        {
            // Reads "" when no ViewUuid entry exists or its string value is null, so callers never
            // get null from this getter.
            get
            {
                string propertyValue = "";
                // Matches the entry name with an exact, case-sensitive comparison. If several
                // entries share the name, only the first is used.
                IDomainElementProperty viewUuidProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ViewUuid");
                if (viewUuidProperty != null && viewUuidProperty.ValueAsString != null)
                {
                    propertyValue = viewUuidProperty.ValueAsString;
                }
                return propertyValue;
            }
            set
            {
                IDomainElementProperty viewUuidProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ViewUuid");
                if (viewUuidProperty == null)
                {
                    // When no entry exists, a new one is built pointing at Instance with the
                    // value. The update notification and Touch then fire whatever the value is, so
                    // assigning "" to fresh settings still counts as a change.
                    viewUuidProperty = new IDomainElementProperty { PropertyName = "ViewUuid", DomainElement = Instance, ValueAsString = value };
                    EntityUpdated("ViewUuid");
                    Instance.Touch();
                }
                else
                {
                    // String != compares contents. A stored null replaced by "" fires an update
                    // even though the getter returned "" both before and after.
                    if (viewUuidProperty.ValueAsString != value)
                    {
                        viewUuidProperty.ValueAsString = value;
                        EntityUpdated("ViewUuid");
                        Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// map on  IDomainElement.DomainElementProperties
        /// </summary>
        [DomainElementPropertyAttribute]
        public long MinorScaleType
        {
            get
            {
                // Reads 0 when the MinorScaleType entry is missing or holds no long value.
                long propertyValue = 0;
                IDomainElementProperty minorScaleTypeProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "MinorScaleType");
                if (minorScaleTypeProperty != null)
                {
                    if (minorScaleTypeProperty.ValueAsLong != null)
                    {
                        propertyValue = minorScaleTypeProperty.ValueAsLong.Value;
                    }
                }
                return propertyValue;
            }
            set
            {
                IDomainElementProperty minorScaleTypeProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "MinorScaleType");
                if (minorScaleTypeProperty == null)
                {
                    // A first assignment always creates the entry and fires EntityUpdated and
                    // Touch, even for 0.
                    minorScaleTypeProperty = new IDomainElementProperty { PropertyName = "MinorScaleType", DomainElement = Instance, ValueAsLong = value };
                    EntityUpdated("MinorScaleType");
                    Instance.Touch();
                }
                else
                {
                    // This compares a nullable stored long with a plain long. A stored null
                    // differs from 0, so setting 0 over a null entry still fires the update.
                    if (minorScaleTypeProperty.ValueAsLong != value)
                    {
                        minorScaleTypeProperty.ValueAsLong = value;
                        EntityUpdated("MinorScaleType");
                        Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// map on  IDomainElement.DomainElementProperties
        /// </summary>
        [DomainElementPropertyAttribute]
        public DateTime? VisibleTimeRangeStart
        {
            get
            {
                // Unlike the numeric settings, a missing entry reads as null rather than a default
                // date.
                DateTime? propertyValue = null;
                IDomainElementProperty visibleTimeRangeStartProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "VisibleTimeRangeStart");
                if (visibleTimeRangeStartProperty != null)
                {
                    if (visibleTimeRangeStartProperty.ValueAsDateTime != null)
                    {
                        propertyValue = visibleTimeRangeStartProperty.ValueAsDateTime;
                    }
                }
                return propertyValue;
            }
            set
            {
                IDomainElementProperty visibleTimeRangeStartProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "VisibleTimeRangeStart");
                if (visibleTimeRangeStartProperty == null)
                {
                    // A first assignment creates the entry and notifies even when the value is
                    // null.
                    visibleTimeRangeStartProperty = new IDomainElementProperty { PropertyName = "VisibleTimeRangeStart", DomainElement = Instance, ValueAsDateTime = value };
                    EntityUpdated("VisibleTimeRangeStart");
                    Instance.Touch();
                }
                else
                {
                    // Nullable DateTime comparison treats null equal to null, so reassigning null
                    // to a null entry does nothing. Any other difference, including null against a
                    // date, counts as a change.
                    if (visibleTimeRangeStartProperty.ValueAsDateTime != value)
                    {
                        visibleTimeRangeStartProperty.ValueAsDateTime = value;
                        EntityUpdated("VisibleTimeRangeStart");
                        Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// map on  IDomainElement.DomainElementProperties
        /// </summary>
        [DomainElementPropertyAttribute]
        public DateTime? SelectedTimeRangeStart
        {
            get
            {
                // SelectedTimeRangeStart reads the same way as the visible range start: null when
                // the entry or its date is missing.
                DateTime? propertyValue = null;
                IDomainElementProperty selectedTimeRangeStartProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SelectedTimeRangeStart");
                if (selectedTimeRangeStartProperty != null)
                {
                    if (selectedTimeRangeStartProperty.ValueAsDateTime != null)
                    {
                        propertyValue = selectedTimeRangeStartProperty.ValueAsDateTime;
                    }
                }
                return propertyValue;
            }
            set
            {
                IDomainElementProperty selectedTimeRangeStartProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SelectedTimeRangeStart");
                if (selectedTimeRangeStartProperty == null)
                {
                    selectedTimeRangeStartProperty = new IDomainElementProperty { PropertyName = "SelectedTimeRangeStart", DomainElement = Instance, ValueAsDateTime = value };
                    EntityUpdated("SelectedTimeRangeStart");
                    Instance.Touch();
                }
                else
                {
                    // Only a differing value, with null equal to null, is written and triggers
                    // EntityUpdated and Touch.
                    if (selectedTimeRangeStartProperty.ValueAsDateTime != value)
                    {
                        selectedTimeRangeStartProperty.ValueAsDateTime = value;
                        EntityUpdated("SelectedTimeRangeStart");
                        Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// map on  IDomainElement.DomainElementProperties
        /// </summary>
        [DomainElementPropertyAttribute]
        public DateTime? SelectedTimeRangeEnd
        {
            get
            {
                // No ordering between SelectedTimeRangeStart and SelectedTimeRangeEnd is checked;
                // each is read independently.
                DateTime? propertyValue = null;
                IDomainElementProperty selectedTimeRangeEndProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SelectedTimeRangeEnd");
                if (selectedTimeRangeEndProperty != null)
                {
                    if (selectedTimeRangeEndProperty.ValueAsDateTime != null)
                    {
                        propertyValue = selectedTimeRangeEndProperty.ValueAsDateTime;
                    }
                }
                return propertyValue;
            }
            set
            {
                IDomainElementProperty selectedTimeRangeEndProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SelectedTimeRangeEnd");
                if (selectedTimeRangeEndProperty == null)
                {
                    selectedTimeRangeEndProperty = new IDomainElementProperty { PropertyName = "SelectedTimeRangeEnd", DomainElement = Instance, ValueAsDateTime = value };
                    EntityUpdated("SelectedTimeRangeEnd");
                    Instance.Touch();
                }
                else
                {
                    // Same nullable comparison as the start setter: an update fires only when the
                    // stored date actually changes.
                    if (selectedTimeRangeEndProperty.ValueAsDateTime != value)
                    {
                        selectedTimeRangeEndProperty.ValueAsDateTime = value;
                        EntityUpdated("SelectedTimeRangeEnd");
                        Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// map on  IDomainElement.DomainElementProperties
        /// </summary>
        [DomainElementPropertyAttribute]
        public double HourWidth
        {
            get
            {
                // Reads 0 when no HourWidth entry exists or it has no double value.
                double propertyValue = 0;
                IDomainElementProperty hourWidthProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "HourWidth");
                if (hourWidthProperty != null)
                {
                    if (hourWidthProperty.ValueAsDouble != null)
                    {
                        propertyValue = hourWidthProperty.ValueAsDouble.Value;
                    }
                }
                return propertyValue;
            }
            set
            {
                IDomainElementProperty hourWidthProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "HourWidth");
                if (hourWidthProperty == null)
                {
                    hourWidthProperty = new IDomainElementProperty { PropertyName = "HourWidth", DomainElement = Instance, ValueAsDouble = value };
                    EntityUpdated("HourWidth");
                    Instance.Touch();
                }
                else
                {
                    // Floating-point != is true when either side is NaN. Assigning NaN therefore
                    // rewrites the entry and notifies on every set, and a stored null differs from
                    // 0.0.
                    if (hourWidthProperty.ValueAsDouble != value)
                    {
                        hourWidthProperty.ValueAsDouble = value;
                        EntityUpdated("HourWidth");
                        Instance.Touch();
                    }
                }
            }
        }
        #region EntityLifecycleUpdated method
        /// <summary>
        /// Holds the shared chain run by EntityLifecycleUpdated; it is replaced atomically like the
        /// other hook chains.
        /// </summary>
        public static Action<RiaSession, GanttViewSettings> EntityLifecycleUpdatedMethod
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

        /// <summary>
        /// AddEntityLifecycleUpdatedMethod allows any subsequent class to add a new EntityLifecycleUpdated method to this class.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">Method to add to the list of EntityLifecycleUpdated methods</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, GanttViewSettings> entityLifecycleUpdatedMethod)
        {
            // Combine rules match the other Add methods: a null chain or a null handler is handled
            // by Delegate.Combine without error.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, GanttViewSettings>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }


        /// <summary>
        /// RemoveEntityLifecycleUpdatedMethod allows any subsequent class to remove a EntityLifecycleUpdated method from this class.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">Method to remove from the list of EntityLifecycleUpdated methods</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, GanttViewSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, GanttViewSettings>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        #endregion

        /// <summary>
        /// Mandantory methods
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            // Runs the lifecycle handlers with the session and this wrapper, and does nothing when
            // none are registered.
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// map on  IDomainElement.DomainElementProperties
        /// </summary>
        [DomainElementPropertyAttribute]
        public bool IsFloatingLabelsEnabled
        {
            get
            {
                // A missing entry or a null stored flag reads as false.
                bool propertyValue = false;
                IDomainElementProperty isFloatingLabelsEnabledProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsFloatingLabelsEnabled");
                if (isFloatingLabelsEnabledProperty != null)
                {
                    if (isFloatingLabelsEnabledProperty.ValueAsBool != null)
                    {
                        propertyValue = isFloatingLabelsEnabledProperty.ValueAsBool.Value;
                    }
                }
                return propertyValue;
            }
            set
            {
                IDomainElementProperty isFloatingLabelsEnabledProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsFloatingLabelsEnabled");
                if (isFloatingLabelsEnabledProperty == null)
                {
                    // A first assignment creates the entry and fires notifications even when the
                    // value is false.
                    isFloatingLabelsEnabledProperty = new IDomainElementProperty { PropertyName = "IsFloatingLabelsEnabled", DomainElement = Instance, ValueAsBool = value };
                    EntityUpdated("IsFloatingLabelsEnabled");
                    Instance.Touch();
                }
                else
                {
                    // A stored null differs from both true and false, so the first explicit
                    // assignment always notifies.
                    if (isFloatingLabelsEnabledProperty.ValueAsBool != value)
                    {
                        isFloatingLabelsEnabledProperty.ValueAsBool = value;
                        EntityUpdated("IsFloatingLabelsEnabled");
                        Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// Map on IElement.Parent
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual User User
        {
            get
            {
                // Returns null instead of throwing when nothing is wrapped. Otherwise the parent
                // is converted through GetParentAs.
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

                // A null value clears the parent. Unlike the settings properties, this setter
                // calls neither EntityUpdated nor Touch.
                if (value == null)
                {
                    Instance.Parent = null;
                    return;
                }

                // The parent is reassigned only when there is none yet or Equals reports a
                // different object, so setting the same user again is a no-op.
                if (Instance.Parent == null || !Instance.Parent.Equals(value))
                {
                    Instance.Parent = value;
                }
            }
        }

        /// <summary>
        /// map on  IDomainElement.DomainElementProperties
        /// </summary>
        [DomainElementPropertyAttribute]
        public string ExpandedActivitiesSettings
        {
            get
            {
                // Reads "" when the entry is missing or holds a null string, the same as ViewUuid.
                string propertyValue = "";
                IDomainElementProperty expandedActivitiesSettingsProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ExpandedActivitiesSettings");
                if (expandedActivitiesSettingsProperty != null && expandedActivitiesSettingsProperty.ValueAsString != null)
                {
                    propertyValue = expandedActivitiesSettingsProperty.ValueAsString;
                }
                return propertyValue;
            }
            set
            {
                IDomainElementProperty expandedActivitiesSettingsProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ExpandedActivitiesSettings");
                if (expandedActivitiesSettingsProperty == null)
                {
                    // A first assignment creates the entry and always notifies, even for "" or
                    // null.
                    expandedActivitiesSettingsProperty = new IDomainElementProperty { PropertyName = "ExpandedActivitiesSettings", DomainElement = Instance, ValueAsString = value };
                    EntityUpdated("ExpandedActivitiesSettings");
                    Instance.Touch();
                }
                else
                {
                    // Ordinal string comparison decides whether to write, so a changed value
                    // triggers EntityUpdated and Touch exactly once per set.
                    if (expandedActivitiesSettingsProperty.ValueAsString != value)
                    {
                        expandedActivitiesSettingsProperty.ValueAsString = value;
                        EntityUpdated("ExpandedActivitiesSettings");
                        Instance.Touch();
                    }
                }
            }
        }

        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Reads the update chain once through the null-conditional call and runs it with the
            // given property name. The chain is the same one EntityUpdated uses.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

        /// <summary>
        /// map on  IDomainElement.DomainElementProperties
        /// </summary>
        [DomainElementPropertyAttribute]
        public bool IsGanttAreaHidden
        {
            get
            {
                // A missing entry or a null stored flag reads as false, so a hidden Gantt area
                // must be set explicitly.
                bool propertyValue = false;
                IDomainElementProperty isGanttAreaHiddenProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsGanttAreaHidden");
                if (isGanttAreaHiddenProperty != null)
                {
                    if (isGanttAreaHiddenProperty.ValueAsBool != null)
                    {
                        propertyValue = isGanttAreaHiddenProperty.ValueAsBool.Value;
                    }
                }
                return propertyValue;
            }
            set
            {
                IDomainElementProperty isGanttAreaHiddenProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsGanttAreaHidden");
                if (isGanttAreaHiddenProperty == null)
                {
                    isGanttAreaHiddenProperty = new IDomainElementProperty { PropertyName = "IsGanttAreaHidden", DomainElement = Instance, ValueAsBool = value };
                    EntityUpdated("IsGanttAreaHidden");
                    Instance.Touch();
                }
                else
                {
                    // Setting false over a stored null still notifies, because the nullable flag
                    // null differs from false.
                    if (isGanttAreaHiddenProperty.ValueAsBool != value)
                    {
                        isGanttAreaHiddenProperty.ValueAsBool = value;
                        EntityUpdated("IsGanttAreaHidden");
                        Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// map on  IDomainElement.DomainElementProperties
        /// </summary>
        [DomainElementPropertyAttribute]
        public string FilterDueDateConfig
        {
            get
            {
                // Reads "" when the entry is missing or its string is null.
                string propertyValue = "";
                IDomainElementProperty filterDueDateConfigProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FilterDueDateConfig");
                if (filterDueDateConfigProperty != null && filterDueDateConfigProperty.ValueAsString != null)
                {
                    propertyValue = filterDueDateConfigProperty.ValueAsString;
                }
                return propertyValue;
            }
            set
            {
                IDomainElementProperty filterDueDateConfigProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "FilterDueDateConfig");
                if (filterDueDateConfigProperty == null)
                {
                    filterDueDateConfigProperty = new IDomainElementProperty { PropertyName = "FilterDueDateConfig", DomainElement = Instance, ValueAsString = value };
                    EntityUpdated("FilterDueDateConfig");
                    Instance.Touch();
                }
                else
                {
                    // Only a differing string is written, followed by EntityUpdated and Touch.
                    if (filterDueDateConfigProperty.ValueAsString != value)
                    {
                        filterDueDateConfigProperty.ValueAsString = value;
                        EntityUpdated("FilterDueDateConfig");
                        Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// map on  IDomainElement.DomainElementProperties
        /// </summary>
        [DomainElementPropertyAttribute]
        public bool IsInputOutputVisible
        {
            get
            {
                // A missing or null flag reads as false.
                bool propertyValue = false;
                IDomainElementProperty isInputOutputVisibleProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsInputOutputVisible");
                if (isInputOutputVisibleProperty != null)
                {
                    if (isInputOutputVisibleProperty.ValueAsBool != null)
                    {
                        propertyValue = isInputOutputVisibleProperty.ValueAsBool.Value;
                    }
                }
                return propertyValue;
            }
            set
            {
                IDomainElementProperty isInputOutputVisibleProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsInputOutputVisible");
                if (isInputOutputVisibleProperty == null)
                {
                    isInputOutputVisibleProperty = new IDomainElementProperty { PropertyName = "IsInputOutputVisible", DomainElement = Instance, ValueAsBool = value };
                    EntityUpdated("IsInputOutputVisible");
                    Instance.Touch();
                }
                else
                {
                    // As with the other flags, null differs from both true and false, so the first
                    // explicit value always notifies.
                    if (isInputOutputVisibleProperty.ValueAsBool != value)
                    {
                        isInputOutputVisibleProperty.ValueAsBool = value;
                        EntityUpdated("IsInputOutputVisible");
                        Instance.Touch();
                    }
                }
            }
        }
    }
}
