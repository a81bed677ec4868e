/*
 * Presents a generic domain element as a typed bookmark-mapping navigation-path entity, and keeps
 * all of its state in the wrapped element rather than in the wrapper. String settings are stored
 * as name/value records in the element's DomainElementProperties and found by property name.
 * Static delegate chains hold validation, update, save, delete and lifecycle callbacks; they are
 * shared by every instance and changed only through the Add/Remove methods, and the instance hooks
 * call them with the session and the wrapper. Related children and parents are found by comparing
 * subtype names and are wrapped in new objects on each read. A non-null session is required.
 */
#pragma warning disable RES1200

using System;
using MMC = System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using NH = NHibernate;
using RESCOM = Ixtevo.Objectif.Components.EntityComponent.Entities;
using REPOUB = Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper
{
    /// <summary>
    /// Entitätenmapping um Modellnavigationspfade auf Powerpoint-Dateien zu mappen.
    /// </summary>
    [DomainEntityWrapper(typeof(RESCOM.IDomainElement))]
    [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
    public class PowerPointBookmarkMappingContextNavigationPath : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Static, so one chain serves every instance in every session; it stays null until the
        /// first callback is added.
        /// </summary>
        private static Func<RiaSession, PowerPointBookmarkMappingContextNavigationPath, string> _validationMethod;

        private static Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath, string> _updatedMethod;

        private static Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath> _savedMethod;

        private static Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath> _deletedMethod;

        private static Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Passed to each callback and to every wrapper created for a related element, so related
        /// wrappers share this session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Assigned only in the constructors; every property reads and writes through this object,
        /// and the wrapper keeps no copy of its values.
        /// </summary>
        public RESCOM.IDomainElement Instance { get; private set; }

        /// <summary>
        /// Oberklasse für typgerechte Instanz.
        /// </summary>
        public override object GetInstance()
        {
            // Returns the wrapped element, not the wrapper.
            return Instance;
        }

        /// <summary>
        /// Bestimmung, ob Element transient
        /// </summary>
        public override bool IsEntityTransient
        {
            get
            {
                // Reads the flag straight from the wrapped element; no state is cached here.
                return Instance.IsEntityTransient;
            }
        }

        /// <summary>
        /// Bestimmung, ob Element persistent
        /// </summary>
        public override bool IsEntityPersistent
        {
            get
            {
                // Reads the flag straight from the wrapped element, as the transient flag does.
                return Instance.IsEntityPersistent;
            }
        }

        /// <summary>
        /// Bestimmung, ob Element gelöscht
        /// </summary>
        public override bool IsEntityDeleted
        {
            get
            {
                // Reads the flag straight from the wrapped element, as the other state flags do.
                return Instance.IsEntityDeleted;
            }
        }

        /// <summary>
        /// Falls back to 0 when no element is wrapped, instead of reading through a null reference.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id { get { return (Instance != null) ? Instance.Id : 0; } }

        /// <summary>
        /// Falls back to 0 when no element is wrapped, as Id does.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version { get { return (Instance != null) ? Instance.Version : 0; } }

        /// <summary>
        /// Returns the joined messages of all registered validators, or an empty string when none
        /// are registered or none report an error.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string errors = string.Empty;
                // Each delegate in the chain is called on its own, because invoking a multicast
                // Func directly yields only the last result; GetInvocationList returns Delegate[],
                // hence the cast.
                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, PowerPointBookmarkMappingContextNavigationPath, string>>())
                {
                    string error = method(RiaSession, this);
                    // A newline goes in only when both the text so far and the new message are
                    // non-empty. For example, results "A", "", "B" give "A", then "A", then "A" +
                    // newline + "B"; results "", "B" give just "B".
                    errors = errors + (string.IsNullOrEmpty(errors) || string.IsNullOrEmpty(error) ? "" : System.Environment.NewLine) + error;
                }
                return errors;
            }
            return string.Empty;
        }

        public static Func<RiaSession, PowerPointBookmarkMappingContextNavigationPath, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The setter is private, so the chains change only through the Add and Remove methods
            // below.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        public static void AddValidationMethod(Func<RiaSession, PowerPointBookmarkMappingContextNavigationPath, string> validationMethod)
        {
            // Delegate.Combine with a null chain returns the added delegate alone; adding the same
            // delegate twice makes it run twice.
            ValidationMethod = (Func<RiaSession, PowerPointBookmarkMappingContextNavigationPath, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<RiaSession, PowerPointBookmarkMappingContextNavigationPath, string> validationMethod)
        {
            // Delegate.Remove drops the last matching entry; removing the only entry leaves null,
            // which the invoking hooks check for.
            ValidationMethod = (Func<RiaSession, PowerPointBookmarkMappingContextNavigationPath, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Runs every registered update callback in order; an exception in one stops the ones after
        /// it. The property setters below call this after each change.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                // The property is read twice, once for the check and once for the call, so a
                // removal between them can leave null.
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Does the same as EntityUpdated, but reads the chain only once through the
        /// null-conditional call.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
            }
        }

        public static void AddUpdatedMethod(Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Runs the shared save callbacks with this wrapper; does nothing when none are registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath> savedMethod)
        {
            // A null chain plus one delegate yields that delegate, as with the validation chain.
            SavedMethod = (Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath> savedMethod)
        {
            SavedMethod = (Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Runs the shared delete callbacks with this wrapper; does nothing when none are
        /// registered.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath> deletedMethod)
        {
            // The same delegate added twice runs twice on delete.
            DeletedMethod = (Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// The chain read by EntityLifecycleUpdated below; it is kept apart from the per-property
        /// update chain.
        /// </summary>
        public static Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, PowerPointBookmarkMappingContextNavigationPath>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Called without a property name, unlike EntityUpdated, so handlers get only the session
        /// and the wrapper.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// A direct pass-through to the element; unlike the stored string settings below, it raises
        /// no update callback and does not touch the element.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get { return Instance.Name; }

            set { Instance.Name = value; }
        }

        /// <summary>
        /// A pass-through to the element's stereotype, with no update callback.
        /// </summary>
        [Subsets(typeof(RESCOM.IElement), "StereoType")]
        public RESCOM.IStereoType StereoType
        {
            get { return Instance.StereoType; }

            set { Instance.StereoType = value; }
        }

        /// <summary>
        /// Exposed read-only; changes go through the two methods below, which forward to the
        /// element.
        /// </summary>
        [Subsets(typeof(RESCOM.IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<RESCOM.IProperty> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        public void AddItemToAllProperties(RESCOM.IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(RESCOM.IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// The value lives in a name/value record under the key "NavigationProperty", not in a
        /// field of the element.
        /// </summary>
        [DomainElementProperty]
        public String NavigationProperty
        {
            get
            {
                String value = "";

                // Takes the first record with this name; if several exist, the others are ignored
                // on read and on write.
                RESCOM.IDomainElementProperty valuable =
                    Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "NavigationProperty");
                {
                    // A missing record and a null value both read as "", so callers cannot tell an
                    // unset value from an empty one.
                    if (valuable != null && valuable.ValueAsString != null)
                    {
                        value = valuable.ValueAsString;
                    }
                }

                return value;
            }

            // Writes only when something changes, and in that case fires the update callbacks and
            // touches the element.
            set
            {
                RESCOM.IDomainElementProperty valuable =
                    Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "NavigationProperty");
                {
                    // With no record yet, one is created and the callbacks fire even if the value
                    // is null or "". For example, setting "" creates a record and fires once, and
                    // setting "" again does nothing.
                    if (valuable == null)
                    {
                        valuable = new RESCOM.IDomainElementProperty();
                        valuable.PropertyName = "NavigationProperty";
                        // Nothing else here adds the new record to the collection, so this
                        // assignment is its only link to the element.
                        valuable.DomainElement = Instance; // wichtig !
                        valuable.ValueAsString = value;
                        EntityUpdated("NavigationProperty");
                        Instance.Touch();
                        return;
                    }
                    else if (valuable.ValueAsString != value)
                    {
                        valuable.ValueAsString = value;
                        // Callbacks run before Touch, so handlers see the new value before the
                        // element is touched.
                        EntityUpdated("NavigationProperty");
                        Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// Stored and read with the same record pattern as NavigationProperty, under the key
        /// "EntityOrWrapperTypeFullName".
        /// </summary>
        [DomainElementProperty]
        public String EntityOrWrapperTypeFullName
        {
            get
            {
                String value = "";

                RESCOM.IDomainElementProperty valuable =
                    Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "EntityOrWrapperTypeFullName");
                {
                    if (valuable != null && valuable.ValueAsString != null)
                    {
                        value = valuable.ValueAsString;
                    }
                }

                return value;
            }

            set
            {
                RESCOM.IDomainElementProperty valuable =
                    Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "EntityOrWrapperTypeFullName");
                {
                    // With no record yet, one is created and the callbacks fire even for an empty
                    // value.
                    if (valuable == null)
                    {
                        valuable = new RESCOM.IDomainElementProperty();
                        valuable.PropertyName = "EntityOrWrapperTypeFullName";
                        valuable.DomainElement = Instance; // wichtig !
                        valuable.ValueAsString = value;
                        EntityUpdated("EntityOrWrapperTypeFullName");
                        Instance.Touch();
                        return;
                    }
                    else if (valuable.ValueAsString != value)
                    {
                        valuable.ValueAsString = value;
                        EntityUpdated("EntityOrWrapperTypeFullName");
                        Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same record pattern under the key "SourceArtifactPropertyName".
        /// </summary>
        [DomainElementProperty]
        public String SourceArtifactPropertyName
        {
            get
            {
                String value = "";

                RESCOM.IDomainElementProperty valuable =
                    Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SourceArtifactPropertyName");
                {
                    if (valuable != null && valuable.ValueAsString != null)
                    {
                        value = valuable.ValueAsString;
                    }
                }

                return value;
            }

            set
            {
                RESCOM.IDomainElementProperty valuable =
                    Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SourceArtifactPropertyName");
                {
                    if (valuable == null)
                    {
                        valuable = new RESCOM.IDomainElementProperty();
                        valuable.PropertyName = "SourceArtifactPropertyName";
                        valuable.DomainElement = Instance; // wichtig !
                        valuable.ValueAsString = value;
                        EntityUpdated("SourceArtifactPropertyName");
                        Instance.Touch();
                        return;
                    }
                    else if (valuable.ValueAsString != value)
                    {
                        valuable.ValueAsString = value;
                        EntityUpdated("SourceArtifactPropertyName");
                        Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same record pattern under the key "ContextStereoTypeName".
        /// </summary>
        [DomainElementProperty]
        public String ContextStereoTypeName
        {
            get
            {
                String value = "";

                RESCOM.IDomainElementProperty valuable =
                    Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ContextStereoTypeName");
                {
                    if (valuable != null && valuable.ValueAsString != null)
                    {
                        value = valuable.ValueAsString;
                    }
                }

                return value;
            }

            set
            {
                RESCOM.IDomainElementProperty valuable =
                    Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ContextStereoTypeName");
                {
                    // On first write a record is created, linked to the element, and the update is
                    // announced.
                    if (valuable == null)
                    {
                        valuable = new RESCOM.IDomainElementProperty();
                        valuable.PropertyName = "ContextStereoTypeName";
                        valuable.DomainElement = Instance; // wichtig !
                        valuable.ValueAsString = value;
                        EntityUpdated("ContextStereoTypeName");
                        Instance.Touch();
                        return;
                    }
                    else if (valuable.ValueAsString != value)
                    {
                        valuable.ValueAsString = value;
                        EntityUpdated("ContextStereoTypeName");
                        Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same record pattern under the key "LocalizationKey".
        /// </summary>
        [DomainElementProperty]
        public String LocalizationKey
        {
            get
            {
                String value = "";

                RESCOM.IDomainElementProperty valuable =
                    Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "LocalizationKey");
                {
                    if (valuable != null && valuable.ValueAsString != null)
                    {
                        value = valuable.ValueAsString;
                    }
                }

                return value;
            }

            set
            {
                RESCOM.IDomainElementProperty valuable =
                    Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "LocalizationKey");
                {
                    if (valuable == null)
                    {
                        valuable = new RESCOM.IDomainElementProperty();
                        valuable.PropertyName = "LocalizationKey";
                        valuable.DomainElement = Instance; // wichtig !
                        valuable.ValueAsString = value;
                        EntityUpdated("LocalizationKey");
                        Instance.Touch();
                        return;
                    }
                    else if (valuable.ValueAsString != value)
                    {
                        valuable.ValueAsString = value;
                        EntityUpdated("LocalizationKey");
                        Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new list of child path wrappers on every read, so adding to or removing from
        /// the list does not change the model.
        /// </summary>
        [Subsets(typeof(RESCOM.IElement), "DomainElements", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMappingContextNavigationPath")]
        public virtual MMC.IList<REPOUB.PowerPointBookmarkMappingContextNavigationPath> ContextNavigationPath
        {
            get
            {
                MMC.IList<REPOUB.PowerPointBookmarkMappingContextNavigationPath> list = new MMC.List<REPOUB.PowerPointBookmarkMappingContextNavigationPath>();

                // Returns an empty list instead of failing when no element is wrapped.
                if (Instance == null)
                {
                    return list;
                }

                // Only children whose subtype name equals this type's full name are included;
                // children of other subtypes are skipped.
                foreach (RESCOM.IDomainElement instance in
                    Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMappingContextNavigationPath"))
                {
                    // Each child gets a new wrapper bound to this wrapper's session, so two reads
                    // return different wrapper objects for the same element.
                    list.Add(new REPOUB.PowerPointBookmarkMappingContextNavigationPath(RiaSession, instance));
                }

                return list;
            }
        }

        /// <summary>
        /// The owning mapping, if the parent element is one; this shares Instance.Parent with
        /// ParentContextNavigationPath.
        /// </summary>
        [Subsets(typeof(RESCOM.IElement), "Owner", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMapping")]
        public virtual REPOUB.PowerPointBookmarkMapping BookmarkMapping
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                RESCOM.IDomainElement parentInstance = Instance.GetParentAs<RESCOM.IDomainElement>();
                // A parent of any other subtype, or no parent at all, gives null.
                if (parentInstance != null && parentInstance.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMapping")
                {
                    return new REPOUB.PowerPointBookmarkMapping(RiaSession, parentInstance);
                }
                else
                {
                    return null;
                }
            }

            // Setting this replaces any parent, including one set through
            // ParentContextNavigationPath.
            set
            {
                if (Instance == null)
                {
                    return;
                }

                // Null detaches the element from whatever parent it has, even when that parent is
                // a navigation path rather than a mapping.
                if (value == null)
                {
                    Instance.Parent = null;
                    return;
                }

                // Parent is assigned only when it differs from the target's element, so assigning
                // the current owner again causes no write.
                if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                {
                    Instance.Parent = value.Instance;
                }
            }
        }

        /// <summary>
        /// The enclosing path when paths are nested; it uses the same Parent link as
        /// BookmarkMapping, so an element has at most one of the two.
        /// </summary>
        [Subsets(typeof(RESCOM.IElement), "Owner", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMappingContextNavigationPath")]
        public virtual REPOUB.PowerPointBookmarkMappingContextNavigationPath ParentContextNavigationPath
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                RESCOM.IDomainElement parentInstance = Instance.GetParentAs<RESCOM.IDomainElement>();
                // Only a parent with this type's subtype name counts; a mapping parent gives null
                // here.
                if (parentInstance != null && parentInstance.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMappingContextNavigationPath")
                {
                    return new REPOUB.PowerPointBookmarkMappingContextNavigationPath(RiaSession, parentInstance);
                }
                else
                {
                    return null;
                }
            }

            set
            {
                if (Instance == null)
                {
                    return;
                }

                // Null clears Parent regardless of that parent's subtype.
                if (value == null)
                {
                    Instance.Parent = null;
                    return;
                }

                // Skips the write when the parent is already the target's element.
                if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                {
                    Instance.Parent = value.Instance;
                }
            }
        }

        /// <summary>
        /// Entitätenkonstruktor
        /// </summary>
        public PowerPointBookmarkMappingContextNavigationPath(RiaSession session)
        {
            // The session is checked first, so no partial state is set when it is missing.
            if (session == null)
            {
                 throw new ArgumentNullException("session");
            }

            RiaSession = session;

            // A new element is created for a new entity; its persistence state comes from the
            // element itself.
            Instance = new RESCOM.IDomainElement();

            // Stamping the subtype name is what lets the subtype filters in the navigation
            // properties recognise this element as a path.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMappingContextNavigationPath";
        }

        /// <summary>
        /// Entitätenkonstruktor
        /// </summary>
        public PowerPointBookmarkMappingContextNavigationPath(RiaSession session, RESCOM.IDomainElement instance)
        {
            // Both arguments are checked before anything is assigned.
            if (session == null)
            {
                 throw new ArgumentNullException("session");
            }

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            RiaSession = session;

            // Keeps the element returned by EntityService.UnproxyEntity, not the argument passed
            // in, and does not set the subtype name, so an existing element keeps its own.
            Instance = EntityService.UnproxyEntity<RESCOM.IDomainElement>(session, instance);
        }
    }
}
