/*
 * Wraps a generic domain element so it can be handled as a requirement's descriptive URL. Most
 * members pass straight through to the wrapped Instance, and the wrapper adds a typed Requirement
 * owner. Lifecycle hooks for validation, update, save, delete and lifecycle change are kept in
 * static delegate fields shared by every wrapper of this type, so a handler registered once
 * through an Add method runs for all instances. Validate calls each validation handler on its own
 * and joins their messages, while the other hooks invoke their delegate chain directly. The
 * SubtypeName stamped on new elements is what owner lookups, such as the Requirement getter here,
 * compare against to recognize an element's kind.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers {
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    
    [DomainEntityWrapper(typeof(IDomainElement))]
    public class ReqDescriptiveUrl : AbstractDomainEntityWrapper {
        
        /// <summary>
        /// Multicast chain of validation handlers. It is null when none are registered, and
        /// Validate then reports no error.
        /// </summary>
        private static Func<RiaSession, ReqDescriptiveUrl, string> _validationMethod;
        
        private static Action<RiaSession, ReqDescriptiveUrl, string> _updatedMethod;
        
        private static Action<RiaSession, ReqDescriptiveUrl> _deletedMethod;
        
        private static Action<RiaSession, ReqDescriptiveUrl> _savedMethod;
        
        /// <summary>
        /// This chain fires only from EntityLifecycleUpdated, not from property updates.
        /// </summary>
        private static Action<RiaSession, ReqDescriptiveUrl> _entityLifecycleUpdatedMethod;
        
        /// <summary>
        /// The session the wrapper was built with. It is passed to every hook and to the
        /// Requirement wrapper created for the owner.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        
        /// <summary>
        /// The backing domain element, set only by the constructors.
        /// </summary>
        public IDomainElement Instance { get; private set; }
        
        public override object GetInstance() {
            return this.Instance;
        }
        
        public override bool IsEntityTransient {
            get {
                return this.Instance.IsEntityTransient;
            }
        }
        
        public override bool IsEntityPersistent {
            get {
                return this.Instance.IsEntityPersistent;
            }
        }
        
        public override bool IsEntityDeleted {
            get {
                return this.Instance.IsEntityDeleted;
            }
        }
        
        /// <summary>
        /// Falls back to 0 when no element is attached. Version below does the same.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id {
            get {
                if ((this.Instance != null)) {
                    return this.Instance.Id;
                }
                else {
                    return 0;
                }
            }
        }
        
        [DomainElementInstanceProperty]
        public long Version {
            get {
                if ((this.Instance != null)) {
                    return this.Instance.Version;
                }
                else {
                    return 0;
                }
            }
        }
        
        /// <summary>
        /// Example: handlers returning "A" and then "B" give "A", a newline, then "B". A first
        /// handler that returns an empty string adds nothing, so a following "B" comes back with no
        /// leading break.
        /// </summary>
        public override string Validate() {
            if ((ValidationMethod != null)) {
                var message = string.Empty;
                // Each handler is called separately because invoking a multicast Func directly
                // returns only the last handler's result.
                foreach (var validation in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ReqDescriptiveUrl, string>>()) {
                    // The messages are joined with a line break between them.
                    message = (message + ((string.IsNullOrEmpty(message) ? "" : System.Environment.NewLine) + validation(this.RiaSession, this)));
                }
                return message;
            }
            return string.Empty;
        }
        
        public static Func<RiaSession, ReqDescriptiveUrl, string> ValidationMethod {
            get {
                return _validationMethod;
            }
            private set {
                // Interlocked.Exchange writes the new chain with a full memory barrier, so other
                // threads see the updated static field.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        
        /// <summary>
        /// Reads and writes go straight to the wrapped element, so every holder of that element
        /// sees the change.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name {
            get {
                return this.Instance.Name;
            }
            set {
                this.Instance.Name = value;
            }
        }
        
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType {
            get {
                return this.Instance.StereoType;
            }
            set {
                this.Instance.StereoType = value;
            }
        }
        
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties {
            get {
                return this.Instance.AllProperties;
            }
        }
        
        /// <summary>
        /// Collection changes go through the element's own add and remove methods, because
        /// AllProperties is exposed read-only.
        /// </summary>
        public void AddItemToAllProperties(IProperty item) {
            this.Instance.AddItemToAllProperties(item);
        }
        
        public void RemoveItemFromAllProperties(IProperty item) {
            this.Instance.RemoveItemFromAllProperties(item);
        }
        
        /// <summary>
        /// Rejects a null session or element. It stores whatever session.UnproxyEntity returns for
        /// the element, not necessarily the reference passed in.
        /// </summary>
        public ReqDescriptiveUrl(RiaSession session, IDomainElement instance) {
            if ((session == null)) {
                throw new System.ArgumentNullException("session");
            }
            if ((instance == null)) {
                throw new System.ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = session.UnproxyEntity<IDomainElement>(instance);
        }
        
        public ReqDescriptiveUrl(RiaSession session) {
            if ((session == null)) {
                throw new System.ArgumentNullException("session");
            }
            this.RiaSession = session;
            // Creates a fresh element and stamps its SubtypeName with this wrapper's full type
            // name. Owner lookups, such as the Requirement getter, rely on that string to tell
            // what kind of element it is.
            this.Instance = new IDomainElement();
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ReqD" +
                "escriptiveUrl";
        }
        
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapper" +
            "s.Requirement")]
        public virtual Requirement Requirement {
            get {
                if ((this.Instance == null)) {
                    return null;
                }
                // The owner is the element's parent. It counts as a requirement only when its
                // SubtypeName equals the requirement wrapper's full type name; otherwise the
                // getter returns null.
                IDomainElement owner = this.Instance.GetParentAs<IDomainElement>();
                if (((owner != null) 
                            && (owner.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requiremen" +
                            "t"))) {
                    // A new wrapper is built on every read, so two reads give different objects
                    // over the same element.
                    return new Requirement(this.RiaSession, owner);
                }
                return null;
            }
            set {
                if ((this.Instance == null)) {
                    return;
                }
                // Assigning null detaches the element from its owner.
                if ((value == null)) {
                    this.Instance.Parent = null;
                    return;
                }
                // The parent is reassigned only when it differs, so setting the current owner
                // again leaves the element untouched.
                if (((this.Instance.Parent == null) 
                            || !this.Instance.Parent.Equals(value.Instance))) {
                    this.Instance.Parent = value.Instance;
                }
            }
        }
        
        /// <summary>
        /// Runs the shared update chain with the name of the changed property. Nothing happens when
        /// no handler is registered.
        /// </summary>
        public override void EntityUpdated(string propertyName) {
            if ((UpdatedMethod != null)) {
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }
        
        public static Action<RiaSession, ReqDescriptiveUrl, string> UpdatedMethod {
            get {
                return _updatedMethod;
            }
            private set {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }
        
        /// <summary>
        /// Runs the shared delete chain for this wrapper, if any handler is registered.
        /// </summary>
        public override void EntityDeleted() {
            if ((DeletedMethod != null)) {
                DeletedMethod(this.RiaSession, this);
            }
        }
        
        public static Action<RiaSession, ReqDescriptiveUrl> DeletedMethod {
            get {
                return _deletedMethod;
            }
            private set {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }
        
        /// <summary>
        /// Delegate.Combine appends the handler to the shared chain. A handler added twice runs
        /// twice, and adding null leaves the chain as it is.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, ReqDescriptiveUrl, string> validationMethod) {
            ValidationMethod = ((Func<RiaSession, ReqDescriptiveUrl, string>)(System.Delegate.Combine(ValidationMethod, validationMethod)));
        }
        
        /// <summary>
        /// Delegate.Remove drops the last occurrence of the handler and leaves the chain unchanged
        /// if the handler is absent. Once the last handler is removed the chain becomes null, and
        /// Validate then returns an empty string.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, ReqDescriptiveUrl, string> validationMethod) {
            ValidationMethod = ((Func<RiaSession, ReqDescriptiveUrl, string>)(System.Delegate.Remove(ValidationMethod, validationMethod)));
        }
        
        public static void AddUpdatedMethod(Action<RiaSession, ReqDescriptiveUrl, string> updatedMethod) {
            UpdatedMethod = ((Action<RiaSession, ReqDescriptiveUrl, string>)(System.Delegate.Combine(UpdatedMethod, updatedMethod)));
        }
        
        public static void RemoveUpdatedMethod(Action<RiaSession, ReqDescriptiveUrl, string> updatedMethod) {
            UpdatedMethod = ((Action<RiaSession, ReqDescriptiveUrl, string>)(System.Delegate.Remove(UpdatedMethod, updatedMethod)));
        }
        
        /// <summary>
        /// Runs the shared save chain for this wrapper, if any handler is registered.
        /// </summary>
        public override void EntitySaved() {
            if ((SavedMethod != null)) {
                SavedMethod(this.RiaSession, this);
            }
        }
        
        public static Action<RiaSession, ReqDescriptiveUrl> SavedMethod {
            get {
                return _savedMethod;
            }
            private set {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }
        
        /// <summary>
        /// Registration follows the same Combine and Remove rules as the validation chain. The
        /// change affects every instance at once, because the chain is static.
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, ReqDescriptiveUrl> savedMethod) {
            SavedMethod = ((Action<RiaSession, ReqDescriptiveUrl>)(System.Delegate.Combine(SavedMethod, savedMethod)));
        }
        
        public static void RemoveSavedMethod(Action<RiaSession, ReqDescriptiveUrl> savedMethod) {
            SavedMethod = ((Action<RiaSession, ReqDescriptiveUrl>)(System.Delegate.Remove(SavedMethod, savedMethod)));
        }
        
        public static void AddDeletedMethod(Action<RiaSession, ReqDescriptiveUrl> deletedMethod) {
            DeletedMethod = ((Action<RiaSession, ReqDescriptiveUrl>)(System.Delegate.Combine(DeletedMethod, deletedMethod)));
        }
        
        public static void RemoveDeletedMethod(Action<RiaSession, ReqDescriptiveUrl> deletedMethod) {
            DeletedMethod = ((Action<RiaSession, ReqDescriptiveUrl>)(System.Delegate.Remove(DeletedMethod, deletedMethod)));
        }
        
        public static Action<RiaSession, ReqDescriptiveUrl> EntityLifecycleUpdatedMethod {
            get {
                return _entityLifecycleUpdatedMethod;
            }
            private set {
                System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }
        
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ReqDescriptiveUrl> entityLifecycleUpdatedMethod) {
            EntityLifecycleUpdatedMethod = ((Action<RiaSession, ReqDescriptiveUrl>)(System.Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod)));
        }
        
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ReqDescriptiveUrl> entityLifecycleUpdatedMethod) {
            EntityLifecycleUpdatedMethod = ((Action<RiaSession, ReqDescriptiveUrl>)(System.Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod)));
        }
        
        /// <summary>
        /// Fires the lifecycle chain, which is separate from the property update chain.
        /// </summary>
        public override void EntityLifecycleUpdated() {
            if ((EntityLifecycleUpdatedMethod != null)) {
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// Makes the same call as EntityUpdated. The null-conditional operator turns an empty chain
        /// into a no-op.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
    }
}
