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
	/// Holds the position on the diagram
	/// </summary>
	[SemanticEntityName( "ElementPosition" )]
	public class ElementPosition
		: ILifecycle, IValidatable
	{
		#region private fields and constructors

		private long _id;
		/// <summary>
		/// Zero means transient, positive persistent, -1 deleted, as in FileItem.
		/// </summary>
		private long _version;
		private int _semanticVersion;
		private bool _stub;
		private System.Guid _uuid;
		private long _position;
		private System.Guid _cuid;
		private System.Guid _ouid;
		private Ixtevo.Objectif.Components.EntityComponent.Entities.IElement _element;
		protected NHibernate.ISession _session;
		private static System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ElementPosition, NHibernate.ISession, string> _validationMethod;
		private System.DateTime _timeStamp;
		private static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ElementPosition> _deletedMethod;
		private static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ElementPosition, string> _updatedMethod;
		private static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ElementPosition> _savedMethod;

		public ElementPosition()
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
		/// Increments semanticVersion and calls element.Touch() to trigger a rebuild of the dependent models.
		/// </summary>
		public virtual void Touch()
		{
			// Unlike FileItem, touching a position also touches its element so models depending on
			// the element are rebuilt too.
			++_semanticVersion;
			if( Element != null )
			{
				Element.Touch();
			}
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
				// The element is touched before the new value is stored; the updated callbacks
				// fire on every set, even when the value did not change.
				if( _position != value )
				{
					if ( Element != null )
					{
						Element.Touch();
					}
		
					_position = value;
				}
				InvokeUpdatedMethods( "Position" );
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
				// Changing the Uuid also touches the element, and the callbacks again fire
				// unconditionally.
				if( _uuid != value )
				{
					if ( Element != null )
					{
						Element.Touch();
					}
		
					_uuid = value;
				}
				InvokeUpdatedMethods( "Uuid" );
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
				// A deleted position can no longer be attached to or detached from any element.
				if( IsEntityDeleted )
				{
					return;
				}
		
				if( _element != value )
				{
					if( _element != null )
					{
						// One-to-one link: the old element drops its position and the new element
						// is told to point back at this one.
						_element.SetElementPosition( null );
					}
		
					_element = value;
		
					if( value != null )
					{
						value.SetElementPosition( this );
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

		#endregion

		#region Object overrides

		public override bool Equals( object obj )
		{
			ElementPosition peer = obj as ElementPosition;
			if( (object)peer == null )
			{
				return false;
			}
			// Transient objects with no explicit Equals method
			if( this.IsEntityTransient && peer.IsEntityTransient )
			{
				// Two unsaved instances are equal only when they are the same object; otherwise
				// Ids are compared.
				return object.ReferenceEquals( this, peer );
			}

			return this.Id == peer.Id;
		}

		public static bool operator ==( ElementPosition item1, ElementPosition item2 )
		{
			if( (object)item1 != null )
			{
				return item1.Equals( item2 );
			}
			else
			{
				return ( (object)item2 == null );
			}
		}

		public static bool operator !=( ElementPosition item1, ElementPosition item2 )
		{
			return !( item1 == item2 );
		}

		public override int GetHashCode()
		{
			// The hash is taken from Id alone, so it shifts once a transient position receives its
			// Id.
			return ( "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementPosition" + "|" + this.Id.ToString() ).GetHashCode();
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
			// Set before OnDelete so later calls see the position as deleted: the Element setter
			// returns early and SetTimeStamp does nothing.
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
		public static System.Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ElementPosition, NHibernate.ISession, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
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
			// A validation failure aborts the delete before callbacks run or the element link is
			// cut.
			Validate();

			if( DeletedMethod != null )
			{
				DeletedMethod( _session, this );
			}

			if ( Element != null )
			{
				// The element is stamped so it records that its diagram position was removed.
				Element.SetTimeStamp();
			}
		
			// The field is cleared directly because the Element setter is blocked once Version is
			// -1; an element that is itself being deleted is not called back.
			if ( _element != null && !_element.IsEntityDeleted )
			{
				_element.SetElementPosition( null );
			}
		
			_element = null;
		}

		/// <summary>
		/// Call the static Validation methods to ensure object's validity.
		/// </summary>
		public virtual void Validate()
		{
			if( ValidationMethod != null )
			{
				var errors = string.Empty;
				foreach( Func<ElementPosition, ISession, string> validate in ValidationMethod.GetInvocationList().Cast<Func<ElementPosition, ISession, string>>() )
				{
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

		#region bidirectional members

		/// <summary>
		/// Called from the element side to set only this end of the link, without calling back into
		/// the new element.
		/// </summary>
		protected internal virtual void SetElement( IElement item )
		{
			if( item == null )
			{
				// A null item clears the link without notifying the previous element.
				_element = null;
			}
			else if( item != _element )
			{
				IElement oldElement = _element;
				_element = item;
				if ( oldElement != null && ! oldElement.IsEntityDeleted )
				{
					// The old element is cleared only while it still points at this position, so a
					// newer position attached to it stays.
					if( this.Equals( oldElement.ElementPosition ) )
					{
						oldElement.SetElementPosition( null );
					}
				}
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
				// A changed time stamp touches the element; the callbacks fire even when the value
				// is the same. SetTimeStamp writes the field directly and skips both.
				if( _timeStamp != value )
				{
					if ( Element != null )
					{
						Element.Touch();
					}
		
					_timeStamp = value;
				}
				InvokeUpdatedMethods( "TimeStamp" );
			}
		}

		/// <summary>
		/// Updates the time stamp with a current UTC time.
		/// </summary>
		public virtual void SetTimeStamp()
		{
			// A deleted position keeps its last time stamp.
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
		public static void AddValidationMethod( Func<ElementPosition, ISession, string> validationMethod )
		{
			ValidationMethod = (Func<ElementPosition, ISession, string>)System.Delegate.Combine( ValidationMethod, validationMethod );
		}

		/// <summary>
		/// Remove a validation method that is called for entities of this type.
		/// </summary>
		public static void RemoveValidationMethod( Func<ElementPosition, ISession, string> validationMethod )
		{
			ValidationMethod = (Func<ElementPosition, ISession, string>)System.Delegate.Remove( ValidationMethod, validationMethod );
		}
		#endregion

		#region Composite Id GetTargetAs related member

		public virtual T GetElementAs<T>()
		{
			object target = _element;
			// A proxied element is reloaded through the session and unproxied so the type test
			// sees the real class.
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
			return default(T);
		}
		#endregion

		#region CUD events

		/// <summary>
		/// Callback to trigger additional actions on deleting
		/// </summary>
		public static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ElementPosition> DeletedMethod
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
		public static void AddDeletedMethod( Action<ISession, ElementPosition> deletedMethod )
		{
			DeletedMethod = (Action<ISession, ElementPosition>)System.Delegate.Combine( DeletedMethod, deletedMethod );
		}

		/// <summary>
		/// remove a deleted method from the static member
		/// </summary>
		public static void RemoveDeletedMethod( Action<ISession, ElementPosition> deletedMethod )
		{
			DeletedMethod = (Action<ISession, ElementPosition>)System.Delegate.Remove( DeletedMethod, deletedMethod );
		}

		/// <summary>
		/// Callback to trigger additional actions on updating
		/// </summary>
		public static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ElementPosition, string> UpdatedMethod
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
		public static void AddUpdatedMethod( Action<ISession, ElementPosition, string> updatedMethod )
		{
			UpdatedMethod = (Action<ISession, ElementPosition, string>)System.Delegate.Combine( UpdatedMethod, updatedMethod );
		}

		/// <summary>
		/// remove an updated method from the static member
		/// </summary>
		public static void RemoveUpdatedMethod( Action<ISession, ElementPosition, string> updatedMethod )
		{
			UpdatedMethod = (Action<ISession, ElementPosition, string>)System.Delegate.Remove( UpdatedMethod, updatedMethod );
		}


		/// <summary>
		/// Callback to trigger additional actions on saving
		/// </summary>
		public static System.Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ElementPosition> SavedMethod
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
		public static void AddSavedMethod( Action<ISession, ElementPosition> savedMethod )
		{
			SavedMethod = (Action<ISession, ElementPosition>)System.Delegate.Combine( SavedMethod, savedMethod );
		}

		/// <summary>
		/// remove a saved method from the static member
		/// </summary>
		public static void RemoveSavedMethod( Action<ISession, ElementPosition> savedMethod )
		{
			SavedMethod = (Action<ISession, ElementPosition>)System.Delegate.Remove( SavedMethod, savedMethod );
		}

		/// <summary>
		/// calls all callback methods that are subscribed to the UpdatedMethod event.
		/// </summary>
		public virtual void InvokeUpdatedMethods( string propertyName )
		{
			// Takes a local copy so the delegate cannot become null between the check and the
			// call.
			var func = UpdatedMethod;
			if( func != null )
			{
				func( _session, this, propertyName );
			}
		}
		#endregion
	}
}
