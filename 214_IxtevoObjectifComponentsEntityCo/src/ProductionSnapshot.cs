using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    #region ProductionSnapshot class
    [SemanticEntityName( @"ProductionSnapshot" )]
    public class ProductionSnapshot : ILifecycle, IValidatable
    {
        /// <summary>
        /// The primary key for this Entity.
        /// </summary>
        private long _id;

        /// <summary>
        /// The version number for this Entity used for optimistic concurrency.
        /// </summary>
        private long _version;

        /// <summary>
        /// Field to contain system export information. This is eg. XML format export.
        /// </summary>
        private string _systemExport;

        /// <summary>
        /// The semantic version number for this Entity used for optimistic concurrency.
        /// </summary>
        private int _semanticVersion;

        /// <summary>
        /// Tells if the export contains all the objects of the domain.
        /// </summary>
        private bool? _isFullExport;

        /// <summary>
        /// Set true if this object is a stub, e.g. not fully populated.
        /// </summary>
        private bool _stub;

        /// <summary>
        /// A uuid that will be different on deployment site (and therefore not same as
        /// the object id). It's used when another object of this type refers to this object
        /// by a global unique name (that the uuid provides). This is customer specific objects
        /// that must correctly refer to other customer specific objects on other sites.
        /// </summary>
        private Guid _uuid;

        private static Func<ProductionSnapshot, ISession, string> _validationMethod;

        /// <summary>
        /// Original object id for a copied object.
        /// This is set on the copied object to point back to the original that has been copied.
        /// </summary>
        private Guid _ouid;

        /// <summary>
        /// A uuid that will be same for this object and all copies. It's copied
        /// for all copied objects, e.g. all copied objects will have same
        /// value as the root object that has been copied.
        /// </summary>
        private Guid _cuid;

        /// <summary>
        /// Component image of this site. Contains XML for Workbench.
        /// </summary>
        private string _componentImage;

        /// <summary>
        /// Template image of this release. Contains XML for Workbench. This is currently unused.
        /// </summary>
        private string _templateImage;

        /// <summary>
        /// Field to contain wix server installer file.
        /// </summary>
        private string _wixServerInstallerFile;

        /// <summary>
        /// Field to contain wix client installer file.
        /// </summary>
        private string _wixClientInstallerFile;

        /// <summary>
        /// Field to contain wix client patch file.
        /// </summary>
        private string _wixClientPatchFile;

        /// <summary>
        /// Field to contain wix server patch file.
        /// </summary>
        private string _wixServerPatchFile;

        /// <summary>
        /// Field to contain wix web client installer file.
        /// </summary>
        private string _wixWebClientInstallerFile;

        /// <summary>
        /// Field to contain wix web client patch file.
        /// </summary>
        private string _wixWebClientPatchFile;

        private static Action<ISession, ProductionSnapshot> _deletedMethod;

        private static Action<ISession, ProductionSnapshot, string> _updatedMethod;

        private static Action<ISession, ProductionSnapshot> _savedMethod;

        // The NHibernate session currently in use.
        protected ISession _session;
        private Release _release;
        private IList<Update> _update = new List<Update>();
        private IList<Patch> _patch = new List<Patch>();
        private IList<ProductionSnapshotBinary> _productionSnapshotBinary = new List<ProductionSnapshotBinary>();

        /// <summary>
        /// Default constructor for activation.
        /// </summary>
        public ProductionSnapshot()
        {
        }

        /// <summary>
        /// The primary key for this Entity.
        /// </summary>
        public virtual long Id
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// System export. This is the full export of the entire system, and is used to transfer
        /// objects not part of the shared model between systems
        /// </summary>
        [LargeTextFormat( @"Undefined" )]
        public virtual string SystemExport
        {
            get
            {
                return _systemExport;
            }
            set
            {
                _systemExport = value;
            }
        }

        /// <summary>
        /// The version number for this Entity used for optimistic concurrency.
        /// </summary>
        [QueryAccessRestriction( QueryAccessRestrictionKind.ReadOnly )]
        public virtual long Version
        {
            get
            {
                return _version;
            }
        }

        /// <summary>
        /// Raises the semantic version by one, separately from the NHibernate Version. For example,
        /// 3 becomes 4 even when no mapped field has changed.
        /// </summary>
        public virtual void Touch()
        {
            _semanticVersion++;
        }

        /// <summary>
        /// Tells if the export contains all the objects of the domain.
        /// </summary>
        public virtual bool? IsFullExport
        {
            get
            {
                return _isFullExport;
            }
            set
            {
                _isFullExport = value;
            }
        }

        /// <summary>
        /// The semantic version number for this Entity used for optimistic concurrency.
        /// </summary>
        [QueryAccessRestriction( QueryAccessRestrictionKind.ReadOnly )]
        protected internal virtual int SemanticVersion
        {
            get
            {
                return _semanticVersion;
            }
        }

        /// <summary>
        /// Set true if this object is a stub, e.g. not fully populated.
        /// </summary>
        [QueryAccessRestriction( QueryAccessRestrictionKind.ReadOnly )]
        public virtual bool Stub
        {
            get
            {
                return _stub;
            }
            set
            {
                _stub = value;
            }
        }

        /// <summary>
        /// The other side of a one-one relationship Update to Update.ProductionSnapshot.
        /// </summary>
        public virtual Update Update
        {
            get
            {
                Update update = null;
                // The one-to-one relationship is stored as a list that holds at most one element.
                // The first element, unproxied, is the value.
                if ( _update.Count > 0 )
                {
                    update = _update[ 0 ];
                    INHibernateProxy proxy = update as INHibernateProxy;
                    if ( proxy != null )
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if ( initializer.IsUninitialized )
                        {
                            initializer.Initialize();
                        }
                        update = ( Update )initializer.GetImplementation();
                    }
                }
                return update;
            }
            set
            {
                // Changes made after deletion are ignored, so teardown does not rewrite the other
                // side.
                if ( !IsEntityDeleted )
                {
                    if ( value == null )
                    {
                        // The list is copied before iterating because the loop removes items from
                        // _update.
                        var itemsToRemove = new List<Update>( _update );
                        foreach ( Update item in itemsToRemove )
                        {
                            _update.Remove( item );
                            item.SetProductionSnapshot( null );
                        }
                    }
                    else
                    {
                        // The other side's setter is called only when the item is newly added.
                        // Then every other entry is unlinked, so exactly one remains and each
                        // removed item has its back-reference cleared.
                        if ( _update.Contains( value ) == false )
                        {
                            _update.Add( value );
                            value.SetProductionSnapshot( this );
                        }
                        if ( _update.Count > 1 )
                        {
                            var itemsToRemove = new List<Update>( _update );
                            foreach ( Update item in itemsToRemove )
                            {
                                if ( item != value )
                                {
                                    _update.Remove( item );
                                    item.SetProductionSnapshot( null );
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The other side of a one-one relationship Patch to Patch.ProductionSnapshot.
        /// </summary>
        public virtual Patch Patch
        {
            get
            {
                Patch patch = null;
                if ( _patch.Count > 0 )
                {
                    patch = _patch[ 0 ];
                    INHibernateProxy proxy = patch as INHibernateProxy;
                    if ( proxy != null )
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if ( initializer.IsUninitialized )
                        {
                            initializer.Initialize();
                        }
                        patch = ( Patch )initializer.GetImplementation();
                    }
                }
                return patch;
            }
            set
            {
                if ( !IsEntityDeleted )
                {
                    if ( value == null )
                    {
                        var itemsToRemove = new List<Patch>( _patch );
                        foreach ( Patch item in itemsToRemove )
                        {
                            _patch.Remove( item );
                            item.SetProductionSnapshot( null );
                        }
                    }
                    else
                    {
                        if ( _patch.Contains( value ) == false )
                        {
                            _patch.Add( value );
                            value.SetProductionSnapshot( this );
                        }
                        if ( _patch.Count > 1 )
                        {
                            var itemsToRemove = new List<Patch>( _patch );
                            foreach ( Patch item in itemsToRemove )
                            {
                                if ( item != value )
                                {
                                    _patch.Remove( item );
                                    item.SetProductionSnapshot( null );
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Globally unique identifier of this object.
        /// </summary>
        [QueryAccessRestriction( QueryAccessRestrictionKind.NoAccess )]
        public virtual Guid Uuid
        {
            get
            {
                return _uuid;
            }
            set
            {
                // Setting the same value again returns early, so the field is written only on a
                // real change.
                if ( _uuid == value )
                {
                    return;
                }
                // No check required for write restrictions
                _uuid = value;
            }
        }

        public static Func<ProductionSnapshot, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // The swap is atomic, but Add and Remove read and write in separate steps.
                // Concurrent registrations can still lose one of the handlers.
                System.Threading.Interlocked.Exchange( ref _validationMethod, value );
            }
        }

        /// <summary>
        /// Original object id for a copied object.
        /// </summary>
        [QueryAccessRestriction( QueryAccessRestrictionKind.NoAccess )]
        public virtual Guid Ouid
        {
            get
            {
                return _ouid;
            }
            set
            {
                if ( _ouid == value )
                {
                    return;
                }
                // No check required for write restrictions
                _ouid = value;
            }
        }

        /// <summary>
        /// This method is called when the object instance is loaded from the persistence layer.
        /// </summary>
        protected virtual void OnLoad()
        {
        }

        /// <summary>
        /// This method is called when the object instance is persisted to the database.
        /// </summary>
        protected virtual void OnSave()
        {
            // A Uuid is assigned on the first save if none is set. Cuid then defaults to that
            // Uuid, so an object that was not copied from another is its own copy root. Cuid must
            // be set after Uuid.
            if ( _uuid == Guid.Empty )
            {
                _uuid = Guid.NewGuid();
            }
            if ( _cuid == Guid.Empty )
                _cuid = _uuid;

            // Save hooks run after the identifiers are filled in, so they can rely on Uuid and
            // Cuid being set.
            SavedMethod?.Invoke( this._session, this );
        }

        /// <summary>
        /// Copy of original Uuid. Used in copying objects to keep reference
        /// to original object.
        /// </summary>
        [QueryAccessRestriction( QueryAccessRestrictionKind.NoAccess )]
        public virtual Guid Cuid
        {
            get
            {
                return _cuid;
            }
            set
            {
                if ( _cuid == value )
                {
                    return;
                }
                // No check required for write restrictions
                _cuid = value;
            }
        }

        /// <summary>
        /// This method is called when the object instance is updated.
        /// </summary>
        protected virtual void OnUpdate()
        {
        }

        /// <summary>
        /// This method is called when the object instance is deleted.
        /// </summary>
        protected virtual void OnDelete()
        {
            // Validation also runs on delete. A validator that returns a message blocks the delete
            // by throwing ValidationFailure before the hooks run.
            Validate();

            DeletedMethod?.Invoke( this._session, this );

            // Remove all references to other objects.
            Release = null;
        }

        /// <summary>
        /// Called explicitly (not through NHibernate transaction) from Ria Platform code
        /// to validate this instance before actually saving it. User code can add validations to
        /// the chain of validations by using the AddValidationMethod method.
        /// </summary>
        public virtual void Validate()
        {
            if ( ValidationMethod != null )
            {
                var message = string.Empty;

                // Each validator is called on its own so that every message is collected, because
                // a combined Func returns only the last result. Null or empty results count as
                // passing.
                foreach ( var cur in ValidationMethod.GetInvocationList().Cast<Func<ProductionSnapshot, ISession, string>>() )
                {
                    var result = cur( this, this._session );
                    if ( string.IsNullOrEmpty( result ) == false )
                    {
                        message += ( string.IsNullOrEmpty( message ) ? "" : Environment.NewLine ) + result;
                    }
                }

                if ( string.IsNullOrEmpty( message ) == false )
                {
                    throw new ValidationFailure( message );
                }
            }
        }

        /// <summary>
        /// Release this production snapshot belongs to.
        /// </summary>
        public virtual Release Release
        {
            get
            {
                // A lazy proxy is initialized and the real object is returned, so callers never
                // get an uninitialized proxy.
                INHibernateProxy proxy = _release as INHibernateProxy;
                if ( proxy != null )
                {
                    ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if ( initializer.IsUninitialized )
                    {
                        initializer.Initialize();
                    }
                    return ( Release )initializer.GetImplementation();
                }
                else
                {
                    return _release;
                }
            }
            set
            {
                // Both sides are kept in step: this snapshot leaves the old release's collection
                // before it joins the new one. Assigning the same release again does nothing.
                if ( _release != value )
                {
                    if ( _release != null )
                    {
                        _release.InternalRemoveItemFromProductionSnapshots( this );
                    }
                    _release = value;
                    if ( _release != null )
                    {
                        _release.InternalAddItemToProductionSnapshots( this );
                    }
                }
            }
        }

        /// <summary>
        /// Sets Update.
        /// </summary>
        /// <param name="item"><see cref="Update"/> that is related to this object.</param>
        protected internal virtual void SetUpdate( Update item )
        {
            // This is the inverse-side helper called from the other entity. It only edits the
            // local list and never calls back, which prevents endless back-and-forth between the
            // two setters.
            if ( item == null )
            {
                var itemsToRemove = new List<Update>( _update );
                foreach ( Update it in itemsToRemove )
                {
                    _update.Remove( it );
                }
            }
            else
            {
                if ( _update.Contains( item ) == false )
                {
                    _update.Add( item );
                }
                if ( _update.Count > 1 )
                {
                    var itemsToRemove = new List<Update>( _update );
                    foreach ( Update it in itemsToRemove )
                    {
                        // Other entries are dropped only if they are still live and still point at
                        // this snapshot. An entry that already points somewhere else, or is
                        // deleted, is left for its own side to clear.
                        if ( it != item && it.IsEntityDeleted == false && Equals( it.ProductionSnapshot ) )
                        {
                            _update.Remove( it );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets Patch.
        /// </summary>
        /// <param name="item"><see cref="Patch"/> that is related to this object.</param>
        protected internal virtual void SetPatch( Patch item )
        {
            if ( item == null )
            {
                var itemsToRemove = new List<Patch>( _patch );
                foreach ( Patch it in itemsToRemove )
                {
                    _patch.Remove( it );
                }
            }
            else
            {
                if ( _patch.Contains( item ) == false )
                {
                    _patch.Add( item );
                }
                if ( _patch.Count > 1 )
                {
                    var itemsToRemove = new List<Patch>( _patch );
                    foreach ( Patch it in itemsToRemove )
                    {
                        if ( it != item && it.IsEntityDeleted == false && Equals( it.ProductionSnapshot ) )
                        {
                            _patch.Remove( it );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Component image of this site. Contains XML for Workbench.
        /// </summary>
        [LargeTextFormat( @"Undefined" )]
        public virtual string ComponentImage
        {
            get
            {
                return _componentImage;
            }
            set
            {
                _componentImage = value;
            }
        }

        /// <summary>
        /// Template image of this release. Contains XML for Workbench. This is currently unused.
        /// </summary>
        [LargeTextFormat( @"Undefined" )]
        public virtual string TemplateImage
        {
            get
            {
                return _templateImage;
            }
            set
            {
                _templateImage = value;
            }
        }

        /// <summary>
        /// Wix server installer file.
        /// </summary>
        [LargeTextFormat( @"Undefined" )]
        public virtual string WixServerInstallerFile
        {
            get
            {
                return _wixServerInstallerFile;
            }
            set
            {
                _wixServerInstallerFile = value;
            }
        }

        /// <summary>
        /// Wix client installer file.
        /// </summary>
        [LargeTextFormat( @"Undefined" )]
        public virtual string WixClientInstallerFile
        {
            get
            {
                return _wixClientInstallerFile;
            }
            set
            {
                _wixClientInstallerFile = value;
            }
        }

        /// <summary>
        /// Field to contain wix client patch file.
        /// </summary>
        [LargeTextFormat( @"Undefined" )]
        public virtual string WixClientPatchFile
        {
            get
            {
                return _wixClientPatchFile;
            }
            set
            {
                _wixClientPatchFile = value;
            }
        }

        /// <summary>
        /// Field to contain wix server patch file.
        /// </summary>
        [LargeTextFormat( @"Undefined" )]
        public virtual string WixServerPatchFile
        {
            get
            {
                return _wixServerPatchFile;
            }
            set
            {
                _wixServerPatchFile = value;
            }
        }

        /// <summary>
        /// The one-many relationship ProductionSnapshotBinary to ProductionSnapshotBinary.ProductionSnapshot.
        /// </summary>
        public virtual ProductionSnapshotBinary ProductionSnapshotBinary
        {
            get
            {
                ProductionSnapshotBinary productionSnapshotBinary = null;
                // Only the first entry is exposed, even though the relationship is documented as
                // one-to-many. The setter below keeps at most one.
                if ( _productionSnapshotBinary.Count > 0 )
                {
                    productionSnapshotBinary = _productionSnapshotBinary[ 0 ];
                    INHibernateProxy proxy = productionSnapshotBinary as INHibernateProxy;
                    if ( proxy != null )
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if ( initializer.IsUninitialized )
                        {
                            initializer.Initialize();
                        }
                        productionSnapshotBinary = ( ProductionSnapshotBinary )initializer.GetImplementation();
                    }
                }
                return productionSnapshotBinary;
            }

            set
            {
                if ( !IsEntityDeleted )
                {
                    if ( value == null )
                    {
                        var itemsToRemove = new List<ProductionSnapshotBinary>( _productionSnapshotBinary );
                        foreach ( ProductionSnapshotBinary item in itemsToRemove )
                        {
                            _productionSnapshotBinary.Remove( item );
                            item.SetProductionSnapshot( null );
                        }
                    }
                    else
                    {
                        if ( _productionSnapshotBinary.Contains( value ) == false )
                        {
                            _productionSnapshotBinary.Add( value );
                            value.SetProductionSnapshot( this );
                        }
                        if ( _productionSnapshotBinary.Count > 1 )
                        {
                            var itemsToRemove = new List<ProductionSnapshotBinary>( _productionSnapshotBinary );
                            foreach ( ProductionSnapshotBinary item in itemsToRemove )
                            {
                                if ( item != value )
                                {
                                    _productionSnapshotBinary.Remove( item );
                                    item.SetProductionSnapshot( null );
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets ProductionSnapshotBinary.
        /// </summary>
        /// <param name="item"><see cref="ProductionSnapshotBinary"/> that is related to this object.</param>
        protected internal virtual void SetProductionSnapshotBinary( ProductionSnapshotBinary item )
        {
            if ( item == null )
            {
                var itemsToRemove = new List<ProductionSnapshotBinary>( _productionSnapshotBinary );
                foreach ( ProductionSnapshotBinary it in itemsToRemove )
                {
                    _productionSnapshotBinary.Remove( it );
                }
            }
            else
            {
                if ( _productionSnapshotBinary.Contains( item ) == false )
                {
                    _productionSnapshotBinary.Add( item );
                }
                if ( _productionSnapshotBinary.Count > 1 )
                {
                    var itemsToRemove = new List<ProductionSnapshotBinary>( _productionSnapshotBinary );
                    foreach ( ProductionSnapshotBinary it in itemsToRemove )
                    {
                        // The same rule as in SetUpdate applies: only live entries that still
                        // reference this snapshot are removed.
                        if ( it != item && it.IsEntityDeleted == false && Equals( it.ProductionSnapshot ) )
                        {
                            _productionSnapshotBinary.Remove( it );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wix web client installer file.
        /// </summary>
        [LargeTextFormat( @"Undefined" )]
        public virtual string WixWebClientInstallerFile
        {
            get
            {
                return _wixWebClientInstallerFile;
            }
            set
            {
                _wixWebClientInstallerFile = value;
            }
        }

        /// <summary>
        /// Ria Platform method to allow validation methods to be added to this
        /// generated entity class.
        /// </summary>
        /// <param name="validationMethod">A method to execute in the validation step. This method must have this object and current session as parameters and return a Nullable string.</param>
        public static void AddValidationMethod( Func<ProductionSnapshot, ISession, string> validationMethod )
        {
            // Delegate.Combine accepts null on either side, so the first registration just stores
            // the handler. Adding the same handler twice makes it run twice.
            ValidationMethod = ( Func<ProductionSnapshot, ISession, string> )Delegate.Combine( ValidationMethod, validationMethod );
        }

        /// <summary>
        /// Field to contain wix web client patch file.
        /// </summary>
        [LargeTextFormat( @"Undefined" )]
        public virtual string WixWebClientPatchFile
        {
            get
            {
                return _wixWebClientPatchFile;
            }
            set
            {
                _wixWebClientPatchFile = value;
            }
        }

        public static void RemoveValidationMethod( Func<ProductionSnapshot, ISession, string> validationMethod )
        {
            // Delegate.Remove takes off the last occurrence of the handler. Removing a handler
            // that was never added leaves the list unchanged.
            ValidationMethod = ( Func<ProductionSnapshot, ISession, string> )Delegate.Remove( ValidationMethod, validationMethod );
        }

        public static Action<ISession, ProductionSnapshot> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange( ref _deletedMethod, value );
            }
        }

        public static void AddDeletedMethod( Action<ISession, ProductionSnapshot> deletedMethod )
        {
            DeletedMethod = ( Action<ISession, ProductionSnapshot> )Delegate.Combine( DeletedMethod, deletedMethod );
        }

        public static void RemoveDeletedMethod( Action<ISession, ProductionSnapshot> deletedMethod )
        {
            DeletedMethod = ( Action<ISession, ProductionSnapshot> )Delegate.Remove( DeletedMethod, deletedMethod );
        }

        public static Action<ISession, ProductionSnapshot, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange( ref _updatedMethod, value );
            }
        }

        public static void AddUpdatedMethod( Action<ISession, ProductionSnapshot, string> updatedMethod )
        {
            UpdatedMethod = ( Action<ISession, ProductionSnapshot, string> )Delegate.Combine( UpdatedMethod, updatedMethod );
        }

        public static void RemoveUpdatedMethod( Action<ISession, ProductionSnapshot, string> updatedMethod )
        {
            UpdatedMethod = ( Action<ISession, ProductionSnapshot, string> )Delegate.Remove( UpdatedMethod, updatedMethod );
        }

        public static Action<ISession, ProductionSnapshot> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange( ref _savedMethod, value );
            }
        }

        public static void AddSavedMethod( Action<ISession, ProductionSnapshot> savedMethod )
        {
            SavedMethod = ( Action<ISession, ProductionSnapshot> )Delegate.Combine( SavedMethod, savedMethod );
        }

        public static void RemoveSavedMethod( Action<ISession, ProductionSnapshot> savedMethod )
        {
            SavedMethod = ( Action<ISession, ProductionSnapshot> )Delegate.Remove( SavedMethod, savedMethod );
        }

        public virtual void InvokeUpdatedMethods( string propertyName )
        {
            UpdatedMethod?.Invoke( this._session, this, propertyName );
        }

        public override bool Equals( object obj )
        {
            ProductionSnapshot t = obj as ProductionSnapshot;
            if ( object.ReferenceEquals( t, null ) )
            {
                return false;
            }

            // Two unsaved objects have no real Id yet, so they are equal only when they are the
            // same instance. Once either one has been saved, equality falls back to comparing Id.
            if ( IsEntityTransient && t.IsEntityTransient )
            {
                return object.ReferenceEquals( this, t );
            }

            return Id == t.Id;
        }

        public static bool operator ==( ProductionSnapshot item1, ProductionSnapshot item2 )
        {
            // Reference equality is used for the null checks so that this operator is not called
            // recursively.
            return object.ReferenceEquals( item1, null ) ? object.ReferenceEquals( item2, null ) : item1.Equals( item2 );
        }

        public static bool operator !=( ProductionSnapshot item1, ProductionSnapshot item2 )
        {
            return !( item1 == item2 );
        }

        public override int GetHashCode()
        {
            // The hash uses only the type name and Id. An unsaved object has Id 0, so its hash
            // changes when it is saved. Do not keep it in a hash set across a save.
            return ( "Ixtevo.Objectif.Components.EntityComponent.Entities.ProductionSnapshot" + "|" + Id.ToString() ).GetHashCode();
        }

        #region ILifeCycle implementation

        /// <summary>
        /// Checks if this Entiy object is transient, e.g. is not yet saved to database.
        /// </summary>
        public virtual bool IsEntityTransient
        {
            get
            {
                // Version is 0 until the first save. It becomes positive once the object is
                // persisted and is set to -1 on delete.
                return Version == 0;
            }
        }

        /// <summary>
        /// Checks if this Entity object is persistent, e.g. is saved to the database.
        /// </summary>
        public virtual bool IsEntityPersistent
        {
            get
            {
                return Version > 0;
            }
        }

        /// <summary>
        /// Checks if this Entity object is deleted.
        /// </summary>
        public virtual bool IsEntityDeleted
        {
            get
            {
                return Version < 0;
            }
        }

        /// <summary>
        /// The session is replaced only when it differs from the stored one. Every lifecycle entry
        /// point refreshes _session the same way.
        /// </summary>
        void ILifecycle.OnLoad( ISession s, object id )
        {
            if ( !object.ReferenceEquals( _session, s ) )
            {
                _session = s;
            }
            OnLoad();
        }

        LifecycleVeto ILifecycle.OnSave( ISession s )
        {
            if ( !object.ReferenceEquals( _session, s ) )
            {
                _session = s;
            }
            // The session is stored before the hook runs, so that OnSave and the saved hooks get
            // the current session.
            OnSave();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnUpdate( ISession s )
        {
            if ( !object.ReferenceEquals( _session, s ) )
            {
                _session = s;
            }
            OnUpdate();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnDelete( ISession s )
        {
            if ( !object.ReferenceEquals( _session, s ) )
            {
                _session = s;
            }
            // A version of -1 marks the entity as deleted before OnDelete runs. This makes
            // IsEntityDeleted true, so the relationship setters used during teardown become no-ops
            // on this side.
            long previousVersion = _version;
            _version = -1;
            try
            {
                OnDelete();
            }
            catch
            {
                _version = previousVersion;
                throw;
            }
            return LifecycleVeto.NoVeto;
        }

        void IValidatable.Validate()
        {
            Validate();
        }

        /// <summary>
        /// Deletes this object from the database if it is persistent.
        /// </summary>
        public virtual void Remove()
        {
            // Transient or deleted objects are ignored without error.
            if ( IsEntityPersistent )
            {
                if ( _session == null )
                {
                    // Remove needs a session set by an earlier lifecycle callback. A persistent
                    // object that was never loaded or saved through NHibernate here has none.
                    throw new Exception( "_session is null." );
                }
                _session.Delete( this );
            }
        }

        #endregion ILifeCycle implementation

    }
    #endregion ProductionSnapshot class
}
