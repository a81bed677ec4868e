/*
 * Wraps a generic IDomainElement record as a typed settings entity. Fixed members pass straight
 * through to the wrapped instance. SettingKey, SettingElementUuids and IsNotOpenDialog are kept as
 * named rows in the instance's DomainElementProperties collection, and a setter that changes one
 * of them runs the update hooks and then touches the instance. Static delegate slots hold
 * validation, update, save, delete and lifecycle hooks shared by every wrapper; the overridden
 * entity callbacks invoke them with the session given at construction. The Project extensions find
 * elements by a subtype name string and wrap each one, and the first constructor writes that same
 * string.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    /// <summary>
    /// Holds only the session and the wrapped instance, so every persisted value lives on Instance
    /// and two wrappers around the same element see the same data.
    /// </summary>
    [DomainEntityWrapper(typeof(IDomainElement))]
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
    [RemovableEntity(RemovableEntityKind.RemovableEntity, SemanticElementReferenceKind.None)]
    public class SelectTargetSettings : AbstractDomainEntityWrapper
    {
        #region EntityWrapper members
        /// <summary>
        /// Static, so one hook chain is shared by all wrappers; it may be a multicast chain built
        /// up by AddValidationMethod.
        /// </summary>
        private static Func<RiaSession, SelectTargetSettings, string> _validationMethod;

        /// <summary>
        /// Captured once at construction and passed as the first argument to every registered hook.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Set only by the constructors, either to a freshly created element or to the unproxied
        /// element passed in.
        /// </summary>
        public IDomainElement Instance { get; private set; }

        public override object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        /// The three state flags are read straight from the wrapped instance.
        /// </summary>
        public override bool IsEntityTransient
        {
            get { return this.Instance.IsEntityTransient; }
        }

        public override bool IsEntityPersistent
        {
            get { return this.Instance.IsEntityPersistent; }
        }

        public override bool IsEntityDeleted
        {
            get { return this.Instance.IsEntityDeleted; }
        }

        [DomainElementInstanceProperty]
        public long Id
        {
            // Yields 0 instead of throwing when no instance is set; Version below follows the same
            // rule.
            get { return (this.Instance != null) ? this.Instance.Id : 0; }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get { return (this.Instance != null) ? this.Instance.Version : 0; }
        }

        /// <summary>
        /// Runs every registered validator in registration order and joins their results with
        /// newlines. For example, results "A" and "B" give "A" + NewLine + "B". A separator is
        /// added only after non-empty text, so "" then "B" gives "B", but "A" then "" gives "A"
        /// followed by a trailing newline. With no validators the result is empty.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string message = string.Empty;

                // GetInvocationList is needed because invoking a multicast Func directly would
                // return only the last validator's string.
                foreach (Func<RiaSession, SelectTargetSettings, string> method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, SelectTargetSettings, string>>())
                {
                    message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + method(this.RiaSession, this);
                }

                return message;
            }

            return string.Empty;
        }

        /// <summary>
        /// The setter is private, so the chain changes only through AddValidationMethod and
        /// RemoveValidationMethod; Interlocked.Exchange performs each store atomically.
        /// </summary>
        public static Func<RiaSession, SelectTargetSettings, string> ValidationMethod
        {
            get
            {
                return SelectTargetSettings._validationMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref SelectTargetSettings._validationMethod, value);
            }
        }

        /// <summary>
        /// Delegate.Combine with an empty chain returns the added delegate itself. Adding the same
        /// delegate twice registers it twice, so it runs twice.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, SelectTargetSettings, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, SelectTargetSettings, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove drops the last matching registration. Removing the only remaining one
        /// leaves null, and removing one that was never added leaves the chain unchanged.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, SelectTargetSettings, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, SelectTargetSettings, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Update hooks receive the name of the property that changed.
        /// </summary>
        private static Action<RiaSession, SelectTargetSettings, string> _updatedMethod;
        /// <summary>
        /// Called by the stored-property setters after a value changes. Hooks run in registration
        /// order, and an exception in one stops the ones after it.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, SelectTargetSettings, string> UpdatedMethod
        {
            get
            {
                return SelectTargetSettings._updatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref SelectTargetSettings._updatedMethod, value);
            }
        }

        public static void AddUpdatedMethod(Action<RiaSession, SelectTargetSettings, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, SelectTargetSettings, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, SelectTargetSettings, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, SelectTargetSettings, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Save hooks are shared by all wrappers, like the other hook slots.
        /// </summary>
        private static Action<RiaSession, SelectTargetSettings> _savedMethod;
        /// <summary>
        /// Runs the save hook chain with this wrapper's session and does nothing when no hook is
        /// registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(this.RiaSession, this);
            }
        }

        public static Action<RiaSession, SelectTargetSettings> SavedMethod
        {
            get
            {
                return SelectTargetSettings._savedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref SelectTargetSettings._savedMethod, value);
            }
        }

        public static void AddSavedMethod(Action<RiaSession, SelectTargetSettings> savedMethod)
        {
            SavedMethod = (Action<RiaSession, SelectTargetSettings>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, SelectTargetSettings> savedMethod)
        {
            SavedMethod = (Action<RiaSession, SelectTargetSettings>)Delegate.Remove(SavedMethod, savedMethod);
        }

        private static Action<RiaSession, SelectTargetSettings> _deletedMethod;
        /// <summary>
        /// Runs the delete hook chain with this wrapper's session and does nothing when no hook is
        /// registered.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(this.RiaSession, this);
            }
        }

        public static Action<RiaSession, SelectTargetSettings> DeletedMethod
        {
            get
            {
                return SelectTargetSettings._deletedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref SelectTargetSettings._deletedMethod, value);
            }
        }

        public static void AddDeletedMethod(Action<RiaSession, SelectTargetSettings> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, SelectTargetSettings>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, SelectTargetSettings> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, SelectTargetSettings>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// A plain pass-through to the instance; unlike the stored properties below, this setter
        /// does not call EntityUpdated or Touch itself.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get { return this.Instance.Name; }
            set { this.Instance.Name = value; }
        }

        /// <summary>
        /// A pass-through to the instance's StereoType, with the same setter behaviour as Name.
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return this.Instance.StereoType; }
            set { this.Instance.StereoType = value; }
        }

        /// <summary>
        /// Read-only view; membership changes only through the two methods that follow.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get { return this.Instance.AllProperties; }
        }

        public void AddItemToAllProperties(IProperty item)
        {
            this.Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item)
        {
            this.Instance.RemoveItemFromAllProperties(item);
        }

        // Constructors.
        public SelectTargetSettings(RiaSession session)
        {
            // The session is checked first, so no element is created for a wrapper that would have
            // no session.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            this.RiaSession = session;

            // A new element is created and stamped with this type's full name, the same string
            // GetSelectTargetSettings passes when it looks these elements up.
            this.Instance = new IDomainElement();
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SelectTargetSettings";
        }

        /// <summary>
        /// Wraps an existing element. SubtypeName is neither checked nor set, so the caller must
        /// pass an element of the matching kind.
        /// </summary>
        public SelectTargetSettings(RiaSession session, IDomainElement instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            this.RiaSession = session;
            // The unproxied form of the element is kept, and every later read and write goes
            // through it.
            this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }
        #endregion EntityWrapper members

        #region Domain element properties
        /// <summary>
        /// Stored as a row named "SettingKey"; the getter never returns null and gives "" when the
        /// row is missing or its value is null.
        /// </summary>
        [DomainElementProperty]
        public string SettingKey
        {
            get
            {
                String result = "";
                // FirstOrDefault means that if two rows share the name, only the first is read or
                // written.
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SettingKey");
                if ((prop != null) && (prop.ValueAsString != null))
                {
                    result = prop.ValueAsString;
                }
                return result;
            }
            set
            {
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SettingKey");
                // The first write creates the row and always fires the update, even for "":
                // setting "" with no row still creates a row and calls EntityUpdated, though the
                // getter already returned "".
                if (prop == null)
                {
                    // The new row is tied to the element through its DomainElement property.
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "SettingKey";
                    prop.DomainElement = this.Instance;
                    prop.ValueAsString = value;
                    // The value is assigned before the hooks run, so hooks that read SettingKey
                    // see the new value; Touch comes after them.
                    EntityUpdated("SettingKey");
                    this.Instance.Touch();
                }
                else if (prop.ValueAsString != value)
                {
                    prop.ValueAsString = value;
                    EntityUpdated("SettingKey");
                    this.Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Uses the same row-per-name storage and change rules as SettingKey, under the name
        /// "SettingElementUuids".
        /// </summary>
        [DomainElementProperty]
        [RemovableEntityIdentifierReference(typeof(IElement), true, false)]
        public string SettingElementUuids
        {
            get
            {
                String result = "";
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SettingElementUuids");
                if ((prop != null) && (prop.ValueAsString != null))
                {
                    result = prop.ValueAsString;
                }
                return result;
            }
            set
            {
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SettingElementUuids");
                if (prop == null)
                {
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "SettingElementUuids";
                    prop.DomainElement = this.Instance;
                    prop.ValueAsString = value;
                    EntityUpdated("SettingElementUuids");
                    this.Instance.Touch();
                }
                else if (prop.ValueAsString != value)
                {
                    prop.ValueAsString = value;
                    EntityUpdated("SettingElementUuids");
                    this.Instance.Touch();
                }
            }
        }
        #endregion Domain element properties

        #region Referenced element properties
        /// <summary>
        /// Backed by the instance's single ReferencedElement slot, which Organization also uses, so
        /// assigning one replaces the other.
        /// </summary>
        [Subsets(typeof(IElement), "ReferencedElement")]
        public virtual Project Project
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                else
                {
                    return this.Instance.GetReferencedElementAs<Project>();
                }
            }
            set
            {
                if (this.Instance == null)
                {
                    return;
                }
                // Null clears the reference at once, without comparing it with the current value.
                if (value == null)
                {
                    this.Instance.ReferencedElement = null;
                    return;
                }
                // The assignment is skipped when the current reference already equals the value,
                // so an unchanged value causes no write.
                if ((this.Instance.ReferencedElement == null) || (!this.Instance.ReferencedElement.Equals(value)))
                {
                    this.Instance.ReferencedElement = value;
                }
            }
        }

        /// <summary>
        /// Shares the ReferencedElement slot with Project and reads it as an Organization.
        /// </summary>
        [Subsets(typeof(IElement), "ReferencedElement")]
        public virtual Organization Organization
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                else
                {
                    return this.Instance.GetReferencedElementAs<Organization>();
                }
            }
            set
            {
                if (this.Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    this.Instance.ReferencedElement = null;
                    return;
                }
                if ((this.Instance.ReferencedElement == null) || (!this.Instance.ReferencedElement.Equals(value)))
                {
                    this.Instance.ReferencedElement = value;
                }
            }
        }

        /// <summary>
        /// Maps to the instance's Parent, with the same null and equality handling as the
        /// referenced-element properties.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual DatabaseUser DatabaseUser
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                else
                {
                    return this.Instance.GetParentAs<DatabaseUser>();
                }
            }
            set
            {
                if (this.Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    this.Instance.Parent = null;
                    return;
                }
                if ((this.Instance.Parent == null) || (!this.Instance.Parent.Equals(value)))
                {
                    this.Instance.Parent = value;
                }
            }
        }
        #endregion Referenced element properties

        #region Instance extension methods
        /// <summary>
        /// Lifecycle hooks form a separate static chain with the same add and remove rules as the
        /// other hook slots.
        /// </summary>
        private static Action<RiaSession, SelectTargetSettings> _entityLifecycleUpdatedMethod;
        public static Action<RiaSession, SelectTargetSettings> EntityLifecycleUpdatedMethod
        {
            get
            {
                return SelectTargetSettings._entityLifecycleUpdatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref SelectTargetSettings._entityLifecycleUpdatedMethod, value);
            }
        }
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, SelectTargetSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, SelectTargetSettings>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, SelectTargetSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, SelectTargetSettings>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        /// <summary>
        /// Runs the lifecycle hook chain with this wrapper's session and does nothing when no hook
        /// is registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// Runs the same UpdatedMethod chain as EntityUpdated, with the same arguments.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }
        #endregion Instance extension methods

        #region Domain element properties
        /// <summary>
        /// Stored in the row's ValueAsBool and read as false when the row is missing or holds no
        /// value.
        /// </summary>
        [DomainElementProperty]
        public bool IsNotOpenDialog
        {
            get
            {
                bool result = false;
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsNotOpenDialog");
                if ((prop != null) && (prop.ValueAsBool.HasValue))
                {
                    result = prop.ValueAsBool.Value;
                }
                return result;
            }
            set
            {
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsNotOpenDialog");
                if (prop == null)
                {
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "IsNotOpenDialog";
                    prop.DomainElement = this.Instance;
                    prop.ValueAsBool = value;
                    EntityUpdated("IsNotOpenDialog");
                    this.Instance.Touch();
                }
                else if (prop.ValueAsBool != value)
                {
                    prop.ValueAsBool = value;
                    EntityUpdated("IsNotOpenDialog");
                    this.Instance.Touch();
                }
            }
        }
        #endregion Domain element properties

    }

    /// <summary>
    /// Extension methods on Project that return typed wrappers for elements tied to a project.
    /// </summary>
    [EntityWrapperExtension(typeof(Project))]
    public static class CoreEntityWrappersProjectExt
    {
        #region Related extension methods
        /// <summary>
        /// Builds a new list on each call. Every element found under this type's subtype name is
        /// wrapped through the unproxying constructor, and the list is empty when none is found.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(SelectTargetSettings))]
        public static System.Collections.Generic.IList<SelectTargetSettings> GetSelectTargetSettings(this Project project, RiaSession session)
        {
            System.Collections.Generic.IList<SelectTargetSettings> result = new System.Collections.Generic.List<SelectTargetSettings>();
            var entities = project.GetReferencingDomainElements("Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SelectTargetSettings", session);
            foreach (IDomainElement item in entities)
            {
                SelectTargetSettings wrapper = new SelectTargetSettings(session, item);
                result.Add(wrapper);
            }
            return result;
        }

        /// <summary>
        /// Follows the same lookup-and-wrap pattern under the SelectTargetAndStereoTypeSettings
        /// subtype name.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(SelectTargetAndStereoTypeSettings))]
        public static System.Collections.Generic.IList<SelectTargetAndStereoTypeSettings> GetSelectTargetAndStereoTypeSettings(this Project project, RiaSession session)
        {
            System.Collections.Generic.IList<SelectTargetAndStereoTypeSettings> result = new System.Collections.Generic.List<SelectTargetAndStereoTypeSettings>();
            var entities = project.GetReferencingDomainElements("Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SelectTargetAndStereoTypeSettings", session);
            foreach (IDomainElement item in entities)
            {
                SelectTargetAndStereoTypeSettings wrapper = new SelectTargetAndStereoTypeSettings(session, item);
                result.Add(wrapper);
            }
            return result;
        }
        #endregion Related extension methods

        #region Contained extension methods
        /// <summary>
        /// Instead of querying for referencing elements, this filters the project's own
        /// DomainElements collection in memory by an exact SubtypeName match, then wraps each
        /// match.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(ProjectIcsFileSettings))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static System.Collections.Generic.IList<ProjectIcsFileSettings> GetProjectIcsFileSettings(this Project project, RiaSession session)
        {
            System.Collections.Generic.IList<ProjectIcsFileSettings> result = new System.Collections.Generic.List<ProjectIcsFileSettings>();
            var entities = project.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ProjectIcsFileSettings");
            foreach (IDomainElement item in entities)
            {
                ProjectIcsFileSettings wrapper = new ProjectIcsFileSettings(session, item);
                result.Add(wrapper);
            }
            return result;
        }
        #endregion Contained extension methods
    }
}
