using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers
{
    /// <summary>
    /// Wraps a domain element holding the upload settings for product files.
    /// </summary>
    [DomainEntityWrapper(typeof(IDomainElement))]
    [RemovableEntity(RemovableEntityKind.RemovableEntity, SemanticElementReferenceKind.ForeignKey)]
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
    public class UploadFileProductsSettings : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Handlers are static, so one registration applies to every UploadFileProductsSettings in
        /// the process and every session, and stays until removed.
        /// </summary>
        private static Func<RiaSession, UploadFileProductsSettings, string> _validationMethod;

        /// <summary>
        /// The RIA session
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Gets the embedded instance.
        /// </summary>
        /// <value>The embedded instance.</value>
        public IDomainElement Instance { get; private set; }

        /// <summary>
        /// Returns the instance.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Gets a value indicating whether the wrapped instance is transient, i.e. not yet persistent.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is entity transient; otherwise, <c>false</c>.
        /// </value>
        public override bool IsEntityTransient
        {
            get
            {
                return Instance.IsEntityTransient;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the wrapped instance is persistent, i.e. already stored.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is entity persistent; otherwise, <c>false</c>.
        /// </value>
        public override bool IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the wrapped instance is deleted.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is deleted; otherwise, <c>false</c>.
        /// </value>
        public override bool IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }
        }

        /// <summary>
        /// The id of the wrapped instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // Returns 0 when there is no instance instead of throwing, unlike Name and
                // StereoType, which dereference Instance directly.
                return Instance != null ? Instance.Id : default(long);
            }
        }
      
        /// <summary>
        /// The version of the wrapped instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                return Instance != null ? Instance.Version : default(long);
            }
        }


        /// <summary>
        /// Execute the validation rules of this entity and return the first error found if existent.
        /// </summary>
        /// <returns>first error if existent othwerwise Empty string</returns>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string validationResult = string.Empty;
                // Each registered validator runs in turn, because invoking a multicast Func
                // directly would return only the last handler's result.
                foreach (Func<RiaSession, UploadFileProductsSettings, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, UploadFileProductsSettings, string>>())
                {
                    // The messages are joined with a line break between them.
                    validationResult = validationResult + (string.IsNullOrEmpty(validationResult) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
                }

                return validationResult;
            }
            // With no validators registered, the entity always counts as valid.
            return string.Empty;
        }

        /// <summary>
        /// Gets the validation method.
        /// </summary>
        /// <value>The validation method.</value>
        public static Func<RiaSession, UploadFileProductsSettings, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }

            private set
            {
                // Interlocked.Exchange makes the store atomic, but += reads the old list and
                // writes the new one in two steps, so concurrent add and remove calls can still
                // lose a handler.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Adds a validation methode to the existing ones.
        /// </summary>
        /// <param name="validationMethod">The validation method.</param>
        public static void AddValidationMethod(Func<RiaSession, UploadFileProductsSettings, string> validationMethod)
        {
            // Adding the same delegate twice makes it run twice; removing it drops only its last
            // occurrence.
            ValidationMethod += validationMethod;
        }

        /// <summary>
        /// Removes a validation method from the exsting ones.
        /// </summary>
        /// <param name="validationMethod">The validation method to remove.</param>
        public static void RemoveValidationMethod(Func<RiaSession, UploadFileProductsSettings, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }

        private static Action<RiaSession, UploadFileProductsSettings, string> _updatedMethod;

        /// <summary>
        /// Signalizes the change of an instance
        /// </summary>
        /// <param name="propertyName">Name of the property that changed</param>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                // The handler list is read twice here, so a concurrent removal between the check
                // and the call can leave it null.
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Gets the updated event invocation list.
        /// </summary>
        /// <value>The updated event invocation list.</value>
        public static Action<RiaSession, UploadFileProductsSettings, string> UpdatedMethod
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
        /// Adds an updated method to the existing ones.
        /// </summary>
        /// <param name="updatedMethod">The updated method.</param>
        public static void AddUpdatedMethod(Action<RiaSession, UploadFileProductsSettings, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        /// <summary>
        /// Removes an updated method from the exsting ones.
        /// </summary>
        /// <param name="updatedMethod">The updated method to remove.</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, UploadFileProductsSettings, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }
        private static Action<RiaSession, UploadFileProductsSettings> _savedMethod;

        /// <summary>
        /// Called after changes of the instance were saved.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Gets the saved event invocation list.
        /// </summary>
        /// <value>The saved event invocation list.</value>
        public static Action<RiaSession, UploadFileProductsSettings> SavedMethod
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
        /// Adds a saved method to the existing ones.
        /// </summary>
        /// <param name="savedMethod">The saved method.</param>
        public static void AddSavedMethod(Action<RiaSession, UploadFileProductsSettings> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        /// <summary>
        /// Removes a saved method from the exsting ones.
        /// </summary>
        /// <param name="savedMethod">The saved method to remove.</param>
        public static void RemoveSavedMethod(Action<RiaSession, UploadFileProductsSettings> savedMethod)
        {
            SavedMethod -= savedMethod;
        }
        private static Action<RiaSession, UploadFileProductsSettings> _deletedMethod;

        /// <summary>
        /// Called after the instance was deleted.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Gets the deleted event invocation list.
        /// </summary>
        /// <value>The deleted event invocation list.</value>
        public static Action<RiaSession, UploadFileProductsSettings> DeletedMethod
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
        /// Adds a deleted method to the existing ones.
        /// </summary>
        /// <param name="deletedMethod">The deleted method.</param>
        public static void AddDeletedMethod(Action<RiaSession, UploadFileProductsSettings> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// Removes a deleted method from the exsting ones.
        /// </summary>
        /// <param name="deletedMethod">The deleted method to remove.</param>
        public static void RemoveDeletedMethod(Action<RiaSession, UploadFileProductsSettings> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        /// <summary>
        /// The name of the IElement.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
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
        /// The stereo type of the IElement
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
        /// Combined list of tagged properties and properties.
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
        /// Adds an item to the AllProperties collection.
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Removes an item from the AllProperties collection.
        /// </summary>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Initializes a new instance of the UploadFileProductsSettings class without an existing instance.
        /// </summary>
        /// <param name="session">The riaSession</param>
        public UploadFileProductsSettings(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            RiaSession = session;
            Instance = new IDomainElement();
            // The subtype name is what GetUploadFileProductsSettings filters on; it must stay
            // equal to the string used there, or new records will not be listed for their user.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.UploadFileProductsSettings";
            
        }

        /// <summary>
        /// Attaches a new instance of the UploadFileProductsSettings class to an existing instance.
        /// </summary>
        /// <param name="session">The riaSession</param>
        /// <param name="instance">The existing instance.</param>
        public UploadFileProductsSettings(RiaSession session, IDomainElement instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            RiaSession = session;
            // The stored instance is the unproxied entity returned by EntityService, not
            // necessarily the object passed in.
            Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }

        /// <summary>
        /// The upload setting stored as a domain element property.
        /// </summary>
        [DomainElementProperty]
        public string UploadSetting
        {
            get
            {
                // A missing property or a null stored value both read as an empty string, so
                // callers cannot tell unset from empty.
                string result = "";

                // The first property named "UploadSetting" wins; if duplicates exist, the others
                // are ignored on both read and write.
                IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "UploadSetting");
                if (property != null)
                {
                    if (property.ValueAsString != null) result = property.ValueAsString;
                } 

                return result;
            }
    
            set
            {
                IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "UploadSetting");
                if (property == null) 
                {
                    // The new property is tied to the element only through its DomainElement
                    // reference; it is not added to DomainElementProperties here.
                    property = new IDomainElementProperty();
                    property.PropertyName = "UploadSetting";
                    property.DomainElement = Instance;
                    property.ValueAsString = value;

                    // The change handlers run before Touch, so they see the new value while the
                    // element is not yet marked as touched.
                    this.EntityUpdated("UploadSetting");
                    Instance.Touch();
                }
                else
                {
                    // Writing the same text again raises no change notification and does not touch
                    // the element; null and empty count as different values here.
                    if (property.ValueAsString != value) 
                    { 
                        property.ValueAsString = value;
        
                        this.EntityUpdated("UploadSetting");
                        Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// DatabaseUser wrapped in an instance of DatabaseUser.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual DatabaseUser DatabaseUser
        {
            get
            {
                // The owning user is the element's parent; null when there is no instance or the
                // parent is not a DatabaseUser.
                return Instance == null ? null : Instance.GetParentAs<DatabaseUser>();
            }
            set
            {
                // Without an instance the assignment is silently dropped.
                if(Instance == null) return;

                if (value == null)
                {
                    Instance.Parent = null;
                }
                else if (Instance.Parent == null || !Instance.Parent.Equals(value))
                {
                    Instance.Parent = value;
                }
            }
        }

        private static Action<RiaSession, UploadFileProductsSettings> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Delegate for entity lifecycle updated event.
        /// </summary>
        public static Action<RiaSession, UploadFileProductsSettings> EntityLifecycleUpdatedMethod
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

        /// <summary>
        /// Adds a entity lifecycle updated event to the existing ones.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The entity lifecycle updated method.</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, UploadFileProductsSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Removes an entity lifecycle updated method from the existing ones.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The entity lifecycle updated method to remove.</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, UploadFileProductsSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Signalizes the lifecycle change of an instance (created - modified - discarded)
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Invokes the registered updated methods for the given property.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Same notification as EntityUpdated, written with a null-conditional call that reads
            // the handler list only once.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
    }
}
