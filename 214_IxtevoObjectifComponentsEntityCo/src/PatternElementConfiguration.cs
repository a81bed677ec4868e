using System;
using System.Collections.Generic;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System.Reflection;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;


[assembly: AssemblyVersion("2.20.2.0")]

namespace Ixtevo.Objectif.Components.EntityComponent.Entities {	
	#region Entity PatternElementConfiguration
	/// <summary>
	/// Generated based on "PatternElementConfiguration"
	/// </summary>
	[SemanticEntityName("PatternElementConfiguration")]
	public partial class PatternElementConfiguration : ILifecycle, IValidatable
	{
		#region Member variables and getters
		
		/// <summary>
		/// Assigned only by NHibernate through the field mapping, since the property has no setter.
		/// </summary>
		private long _id;
		
		/// <summary>
		/// Gets the value for the property 'Id'.
		/// </summary>
				
		public virtual long Id
		{
			get 
			{
				return _id;
			}
		}

		/// <summary>
		/// Encodes the lifecycle state: 0 means transient, a positive value means persistent, and
		/// -1 is set in OnDelete to mark the entity as deleted. Equality and Remove depend on this
		/// encoding.
		/// </summary>
		private long _version;
		
		/// <summary>
		/// Gets the value for the property 'Version'.
		/// </summary>
				[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual long Version
		{
			get 
			{
				return _version;
			}
		}

		/// <summary>
		/// Kept in memory only and never reset here, so it only grows for the lifetime of this
		/// instance. A value that was never touched is 0.
		/// </summary>
		private int _semanticVersion;
		
		/// <summary>
		/// Touches this instance. This will increment the semantic version and thus notify everybody who uses this entity that
		///  it's internals have changed.
		/// </summary>
		public virtual void Touch()
		{
			_semanticVersion++;
		}

		/// <summary>
		/// Gets the semantic version of this entity
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		protected internal virtual int SemanticVersion
		{
			get 
			{
				return _semanticVersion;
			}
		}

		private bool _stub;
		
		/// <summary>
		/// Gets the value for the property 'Stub'.
		/// </summary>
		/// <remarks>
		///   This property is used to support 'lazy' loading of entity associations across the RIA wire.
		/// </remarks>				
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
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

		private System.Guid _cuid;
		
		/// <summary>
		/// Gets the value for the property 'Cuid'.
		/// </summary>
		/// <remarks>
		///   This property is used to the identification of the entity independent by representation.
		/// </remarks>				
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual System.Guid Cuid
		{
			get 
			{
				return _cuid;
			}
			set 
			{
				// Assigning the same value returns early, so repeated assignments leave the field
				// untouched.
				if (_cuid == value)
				{
					return;
				}
				_cuid = value;
			}
		}

		private System.Guid _uuid;
		
		/// <summary>
		/// Gets the value for the property 'Uuid'.
		/// </summary>
		/// <remarks>
		///   Another UUID.
		/// </remarks>				
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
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

		private string _label;
		
		/// <summary>
		/// Gets the value for the property 'Label'.
		/// </summary>
		/// <remarks>
		///   The name of the element.
		/// </remarks>				
		public virtual string Label
		{
			get 
			{
				return _label;
			}
			set 
			{
				_label = value;
				// Listeners run after the field is written, so a handler that reads Label already
				// sees the new value.
				InvokeUpdatedMethods("Label");
			}
		}

		private System.Guid _ouid;
		
		/// <summary>
		/// Gets the value for the property 'Ouid'.
		/// </summary>
		/// <remarks>
		///   A UUID referring to the "original" version of the element.
		/// </remarks>				
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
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

		private string _description;
		
		/// <summary>
		/// Gets the value for the property 'Description'.
		/// </summary>
		/// <remarks>
		///   A description of the element.
		/// </remarks>				
		[LargeTextFormat("RTF")]
		public virtual string Description
		{
			get 
			{
				return _description;
			}
			set 
			{
				// The order here is deliberate. The RTF field is written first, listeners are
				// notified second, and the plain-text copy is rebuilt last. A listener that reads
				// DescriptionAsPlainText therefore still sees the text derived from the previous
				// Description.
				_description = value;
				InvokeUpdatedMethods("Description");
				// The plain-text copy is recomputed on every assignment, including null, so it
				// never lags behind Description once the setter has run. Its protected setter
				// prevents callers from writing it directly.
				DescriptionAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
			}
		}

		private long _position;
		
		/// <summary>
		/// Gets the value for the property 'Position'.
		/// </summary>
		/// <remarks>
		///   A value indicating the position, used for i.e. ordering in an list.
		/// </remarks>				
		public virtual long Position
		{
			get 
			{
				return _position;
			}
			set 
			{
				_position = value;
				InvokeUpdatedMethods("Position");
			}
		}

		private string _descriptionAsPlainText;
		
		/// <summary>
		/// Gets the value for the property 'DescriptionAsPlainText'.
		/// </summary>
		/// <remarks>
		///   Normally empty. When set, it represents the documentation property as plain text rather than RTF.
		/// </remarks>				
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual string DescriptionAsPlainText
		{
			get 
			{
				return _descriptionAsPlainText;
			}
			protected set 
			{
				_descriptionAsPlainText = value;
			}
		}

		private IElement _patternElement;
		
		/// <summary>
		/// Gets the value for the property 'PatternElement'.
		/// </summary>
		/// <remarks>
		///   Element that is to be modified
		/// </remarks>				
		public virtual IElement PatternElement
		{
			get 
			{
				// When NHibernate has left a lazy proxy in the field, the proxy is initialized and
				// the real implementation is returned instead of the proxy. Type checks on the
				// result then see the concrete class. Initializing a proxy needs an open session.
				if (_patternElement is NHibernate.Proxy.INHibernateProxy)
				{
					NHibernate.Proxy.ILazyInitializer lazyInitializer = ((NHibernate.Proxy.INHibernateProxy)_patternElement).HibernateLazyInitializer;
					if (lazyInitializer.IsUninitialized)
					{
						lazyInitializer.Initialize();
					}
					return (IElement)lazyInitializer.GetImplementation();
				}
				else
				{
					return _patternElement;				
				}
			}
			set 
			{
				// Once the entity is deleted (Version < 0), later assignments are silently
				// ignored. OnDelete therefore clears _patternElement through the field rather than
				// through this setter.
				if (!IsEntityDeleted && _patternElement != value)
				{ 
					_patternElement = value;
				}
			}
		}

		private Pattern _pattern;
		
		/// <summary>
		/// Gets the value for the property 'Pattern'.
		/// </summary>
		/// <remarks>
		///   The pattern this element is affiliated with
		/// </remarks>				
		public virtual Pattern Pattern
		{
			get 
			{
				if (_pattern is NHibernate.Proxy.INHibernateProxy)
				{
					NHibernate.Proxy.ILazyInitializer lazyInitializer = ((NHibernate.Proxy.INHibernateProxy)_pattern).HibernateLazyInitializer;
					if (lazyInitializer.IsUninitialized)
					{
						lazyInitializer.Initialize();
					}
					return (Pattern)lazyInitializer.GetImplementation();
				}
				else
				{
					return _pattern;				
				}
			}
			set 
			{
				// Both sides are cast to IElement so the comparison is between references, not
				// through Pattern's own operator. This suggests Pattern implements IElement.
				if (_pattern != value)
				{
					// The configuration leaves the old pattern's collection before it joins the
					// new one, which keeps both sides of the association consistent. Assigning
					// null only detaches.
					if (_pattern != null)
					{
						_pattern.InternalRemoveItemFromPatternElementConfigurations(this);
					} 
					_pattern = value; 
					if (_pattern != null)
					{
						_pattern.InternalAddItemToPatternElementConfigurations(this);
					} 
				}
			}
		}

		/// <summary>
		/// Captured by each ILifecycle callback. It stays null for an instance that NHibernate has
		/// never loaded, saved, updated or deleted.
		/// </summary>
		protected ISession _session;

		#region Equals And GetHashCode implementation

		/// <summary>
		/// Determines whether the specified <see cref="object"/> is equal to this instance.
		/// </summary>
		/// <remarks>
		/// Transient instances will only equal the same actual instance, whereas persistent instances gets compared
		/// by their unique id.
		/// </remarks>
		/// <param name="obj">The <see cref="object"/> to compare with this instance.</param>
		/// <returns>
		/// 	<c>true</c> if the specified <see cref="object"/> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>		
		public override bool Equals(object obj)
		{
			if (obj == null || !(obj is PatternElementConfiguration))
			{
				return false;
			}
			PatternElementConfiguration item = (PatternElementConfiguration)obj;
			// Two unsaved instances are compared by reference, because their Ids are not yet
			// meaningful. Once either side is persisted, comparison uses Id alone.
			if (IsEntityTransient && item.IsEntityTransient)
			{
				return (this == (object)item);
			} 
			return Id == item.Id;
		}

		/// <summary>
		/// Determines whether a specifed instance of <see cref="PatternElementConfiguration"/> is equal to another specified
		/// instance of <see cref="PatternElementConfiguration"/>.
		/// </summary>
		/// <param name="item1">The first <see cref="PatternElementConfiguration"/> to compare.</param>
		/// <param name="item2">The second <see cref="PatternElementConfiguration"/> to compare.</param>
		/// <returns>True if item1 equal item2, false otherwise.</returns>
		public static bool operator ==(global::Ixtevo.Objectif.Components.EntityComponent.Entities.PatternElementConfiguration item1, global::Ixtevo.Objectif.Components.EntityComponent.Entities.PatternElementConfiguration item2)
		{
			// Casting to object avoids calling this operator recursively. Two nulls compare equal,
			// and a null never equals an instance.
			if ((object)item1 != null)
			{
				return item1.Equals(item2);
			} 
			return (object)item2 == null;
		}

		/// <summary>
		/// Determines whether a specifed instance of <see cref="PatternElementConfiguration"/> is not equal to another specified
		/// instance of <see cref="PatternElementConfiguration"/>.
		/// </summary>
		/// <param name="item1">The first <see cref="PatternElementConfiguration"/> to compare.</param>
		/// <param name="item2">The second <see cref="PatternElementConfiguration"/> to compare.</param>
		/// <returns>True if item1 not equal item2, false otherwise.</returns>
		public static bool operator !=(global::Ixtevo.Objectif.Components.EntityComponent.Entities.PatternElementConfiguration item1, global::Ixtevo.Objectif.Components.EntityComponent.Entities.PatternElementConfiguration item2)
		{
			return !(item1 == item2);
		}

		/// <summary>
		/// Serves as a hash function for a particular type. <see cref="GetHashCode"/> is suitable for use in hashing
		/// algorithms and data structures like a hash table.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="object"/>.
		/// </returns>
		public override int GetHashCode()
		{
			// The hash depends only on the type name and Id, so it changes when the Id is assigned
			// on save. An instance placed in a hash set or dictionary before saving cannot be
			// found there afterwards.
			string queryableTypeName = "Ixtevo.Objectif.Components.EntityComponent.Entities.PatternElementConfiguration";
			return (queryableTypeName.ToString() + "|" + Id.ToString()).GetHashCode();
		}

		#endregion

		/// <summary>
		/// Gets value indicating if the object has been persisted or not. Note this is
		/// different from checking for identity being init. Since this library adds arbitrary
		/// values for initial id, they can not be used for this purpose.
		/// </summary>
		/// <value>
		/// <c>true</c> if version is zero; otherwise, <c>false</c>.
		/// </value>
		public virtual bool IsEntityTransient
		{
			get
			{
				// The three lifecycle checks partition Version into zero, positive and negative,
				// so exactly one of them holds at any time.
				return this.Version == 0;
			}
		}

		/// <summary>
		/// Gets value indicating if the object is persistent
		/// </summary>
		/// <value>
		/// <c>true</c> if version is greater than zero; otherwise, <c>false</c>.
		/// </value>
		public virtual bool IsEntityPersistent
		{
			get
			{
				return this.Version > 0;
			}
		}

		/// <summary>
		/// Gets value indicating if the object has been deleted or not
		/// </summary>
		/// <value>
		/// <c>true</c> if version is less than zero; otherwise, <c>false</c>.
		/// </value>
		public virtual bool IsEntityDeleted
		{
			get
			{
				return this.Version < 0;
			}
		}
		#endregion
		
		#region Lifecycle

		/// <summary>
		/// Triggered from -Lifecycle interface
		/// </summary>
		/// <param name="s">The session used to load the entity. Provided by NHibernate.</param>
		/// <param name="id">The identity of the object to be loaded</param>
		void ILifecycle.OnLoad(ISession s, object id)
		{
			// NHibernate calls this before OnLoad runs. The session is captured here so that
			// OnLoad and every later lazy load or Remove call have a session to use.
			if (_session != s)
			{
				_session = s;
			}
			OnLoad();
		}
        
		/// <summary>
		/// Triggered from -Lifecycle interface
		/// </summary>
		/// <param name="s">The session used by NHibernate to save the entity.</param>
		/// <returns></returns>
		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			if (_session != s)
			{
				_session = s;
			}
			OnSave();
			return LifecycleVeto.NoVeto;
		}

