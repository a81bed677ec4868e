/*
 * Exposes a generic domain element as a typed settings object: two boolean flags, two string
 * settings, an owning project and a directory product reference. Scalar settings are stored as
 * named property records on the element, the project as the element's parent, and the directory
 * product as a reference-valued property record. Each setter finds the named record, creates it
 * when it is absent, and on a change raises EntityUpdated and then calls Touch on the element.
 * Lifecycle callbacks go to static delegates that all instances share and that are registered
 * through Add/Remove pairs. A wrapper either builds a fresh element stamped with this class's full
 * name as SubtypeName, or wraps an existing element after unproxying it.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers
{
    [DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public class ProjectIcsFileSettings : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Set once by a constructor and passed as the first argument to every static handler, so
        /// handlers can query within the same session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Get the instance reference to the existing related domain element.
        /// </summary>
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance { get; private set; }

        /// <summary>
        /// Returns the instance to the current domain element.
        /// </summary>
        /// <returns>The current instance is returned.</returns>
        public override Object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// The three lifecycle flags are read straight from the wrapped element, with no state of
        /// their own.
        /// </summary>
        public override bool IsEntityTransient
        {
            get { return Instance.IsEntityTransient; }
        }

        public override bool IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }

        public override bool IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }

        /// <summary>
        /// Returns 0 instead of throwing when no element is wrapped; Version below follows the same
        /// rule.
        /// </summary>
        [DomainElementInstanceProperty()]
        public long Id
        {
            get
            {
                return (Instance != null ? Instance.Id : 0);
            }
        }

        [DomainElementInstanceProperty()]
        public long Version
        {
            get
            {
                return (Instance != null ? Instance.Version : 0);
            }
        }

        /// <summary>
        /// Runs every registered validator and joins their messages; returns String.Empty when none
        /// are registered.
        /// </summary>
        public override String Validate()
        {
            if (ValidationMethod != null)
            {
                String result = String.Empty;
                // GetInvocationList splits the multicast delegate so each validator's string can
                // be collected; a single Invoke would keep only the last return value.
                foreach (Func<RiaSession, ProjectIcsFileSettings, String> method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ProjectIcsFileSettings, String>>())
                    result += (String.IsNullOrEmpty(result) ? "" : Environment.NewLine) + method(RiaSession, this);
                return result;
            }
            return String.Empty;
        }

        /// <summary>
        /// Static, so one handler chain serves every ProjectIcsFileSettings instance in every
        /// session; only the Add/Remove methods can change it.
        /// </summary>
        public static Func<RiaSession, ProjectIcsFileSettings, String> ValidationMethod
        {
            get { return _validationMethod; }
            // The store is an Interlocked.Exchange; the += and -= in the Add/Remove methods first
            // read through the getter, then store the combined delegate here.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        public static void AddValidationMethod(Func<RiaSession, ProjectIcsFileSettings, String> validationMethod)
        {
            // Standard delegate combining: adding the same handler twice makes it run twice, and
            // one Remove call drops only its last occurrence.
            ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<RiaSession, ProjectIcsFileSettings, String> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }

        private static Func<RiaSession, ProjectIcsFileSettings, String> _validationMethod;

        /// <summary>
        /// Called by the setters below after a value actually changes, with the setting's name as
        /// the third argument.
        /// </summary>
        public override void EntityUpdated(String propertyName)
        {
            // The handlers run in registration order; an exception thrown by one stops the ones
            // after it and reaches the setter's caller.
            if (UpdatedMethod != null)
                UpdatedMethod(RiaSession, this, propertyName);
        }

        public static Action<RiaSession, ProjectIcsFileSettings, String> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Same dispatch as EntityUpdated, reached through a different base-class override.
        /// </summary>
        public override void InvokeUpdatedMethods(String propertyName)
        {
            if (UpdatedMethod != null)
                UpdatedMethod(RiaSession, this, propertyName);
        }

        public static void AddUpdatedMethod(Action<RiaSession, ProjectIcsFileSettings, String> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, ProjectIcsFileSettings, String> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        private static Action<RiaSession, ProjectIcsFileSettings, String> _updatedMethod;

        /// <summary>
        /// Forwards a save notification to SavedMethod; nothing happens when no handler is
        /// registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
                SavedMethod(RiaSession, this);
        }

        public static Action<RiaSession, ProjectIcsFileSettings> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, ProjectIcsFileSettings> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<RiaSession, ProjectIcsFileSettings> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        private static Action<RiaSession, ProjectIcsFileSettings> _savedMethod;

        /// <summary>
        /// Forwards a delete notification to DeletedMethod; nothing happens when no handler is
        /// registered.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
                DeletedMethod(RiaSession, this);
        }

        public static Action<RiaSession, ProjectIcsFileSettings> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<RiaSession, ProjectIcsFileSettings> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<RiaSession, ProjectIcsFileSettings> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        private static Action<RiaSession, ProjectIcsFileSettings> _deletedMethod;

        /// <summary>
        /// A separate static chain for lifecycle changes, fired only from EntityLifecycleUpdated.
        /// </summary>
        public static Action<RiaSession, ProjectIcsFileSettings> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ProjectIcsFileSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ProjectIcsFileSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        private static Action<RiaSession, ProjectIcsFileSettings> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Nothing happens when no handler is registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
                EntityLifecycleUpdatedMethod(RiaSession, this);
        }

        /// <summary>
        /// A plain pass-through to the element; unlike the settings properties, it raises no
        /// EntityUpdated and does not call Touch.
        /// </summary>
        [DomainElementInstanceProperty()]
        public String Name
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

        /// <summary>
        /// A pass-through to the element's stereotype, with no change notification.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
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

        /// <summary>
        /// Read-only view; changes go through the two methods below, which delegate to the element.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }
    
        public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }
    
        public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }
    
        /// <summary>
        /// Constructor to create a new instance.
        /// </summary>
        public ProjectIcsFileSettings(RiaSession session)
        {
            // Rejects a null session before any state is created, so every handler always receives
            // a session.
            if (session == null)
                throw new ArgumentNullException("session");
            RiaSession = session;
            // A brand-new element; it has no property records yet, so every setting getter returns
            // its default until a setter creates a record.
            Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
            // The literal is this class's full type name; it marks the element's subtype, in the
            // way SystemNotificationSettingsExtension matches SubtypeName against
            // typeof(...).FullName.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ProjectIcsFileSettings";
        }

        /// <summary>
        /// Constructor to initialize the wrapper with a domain element instance.
        /// </summary>
        /// <param name="session">Riaservices session.</param>
        /// <param name="instance">Domain element instance whose related properties are related as underlaying properties.</param>
        public ProjectIcsFileSettings(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            // Both arguments are required; this overload never creates an element.
            if (instance == null)
                throw new ArgumentNullException("instance");
            RiaSession = session;
            // Stores the unproxied entity instead of the passed reference, so the wrapper holds
            // the concrete element.
            Instance = EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
        }
    
        #region IcsData properties that are not considered to be a domain element link.
        /// <summary>
        /// An ICS file contains attendees data whether to append ICS attendees to RIA event attendees or to overwrite existing attendees.
        /// </summary>
        [DomainElementProperty()]
        public bool AppendAttendees
        {
            get
            {
                // Defaults to false when there is no "AppendAttendees" record or when its
                // ValueAsBool is null.
                Boolean result = false;
                // Records are matched by name; if several share the name, the first one in the
                // collection wins, both here and in the setter.
                var p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "AppendAttendees");
                if (p != null)
                {
                    if (p.ValueAsBool.HasValue)
                    {
                        result = p.ValueAsBool.Value;
                    }
                }
                return result;
            }
            set
            {
                var p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "AppendAttendees");
                // On the first write the record is created and the event is raised even if the
                // value is false, which matches the getter's default.
                if (p == null)
                {
                    // The new record is linked through its DomainElement, and Touch is called on
                    // the owning element.
                    p = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    p.PropertyName = "AppendAttendees";
                    p.DomainElement = Instance;
                    p.ValueAsBool = value;
                    EntityUpdated("AppendAttendees");
                    Instance.Touch();
                }
                else
                {
                    // This is a nullable comparison: a stored null differs from both true and
                    // false, so it is overwritten and the event fires.
                    if (p.ValueAsBool != value)
                    {
                        p.ValueAsBool = value;
                        EntityUpdated("AppendAttendees");
                        Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// An ICS file contains attachments data whether to append ICS attachments to RIA event attachements or to overwrite existing attachments.
        /// </summary>
        [DomainElementProperty()]
        public bool AppendAttachments
        {
            get
            {
                // Same storage pattern as AppendAttendees, under the record name
                // "AppendAttachments".
                Boolean result = false;
                var p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "AppendAttachments");
                if (p != null)
                {
                    if (p.ValueAsBool.HasValue)
                    {
                        result = p.ValueAsBool.Value;
                    }
                }
                return result;
            }
            set
            {
                var p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "AppendAttachments");
                if (p == null)
                {
                    p = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    p.PropertyName = "AppendAttachments";
                    p.DomainElement = Instance;
                    p.ValueAsBool = value;
                    EntityUpdated("AppendAttachments");
                    Instance.Touch();
                }
                else
                {
                    if (p.ValueAsBool != value)
                    {
                        p.ValueAsBool = value;
                        EntityUpdated("AppendAttachments");
                        Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// A RIA property whose value is used kust as a start date of a requirement that is created dureing the import.
        /// </summary>
        [DomainElementProperty()]
        public string RequirementStartDateProperty
        {
            get
            {
                // Returns "" instead of null when the record is missing or holds no string, so
                // callers can test with String.IsNullOrEmpty.
                String result = "";
                var p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "RequirementStartDateProperty");
                if (p != null)
                {
                    if (p.ValueAsString != null)
                    {
                        result = p.ValueAsString;
                    }
                }
                return result;
            }
            set
            {
                var p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "RequirementStartDateProperty");
                if (p == null)
                {
                    p = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    p.PropertyName = "RequirementStartDateProperty";
                    p.DomainElement = Instance;
                    p.ValueAsString = value;
                    EntityUpdated("RequirementStartDateProperty");
                    Instance.Touch();
                }
                else
                {
                    // Strings compare by value. Writing null over a stored null changes nothing
                    // and raises no event, although the getter reports "" in that case.
                    if (p.ValueAsString != value)
                    {
                        p.ValueAsString = value;
                        EntityUpdated("RequirementStartDateProperty");
                        Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// A RIA property whose value is used kust as a end date of a requirement that is created dureing the import.
        /// </summary>
        [DomainElementProperty()]
        public string RequirementEndDateProperty
        {
            get
            {
                // Same storage and defaulting rules as RequirementStartDateProperty, under the
                // record name "RequirementEndDateProperty".
                String result = "";
                var p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "RequirementEndDateProperty");
                if (p != null)
                {
                    if (p.ValueAsString != null)
                    {
                        result = p.ValueAsString;
                    }
                }
                return result;
            }
            set
            {
                var p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "RequirementEndDateProperty");
                if (p == null)
                {
                    p = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    p.PropertyName = "RequirementEndDateProperty";
                    p.DomainElement = Instance;
                    p.ValueAsString = value;
                    EntityUpdated("RequirementEndDateProperty");
                    Instance.Touch();
                }
                else
                {
                    if (p.ValueAsString != value)
                    {
                        p.ValueAsString = value;
                        EntityUpdated("RequirementEndDateProperty");
                        Instance.Touch();
                    }
                }
            }
        }
        #endregion IcsData properties that are not considered to be a domain element link.
    
        #region IcsData domain element links that are not tree links.
    
    	/// <summary>
        /// The project that handles ICS file.
    	/// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Project Project
        {
            get
            {
                // The project is stored as the element's tree parent, not as a property record.
                if (Instance == null)
                    return null;
                else
                    return Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.Project>();
            }
            set
            {
                if (Instance == null)
                    return;
                else if (value == null)
                    Instance.Parent = null;
                else if (Instance.Parent == null || !Instance.Parent.Equals(value))
                    Instance.Parent = value;
            }
        }

        /// <summary>
        /// The IcsDirectory product
        /// </summary>
        [DomainElementProperty(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty))]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct IcsDirectoryProduct
        {
            get
            {
                if (Instance == null)
                    return null;
                else
                {
                    // The ?. handles a missing record. The as-cast yields null when the stored
                    // reference is not a DirectoryProduct, so the getter cannot tell that apart
                    // from no value.
                    DirectoryProduct result = Instance.GetDomainProperty("IcsDirectoryProduct")?.ValueAsReference as DirectoryProduct;
                    if (result == null)
                        return null;
                    else
                        return result;
                }
            }
            set
            {
                if (Instance == null)
                    return;
                else
                {
                    var p = Instance.GetDomainProperty("IcsDirectoryProduct");
                    // A null value, or one that is not an IElement, goes down the removal branch.
                    var v = value as Ixtevo.Objectif.Components.EntityComponent.Entities.IElement;
                    if (v == null)
                    {
                        // When there is no record to remove, nothing happens and no event is
                        // raised.
                        if (p != null)
                        {
                            // Clearing deletes the record instead of storing a null reference, so
                            // a later set recreates it.
                            p.Remove();
                            EntityUpdated("IcsDirectoryProduct");
                            Instance.Touch();
                        }
                    }
                    else
                    {
                        if (p == null)
                        {
                            // A new record's ValueAsReference is null, so the equality check below
                            // falls through and the first assignment always notifies.
                            p = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty() { PropertyName = "IcsDirectoryProduct", DomainElement = Instance };
                        }
                        // Assigning the same reference again returns early, without an event or
                        // Touch.
                        if (p.ValueAsReference != null && p.ValueAsReference.Equals(v))
                            return;
                        else
                        {
                            p.ValueAsReference = v;
                            EntityUpdated("IcsDirectoryProduct");
                            Instance.Touch();
                        }
                    }
                }
            }
        }
        #endregion IcsData domain element links that are not tree links.
    
    }
}
