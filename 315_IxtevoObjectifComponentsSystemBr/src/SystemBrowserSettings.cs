/*
 * Presents a generic domain element as a typed settings object. A new wrapper creates an element
 * stamped with the subtype string that the ProjectUser extension filters on, while an existing
 * element is first passed through EntityService. Name, StereoType, AllProperties and the parent
 * pass straight through to the element, whereas LastExpandedPackageUuid is kept in the element's
 * list of name/value property records. Static delegate chains for validation, update, save, delete
 * and lifecycle events are shared by every instance, and the overrides the framework calls run
 * whichever chain is registered, passing the instance's session along.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserEntityWrappers
{
	/// <summary>
	/// This is auto-generated code, do not modify
	/// </summary>
	[DomainEntityWrapper( typeof( Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement ) )]
	[QueryAccessRestriction( QueryAccessRestrictionKind.NoAccess )]
	public class SystemBrowserSettings : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// The session given at construction is handed to every registered hook, so each hook works
		/// in the same context.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// The wrapped element is set once by a constructor, and every pass-through member below
		/// reads or writes it.
		/// </summary>
		public IDomainElement Instance { get; private set; }

		/// <summary>
		/// Will return the wrapped entity instance
		/// </summary>
		/// <returns></returns>
		public override Object GetInstance()
		{
			return ( Instance );
		}

		/// <summary>
		/// Flag indicating if instance is transient
		/// </summary>
		public override Boolean IsEntityTransient
		{
			get
			{
				// Lifecycle flags are not cached here; each read asks the wrapped element.
				return ( Instance.IsEntityTransient );
			}
		}

		/// <summary>
		/// Flag indicating if instance is persisted
		/// </summary>
		public override Boolean IsEntityPersistent
		{
			get
			{
				return ( Instance.IsEntityPersistent );
			}
		}

		/// <summary>
		/// Flag indicating if instance is deleted
		/// </summary>
		public override Boolean IsEntityDeleted
		{
			get
			{
				return ( Instance.IsEntityDeleted );
			}
		}


		[DomainElementInstanceProperty()]
		public Int64 Id
		{
			get
			{
				// Unlike Name or StereoType, Id and Version tolerate a missing element and report
				// 0.
				if ( Instance != null )
				{
					return Instance.Id;
				}

				return 0;
			}
		}
		[DomainElementInstanceProperty()]
		public Int64 Version
		{
			get
			{
				if ( Instance != null )
				{
					return Instance.Version;
				}

				return 0;
			}
		}

		/// <summary>
		/// Validate method for generated wrapper-class, can be overridden in concrete class
		/// </summary>
		/// <returns>String indicating validation, empty string if validation is successful</returns>
		public override String Validate()
		{
			// With no validators registered, validation passes and the result is the empty string.
			if ( ValidationMethod != null )
			{
				String theValidationError = String.Empty;

				// GetInvocationList yields validators in the order they were added, so messages
				// appear in that order. For validators returning "A" and "B" the result is "A", a
				// line break, then "B". If the first returns "", the second's text starts with no
				// break, because a break is only added once there is text.
				foreach ( Func<RiaSession, SystemBrowserSettings, String> validationDelegate in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, SystemBrowserSettings, String>>() )
				{
					// The messages are joined with a line break between them.
					theValidationError = theValidationError + ( String.IsNullOrEmpty( theValidationError ) ? "" : Environment.NewLine ) + validationDelegate( RiaSession, this );
				}

				return theValidationError;
			}

			return String.Empty;
		}

		/// <summary>
		/// There is one chain per type, not per instance, so a validator added here applies to
		/// every SystemBrowserSettings.
		/// </summary>
		static Func<RiaSession, SystemBrowserSettings, String> _validationMethod;

		public static Func<RiaSession, SystemBrowserSettings, String> ValidationMethod
		{
			get { return _validationMethod; }
			// The private setter swaps in the whole new delegate, and Add and Remove build that
			// delegate from the current one.
			private set { Interlocked.Exchange( ref _validationMethod, value ); }
		}

		public static void AddValidationMethod( Func<RiaSession, SystemBrowserSettings, String> validationMethod )
		{
			// Delegate.Combine accepts a null current chain, so the first registration simply
			// becomes the chain.
			ValidationMethod = ( Func<RiaSession, SystemBrowserSettings, String> )Delegate.Combine( ValidationMethod, validationMethod );
		}

		public static void RemoveValidationMethod( Func<RiaSession, SystemBrowserSettings, String> validationMethod )
		{
			// Delegate.Remove drops the last matching occurrence. Removing the only hook sets the
			// chain back to null, which Validate treats as having no validators.
			ValidationMethod = ( Func<RiaSession, SystemBrowserSettings, String> )Delegate.Remove( ValidationMethod, validationMethod );
		}

		/// <summary>
		/// Called when an entity has been updated
		/// </summary>
		/// <param name="propertyName">The name of the updated property</param>
		public override void EntityUpdated( String propertyName )
		{
			// A multicast Action runs its handlers in registration order, and if one throws, the
			// later ones are not reached.
			if ( UpdatedMethod != null )
			{
				UpdatedMethod( RiaSession, this, propertyName );
			}
		}

		/// <summary>
		/// Like the validation chain, this is shared by all instances; both EntityUpdated and
		/// InvokeUpdatedMethods fire it.
		/// </summary>
		static Action<RiaSession, SystemBrowserSettings, String> _updatedMethod;

		public static Action<RiaSession, SystemBrowserSettings, String> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange( ref _updatedMethod, value ); }
		}

		public static void AddUpdatedMethod( Action<RiaSession, SystemBrowserSettings, String> updatedMethod )
		{
			UpdatedMethod = ( Action<RiaSession, SystemBrowserSettings, String> )Delegate.Combine( UpdatedMethod, updatedMethod );
		}

		public static void RemoveUpdatedMethod( Action<RiaSession, SystemBrowserSettings, String> updatedMethod )
		{
			UpdatedMethod = ( Action<RiaSession, SystemBrowserSettings, String> )Delegate.Remove( UpdatedMethod, updatedMethod );
		}

		/// <summary>
		/// Called when an entity has been saved
		/// </summary>
		public override void EntitySaved()
		{
			// Nothing happens on save unless a handler has been registered through AddSavedMethod.
			if ( SavedMethod != null )
			{
				SavedMethod( RiaSession, this );
			}
		}

		static Action<RiaSession, SystemBrowserSettings> _savedMethod;

		public static Action<RiaSession, SystemBrowserSettings> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange( ref _savedMethod, value ); }
		}

		public static void AddSavedMethod( Action<RiaSession, SystemBrowserSettings> savedMethod )
		{
			SavedMethod = ( Action<RiaSession, SystemBrowserSettings> )Delegate.Combine( SavedMethod, savedMethod );
		}

		public static void RemoveSavedMethod( Action<RiaSession, SystemBrowserSettings> savedMethod )
		{
			SavedMethod = ( Action<RiaSession, SystemBrowserSettings> )Delegate.Remove( SavedMethod, savedMethod );
		}

		/// <summary>
		/// Called when an entity has been deleted
		/// </summary>
		public override void EntityDeleted()
		{
			// Nothing happens on delete unless a handler has been registered through
			// AddDeletedMethod.
			if ( DeletedMethod != null )
			{
				DeletedMethod( RiaSession, this );
			}
		}

		static Action<RiaSession, SystemBrowserSettings> _deletedMethod;

		public static Action<RiaSession, SystemBrowserSettings> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange( ref _deletedMethod, value ); }
		}

		public static void AddDeletedMethod( Action<RiaSession, SystemBrowserSettings> deletedMethod )
		{
			DeletedMethod = ( Action<RiaSession, SystemBrowserSettings> )Delegate.Combine( DeletedMethod, deletedMethod );
		}

		public static void RemoveDeletedMethod( Action<RiaSession, SystemBrowserSettings> deletedMethod )
		{
			DeletedMethod = ( Action<RiaSession, SystemBrowserSettings> )Delegate.Remove( DeletedMethod, deletedMethod );
		}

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
		/// General Reference, generated by wrapper
		/// </summary>
		[Subsets( typeof( Ixtevo.Objectif.Components.EntityComponent.Entities.IElement ), "StereoType" )]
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
		/// Collection wrapper, generated by wrapper
		/// <para>Property contains the list of all properties (e.g. Action-/Data-Property, AssocEnd)</para>
		/// </summary>
		[Subsets( typeof( Ixtevo.Objectif.Components.EntityComponent.Entities.IElement ), "AllProperties" )]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get
			{
				// This returns the element's read-only view; changes go through the two methods
				// below, which hand the item to the element.
				return Instance.AllProperties;
			}
		}


		public void AddItemToAllProperties( IProperty item )
		{
			Instance.AddItemToAllProperties( item );
		}

		public void RemoveItemFromAllProperties( IProperty item )
		{
			Instance.RemoveItemFromAllProperties( item );
		}

		/// <summary>
		/// Initializes instance for new wrapper
		/// </summary>
		public SystemBrowserSettings( RiaSession session )
		{
			// The session is required because every hook invocation passes it on.
			if ( session == null )
			{
				throw new ArgumentNullException( "session" );
			}

			this.RiaSession = session;
			Instance = new IDomainElement();
			// Stamping this subtype string is what lets GetSystemBrowserSettings find the element
			// again among a project user's domain elements, so the two strings must stay
			// identical.
			this.Instance.SubtypeName = "Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserEntityWrappers.SystemBrowserSettings";
		}

		/// <summary>
		/// Initializes instance from existing wrapper
		/// </summary>
		public SystemBrowserSettings( RiaSession session, IDomainElement instance )
		{
			if ( session == null )
			{
				throw new ArgumentNullException( "session" );
			}

			if ( instance == null )
			{
				throw new ArgumentNullException( "instance" );
			}

			this.RiaSession = session;
			// The supplied element goes through EntityService.UnproxyEntity with the session, and
			// the returned entity, not the argument, becomes Instance.
			this.Instance = EntityService.UnproxyEntity<IDomainElement>( session, instance );
		}

		[DomainElementProperty( ) ]
		public String LastExpandedPackageUuid
		{
			get
			{
				// The getter yields an empty string both when no record named
				// LastExpandedPackageUuid exists and when its stored value is null.
				String theValue = "";
				// Only the first record with this name is read if several share it.
				IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault( p => p.PropertyName == "LastExpandedPackageUuid" );

				if ( domainElementProperty != null && domainElementProperty.ValueAsString != null  )
				{
					theValue = domainElementProperty.ValueAsString;
				}
				return theValue; 
			}
			set
			{
				IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault( p => p.PropertyName == "LastExpandedPackageUuid" );

				// On the first write, a new property record is created and linked to the element
				// through its DomainElement reference. Then the update hooks run with the property
				// name, and only after that is the element touched.
				if ( domainElementProperty == null )
				{
					domainElementProperty = new IDomainElementProperty();
					domainElementProperty.PropertyName = "LastExpandedPackageUuid";
					domainElementProperty.DomainElement = Instance;
					domainElementProperty.ValueAsString = value;
					EntityUpdated( "LastExpandedPackageUuid" );
					Instance.Touch();
				}
				else if( domainElementProperty.ValueAsString != value )
				{
					domainElementProperty.ValueAsString = value;
					EntityUpdated( "LastExpandedPackageUuid" );
					Instance.Touch();
				}
			}
		}


		/// <summary>
		/// One- Reference, which originates within a DomainElement, generated by wrapper
		/// </summary>
		[Subsets( typeof( Ixtevo.Objectif.Components.EntityComponent.Entities.IElement ), "Owner" )]
		public virtual ProjectUser ProjectUser
		{
			get
			{
				// Without an element there is no owner, so the getter returns null.
				if ( Instance == null )
				{
					return null;
				}
				else
				{
					// The owner is read through GetParentAs<ProjectUser>, so the parent is exposed
					// as a ProjectUser.
					return Instance.GetParentAs<ProjectUser>();
				}

			}
			set
			{
				// Without an element, the setter returns without doing anything.
				if ( Instance == null )
				{
					return;
				}
				if ( value == null ) // Remove relation
				{
					Instance.Parent = null;
					return;
				}

				// Parent is reassigned only when it differs by Equals, so setting the same owner
				// again leaves the element untouched.
				if ( Instance.Parent == null || !Instance.Parent.Equals( value ) )
				{
					Instance.Parent = value;
				}
			}
		}

		/// <summary>
		/// Lifecycle hooks form a chain separate from the update chain, and they take no property
		/// name.
		/// </summary>
		static Action<RiaSession, SystemBrowserSettings> _entityLifecycleUpdatedMethod;

		public static Action<RiaSession, SystemBrowserSettings> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange( ref _entityLifecycleUpdatedMethod, value ); }
		}

		public static void AddEntityLifecycleUpdatedMethod( Action<RiaSession, SystemBrowserSettings> entityLifecycleUpdatedMethod )
		{
			EntityLifecycleUpdatedMethod = ( Action<RiaSession, SystemBrowserSettings> )Delegate.Combine( EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod );
		}

		public static void RemoveEntityLifecycleUpdatedMethod( Action<RiaSession, SystemBrowserSettings> entityLifecycleUpdatedMethod )
		{
			EntityLifecycleUpdatedMethod = ( Action<RiaSession, SystemBrowserSettings> )Delegate.Remove( EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod );
		}

		public override void EntityLifecycleUpdated()
		{
			if ( EntityLifecycleUpdatedMethod != null )
			{
				EntityLifecycleUpdatedMethod( RiaSession, this );
			}
		}

		/// <summary>
		/// This runs the same update chain as EntityUpdated with the given property name, giving a
		/// second entry point for firing the update hooks.
		/// </summary>
		public override void InvokeUpdatedMethods( String propertyName )
		{
			if ( UpdatedMethod != null )
			{
				UpdatedMethod( RiaSession, this, propertyName );
			}
		}
	}
}