		/// <summary>
		/// Triggered from -Lifecycle interface
		/// </summary>
		/// <param name="s">The session used by NHibernate to update the entity.</param>
		/// <returns></returns>
		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			if (_session != s)
			{
				_session = s;
			}
			OnUpdate();
			return LifecycleVeto.NoVeto;
		}

		/// <summary>
		/// Triggered from -Lifecycle interface
		/// </summary>
		/// <param name="s">The session used by NHibernate to delete the entity.</param>
		/// <returns></returns>
		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			if (_session != s)
			{
				_session = s;
			}
			// Setting the version first marks the entity as deleted before OnDelete runs. Any
			// setter that checks IsEntityDeleted already sees the deleted state while references
			// are being cleared.
			long previousVersion = _version;
			_version = -1;
			// The object has been deleted. We can no longer reference this 
			// object in a persistent has_map. From now on we must reference
			// it using an id, using _session.Load<T>(id) or _session.Get<T>(id).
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

		private static Func<PatternElementConfiguration, ISession, string> _validationMethod;

		/// <summary>
		/// Gets the validation method.
		/// </summary>
		/// <value>The validation method.</value>
		public static Func<PatternElementConfiguration, ISession, string> ValidationMethod {
			get 
			{
				return _validationMethod;
			}
			private set 
			{
				// Interlocked.Exchange makes the replacement of the multicast delegate atomic.
				// However, Add and Remove each read and then write the field, so two registrations
				// running at the same time can still overwrite each other.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value); 
			}
		}
		
