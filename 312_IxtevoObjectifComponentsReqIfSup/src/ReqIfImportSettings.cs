/*
 * Wraps a single IDomainElement so that it can be handled as a ReqIF import settings entity. Fixed
 * members such as Name, StereoType and the parent DatabaseUser pass straight through to the
 * wrapped element. Settings such as LastDirectory and the package and project UUIDs are kept as
 * name/value entries in the element's DomainElementProperties list. Each setting setter looks up
 * its entry by name, creates or changes it, and then calls EntityUpdated and Instance.Touch. The
 * lifecycle callbacks (validate, updated, saved, deleted, lifecycle updated) live in static
 * multicast delegates that all instances share. Handlers are registered through the static
 * Add/Remove methods and fired by the overridden entity methods with the instance's session and
 * the instance itself.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers
{


    /// <summary>
    /// The attributes tie the wrapper to IDomainElement as its stored type and give the framework a
    /// query access restriction of kind NoAccess and the removal kind. The object itself holds only
    /// the session and the wrapped element; all data lives in Instance and all behaviour hooks live
    /// in the static fields below.
    /// </summary>
    [DomainEntityWrapperAttribute(typeof(IDomainElement))]
    [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
    
    [RemovableEntityAttribute(RemovableEntityKind.RemovableEntity, SemanticElementReferenceKind.ForeignKey)]


    public class ReqIfImportSettings : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// These fields are static, so each hook has one delegate chain that serves every
        /// ReqIfImportSettings object in the process. That is why every handler receives both the
        /// session and the instance as arguments. A null field means no handler is registered for
        /// that hook.
        /// </summary>
        static private System.Func<RiaSession, ReqIfImportSettings, String> _validationMethod;
        static private System.Action<RiaSession, ReqIfImportSettings, String> _updatedMethod;
        static private System.Action<RiaSession, ReqIfImportSettings> _savedMethod;
        static private System.Action<RiaSession, ReqIfImportSettings> _deletedMethod;
        static private System.Action<RiaSession, ReqIfImportSettings> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Set only by the constructors, both of which reject null. It is passed unchanged to every
        /// registered hook so that handlers can work in the same session as the entity.
        /// </summary>
        protected RiaSession RiaSession
        {
            get;
            private set;
        }

        /// <summary>
        /// The element that actually stores the data; every property of the wrapper reads or writes
        /// through it.
        /// </summary>
        public IDomainElement Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns the wrapped element rather than the wrapper, so framework code that asks for the
        /// instance works with the stored IDomainElement.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        // transient instances have been created and were not loaded from the database yet,
        // i.e. the user has created or edited the instance, but it has not been saved yet
        public override bool IsEntityTransient
        {
            get
            {
                return Instance.IsEntityTransient;
            }
        }

        // persistent instances have an identity,
        // i.e. they have been saved to the database
        public override bool IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }

        // deleted instances may not be saved
        // i.e. have been deleted in the database
        public override bool IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }
        }

        [DomainElementInstancePropertyAttribute()]


        public long Id
        {
            // Falls back to 0 instead of throwing when no element is wrapped. The property is
            // read-only because the identity comes from the stored element.
            get
            {
                if (this.Instance != null)
                {
                    return this.Instance.Id;
                }
                return 0;
            }
        }

        [DomainElementInstancePropertyAttribute()]


        public long Version
        {
            // Uses the same null fallback as Id, returning 0 when Instance is null.
            get
            {
                if (this.Instance != null)
                {
                    return this.Instance.Version;
                }
                return 0;
            }
        }

        /// <summary>
        /// Runs every registered validation handler in the order they were added and joins their
        /// messages. With no handler registered, the result is an empty string. A newline goes
        /// before a message only when the text gathered so far is non-empty. Handlers returning "",
        /// "A", "B" give "A", newline, "B". Handlers returning "A", "" give "A" followed by a
        /// trailing newline.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                String result = string.Empty;
                // GetInvocationList splits the multicast delegate so that each handler's return
                // value is kept; invoking the chain directly would give only the last handler's
                // result.
                foreach (System.Func<RiaSession, ReqIfImportSettings, String> method in ValidationMethod.GetInvocationList().Cast<System.Func<RiaSession, ReqIfImportSettings, String>>())
                {
                    // A handler that returns null adds the same text as an empty string, because
                    // string concatenation treats null as empty.
                    result += (string.IsNullOrEmpty(result) ? "" : System.Environment.NewLine) + method(RiaSession, this);
                }
                return result;
            }
            return string.Empty;
        }

        public static System.Func<RiaSession, ReqIfImportSettings, String> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Replaces the stored chain with an atomic exchange; every hook property below
                // uses the same pattern.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        public static void AddValidationMethod(System.Func<RiaSession, ReqIfImportSettings, String> validationMethod)
        {
            // Delegate.Combine appends the handler to the chain, or starts the chain when it is
            // null. Adding the same handler twice makes it run twice.
            ValidationMethod = (System.Func<RiaSession, ReqIfImportSettings, String>)System.Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(System.Func<RiaSession, ReqIfImportSettings, String> validationMethod)
        {
            // Delegate.Remove drops the last matching occurrence. Removing a handler that was
            // never added leaves the chain unchanged. Removing the only handler sets the chain
            // back to null, and Validate then returns an empty string.
            ValidationMethod = (System.Func<RiaSession, ReqIfImportSettings, String>)System.Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Forwards a property change to all registered update handlers, along with the name of the
        /// changed property. The setting setters below call this before Instance.Touch. If a
        /// handler throws, the handlers after it in the chain do not run.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        public static System.Action<RiaSession, ReqIfImportSettings, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        public static void AddUpdatedMethod(System.Action<RiaSession, ReqIfImportSettings, string> updatedMethod)
        {
            // Uses the same combine semantics as AddValidationMethod; every update handler
            // receives the name of the changed property.
            UpdatedMethod = (System.Action<RiaSession, ReqIfImportSettings, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(System.Action<RiaSession, ReqIfImportSettings, string> updatedMethod)
        {
            UpdatedMethod = (System.Action<RiaSession, ReqIfImportSettings, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Notifies the save handlers. Unlike Validate, this invokes the chain directly, so
        /// handlers run in registration order and no result is collected.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        public static System.Action<RiaSession, ReqIfImportSettings> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        public static void AddSavedMethod(System.Action<RiaSession, ReqIfImportSettings> savedMethod)
        {
            SavedMethod = (System.Action<RiaSession, ReqIfImportSettings>)System.Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(System.Action<RiaSession, ReqIfImportSettings> savedMethod)
        {
            SavedMethod = (System.Action<RiaSession, ReqIfImportSettings>)System.Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Notifies the delete handlers in the same way EntitySaved notifies the save handlers.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static System.Action<RiaSession, ReqIfImportSettings> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        public static void AddDeletedMethod(System.Action<RiaSession, ReqIfImportSettings> deletedMethod)
        {
            DeletedMethod = (System.Action<RiaSession, ReqIfImportSettings>)System.Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(System.Action<RiaSession, ReqIfImportSettings> deletedMethod)
        {
            DeletedMethod = (System.Action<RiaSession, ReqIfImportSettings>)System.Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Name, StereoType and the AllProperties members are plain pass-throughs to the wrapped
        /// element. Unlike the setting properties further down, they neither call EntityUpdated nor
        /// Touch.
        /// </summary>
        [DomainElementInstancePropertyAttribute()]
        public string Name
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

        [SubsetsAttribute(typeof(IElement), nameof(StereoType))]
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

        [SubsetsAttribute(typeof(IElement), nameof(AllProperties))]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }

        /// <summary>
        /// AllProperties is exposed as a read-only collection, so entries are added or removed only
        /// through these two methods, which delegate to the wrapped element.
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        
        /// <summary>
        /// Creates a wrapper around a brand-new element. SubtypeName is set to this class's full
        /// name so that the stored element carries the wrapper type. The other constructor leaves
        /// SubtypeName as the given element already has it.
        /// </summary>
        public ReqIfImportSettings(RiaSession session)
        {
            if (session == null)
            {
                // Rejecting a null session here keeps RiaSession non-null for the whole life of
                // the wrapper.
                throw new System.ArgumentNullException("session");
            }
            RiaSession = session;
            Instance = new IDomainElement();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfImportSettings";
        }
        public ReqIfImportSettings(RiaSession session, IDomainElement instance)
        {
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new System.ArgumentNullException("instance");
            }
            RiaSession = session;
            // The given element goes through EntityService.UnproxyEntity with the session, so
            // Instance holds whatever that call returns rather than the argument itself.
            Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }
        
        [DomainElementPropertyAttribute()]
        public string LastDirectory
        {
            get
            {
                string result = "";
                // Finds the entry named LastDirectory among the element's properties. A missing
                // entry and a stored null both read as "", so this getter never returns null.
                IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "LastDirectory");
                if (domainElementProperty != null && domainElementProperty.ValueAsString != null)
                {
                    result = domainElementProperty.ValueAsString;
                }
                return result;
            }
            set
            {
                // A missing entry is created even when the value is null or "". An existing entry
                // changes only when the new value differs under ordinal string comparison. In both
                // cases EntityUpdated runs before Instance.Touch, and setting the current value
                // again fires neither. For example, with no entry, setting null creates an entry
                // with a null value that still reads as "". Setting "" afterwards turns null into
                // "" and does fire the update.
                IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "LastDirectory");
                if (domainElementProperty == null)
                {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "LastDirectory";
                    // Links the new entry to the wrapped element through its DomainElement
                    // reference.
                    domainElementProperty.DomainElement = Instance;
                    domainElementProperty.ValueAsString = value;
                    EntityUpdated("LastDirectory");
                    Instance.Touch();
                }
                else if (domainElementProperty.ValueAsString != value)
                {
                    domainElementProperty.ValueAsString = value;
                    EntityUpdated("LastDirectory");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Uses the same storage pattern as LastDirectory under the key "SelectedMappingUuid". The
        /// attribute declares the string an identifier reference to a ReqIfMapping for the
        /// framework's removal handling.
        /// </summary>
        [DomainElementPropertyAttribute()]
        [RemovableEntityIdentifierReferenceAttribute(typeof(IDomainElement), typeof(ReqIfMapping), false, false)]
        public string SelectedMappingUuid
        {
            get
            {
                string result = "";
                IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SelectedMappingUuid");
                if (domainElementProperty != null && domainElementProperty.ValueAsString != null)
                {
                    result = domainElementProperty.ValueAsString;
                }
                return result;
            }
            set
            {
                // The key text appears in the getter, the setter and the EntityUpdated call. All
                // three must stay identical, or the value is written under one name and read under
                // another.
                IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SelectedMappingUuid");
                if (domainElementProperty == null)
                {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "SelectedMappingUuid";
                    domainElementProperty.DomainElement = Instance;
                    domainElementProperty.ValueAsString = value;
                    EntityUpdated("SelectedMappingUuid");
                    Instance.Touch();
                }
                else if (domainElementProperty.ValueAsString != value)
                {
                    domainElementProperty.ValueAsString = value;
                    EntityUpdated("SelectedMappingUuid");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Uses the same read and write rules as LastDirectory. The attribute declares the stored
        /// text an identifier reference to an IPackage.
        /// </summary>
        [DomainElementPropertyAttribute()]
        [RemovableEntityIdentifierReferenceAttribute(typeof(IPackage), false, false)]
        public string ReqIfExchangePackageUuid
        {
            get
            {
                string result = "";
                IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReqIfExchangePackageUuid");
                if (domainElementProperty != null && domainElementProperty.ValueAsString != null)
                {
                    result = domainElementProperty.ValueAsString;
                }
                return result;
            }
            set
            {
                // An unchanged value skips both the update hook and Touch, so repeatedly assigning
                // the same package id causes no notifications.
                IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReqIfExchangePackageUuid");
                if (domainElementProperty == null)
                {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "ReqIfExchangePackageUuid";
                    domainElementProperty.DomainElement = Instance;
                    domainElementProperty.ValueAsString = value;
                    EntityUpdated("ReqIfExchangePackageUuid");
                    Instance.Touch();
                }
                else if (domainElementProperty.ValueAsString != value)
                {
                    domainElementProperty.ValueAsString = value;
                    EntityUpdated("ReqIfExchangePackageUuid");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Another IPackage identifier reference, stored under the key "RequirementsPackageUuid"
        /// with the same create-or-change logic.
        /// </summary>
        [DomainElementPropertyAttribute()]
        [RemovableEntityIdentifierReferenceAttribute(typeof(IPackage), false, false)]
        public string RequirementsPackageUuid
        {
            get
            {
                string result = "";
                IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RequirementsPackageUuid");
                if (domainElementProperty != null && domainElementProperty.ValueAsString != null)
                {
                    result = domainElementProperty.ValueAsString;
                }
                return result;
            }
            set
            {
                IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RequirementsPackageUuid");
                if (domainElementProperty == null)
                {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "RequirementsPackageUuid";
                    domainElementProperty.DomainElement = Instance;
                    domainElementProperty.ValueAsString = value;
                    EntityUpdated("RequirementsPackageUuid");
                    Instance.Touch();
                }
                else if (domainElementProperty.ValueAsString != value)
                {
                    domainElementProperty.ValueAsString = value;
                    EntityUpdated("RequirementsPackageUuid");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Stores the IPackage identifier under the key "SpecificationsPackageUuid". The getter
        /// returns "" until a value has been set.
        /// </summary>
        [DomainElementPropertyAttribute()]
        [RemovableEntityIdentifierReferenceAttribute(typeof(IPackage), false, false)]
        public string SpecificationsPackageUuid
        {
            get
            {
                string result = "";
                IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SpecificationsPackageUuid");
                if (domainElementProperty != null && domainElementProperty.ValueAsString != null)
                {
                    result = domainElementProperty.ValueAsString;
                }
                return result;
            }
            set
            {
                IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SpecificationsPackageUuid");
                if (domainElementProperty == null)
                {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "SpecificationsPackageUuid";
                    domainElementProperty.DomainElement = Instance;
                    domainElementProperty.ValueAsString = value;
                    EntityUpdated("SpecificationsPackageUuid");
                    Instance.Touch();
                }
                else if (domainElementProperty.ValueAsString != value)
                {
                    domainElementProperty.ValueAsString = value;
                    EntityUpdated("SpecificationsPackageUuid");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Stores the IPackage identifier under the key "RelationGroupsPackageUuid" with the same
        /// rules as the other package settings.
        /// </summary>
        [DomainElementPropertyAttribute()]
        [RemovableEntityIdentifierReferenceAttribute(typeof(IPackage), false, false)]
        public string RelationGroupsPackageUuid
        {
            get
            {
                string result = "";
                IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RelationGroupsPackageUuid");
                if (domainElementProperty != null && domainElementProperty.ValueAsString != null)
                {
                    result = domainElementProperty.ValueAsString;
                }
                return result;
            }
            set
            {
                IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RelationGroupsPackageUuid");
                if (domainElementProperty == null)
                {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "RelationGroupsPackageUuid";
                    domainElementProperty.DomainElement = Instance;
                    domainElementProperty.ValueAsString = value;
                    EntityUpdated("RelationGroupsPackageUuid");
                    Instance.Touch();
                }
                else if (domainElementProperty.ValueAsString != value)
                {
                    domainElementProperty.ValueAsString = value;
                    EntityUpdated("RelationGroupsPackageUuid");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Maps the element's parent, which the attribute ties to the Owner subset of IElement, to
        /// a DatabaseUser. The getter returns null when no element is wrapped.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual DatabaseUser DatabaseUser
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                return Instance.GetParentAs<DatabaseUser>();
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }

                // Assigning null clears the parent outright.
                if (value == null)
                {
                    Instance.Parent = null;
                    return;
                }
                // A non-null user is assigned only when there is no parent yet or the current
                // parent is not Equal to it, so assigning the same user again leaves Parent
                // untouched. Unlike the setting properties, this setter calls no update hook and
                // no Touch.
                if (Instance.Parent == null || Instance.Parent.Equals(value) == false)
                {
                    Instance.Parent = value;
                }
            }
        }

        /// <summary>
        /// Stores the IPackage identifier under the key "StateMachinesPackageUuid". It is read and
        /// written exactly like the other package settings.
        /// </summary>
        [DomainElementPropertyAttribute()]
        [RemovableEntityIdentifierReferenceAttribute(typeof(IPackage), false, false)]
        public string StateMachinesPackageUuid
        {
            get
            {
                string result = "";
                IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "StateMachinesPackageUuid");
                if (domainElementProperty != null && domainElementProperty.ValueAsString != null)
                {
                    result = domainElementProperty.ValueAsString;
                }
                return result;
            }
            set
            {
                IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "StateMachinesPackageUuid");
                if (domainElementProperty == null)
                {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "StateMachinesPackageUuid";
                    domainElementProperty.DomainElement = Instance;
                    domainElementProperty.ValueAsString = value;
                    EntityUpdated("StateMachinesPackageUuid");
                    Instance.Touch();
                }
                else if (domainElementProperty.ValueAsString != value)
                {
                    domainElementProperty.ValueAsString = value;
                    EntityUpdated("StateMachinesPackageUuid");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Uses the same storage pattern under the key "ProjectUuid". Its attribute references
        /// Project instead of IPackage and passes true rather than false as its last flag.
        /// </summary>
        [DomainElementPropertyAttribute()]
        [RemovableEntityIdentifierReferenceAttribute(typeof(Project), false, true)]
        public string ProjectUuid
        {
            get
            {
                string result = "";
                IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ProjectUuid");
                if (domainElementProperty != null && domainElementProperty.ValueAsString != null)
                {
                    result = domainElementProperty.ValueAsString;
                }
                return result;
            }
            set
            {
                // As in every setting, a first write creates the entry and always notifies, even
                // when the value given is "".
                IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ProjectUuid");
                if (domainElementProperty == null)
                {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "ProjectUuid";
                    domainElementProperty.DomainElement = Instance;
                    domainElementProperty.ValueAsString = value;
                    EntityUpdated("ProjectUuid");
                    Instance.Touch();
                }
                else if (domainElementProperty.ValueAsString != value)
                {
                    domainElementProperty.ValueAsString = value;
                    EntityUpdated("ProjectUuid");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Holds the lifecycle hook. Like the other hooks, it is swapped atomically and shared by
        /// all instances.
        /// </summary>
        public static System.Action<RiaSession, ReqIfImportSettings> EntityLifecycleUpdatedMethod
        {
            get
            {
                return _entityLifecycleUpdatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }

        public static void AddEntityLifecycleUpdatedMethod(System.Action<RiaSession, ReqIfImportSettings> entityLifecycleUpdatedMethod)
        {
            // Combines handlers in the same way as the other Add methods, so duplicates run once
            // per registration.
            EntityLifecycleUpdatedMethod = (System.Action<RiaSession, ReqIfImportSettings>)System.Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(System.Action<RiaSession, ReqIfImportSettings> entityLifecycleUpdatedMethod)
        {
            // Removes the last matching handler; the chain becomes null once no handlers remain.
            EntityLifecycleUpdatedMethod = (System.Action<RiaSession, ReqIfImportSettings>)System.Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Invokes the lifecycle handlers in registration order with the session and this wrapper.
        /// Nothing runs when none are registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }
        /// <summary>
        /// Has the same effect as EntityUpdated: both invoke the update chain with the given
        /// property name and do nothing when no handler is registered.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }
    }
}
