/*
 * Wraps a generic IDomainElement so that one user's story-board settings can be read and written
 * as typed properties. Each setting is kept as a named IDomainElementProperty on the wrapped
 * element: every get looks it up by name, and the first set creates it. The hooks for validation,
 * update, save, delete and lifecycle change are static delegate chains shared by all instances of
 * the class. Callers register handlers through the Add and Remove methods, and the overrides below
 * invoke those chains with the instance's own session. Identity and state flags are forwarded to
 * the wrapped element.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Threading;
using System.Linq;

using Ixtevo.RiaFramework.RiaEntityAttributes;  
using Ixtevo.RiaFramework.RiaServices;  
using Ixtevo.RiaFramework.RiaServices.EntityWrapper; 

using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
    [DomainEntityWrapper(typeof(IDomainElement))]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    [RemovableEntity(RemovableEntityKind.RemovableEntity, SemanticElementReferenceKind.ForeignKey)]
    public class UserStoryBoardInstanceSettings : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Assigned once by a constructor and passed as the first argument to every registered
        /// handler.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The wrapped element that backs every property of this class; each constructor assigns
        /// it.
        /// </summary>
        public IDomainElement Instance { get; private set; }

        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Unlike Id and Version below, these flags read Instance with no null check.
        /// </summary>
        public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }

        public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }

        public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }

        /// <summary>
        /// Returns 0 instead of throwing when no element is wrapped.
        /// </summary>
        [DomainElementInstanceProperty]
        public Int64 Id { get { return (Instance != null) ? Instance.Id : 0; } }

        [DomainElementInstanceProperty]
        public Int64 Version { get { return (Instance != null) ? Instance.Version : 0; } }

        /// <summary>
        /// Static, so a single handler chain serves every instance of this type.
        /// </summary>
        private static Func<RiaSession, UserStoryBoardInstanceSettings, string> _validationMethod;

        /// <summary>
        /// Walks the invocation list one handler at a time because calling a multicast Func
        /// directly returns only the last handler's result. The newline separator is added only
        /// once the result is non-empty. For example, handlers returning "", "A", "B" give "", then
        /// "A", then "A" + newline + "B".
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                var validationResult = string.Empty;

                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, UserStoryBoardInstanceSettings, string>>())
                {
                    validationResult += (string.IsNullOrEmpty(validationResult) ? "" : Environment.NewLine) +
                        method(RiaSession, this);
                }

                return validationResult;
            }

            return string.Empty;
        }

        /// <summary>
        /// Delegates are immutable, so each Add or Remove builds a new chain, which this setter
        /// publishes with Interlocked.Exchange.
        /// </summary>
        public static Func<RiaSession, UserStoryBoardInstanceSettings, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Combine with a null chain returns just the new handler. Adding the same handler twice
        /// puts it in the list twice, so it then runs twice per call.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, UserStoryBoardInstanceSettings, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, UserStoryBoardInstanceSettings, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Remove drops the last matching occurrence. Removing the only handler leaves null, which
        /// the invoking methods treat as having no handlers.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, UserStoryBoardInstanceSettings, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, UserStoryBoardInstanceSettings, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        private static Action<RiaSession, UserStoryBoardInstanceSettings, string> _updatedMethod;

        /// <summary>
        /// The setters of the stored settings call this with their property name whenever a value
        /// is created or changed.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Shared by EntityUpdated and InvokeUpdatedMethods, which invoke it in the same way.
        /// </summary>
        public static Action<RiaSession, UserStoryBoardInstanceSettings, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<RiaSession, UserStoryBoardInstanceSettings, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, UserStoryBoardInstanceSettings, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, UserStoryBoardInstanceSettings, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, UserStoryBoardInstanceSettings, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Handler chain run by EntitySaved; registered through AddSavedMethod and shared by all
        /// instances.
        /// </summary>
        private static Action<RiaSession, UserStoryBoardInstanceSettings> _savedMethod;

        /// <summary>
        /// Runs every registered save handler in registration order. An exception in one handler
        /// stops the ones after it.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, UserStoryBoardInstanceSettings> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, UserStoryBoardInstanceSettings> savedMethod)
        {
            SavedMethod = (Action<RiaSession, UserStoryBoardInstanceSettings>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, UserStoryBoardInstanceSettings> savedMethod)
        {
            SavedMethod = (Action<RiaSession, UserStoryBoardInstanceSettings>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Handler chain run by EntityDeleted, shared across instances like the others.
        /// </summary>
        private static Action<RiaSession, UserStoryBoardInstanceSettings> _deletedMethod;

        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, UserStoryBoardInstanceSettings> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<RiaSession, UserStoryBoardInstanceSettings> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, UserStoryBoardInstanceSettings>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, UserStoryBoardInstanceSettings> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, UserStoryBoardInstanceSettings>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Passes straight through to the wrapped element's Name with no null check.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get { return Instance.Name; }
            set { Instance.Name = value; }
        }

        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }

        /// <summary>
        /// Exposed read-only, so changes go through the two methods below, which forward to the
        /// element.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get { return Instance.AllProperties; }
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
        /// Creates a fresh element and writes this wrapper's full type name into its SubtypeName.
        /// </summary>
        public UserStoryBoardInstanceSettings(RiaSession session) : base()
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            RiaSession = session;
            Instance = new IDomainElement();
            // The element itself is untyped, so this string is the only record on it of which
            // wrapper type it belongs to.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoardInstanceSettings";
        }

        /// <summary>
        /// Wraps an existing element, first passing it through EntityService.UnproxyEntity with the
        /// session. Both arguments are required.
        /// </summary>
        public UserStoryBoardInstanceSettings(RiaSession session, IDomainElement instance) : base()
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

        [DomainElementProperty]
        [RemovableEntityIdentifierReference(typeof(Activity), false, true)]
        public string ViewUuid
        {
            // Finds the first property named "ViewUuid". It returns "" when that property is
            // absent or holds a null string.
            get { var value = ""; var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ViewUuid"); if (property != null && property.ValueAsString != null) value = property.ValueAsString; return value; }
            // On first set, creates a property linked to Instance. After that, it writes only when
            // the value differs. EntityUpdated and Instance.Touch run only in those two cases, so
            // setting "abc" over a stored "abc" does nothing.
            set { var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ViewUuid"); if (property == null) { property = new IDomainElementProperty(); property.PropertyName = "ViewUuid"; property.DomainElement = Instance; property.ValueAsString = value; EntityUpdated("ViewUuid"); Instance.Touch(); } else if (property.ValueAsString != value) { property.ValueAsString = value; EntityUpdated("ViewUuid"); Instance.Touch(); } }
        }

        [DomainElementProperty]
        public bool GridHeadersExpanded
        {
            // Defaults to false both when the property is absent and when its nullable bool is
            // unset.
            get { var value = false; var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GridHeadersExpanded"); if (property != null) { if (property.ValueAsBool.HasValue) value = property.ValueAsBool.Value; } return value; }
            // Compares a nullable bool with a bool, so a stored null counts as different from
            // either value, and setting it writes and raises EntityUpdated.
            set { var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GridHeadersExpanded"); if (property == null) { property = new IDomainElementProperty(); property.PropertyName = "GridHeadersExpanded"; property.DomainElement = Instance; property.ValueAsBool = value; EntityUpdated("GridHeadersExpanded"); Instance.Touch(); } else if (property.ValueAsBool != value) { property.ValueAsBool = value; EntityUpdated("GridHeadersExpanded"); Instance.Touch(); } }
        }

        [DomainElementProperty]
        public bool OnlyShowAssociatedRequirements
        {
            // Same lookup as GridHeadersExpanded: missing or unset reads as false.
            get { var value = false; var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "OnlyShowAssociatedRequirements"); if (property != null) { if (property.ValueAsBool.HasValue) value = property.ValueAsBool.Value; } return value; }
            // Same create-or-change rule as the other bool setting, keyed by
            // "OnlyShowAssociatedRequirements".
            set { var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "OnlyShowAssociatedRequirements"); if (property == null) { property = new IDomainElementProperty(); property.PropertyName = "OnlyShowAssociatedRequirements"; property.DomainElement = Instance; property.ValueAsBool = value; EntityUpdated("OnlyShowAssociatedRequirements"); Instance.Touch(); } else if (property.ValueAsBool != value) { property.ValueAsBool = value; EntityUpdated("OnlyShowAssociatedRequirements"); Instance.Touch(); } }
        }

        [Subsets(typeof(IElement), "Owner")]
        public virtual User User
        {
            // The owner is the wrapped element's parent, read through GetParentAs<User>. It is
            // null when no element is wrapped.
            get { return (Instance == null) ? null : Instance.GetParentAs<User>(); }
            set
            {
                // Unlike the stored settings, changing the owner does not call EntityUpdated or
                // Touch.
                if (Instance == null) return;
                if (value == null) { Instance.Parent = null; return; }
                // Assigns only when the parent is missing or not Equals to the new user, so
                // re-setting the same owner leaves Parent untouched.
                if (Instance.Parent == null || !Instance.Parent.Equals(value)) { Instance.Parent = value; }
            }
        }

        [DomainElementProperty]
        public string UserStoryBoardColumnSettings
        {
            // Returns "" when the property is missing or null, like the other string settings.
            get { var value = ""; var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "UserStoryBoardColumnSettings"); if (property != null && property.ValueAsString != null) value = property.ValueAsString; return value; }
            // Same create-or-change rule as ViewUuid, keyed by "UserStoryBoardColumnSettings".
            set { var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "UserStoryBoardColumnSettings"); if (property == null) { property = new IDomainElementProperty(); property.PropertyName = "UserStoryBoardColumnSettings"; property.DomainElement = Instance; property.ValueAsString = value; EntityUpdated("UserStoryBoardColumnSettings"); Instance.Touch(); } else if (property.ValueAsString != value) { property.ValueAsString = value; EntityUpdated("UserStoryBoardColumnSettings"); Instance.Touch(); } }
        }

        [DomainElementProperty]
        [LargeTextFormat("XML")]
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public string PinnedStateSettings
        {
            // The stored text is read back as-is. This class does not parse it, despite the XML
            // format attribute.
            get { var value = ""; var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "PinnedStateSettings"); if (property != null && property.ValueAsString != null) value = property.ValueAsString; return value; }
            // Creates the property on first set. Later sets notify and touch only when the string
            // actually changes.
            set { var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "PinnedStateSettings"); if (property == null) { property = new IDomainElementProperty(); property.PropertyName = "PinnedStateSettings"; property.DomainElement = Instance; property.ValueAsString = value; EntityUpdated("PinnedStateSettings"); Instance.Touch(); } else if (property.ValueAsString != value) { property.ValueAsString = value; EntityUpdated("PinnedStateSettings"); Instance.Touch(); } }
        }

        /// <summary>
        /// Static chain of handlers for lifecycle changes, shared by all instances and invoked from
        /// EntityLifecycleUpdated.
        /// </summary>
        private static Action<RiaSession, UserStoryBoardInstanceSettings> _entityLifecycleUpdatedMethod;

        public static Action<RiaSession, UserStoryBoardInstanceSettings> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        /// Handlers receive the session and the instance, but no property name.
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, UserStoryBoardInstanceSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, UserStoryBoardInstanceSettings>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, UserStoryBoardInstanceSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, UserStoryBoardInstanceSettings>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Does nothing when no lifecycle handlers are registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Invokes the same update chain as EntityUpdated, passing the given property name through
        /// unchanged.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if(UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }
    }
}
