/*
 * Wraps a generic domain element so it can be handled as a typed form-settings entity. Name,
 * stereotype, properties, owner and referenced form pass straight through to the wrapped element.
 * The layout and filter values are stored as named property rows on that element and are read or
 * written by matching the property name. Validation, update, save, delete and lifecycle hooks are
 * static delegate chains shared by every instance, and the overridden Entity* methods run them
 * with the instance's own session. Each typed setter writes the row first, then raises the update
 * chain, then touches the element, so update handlers already see the new value.
 */
#pragma warning disable 108
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers
{
    [DomainEntityWrapper(typeof(IDomainElement))]
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
    [RemovableEntity(RemovableEntityKind.RemovableEntity, SemanticElementReferenceKind.None)]
    public class FormSettings: AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Static, so one chain of handlers serves every FormSettings in every session. The session
        /// reaches a handler only as the first argument at call time, never through the field
        /// itself.
        /// </summary>
        static Func<RiaSession, FormSettings, string> _validationMethod;
        static Action<RiaSession, FormSettings, string> _updatedMethod;
        static Action<RiaSession, FormSettings> _savedMethod;
        static Action<RiaSession, FormSettings> _deletedMethod;
        static Action<RiaSession, FormSettings> _entityLifecycleUpdatedMethod;
        /// <summary>
        /// Set once by either constructor and never null afterwards. It is the session passed to
        /// every handler invocation.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// The wrapped element that every value is read from and written to. The constructors set
        /// it, and most members below dereference it without checking for null.
        /// </summary>
        public IDomainElement Instance { get; private set; }
        public override Object GetInstance() { return this.Instance; }
        public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }
        public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
        public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }
        [DomainElementInstanceProperty()]
        public long Id {
            // Yields 0 when no element is wrapped, whereas Name, the typed settings and the other
            // pass-through members dereference Instance directly.
            get { return ((Instance != null)? Instance.Id : 0L); }
        }
        [DomainElementInstanceProperty()]
        public long Version {
            get { return ((Instance != null)? Instance.Version : 0L); }
        }
        public override String Validate()
        {
            // A null chain means no validators are registered, which also happens once the last
            // one is removed. That case returns an empty string.
            if (ValidationMethod != null)
            {
                String message = string.Empty;
                // Each validator is called separately so that all of their messages are kept.
                // Invoking the chain directly would return only the last validator's result.
                foreach (Func<RiaSession, FormSettings, String> validationMethod in ValidationMethod.GetInvocationList())
                {
                    // A newline is added only once the message is already non-empty. For results
                    // "A", "" and "B" the steps are "A", then "A" plus a newline, then "A",
                    // newline, newline, "B". A leading empty result adds nothing.
                    message += (String.IsNullOrEmpty(message) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
                }
                return message;
            }
            return String.Empty;
        }
        public static Func<RiaSession, FormSettings, String> ValidationMethod {
            get { return _validationMethod; }
            // Private, so the chain changes only through the Add and Remove methods.
            // Interlocked.Exchange swaps the stored reference in one step.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }
        public static void AddValidationMethod(Func<RiaSession, FormSettings, String> validationMethod)
        {
            // Combine returns the new handler alone when the current chain is null. Registering
            // the same handler twice makes it run twice.
            ValidationMethod = (Func<RiaSession, FormSettings, String>)Func<RiaSession, FormSettings, String>.Combine(ValidationMethod, validationMethod);
        }
        public static void RemoveValidationMethod(Func<RiaSession, FormSettings, String> validationMethod)
        {
            // Remove takes out the last matching occurrence and leaves the chain unchanged if the
            // handler is absent. Removing the only handler yields null.
            ValidationMethod = (Func<RiaSession, FormSettings, String>)Func<RiaSession, FormSettings, String>.Remove(ValidationMethod, validationMethod);
        }
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                // Runs every registered handler in the order it was added. An exception thrown by
                // one handler stops the handlers after it.
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }
        public static Action<RiaSession, FormSettings, string> UpdatedMethod {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }
        public static void AddUpdatedMethod(Action<RiaSession, FormSettings, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, FormSettings, string>)Action<RiaSession, FormSettings, string>.Combine(UpdatedMethod, updatedMethod);
        }
        public static void RemoveUpdatedMethod(Action<RiaSession, FormSettings, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, FormSettings, string>)Action<RiaSession, FormSettings, string>.Remove(UpdatedMethod, updatedMethod);
        }
        public override void EntitySaved()
        {
            // Does nothing when no save handler is registered.
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }
        public static Action<RiaSession, FormSettings> SavedMethod {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }
        public static void AddSavedMethod(Action<RiaSession, FormSettings> savedMethod)
        {
            SavedMethod = (Action<RiaSession, FormSettings>)Action<RiaSession, FormSettings>.Combine(SavedMethod, savedMethod);
        }
        public static void RemoveSavedMethod(Action<RiaSession, FormSettings> savedMethod)
        {
            SavedMethod = (Action<RiaSession, FormSettings>)Action<RiaSession, FormSettings>.Remove(SavedMethod, savedMethod);
        }
        public override void EntityDeleted()
        {
            // Does nothing when no delete handler is registered.
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }
        public static Action<RiaSession, FormSettings> DeletedMethod {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }
        public static void AddDeletedMethod(Action<RiaSession, FormSettings> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, FormSettings>)Action<RiaSession, FormSettings>.Combine(DeletedMethod, deletedMethod);
        }
        public static void RemoveDeletedMethod(Action<RiaSession, FormSettings> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, FormSettings>)Action<RiaSession, FormSettings>.Remove(DeletedMethod, deletedMethod);
        }
        /// <summary>
        /// Has no dedicated field initializer. The chain starts out null, like the others, until a
        /// handler is added.
        /// </summary>
        public static Action<RiaSession, FormSettings> EntityLifecycleUpdatedMethod {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, FormSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, FormSettings>)Action<RiaSession, FormSettings>.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, FormSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, FormSettings>)Action<RiaSession, FormSettings>.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        public override void EntityLifecycleUpdated()
        {
            // Does nothing when no lifecycle handler is registered. Otherwise each handler
            // receives this instance's session.
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }
        [DomainElementInstanceProperty()]
        public string Name {
            // A plain pass-through to the element. Unlike the typed settings below, it raises no
            // update chain and does not touch the element.
            get { return this.Instance.Name; }
            set { this.Instance.Name = value; }
        }
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType {
            get { return this.Instance.StereoType; }
            set { this.Instance.StereoType = value; }
        }
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties {
            get { return this.Instance.AllProperties; }
        }
        /// <summary>
        /// Both methods delegate to the wrapped element, and the read-only AllProperties above
        /// reflects the result.
        /// </summary>
        public void AddItemToAllProperties(IProperty item) {  this.Instance.AddItemToAllProperties(item); }
        public void RemoveItemFromAllProperties(IProperty item) {  this.Instance.RemoveItemFromAllProperties(item); }
        public FormSettings(RiaSession session)
        {
            // Both constructors reject a null session before anything else is assigned.
            if (session == null) throw new ArgumentNullException("session");
            this.RiaSession = session;
            this.Instance = new IDomainElement();
            // A fresh element is stamped with this wrapper's full type name as its subtype.
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.FormsComponent.FormsEntityWrappers.FormSettings";
        }
        public FormSettings(RiaSession session, IDomainElement instance)
        {
            if (session == null) throw new ArgumentNullException("session");
            if (instance == null) throw new ArgumentNullException("instance");
            this.RiaSession = session;
            // A supplied element is unproxied through the session before it is stored. Its subtype
            // name is left as it is.
            this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }
        [DomainElementProperty()]
        [LargeTextFormat("XML")]
        public string TabPositions {
            get {
                String result = "";
                // FirstOrDefault takes the first row with this exact, case-sensitive name. Any
                // later rows with the same name are never read.
                IDomainElementProperty domainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TabPositions");
                // A missing row or a null stored string both read as an empty string, so callers
                // never receive null here.
                if (domainElementProperty != null && domainElementProperty.ValueAsString != null) {
                    result = domainElementProperty.ValueAsString;
                }
                return result;
            }
            set {
                IDomainElementProperty domainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TabPositions");
                // On the first write no row exists yet. The setter builds one, links it to the
                // element, stores the value, notifies and touches, then returns before any
                // comparison runs.
                if (domainElementProperty == null) {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "TabPositions";
                    domainElementProperty.DomainElement = Instance;
                    domainElementProperty.ValueAsString = value;
                    // Notifying after the assignment means update handlers read the new text
                    // through the getter.
                    this.EntityUpdated("TabPositions");
                    this.Instance.Touch();
                    return;
                }
                // String inequality compares content. Writing "<a/>" over a stored "<a/>" raises
                // no update and does not touch the element.
                if (domainElementProperty.ValueAsString != value)
                {
                    domainElementProperty.ValueAsString = value;
                    this.EntityUpdated("TabPositions");
                    this.Instance.Touch();
                }
            }
        }
        [Subsets(typeof(IElement), "Owner")]
        public virtual DatabaseUser DatabaseUser {
            get {
                if (this.Instance == null) return null;
                // Owner is read as the element's parent, cast through GetParentAs. A missing
                // element gives null.
                return this.Instance.GetParentAs<DatabaseUser>();
            }
            set {
                if (this.Instance != null)
                {
                    if (value == null)
                    {
                        // Assigning null detaches the element from its parent.
                        this.Instance.Parent = null;
                    }
                    else
                    {
                        // The parent is reassigned only when it is absent or not equal to the new
                        // user, so an equal value leaves the element as it is.
                        if ((this.Instance.Parent == null) || !(this.Instance.Parent.Equals(value)))
                        {
                            this.Instance.Parent = value;
                        }
                    }
                }
            }
        }
        [Subsets(typeof(IElement), "ReferencedElement")]
        public virtual Form Form {
            get {
                if (this.Instance == null) return null;
                // The form is the element's referenced element, read through
                // GetReferencedElementAs.
                return this.Instance.GetReferencedElementAs<Form>();
            }
            set {
                if (this.Instance != null)
                {
                    if (value == null)
                    {
                        this.Instance.ReferencedElement = null;
                    }
                    else
                    {
                        // As with the owner, the referenced element is replaced only when it is
                        // absent or different.
                        if ((this.Instance.ReferencedElement == null) || !(this.Instance.ReferencedElement.Equals(value)))
                        {
                            this.Instance.ReferencedElement = value;
                        }
                    }
                }
            }
        }
        [DomainElementProperty()]
        [LargeTextFormat("XML")]
        public string ListViewSettings {
            get {
                String result = "";
                // Follows the same lookup-by-name pattern as TabPositions, but with its own row
                // name.
                IDomainElementProperty domainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ListViewSettings");
                if (domainElementProperty != null && domainElementProperty.ValueAsString != null) {
                    result = domainElementProperty.ValueAsString;
                }
                return result;
            }
            set {
                IDomainElementProperty domainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ListViewSettings");
                if (domainElementProperty == null) {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "ListViewSettings";
                    domainElementProperty.DomainElement = Instance;
                    domainElementProperty.ValueAsString = value;
                    // The property name passed to the handlers matches the row name, so handlers
                    // can branch on it.
                    this.EntityUpdated("ListViewSettings");
                    this.Instance.Touch();
                    return;
                }
                if (domainElementProperty.ValueAsString != value)
                {
                    domainElementProperty.ValueAsString = value;
                    this.EntityUpdated("ListViewSettings");
                    this.Instance.Touch();
                }
            }
        }
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string QueryInstanceFilterConditions {
            get {
                String result = "";
                IDomainElementProperty domainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "QueryInstanceFilterConditions");
                // This value is held in the RTF slot, not the plain string slot. A row that has
                // text only in the other slot reads as an empty string.
                if (domainElementProperty != null && domainElementProperty.ValueAsRtf != null) {
                    result = domainElementProperty.ValueAsRtf;
                }
                return result;
            }
            set {
                IDomainElementProperty domainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "QueryInstanceFilterConditions");
                if (domainElementProperty == null) {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "QueryInstanceFilterConditions";
                    domainElementProperty.DomainElement = Instance;
                    // The new row carries the value only in ValueAsRtf.
                    domainElementProperty.ValueAsRtf = value;
                    this.EntityUpdated("QueryInstanceFilterConditions");
                    this.Instance.Touch();
                    return;
                }
                // The comparison looks only at the RTF slot.
                if (domainElementProperty.ValueAsRtf != value)
                {
                    domainElementProperty.ValueAsRtf = value;
                    this.EntityUpdated("QueryInstanceFilterConditions");
                    this.Instance.Touch();
                }
            }
        }
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Has the same effect as EntityUpdated, written with the null-conditional form. A null
            // chain is skipped.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
        [DomainElementProperty()]
        public long Height {
            get {
                long result = 0L;
                // A missing row or a row without a long value both read as 0.
                IDomainElementProperty domainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Height");
                if (domainElementProperty != null)
                {
                    if (domainElementProperty.ValueAsLong.HasValue) {
                        result = domainElementProperty.ValueAsLong.Value;
                    }
                }
                return result;
            }
            set {
                IDomainElementProperty domainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Height");
                if (domainElementProperty == null) {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "Height";
                    domainElementProperty.DomainElement = Instance;
                    // Creating a row always notifies, even when the value is 0.
                    domainElementProperty.ValueAsLong = value;
                    this.EntityUpdated("Height");
                    this.Instance.Touch();
                    return;
                }
                // The stored value is a nullable long. A row holding null compared with 0 counts
                // as different, so setting 0 writes the value and raises an update.
                if (domainElementProperty.ValueAsLong != value)
                {
                    domainElementProperty.ValueAsLong = value;
                    this.EntityUpdated("Height");
                    this.Instance.Touch();
                }
            }
        }
        [DomainElementProperty()]
        public long Width {
            get {
                long result = 0L;
                // Width uses the same numeric pattern as Height under the row name "Width".
                IDomainElementProperty domainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Width");
                if (domainElementProperty != null)
                {
                    if (domainElementProperty.ValueAsLong.HasValue) {
                        result = domainElementProperty.ValueAsLong.Value;
                    }
                }
                return result;
            }
            set {
                IDomainElementProperty domainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Width");
                if (domainElementProperty == null) {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "Width";
                    domainElementProperty.DomainElement = Instance;
                    domainElementProperty.ValueAsLong = value;
                    this.EntityUpdated("Width");
                    this.Instance.Touch();
                    return;
                }
                // An unchanged width is neither notified nor touched.
                if (domainElementProperty.ValueAsLong != value)
                {
                    domainElementProperty.ValueAsLong = value;
                    this.EntityUpdated("Width");
                    this.Instance.Touch();
                }
            }
        }
        [DomainElementProperty()]
        public long WebClientWidth {
            get {
                long result = 0L;
                // The web client width keeps its own row, separate from Width.
                IDomainElementProperty domainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WebClientWidth");
                if (domainElementProperty != null)
                {
                    if (domainElementProperty.ValueAsLong.HasValue) {
                        result = domainElementProperty.ValueAsLong.Value;
                    }
                }
                return result;
            }
            set {
                IDomainElementProperty domainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WebClientWidth");
                if (domainElementProperty == null) {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "WebClientWidth";
                    domainElementProperty.DomainElement = Instance;
                    domainElementProperty.ValueAsLong = value;
                    this.EntityUpdated("WebClientWidth");
                    this.Instance.Touch();
                    return;
                }
                // Only an actual change raises the update chain and touches the element.
                if (domainElementProperty.ValueAsLong != value)
                {
                    domainElementProperty.ValueAsLong = value;
                    this.EntityUpdated("WebClientWidth");
                    this.Instance.Touch();
                }
            }
        }
        [DomainElementProperty()]
        public long WebClientHeight {
            get {
                long result = 0L;
                // The web client height keeps its own row, separate from Height.
                IDomainElementProperty domainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WebClientHeight");
                if (domainElementProperty != null)
                {
                    if (domainElementProperty.ValueAsLong.HasValue) {
                        result = domainElementProperty.ValueAsLong.Value;
                    }
                }
                return result;
            }
            set {
                IDomainElementProperty domainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WebClientHeight");
                if (domainElementProperty == null) {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "WebClientHeight";
                    domainElementProperty.DomainElement = Instance;
                    domainElementProperty.ValueAsLong = value;
                    this.EntityUpdated("WebClientHeight");
                    this.Instance.Touch();
                    return;
                }
                // A null stored value compared with any assigned height counts as a change.
                if (domainElementProperty.ValueAsLong != value)
                {
                    domainElementProperty.ValueAsLong = value;
                    this.EntityUpdated("WebClientHeight");
                    this.Instance.Touch();
                }
            }
        }
        [DomainElementProperty()]
        public bool IsMaximized {
            get {
                bool result = false;
                // A missing row or a row without a bool value both read as false.
                IDomainElementProperty domainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsMaximized");
                if (domainElementProperty != null)
                {
                    if (domainElementProperty.ValueAsBool.HasValue) {
                        result = domainElementProperty.ValueAsBool.Value;
                    }
                }
                return result;
            }
            set {
                IDomainElementProperty domainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsMaximized");
                if (domainElementProperty == null) {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "IsMaximized";
                    domainElementProperty.DomainElement = Instance;
                    domainElementProperty.ValueAsBool = value;
                    this.EntityUpdated("IsMaximized");
                    this.Instance.Touch();
                    return;
                }
                // Nullable comparison means a stored null differs from false. Setting false on
                // such a row writes the value and notifies.
                if (domainElementProperty.ValueAsBool != value)
                {
                    domainElementProperty.ValueAsBool = value;
                    this.EntityUpdated("IsMaximized");
                    this.Instance.Touch();
                }
            }
        }
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string QueryInstanceFilterConditionsAsPlainText {
            // Returns null instead of throwing when no element is wrapped. The conversion works
            // from the row named "QueryInstanceFilterConditions".
            get { return this.Instance?.GetDomainPropertyValueAsPlainText("QueryInstanceFilterConditions"); }
        }
        [DomainElementProperty()]
        public bool WebClientIsMaximized {
            get {
                bool result = false;
                // Kept in its own row, separate from IsMaximized, and defaults to false.
                IDomainElementProperty domainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WebClientIsMaximized");
                if (domainElementProperty != null)
                {
                    if (domainElementProperty.ValueAsBool.HasValue) {
                        result = domainElementProperty.ValueAsBool.Value;
                    }
                }
                return result;
            }
            set {
                IDomainElementProperty domainElementProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "WebClientIsMaximized");
                if (domainElementProperty == null) {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "WebClientIsMaximized";
                    domainElementProperty.DomainElement = Instance;
                    domainElementProperty.ValueAsBool = value;
                    this.EntityUpdated("WebClientIsMaximized");
                    this.Instance.Touch();
                    return;
                }
                // A change raises the update chain with "WebClientIsMaximized" and then touches
                // the element.
                if (domainElementProperty.ValueAsBool != value)
                {
                    domainElementProperty.ValueAsBool = value;
                    this.EntityUpdated("WebClientIsMaximized");
                    this.Instance.Touch();
                }
            }
        }
    }
}
