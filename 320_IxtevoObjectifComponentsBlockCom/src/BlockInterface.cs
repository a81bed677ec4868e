/*
 * Wraps one IDomainElement so that it can be handled as a block interface, and forwards identity,
 * name, stereotype and property access straight to that element. Description and Identifier are
 * stored as named IDomainElementProperty records attached to the element. Related packages,
 * patterns, diagram nodes, port relationships, generalisations and operations are found by reading
 * the element's parent or one of its collections, then keeping only entries whose SubtypeName
 * matches a wrapper's full type name. Lifecycle hooks run through static multicast delegates, so
 * one registration applies to every BlockInterface in the process.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    
    /// <summary>
    /// The first attribute ties this wrapper to IDomainElement, and the second allows the wrapped
    /// element to be both copied and moved.
    /// </summary>
    [DomainEntityWrapperAttribute(typeof(IDomainElement))]
    [AllowedCopyMoveActionAttribute(CopyMoveAction.CopyAndMove, false)]
    public class BlockInterface : AbstractDomainEntityWrapper {
        /// <summary>
        /// This is the same string that the empty-wrapper constructor writes into SubtypeName, and
        /// it is how the element is tagged as a block interface.
        /// </summary>
        public const string FullName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface";
        /// <summary>
        /// These five delegate fields are static and shared by every instance and every session.
        /// Their properties replace them through Interlocked.Exchange, and the Add/Remove methods
        /// change them.
        /// </summary>
        private static Func<RiaSession, BlockInterface, string> _validationMethod;
        private static Action<RiaSession, BlockInterface, string> _updatedMethod;
        private static Action<RiaSession, BlockInterface> _deletedMethod;
        private static Action<RiaSession, BlockInterface> _savedMethod;
        private static Action<RiaSession, BlockInterface> _entityLifecycleUpdatedMethod;
        /// <summary>
        /// This session is set once in a constructor and passed to every hook and to every related
        /// wrapper that this class creates.
        /// </summary>
        protected RiaSession RiaSession {
            get;
            private set;
        }
        
        /// <summary>
        /// This is the wrapped element that nearly every member reads or writes. Only some members
        /// check it for null.
        /// </summary>
        public IDomainElement Instance {
            get;
            private set;
        }
        
        /// <summary>
        /// Returns the wrapped element typed as object, so base-class code can reach it without
        /// knowing IDomainElement.
        /// </summary>
        public override object GetInstance() {
            return this.Instance;
        }
        
        /// <summary>
        /// IsEntityTransient, IsEntityPersistent and IsEntityDeleted read the wrapped element's own
        /// flags and do not check for null.
        /// </summary>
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
        
        [DomainElementInstancePropertyAttribute()]
        public long Id {
            // Returns 0 when no element is wrapped, so a caller cannot tell that case apart from
            // an element whose Id is 0.
            get {
                if ((this.Instance != null)) {
                    return this.Instance.Id;
                }
                return 0;
            }
        }
        
        [DomainElementInstancePropertyAttribute()]
        public long Version {
            // Like Id, this falls back to 0 when Instance is null.
            get {
                if ((this.Instance != null)) {
                    return this.Instance.Version;
                }
                return 0;
            }
        }
        
        [DomainElementInstancePropertyAttribute()]
        public string Name {
            get {
                return this.Instance.Name;
            }
            set {
    this.Instance.Name = value;
            }
        }
        
        [SubsetsAttribute(typeof(IElement), "StereoType")]
        public IStereoType StereoType {
            get {
                return this.Instance.StereoType;
            }
            set {
    this.Instance.StereoType = value;
            }
        }
        
        [SubsetsAttribute(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties {
            get {
                return this.Instance.AllProperties;
            }
        }
        
        /// <summary>
        /// Add and Remove forward to the element's own methods. Any rule about duplicates or
        /// missing items is applied there.
        /// </summary>
        public void AddItemToAllProperties(IProperty item) {
            this.Instance.AddItemToAllProperties(item);
        }
        
        public void RemoveItemFromAllProperties(IProperty item) {
            this.Instance.RemoveItemFromAllProperties(item);
        }
        
        /// <summary>
        /// Loads the remote instance into the wrapper.
        /// </summary>
        public BlockInterface(RiaSession session, IDomainElement instance) {
            // Both arguments are required. A null in either one throws before any field is
            // assigned.
            if ((session == null)) {
                throw new ArgumentNullException("session");
            }
            if ((instance == null)) {
                throw new ArgumentNullException("instance");
            }
            this.RiaSession = session;
            // The stored Instance is the value that EntityService.UnproxyEntity returns for this
            // session, which need not be the same reference that was passed in.
            this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }
        
        /// <summary>
        /// Initializes an empty wrapper instance.
        /// </summary>
        public BlockInterface(RiaSession session) {
            if ((session == null)) {
                throw new ArgumentNullException("session");
            }
            this.RiaSession = session;
            // Builds a new element for a block interface that does not exist in the model yet.
            this.Instance = new IDomainElement();
            // Tags the new element with the same string as FullName. Sibling wrappers find block
            // interfaces by matching this exact string, so an element without the tag will not
            // appear in their lists.
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface";
        }
        
        /// <summary>
        /// Parent package.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual IPackage Package {
            // Returns the parent only when GetParentAs can return it as an IPackage. The Package
            // setter and the ParentAsPattern setter both write the same Instance.Parent, so
            // setting one of them replaces whatever the other set.
            get {
                if ((this.Instance == null)) {
                    return null;
                }
                return this.Instance.GetParentAs<IPackage>();
            }
            set {
                // Setting the value is ignored when no element is wrapped. A null value detaches
                // the element from its parent.
                if ((this.Instance == null)) {
                    return;
                }
                if ((value == null)) {
                    this.Instance.Parent = null;
                }
                else {
                    // Parent is assigned only when it is currently null or not Equals to the new
                    // value, so setting the same package again writes nothing.
                    if (((this.Instance.Parent == null) 
                                || !this.Instance.Parent.Equals(value))) {
                        this.Instance.Parent = value;
                    }
                }
            }
        }
        
        /// <summary>
        /// Diagram nodes that show the interface.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode")]
        public virtual IList<BlockInterfaceNode> BlockInterfaceNodes {
            get {
                // Each call builds a new list holding new wrappers. Adding to or removing from the
                // returned list does not change the model.
                IList<BlockInterfaceNode> entity = new List<BlockInterfaceNode>();
                if ((this.Instance == null)) {
                    return entity;
                }
                foreach (IAbstractDiagramNode instance in
                    this.Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode")) {
                    entity.Add(new BlockInterfaceNode(RiaSession, instance));
                }
                return entity;
            }
        }
        
        /// <summary>
        /// Relationships to standard ports that realize the interface.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesRelationship")]
        public virtual IList<StandardPortRealizesRelationship> StandardPortRealizesRelationships {
            get {
                // Reads the element's Clients and keeps only the dependencies tagged as
                // StandardPortRealizesRelationship. The uses list below filters the same
                // collection by a different subtype.
                IList<StandardPortRealizesRelationship> entity = new List<StandardPortRealizesRelationship>();
                if ((this.Instance == null)) {
                    return entity;
                }
                foreach (IDomainDependency instance in
                    this.Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesRelationship")) {
                    entity.Add(new StandardPortRealizesRelationship(RiaSession, instance));
                }
                return entity;
            }
        }
        
        /// <summary>
        /// Relationships to standard ports that use the interface.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesRelationship")]
        public virtual IList<StandardPortUsesRelationship> StandardPortUsesRelationships {
            get {
                // Same pattern as the realizes list, using the StandardPortUsesRelationship tag,
                // and likewise returns a new list on every call.
                IList<StandardPortUsesRelationship> entity = new List<StandardPortUsesRelationship>();
                if ((this.Instance == null)) {
                    return entity;
                }
                foreach (IDomainDependency instance in
                    this.Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesRelationship")) {
                    entity.Add(new StandardPortUsesRelationship(RiaSession, instance));
                }
                return entity;
            }
        }
        
        /// <summary>
        /// Validates the block interface. Returns a non-empty localized message if validation errors occured.
        /// </summary>
        public override string Validate() {
            // Copies the static delegate into a local once, so a registration change made during
            // the loop does not affect this run.
            Func<RiaSession, BlockInterface, string> actions = ValidationMethod;
            if ((actions != null)) {
                string executionErrors = string.Empty;
                // Each validator in the invocation list is called on its own. Invoking the
                // combined Func directly would return only the last validator's message and lose
                // the others.
                foreach (var deleg in actions.GetInvocationList().Cast<Func<RiaSession, BlockInterface, string>>()) {
                    string error = deleg(RiaSession, this);
                    if (!string.IsNullOrEmpty(error)) {
                        // Non-empty messages are joined with Environment.NewLine and empty ones
                        // are skipped. For example, validators returning "A", "" and "B" give "A"
                        // + NewLine + "B", and validators that all return "" give string.Empty.
                        executionErrors += ((string.IsNullOrEmpty(executionErrors) ? "" : System.Environment.NewLine)
                                    + error);
                    }
                }
                return executionErrors;
            }
            return string.Empty;
        }
        
        /// <summary>
        /// Executed when entity is validated.
        /// Return a non-empty localized message if validation fails.
        /// </summary>
        public static Func<RiaSession, BlockInterface, string> ValidationMethod {
            get {
                // The setter is private, so callers change validators only through
                // AddValidationMethod and RemoveValidationMethod.
                return _validationMethod;
            }
            private set {
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        
        /// <summary>
        /// A description of the block interface.
        /// </summary>
        [DomainElementPropertyAttribute()]
        [LargeTextFormatAttribute("RTF")]
        public string Description {
            get {
                // Returns "" both when no Description property record exists and when its RTF
                // value is null.
                string retVal = "";
                IDomainElementProperty domainProp = 
                    this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if ((domainProp != null)
                            && (domainProp.ValueAsRtf != null)) {
                    retVal = domainProp.ValueAsRtf;
                }
                return retVal;
            }
            set {
                // Finds the first property record named "Description". If there is none, it
                // creates one, links it to the element through DomainElement, and always notifies,
                // even when the value is null or empty.
                IDomainElementProperty domainProp = 
                    this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if ((domainProp == null)) {
                    domainProp = new IDomainElementProperty();
                    domainProp.PropertyName = "Description";
                    domainProp.DomainElement = this.Instance;
                    domainProp.ValueAsRtf = value;
                    this.EntityUpdated("Description");
                    this.Instance.Touch();
                }
                else {
                    // Updates an existing record only when the string value differs, so setting
                    // the same text again raises no update hook and does not call Touch.
                    if ((domainProp.ValueAsRtf != value)) {
                        domainProp.ValueAsRtf = value;
                        // EntityUpdated runs the registered update hooks with "Description" before
                        // Touch is called on the element.
                        this.EntityUpdated("Description");
                        this.Instance.Touch();
                    }
                }
            }
        }
        
        /// <summary>
        /// Block interface's parent block interfaces.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")]
        public virtual IList<GeneralisationRelationship> ChildGeneralisationRelationships {
            get {
                // Reads the element's Dependencies, while SubBlockInterfaces reads Clients and
                // SuperBlockInterfaces reads Servers. All three keep only dependencies tagged as
                // GeneralisationRelationship, and the collection chosen decides which direction is
                // listed.
                IList<GeneralisationRelationship> entity = new List<GeneralisationRelationship>();
                if ((this.Instance == null)) {
                    return entity;
                }
                foreach (IDomainDependency instance in
                    this.Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")) {
                    entity.Add(new GeneralisationRelationship(RiaSession, instance));
                }
                return entity;
            }
        }
        
        /// <summary>
        /// Block interface's child block interfaces.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")]
        public virtual IList<GeneralisationRelationship> SubBlockInterfaces {
            get {
                // Uses the same wrapper type as ChildGeneralisationRelationships. Only the source
                // collection, Clients, is different.
                IList<GeneralisationRelationship> entity = new List<GeneralisationRelationship>();
                if ((this.Instance == null)) {
                    return entity;
                }
                foreach (IDomainDependency instance in
                    this.Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")) {
                    entity.Add(new GeneralisationRelationship(RiaSession, instance));
                }
                return entity;
            }
        }
        
        /// <summary>
        /// Block interface's super block interfaces.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")]
        public virtual IList<GeneralisationRelationship> SuperBlockInterfaces {
            get {
                // Reads Servers, so it lists generalisations in which this element is on the
                // server side.
                IList<GeneralisationRelationship> entity = new List<GeneralisationRelationship>();
                if ((this.Instance == null)) {
                    return entity;
                }
                foreach (IDomainDependency instance in
                    this.Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")) {
                    entity.Add(new GeneralisationRelationship(RiaSession, instance));
                }
                return entity;
            }
        }
        
        /// <summary>
        /// Executed when entity is updated.
        /// </summary>
        public override void EntityUpdated(string propertyName) {
            // Reads the static hook once and invokes every registered action in the order they
            // were added. If one action throws, the actions after it do not run.
            Action<RiaSession, BlockInterface, string> actions = UpdatedMethod;
            if ((actions != null)) {
                actions(RiaSession, this, propertyName);
            }
        }
        
        /// <summary>
        /// Executed when entity is updated.
        /// </summary>
        public static Action<RiaSession, BlockInterface, string> UpdatedMethod {
            get {
                // Update hooks receive the session, this wrapper and the name of the property that
                // changed.
                return _updatedMethod;
            }
            private set {
                Interlocked.Exchange(ref _updatedMethod, value);
            }
        }
        
        /// <summary>
        /// Executed before entity is deleted.
        /// </summary>
        public override void EntityDeleted() {
            // Runs the registered delete hooks on this wrapper. The base class decides when this
            // is called.
            Action<RiaSession, BlockInterface> actions = DeletedMethod;
            if ((actions != null)) {
                actions(RiaSession, this);
            }
        }
        
        /// <summary>
        /// Executed before entity is deleted.
        /// </summary>
        public static Action<RiaSession, BlockInterface> DeletedMethod {
            get {
                return _deletedMethod;
            }
            private set {
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }
        
        /// <summary>
        /// Adds a validation method that is exectued on the entity wrapper when it is validated.
        /// In case of validation errors it return a non-empty localized message.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, BlockInterface, string> validationMethod) {
            // Delegate.Combine appends to the current list, and a null existing list just yields
            // the new delegate. Adding the same delegate twice makes it run twice in each
            // Validate.
            ValidationMethod = (Func<RiaSession, BlockInterface, string>)(Delegate.Combine(ValidationMethod, validationMethod));
        }
        
        /// <summary>
        /// Removes a validation method that is executed on the entity wrapper when it is validated.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, BlockInterface, string> validationMethod) {
            // Delegate.Remove takes out the last matching occurrence. When the last one is removed
            // the property becomes null, and Validate then returns string.Empty.
            ValidationMethod = (Func<RiaSession, BlockInterface, string>)(Delegate.Remove(ValidationMethod, validationMethod));
        }

        /// <summary>
        /// Add a method that is executed when entity is updated.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, BlockInterface, string> updatedMethod) {
            // Appends an update hook. Every BlockInterface wrapper calls it on EntityUpdated and
            // InvokeUpdatedMethods.
            UpdatedMethod = (Action<RiaSession, BlockInterface, string>)(Delegate.Combine(UpdatedMethod, updatedMethod));
        }

        /// <summary>
        /// Remove a method that is executed when entity is updated.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<RiaSession, BlockInterface, string> updatedMethod) {
            // Removes one matching update hook. Removing a delegate that was never added leaves
            // the list unchanged.
            UpdatedMethod = (Action<RiaSession, BlockInterface, string>)(Delegate.Remove(UpdatedMethod, updatedMethod));
        }
        
        /// <summary>
        /// Executed when block interface is saved (after submit).
        /// </summary>
        public override void EntitySaved() {
            // Runs the saved hooks with the same snapshot-then-invoke pattern as the other
            // lifecycle methods.
            Action<RiaSession, BlockInterface> actions = SavedMethod;
            if ((actions != null)) {
                actions(RiaSession, this);
            }
        }
        
        /// <summary>
        /// Executed when block interface is saved (after submit).
        /// </summary>
        public static Action<RiaSession, BlockInterface> SavedMethod {
            get {
                return _savedMethod;
            }
            private set {
                Interlocked.Exchange(ref _savedMethod, value);
            }
        }
        
        /// <summary>
        /// Add a method that is executed when block interface is saved (after submit).
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, BlockInterface> savedMethod) {
            // Appends a saved hook that all wrappers of this type share.
            SavedMethod = (Action<RiaSession, BlockInterface>)(Delegate.Combine(SavedMethod, savedMethod));
        }
        
        /// <summary>
        /// Remove a method that is executed when block interface is saved (after submit).
        /// </summary>
        public static void RemoveSavedMethod(Action<RiaSession, BlockInterface> savedMethod) {
            // Removes one occurrence of the given saved hook.
            SavedMethod = (Action<RiaSession, BlockInterface>)(Delegate.Remove(SavedMethod, savedMethod));
        }
        
        /// <summary>
        /// Add a method that is executed before block interface is deleted.
        /// </summary>
        public static void AddDeletedMethod(Action<RiaSession, BlockInterface> deletedMethod) {
            // Appends a delete hook, which EntityDeleted invokes.
            DeletedMethod = (Action<RiaSession, BlockInterface>)(Delegate.Combine(DeletedMethod, deletedMethod));
        }
        
        /// <summary>
        /// Remove a method that is executed before block interface is deleted.
        /// </summary>
        public static void RemoveDeletedMethod(Action<RiaSession, BlockInterface> deletedMethod) {
            // Removes one occurrence of the given delete hook.
            DeletedMethod = (Action<RiaSession, BlockInterface>)(Delegate.Remove(DeletedMethod, deletedMethod));
        }
        
        /// <summary>
        /// Executed when entity updates its entity status based on events published to the session.
        /// </summary>
        public static Action<RiaSession, BlockInterface> EntityLifecycleUpdatedMethod {
            // This hook is shared like the others but has its own field, so it is separate from
            // the update hooks.
            get {
                return _entityLifecycleUpdatedMethod;
            }
            private set {
                Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }
        
        /// <summary>
        /// Add a method that is executed when entity updates its entity status based on events published to the session.
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, BlockInterface> entityLifecycleUpdatedMethod) {
            // Appends a lifecycle hook, which EntityLifecycleUpdated invokes.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, BlockInterface>)(Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod));
        }
        
        /// <summary>
        /// Remove a method that is executed when entity updates its entity status based on events published to the session.
        /// </summary>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, BlockInterface> entityLifecycleUpdatedMethod) {
            // Removes one occurrence of the given lifecycle hook.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, BlockInterface>)(Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod));
        }
        
        /// <summary>
        /// Executed when entity updates its entity status based on events published to the session.
        /// </summary>
        public override void EntityLifecycleUpdated() {
            // Runs the lifecycle hooks with the session and this wrapper. If none are registered,
            // nothing happens.
            Action<RiaSession, BlockInterface> actions = EntityLifecycleUpdatedMethod;
            if ((actions != null)) {
                actions(RiaSession, this);
            }
        }
        
        /// <summary>
        /// Operation that the interface defines.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceOperation")]
        public virtual IList<BlockInterfaceOperation> Operations {
            get {
                // No OfType step is needed because DomainElements already holds IDomainElement.
                // Only children tagged as BlockInterfaceOperation are wrapped.
                IList<BlockInterfaceOperation> entity = new List<BlockInterfaceOperation>();
                if ((this.Instance == null)) {
                    return entity;
                }
                foreach (IDomainElement instance in
                    this.Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceOperation")) {
                    entity.Add(new BlockInterfaceOperation(RiaSession, instance));
                }
                return entity;
            }
        }
        
        /// <summary>
        /// Identifier of the block interface.
        /// </summary>
        [DomainElementPropertyAttribute()]
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        public string Identifier {
            get {
                // Mirrors Description but reads ValueAsString. It returns "" when the record is
                // missing or its value is null.
                string retVal = "";
                IDomainElementProperty domainProp = 
                    this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
                if ((domainProp != null)
                            && (domainProp.ValueAsString != null)) {
                    retVal = domainProp.ValueAsString;
                }
                return retVal;
            }
            set {
                // Follows the same create-or-compare rule as Description. A new "Identifier"
                // record always triggers the update hooks and Touch, and an existing one does so
                // only when the string changes.
                IDomainElementProperty domainProp = 
                    this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
                if ((domainProp == null)) {
                    domainProp = new IDomainElementProperty();
                    domainProp.PropertyName = "Identifier";
                    domainProp.DomainElement = this.Instance;
                    domainProp.ValueAsString = value;
                    this.EntityUpdated("Identifier");
                    this.Instance.Touch();
                }
                else {
                    if ((domainProp.ValueAsString != value)) {
                        domainProp.ValueAsString = value;
                        this.EntityUpdated("Identifier");
                        this.Instance.Touch();
                    }
                }
            }
        }
        
        /// <summary>
        /// Runs the update hooks for a named property without changing any value. The
        /// null-conditional call does nothing when no hooks are registered.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName) {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
        
        /// <summary>
        /// Pattern where this interface is owned, if interface is owned by a pattern.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual Pattern ParentAsPattern {
            // Returns the parent only when it can be taken as a Pattern. It reads and writes the
            // same Instance.Parent as Package.
            get {
                if ((this.Instance == null)) {
                    return null;
                }
                return this.Instance.GetParentAs<Pattern>();
            }
            set {
                // Follows the same rules as the Package setter: it is ignored without an element,
                // null detaches the parent, and an equal parent is not reassigned.
                if ((this.Instance == null)) {
                    return;
                }
                if ((value == null)) {
                    this.Instance.Parent = null;
                }
                else {
                    if (((this.Instance.Parent == null) 
                                || !this.Instance.Parent.Equals(value))) {
                        this.Instance.Parent = value;
                    }
                }
            }
        }
        
        /// <summary>
        /// Block Interface description in its plain text.
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
        public string DescriptionAsPlainText {
            get {
                // Converts the stored "Description" value to plain text through the element
                // extension, and yields null when no element is wrapped.
                return this.Instance?.GetDomainPropertyValueAsPlainText("Description");
            }
        }
    }
}
