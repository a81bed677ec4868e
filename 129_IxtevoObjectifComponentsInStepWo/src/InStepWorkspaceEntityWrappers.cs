using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceEntityWrappers
{
    /// <summary>
    /// EntityWrapper: Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceEntityWrappers.NavigationBarSettings
    /// </summary>
    [DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public class NavigationBarSettings : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Each hook field holds a multicast delegate that is rebuilt on every add or remove, so a
        /// reader always sees a complete invocation list, never one that is half changed.
        /// </summary>
        private static Func<RiaSession, NavigationBarSettings, string> _validationMethod;

        private static Action<RiaSession, NavigationBarSettings, string> _updatedMethod;

        private static Action<RiaSession, NavigationBarSettings> _savedMethod;

        private static Action<RiaSession, NavigationBarSettings> _deletedMethod;

        private static Action<RiaSession, NavigationBarSettings> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Gets the RiaSession.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Gets the EntityInstance.
        /// </summary>
        public IDomainElement Instance { get; private set; }

        /// <summary>
        /// Gets the EntityInstance.
        /// </summary>
        public override object GetInstance()
        {
            // Returns the unproxied element, so callers get the stored instance and not a session
            // proxy.
            return Instance;
        }

        /// <summary>
        /// Gets IsEntityTransient.
        /// </summary>
        public override bool IsEntityTransient
        {
            get { return Instance.IsEntityTransient; }
        }

        /// <summary>
        /// Gets IsEntityPersistent.
        /// </summary>
        public override bool IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }

        /// <summary>
        /// Gets IsEntityDeleted.
        /// </summary>
        public override bool IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }

        #region Property Id

        /// <summary>
        /// Gets the Id.
        /// </summary>
        [DomainElementInstanceProperty()]
        public long Id
        {
            get
            {
                // A wrapper without an instance reports Id 0 instead of throwing, so callers can
                // read it before an element is attached.
                if (this.Instance == null)
                {
                    return 0;
                }
                return this.Instance.Id;
            }
        }

        #endregion Property Id

        #region Property Version

        /// <summary>
        /// Gets the Version.
        /// </summary>
        [DomainElementInstanceProperty()]
        public long Version
        {
            get
            {
                // As with Id, a missing instance yields 0 rather than an exception.
                if (this.Instance == null)
                {
                    return 0;
                }
                return this.Instance.Version;
            }
        }

        #endregion Property Version

        /// <summary>
        /// Override of the normal DomainEntityWrapper.Validate method.
        /// It uses the static method NavigationBarSettings.ValidationMethod()
        /// </summary>
        public override string Validate()
        {
            if (null != ValidationMethod)
            {
                // Every subscriber runs, even after an earlier one has reported an error, so all
                // messages are collected together.
                var results = string.Empty;
                // Invoke each subscribed method
                foreach (Func<RiaSession, NavigationBarSettings, string> addedMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, NavigationBarSettings, string>>())
                {
                    // Results are joined with newlines and a separator is added only once text
                    // exists. For example, results "A", "" and "B" give "A\nB". A subscriber that
                    // returns null or empty text after the first message still adds a trailing
                    // newline.
                    results = results + (string.IsNullOrEmpty(results) ? "" : Environment.NewLine) + addedMethod(RiaSession, this);
                }

                return results;
            }

            // With no subscribers the element is always valid.
            return string.Empty;
        }

        /// <summary>
        /// Static Validation Method (Add/Get).
        /// Invoked in the default implementation of the normal Validate() method.
        /// When returning null or string.Empty, object is valid else not valid.
        /// The returned text will be displayed.
        /// </summary>
        public static Func<RiaSession, NavigationBarSettings, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Interlocked.Exchange makes the write atomic, but the add and remove methods still
            // read and then write. Two threads registering at the same moment can lose one of the
            // registrations.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Register a method to be executed when NavigationBarSettings.Validate() is invoked.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, NavigationBarSettings, string> validationMethod)
        {
            // Delegate.Combine accepts a null current value, so the first registration simply
            // becomes the whole list. Adding the same method twice makes it run twice.
            ValidationMethod = (Func<RiaSession, NavigationBarSettings, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Un-Registers a method to be executed when NavigationBarSettings.Validate() is invoked.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, NavigationBarSettings, string> validationMethod)
        {
            // Delegate.Remove takes out only the last matching registration. Removing the final
            // one leaves null, which Validate treats as having no validators.
            ValidationMethod = (Func<RiaSession, NavigationBarSettings, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Override of the normal DomainEntityWrapper.EntityUpdated method.
        /// It uses the static method NavigationBarSettings.UpdatedMethod()
        /// </summary>
        /// <param name="propertyName">The name of the updated property.</param>
        public override void EntityUpdated(string propertyName)
        {
            // Updated Method
            if (null != UpdatedMethod)
            {
                // All updated subscribers run in order. An exception thrown by one stops the ones
                // after it and passes up to the caller.
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Static EntityUpdated method (Add/Get).
        /// Invoked after a property has been updated of NavigationBarSettings
        /// </summary>
        public static Action<RiaSession, NavigationBarSettings, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Register a method to be executed when NavigationBarSettings.EntityUpdated() is invoked.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, NavigationBarSettings, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, NavigationBarSettings, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Un-Registers a method to be executed when NavigationBarSettings.EntityUpdated() is invoked.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<RiaSession, NavigationBarSettings, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, NavigationBarSettings, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Override of the normal DomainEntityWrapper.EntitySaved method.
        /// It uses the static method NavigationBarSettings.SavedMethod()
        /// </summary>
        public override void EntitySaved()
        {
            // Saved Method
            if (null != SavedMethod)
            {
                // Saved subscribers run in registration order, and an exception stops the
                // remaining ones.
                SavedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Static EntitySaved method (Add/Get).
        /// Invoked when NavigationBarSettings has been saved.
        /// </summary>
        public static Action<RiaSession, NavigationBarSettings> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Register a method to be executed when NavigationBarSettings.EntitySaved() is invoked.
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, NavigationBarSettings> savedMethod)
        {
            SavedMethod = (Action<RiaSession, NavigationBarSettings>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Un-Registers a method to be executed when NavigationBarSettings.EntitySaved() is invoked.
        /// </summary>
        public static void RemoveSavedMethod(Action<RiaSession, NavigationBarSettings> savedMethod)
        {
            SavedMethod = (Action<RiaSession, NavigationBarSettings>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Override of the normal DomainEntityWrapper.EntityDeleted method.
        /// It uses the static method NavigationBarSettings.DeletedMethod()
        /// </summary>
        public override void EntityDeleted()
        {
            // Deleted Method
            if (null != DeletedMethod)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Static EntityDeleted method (Add/Get).
        /// Invoked when NavigationBarSettings has been deleted.
        /// </summary>
        public static Action<RiaSession, NavigationBarSettings> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Register a method to be executed when NavigationBarSettings.EntityDeleted() is invoked.
        /// </summary>
        public static void AddDeletedMethod(Action<RiaSession, NavigationBarSettings> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, NavigationBarSettings>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Un-Registers a method to be executed when NavigationBarSettings.EntityDeleted() is invoked.
        /// </summary>
        public static void RemoveDeletedMethod(Action<RiaSession, NavigationBarSettings> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, NavigationBarSettings>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        #region Property Name

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        [DomainElementInstanceProperty()]
        public string Name
        {
            get
            {
                // Unlike Id and Version, this property reads Instance without a null check.
                return this.Instance.Name;
            }
            set
            {
                this.Instance.Name = value;
            }
        }

        #endregion Property Name

        #region Property StereoType

        /// <summary>
        /// Gets or sets the StereoType.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
        public IStereoType StereoType
        {
            get
            {
                return this.Instance.StereoType;
            }
            set
            {
                this.Instance.StereoType = value;
            }
        }

        #endregion Property StereoType

        #region Property AllProperties

        /// <summary>
        /// Gets AllProperties.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }

        /// <summary>
        /// Adds a IProperty instance
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
          this.Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Removes a IProperty instance
        /// </summary>
        public void RemoveItemFromAllProperties(IProperty item)
        {
          this.Instance.RemoveItemFromAllProperties(item);
        }

        #endregion Property AllProperties

        /// <summary>
        /// Constructor
        /// Used for new objects of this type that are located on the client side
        /// </summary>
        public NavigationBarSettings(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            // A new element is created with the subtype marker below. GetNavigationBarSettings
            // filters on this same string, so the two must always match.
            this.RiaSession = session;
            this.Instance = new IDomainElement();
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceEntityWrappers.NavigationBarSettings";
        }

        /// <summary>
        /// Constructor
        /// Wraps an existing entity instance.
        /// </summary>
        public NavigationBarSettings(RiaSession session, IDomainElement instance)
        {
          if (session == null)
            throw new ArgumentNullException("session");
          if (instance == null)
            throw new ArgumentNullException("instance");
          RiaSession = session;
          // The entity is unproxied against this session so that property reads and writes go to
          // the underlying element.
          Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }

        #region Property ExpandedViewGroupUuids

        /// <summary>
        /// Gets or sets the ExpandedViewGroupUuids.
        /// </summary>
        [DomainElementProperty()]
        public string ExpandedViewGroupUuids
        {
            get
            {
                // A missing property or a null stored value reads as an empty string, so callers
                // never receive null.
                string result = "";
                // Settings are kept as a named DomainElementProperty row rather than a column. The
                // name here must match the one used by the setter.
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ExpandedViewGroupUuids");
                if (property != null && property.ValueAsString != null)
                {
                    result = property.ValueAsString;
                }

                return result;
            }
            set
            {
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ExpandedViewGroupUuids");
                if (property == null)
                {
                    // The first write creates the property row and links it to this element. It
                    // fires the update and touch even when the value is null or empty.
                    property = new IDomainElementProperty();
                    property.PropertyName = "ExpandedViewGroupUuids";
                    property.DomainElement = this.Instance;
                    property.ValueAsString = value;
                    this.EntityUpdated("ExpandedViewGroupUuids");
                    Instance.Touch();
                }
                else
                {
                    // Writing the same value again is a no-op, so it raises no update event and
                    // does not touch the element.
                    if (property.ValueAsString != value)
                    {
                        property.ValueAsString = value;
                        // Subscribers are notified before Touch marks the element as modified.
                        this.EntityUpdated("ExpandedViewGroupUuids");
                        Instance.Touch();
                    }
                }
            }
        }

        #endregion Property ExpandedViewGroupUuids

        #region Relation ProjectUser

        /// <summary>
        /// Gets or sets the ProjectUser.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser ProjectUser
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }

                // The owning ProjectUser is the element's Parent, read through a typed cast of
                // that parent.
                return this.Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser>();
            }
            set
            {
                if (this.Instance == null)
                {
                    return;
                }

                // Setting null detaches the element from its owner.
                if (value == null)
                {
                    this.Instance.Parent = null;
                    return;
                }

                // Parent is reassigned only when it actually changes, which avoids a redundant
                // write when the value is equal.
                if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value))
                {
                    this.Instance.Parent = value;
                }
            }
        }

        #endregion Relation ProjectUser

        /// <summary>
        /// Static EntityLifeCycleUpdated method (Add/Get).
        /// Invoked when the entity lifecycle of NavigationBarSettings has been updated.
        /// </summary>
        public static Action<RiaSession, NavigationBarSettings> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        /// Register a method to be executed when NavigationBarSettings.EntityLifecycleUpdated() is invoked.
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, NavigationBarSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, NavigationBarSettings>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Un-Registers a method to be executed when NavigationBarSettings.EntityLifecycleUpdated() is invoked.
        /// </summary>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, NavigationBarSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, NavigationBarSettings>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Override of the normal DomainEntityWrapper.EntityLifecycleUpdated method.
        /// It uses the static method NavigationBarSettings.EntityLifecycleUpdatedMethod()
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            // EntityLifecycle Updated Method
            if (null != EntityLifecycleUpdatedMethod)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Invokes the Updated methods for NavigationBarSettings
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This path invokes the same UpdatedMethod list as EntityUpdated, but uses a
            // null-conditional call on a single read of the delegate.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
    }

    /// <summary>
    /// EntityWrapperExtension: Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceEntityWrappers.InStepWorkspaceEntityWrappersProjectUserExt
    /// </summary>
    [EntityWrapperExtension(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser))]
    public static class InStepWorkspaceEntityWrappersProjectUserExt
    {
        /// <summary>
        /// Gets the NavigationBarSettings.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(NavigationBarSettings))]
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DomainElements")]
        public static IList<NavigationBarSettings> GetNavigationBarSettings(this Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser projectUser, RiaSession session)
        {
            IList<NavigationBarSettings> list = new List<NavigationBarSettings>();
            // Only elements carrying this wrapper's subtype marker are wrapped. Other
            // DomainElements owned by the user are skipped. With no matches the result is an empty
            // list.
            foreach (var v in projectUser.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceEntityWrappers.NavigationBarSettings"))
            {
                // Each call creates new wrapper objects, so two calls never return the same
                // wrapper instances.
                list.Add(new InStepWorkspaceEntityWrappers.NavigationBarSettings(session, v));
            }

            return list;
        }
    }


    /// <summary>
    /// StereotypeDefinitionReader
    /// </summary>
    public class StereotypeDefinitionReader : StereotypeDefinitionReaderBase
    {
        /// <summary>
        /// GetStereotypeDefinitionDocument
        /// </summary>
        /// <returns></returns>
        public override XDocument GetStereotypeDefinitionDocument()
        {
            // The resource name must match the embedded file's namespace-qualified name. If it
            // does not match, GetManifestResourceStream returns null and XDocument.Load throws.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceEntityWrappers.StereotypeDefinition.xml"))
            {
                return XDocument.Load(stream);
            }
        }
    }
}
