using System;
using System.Collections.Generic;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;




namespace Ixtevo.Objectif.Components.EntityComponent.Entities {	
	#region Entity TextSnippet
	/// <summary>
	/// Generated based on "TextSnippet"
	/// </summary>
	[SemanticEntityName("TextSnippet")]
	public partial class TextSnippet : ILifecycle, IValidatable
	{
		#region Member variables and getters
		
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
		/// -1 is set in OnDelete to mark the entity as deleted.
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
				// Assigning the same value returns early and does not write the field.
				if (_cuid == value)
				{
					return;
				}
				_cuid = value;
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

		private string _name;
		
		/// <summary>
		/// Gets the value for the property 'Name'.
		/// </summary>
		/// <remarks>
		///   The name of the element.
		/// </remarks>				
		public virtual string Name
		{
			get 
			{
				return _name;
			}
			set 
			{
				_name = value;
				InvokeUpdatedMethods("Name");
			}
		}

		private string _content;
		
		/// <summary>
		/// Gets the value for the property 'Content'.
		/// </summary>
		/// <remarks>
		///   The content of the element.
		/// </remarks>				
		[LargeTextFormat("Undefined")]
		public virtual string Content
		{
			get 
			{
				return _content;
			}
			set 
			{
				// The field is written before listeners run, so a handler sees the new Content.
				// Unlike PatternElementConfiguration.Description, no plain-text copy is kept for
				// it.
				_content = value;
				InvokeUpdatedMethods("Content");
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

		private Project _contextProject;
		
		/// <summary>
		/// Gets the value for the property 'ContextProject'.
		/// </summary>
		/// <remarks>
		///   Project this TextSnippet is connected to, as an alternative to organization
		/// </remarks>				
		public virtual Project ContextProject
		{
			get 
			{
				// A lazy proxy is initialized and its implementation returned, so callers never
				// receive the proxy itself. This needs an open session.
				if (_contextProject is NHibernate.Proxy.INHibernateProxy)
				{
					NHibernate.Proxy.ILazyInitializer lazyInitializer = ((NHibernate.Proxy.INHibernateProxy)_contextProject).HibernateLazyInitializer;
					if (lazyInitializer.IsUninitialized)
					{
						lazyInitializer.Initialize();
					}
					return (Project)lazyInitializer.GetImplementation();
				}
				else
				{
					return _contextProject;				
				}
			}
			set 
			{
				// The cast to IElement makes this a reference comparison. No reverse collection is
				// maintained for this association, and assigning it does not notify listeners.
				if (_contextProject != value)
				{ 
					_contextProject = value;
				}
			}
		}

		private Organization _contextOrganization;
		
		/// <summary>
		/// Gets the value for the property 'ContextOrganization'.
		/// </summary>
		/// <remarks>
		///   Organization this TextSnippet belongs to. Is an alternative to project.
		/// </remarks>				
		public virtual Organization ContextOrganization
		{
			get 
			{
				if (_contextOrganization is NHibernate.Proxy.INHibernateProxy)
				{
					NHibernate.Proxy.ILazyInitializer lazyInitializer = ((NHibernate.Proxy.INHibernateProxy)_contextOrganization).HibernateLazyInitializer;
					if (lazyInitializer.IsUninitialized)
					{
						lazyInitializer.Initialize();
					}
					return (Organization)lazyInitializer.GetImplementation();
				}
				else
				{
					return _contextOrganization;				
				}
			}
			set 
			{
				// As with ContextProject, this is a plain reference swap with no reverse
				// collection and no listener notification. Nothing here enforces that only one of
				// project or organization is set.
				if (_contextOrganization != value)
				{ 
					_contextOrganization = value;
				}
			}
		}

		private IStereoType _stereoType;
		
		/// <summary>
		/// Gets the value for the property 'StereoType'.
		/// </summary>
		/// <remarks>
		///   The Stereotype of this text snippet
		/// </remarks>				
		public virtual IStereoType StereoType
		{
			get 
			{
				if (_stereoType is NHibernate.Proxy.INHibernateProxy)
				{
					NHibernate.Proxy.ILazyInitializer lazyInitializer = ((NHibernate.Proxy.INHibernateProxy)_stereoType).HibernateLazyInitializer;
					if (lazyInitializer.IsUninitialized)
					{
						lazyInitializer.Initialize();
					}
					return (IStereoType)lazyInitializer.GetImplementation();
				}
				else
				{
					return _stereoType;				
				}
			}
			set 
			{
				// The snippet is removed from the old stereotype's TextSnippets collection before
				// it is added to the new one, which keeps both sides consistent.
				if (_stereoType != value)
				{
					if (_stereoType != null)
					{
						_stereoType.InternalRemoveItemFromTextSnippets(this);
					} 
					_stereoType = value; 
					if (_stereoType != null)
					{
						_stereoType.InternalAddItemToTextSnippets(this);
					} 
				}
			}
		}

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
			if (obj == null || !(obj is TextSnippet))
			{
				return false;
			}
			TextSnippet item = (TextSnippet)obj;
			// Unsaved snippets are equal only by reference. Once either side is saved, snippets
			// are compared by Id.
			if (IsEntityTransient && item.IsEntityTransient)
			{
				return (this == (object)item);
			} 
			return Id == item.Id;
		}

		/// <summary>
		/// Determines whether a specifed instance of <see cref="TextSnippet"/> is equal to another specified
		/// instance of <see cref="TextSnippet"/>.
		/// </summary>
		/// <param name="item1">The first <see cref="TextSnippet"/> to compare.</param>
		/// <param name="item2">The second <see cref="TextSnippet"/> to compare.</param>
		/// <returns>True if item1 equal item2, false otherwise.</returns>
		public static bool operator ==(global::Ixtevo.Objectif.Components.EntityComponent.Entities.TextSnippet item1, global::Ixtevo.Objectif.Components.EntityComponent.Entities.TextSnippet item2)
		{
			if ((object)item1 != null)
			{
				return item1.Equals(item2);
			} 
			return (object)item2 == null;
		}

		/// <summary>
		/// Determines whether a specifed instance of <see cref="TextSnippet"/> is not equal to another specified
		/// instance of <see cref="TextSnippet"/>.
		/// </summary>
		/// <param name="item1">The first <see cref="TextSnippet"/> to compare.</param>
		/// <param name="item2">The second <see cref="TextSnippet"/> to compare.</param>
		/// <returns>True if item1 not equal item2, false otherwise.</returns>
		public static bool operator !=(global::Ixtevo.Objectif.Components.EntityComponent.Entities.TextSnippet item1, global::Ixtevo.Objectif.Components.EntityComponent.Entities.TextSnippet item2)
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
			string queryableTypeName = "Ixtevo.Objectif.Components.EntityComponent.Entities.TextSnippet";
			// The hash depends only on the type name and Id, so it changes when the Id is assigned
			// on save. An instance placed in a hash set or dictionary before saving cannot be
			// found there afterwards.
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
			// The deleted marker is set before OnDelete runs, so all code inside OnDelete already
			// sees IsEntityDeleted as true.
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

		private static Func<TextSnippet, ISession, string> _validationMethod;

		/// <summary>
		/// Gets the validation method.
		/// </summary>
		/// <value>The validation method.</value>
		public static Func<TextSnippet, ISession, string> ValidationMethod {
			get 
			{
				return _validationMethod;
			}
			private set 
			{
				System.Threading.Interlocked.Exchange(ref _validationMethod, value); 
			}
		}
		
		/// <summary>
		/// Adds the validation method.
		/// </summary>
		/// <param name="validationMethod">The validation method.</param>
		public static void AddValidationMethod(Func<TextSnippet, ISession, string> validationMethod)
		{
			// Delegate.Combine accepts null, so no special case is needed. Registering the same
			// delegate twice causes it to run twice.
			ValidationMethod = (Func<TextSnippet, ISession, string>) Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Removes the validation method.
		/// </summary>
		/// <param name="validationMethod">The validation method.</param>
		public static void RemoveValidationMethod(Func<TextSnippet, ISession, string> validationMethod)
		{
			ValidationMethod = (Func<TextSnippet, ISession, string>) Delegate.Remove(ValidationMethod, validationMethod);
		}
		
		private static Action<ISession, TextSnippet> _deletedMethod;

		/// <summary>
		/// Gets the deleted method.
		/// </summary>
		/// <value>The deleted method.</value>
		public static Action<ISession, TextSnippet> DeletedMethod {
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
		public static void AddDeletedMethod(Action<ISession, TextSnippet> deletedMethod)
		{
			DeletedMethod = (Action<ISession, TextSnippet>) Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Removes the deleted method.
		/// </summary>
		/// <param name="deletedMethod">The deleted method.</param>
		public static void RemoveDeletedMethod(Action<ISession, TextSnippet> deletedMethod)
		{
			DeletedMethod = (Action<ISession, TextSnippet>) Delegate.Remove(DeletedMethod, deletedMethod);
		}
		
		private static Action<ISession, TextSnippet, string> _updatedMethod;

		/// <summary>
		/// Gets the updated method.
		/// </summary>
		/// <value>The updated method.</value>
		public static Action<ISession, TextSnippet, string> UpdatedMethod {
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
		public static void AddUpdatedMethod(Action<ISession, TextSnippet, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, TextSnippet, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Removes the updated method.
		/// </summary>
		/// <param name="updatedMethod">The updated method.</param>
		public static void RemoveUpdatedMethod(Action<ISession, TextSnippet, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, TextSnippet, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		
		private static Action<ISession, TextSnippet> _savedMethod;

		/// <summary>
		/// Gets the saved method.
		/// </summary>
		/// <value>The saved method.</value>
		public static Action<ISession, TextSnippet> SavedMethod {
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
		public static void AddSavedMethod(Action<ISession, TextSnippet> savedMethod)
		{
			SavedMethod = (Action<ISession, TextSnippet>) Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Removes the saved method.
		/// </summary>
		/// <param name="savedMethod">The saved method.</param>
		public static void RemoveSavedMethod(Action<ISession, TextSnippet> savedMethod)
		{
			SavedMethod = (Action<ISession, TextSnippet>) Delegate.Remove(SavedMethod, savedMethod);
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
			// A Uuid is generated only when none is set. Cuid then copies it, so the two steps
			// must stay in this order.
			if (_uuid == Guid.Empty)
			{
				_uuid = Guid.NewGuid();
			}
			if (_cuid == Guid.Empty)
			{
				_cuid = _uuid;
			}
			// Saved listeners run after both identifiers are filled in, so they can rely on Uuid
			// and Cuid being non-empty.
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
			// A ValidationFailure thrown here stops the delete before any deleted listener runs or
			// any reference is cleared.
			Validate();
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			// Attemt to nullify references - in a generated deletion-safe order.
			this.StereoType = null;
			this.ContextProject = null;
			this.ContextOrganization = null;
		}
		
		/// <summary>
		/// Validates this instance.
		/// </summary>
		public virtual void Validate()
		{
			if (ValidationMethod != null)
			{
				string message = string.Empty;
				foreach (Func<TextSnippet, ISession, string> del in ValidationMethod.GetInvocationList())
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
			// A transient or deleted snippet is ignored. A persistent snippet with no captured
			// session throws an exception.
			if (this.IsEntityPersistent)
			{
				if (_session == null)
				{
					throw new Exception("_session is null.");
				}
				_session.Delete(this);
			} 
		}
		#endregion
		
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
	}		
	#endregion
}
