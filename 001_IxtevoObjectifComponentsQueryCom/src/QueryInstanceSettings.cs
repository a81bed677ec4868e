/*
 * Wraps a generic domain element as a typed settings object owned by a user, keeping a query
 * instance identifier and two grid settings strings as named properties on that element. The
 * session-only constructor creates a fresh element stamped with this type's subtype name, which is
 * the string the user extension lookup filters on; the other constructor wraps an existing element
 * after unproxying it. String setters write through, then raise the update hook and touch the
 * element only on change. Validation, update, save, delete and lifecycle hooks are static
 * multicast delegates shared by all instances, receiving the session and the wrapper at call time.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers
{
    /// <summary>
    /// These attributes register this type as a wrapper over IDomainElement, removable through a
    /// foreign-key reference and carrying a no-access query restriction.
    /// </summary>
    [DomainEntityWrapper(typeof(IDomainElement))]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    [RemovableEntity(RemovableEntityKind.RemovableEntity, SemanticElementReferenceKind.ForeignKey)]
    public class QueryInstanceSettings : AbstractDomainEntityWrapper
    {
        #region EntityWrapper

        /// <summary>
        /// The session is given at construction and is passed to every static hook, so shared
        /// handlers know which session the wrapper belongs to.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// This is the wrapped element: every persisted value of this wrapper lives on it, and both
        /// constructors set it.
        /// </summary>
        public IDomainElement Instance { get; private set; }

        /// <summary>
        /// Gets the wrapped instance.
        /// </summary>
        /// <returns></returns>
        public override object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        /// Indicates wether the wrapped instance is transient.
        /// </summary>
        public override bool IsEntityTransient
        {
            // The transient, persistent and deleted flags delegate straight to the wrapped
            // element, so they change as soon as the element's state does.
            get { return this.Instance.IsEntityTransient; }
        }

        /// <summary>
        /// Indicates wether the wrapped instance is persistent.
        /// </summary>
        public override bool IsEntityPersistent
        {
            get { return this.Instance.IsEntityPersistent; }
        }

        /// <summary>
        /// Indicates wether the wrapped instance is deleted.
        /// </summary>
        public override bool IsEntityDeleted
        {
            get { return this.Instance.IsEntityDeleted; }
        }
        #endregion
	
        // Generic properties

        [DomainElementInstanceProperty]
        public Int64 Id
        {
            // Id and Version fall back to 0 when no element is wrapped instead of throwing.
            get { return this.Instance == null ? 0 : this.Instance.Id; } 
        }

        [DomainElementInstanceProperty]
        public Int64 Version
        {
            get { return this.Instance == null ? 0 : this.Instance.Version; }
        }

        #region Validation method
        /// <summary>
        /// Validates this object. 
        /// </summary>
        /// <returns>Empty string or error message.</returns>
        public override string Validate()
        {
            // With no registered validators the object counts as valid, and an empty string is
            // returned.
            if (ValidationMethod != null)
            {
                var validationMessage = String.Empty;
                // Each registered validator is called separately in registration order, so one
                // failure message does not hide the others.
                foreach (var func in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, QueryInstanceSettings, string>>())
                {
                    var message = func(this.RiaSession, this);
                    // Empty or null results are skipped and the rest are joined with line breaks.
                    // For validators returning "A", "" and "B", the result is "A" + NewLine + "B",
                    // with no leading or trailing break.
                    if (!String.IsNullOrEmpty(message))
                        validationMessage += (String.IsNullOrEmpty(validationMessage) ? "" : Environment.NewLine) + message;
                }

                return validationMessage;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// The field is static, so one validator list is shared by all instances in the process,
        /// whichever session they belong to.
        /// </summary>
        private static Func<RiaSession, QueryInstanceSettings, string> _validationMethod;
        /// <summary>
        /// Validation method.
        /// </summary>
        public static Func<RiaSession, QueryInstanceSettings, string> ValidationMethod
        {
            get 
            { 
                return _validationMethod; 
            }
            private set
            {
                // The private setter swaps the reference with Interlocked.Exchange, and the Add
                // and Remove methods are the only public way to change it.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Set a custom method to do a validation on this object.
        /// </summary>
        /// <param name="validationMethod">Custom validation method.</param>
        public static void AddValidationMethod(Func<RiaSession, QueryInstanceSettings, string> validationMethod)
        {
            // += combines the new delegate onto the existing list, so adding the same delegate
            // twice makes it run twice.
            ValidationMethod += validationMethod;
        }

        /// <summary>
        /// Remove a custom validation method.
        /// </summary>        
        /// <param name="validationMethod">Custom validation method.</param>
        public static void RemoveValidationMethod(Func<RiaSession, QueryInstanceSettings, string> validationMethod)
        {
            // -= removes the last matching occurrence, and removing one that is not registered
            // leaves the list unchanged. Removing the only one leaves null, which Validate treats
            // as no validators.
            ValidationMethod -= validationMethod;
        }

        #endregion

        #region Updated method

        public override void EntityUpdated(string propertyName)
        {
            // The property setters below raise this with the changed property's name, before the
            // element is touched.
            if (UpdatedMethod != null)
                UpdatedMethod(this.RiaSession, this, propertyName);
        }

        /// <summary>
        /// Shared update handlers are managed like the validators, and null means none are
        /// registered.
        /// </summary>
        private static Action<RiaSession, QueryInstanceSettings, string> _updatedMethod;

        /// <summary>
        /// Updated method.
        /// </summary>
        public static Action<RiaSession, QueryInstanceSettings, string> UpdatedMethod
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
        /// Set a custom method to do operations when wrapper was updated.
        /// </summary>        
        /// <param name="updatedMethod">Custom updated method.</param>
        public static void AddUpdatedMethod(Action<RiaSession, QueryInstanceSettings, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        /// <summary>
        /// Remove a custom updated method.
        /// </summary>
        /// <param name="updatedMethod">Custom updated method.</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, QueryInstanceSettings, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        #endregion

        #region Saved method

        public override void EntitySaved()
        {
            // Calls every registered save handler with this wrapper's session; nothing happens
            // when none are registered.
            if (SavedMethod != null)
                SavedMethod(this.RiaSession, this);
        }

        private static Action<RiaSession, QueryInstanceSettings> _savedMethod;

        /// <summary>
        /// Saved method.
        /// </summary>
        public static Action<RiaSession, QueryInstanceSettings> SavedMethod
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
        /// Set a custom method to do operations when wrapper was saved.
        /// </summary>
        /// <param name="savedMethod">Custom saved method.</param>
        public static void AddSavedMethod(Action<RiaSession, QueryInstanceSettings> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        /// <summary>
        /// Remove a custom saved method.
        /// </summary>                
        /// <param name="savedMethod">Custom saved method.</param>
        public static void RemoveSavedMethod(Action<RiaSession, QueryInstanceSettings> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        #endregion

        #region Deleted method

        public override void EntityDeleted()
        {
            // Calls every registered delete handler, which like the other hooks is a static list
            // shared by all instances.
            if (DeletedMethod != null)
                DeletedMethod(this.RiaSession, this);
        }

        private static Action<RiaSession, QueryInstanceSettings> _deletedMethod;

        /// <summary>
        /// Deleted method.
        /// </summary>
        public static Action<RiaSession, QueryInstanceSettings> DeletedMethod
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
        /// Set a custom method to do operations when wrapper was deleted.
        /// </summary>        
        /// <param name="deletedMethod">Custom deleted method.</param>
        public static void AddDeletedMethod(Action<RiaSession, QueryInstanceSettings> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// Remove a custom deleted method.
        /// </summary>                
        /// <param name="deletedMethod">Custom deleted method.</param>
        public static void RemoveDeletedMethod(Action<RiaSession, QueryInstanceSettings> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        #endregion

        [DomainElementInstanceProperty]
	    public string Name
        {
            get
            {
                // Name reads and writes the element directly with no update hook and no touch,
                // unlike the string properties stored as element properties.
                return this.Instance.Name;
            }
            set
            {
                this.Instance.Name = value;
            }
        }

        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get
            {
                // StereoType and AllProperties pass through to the element; the collection is
                // read-only, so changes go through the add and remove methods below.
                return this.Instance.StereoType;
            }
            set
            {
                this.Instance.StereoType=value;
            }
        }

        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }

        public void AddItemToAllProperties(IProperty item)
	    {
            // Forwards to the element, which owns its property list, so this wrapper keeps no list
            // of its own.
            this.Instance.AddItemToAllProperties(item);
        }

	    public void RemoveItemFromAllProperties(IProperty item)
	    {
            this.Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Creates a new, unsaved element for this wrapper, and a null session throws
        /// ArgumentNullException.
        /// </summary>
        public QueryInstanceSettings(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            this.RiaSession = session;
            this.Instance = new IDomainElement();
            // Stamping the subtype name is what lets the user extension lookup recognise this
            // element as query instance settings later.
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryInstanceSettings";
        }

        public QueryInstanceSettings(RiaSession session, IDomainElement instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");

            this.RiaSession = session;
            // The stored element is whatever the entity service returns when unproxying the given
            // one for this session.
            this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }

        [DomainElementProperty]
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        [RemovableEntityIdentifierReference(typeof(QueryInstance), false, true)]
        public string QueryInstanceUuid
        {
            get
            {
                // A missing property and a null stored value both read as an empty string, so this
                // getter never returns null.
                string returnValue = "";

                // The value is looked up by property name among the element's properties, taking
                // the first match if several share the name.
                var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "QueryInstanceUuid");
                if (property != null && property.ValueAsString != null)
                    returnValue = property.ValueAsString;

                return returnValue;
            }
            set
            {
                var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "QueryInstanceUuid");
                // With no stored property yet, a new one is created, linked to the element and
                // given the value; the hook and touch then run even when the value is null or
                // empty.
                if (property == null)
                {
                    property = new IDomainElementProperty();
                    property.PropertyName = "QueryInstanceUuid";
                    property.DomainElement = this.Instance;
                    property.ValueAsString = value;
                    // Handlers are told the property name; the new value is already set when they
                    // run, and the element is touched afterwards.
                    this.EntityUpdated("QueryInstanceUuid");
                    this.Instance.Touch();
                }
                else if (property.ValueAsString != value)
                {
                    // An existing property is rewritten only when the raw stored value differs.
                    // Setting "" over a stored null still counts as a change, because the
                    // comparison skips the getter's null-to-empty mapping.
                    property.ValueAsString = value;
                    this.EntityUpdated("QueryInstanceUuid");
                    this.Instance.Touch();
                }
            }
        }

        [DomainElementProperty]
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public string GridSettings
        {
            get
            {
                // GridSettings follows the same read and write rules as the identifier property
                // above, under its own property name.
                string returnValue = "";

                var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GridSettings");
                if (property != null && property.ValueAsString != null)
                    returnValue = property.ValueAsString;

                return returnValue;
            }
            set
            {
                var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GridSettings");
                if (property == null)
                {
                    property = new IDomainElementProperty();
                    property.PropertyName = "GridSettings";
                    property.DomainElement = this.Instance;
                    property.ValueAsString = value;
                    this.EntityUpdated("GridSettings");
                    this.Instance.Touch();
                }
                else if (property.ValueAsString != value)
                {
                    property.ValueAsString = value;
                    this.EntityUpdated("GridSettings");
                    this.Instance.Touch();
                }
            }
        }

        [Subsets(typeof(IElement), "Owner")]
        public virtual User User
        {
            get
            {
                // The owner is the element's parent read as a User, and with no element there is
                // no owner.
                if (Instance == null)
                    return null;
                else
                    return Instance.GetParentAs<User>();
            }
            set
            {
                if (this.Instance == null)
                    return;

                // Null clears the parent, while a non-null user is assigned only when it differs
                // from the current parent, so reassigning the same user leaves Parent alone. No
                // update hook runs here.
                if (value == null)
                    this.Instance.Parent = null;
                else
                {
                    if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value))
                        this.Instance.Parent = value;
                }
            }
        }

        [DomainElementProperty]
        public string GridSettingsMobile
        {
            get
            {
                // GridSettingsMobile uses the same storage pattern as GridSettings, but without
                // the query access restriction attribute.
                string returnValue = "";

                var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GridSettingsMobile");
                if (property != null && property.ValueAsString != null)
                    returnValue = property.ValueAsString;

                return returnValue;
            }
            set
            {
                var property = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GridSettingsMobile");
                if (property == null)
                {
                    property = new IDomainElementProperty();
                    property.PropertyName = "GridSettingsMobile";
                    property.DomainElement = this.Instance;
                    property.ValueAsString = value;
                    this.EntityUpdated("GridSettingsMobile");
                    this.Instance.Touch();
                }
                else if (property.ValueAsString != value)
                {
                    property.ValueAsString = value;
                    this.EntityUpdated("GridSettingsMobile");
                    this.Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Lifecycle handlers are a static list separate from the update handlers, and they take no
        /// property name.
        /// </summary>
        static Action<RiaSession, QueryInstanceSettings> _entityLifecycleUpdatedMethod;
        public static Action<RiaSession, QueryInstanceSettings> EntityLifecycleUpdatedMethod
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

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, QueryInstanceSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, QueryInstanceSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Calls every registered lifecycle handler with this wrapper's session.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
        }

        /// <summary>
        /// Runs the same update handlers as EntityUpdated with the given property name, without
        /// storing any value or touching the element.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
                UpdatedMethod(this.RiaSession, this, propertyName);
        }
    }
}
