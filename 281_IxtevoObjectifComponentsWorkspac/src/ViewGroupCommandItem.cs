/*
 * Wraps an IDomainDependency entity as a ViewGroupCommandItem. It exposes the entity's data as
 * typed properties from three sources: direct members such as Name and StereoType; relationship
 * slots such as Parent, ReferencedElement, ClientElement and ServerElement; and named entries in
 * DomainDependencyProperties that hold strings, byte arrays or element references. Lifecycle hooks
 * for validation, update, save, delete and lifecycle change are kept in static delegates, so
 * handlers registered once apply to every wrapper instance. Setters that change a named entry call
 * EntityUpdated, which runs the update handlers, and then Instance.Touch. Every handler receives
 * the RiaSession given to the constructor together with the wrapper itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using NHibernate;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers
{

    /// <summary>
    /// The attributes tie this wrapper to IDomainDependency and IElement for the RIA framework,
    /// which keeps the wrapped entity itself in Instance.
    /// </summary>
    [DomainEntityWrapperAttribute(typeof(IDomainDependency))]
    [GuaranteedAcceessKind(AccessKind.Read)]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    [IsReferenceOfElementAttribute(typeof(IElement))]
    public class ViewGroupCommandItem : AbstractDomainEntityWrapper
    {
        #region Private fields
        /// <summary>
        /// These five static slots are shared by all ViewGroupCommandItem objects, so a handler
        /// added here runs for whichever instance raises the matching event; each is null until the
        /// first handler is added.
        /// </summary>
        private static Func<RiaSession, ViewGroupCommandItem, String> _validationMethod;
        private static Action<RiaSession, ViewGroupCommandItem, String> _updatedMethod;
        private static Action<RiaSession, ViewGroupCommandItem> _savedMethod;
        private static Action<RiaSession, ViewGroupCommandItem> _deletedMethod;
        private static Action<RiaSession, ViewGroupCommandItem> _entityLifecycleUpdatedMethod;

        #endregion

        #region Protected properties
        /// <summary>
        /// Set once in the constructor and passed as the first argument to every registered
        /// handler.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        #endregion

        #region Public methods


        /// <summary>
        /// Unterliegende Domain-Instanz.
        /// </summary>
        public IDomainDependency Instance { get; private set; }

        /// <summary>
        /// Returns the wrapped IDomainDependency as an object, the same reference held in Instance.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Unlike Id and Version, the three state flags read Instance with no null check.
        /// </summary>
        public override Boolean IsEntityTransient
        {
            get
            {
                return Instance.IsEntityTransient;
            }
        }

        public override Boolean IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }

        public override Boolean IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }
        }


        /// <summary>
        /// Datenbank-Schlüssel.
        /// </summary>
        [DomainElementInstanceProperty]
        public Int64 Id
        {
            get
            {
                // A wrapper without an instance reports 0 here and in Version rather than
                // throwing.
                if (Instance != null)
                    return Instance.Id;
                return default(Int64);
            }
        }

        /// <summary>
        /// Versionsnummer.
        /// </summary>
        [DomainElementInstanceProperty]
        public Int64 Version
        {
            get
            {
                if (Instance != null)
                    return Instance.Version;
                return default(Int64);
            }
        }

        /// <summary>
        /// Runs every registered validation handler in invocation order and joins their results
        /// into one string, with a line break between them.
        /// An empty return value means no handler reported anything, or none is registered.
        /// </summary>
        public override String Validate()
        {
            // A null delegate means no validation handler is registered, so an empty string is
            // returned.
            if (ValidationMethod != null)
            {
                String result = String.Empty;
                // GetInvocationList yields the handlers in the order they were combined; each one
                // is called separately so that every handler's string is kept, not just the last
                // one's.
                foreach (Func<RiaSession, ViewGroupCommandItem, String> handler in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ViewGroupCommandItem, String>>())
                {
                    // A separator is only added once result is non-empty. For handlers that return
                    // "", "B" and "C", the first adds nothing, the second gives "B" and the third
                    // gives "B" + NewLine + "C". For handlers that return "A", "" and "B", the
                    // result is "A" + NewLine, then "A" + NewLine + NewLine + "B".
                    result += (String.IsNullOrEmpty(result) ? "" : Environment.NewLine) + handler(RiaSession, this);
                }
                return result;
            }
            return String.Empty;
        }

        /// <summary>
        /// The setter is private and swaps the field with Interlocked.Exchange; outside code
        /// changes the handler list only through AddValidationMethod and RemoveValidationMethod.
        /// </summary>
        public static Func<RiaSession, ViewGroupCommandItem, String> ValidationMethod
        {
            get { return _validationMethod; }
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        public static void AddValidationMethod(Func<RiaSession, ViewGroupCommandItem, String> validationMethod)
        {
            // Delegate.Combine with a null current value returns just the new handler. Adding the
            // same handler twice makes it run twice in Validate.
            ValidationMethod = (Func<RiaSession, ViewGroupCommandItem, String>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<RiaSession, ViewGroupCommandItem, String> validationMethod)
        {
            // Delegate.Remove takes out the last matching occurrence. Removing the only handler
            // leaves null, which Validate treats as no handler registered.
            ValidationMethod = (Func<RiaSession, ViewGroupCommandItem, String>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Runs every update handler with the changed property name. The named-entry setters below
        /// call this after writing a value and before Instance.Touch.
        /// </summary>
        public override void EntityUpdated(String propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, ViewGroupCommandItem, String> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// The update, save, delete and lifecycle slots follow the same rules as the validation
        /// slot: Combine appends a handler, Remove drops its last occurrence, and an empty list
        /// becomes null.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, ViewGroupCommandItem, String> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ViewGroupCommandItem, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, ViewGroupCommandItem, String> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ViewGroupCommandItem, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Runs the save handlers with this session and wrapper, and does nothing when none is
        /// registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, ViewGroupCommandItem> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, ViewGroupCommandItem> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ViewGroupCommandItem>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, ViewGroupCommandItem> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ViewGroupCommandItem>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Runs the delete handlers in the same way. A handler that throws stops the remaining ones
        /// in the multicast chain.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, ViewGroupCommandItem> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<RiaSession, ViewGroupCommandItem> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ViewGroupCommandItem>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, ViewGroupCommandItem> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ViewGroupCommandItem>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Holds the handlers run by EntityLifecycleUpdated; it is changed only through the add and
        /// remove methods below.
        /// </summary>
        public static Action<RiaSession, ViewGroupCommandItem> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ViewGroupCommandItem> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ViewGroupCommandItem>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ViewGroupCommandItem> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ViewGroupCommandItem>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Forwards the lifecycle event to the registered handlers, and does nothing when the slot
        /// is null.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Name.
        /// </summary>
        [DomainElementInstanceProperty]
        public String Name    
        {
            // Name and StereoType read and write Instance directly and raise no EntityUpdated
            // call, unlike the named-entry properties further down.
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
        /// Stereotyp.
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType    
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
        /// Attribute.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }
        /// <summary>
        /// AllProperties is returned as a ReadOnlyCollection, so items are added and removed only
        /// through these two methods, which forward to Instance.
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        

        #endregion

        #region Konstruktor

        /// <summary>
        /// Creates a new, unsaved dependency entity for this wrapper; a null session is rejected
        /// before anything is built.
        /// </summary>
        public ViewGroupCommandItem(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            RiaSession = session;
            Instance = new IDomainDependency();
            // Stamps the new entity with this wrapper's full type name as its SubtypeName. The
            // second constructor does not set it and keeps whatever value the given instance
            // carries.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem";
        }

        /// <summary>
        /// Konstruktor (Wird verwendet, um eine ausgewählte Instanz zu referenzieren).
        /// </summary>
        /// <param name="instance">The instance.</param>
        public ViewGroupCommandItem(RiaSession session, IDomainDependency instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");

            RiaSession = session;
            // Stores what EntityService.UnproxyEntity returns for the given instance, not the
            // passed object itself.
            Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
        }

        #endregion

        #region DomainEntities Wrapper Methods


        /// <summary>
        /// Die Typ-Bezeichnung des Command.
        /// </summary>
        [DomainElementProperty]
        public String CommandTypeFullName    
        {
            // Reads the "CommandTypeFullName" entry. A missing entry and a null value both give an
            // empty string, so callers never get null.
            get
            {
                String resultAS = "";
                var prAS = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "CommandTypeFullName");
                if( prAS != null && prAS.ValueAsString != null )                    
                    resultAS = prAS.ValueAsString;
                return resultAS;
            }
            set
            {
                // Entries are found by exact, case-sensitive property name, and the first match
                // wins if there are several.
                var p = Instance.DomainDependencyProperties.FirstOrDefault(dp => dp.PropertyName == "CommandTypeFullName");
                if( p == null)
                {
                    // With no entry, a new one is built and linked to Instance through its
                    // DomainDependency member. The change is then reported even when the value is
                    // null or empty.
                    p = new IDomainDependencyProperty() 
                    { 
                        PropertyName = "CommandTypeFullName", 
                        DomainDependency = Instance, 
                            ValueAsString = value 
                    };
                    EntityUpdated("CommandTypeFullName");
                    Instance.Touch();
                }
                else if (p.ValueAsString != value)
                {
                    // With an existing entry, only a different string (ordinal value comparison)
                    // is written and reported, so setting the same text again raises no update.
                    p.ValueAsString = value;
                    EntityUpdated("CommandTypeFullName");
                    Instance.Touch();
                }
            }
        }


        /// <summary>
        /// Referenziert das Formular für diesen Command.
        /// </summary>
        [Subsets(typeof(IElement), "ReferencedElement")]
        public virtual Form ReferencedForm
        {
           
            // Returns null when there is no instance; otherwise the referenced element is fetched
            // through GetReferencedElementAs<Form>.
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                return Instance.GetReferencedElementAs<Form>();
            }
           
            set
            {
                if (Instance == null)
                {
                    return;
                }

                // Assigning null clears the reference at once, with no comparison.
                if (value == null)
                {
                    Instance.ReferencedElement = null;
                    return;
                }

                // The reference is reassigned only when it is empty or not Equal to the new value.
                // These relationship setters raise no EntityUpdated call and do not touch
                // Instance.
                if (Instance.ReferencedElement == null || !Instance.ReferencedElement.Equals(value))
                {   
                    Instance.ReferencedElement = value;
                }
            }
        }

        /// <summary>
        /// Die übergeordnete ViewGroup.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual ViewGroup ParentViewGroup
        {
           
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                // ParentViewGroup maps onto Instance.Parent with the same rules: a null instance
                // gives null, null clears, and an equal value is not reassigned.
                return Instance.GetParentAs<ViewGroup>();
            }
           
            set
            {
                if (Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    Instance.Parent = null;
                    return;
                }

                if (Instance.Parent == null || !Instance.Parent.Equals(value))
                {   
                    Instance.Parent = value;
                }
            }
        }

        /// <summary>
        /// Klient beim DEP.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement")]
        public virtual ViewGroup ViewGroup
        {
           
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                // ViewGroup is stored in the ClientElement slot of the dependency, not in Parent,
                // so it can differ from ParentViewGroup.
                return Instance.GetClientElementAs<ViewGroup>();
            }
           
            set
            {
                if (Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    Instance.ClientElement = null;
                    return;
                }

                if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value))
                {   
                    Instance.ClientElement = value;
                }
            }
        }

        /// <summary>
        /// Server beim DEP.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual IElement CommandContextElement
        {
           
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                // CommandContextElement is the ServerElement slot and accepts any IElement, not
                // only a ViewGroup.
                return Instance.GetServerElementAs<IElement>();
            }
           
            set
            {
                if (Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    Instance.ServerElement = null;
                    return;
                }

                if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value))
                {   
                    Instance.ServerElement = value;
                }
            }
        }

        /// <summary>
        /// Das Icon für den Command.
        /// </summary>
        [DomainElementProperty]
        [ByteArrayFormat("Icon")]
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public Byte[] Icon    
        {
            get
            {
                // The icon bytes come from the "Icon" entry's byte-array value; with no entry or
                // no value, null is returned rather than an empty array.
                Byte[] resultAS = null;
                var prAS = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Icon");
                if( prAS != null && prAS.ValueAsByteArray != null )                    
                    resultAS = prAS.ValueAsByteArray;
                return resultAS;
            }
            set
            {
                var p = Instance.DomainDependencyProperties.FirstOrDefault(dp => dp.PropertyName == "Icon");
                if( p == null)
                {
                    p = new IDomainDependencyProperty() 
                    { 
                        PropertyName = "Icon", 
                        DomainDependency = Instance, 
                            ValueAsByteArray = value 
                    };
                    EntityUpdated("Icon");
                    Instance.Touch();
                }
                else if (p.ValueAsByteArray != value)
                {
                    // For byte arrays, != compares references, so assigning a new array with the
                    // same content still counts as a change and is reported.
                    p.ValueAsByteArray = value;
                    EntityUpdated("Icon");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Runs the update handlers for a given property name without changing any value; it has
        /// the same effect as EntityUpdated.
        /// </summary>
        public override void InvokeUpdatedMethods(String propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
        /// <summary>
        /// Falls ein DynamicHierarchicalQuery angegeben ist, welcher Stereotyp der gefundenen Objekte soll darin angezeigt werden. Ist diese Option nicht ausgefüllt, wird jeder gefundene Stereotyp angezeigt.
        /// </summary>
        [DomainElementProperty]
        public String StereotypeOfDynamicHierarchicalQuery    
        {
            // An empty result means no stereotype filter is set, and every stereotype found by the
            // dynamic query is then shown.
            get
            {
                String resultAS = "";
                var prAS = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "StereotypeOfDynamicHierarchicalQuery");
                if( prAS != null && prAS.ValueAsString != null )                    
                    resultAS = prAS.ValueAsString;
                return resultAS;
            }
            set
            {
                var p = Instance.DomainDependencyProperties.FirstOrDefault(dp => dp.PropertyName == "StereotypeOfDynamicHierarchicalQuery");
                if( p == null)
                {
                    p = new IDomainDependencyProperty() 
                    { 
                        PropertyName = "StereotypeOfDynamicHierarchicalQuery", 
                        DomainDependency = Instance, 
                            ValueAsString = value 
                    };
                    EntityUpdated("StereotypeOfDynamicHierarchicalQuery");
                    Instance.Touch();
                }
                else if (p.ValueAsString != value)
                {
                    p.ValueAsString = value;
                    EntityUpdated("StereotypeOfDynamicHierarchicalQuery");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Falls ein DynamicHierarchicalQuery angegeben ist, wird die Ergebnisliste dieser Query zur Laufzeit dynamisch mit Commands gefüllt, aufgrund der Stereotypen im Repository.
        /// </summary>
        [DomainElementProperty(typeof(IDomainDependencyProperty))]
        public virtual HierarchicalQuery DynamicHierarchicalQuery
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                // The entry's reference is cast with "as", so a missing entry, a null reference or
                // a reference of another type all give null.
                var value = Instance.GetDomainProperty("DynamicHierarchicalQuery")?.ValueAsReference as HierarchicalQuery;

                if (value == null)
                {
                    return null;
                }

                return value;
            }

            set
            {
                if (Instance == null)
                {
                    return;
                }

                // The setter compares against the existing entry, found through GetDomainProperty
                // rather than a scan of DomainDependencyProperties.
                var p = Instance.GetDomainProperty("DynamicHierarchicalQuery");
                IElement refValue = value;

                // Setting null removes the whole entry, and reports and touches only if an entry
                // existed; clearing an already empty value raises nothing.
                if (refValue == null)
                {
                    if (p != null)
                    {
                        p.Remove();
                        EntityUpdated("DynamicHierarchicalQuery");
                        Instance.Touch();
                    }
                    return;
                }

                // A missing entry is created without a value; the reference is written in the
                // shared step below.
                if (p == null)
                {
                    p = new IDomainDependencyProperty() { PropertyName = "DynamicHierarchicalQuery", DomainDependency = Instance };
                }
                else if (p.ValueAsReference != null && p.ValueAsReference.Equals(refValue))
                {
                    return;
                }
                // The value is written before EntityUpdated, so update handlers already see the
                // new reference.
                p.ValueAsReference = refValue;
                EntityUpdated("DynamicHierarchicalQuery");
                Instance.Touch();
            }
        }

        /// <summary>
        /// Falls ein StereotypeOfDynamicDocumentTemplate angegeben ist, wird dynamisch ein DynamicDocumentTemplate referenziert, welches an diesem Command angehängt ist.
        /// </summary>
        [DomainElementProperty]
        public String StereotypeOfDynamicDocumentTemplate    
        {
            // Uses the same string-entry rules as CommandTypeFullName, stored under
            // "StereotypeOfDynamicDocumentTemplate".
            get
            {
                String resultAS = "";
                var prAS = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "StereotypeOfDynamicDocumentTemplate");
                if( prAS != null && prAS.ValueAsString != null )                    
                    resultAS = prAS.ValueAsString;
                return resultAS;
            }
            set
            {
                var p = Instance.DomainDependencyProperties.FirstOrDefault(dp => dp.PropertyName == "StereotypeOfDynamicDocumentTemplate");
                if( p == null)
                {
                    p = new IDomainDependencyProperty() 
                    { 
                        PropertyName = "StereotypeOfDynamicDocumentTemplate", 
                        DomainDependency = Instance, 
                            ValueAsString = value 
                    };
                    EntityUpdated("StereotypeOfDynamicDocumentTemplate");
                    Instance.Touch();
                }
                else if (p.ValueAsString != value)
                {
                    p.ValueAsString = value;
                    EntityUpdated("StereotypeOfDynamicDocumentTemplate");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Falls ein StereotypeOfDynamicDocumentTemplate angegeben ist, wird dynamisch ein DynamicDocumentTemplate referenziert, welches an diesem Command angehängt ist.
        /// </summary>
        [DomainElementProperty(typeof(IDomainDependencyProperty))]
        public virtual DocumentTemplate DynamicDocumentTemplate
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                // Reads the "DynamicDocumentTemplate" reference entry; anything that is not a
                // DocumentTemplate comes back as null.
                var value = Instance.GetDomainProperty("DynamicDocumentTemplate")?.ValueAsReference as DocumentTemplate;

                if (value == null)
                {
                    return null;
                }

                return value;
            }

            set
            {
                if (Instance == null)
                {
                    return;
                }

                // The setter removes the entry on null, creates it when missing, and skips equal
                // values, reporting the change only when it writes or removes something.
                var p = Instance.GetDomainProperty("DynamicDocumentTemplate");
                IElement refValue = value;

                if (refValue == null)
                {
                    if (p != null)
                    {
                        p.Remove();
                        EntityUpdated("DynamicDocumentTemplate");
                        Instance.Touch();
                    }
                    return;
                }

                if (p == null)
                {
                    p = new IDomainDependencyProperty() { PropertyName = "DynamicDocumentTemplate", DomainDependency = Instance };
                }
                else if (p.ValueAsReference != null && p.ValueAsReference.Equals(refValue))
                {
                    return;
                }
                p.ValueAsReference = refValue;
                EntityUpdated("DynamicDocumentTemplate");
                Instance.Touch();
            }
        }

        /// <summary>
        /// Die Referenz auf dieses Command bei den Benutzer-Extensions.
        /// </summary>
        [DomainElementProperty(typeof(IDomainDependencyProperty))]
        public virtual Extension Extension
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                // The Extension reference is kept in its own named entry, separate from the
                // relationship slots above.
                var value = Instance.GetDomainProperty("Extension")?.ValueAsReference as Extension;

                if (value == null)
                {
                    return null;
                }

                return value;
            }

            set
            {
                if (Instance == null)
                {
                    return;
                }

                // The same remove, create or compare sequence as the other reference setters,
                // under the entry name "Extension".
                var p = Instance.GetDomainProperty("Extension");
                IElement refValue = value;

                if (refValue == null)
                {
                    if (p != null)
                    {
                        p.Remove();
                        EntityUpdated("Extension");
                        Instance.Touch();
                    }
                    return;
                }

                if (p == null)
                {
                    p = new IDomainDependencyProperty() { PropertyName = "Extension", DomainDependency = Instance };
                }
                else if (p.ValueAsReference != null && p.ValueAsReference.Equals(refValue))
                {
                    return;
                }
                p.ValueAsReference = refValue;
                EntityUpdated("Extension");
                Instance.Touch();
            }
        }

        /// <summary>
        /// Referenziert den konfigurierbaren KI-Assistenten für diesen Command.
        /// </summary>
        [DomainElementProperty(typeof(IDomainDependencyProperty))]
        public virtual ConfigurableAiAssistant ConfigurableAiAssistant
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                // Reads the "ConfigurableAiAssistant" reference entry; a value of another type or
                // a missing entry gives null.
                var value = Instance.GetDomainProperty("ConfigurableAiAssistant")?.ValueAsReference as ConfigurableAiAssistant;

                if (value == null)
                {
                    return null;
                }

                return value;
            }

            set
            {
                if (Instance == null)
                {
                    return;
                }

                // The setter stores the assistant reference under "ConfigurableAiAssistant" and
                // reports through EntityUpdated only when the stored value changes or is removed.
                var p = Instance.GetDomainProperty("ConfigurableAiAssistant");
                IElement refValue = value;

                if (refValue == null)
                {
                    if (p != null)
                    {
                        p.Remove();
                        EntityUpdated("ConfigurableAiAssistant");
                        Instance.Touch();
                    }
                    return;
                }

                if (p == null)
                {
                    p = new IDomainDependencyProperty() { PropertyName = "ConfigurableAiAssistant", DomainDependency = Instance };
                }
                else if (p.ValueAsReference != null && p.ValueAsReference.Equals(refValue))
                {
                    return;
                }
                p.ValueAsReference = refValue;
                EntityUpdated("ConfigurableAiAssistant");
                Instance.Touch();
            }
        }

        #endregion

        #region DomainEntities Wrapper Association Methods


        #endregion
    }
}
