/*
 * Wraps a generic IDomainElement as a typed settings entity and stamps new elements with a subtype
 * name string. That same string is how the Project extension method at the bottom finds them
 * again. Plain settings are stored as named IDomainElementProperty rows on the element, the
 * project is the element's Parent, and Name, StereoType and AllProperties pass straight through.
 * Setters of the row-backed settings call EntityUpdated and Touch when they create or change a
 * row. Static delegate chains, shared by every instance, hold validation and notification
 * callbacks that are registered through Add/Remove pairs. The lifecycle methods invoke those
 * chains with this wrapper's session and the wrapper itself.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers {
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    
    
    /// <summary>
    /// Helper class for wrapping entity DeriveRequirementFromProjectSettings
    /// </summary>
    [DomainEntityWrapperAttribute(typeof(IDomainElement))]
    [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
    public class DeriveRequirementFromProjectSettings : AbstractDomainEntityWrapper {
        
        /// <summary>
        /// Static, so one chain of validation rules serves every wrapper of this type in every
        /// session; it is null until a rule is added and again after the last one is removed.
        /// </summary>
        private static Func<RiaSession, DeriveRequirementFromProjectSettings, string> _validationMethod;
        
        /// <summary>
        /// Chain of handlers for property changes; each receives the property name, which the
        /// setters below pass as the literal setting name.
        /// </summary>
        private static Action<RiaSession, DeriveRequirementFromProjectSettings, string> _updatedMethod;
        
        /// <summary>
        /// Chain run by EntitySaved; null means nothing happens on save.
        /// </summary>
        private static Action<RiaSession, DeriveRequirementFromProjectSettings> _savedMethod;
        
        /// <summary>
        /// Chain run by EntityDeleted; null means nothing happens on delete.
        /// </summary>
        private static Action<RiaSession, DeriveRequirementFromProjectSettings> _deletedMethod;
        
        /// <summary>
        /// Chain run by EntityLifecycleUpdated; as with the others it is static, not per instance.
        /// </summary>
        private static Action<RiaSession, DeriveRequirementFromProjectSettings> _entityLifecycleUpdatedMethod;
        
        /// <summary>
        /// Gets the value of the RiaSession.
        /// </summary>
        protected RiaSession RiaSession {
            // Set only by the constructors, which reject null; it is the session passed to every
            // registered callback.
            get; private set;
        }
        
        /// <summary>
        /// Gets the value of the Instance.
        /// </summary>
        public IDomainElement Instance {
            // Holds all of this wrapper's state; the wrapper keeps no setting values itself. Both
            // constructors assign it, so the null checks further down only matter if it ends up
            // null.
            get; private set;
        }
        
        /// <summary>
        /// Gets the actual entity instance.
        /// </summary>
        public override object GetInstance() {
            // Returns the wrapped element rather than the wrapper.
            return Instance;
        }
        
        /// <summary>
        /// Is the entity transient?
        /// </summary>
        public override bool IsEntityTransient {
            get {
                // Forwards to the wrapped element, so it fails if Instance is null.
                return Instance.IsEntityTransient;
            }
        }
        
        /// <summary>
        /// Is the entity persistent?
        /// </summary>
        public override bool IsEntityPersistent {
            get {
                return Instance.IsEntityPersistent;
            }
        }
        
        /// <summary>
        /// Is the entity deleted?
        /// </summary>
        public override bool IsEntityDeleted {
            get {
                return Instance.IsEntityDeleted;
            }
        }
        
        /// <summary>
        /// Gets the value of the Id.
        /// </summary>
        [DomainElementInstanceProperty()]
        public long Id {
            get {
                // Returns 0 when there is no wrapped element instead of throwing.
                if ((Instance != null)) {
                    return Instance.Id;
                }
                return 0;
            }
        }
        
        /// <summary>
        /// Gets the value of the Version.
        /// </summary>
        [DomainElementInstanceProperty()]
        public long Version {
            get {
                // Same fallback as Id: 0 when no element is wrapped.
                if ((Instance != null)) {
                    return Instance.Version;
                }
                return 0;
            }
        }
        
        /// <summary>
        /// Validates all rules that are registered against the entity.
        /// Returns an error message, or string.Empty if none of the rules were violated.
        /// </summary>
        public override string Validate() {
            // Walks the invocation list by hand because calling a multicast Func directly returns
            // only the last rule's result. Results are joined with a newline once the message is
            // non-empty: rules returning "A", "", "B" give "A", then "A"+NewLine, then
            // "A"+NewLine+NewLine+"B".
            if ((ValidationMethod != null)) {
                string message = string.Empty;
                foreach (Func<RiaSession, DeriveRequirementFromProjectSettings, string> method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, DeriveRequirementFromProjectSettings, string>>()) {
                    message = (message + ((string.IsNullOrEmpty(message) ? "" : global::System.Environment.NewLine) + method(RiaSession, this)));
                }
                return message;
            }
            return string.Empty;
        }
        
        /// <summary>
        /// Gets the ValidationMethod delegate.
        /// </summary>
        public static Func<RiaSession, DeriveRequirementFromProjectSettings, string> ValidationMethod {
            get {
                return _validationMethod;
            }
            private set {
                // Interlocked.Exchange swaps the reference atomically, so a reader sees either the
                // old chain or the new one, never a partial value.
                global::System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        
        /// <summary>
        /// Registers rules methods for the entity
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, DeriveRequirementFromProjectSettings, string> validationMethod) {
            // Delegate.Combine with a null current chain returns just the new delegate; adding the
            // same delegate twice makes it run twice.
            ValidationMethod = ((Func<RiaSession, DeriveRequirementFromProjectSettings, string>)(global::System.Delegate.Combine(ValidationMethod, validationMethod)));
        }
        
        /// <summary>
        /// Removes rules methods for the entity
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, DeriveRequirementFromProjectSettings, string> validationMethod) {
            // Delegate.Remove drops the last matching entry and returns null when the chain
            // becomes empty, which the null checks rely on. Removing a delegate that was never
            // added leaves the chain unchanged.
            ValidationMethod = ((Func<RiaSession, DeriveRequirementFromProjectSettings, string>)(global::System.Delegate.Remove(ValidationMethod, validationMethod)));
        }
        
        /// <summary>
        /// Explicit execution of all property update methods
        /// </summary>
        public override void EntityUpdated(string propertyName) {
            // Called by every row-backed setter below after a change. The multicast Action runs
            // its handlers in registration order, and an exception in one stops the rest.
            if ((UpdatedMethod != null)) {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }
        
        /// <summary>
        /// Gets the UpdatedMethod delegate.
        /// </summary>
        public static Action<RiaSession, DeriveRequirementFromProjectSettings, string> UpdatedMethod {
            get {
                return _updatedMethod;
            }
            private set {
                global::System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }
        
        /// <summary>
        /// Triggers the Updated methods for the entity
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName) {
            // Same effect as EntityUpdated, written with the null-conditional operator instead of
            // an explicit check.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
        
        /// <summary>
        /// Registers methods called when the entity is updated for notification purposes
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, DeriveRequirementFromProjectSettings, string> updatedMethod) {
            // Same combine rules as AddValidationMethod; duplicates run once per registration.
            UpdatedMethod = ((Action<RiaSession, DeriveRequirementFromProjectSettings, string>)(global::System.Delegate.Combine(UpdatedMethod, updatedMethod)));
        }
        
        /// <summary>
        /// Removes methods called when the entity is updated for notification purposes
        /// </summary>
        public static void RemoveUpdatedMethod(Action<RiaSession, DeriveRequirementFromProjectSettings, string> updatedMethod) {
            // Same removal rules as RemoveValidationMethod.
            UpdatedMethod = ((Action<RiaSession, DeriveRequirementFromProjectSettings, string>)(global::System.Delegate.Remove(UpdatedMethod, updatedMethod)));
        }
        
        /// <summary>
        /// Explicit execution of EntitySaved method
        /// </summary>
        public override void EntitySaved() {
            // Runs every saved handler in order; does nothing when none are registered.
            if ((SavedMethod != null)) {
                SavedMethod(RiaSession, this);
            }
        }
        
        /// <summary>
        /// Gets the value of the SavedMethod
        /// </summary>
        public static Action<RiaSession, DeriveRequirementFromProjectSettings> SavedMethod {
            get {
                return _savedMethod;
            }
            private set {
                global::System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }
        
        /// <summary>
        /// Registers methods called when the entity is saved for notification purposes
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, DeriveRequirementFromProjectSettings> savedMethod) {
            // Combines into the shared saved chain used by all instances.
            SavedMethod = ((Action<RiaSession, DeriveRequirementFromProjectSettings>)(global::System.Delegate.Combine(SavedMethod, savedMethod)));
        }
        
        /// <summary>
        /// Removes methods called when the entity is saved for notification purposes
        /// </summary>
        public static void RemoveSavedMethod(Action<RiaSession, DeriveRequirementFromProjectSettings> savedMethod) {
            SavedMethod = ((Action<RiaSession, DeriveRequirementFromProjectSettings>)(global::System.Delegate.Remove(SavedMethod, savedMethod)));
        }
        
        /// <summary>
        /// Explicit execution of EntityDeleted method
        /// </summary>
        public override void EntityDeleted() {
            // Runs every deleted handler with this wrapper; a no-op when the chain is null.
            if ((DeletedMethod != null)) {
                DeletedMethod(RiaSession, this);
            }
        }
        
        /// <summary>
        /// Gets the value of the DeletedMethod
        /// </summary>
        public static Action<RiaSession, DeriveRequirementFromProjectSettings> DeletedMethod {
            get {
                return _deletedMethod;
            }
            private set {
                global::System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }
        
        /// <summary>
        /// Registers methods called when the entity is deleted for notification purposes
        /// </summary>
        public static void AddDeletedMethod(Action<RiaSession, DeriveRequirementFromProjectSettings> deletedMethod) {
            // Combines into the shared deleted chain; duplicates run repeatedly.
            DeletedMethod = ((Action<RiaSession, DeriveRequirementFromProjectSettings>)(global::System.Delegate.Combine(DeletedMethod, deletedMethod)));
        }
        
        /// <summary>
        /// Removes methods called when the entity is deleted for notification purposes
        /// </summary>
        public static void RemoveDeletedMethod(Action<RiaSession, DeriveRequirementFromProjectSettings> deletedMethod) {
            DeletedMethod = ((Action<RiaSession, DeriveRequirementFromProjectSettings>)(global::System.Delegate.Remove(DeletedMethod, deletedMethod)));
        }
        
        /// <summary>
        /// Gets the value of the EntityLifecycleUpdatedMethod
        /// </summary>
        public static Action<RiaSession, DeriveRequirementFromProjectSettings> EntityLifecycleUpdatedMethod {
            get {
                return _entityLifecycleUpdatedMethod;
            }
            private set {
                global::System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }
        
        /// <summary>
        /// Registers methods called when the entity life cycle has been updated for notification purposes
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, DeriveRequirementFromProjectSettings> entityLifecycleUpdatedMethod) {
            // Combines into the shared lifecycle chain.
            EntityLifecycleUpdatedMethod = ((Action<RiaSession, DeriveRequirementFromProjectSettings>)(global::System.Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod)));
        }
        
        /// <summary>
        /// Removes methods called when the entity life cycle has been updated for notification purposes
        /// </summary>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, DeriveRequirementFromProjectSettings> entityLifecycleUpdatedMethod) {
            EntityLifecycleUpdatedMethod = ((Action<RiaSession, DeriveRequirementFromProjectSettings>)(global::System.Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod)));
        }
        
        /// <summary>
        /// Explicit execution of EntityLifecycleUpdated method
        /// </summary>
        public override void EntityLifecycleUpdated() {
            // Runs the lifecycle chain if any handler is registered.
            if ((EntityLifecycleUpdatedMethod != null)) {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }
        
        /// <summary>
        /// Gets the value of the Name
        /// </summary>
        [DomainElementInstanceProperty()]
        public string Name {
            get {
                // Reads and writes the element directly; unlike the row-backed settings, setting
                // Name neither calls EntityUpdated nor Touch.
                return Instance.Name;
            }
            set {
                Instance.Name = value;
            }
        }
        
        /// <summary>
        /// Gets the value of the StereoType
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "StereoType")]
        public IStereoType StereoType {
            // Passes straight through to the element with no change notification.
            get {
                return Instance.StereoType;
            }
            set {
                Instance.StereoType = value;
            }
        }
        
        /// <summary>
        /// Gets the value of the AllProperties
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "AllProperties")]
        public global::System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties {
            get {
                // Read-only view; changes go through the two methods below, which forward to the
                // element.
                return Instance.AllProperties;
            }
        }
        
        public void AddItemToAllProperties(IProperty item) {
            // Forwards to the element; no EntityUpdated or Touch is raised here.
            Instance.AddItemToAllProperties(item);
        }
        
        public void RemoveItemFromAllProperties(IProperty item) {
            // Forwards removal to the element; no notification here.
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Creates a new DeriveRequirementFromProjectSettings
        /// </summary>
        public DeriveRequirementFromProjectSettings(RiaSession session) {
            // Rejects a null session before anything is built, so RiaSession is never null on a
            // constructed wrapper.
            if ((session == null)) {
                throw new System.ArgumentNullException("session");
            }
            RiaSession = session;
            // Creates a fresh element rather than looking one up, so each call yields a new,
            // separate entity.
            Instance = new IDomainElement();
            // This exact string must match the filter in GetDeriveRequirementFromProjectSettings;
            // if either changes alone, elements made here will no longer be found from their
            // project.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DeriveRequirementFromProjectSettings";
        }
        
        /// <summary>
        /// Creates a new DeriveRequirementFromProjectSettings
        /// </summary>
        public DeriveRequirementFromProjectSettings(RiaSession session, IDomainElement instance) {
            if ((session == null)) {
                throw new System.ArgumentNullException("session");
            }
            if ((instance == null)) {
                throw new System.ArgumentNullException("instance");
            }
            RiaSession = session;
            // The existing element is unproxied through EntityService before storing. SubtypeName
            // is not set here; the element keeps whatever it already carries.
            Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }

        /// <summary>
        /// Gets the value of the SourceQueryUuid
        /// </summary>
        [DomainElementPropertyAttribute()]
        public string SourceQueryUuid {
            get {
                string value = "";
                // Linear search on every read for the first row with this name; a later duplicate
                // row would be ignored.
                IDomainElementProperty attr = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SourceQueryUuid");
                // A missing row or a null stored string both yield "", so a caller cannot tell
                // "never set" from "set to empty".
                if (((attr != null) 
                            && (attr.ValueAsString != null))) {
                    value = attr.ValueAsString;
                }
                return value;
            }
            set {
                IDomainElementProperty attr = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SourceQueryUuid");
                // No row yet: a new one is created and tied to the element through its
                // DomainElement assignment. Notification and Touch happen even when the value
                // equals what the getter already returned, so setting "" on an unset element still
                // creates a row and notifies.
                if ((attr == null)) {
                    attr = new IDomainElementProperty();
                    attr.PropertyName = "SourceQueryUuid";
                    attr.DomainElement = Instance;
                    attr.ValueAsString = value;
                    EntityUpdated("SourceQueryUuid");
                    Instance.Touch();
                    return;
                }
                // String comparison by value; when nothing changes, no notification or Touch
                // happens.
                if ((attr.ValueAsString != value)) {
                    attr.ValueAsString = value;
                    EntityUpdated("SourceQueryUuid");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Gets the value of the CreateRequirementsHierarchically
        /// </summary>
        [DomainElementPropertyAttribute()]
        public bool CreateRequirementsHierarchically {
            get {
                bool value = false;
                // Missing row or a null ValueAsBool both read as false.
                IDomainElementProperty attr = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CreateRequirementsHierarchically");
                if ((attr != null)) {
                    if (attr.ValueAsBool.HasValue) {
                        value = attr.ValueAsBool.Value;
                    }
                }
                return value;
            }
            set {
                IDomainElementProperty attr = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CreateRequirementsHierarchically");
                // First write creates the row and always notifies, even when writing false, which
                // the getter already reported.
                if ((attr == null)) {
                    attr = new IDomainElementProperty();
                    attr.PropertyName = "CreateRequirementsHierarchically";
                    attr.DomainElement = Instance;
                    attr.ValueAsBool = value;
                    EntityUpdated("CreateRequirementsHierarchically");
                    Instance.Touch();
                    return;
                }
                // ValueAsBool is nullable, so the lifted comparison treats a stored null as
                // different from false. A row holding null is therefore overwritten and notified
                // when false is assigned.
                if ((attr.ValueAsBool != value)) {
                    attr.ValueAsBool = value;
                    EntityUpdated("CreateRequirementsHierarchically");
                    Instance.Touch();
                }
            }
        }
        
        /// <summary>
        /// Gets the value of the CreateAttachments
        /// </summary>
        [DomainElementPropertyAttribute()]
        public bool CreateAttachments {
            get {
                bool value = false;
                // Same defaulting as CreateRequirementsHierarchically: absent or null reads as
                // false.
                IDomainElementProperty attr = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CreateAttachments");
                if ((attr != null)) {
                    if (attr.ValueAsBool.HasValue) {
                        value = attr.ValueAsBool.Value;
                    }
                }
                return value;
            }
            set {
                IDomainElementProperty attr = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CreateAttachments");
                // Creating the row notifies once regardless of the value written.
                if ((attr == null)) {
                    attr = new IDomainElementProperty();
                    attr.PropertyName = "CreateAttachments";
                    attr.DomainElement = Instance;
                    attr.ValueAsBool = value;
                    EntityUpdated("CreateAttachments");
                    Instance.Touch();
                    return;
                }
                // Only a real change of the stored nullable value triggers EntityUpdated and
                // Touch.
                if ((attr.ValueAsBool != value)) {
                    attr.ValueAsBool = value;
                    EntityUpdated("CreateAttachments");
                    Instance.Touch();
                }
            }
        }
        
        /// <summary>
        /// Gets the value of the CreateTestCases
        /// </summary>
        [DomainElementPropertyAttribute()]
        public bool CreateTestCases {
            get {
                bool value = false;
                // Absent or null rows read as false.
                IDomainElementProperty attr = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CreateTestCases");
                if ((attr != null)) {
                    if (attr.ValueAsBool.HasValue) {
                        value = attr.ValueAsBool.Value;
                    }
                }
                return value;
            }
            set {
                IDomainElementProperty attr = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CreateTestCases");
                // First assignment builds the row and notifies unconditionally.
                if ((attr == null)) {
                    attr = new IDomainElementProperty();
                    attr.PropertyName = "CreateTestCases";
                    attr.DomainElement = Instance;
                    attr.ValueAsBool = value;
                    EntityUpdated("CreateTestCases");
                    Instance.Touch();
                    return;
                }
                // Unchanged values, compared as nullable bools, cause no notification.
                if ((attr.ValueAsBool != value)) {
                    attr.ValueAsBool = value;
                    EntityUpdated("CreateTestCases");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Gets the value of the Project
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual global::Ixtevo.Objectif.Components.EntityComponent.Entities.Project Project {
            get {
                if ((Instance == null)) {
                    return null;
                }
                else {
                    // The project is the element's parent, read through GetParentAs for the
                    // Project type.
                    return Instance.GetParentAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.Project>();
                }
            }
            set {
                if ((Instance == null)) {
                    return;
                }
                // Assigning null detaches the element from its parent. Neither this nor the
                // reassignment below calls EntityUpdated or Touch.
                if ((value == null)) {
                    Instance.Parent = null;
                    return;
                }
                // Parent is reassigned only when it is unset or differs by Equals, so setting the
                // same project again does nothing.
                if (((Instance.Parent == null) 
                            || (Instance.Parent.Equals(value) == false))) {
                    Instance.Parent = value;
                }
            }
        }
        
        /// <summary>
        /// Gets the value of the TargetPackage
        /// </summary>
        [DomainElementPropertyAttribute(typeof(IDomainElementProperty))]
        public virtual global::Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage TargetPackage {
            get {
                if ((Instance == null)) {
                    return null;
                }
                // Unlike the other settings, this row is fetched by GetDomainProperty and holds a
                // reference, not a string or bool.
                IDomainElementProperty attr = Instance.GetDomainProperty("TargetPackage");
                IElement entity = ((attr == null) ? null : attr.ValueAsReference);
                if ((entity == null)) {
                    return null;
                }
                else {
                    // The as cast yields null when the referenced element is not an IPackage, so
                    // the getter cannot tell a wrong-typed reference from an unset one.
                    return (entity as global::Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage);
                }
            }
            set {
                if ((Instance == null)) {
                    return;
                }
                IDomainElementProperty attr = Instance.GetDomainProperty("TargetPackage");
                IElement val = value;
                // Null means clear: an existing row is removed and the change is notified; with no
                // row there is nothing to do and no notification.
                if ((val == null)) {
                    if ((attr != null)) {
                        attr.Remove();
                        EntityUpdated("TargetPackage");
                        Instance.Touch();
                    }
                    return;
                }
                // A missing row is created here without notifying; the notification comes below
                // once the value is actually assigned.
                if ((attr == null)) {
                    attr = new IDomainElementProperty() {
                            PropertyName = "TargetPackage",
                            DomainElement = Instance};
                }
                // A freshly created row has no reference yet, so it always passes this check. An
                // existing row pointing to an equal package returns without notifying.
                if (((attr.ValueAsReference != null) 
                            && (attr.ValueAsReference.Equals(val) == true))) {
                    return;
                }
                attr.ValueAsReference = val;
                EntityUpdated("TargetPackage");
                Instance.Touch();
            }
        }
    }
    
    /// <summary>
    /// Extension methods on Project, associated with the Project entity type by this attribute.
    /// </summary>
    [EntityWrapperExtensionAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.Project))]
    public static class RequirementEntityWrappersProjectExt {
        
        [ExtensionMethodWrapperTypeAttribute(typeof(DeriveRequirementFromProjectSettings))]
        [SubsetsAttribute(typeof(IElement), "DomainElements")]
        public static IList<DeriveRequirementFromProjectSettings> GetDeriveRequirementFromProjectSettings(this global::Ixtevo.Objectif.Components.EntityComponent.Entities.Project project, RiaSession session) {
            // A new list on every call; it is empty when the project has no matching elements.
            IList<DeriveRequirementFromProjectSettings> result = new System.Collections.Generic.List<DeriveRequirementFromProjectSettings>();
            // Selects elements by exact SubtypeName, the string stamped by the first constructor.
            // Each call builds new wrapper objects, so wrappers from two calls are not the same
            // instances even for the same element.
            foreach (IDomainElement entity in project.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DeriveRequirementFromProjectSettings")) {
                // Uses the wrapping constructor, so each element is unproxied and keeps its
                // existing SubtypeName.
                result.Add(new DeriveRequirementFromProjectSettings(session, entity));
            }
            return result;
        }
    }
}
