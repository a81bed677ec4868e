//
// GENERATED FILE - DO NOT MODIFY
//
// Modification will be lost when the generator reruns.
//

namespace Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    
    [DomainEntityWrapper(typeof(IDomainElement))]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    [RemovableEntity(RemovableEntityKind.UserSetting)]
    public partial class DirectoryProductDownloadSettings : AbstractDomainEntityWrapper {
        /// <summary>
        /// Passed as the first argument to every registered handler below. Only the constructors
        /// set it, and both reject null.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Gets or sets instance.
        /// </summary>
        /// <value> The instance. </value>
        public IDomainElement Instance { get; private set; }

        /// <summary>
        /// Returns the wrapped instance.
        /// </summary>
        ///
        /// <returns>   An object. </returns>
        public override object GetInstance() {
            // Returns the wrapped element, not the wrapper, so callers going through GetInstance
            // work with the IDomainElement directly.
            return Instance;
        }

        /// <summary>
        /// Returns a value indicating whether the instance is transient (i.e. newly created).
        /// </summary>
        public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }
    
        /// <summary>
        /// Returns a value indicating if the instance is not deleted and contained in the database.
        /// </summary>
        public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
    
        /// <summary>
        /// Returns a value indicating if the instance is deleted.
        /// </summary>
        public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }

        #region element 属性公开
        /// <summary>
        /// Id and Version report 0 when no element is wrapped, instead of dereferencing Instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id { get { return Instance != null ? Instance.Id : 0; } }
        [DomainElementInstanceProperty]
        public long Version { get { return Instance != null ? Instance.Version : 0; } }
        #endregion

        #region Validate
        /// <summary>
        /// Validates the properties and computes the error message,if any.
        /// </summary>

        public override string Validate() {
            // With no validators registered, the result is an empty string.
            if (ValidationMethod != null)
            {
                string returnValue = string.Empty;
                // Each registered validator is called separately through GetInvocationList.
                // Invoking the multicast delegate directly would return only the last result. The
                // results are joined in registration order.
                foreach (Func<RiaSession, DirectoryProductDownloadSettings, string> item in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, DirectoryProductDownloadSettings, string>>()) {
                    // A newline is added only once returnValue is non-empty. Validators returning
                    // "" then "B" give "B", while "A" then "B" give "A", a newline, then "B".
                    returnValue += (string.IsNullOrEmpty(returnValue) ? "" : Environment.NewLine) + item(RiaSession, this);
                }
                return returnValue;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The field is static, so validators added through AddValidationMethod apply to every
        /// DirectoryProductDownloadSettings in the process, whatever session it belongs to.
        /// </summary>
        private static Func<RiaSession, DirectoryProductDownloadSettings, string> _validationMethod;

        public static Func<RiaSession, DirectoryProductDownloadSettings, string> ValidationMethod {
            get { return _validationMethod; }
            // Interlocked.Exchange stores the new delegate as one atomic swap. Delegates are
            // immutable, so Add and Remove build a new chain instead of changing the old one.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        public static void AddValidationMethod(Func<RiaSession, DirectoryProductDownloadSettings, string> validationMethod) {
            // Delegate.Combine with a null current value yields just the added delegate. Adding
            // the same delegate twice makes it run twice.
            ValidationMethod = (Func<RiaSession, DirectoryProductDownloadSettings, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<RiaSession, DirectoryProductDownloadSettings, string> validationMethod) {
            // Delegate.Remove drops the last matching occurrence and yields null once the chain is
            // empty, which sends Validate back to its empty-string branch.
            ValidationMethod = (Func<RiaSession, DirectoryProductDownloadSettings, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        #endregion / Validate

        #region Updated
        /// <summary>
        ///  Called whenever the instance is updated to allow performing additional tasks.
        /// </summary>
        public override void EntityUpdated(string propertyName) {
            // The download-setting setters call this with the changed property's name. With no
            // handlers registered, it does nothing.
            if (UpdatedMethod != null) {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// A single handler chain is shared by all instances, using the same static Add/Remove
        /// pattern as validation.
        /// </summary>
        private static Action<RiaSession, DirectoryProductDownloadSettings, string> _updatedMethod;

        public static Action<RiaSession, DirectoryProductDownloadSettings, string> UpdatedMethod {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<RiaSession, DirectoryProductDownloadSettings, string> updatedMethod) {
            UpdatedMethod = (Action<RiaSession, DirectoryProductDownloadSettings, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, DirectoryProductDownloadSettings, string> updatedMethod) {
            UpdatedMethod = (Action<RiaSession, DirectoryProductDownloadSettings, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        #endregion / Updated

        #region Saved
        /// <summary>
        /// Called whenever the instance is saved to allow performing additional tasks.
        /// </summary>
        public override void EntitySaved() {
            // The Saved and Deleted hooks follow the same static handler pattern, passing only the
            // session and this wrapper.
            if ( SavedMethod != null ) {
                SavedMethod( RiaSession, this );
            }
        }

        private static Action<RiaSession, DirectoryProductDownloadSettings> _savedMethod;

        public static Action<RiaSession, DirectoryProductDownloadSettings> SavedMethod {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange( ref _savedMethod, value ); }
        }

        public static void AddSavedMethod( Action<RiaSession, DirectoryProductDownloadSettings> savedMethod ) {
            SavedMethod = (Action<RiaSession, DirectoryProductDownloadSettings>)Delegate.Combine( SavedMethod, savedMethod );
        }

        public static void RemoveSavedMethod( Action<RiaSession, DirectoryProductDownloadSettings> savedMethod ) {
            SavedMethod = (Action<RiaSession, DirectoryProductDownloadSettings>)Delegate.Remove( SavedMethod, savedMethod );
        }
        #endregion / Saved

        #region Deleted
        /// <summary>
        /// Called whenever the instance is deleted to allow performing additional tasks.
        /// </summary>
        public override void EntityDeleted() {
            if ( DeletedMethod != null ) {
                DeletedMethod( RiaSession, this );
            }
        }

        private static Action<RiaSession, DirectoryProductDownloadSettings> _deletedMethod;

        public static Action<RiaSession, DirectoryProductDownloadSettings> DeletedMethod {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange( ref _deletedMethod, value ); }
        }

        public static void AddDeletedMethod( Action<RiaSession, DirectoryProductDownloadSettings> deletedMethod ) {
            DeletedMethod = (Action<RiaSession, DirectoryProductDownloadSettings>)Delegate.Combine( DeletedMethod, deletedMethod );
        }

        public static void RemoveDeletedMethod( Action<RiaSession, DirectoryProductDownloadSettings> deletedMethod ) {
            DeletedMethod = (Action<RiaSession, DirectoryProductDownloadSettings>)Delegate.Remove( DeletedMethod, deletedMethod );
        }
        #endregion / Deleted
        #region properties

        /// <summary>
        /// Name and StereoType pass straight through to the element, with no change check and no
        /// EntityUpdated call, unlike the download settings.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name {
            get {
                return Instance.Name;
            }
            set {
                Instance.Name = value;
            }
        }

        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType {
            get {
                return Instance.StereoType;
            }
            set {
                Instance.StereoType = value;
            }
        }
        #endregion 
        #region sets

        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties {
            // Returns the element's read-only view. Changes go through the Add and Remove methods
            // below, which forward to the element.
            get {
                return Instance.AllProperties;
            }
        }

        public void AddItemToAllProperties(IProperty item) {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item) {
            Instance.RemoveItemFromAllProperties(item);
        }
        #endregion 
        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectoryProductDownloadSettings"/> class.
        /// </summary>
        /// 
        /// <exception cref="ArgumentNullException">  . </exception>

        public DirectoryProductDownloadSettings(RiaSession session) {
            if(session == null) {
                throw new ArgumentNullException("session");
            }
            RiaSession = session;
            // A new wrapper creates its own IDomainElement. SubtypeName is set to this class's
            // full type name.
            Instance = new IDomainElement();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.DirectoryProductDownloadSettings";
            
        }

        public DirectoryProductDownloadSettings(RiaSession session, IDomainElement instance) {
            if(session == null) {
                throw new ArgumentNullException("session");
            }
            if(instance == null) {
                throw new ArgumentNullException("instance");
            }
            RiaSession = session;
            // Wraps an existing element. The stored Instance is whatever UnproxyEntity returns for
            // it in the given session, not necessarily the object passed in.
            Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<IDomainElement>( session, instance );
        }
        #endregion
    }
}
