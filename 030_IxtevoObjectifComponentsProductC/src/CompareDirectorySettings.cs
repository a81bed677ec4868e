/*
 * Wraps an IDomainElement so it can be used as a typed settings entity whose parent is a
 * ProjectUser. Each setting is stored on the element as a row in DomainElementProperties, found by
 * a fixed property-name string and read back with a default when the row or its value is absent.
 * Behaviour is added from outside through static delegate hooks (validation, updated, saved,
 * deleted, lifecycle) that every instance shares; the overrides invoke them with this instance's
 * session. A setter that creates or changes a row first runs the updated hooks with the setting's
 * name and then calls Touch on the element.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers
{
    /// <summary>
    /// The attribute names IDomainElement as the wrapped type; every instance holds one in Instance
    /// and forwards state to it.
    /// </summary>
    [DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
    [QueryAccessRestrictionAttribute]
    public class CompareDirectorySettings : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// These static fields are shared by all instances, so a handler registered once runs for
        /// every CompareDirectorySettings; null means no handler is registered.
        /// </summary>
        private static Func<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings, string> _validationMethod;
        private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings, string> _updatedMethod;
        private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings> _savedMethod;
        private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings> _deletedMethod;
        private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Passed as the first argument to every hook, so handlers receive the session this wrapper
        /// was created with.
        /// </summary>
        protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Backing element for all state; the named settings, Name, StereoType, properties and
        /// parent are all read and written through it.
        /// </summary>
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance { get; private set; }

        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Unlike Id and Version, these three flags forward to Instance without a null check.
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

        [DomainElementInstanceProperty]
        public long Id
        {
            // Returns 0 instead of throwing when there is no backing element.
            get { return (Instance != null) ? Instance.Id : 0; }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get { return (Instance != null) ? Instance.Version : 0; }
        }

        /// <summary>
        /// Runs each validation handler separately and joins their messages with newlines. Example:
        /// handlers returning "A" and "B" give "A" + NewLine + "B". A newline is added only when
        /// the text so far is non-empty, so an empty first result followed by "B" gives just "B",
        /// while "A" followed by an empty result gives "A" plus a trailing newline. An empty string
        /// means no handler reported anything or none is registered.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string result = string.Empty;

                // GetInvocationList is needed because invoking a multicast Func directly returns
                // only the last handler's result; walking the list collects every message in
                // registration order.
                foreach (Func<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings, string> item in ValidationMethod.GetInvocationList().Cast<Func<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings, string>>())
                {
                    result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + item(RiaSession, this);
                }

                return result;
            }
            return string.Empty;
        }

        public static Func<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The setter is private, so the combined delegate changes only through the Add and
            // Remove methods below; Interlocked.Exchange stores the new reference atomically.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        public static void AddValidationMethod(Func<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings, string> validationMethod)
        {
            // Delegate.Combine with a null current value just returns the new handler; adding the
            // same handler twice registers it twice, and it then runs twice.
            ValidationMethod = (Func<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings, string> validationMethod)
        {
            // Delegate.Remove drops the last matching registration; removing the only handler sets
            // the property back to null, so Validate returns an empty string again.
            ValidationMethod = (Func<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Called by the setting setters below with the setting's name; registered handlers run in
        /// registration order, and an exception in one stops the rest.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

        public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings, string> updatedMethod)
        {
            UpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings, string> updatedMethod)
        {
            UpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Forwards the save notification to the shared saved hooks; nothing happens when none are
        /// registered.
        /// </summary>
        public override void EntitySaved()
        {
            SavedMethod?.Invoke(RiaSession, this);
        }

        public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings> savedMethod)
        {
            SavedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings> savedMethod)
        {
            SavedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Forwards the delete notification to the shared deleted hooks in the same way.
        /// </summary>
        public override void EntityDeleted()
        {
            DeletedMethod?.Invoke(RiaSession, this);
        }

        public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings> deletedMethod)
        {
            DeletedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings> deletedMethod)
        {
            DeletedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Same add and remove pattern as the other hooks, used by EntityLifecycleUpdated below.
        /// </summary>
        public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CompareDirectorySettings>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public override void EntityLifecycleUpdated()
        {
            EntityLifecycleUpdatedMethod?.Invoke(RiaSession, this);
        }

        /// <summary>
        /// Forwards straight to the element, so the wrapper adds no change notification for Name.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get { return Instance.Name; }
            set { Instance.Name = value; }
        }

        [Subsets(typeof(IElement), nameof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.StereoType))]
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
        {
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }

        /// <summary>
        /// Read-only view; membership is changed only through the two methods that follow, which
        /// delegate to the element.
        /// </summary>
        [Subsets(typeof(IElement), nameof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.AllProperties))]
        public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
        {
            get { return Instance.AllProperties; }
         }
        public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Creates a new backing element and stamps it with this wrapper's full type name as
        /// SubtypeName, tying the stored element to this wrapper type.
        /// </summary>
        public CompareDirectorySettings(Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            RiaSession = session;
            // Only this constructor creates an element; the other wraps an existing one.
            Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.CompareDirectorySettings";
        }

        /// <summary>
        /// Wraps an existing element; both arguments are required and throw ArgumentNullException
        /// when null.
        /// </summary>
        public CompareDirectorySettings(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            RiaSession = session;
            // The element is passed through EntityService.UnproxyEntity with the session before
            // being stored, so Instance holds what that call returns rather than the argument
            // itself.
            Instance = EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
        }

        /// <summary>
        /// Stored as the row named "AllColumnsVisible"; reads as false when the row is missing or
        /// its ValueAsBool is null.
        /// </summary>
        [DomainElementPropertyAttribute]
        public bool AllColumnsVisible
        {
            get
            {
                bool result = false;

                // FirstOrDefault means that if several rows share this name, only the first one is
                // read or written.
                Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "AllColumnsVisible");
                if (domainElementProperty != null)
                {
                    if (domainElementProperty.ValueAsBool.HasValue)
                    {
                        result = domainElementProperty.ValueAsBool.Value;
                    }
                }

                return result;
            }
            set
            {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "AllColumnsVisible");
                // With no row yet, a new one is created, named and linked to the element through
                // DomainElement; it is written whatever the value, even false, and then
                // notification and Touch follow.
                if (domainElementProperty == null)
                {
                    domainElementProperty = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    domainElementProperty.PropertyName = "AllColumnsVisible";
                    domainElementProperty.DomainElement = Instance;
                    domainElementProperty.ValueAsBool = value;
                    // Handlers run after the new value is set, so they see the updated setting
                    // when they read it.
                    EntityUpdated("AllColumnsVisible");
                    Instance.Touch();
                }
                else if (domainElementProperty.ValueAsBool != value)
                {
                    // Reached only when the value differs. Because ValueAsBool is nullable, a
                    // stored null counts as different from false, so setting false on a null row
                    // writes and notifies even though the getter already returned false.
                    domainElementProperty.ValueAsBool = value;
                    EntityUpdated("AllColumnsVisible");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// The owning ProjectUser is the element's parent; the getter returns null when there is no
        /// backing element or, depending on GetParentAs, when the parent is not a ProjectUser.
        /// </summary>
        [Subsets(typeof(IElement), nameof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Owner))]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser ProjectUser
        {
            get
            {
                if (Instance == null) { return null; }

                return Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser>();
            }
            set
            {
                // With no backing element the assignment is silently ignored.
                if (Instance == null) { return; }

                if (value == null)
                {
                    // Null always clears the parent, even when it is already null.
                    Instance.Parent = null;
                }
                else
                {
                    // A non-null user is assigned only when it differs by Equals from the current
                    // parent, so setting the same owner again leaves Parent untouched.
                    if (Instance.Parent == null || !Instance.Parent.Equals(value))
                    {
                        Instance.Parent = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same storage pattern as AllColumnsVisible under the key "IsFilteringUnchangedProducts";
        /// false when the row or its value is missing.
        /// </summary>
        [DomainElementPropertyAttribute]
        public bool IsFilteringUnchangedProducts
        {
            get
            {
                bool result = false;

                Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsFilteringUnchangedProducts");
                if (domainElementProperty != null)
                {
                    if (domainElementProperty.ValueAsBool.HasValue)
                    {
                        result = domainElementProperty.ValueAsBool.Value;
                    }
                }

                return result;
            }
            set
            {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsFilteringUnchangedProducts");
                if (domainElementProperty == null)
                {
                    domainElementProperty = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    domainElementProperty.PropertyName = "IsFilteringUnchangedProducts";
                    domainElementProperty.DomainElement = Instance;
                    domainElementProperty.ValueAsBool = value;
                    // As with the other settings, the key passed to EntityUpdated matches the row
                    // name, so handlers can tell which setting changed.
                    EntityUpdated("IsFilteringUnchangedProducts");
                    Instance.Touch();
                }
                else if (domainElementProperty.ValueAsBool != value)
                {
                    domainElementProperty.ValueAsBool = value;
                    EntityUpdated("IsFilteringUnchangedProducts");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Same storage pattern under the key "IsRequirementsExpanded"; false when the row or its
        /// value is missing.
        /// </summary>
        [DomainElementPropertyAttribute]
        public bool IsRequirementsExpanded
        {
            get
            {
                bool result = false;

                Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsRequirementsExpanded");
                if (domainElementProperty != null)
                {
                    if (domainElementProperty.ValueAsBool.HasValue)
                    {
                        result = domainElementProperty.ValueAsBool.Value;
                    }
                }

                return result;
            }
            set
            {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsRequirementsExpanded");
                if (domainElementProperty == null)
                {
                    domainElementProperty = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    domainElementProperty.PropertyName = "IsRequirementsExpanded";
                    domainElementProperty.DomainElement = Instance;
                    domainElementProperty.ValueAsBool = value;
                    EntityUpdated("IsRequirementsExpanded");
                    Instance.Touch();
                }
                else if (domainElementProperty.ValueAsBool != value)
                {
                    domainElementProperty.ValueAsBool = value;
                    EntityUpdated("IsRequirementsExpanded");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Text setting stored in ValueAsString under "RecentlySatisfiedRequirements"; reads as an
        /// empty string when the row or its value is missing, so a null is never returned.
        /// </summary>
        [DomainElementPropertyAttribute]
        public string RecentlySatisfiedRequirements
        {
            get
            {
                string result = "";

                Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RecentlySatisfiedRequirements");
                if (domainElementProperty != null && domainElementProperty.ValueAsString != null)
                {
                        result = domainElementProperty.ValueAsString;
                }

                return result;
            }
            set
            {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RecentlySatisfiedRequirements");
                if (domainElementProperty == null)
                {
                    domainElementProperty = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    domainElementProperty.PropertyName = "RecentlySatisfiedRequirements";
                    domainElementProperty.DomainElement = Instance;
                    // A new row stores the value as given, so null or an empty string is written
                    // and still triggers notification.
                    domainElementProperty.ValueAsString = value;
                    EntityUpdated("RecentlySatisfiedRequirements");
                    Instance.Touch();
                }
                else if (domainElementProperty.ValueAsString != value)
                {
                    // The comparison is ordinal string equality. Setting null on a row holding
                    // null changes nothing, but setting "" on such a row writes and notifies even
                    // though the getter returned "" before and after.
                    domainElementProperty.ValueAsString = value;
                    EntityUpdated("RecentlySatisfiedRequirements");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Runs the same updated hooks as EntityUpdated with the given property name, letting
        /// callers raise the notification without changing a setting.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

    }
}
