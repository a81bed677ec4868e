#pragma warning disable 1591
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities {
    
    
    /// <summary>
    /// There are no comments for IAbstractUniqueEdgePart in the schema.
    /// </summary>
    [Ixtevo.RiaFramework.RiaServices.AccessScope.DeviatingRequiredAccessKindForDeleteAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    [Ixtevo.RiaFramework.RiaServices.AccessScope.DeviatingRequiredAccessKindForInsertAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
    [Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityNameAttribute("IAbstractUniqueEdgePart")]
    public partial class IAbstractUniqueEdgePart : IDiagramElement {
        
        /// <summary>
        /// Kept separately from the shared parts' waypoints, so each unique part carries its own
        /// geometry string.
        /// </summary>
        private string _waypointsAsString;
        
        /// <summary>
        /// There are no comments for WaypointsAsString in the schema.
        /// </summary>
        public virtual string WaypointsAsString {
            get {
                return this._waypointsAsString;
            }
            set {
                this._waypointsAsString = value;
            }
        }
        
        private bool _isLabelVisible;
        
        /// <summary>
        /// There are no comments for IsLabelVisible in the schema.
        /// </summary>
        public virtual bool IsLabelVisible {
            get {
                return this._isLabelVisible;
            }
            set {
                this._isLabelVisible = value;
            }
        }
        
        /// <summary>
        /// LabelX, LabelY and LabelAnchor are stored as given. Nothing in this class constrains
        /// their range.
        /// </summary>
        private double _labelX;
        
        /// <summary>
        /// There are no comments for LabelX in the schema.
        /// </summary>
        public virtual double LabelX {
            get {
                return this._labelX;
            }
            set {
                this._labelX = value;
            }
        }
        
        private double _labelY;
        
        /// <summary>
        /// There are no comments for LabelY in the schema.
        /// </summary>
        public virtual double LabelY {
            get {
                return this._labelY;
            }
            set {
                this._labelY = value;
            }
        }
        
        private Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind _labelAnchor;
        
        /// <summary>
        /// There are no comments for LabelAnchor in the schema.
        /// </summary>
        public virtual Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind LabelAnchor {
            get {
                return this._labelAnchor;
            }
            set {
                this._labelAnchor = value;
            }
        }
        
        private IDiagramElement _uniqueElement;
        
        /// <summary>
        /// There are no comments for UniqueElement in the schema.
        /// </summary>
        public virtual IDiagramElement UniqueElement {
            // Reading this property forces a lazy proxy to load, which can hit the database when a
            // session is open. Callers always get the real implementation rather than the proxy.
            get {
                NHibernate.Proxy.INHibernateProxy entityProxy = (this._uniqueElement as NHibernate.Proxy.INHibernateProxy);
                if ((entityProxy != null)) {
                    NHibernate.Proxy.ILazyInitializer initializer = entityProxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized) {
                        initializer.Initialize();
                    }
                    return ((IDiagramElement)(initializer.GetImplementation()));
                }
                return this._uniqueElement;
            }
            // Keeps both sides of the association in step: the part is removed from the old
            // element's ForkedEdges and added to the new one's. Assigning the same element again
            // does nothing, so the part is never added twice.
            set {
                if ((this._uniqueElement != value)) {
                    if ((this._uniqueElement != null)) {
                        this._uniqueElement.InternalRemoveItemFromForkedEdges(this);
                    }
                    this._uniqueElement = value;
                    if ((this._uniqueElement != null)) {
                        this._uniqueElement.InternalAddItemToForkedEdges(this);
                    }
                }
            }
        }
        
        /// <summary>
        /// There are no comments for PreviousSharedPart in the schema.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual IAbstractSharedEdgePart PreviousSharedPart {
            get {
                IElement subsettedProperty = this.InternalGetOwner();
                // A proxied owner is re-fetched and unproxied so the type test below sees the
                // concrete class. Without a session the proxy is tested as it is.
                if ((subsettedProperty is NHibernate.Proxy.INHibernateProxy 
                            && (this._session != null))) {
                    subsettedProperty = this._session.Get<IAbstractSharedEdgePart>(subsettedProperty.Id);
                    if ((subsettedProperty != null)) {
                        subsettedProperty = ((IAbstractSharedEdgePart)(this._session.GetSessionImplementation().PersistenceContext.Unproxy(subsettedProperty)));
                    }
                }
                return (subsettedProperty as IAbstractSharedEdgePart);
            }
            set {
                if ((this.Owner == null) 
                            || !this.Owner.Equals(value)) {
                    this.Owner = value;
                }
            }
        }
        
        protected override void OnLoad() {
            base.OnLoad();
        }
        
        /// <summary>
        /// Base save logic first, then the registered save hooks.
        /// </summary>
        protected override void OnSave() {
            base.OnSave();
            if ((SavedMethod != null)) {
                SavedMethod(this._session, this);
            }
        }
        
        protected override void OnUpdate() {
            base.OnUpdate();
        }
        
        /// <summary>
        /// Hooks run while UniqueElement is still set, and only then is the part detached from that
        /// element's ForkedEdges. Clearing it first would hide the element from delete hooks.
        /// </summary>
        protected override void OnDelete() {
            if ((DeletedMethod != null)) {
                DeletedMethod(this._session, this);
            }
            this.UniqueElement = null;
            base.OnDelete();
        }
        
        /// <summary>
        /// Base validation runs first. Then every hook runs in registration order, and any
        /// non-empty combined text throws ValidationFailure.
        /// </summary>
        public override void Validate() {
            base.Validate();
            if ((ValidationMethod != null)) {
                string message = string.Empty;
                foreach (System.Func<IAbstractUniqueEdgePart, NHibernate.ISession, string> item in ValidationMethod.GetInvocationList().Cast<System.Func<IAbstractUniqueEdgePart, NHibernate.ISession, string>>()) {
                    message = (message + (item(this, this._session) + ((string.IsNullOrEmpty(message) ? "" : System.Environment.NewLine))));
                }
                if ((!string.IsNullOrEmpty(message) 
                            || (message != string.Empty))) {
                    throw new NHibernate.Classic.ValidationFailure(message);
                }
            }
        }
        
        private static System.Func<IAbstractUniqueEdgePart, NHibernate.ISession, string> _validationMethod;
        
        /// <summary>
        /// There are no comments for ValidationMethod in the schema.
        /// </summary>
        public static System.Func<IAbstractUniqueEdgePart, NHibernate.ISession, string> ValidationMethod {
            get {
                return _validationMethod;
            }
            private set {
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        
        /// <summary>
        /// There are no comments for AddValidationMethod(Func&lt;IAbstractUniqueEdgePart, ISession, String&gt;) in the schema.
        /// </summary>
        public static void AddValidationMethod(System.Func<IAbstractUniqueEdgePart, NHibernate.ISession, string> validationMethod) {
            ValidationMethod = System.Delegate.Combine(ValidationMethod, validationMethod) as System.Func<IAbstractUniqueEdgePart, NHibernate.ISession, string>;
        }
        
        /// <summary>
        /// There are no comments for RemoveValidationMethod(Func&lt;IAbstractUniqueEdgePart, ISession, String&gt;) in the schema.
        /// </summary>
        public static void RemoveValidationMethod(System.Func<IAbstractUniqueEdgePart, NHibernate.ISession, string> validationMethod) {
            ValidationMethod = System.Delegate.Remove(ValidationMethod, validationMethod) as System.Func<IAbstractUniqueEdgePart, NHibernate.ISession, string>;
        }
        
        private static System.Action<NHibernate.ISession, IAbstractUniqueEdgePart> _deletedMethod;
        
        /// <summary>
        /// There are no comments for DeletedMethod in the schema.
        /// </summary>
        public static System.Action<NHibernate.ISession, IAbstractUniqueEdgePart> DeletedMethod {
            get {
                return _deletedMethod;
            }
            private set {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }
        
        /// <summary>
        /// There are no comments for AddDeletedMethod(Action&lt;ISession, IAbstractUniqueEdgePart&gt;) in the schema.
        /// </summary>
        public static void AddDeletedMethod(System.Action<NHibernate.ISession, IAbstractUniqueEdgePart> deletedMethod) {
            DeletedMethod = System.Delegate.Combine(DeletedMethod, deletedMethod) as System.Action<NHibernate.ISession, IAbstractUniqueEdgePart>;
        }
        
        /// <summary>
        /// There are no comments for RemoveDeletedMethod(Action&lt;ISession, IAbstractUniqueEdgePart&gt;) in the schema.
        /// </summary>
        public static void RemoveDeletedMethod(System.Action<NHibernate.ISession, IAbstractUniqueEdgePart> deletedMethod) {
            DeletedMethod = System.Delegate.Remove(DeletedMethod, deletedMethod) as System.Action<NHibernate.ISession, IAbstractUniqueEdgePart>;
        }
        
        private static System.Action<NHibernate.ISession, IAbstractUniqueEdgePart, string> _updatedMethod;
        
        /// <summary>
        /// There are no comments for UpdatedMethod in the schema.
        /// </summary>
        public static System.Action<NHibernate.ISession, IAbstractUniqueEdgePart, string> UpdatedMethod {
            get {
                return _updatedMethod;
            }
            private set {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }
        
        /// <summary>
        /// There are no comments for AddUpdatedMethod(Action&lt;ISession, IAbstractUniqueEdgePart, String&gt;) in the schema.
        /// </summary>
        public static void AddUpdatedMethod(System.Action<NHibernate.ISession, IAbstractUniqueEdgePart, string> updatedMethod) {
            UpdatedMethod = System.Delegate.Combine(UpdatedMethod, updatedMethod) as System.Action<NHibernate.ISession, IAbstractUniqueEdgePart, string>;
        }
        
        /// <summary>
        /// There are no comments for RemoveUpdatedMethod(Action&lt;ISession, IAbstractUniqueEdgePart, String&gt;) in the schema.
        /// </summary>
        public static void RemoveUpdatedMethod(System.Action<NHibernate.ISession, IAbstractUniqueEdgePart, string> updatedMethod) {
            UpdatedMethod = System.Delegate.Remove(UpdatedMethod, updatedMethod) as System.Action<NHibernate.ISession, IAbstractUniqueEdgePart, string>;
        }
        
        private static System.Action<NHibernate.ISession, IAbstractUniqueEdgePart> _savedMethod;
        
        /// <summary>
        /// There are no comments for SavedMethod in the schema.
        /// </summary>
        public static System.Action<NHibernate.ISession, IAbstractUniqueEdgePart> SavedMethod {
            get {
                return _savedMethod;
            }
            private set {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }
        
        /// <summary>
        /// There are no comments for AddSavedMethod(Action&lt;ISession, IAbstractUniqueEdgePart&gt;) in the schema.
        /// </summary>
        public static void AddSavedMethod(System.Action<NHibernate.ISession, IAbstractUniqueEdgePart> savedMethod) {
            SavedMethod = System.Delegate.Combine(SavedMethod, savedMethod) as System.Action<NHibernate.ISession, IAbstractUniqueEdgePart>;
        }
        
        /// <summary>
        /// There are no comments for RemoveSavedMethod(Action&lt;ISession, IAbstractUniqueEdgePart&gt;) in the schema.
        /// </summary>
        public static void RemoveSavedMethod(System.Action<NHibernate.ISession, IAbstractUniqueEdgePart> savedMethod) {
            SavedMethod = System.Delegate.Remove(SavedMethod, savedMethod) as System.Action<NHibernate.ISession, IAbstractUniqueEdgePart>;
        }
        
        /// <summary>
        /// There are no comments for InvokeUpdatedMethods() in the schema.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName) {
            // Copied to a local so a concurrent removal cannot null the delegate between check and
            // call. This class's hooks run before the base class's.
            System.Action<NHibernate.ISession, IAbstractUniqueEdgePart, string> updateMethod = UpdatedMethod;
            if ((updateMethod != null)) {
                updateMethod(this._session, this, propertyName);
            }
            base.InvokeUpdatedMethods(propertyName);
        }
    }
}
#pragma warning restore 1591