		/// <summary>
		/// Adds the validation method.
		/// </summary>
		/// <param name="validationMethod">The validation method.</param>
		public static void AddValidationMethod(Func<PatternElementConfiguration, ISession, string> validationMethod)
		{
			// Delegate.Combine accepts null on either side, so the first registration needs no
			// special case. Registering the same delegate twice causes it to run twice.
			ValidationMethod = (Func<PatternElementConfiguration, ISession, string>) Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Removes the validation method.
		/// </summary>
		/// <param name="validationMethod">The validation method.</param>
		public static void RemoveValidationMethod(Func<PatternElementConfiguration, ISession, string> validationMethod)
		{
			// Only the last matching registration is removed. When the last handler goes, the
			// field becomes null again.
			ValidationMethod = (Func<PatternElementConfiguration, ISession, string>) Delegate.Remove(ValidationMethod, validationMethod);
		}
		
		private static Action<ISession, PatternElementConfiguration> _deletedMethod;

		/// <summary>
		/// Gets the deleted method.
		/// </summary>
		/// <value>The deleted method.</value>
		public static Action<ISession, PatternElementConfiguration> DeletedMethod {
			get 
			{
				return _deletedMethod;
			}
			private set 
			{
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value); 
			}
		}
		
		/// <summary>
		/// Adds the deleted method.
		/// </summary>
		/// <param name="deletedMethod">The deleted method.</param>
		public static void AddDeletedMethod(Action<ISession, PatternElementConfiguration> deletedMethod)
		{
			DeletedMethod = (Action<ISession, PatternElementConfiguration>) Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Removes the deleted method.
		/// </summary>
		/// <param name="deletedMethod">The deleted method.</param>
		public static void RemoveDeletedMethod(Action<ISession, PatternElementConfiguration> deletedMethod)
		{
			DeletedMethod = (Action<ISession, PatternElementConfiguration>) Delegate.Remove(DeletedMethod, deletedMethod);
		}
		
		private static Action<ISession, PatternElementConfiguration, string> _updatedMethod;

		/// <summary>
		/// Gets the updated method.
		/// </summary>
		/// <value>The updated method.</value>
		public static Action<ISession, PatternElementConfiguration, string> UpdatedMethod {
			get 
			{
				return _updatedMethod;
			}
			private set 
			{
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value); 
			}
		}
		
