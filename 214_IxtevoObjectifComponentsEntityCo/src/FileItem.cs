namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using NHibernate;
	using NHibernate.Proxy;
	using NHibernate.Classic;

	/// <summary>
	/// This entity is a proxy for a certain element that is stored in a source file
	/// It contains information about the position of the model element in the source file
	/// </summary>
	[SemanticEntityName( "FileItem" )]
	public class FileItem
		: ILifecycle, IValidatable
	{
		#region private fields and constructors

		/// <summary>
		/// The identifier and version are only read here; nothing shown assigns them, so their
		/// values come from the persistence mapping.
		/// </summary>
		private long _id;
		/// <summary>
		/// Version encodes the lifecycle state: zero means transient, positive means persistent,
		/// and -1 is set on delete.
		/// </summary>
		private long _version;
		private int _semanticVersion;
		private bool _stub;
		private System.Guid _uuid;
		private long _position;
		private System.Guid _cuid;
		private System.Guid _ouid;
		private Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile _sourceFile;
		private Ixtevo.Objectif.Components.EntityComponent.Entities.IElement _element;
		protected NHibernate.ISession _session;
		private static System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.FileItem, NHibernate.ISession, string> _validationMethod;
		private System.DateTime _timeStamp;
		private static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.FileItem> _deletedMethod;
		private static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.FileItem, string> _updatedMethod;
		private static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.FileItem> _savedMethod;

		public FileItem()
			: base()
		{
		}
		#endregion

		#region public Attributes
		// Id
		public virtual long Id
		{
			get
			{
				return _id;
			}
		}

		// Version
		[QueryAccessRestrictionAttribute( QueryAccessRestrictionKind.ReadOnly )]
		public virtual long Version
		{
			get
			{
				return _version;
			}
		}

		/// <summary>
		/// Increments semanticVersion to trigger a rebuild of the dependent models.
		/// </summary>
		public virtual void Touch()
		{
			// Only the counter changes; no time stamp or update callback is raised here.
			++_semanticVersion;
		}

		// Position
		public virtual long Position
		{
			get
			{
				return _position;
			}
			set
			{
				// Writing the same position again leaves the time stamp untouched.
				if( _position != value )
				{
					_position = value;
					SetTimeStamp();
				}
			}
		}

		// SemanticVersion - avoid generation of find by method
		[QueryAccessRestrictionAttribute( QueryAccessRestrictionKind.ReadOnly )]
		protected internal virtual int SemanticVersion
		{
			get
			{
				return _semanticVersion;
			}
		}

		// Uuid
		public virtual System.Guid Uuid
		{
			get
			{
				return _uuid;
			}
			set
			{
				_uuid = value;
			}
		}

		// Stub
		[QueryAccessRestrictionAttribute( QueryAccessRestrictionKind.ReadOnly )]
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

		// Cuid
		[QueryAccessRestrictionAttribute( QueryAccessRestrictionKind.NoAccess )]
		public virtual System.Guid Cuid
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
				_cuid = value;
			}
		}

		// SourceFile
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile SourceFile
		{
			get
			{
				// Unwraps a lazy proxy so callers get the real source file, which loads it from
				// the session if it was not loaded yet.
				INHibernateProxy proxy = _sourceFile as INHibernateProxy;
				if( proxy != null )
				{
					ILazyInitializer initializer = proxy.HibernateLazyInitializer;
					if( initializer.IsUninitialized )
					{
						initializer.Initialize();
					}
					return (Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFile)initializer.GetImplementation();
				}
				else
				{
					return _sourceFile;
				}
			}
			set
			{
				// Keeps both sides of the association in step: the item leaves the old file's item
				// list before it joins the new one.
				if( _sourceFile != value )
				{
					if( _sourceFile != null )
					{
						_sourceFile.InternalRemoveItemFromSourceFileItems( this );
					}
					_sourceFile = value;
					if( _sourceFile != null )
					{
						_sourceFile.InternalAddItemToSourceFileItems( this );
					}
				}
			}
		}

		// Ouid
		public virtual System.Guid Ouid
		{
			get
			{
				return _ouid;
			}
			set
			{
				_ouid = value;
			}
		}

		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IElement Element
		{
			get
			{
				INHibernateProxy proxy = _element as INHibernateProxy;
				if( proxy != null )
				{
					ILazyInitializer initializer = proxy.HibernateLazyInitializer;
					if( initializer.IsUninitialized )
					{
						initializer.Initialize();
					}
					return (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)initializer.GetImplementation();
				}
				else
				{
					return _element;
				}
			}
			set
			{
				// Same bidirectional bookkeeping as SourceFile, against the element's file item
				// list.
				if( _element != value )
				{
					if( _element != null )
					{
						_element.InternalRemoveItemFromFileItems( this );
					}
		
					_element = value;
		
					if( _element != null )
					{
						_element.InternalAddItemToFileItems( this );
					}
				}
			}
		}

		#endregion

		#region Object overrides

		public override bool Equals( object obj )
		{
			FileItem peer = obj as FileItem;
			if( (object)peer == null )
			{
				return false;
			}
			// Transient objects with no explicit Equals method
			if( this.IsEntityTransient && peer.IsEntityTransient )
			{
				return object.ReferenceEquals( this, peer );
			}

			// A transient item compared with a persistent one falls through to the Id comparison.
			return this.Id == peer.Id;
		}

		public static bool operator ==( FileItem item1, FileItem item2 )
		{
			// The cast to object avoids calling this operator recursively.
			if( (object)item1 != null )
			{
				return item1.Equals( item2 );
			}
			else
			{
				return ( (object)item2 == null );
			}
		}

		public static bool operator !=( FileItem item1, FileItem item2 )
		{
			return !( item1 == item2 );
		}

		public override int GetHashCode()
		{
			// The hash depends only on Id, so it changes when a transient item is saved and given
			// an Id; an item placed in a hashed set before saving may then not be found.
			return ( "Ixtevo.Objectif.Components.EntityComponent.Entities.FileItem" + "|" + this.Id.ToString() ).GetHashCode();
		}

		#endregion

		#region Entity Lifecycle

		public virtual bool IsEntityTransient
		{
			get
			{
				return ( this.Version == 0 );
			}
		}

		public virtual bool IsEntityPersistent
		{
			get
			{
				return ( this.Version > 0 );
			}
		}

		public virtual bool IsEntityDeleted
		{
			get
			{
				return ( this.Version < 0 );
			}
		}

		void ILifecycle.OnLoad( ISession s, object id )
		{
			if( _session != s )
			{
				_session = s;
			}
			OnLoad();
		}

		LifecycleVeto ILifecycle.OnSave( ISession s )
		{
			if( _session != s )
			{
				_session = s;
			}
			OnSave();
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnUpdate( ISession s )
		{
			if( _session != s )
			{
				_session = s;
			}
			OnUpdate();
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnDelete( ISession s )
		{
			if( _session != s )
			{
				_session = s;
			}
			// Marking the item deleted before OnDelete makes SetTimeStamp a no-op from here on.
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
		/// <summary>
		/// Validation before save, delete and update
		/// </summary>
		public static System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.FileItem, NHibernate.ISession, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// Interlocked.Exchange makes the swap of the delegate atomic; Add and Remove still
				// read and then write, so concurrent registrations can overwrite each other.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		void IValidatable.Validate()
		{
			Validate();
		}

		/// <summary>
		/// Callback to trigger additional actions on load like subscribe.
		/// Also called for each newly created instance.
		/// </summary>
		protected virtual void OnLoad()
		{
		}

		/// <summary>
		/// Callback to trigger additional actions on save.
		/// </summary>
		protected virtual void OnSave()
		{
			// Gives a new record a Uuid at its first save; a Cuid still empty then copies the
			// Uuid, so both hold the same value unless one was set beforehand.
			if( _uuid == System.Guid.Empty )
			{
				_uuid = System.Guid.NewGuid();
			}

			if( _cuid == System.Guid.Empty )
			{
				_cuid = _uuid;
			}

			SetTimeStamp();
			if( SavedMethod != null )
			{
				SavedMethod( _session, this );
			}
		}

		/// <summary>
		/// Callback to trigger additional actions on update.
		/// </summary>
		protected virtual void OnUpdate()
		{
			SetTimeStamp();
		}

		/// <summary>
		/// Callback to trigger additional actions on delete.
		/// </summary>
		protected virtual void OnDelete()
		{
			// A failed validation throws here, before any callback runs or the associations are
			// cut.
			Validate();

			if( DeletedMethod != null )
			{
				DeletedMethod( _session, this );
			}

			// The owning file gets a fresh time stamp so it shows that one of its items went away.
			if ( SourceFile != null )
			{
				SourceFile.SetTimeStamp();
			}
		
			// Clearing both links also removes this item from the file's and the element's
			// collections through the setters.
			SourceFile = null;
			Element = null;
		}

		/// <summary>
		/// Call the static Validation methods to ensure object's validity.
		/// </summary>
		public virtual void Validate()
		{
			if( ValidationMethod != null )
			{
				var errors = string.Empty;
				// Each registered validator runs on its own, so every message is collected rather
				// than only the last delegate's return value.
				foreach( Func<FileItem, ISession, string> validate in ValidationMethod.GetInvocationList().Cast<Func<FileItem, ISession, string>>() )
				{
					// A newline is appended after each message once errors is non-empty;
					// validators that return null or an empty string add nothing.
					errors += validate( this, _session ) + ( string.IsNullOrEmpty( errors ) ? "" : System.Environment.NewLine );
				}

				if( !string.IsNullOrEmpty( errors ) )
				{
					throw new ValidationFailure( errors );
				}
			}
		}

		/// <summary>
		/// Remove the entity from the session.
		/// </summary>
		public virtual void Remove()
		{
			// Transient or already deleted items are ignored; a persistent item needs the session
			// it was loaded or saved with.
			if( this.IsEntityPersistent )
			{
				if( _session == null )
				{
					throw new System.Exception( "_session is null." );
				}
				_session.Delete( this );
			}
		}
		#endregion

		#region TimeStamp related members

		/// <summary>
		/// Helper to determine when the element itself and its attributes have been modified.
		/// </summary>
		public virtual System.DateTime TimeStamp
		{
			get
			{
				return _timeStamp;
			}
			set
			{
				_timeStamp = value;
			}
		}

		/// <summary>
		/// Updates the time stamp with a current UTC time.
		/// </summary>
		public virtual void SetTimeStamp()
		{
			// A deleted item keeps its last time stamp.
			if( !this.IsEntityDeleted )
			{
				_timeStamp = System.DateTime.UtcNow;
			}
		}
		#endregion

		#region Validation methods
		/// <summary>
		/// Add a validation method that is called for entities of this type.
		/// </summary>
		public static void AddValidationMethod( Func<FileItem, ISession, string> validationMethod )
		{
			ValidationMethod = (Func<FileItem, ISession, string>)System.Delegate.Combine( ValidationMethod, validationMethod );
		}

		/// <summary>
		/// Remove a validation method that is called for entities of this type.
		/// </summary>
		public static void RemoveValidationMethod( Func<FileItem, ISession, string> validationMethod )
		{
			ValidationMethod = (Func<FileItem, ISession, string>)System.Delegate.Remove( ValidationMethod, validationMethod );
		}
		#endregion

		#region Composite Id GetTargetAs related member

		public virtual T GetElementAs<T>()
		{
			object target = _element;
			// A proxied element is fetched again through the session as T and then unproxied, so
			// the type test below sees the concrete class rather than the proxy type.
			if( target is INHibernateProxy && _session != null )
			{
				target = _session.Get<T>( ( (IElement)target ).Id );
				if( target != null )
				{
					target = _session.GetSessionImplementation().PersistenceContext.Unproxy( target );
				}
			}
			if( target is T )
			{
				return (T)target;
			}
			// Returns null or the default of T when there is no element or it is not a T.
			return default(T);
		}
		#endregion

		#region CUD events

		/// <summary>
		/// Callback to trigger additional actions on deleting
		/// </summary>
		public static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.FileItem> DeletedMethod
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

		/// <summary>
		/// add a deleted method to the static member
		/// </summary>
		public static void AddDeletedMethod( Action<ISession, FileItem> deletedMethod )
		{
			DeletedMethod = (Action<ISession, FileItem>)System.Delegate.Combine( DeletedMethod, deletedMethod );
		}

		/// <summary>
		/// remove a deleted method from the static member
		/// </summary>
		public static void RemoveDeletedMethod( Action<ISession, FileItem> deletedMethod )
		{
			DeletedMethod = (Action<ISession, FileItem>)System.Delegate.Remove( DeletedMethod, deletedMethod );
		}

		/// <summary>
		/// Callback to trigger additional actions on updating
		/// </summary>
		public static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.FileItem, string> UpdatedMethod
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

		/// <summary>
		/// add an updated method to the static member
		/// </summary>
		public static void AddUpdatedMethod( Action<ISession, FileItem, string> updatedMethod )
		{
			UpdatedMethod = (Action<ISession, FileItem, string>)System.Delegate.Combine( UpdatedMethod, updatedMethod );
		}

		/// <summary>
		/// remove an updated method from the static member
		/// </summary>
		public static void RemoveUpdatedMethod( Action<ISession, FileItem, string> updatedMethod )
		{
			UpdatedMethod = (Action<ISession, FileItem, string>)System.Delegate.Remove( UpdatedMethod, updatedMethod );
		}


		/// <summary>
		/// Callback to trigger additional actions on saving
		/// </summary>
		public static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.FileItem> SavedMethod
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

		/// <summary>
		/// add a saved method to the static member
		/// </summary>
		public static void AddSavedMethod( Action<ISession, FileItem> savedMethod )
		{
			SavedMethod = (Action<ISession, FileItem>)System.Delegate.Combine( SavedMethod, savedMethod );
		}

		/// <summary>
		/// remove a saved method from the static member
		/// </summary>
		public static void RemoveSavedMethod( Action<ISession, FileItem> savedMethod )
		{
			SavedMethod = (Action<ISession, FileItem>)System.Delegate.Remove( SavedMethod, savedMethod );
		}

		/// <summary>
		/// calls all callback methods that are subscribed to the UpdatedMethod event.
		/// </summary>
		public virtual void InvokeUpdatedMethods( string propertyName )
		{
			// Copies the delegate first so a concurrent removal cannot null it between the check
			// and the call.
			var func = UpdatedMethod;
			if( func != null )
			{
				func( _session, this, propertyName );
			}
		}
		#endregion
	}
}
