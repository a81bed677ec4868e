/*
 * Wraps a generic domain element as an organization settings entity. Identity, state flags, name,
 * stereotype and properties pass straight through to Instance. Typed settings (three layouts, two
 * UUID strings, a pinned flag and a last access date) live as named records in
 * Instance.DomainElementProperties; each setter finds its record by name, creates it or overwrites
 * only a changed value, then calls EntityUpdated and Instance.Touch. Five static delegate chains,
 * shared by every wrapper of this type, let other code subscribe callbacks for validation,
 * updates, saves, deletions and lifecycle changes, which the overridden hooks run with the
 * wrapper's session. The owner is the element's parent, and children whose subtype name marks them
 * as ProfileSettings come back as newly built wrappers.
 */
using System.Linq;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers
{
    /// <summary>
    /// Apart from RiaSession and Instance, the wrapper holds no per-instance state; every setting
    /// is read from and written to the wrapped element.
    /// </summary>
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
    [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
    [Ixtevo.RiaFramework.RiaEntityAttributes.RemovableEntity(Ixtevo.RiaFramework.RiaEntityAttributes.RemovableEntityKind.RemovableEntity, Ixtevo.RiaFramework.RiaEntityAttributes.SemanticElementReferenceKind.ForeignKey)]
    public class OrganizationSettings : Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper
    {
        #region Private static fields

        /// <summary>
        /// Static callback chains, one per hook and shared by every OrganizationSettings wrapper,
        /// so registering a handler affects all instances, not just one. Each chain is null until a
        /// handler is added and becomes null again once its last handler is removed.
        /// </summary>
        private static System.Func<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings, string> _validationMethod;
        private static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings, string> _updatedMethod;
        /// <summary>
        /// Save and delete handlers receive only the session and the wrapper, with no property
        /// name, unlike update handlers.
        /// </summary>
        private static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings> _savedMethod;
        private static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings> _deletedMethod;

        #endregion

        #region Protected properties

        /// <summary>The current session used to create this instance.</summary>
        protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }

        #endregion

        #region Protected read-write properties
        /// <summary>Inherited from:[Instance associatedWith DomainInstance::BaseEntity].</summary>
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance { get; private set; }

        #endregion

        #region Public members
        /// <summary>Inherited from:[Instance associatedWith DomainInstance::BaseEntity].</summary>
        /// <returns>returns the BaseEntity</returns>
        public override object GetInstance()
        {
            // Returned as object, so callers must cast it back to IDomainElement to use it.
            return Instance;
        }

        /// <summary>Inherited from:[IsEntityTransient attributed with Transient].</summary>
        /// <returns>True if and only if the wrapper is transient</returns>
        public override bool IsEntityTransient
        {
            get
            {
                // The three state flags are read from the element on each call rather than tracked
                // here, so they follow the element's own state.
                return Instance.IsEntityTransient;
            }
        }

        /// <summary>Inherited from:[IsEntityPersistent attributed with Persistent].</summary>
        /// <returns>True if and only if the wrapper is persistent</returns>
        public override bool IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }

        /// <summary>Inherited from:[IsEntityDeleted attributed with Deleted].</summary>
        /// <returns>True if and only if the wrapper is deleted</returns>
        public override bool IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }
        }

        /// <summary>Inherited from:[Id attributed with Id].</summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty()]
        public long Id
        {
            get
            {
                // Id and Version fall back to 0 when Instance is null instead of throwing; the
                // state flags above and the typed settings below dereference Instance without this
                // check.
                return Instance == null ? 0 : Instance.Id;
            }
        }

        /// <summary>Inherited from:[Version attributed with Version].</summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty()]
        public long Version
        {
            get
            {
                return Instance == null ? 0 : Instance.Version;
            }
        }

        /// <summary>Validates the entity via subscribed methods.</summary>
        /// <returns>The validation errors, if any, represented as a <see cref="string"/></returns>
        public override string Validate()
        {
            // A multicast Func invoked directly would return only the last handler's string, so
            // the handlers are walked one by one through GetInvocationList, in registration order,
            // to collect every message.
            if (ValidationMethod != null)
            {
                string result = string.Empty;
                // The Cast is needed because GetInvocationList returns Delegate entries; each one
                // has this Func signature because the chain can only be built through the typed
                // Combine in AddValidationMethod.
                foreach (System.Func<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings, string> validationMethod in ValidationMethod.GetInvocationList().Cast<System.Func<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings, string>>())
                {
                    // A newline separator is added only once result is non-empty, and a null
                    // return counts as empty text. Example: handlers returning "", "A" and "B"
                    // give "A" and then "A", newline, "B"; handlers returning "A" and "" give "A"
                    // followed by a trailing newline.
                    result += (string.IsNullOrEmpty(result) ? "" : System.Environment.NewLine) + validationMethod(RiaSession, this);
                }

                return result;
            }

            // With no handlers registered the result is the same empty string returned when every
            // handler reports nothing.
            return string.Empty;
        }

        /// <summary>Called to validate the instance.</summary>
        public static System.Func<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Interlocked.Exchange swaps in the new chain as one atomic reference write; the
                // Add and Remove methods read the current chain and write the combined one as two
                // separate steps.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>Called to validate the instance. Registers <paramref name="validationMethod"/>.</summary>
        public static void AddValidationMethod(System.Func<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings, string> validationMethod)
        {
            // Delegate.Combine appends the handler to the end of the chain and treats a null chain
            // as empty, so the first registration just stores the handler; adding the same handler
            // twice makes it run twice.
            ValidationMethod = (System.Func<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>Called to validate the instance. Deregisters <paramref name="validationMethod"/>.</summary>
        public static void RemoveValidationMethod(System.Func<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings, string> validationMethod)
        {
            // Delegate.Remove drops the last occurrence of the handler; removing one that was
            // never added leaves the chain unchanged, and removing the only handler sets the chain
            // to null.
            ValidationMethod = (System.Func<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>Invokes the update methods for the entity wrapper.</summary>
        /// <param name="propertyName">The name of the property that has been updated. Must be null or empty if the update is from the instance.</param>
        public override void EntityUpdated(string propertyName)
        {
            // Runs every registered update handler in order with the given property name; a
            // handler that throws stops the ones after it. InvokeUpdatedMethods below has the same
            // effect.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>Called after instance has been updated.</summary>
        public static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings, string> UpdatedMethod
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

        /// <summary>Called after instance has been updated. Registers <paramref name="updatedMethod"/>.</summary>
        public static void AddUpdatedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings, string> updatedMethod)
        {
            // Update handlers follow the same Combine and Remove rules as the validation chain.
            UpdatedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>Called after instance has been updated. Deregisters <paramref name="updatedMethod"/>.</summary>
        public static void RemoveUpdatedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings, string> updatedMethod)
        {
            UpdatedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>Saves the entity via subscribed methods.</summary>
        public override void EntitySaved()
        {
            // When no handler is registered nothing happens; this method does nothing beyond
            // notifying subscribers with the session and this wrapper.
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        /// <summary>Called after instance has been saved.</summary>
        public static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings> SavedMethod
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

        /// <summary>Called after instance has been saved. Registers <paramref name="savedMethod"/>.</summary>
        public static void AddSavedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings> savedMethod)
        {
            SavedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings>)System.Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>Called after instance has been saved. Deregisters <paramref name="savedMethod"/>.</summary>
        public static void RemoveSavedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings> savedMethod)
        {
            SavedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings>)System.Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>Deletes the entity via subscribed methods.</summary>
        public override void EntityDeleted()
        {
            // Like EntitySaved, this only notifies subscribers; it does not change Instance or its
            // deleted flag.
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        /// <summary>Called after instance has been deleted.</summary>
        public static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings> DeletedMethod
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

        /// <summary>Called after instance has been deleted. Registers <paramref name="deletedMethod"/>.</summary>
        public static void AddDeletedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings> deletedMethod)
        {
            DeletedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings> )System.Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>Called after instance has been deleted. Deregisters <paramref name="deletedMethod"/>.</summary>
        public static void RemoveDeletedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings> deletedMethod)
        {
            DeletedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings> )System.Delegate.Remove(DeletedMethod, deletedMethod);
        }
        /// <summary>Inherited from:[DomainElementInstanceProperty].</summary>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty()]
        public string Name
        {
            get
            {
                // Name and StereoType write straight through to the element without calling
                // EntityUpdated or Touch, unlike the typed settings further down.
                return Instance.Name;
            }
            set
            {
                Instance.Name = value;
            }
        }

        /// <summary>Inherited from:[StereoType subsets (OrganizationSettings)ElementWithProperties::StereoType].</summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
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

        /// <summary>Inherited from:[AllProperties subsets ElementWithProperties::AllProperties].</summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
        {
            get
            {
                // The collection is read-only, so changes go through AddItemToAllProperties and
                // RemoveItemFromAllProperties, which pass the item on to the element.
                return Instance.AllProperties;
            }
        }

        /// <summary>Adds the argument, item, to the association AllProperties.</summary>
        /// <param name="item">the item to add to the collection</param>
        public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        /// <summary>Removes the argument, item, from the association AllProperties.</summary>
        /// <param name="item">the item to remove from the collection</param>
        public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        #endregion

        #region Public constructors

        /// <summary>Creates an entity wrapper based on a specified session.</summary>
        /// <param name="session">The session to use to query the domain model.</param>
        /// <exception cref="System.ArgumentNullException">if specified <paramref name="session"/> is null</exception>
        public OrganizationSettings(Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            // The session is stored for every callback and for wrapping child ProfileSettings, so
            // it is required up front.
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }

            RiaSession = session;
            // A fresh element is created and stamped with this wrapper's full type name as
            // SubtypeName; subtype names are what a parent's getter compares to pick out its
            // children, as ProfileSettings does below with its own name.
            Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.OrganizationSettings";
        }

        /// <summary>Creates an entity wrapper based on a specified session and an instance of <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement"/>.</summary>
        /// <param name="session">The session to use to query the domain model.</param>
        /// <param name="instance">The instance of <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement"/>.</param>
        /// <exception cref="System.ArgumentNullException">if specified <paramref name="session"/> or <paramref name="instance"/> is null</exception>
        public OrganizationSettings(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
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
            // The given element is passed through EntityService.UnproxyEntity with the session
            // before being stored; its SubtypeName is left as it is, unlike in the first
            // constructor.
            Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
        }

        #endregion

        #region Public properties

        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty()]
        public string DefaultLayout
        {
            get
            {
                // Each string setting lives as a named record in DomainElementProperties, found by
                // comparing PropertyName with nameof(DefaultLayout); a missing record and a null
                // value both read as an empty string, so callers cannot tell them apart.
                string returnValue = "";
                // FirstOrDefault takes the first record with this name, so if two records share
                // it, the later ones are ignored both here and in the setter.
                var val = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == nameof(DefaultLayout));
                if (val != null && val.ValueAsString != null)
                {
                    returnValue = val.ValueAsString;
                }
                return returnValue;
            }
            set
            {
                // The setter repeats the same lookup by name so it works on the record the getter
                // reads.
                var val = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == nameof(DefaultLayout));
                // When no record exists, one is created and tied to the element through its
                // DomainElement reference. It is written even if value matches what the getter
                // already returned: setting "" on a missing record still creates a record and
                // raises EntityUpdated.
                if (val == null)
                {
                    val = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    val.PropertyName = nameof(DefaultLayout);
                    val.DomainElement = Instance;
                    val.ValueAsString = value;
                    // EntityUpdated runs the UpdatedMethod chain with the property name, then
                    // Touch is called on the element; both happen only when a record is created or
                    // its value changes.
                    EntityUpdated(nameof(DefaultLayout));
                    Instance.Touch();
                }
                else if (val.ValueAsString != value)
                {
                    // For an existing record, the string comparison is ordinal, so setting "A"
                    // over "A" skips the write, the notification and Touch, while "a" over "A"
                    // counts as a change.
                    val.ValueAsString = value;
                    EntityUpdated(nameof(DefaultLayout));
                    Instance.Touch();
                }
            }
        }

        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty()]
        [Ixtevo.RiaFramework.RiaEntityAttributes.RemovableEntityIdentifierReference(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.Organization), false, true)]
        public string OrganizationUuid
        {
            get
            {
                string returnValue = "";
                // Same record pattern as DefaultLayout, keyed by the name OrganizationUuid; the
                // value is kept as plain text and is not parsed or checked as a UUID here.
                var val = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == nameof(OrganizationUuid));
                if (val != null && val.ValueAsString != null)
                {
                    returnValue = val.ValueAsString;
                }
                return returnValue;
            }
            set
            {
                var val = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == nameof(OrganizationUuid));
                if (val == null)
                {
                    val = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    val.PropertyName = nameof(OrganizationUuid);
                    val.DomainElement = Instance;
                    val.ValueAsString = value;
                    EntityUpdated(nameof(OrganizationUuid));
                    Instance.Touch();
                }
                else if (val.ValueAsString != value)
                {
                    val.ValueAsString = value;
                    EntityUpdated(nameof(OrganizationUuid));
                    Instance.Touch();
                }
            }
        }

        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser DatabaseUser
        {
            get
            {
                // The owner is the element's Parent, read through GetParentAs as a DatabaseUser; a
                // null Instance yields null instead of throwing.
                return Instance == null ? null : Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser>();
            }
            set
            {
                // With no element there is nowhere to store the owner, so the value is dropped
                // without an error.
                if (Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    // Null clears the parent unconditionally, even when it is already null.
                    Instance.Parent = null;
                }
                else if ((Instance.Parent == null) || (!Instance.Parent.Equals(value)))
                {
                    // A non-null owner is assigned only when the current parent is null or not
                    // Equal to it, so setting the same owner again leaves Parent untouched. This
                    // setter raises no EntityUpdated and does not call Touch.
                    Instance.Parent = value;
                }
            }
        }

        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty()]
        public string DefaultWebLayout
        {
            get
            {
                string returnValue = "";
                // Stored under its own name, separate from DefaultLayout and DefaultTabletLayout,
                // so each layout is read and changed independently.
                var val = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == nameof(DefaultWebLayout));
                if (val != null && val.ValueAsString != null)
                {
                    returnValue = val.ValueAsString;
                }
                return returnValue;
            }
            set
            {
                var val = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == nameof(DefaultWebLayout));
                if (val == null)
                {
                    val = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    val.PropertyName = nameof(DefaultWebLayout);
                    val.DomainElement = Instance;
                    val.ValueAsString = value;
                    EntityUpdated(nameof(DefaultWebLayout));
                    Instance.Touch();
                }
                else if (val.ValueAsString != value)
                {
                    val.ValueAsString = value;
                    EntityUpdated(nameof(DefaultWebLayout));
                    Instance.Touch();
                }
            }
        }

        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty()]
        [Ixtevo.RiaFramework.RiaEntityAttributes.RemovableEntityIdentifierReference(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.Profile), false, false)]
        public string LastProfileUuid
        {
            get
            {
                string returnValue = "";
                // Same plain-text record pattern, keyed by LastProfileUuid; an unset value reads
                // as an empty string.
                var val = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == nameof(LastProfileUuid));
                if (val != null && val.ValueAsString != null)
                {
                    returnValue = val.ValueAsString;
                }
                return returnValue;
            }
            set
            {
                var val = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == nameof(LastProfileUuid));
                if (val == null)
                {
                    val = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    val.PropertyName = nameof(LastProfileUuid);
                    val.DomainElement = Instance;
                    val.ValueAsString = value;
                    EntityUpdated(nameof(LastProfileUuid));
                    Instance.Touch();
                }
                else if (val.ValueAsString != value)
                {
                    val.ValueAsString = value;
                    EntityUpdated(nameof(LastProfileUuid));
                    Instance.Touch();
                }
            }
        }

        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ProfileSettings")]
        public virtual System.Collections.Generic.IList<ProfileSettings> ProfileSettings
        {
            get
            {
                // A new list is built on every read, so adding to or removing from the returned
                // list does not change the element's children.
                System.Collections.Generic.IList<ProfileSettings> returnList = new System.Collections.Generic.List<ProfileSettings>();
                if (Instance == null)
                {
                    // No element means no children; an empty list is returned rather than null.
                    return returnList;
                }

                // Children are matched by exact SubtypeName text, the kind of name the first
                // constructor stamps on new elements; ToList takes a snapshot before any wrapping
                // starts.
                var elements = Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ProfileSettings").ToList();
                foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement element in elements)
                {
                    // Each child gets a new ProfileSettings wrapper sharing this wrapper's
                    // session, so two reads return different wrapper objects for the same child.
                    returnList.Add(new Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ProfileSettings(this.RiaSession, element));
                }

                return returnList;
            }
        }

        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty()]
        public bool IsNavigationPinned
        {
            get
            {
                // A missing record and a record whose ValueAsBool is null both read as false.
                bool returnValue = false;
                var val = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == nameof(IsNavigationPinned));
                if (val != null)
                {
                    if (val.ValueAsBool != null)
                    {
                        returnValue = val.ValueAsBool.Value;
                    }
                }
                return returnValue;
            }
            set
            {
                var val = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == nameof(IsNavigationPinned));
                if (val == null)
                {
                    val = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    val.PropertyName = nameof(IsNavigationPinned);
                    val.DomainElement = Instance;
                    val.ValueAsBool = value;
                    EntityUpdated(nameof(IsNavigationPinned));
                    Instance.Touch();
                }
                else if (val.ValueAsBool != value)
                {
                    // The comparison is between a nullable stored value and a plain bool, and a
                    // stored null differs from both true and false. Setting false over null
                    // therefore writes false and raises EntityUpdated, even though the getter
                    // already returned false.
                    val.ValueAsBool = value;
                    EntityUpdated(nameof(IsNavigationPinned));
                    Instance.Touch();
                }
            }
        }

        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty()]
        public string DefaultTabletLayout
        {
            get
            {
                string returnValue = "";
                // Same string record pattern as the other layouts, keyed by DefaultTabletLayout.
                var val = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == nameof(DefaultTabletLayout));
                if (val != null && val.ValueAsString != null)
                {
                    returnValue = val.ValueAsString;
                }
                return returnValue;
            }
            set
            {
                var val = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == nameof(DefaultTabletLayout));
                if (val == null)
                {
                    val = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    val.PropertyName = nameof(DefaultTabletLayout);
                    val.DomainElement = Instance;
                    val.ValueAsString = value;
                    EntityUpdated(nameof(DefaultTabletLayout));
                    Instance.Touch();
                }
                else if (val.ValueAsString != value)
                {
                    val.ValueAsString = value;
                    EntityUpdated(nameof(DefaultTabletLayout));
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Backing field of a fifth static chain, for lifecycle notifications, shared across all
        /// wrappers like the four declared at the top.
        /// </summary>
        private static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings> _entityLifecycleUpdatedMethod;

        /// <summary>Called after entity lifecycle is updated for entity (OrganizationSettings).</summary>
        public static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings> EntityLifecycleUpdatedMethod
        {
            get
            {
                return _entityLifecycleUpdatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange<System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings>>(ref _entityLifecycleUpdatedMethod, value);
            }
        }

        /// <summary>Called after entity lifecycle is updated for entity (OrganizationSettings). Registers <paramref name = "entityLifecycleUpdatedMethod"/>.</summary>
        public static void AddEntityLifecycleUpdatedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings> entityLifecycleUpdatedMethod)
        {
            // Lifecycle handlers follow the same Combine and Remove rules as the other chains.
            EntityLifecycleUpdatedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings>)System.Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>Called after entity lifecycle is updated for entity (OrganizationSettings). Deregisters <paramref name = "entityLifecycleUpdatedMethod"/>.</summary>
        public static void RemoveEntityLifecycleUpdatedMethod(System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, OrganizationSettings>)System.Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>Called after entity lifecycle is updated for entity (OrganizationSettings).</summary>
        public override void EntityLifecycleUpdated()
        {
            // Only notifies lifecycle subscribers; like EntitySaved and EntityDeleted, it changes
            // neither the wrapper nor the element.
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>Invokes the update methods for the entity wrapper.</summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Same effect as EntityUpdated; the null-conditional call reads UpdatedMethod once and
            // skips the call when no handler is registered.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty()]
        public System.Nullable<System.DateTime> LastAccessDate
        {
            get
            {
                // Defaults to null, so a missing record or a null ValueAsDateTime reads as no
                // date.
                System.Nullable<System.DateTime> returnValue = default(System.Nullable<System.DateTime>);
                var val = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == nameof(LastAccessDate));
                if (val != null)
                {
                    if (val.ValueAsDateTime != null)
                    {
                        returnValue = val.ValueAsDateTime.Value;
                    }
                }
                return returnValue;
            }
            set
            {
                var val = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == nameof(LastAccessDate));
                // Setting null on a missing record still creates a record holding null and raises
                // EntityUpdated; setting null again afterwards does nothing, because the lifted
                // comparison treats two nulls as equal.
                if (val == null)
                {
                    val = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    val.PropertyName = nameof(LastAccessDate);
                    val.DomainElement = Instance;
                    val.ValueAsDateTime = value;
                    EntityUpdated(nameof(LastAccessDate));
                    Instance.Touch();
                }
                else if (val.ValueAsDateTime != value)
                {
                    // The lifted comparison uses DateTime equality, which compares ticks and
                    // ignores Kind, so a value with the same ticks but a different Kind counts as
                    // equal and is not written.
                    val.ValueAsDateTime = value;
                    EntityUpdated(nameof(LastAccessDate));
                    Instance.Touch();
                }
            }
        }
        #endregion
    }
}