		/// <summary>
		/// Adds the updated method.
		/// </summary>
		/// <param name="updatedMethod">The updated method.</param>
		public static void AddUpdatedMethod(Action<ISession, PatternElementConfiguration, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, PatternElementConfiguration, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Removes the updated method.
		/// </summary>
		/// <param name="updatedMethod">The updated method.</param>
		public static void RemoveUpdatedMethod(Action<ISession, PatternElementConfiguration, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, PatternElementConfiguration, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		
		private static Action<ISession, PatternElementConfiguration> _savedMethod;

		/// <summary>
		/// Gets the saved method.
		/// </summary>
		/// <value>The saved method.</value>
		public static Action<ISession, PatternElementConfiguration> SavedMethod {
			get 
			{
				return _savedMethod;
			}
			private set 
			{
				System.Threading.Interlocked.Exchange(ref _savedMethod, value); 
			}
		}
		
		/// <summary>
		/// Adds the saved method.
		/// </summary>
		/// <param name="savedMethod">The saved method.</param>
		public static void AddSavedMethod(Action<ISession, PatternElementConfiguration> savedMethod)
		{
			SavedMethod = (Action<ISession, PatternElementConfiguration>) Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Removes the saved method.
		/// </summary>
		/// <param name="savedMethod">The saved method.</param>
		public static void RemoveSavedMethod(Action<ISession, PatternElementConfiguration> savedMethod)
		{
			SavedMethod = (Action<ISession, PatternElementConfiguration>) Delegate.Remove(SavedMethod, savedMethod);
		}
		
		/// <summary>
		/// This method is called on all validatable objects when NHibernate needs to validate the object.
		/// </summary>		
		void IValidatable.Validate()
		{
			Validate();
		}

		/// <summary>
		/// Called from <see cref="ILifecycle.OnLoad" />. This is an empty by design.
		/// Implement this method in partial class, if needed.
		/// </summary>
		protected virtual void OnLoad()
		{
		}

		/// <summary>
		/// Called from <see cref="ILifecycle.OnSave"/>, this method fills in missing identifiers.
		/// The method also calls on to the onSaved methods (delegates), if any has been set. Implement this method in
		/// partial class, if needed. Remember to call this method though in case you want to keep the base class functionality.
		/// </summary>
		protected virtual void OnSave()
		{
			// A new Uuid is generated only if none was assigned before the save, so any preset
			// value is kept.
			if (_uuid == Guid.Empty)
			{
				_uuid = Guid.NewGuid();
			}
			// By default Cuid takes the same value as Uuid. This must run after the Uuid step, or
			// Cuid would copy Guid.Empty.
			if (_cuid == Guid.Empty)
			{
				_cuid = _uuid;
			}
			// Listeners run after both identifiers are filled in, so they can depend on Uuid and
			// Cuid being non-empty.
			if (SavedMethod != null)
			{
				SavedMethod(_session, this);
			}
		}

		/// <summary>
		/// Called from <see cref="ILifecycle.OnUpdate"/>. This is an empty by design. Implement this method in
		/// partial class, if needed.
		/// </summary>
		protected virtual void OnUpdate()
		{
		}

		/// <summary>
		/// Called from <see cref="ILifecycle.OnDelete"/>, this method validates the object and nulls out all properties for
		/// which we may not have delete-cascades in the database, that are kicked in when NHibernate deletes an object. 
		/// Implement this method in
		/// partial class, if needed. Remember to call this method though in case you want to keep the base class functionality.
		/// </summary>
		protected virtual void OnDelete()
		{
			// Validation runs before deleted listeners and before references are cleared. A
			// ValidationFailure thrown here ends the delete before any listener runs or any
			// reference is detached.
			Validate();
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			// Attemt to nullify references - in a generated deletion-safe order.
			this.Pattern = null;
			// This writes the field directly, because the PatternElement setter ignores
			// assignments once Version is negative.
			_patternElement = null;
			// These setters also detach this configuration from the reverse collections of the
			// referenced element and stereotype.
			DefaultTargetElement = null;
			StereotypeRestrictionForTargetElement = null;
		}
		
		/// <summary>
		/// Validates this instance.
		/// </summary>
		public virtual void Validate()
		{
			if (ValidationMethod != null)
			{
				string message = string.Empty;
				// Every registered validator runs, even after an earlier one has reported a
				// problem, so the thrown message can collect several failures.
				foreach (Func<PatternElementConfiguration, ISession, string> del in ValidationMethod.GetInvocationList())
				{
					// The messages are joined with a line break between them.
					message = message + (string.IsNullOrEmpty(message) ? string.Empty : Environment.NewLine) + del(this, _session);
				}
				if (!string.IsNullOrEmpty(message))
				{
					throw new ValidationFailure(message);
				}
			}
		}

		/// <summary>
		/// Removes this instance.
		/// </summary>
		public virtual void Remove()
		{
			// Transient or deleted instances are skipped silently, so removing an unsaved
			// configuration does nothing.
			if (this.IsEntityPersistent)
			{
				// A persistent instance created outside a lifecycle callback may have no captured
				// session, and such an instance cannot be removed here.
				if (_session == null)
				{
					throw new Exception("_session is null.");
				}
				_session.Delete(this);
			} 
		}
		#endregion
		
		/// <summary>
		/// Gets the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.PatternElementConfiguration.PatternElement" /> as expected type <typeparamref name="T"/>.
		/// If the underlying object does not implement the expected type a <c>default(T)</c> value is returned.
		/// </summary>
		/// <typeparam name="T">The expected type of the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.PatternElementConfiguration.PatternElement" />.</typeparam>
		/// <returns>The <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.PatternElementConfiguration.PatternElement" /> as expected type <typeparamref name="T"/>, otherwise a <c>default(T)</c>.</returns>
		public virtual T GetPatternElementAs<T>()
		{
			IElement currentAssociation = _patternElement;
			var result = (object)currentAssociation;
			// A proxy is typed as the mapped interface, so a cast to the concrete type would fail.
			// This method reloads the object by Id as T and unproxies it. Without a session the
			// proxy itself is tested against T.
			if (currentAssociation is NHibernate.Proxy.INHibernateProxy && _session != null)
			{
				result = _session.Get<T>(currentAssociation.Id);
                if (result != null)
                {
                    result = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
                }
			}
			// An association of a different type, or a null one, gives default(T) instead of
			// throwing an exception.
			if (result is T)
			{
				return (T)result;
			}
			return default(T);
		}

		private bool _isNameReadOnly;

		/// <summary>
		/// The name of the element might be read-only.
		/// </summary>
		public virtual bool IsNameReadOnly 
		{
			get 
			{
				return _isNameReadOnly;
			}
			set 
			{
				_isNameReadOnly = value;
				InvokeUpdatedMethods("IsNameReadOnly");
			}
		}

		/// <summary>
		/// Invokes the updated methods.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		public virtual void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(_session, this, propertyName);
			}
		}

		private bool _excludeElementOnApplyPattern;

		/// <summary>
		/// Excludes the element on apply pattern.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual bool ExcludeElementOnApplyPattern 
		{
			get 
			{
				return _excludeElementOnApplyPattern;
			}
			set 
			{
				_excludeElementOnApplyPattern = value;
				InvokeUpdatedMethods("ExcludeElementOnApplyPattern");
			}
		}

		private IElement _defaultTargetElement;

		/// <summary>
		/// Configurates the default target element.
		/// </summary>
		public virtual IElement DefaultTargetElement 
		{
			get 
			{
				if (_defaultTargetElement is NHibernate.Proxy.INHibernateProxy)
				{
					NHibernate.Proxy.ILazyInitializer lazyInitializer = ((NHibernate.Proxy.INHibernateProxy)_defaultTargetElement).HibernateLazyInitializer;
					if (lazyInitializer.IsUninitialized)
					{
						lazyInitializer.Initialize();
					}
					return (IElement)lazyInitializer.GetImplementation();
				}
				else
				{
					return _defaultTargetElement;				
				}
			}
			set 
			{
				// The comparison is by reference on the interface type. When the value changes,
				// the old target's reverse collection loses this configuration and the new
				// target's reverse collection gains it.
				if (_defaultTargetElement != value)
				{
					if (_defaultTargetElement != null)
					{
						_defaultTargetElement.InternalRemoveItemFromPatternElementsWhereElementIsDefaultTarget(this);
					} 
					_defaultTargetElement = value; 
					if (_defaultTargetElement != null)
					{
						_defaultTargetElement.InternalAddItemToPatternElementsWhereElementIsDefaultTarget(this);
					} 
				}
			}
		}

		private IStereoType _stereotypeRestrictionForTargetElement;

		/// <summary>
		/// Restricts the stereotype of the target element.
		/// </summary>
		public virtual IStereoType StereotypeRestrictionForTargetElement 
		{
			get 
			{
				if (_stereotypeRestrictionForTargetElement is NHibernate.Proxy.INHibernateProxy)
				{
					NHibernate.Proxy.ILazyInitializer lazyInitializer = ((NHibernate.Proxy.INHibernateProxy)_stereotypeRestrictionForTargetElement).HibernateLazyInitializer;
					if (lazyInitializer.IsUninitialized)
					{
						lazyInitializer.Initialize();
					}
					return (IStereoType)lazyInitializer.GetImplementation();
				}
				else
				{
					return _stereotypeRestrictionForTargetElement;				
				}
			}
			set 
			{
				// This follows the same rule as DefaultTargetElement: the old stereotype is
				// detached before the new one is attached, and null only detaches.
				if (_stereotypeRestrictionForTargetElement != value)
				{
					if (_stereotypeRestrictionForTargetElement != null)
					{
						_stereotypeRestrictionForTargetElement.InternalRemoveItemFromPatternElementsWithTargetElementRestriction(this);
					} 
					_stereotypeRestrictionForTargetElement = value; 
					if (_stereotypeRestrictionForTargetElement != null)
					{
						_stereotypeRestrictionForTargetElement.InternalAddItemToPatternElementsWithTargetElementRestriction(this);
					} 
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="DefaultTargetElement" /> as expected type <typeparamref name="T"/>.
		/// If the underlying object does not implement the expected type a <c>default(T)</c> value is returned.
		/// </summary>
		/// <typeparam name="T">The expected type of the <see cref="DefaultTargetElement" />.</typeparam>
		/// <returns>The <see cref="DefaultTargetElement" /> as expected type <typeparamref name="T"/>, otherwise a <c>default(T)</c>.</returns>
		public virtual T GetDefaultTargetElementAs<T>()
		{
			IElement currentAssociation = _defaultTargetElement;
			var result = (object)currentAssociation;
			// This follows the same unproxy path as GetPatternElementAs. When no session is
			// captured, a proxied target is returned only if the proxy itself implements T.
			if (currentAssociation is NHibernate.Proxy.INHibernateProxy && _session != null)
			{
				result = _session.Get<T>(currentAssociation.Id);
                if (result != null)
                {
                    result = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
                }
			}
			if (result is T)
			{
				return (T)result;
			}
			return default(T);
		}
	}		
	#endregion
}
