/*
 * Wraps one IDomainElement entity so it can be handled as a ReqIF exchange. The element's own
 * fields (Name, StereoType, Id, Version) are read and written straight through. The
 * exchange-specific values are kept as name-keyed IDomainElementProperty entries in the element's
 * DomainElementProperties list. Each such setter finds or creates its entry and, on creation or
 * change, calls EntityUpdated (which runs the static update handlers) and then Touch on the
 * element. Static delegate chains for validation, update, save, delete and lifecycle events are
 * shared by every ReqIfExchange and filled through the Add/Remove methods; the overridden hooks
 * run them with the wrapper's session. Related elements are recognized by their SubtypeName
 * string, and ReqIFToolExtensions is the only file stream property name accepted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

#pragma warning disable 1591 // Disables XML comments warnings.

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers
{
    /// <summary>
    /// Contains a ReqIFml exchange for reqif transformation tools.
    /// </summary>
    [DomainEntityWrapper(typeof(IDomainElement))]
     public class ReqIfExchange : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Static handler chains: a handler added here runs for every ReqIfExchange instance, not
        /// only the one it was added through, and receives that instance and its session as
        /// arguments.
        /// </summary>
        private static Func<RiaSession, ReqIfExchange, string> _validationMethod;
        private static Action<RiaSession, ReqIfExchange, string> _updatedMethod;
        private static Action<RiaSession, ReqIfExchange> _savedMethod;
        private static Action<RiaSession, ReqIfExchange> _deletedMethod;
        private static Action<RiaSession, ReqIfExchange> _entityLifecycleUpdatedMethod;
        
        /// <summary>
        /// Session passed to every handler call and used by GetFileStreamProperty to save a newly
        /// created stream entry; set once by a constructor, both of which reject null.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        
        /// <summary>
        /// Underlying entity that all reads and writes go to; apart from this and the session, the
        /// wrapper holds no values of its own.
        /// </summary>
        public IDomainElement Instance { get; private set; }

        /// <summary>
        /// Returns the wrapped entity, not the wrapper itself.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        // Summary:
        //     An entity is considered to be transient if it is not persisted and it does
        //     not have a reference to persisted entity.
        public override bool IsEntityTransient
        {
            get
            {
                // Delegates straight to the wrapped entity; the persistent and deleted flags below
                // do the same.
                return Instance.IsEntityTransient;
            }
        }
        
        // Summary:
        //     An entity is considered to be persisted if it is managed by RiaSession.
        public override bool IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }

        //
        // Summary:
        //     An entity is considered to be deleted if it is acknowledged as deleted by RiaSession
        public override bool IsEntityDeleted
        {
            get 
            {
                return Instance.IsEntityDeleted;
            }
        }

        /// <summary>
        /// Gets the id of the instance, or 0 if there is no instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // Returns 0 when no entity is wrapped, so 0 doubles as the no-instance value;
                // Version below follows the same rule.
                if (Instance != null)
                    return Instance.Id;

                return 0;
            }
        }
        
        /// <summary>
        /// Gets the version of the instance, or 0 if there is no instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                if (Instance != null)
                    return Instance.Version;

                return 0;
            }
        }
        
        /// <summary>
        /// Executes the registered validation methods and returns their results separated by new lines.
        /// </summary>
        /// <returns>concatenated string</returns>
        public override string Validate()
        {
            // With no handler registered the result is the empty string, the same as when every
            // registered handler returns an empty string.
            if (ValidationMethod != null)
            {
                string result = string.Empty;

                // Each handler is invoked on its own through the invocation list, because calling
                // a multicast Func directly would return only the last handler's string.
                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ReqIfExchange, string>>())
                {
                    // The separator is added only once something has been collected, so leading
                    // empty results vanish but later ones do not: handlers returning "", "A", ""
                    // and "B" yield "A", a newline, another newline and "B".
                    result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + method.Invoke(RiaSession, this);
                }

                return result;
            }

            return string.Empty;
        }

        public static Func<RiaSession, ReqIfExchange, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // The private setter replaces the stored chain with Interlocked.Exchange; the Add
                // and Remove methods build the new chain from the current one with += and -=.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        
        public static void AddValidationMethod(Func<RiaSession, ReqIfExchange, string> validationMethod)
        {
            // Adding the same delegate twice registers it twice, so it then runs twice per
            // validation.
            ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<RiaSession, ReqIfExchange, string> validationMethod)
        {
            // Removes the last registered occurrence of the delegate; removing one that was never
            // added leaves the chain unchanged.
            ValidationMethod -= validationMethod;
        }

        /// <summary>
        /// Invokes the registered update methods for the given property.
        /// </summary>
        /// <param name="propertyName">The name of the updated property.</param>
        public override void EntityUpdated(string propertyName)
        {
            // Runs every registered update handler in registration order with the changed
            // property's name; an exception from one handler stops the remaining ones. The
            // name-keyed setters below call this before Touch.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, ReqIfExchange, string> UpdatedMethod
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

        public static void AddUpdatedMethod(Action<RiaSession, ReqIfExchange, string> updatedMethod)
        {
             UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, ReqIfExchange, string> updatedMethod)
        {
             UpdatedMethod -= updatedMethod;
        }

        /// <summary>
        /// Raised when entity has been saved.
        /// </summary>

        public override void EntitySaved()
        {
            // Only runs the saved handlers with the session and this wrapper; no property setter
            // in this class calls it.
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }
        
        public static Action<RiaSession, ReqIfExchange> SavedMethod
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
        
        public static void AddSavedMethod(Action<RiaSession, ReqIfExchange> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<RiaSession, ReqIfExchange> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        /// <summary>
        /// Raised when server side entity has been deleted.
        /// </summary>
        public override void EntityDeleted()
        {
            // Runs the deleted handlers; like EntitySaved, it does not change the entity itself.
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, ReqIfExchange> DeletedMethod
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

        public static void AddDeletedMethod(Action<RiaSession, ReqIfExchange> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<RiaSession, ReqIfExchange> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        /// <summary>
        /// Gets or sets DomainElement.Name.
        /// </summary>
        [DomainElementInstanceProperty]
		public string Name
		{
			get
			{
				// Read and written directly on the entity, without the EntityUpdated and Touch
				// calls that the name-keyed properties below make; StereoType behaves the same
				// way.
				return Instance.Name;
			}
			set
			{
				Instance.Name = value;
			}
		}

        /// <summary>
        /// Gets or sets DomainElement.StereoType.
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
        /// Gets DomainElement.AllProperties.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get
			{
				// Returns the entity's read-only collection; changes go through the two methods
				// below, which pass straight to the entity without running handlers or Touch.
				return Instance.AllProperties;
			}
		}

        /// <summary>
        /// Adds item to readonly list AllProperties.
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }
         
        /// <summary>
        /// Removes item from readonly list AllProperties.
        /// </summary>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }
        
        /// <summary>
        /// Starts a new exchange around a freshly created entity; a null session throws before
        /// anything is created.
        /// </summary>
        public ReqIfExchange(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            RiaSession = session;
            Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
            // Marks the new entity as an exchange by its full wrapper type name; the ReqIfMapping
            // and ReqIfExchangeReferences getters pick out elements by this same kind of string.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchange";
        }

        /// <summary>
        /// Wraps an existing entity; its SubtypeName is neither set nor checked here, and both
        /// arguments must be non-null.
        /// </summary>
        public ReqIfExchange(RiaSession session, IDomainElement instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            if (instance == null)
                throw new ArgumentNullException("instance");

            RiaSession = session;
            // The entity passes through EntityService.UnproxyEntity with the session, so Instance
            // holds what that call returns rather than the argument itself.
            Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }

        /// <summary>
        /// Identifier property of the domain element.
        /// </summary>
        [DomainElementProperty]
        public string Identifier
        {
            get
            {
                var result = "";
                // Uses the first entry named "Identifier"; if several entries share the name, both
                // getter and setter ignore the later ones.
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
                
                // A missing entry and an entry holding null both read as the empty string, so this
                // getter never returns null.
                if (property != null && property.ValueAsString != null)
                    result = property.ValueAsString;

                return result;
            }
            set
            {
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");

                // With no entry yet, a new one is created and given the entity as its
                // DomainElement. Handlers and Touch then run even when the value is null or empty,
                // although the getter read "" before as well.
                if (property == null)
                {
                    property = new IDomainElementProperty();
                    property.PropertyName = "Identifier";
                    property.DomainElement = Instance;
                    property.ValueAsString = value;
                    // Handlers are told the property name before the entity is touched; every
                    // name-keyed setter here keeps this order.
                    EntityUpdated("Identifier");
                    Instance.Touch();
                }
                else
                {
                    // For an existing entry, handlers and Touch run only when the stored string
                    // differs by ordinal comparison; assigning the same value again does nothing.
                    if (property.ValueAsString != value)
                    {
                        property.ValueAsString = value;
                        EntityUpdated("Identifier");
                        Instance.Touch();
                    }
                }
            }
        }
        
        /// <summary>
        /// CreationTime property of the domain element.
        /// </summary>
        [DomainElementProperty]
        public DateTime? CreationTime
        {
            get
            {
                // Unlike the string properties, a missing entry or a null stored date reads as
                // null rather than a default value.
                DateTime? result = null;
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CreationTime");
                
                if (property != null)
                {
                    if (property.ValueAsDateTime != null)
                        result = (DateTime)property.ValueAsDateTime;
                }

                return result;
            }
            set
            {
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CreationTime");

                if (property == null)
                {
                    property = new IDomainElementProperty();
                    property.PropertyName = "CreationTime";
                    property.DomainElement = Instance;
                    property.ValueAsDateTime = value;
                    EntityUpdated("CreationTime");
                    Instance.Touch();
                }
                else
                {
                    // Lifted comparison of nullable dates: setting null over a stored date counts
                    // as a change, while setting null over a null value does not.
                    if (property.ValueAsDateTime != value)
                    {
                        property.ValueAsDateTime = value;
                        EntityUpdated("CreationTime");
                        Instance.Touch();
                    }
                }
            }
        }
        
        /// <summary>
        /// RepositoryId property of the domain element.
        /// </summary>
        [DomainElementProperty]
        public string RepositoryId
        {
            // RepositoryId, ReqIfToolId and SourceToolId follow the same pattern as Identifier,
            // each under its own entry name, with "" for missing or null.
            get
            {
                var result = "";
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RepositoryId");
                
                if (property != null && property.ValueAsString != null)
                    result = property.ValueAsString;

                return result;
            }
            set
            {
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RepositoryId");

                if (property == null)
                {
                    property = new IDomainElementProperty();
                    property.PropertyName = "RepositoryId";
                    property.DomainElement = Instance;
                    property.ValueAsString = value;
                    EntityUpdated("RepositoryId");
                    Instance.Touch();
                }
                else
                {
                    if (property.ValueAsString != value)
                    {
                        property.ValueAsString = value;
                        EntityUpdated("RepositoryId");
                        Instance.Touch();
                    }
                }
            }
        }
        
        /// <summary>
        /// ReqIfToolId property of the domain element.
        /// </summary>
        [DomainElementProperty]
        public string ReqIfToolId
        {
            get
            {
                var result = "";
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReqIfToolId");
                
                if (property != null && property.ValueAsString != null)
                    result = property.ValueAsString;

                return result;
            }
            set
            {
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReqIfToolId");

                if (property == null)
                {
                    property = new IDomainElementProperty();
                    property.PropertyName = "ReqIfToolId";
                    property.DomainElement = Instance;
                    property.ValueAsString = value;
                    EntityUpdated("ReqIfToolId");
                    Instance.Touch();
                }
                else
                {
                    if (property.ValueAsString != value)
                    {
                        property.ValueAsString = value;
                        EntityUpdated("ReqIfToolId");
                        Instance.Touch();
                    }
                }
            }
        }
        
        /// <summary>
        /// SourceToolId property of the domain element.
        /// </summary>
        [DomainElementProperty]
        public string SourceToolId
        {
            get
            {
                var result = "";
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SourceToolId");
                
                if (property != null && property.ValueAsString != null)
                    result = property.ValueAsString;

                return result;
            }
            set
            {
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SourceToolId");

                if (property == null)
                {
                    property = new IDomainElementProperty();
                    property.PropertyName = "SourceToolId";
                    property.DomainElement = Instance;
                    property.ValueAsString = value;
                    EntityUpdated("SourceToolId");
                    Instance.Touch();
                }
                else
                {
                    if (property.ValueAsString != value)
                    {
                        property.ValueAsString = value;
                        EntityUpdated("SourceToolId");
                        Instance.Touch();
                    }
                }
            }
        }
        
        /// <summary>
        /// RevisionPointId property of the domain element.
        /// </summary>
        [DomainElementProperty]
        public long RevisionPointId
        {
            get
            {
                // A missing entry and a null stored number both read as 0, so a stored 0 cannot be
                // told apart from having no value.
                long result = 0;
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RevisionPointId");
                
                if (property != null)
                {
                    if (property.ValueAsLong != null)
                        result = (long)property.ValueAsLong;
                }

                return result;
            }
            set
            {
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RevisionPointId");

                if (property == null)
                {
                    property = new IDomainElementProperty();
                    property.PropertyName = "RevisionPointId";
                    property.DomainElement = Instance;
                    // Setting 0 on a missing entry still creates the entry and fires the handlers,
                    // even though the getter already returned 0.
                    property.ValueAsLong = value;
                    EntityUpdated("RevisionPointId");
                    Instance.Touch();
                }
                else
                {
                    // Compares the stored nullable number with the new value; a stored null
                    // differs from any value assigned here, so the first assignment to such an
                    // entry always counts as a change.
                    if (property.ValueAsLong != value)
                    {
                        property.ValueAsLong = value;
                        EntityUpdated("RevisionPointId");
                        Instance.Touch();
                    }
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the mapping of this exchange as a ReqIfMapping.
        /// </summary>
        [Subsets(typeof(IElement), "ReferencedElement", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfMapping")]
         public virtual ReqIfMapping ReqIfMapping 
         { 
             get 
             {
                 if (Instance == null)
                     return null;
            
                 // Reads the referenced element as an IDomainElement; a reference to an element of
                 // another subtype yields null rather than an error.
                 var result = Instance.GetReferencedElementAs<IDomainElement>();
            
                 // Each read builds a new ReqIfMapping wrapper around the same element, so two
                 // reads return different wrapper objects.
                 if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfMapping")
                     return new ReqIfMapping (RiaSession, result);
            
                 return null;
             } 
             set 
             {
                 if (Instance == null)
                     return;
            
                 // Null clears the reference; unlike the name-keyed properties, this setter calls
                 // neither EntityUpdated nor Touch.
                 if (value == null)
                 {
                    Instance.ReferencedElement = null;
                 }
                 else
                 {
                    // Stores the mapping's entity, not the wrapper, and only when it differs by
                    // Equals from the current reference, so setting the same mapping again writes
                    // nothing. Any existing reference to an element of another kind is
                    // overwritten.
                    if (Instance.ReferencedElement == null || !Instance.ReferencedElement.Equals(value.Instance))
                     Instance.ReferencedElement = value.Instance;
                 }
             } 
         }

        /// <summary>
        /// Gets or sets the parent package of this entity.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
         public virtual IPackage Package 
         { 
             get 
             {
                 if (Instance == null)
                     return null;
            
                 // The package is the entity's parent, read as an IPackage.
                 return Instance.GetParentAs<IPackage>();
             } 
             set 
             {
                 if (Instance == null)
                     return;
            
                 if (value == null)
                 {
                    Instance.Parent = null;
                 }
                 else
                 {
                    // Same pattern as ReqIfMapping, but the IPackage itself is compared and stored
                    // because it is not a wrapper.
                    if (Instance.Parent == null || !Instance.Parent.Equals(value))
                     Instance.Parent = value;
                 }
             } 
         }
         
        /// <summary>
        /// Gets a file stream property from this element.
        /// </summary>
        public virtual IDomainElementProperty GetFileStreamProperty(string propertyName, bool createProperty)
        {
            IDomainElementProperty result = null;
            // Only the ReqIFToolExtensions name is accepted; any other name, including null,
            // throws a plain Exception before the list is searched.
            if (propertyName == "ReqIFToolExtensions")
            {
                result = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == propertyName);
            }
            else
            {
                throw new Exception(String.Format("filestream property '{0}' does not exist.", propertyName));
            }
                
            // With createProperty false, a missing entry returns null. With true, a new entry is
            // created, the update handlers and Touch run, and the entry is saved through the
            // session straight away.
            if (result == null && createProperty)
            {
                result = new IDomainElementProperty() { PropertyName = propertyName, DomainElement = Instance };
                
                EntityUpdated(propertyName);
                Instance.Touch();
                 
                // The scalar setters make no SaveOrUpdate call; this path saves the new entry
                // immediately, so its creation does not wait for a later save.
                RiaSession.SaveOrUpdate(result);
            }
                 
            return result;
        }
                
        /// <summary>
        /// Deletes a file stream property from this element.
        /// </summary>
        public virtual void DeleteFileStreamProperty(string propertyName)
        {
            if (propertyName == "ReqIFToolExtensions")
            {
                var foundProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == propertyName);
                // An absent entry is not an error, so only the name check can raise an exception.
                // Remove takes away the whole entry, and no handlers or Touch run.
                if (foundProperty != null)
                    foundProperty.Remove();
            }
            else
            {
                throw new Exception(String.Format("filestream property '{0}' does not exist.", propertyName));
            }
        }
        
        /// <summary>
        /// Resets a file stream property of this element.
        /// </summary>
        public virtual void ResetFileStreamProperty(string propertyName)
        {
            if (propertyName == "ReqIFToolExtensions")
            {
                var foundProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == propertyName);
                // Clears only the stored stream and keeps the entry itself, unlike
                // DeleteFileStreamProperty; when no entry or no stream exists, nothing happens.
                if (foundProperty != null && foundProperty.ExistValueAsFileStreamFileStream())
                {
                    foundProperty.DeleteValueAsFileStreamFileStream();
                }
            }
            else
            {
                throw new Exception(String.Format("filestream property '{0}' does not exist.", propertyName));
            }
        }
        
        /// <summary>
        /// Description property of the domain element.
        /// </summary>
        [DomainElementProperty][LargeTextFormat("RTF")]
        public string Description
        {
            get
            {
                var result = "";
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                
                // Description is kept in the entry's RTF value slot; a missing entry or null value
                // reads as the empty string.
                if (property != null && property.ValueAsRtf != null)
                    result = property.ValueAsRtf;

                return result;
            }
            set
            {
                var property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");

                if (property == null)
                {
                    property = new IDomainElementProperty();
                    property.PropertyName = "Description";
                    property.DomainElement = Instance;
                    // The setter follows the Identifier pattern, with the comparison made on the
                    // raw RTF text.
                    property.ValueAsRtf = value;
                    EntityUpdated("Description");
                    Instance.Touch();
                }
                else
                {
                    if (property.ValueAsRtf != value)
                    {
                        property.ValueAsRtf = value;
                        EntityUpdated("Description");
                        Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// Constant stream property name; the three ReqIFToolExtensions helpers pass it, so they
        /// always use the one name the file stream methods accept.
        /// </summary>
        public string ReqIFToolExtensions
        {
            get
            {
                return "ReqIFToolExtensions";
            }
        }

        /// <summary>
        /// Returns the stream entry, creating and saving it first when createProperty is true and
        /// none exists.
        /// </summary>
        public virtual IDomainElementProperty GetReqIFToolExtensionsProperty(bool createProperty)
        {
            return GetFileStreamProperty(ReqIFToolExtensions, createProperty);
        }

        public static Action<RiaSession, ReqIfExchange> EntityLifecycleUpdatedMethod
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

        public virtual void DeleteReqIFToolExtensionsProperty()
        {
            DeleteFileStreamProperty(ReqIFToolExtensions);
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ReqIfExchange> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        public virtual void ResetReqIFToolExtensionsProperty()
        {
            ResetFileStreamProperty(ReqIFToolExtensions);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ReqIfExchange> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Raised when the lifecycle of the entity has been updated.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            // Runs the lifecycle handlers registered through AddEntityLifecycleUpdatedMethod, with
            // the session and this wrapper.
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }
        
        /// <summary>
        /// Same effect as EntityUpdated: runs the update handlers for the named property without
        /// touching the entity.
        /// </summary>
        public override void InvokeUpdatedMethods(String propertyName)
        {
            if (UpdatedMethod != null)
                UpdatedMethod(RiaSession, this, propertyName);
        }

        /// <summary>
        /// Exchange references in this exchange.
        /// </summary>
        [Subsets(typeof(IElement), "DomainElements", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchangeReference")]
         public virtual IList<ReqIfExchangeReference> ReqIfExchangeReferences 
         { 
             get 
             {
                // A new list is built on each read, so adding to or removing from it does not
                // change the entity's children; without an entity it stays empty.
                IList<ReqIfExchangeReference> result = new List<ReqIfExchangeReference>();
                if (Instance == null)
                    return result;
            
                // Only child elements whose SubtypeName is the full exchange-reference type name
                // are wrapped; children of other kinds are skipped.
                foreach (var item in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchangeReference"))
                {
                    result.Add(new ReqIfExchangeReference (RiaSession, item));
                }
            
                return result;
             } 
         }
         
        /// <summary>
        /// Description property of the domain element as plainText.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public String DescriptionAsPlainText
        {
            get {
                var domainElement = Instance;
                if (domainElement == null)
                    return null;

                // Converts the RTF stored under "Description" to plain text through the entity
                // extension; returns null, not the empty string, when no entity is wrapped.
                return domainElement.GetDomainPropertyValueAsPlainText("Description");
            }
        }
    }
}
