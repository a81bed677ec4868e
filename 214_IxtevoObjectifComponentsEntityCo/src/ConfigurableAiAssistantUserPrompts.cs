/*
 * Persistent NHibernate entity that links one configurable assistant and one project user to a
 * list of user prompts. NHibernate calls the explicit ILifecycle hooks, which cache the session
 * and forward to the virtual OnLoad, OnSave, OnUpdate and OnDelete. Static delegate properties
 * hold saved, deleted, validation and updated handlers shared by all instances. Both associations
 * are unwrapped from lazy proxies on read, and the prompt list is exposed only as a read-only
 * snapshot. The ProjectUser setter keeps the user's side of the link in step. Prompts join or
 * leave through their Container property, while the Internal methods make the actual list changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading;
using NHibernate;
using NHibernate.Classic;
using Expr = NHibernate.Criterion.Expression;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
[SemanticEntityNameAttribute("ConfigurableAiAssistantUserPrompts")]
[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
public class ConfigurableAiAssistantUserPrompts : ILifecycle, IValidatable 
{
	#region private data members
	private long _id;
	private long _version;
	private int _semanticVersion;
	private Guid _uuid;
	/// <summary>
	/// A plain flag: its setter neither compares values nor notifies the updated handlers.
	/// </summary>
	private bool _stub;
	private Guid _ouid;
	private Guid _cuid;
	private ConfigurableAiAssistant _configurableAiAssistant;
	/// <summary>
	/// Backing list for UserPrompts. It starts empty rather than null, and within this class only
	/// InternalAddItemToUserPrompts and InternalRemoveItemFromUserPrompts change it.
	/// </summary>
	private IList<UserPrompt> _userPrompts = new List<UserPrompt>();
	private ProjectUser _projectUser;
	/// <summary>
	/// Holds the session most recently passed to a lifecycle hook, and stays null until NHibernate
	/// calls one. Remove relies on it for persistent instances.
	/// </summary>
	protected ISession _session;
	#endregion

	public ConfigurableAiAssistantUserPrompts()
	{
	}

	#region Id Property Methods
	public virtual Int64 Id
	{
		get
		{
			return _id;
		}
	}
	
	[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
	public virtual Int64 Version
	{
		get
		{
			return _version;
		}
	}
	
	public virtual void Touch()
	{
		_semanticVersion++;
	}
	
	[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
	protected internal virtual int SemanticVersion
	{
		get
		{
			return _semanticVersion;
		}
	}
	#endregion

	[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
	public virtual Guid Uuid
	{
		get
		{
			return _uuid;
		}
		set
		{
			if (_uuid == value)
			{
				return;
			}
			
			_uuid = value;
		}
	}

	[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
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

	[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
	public virtual Guid Ouid
	{
		get
		{
			return _ouid;
		}
		set
		{
			if (_ouid == value)
			{
				return;
			}
			
			_ouid = value;
		}
	}

	[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
	public virtual Guid Cuid
	{
		get
		{
			return _cuid;
		}
		set
		{
			if (_cuid == value)
			{
				return;
			}
			
			_cuid = value;
		}
	}

	public virtual ConfigurableAiAssistant ConfigurableAiAssistant
	{
		get
		{
			// A lazy proxy is initialized, which may load the row through its session, and the
			// real object is returned instead of the proxy.
			if (_configurableAiAssistant is NHibernate.Proxy.INHibernateProxy)
			{
				NHibernate.Proxy.INHibernateProxy proxy = (NHibernate.Proxy.INHibernateProxy)_configurableAiAssistant;
				NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
				if (initializer.IsUninitialized)
				{
					initializer.Initialize();
				}
				return (ConfigurableAiAssistant)
					initializer.GetImplementation();
			}
			else
			{
				return _configurableAiAssistant;
			}
		}
		set
		{
			// Unlike ProjectUser, this setter only swaps the reference and tells the assistant
			// nothing.
			if (!ReferenceEquals(_configurableAiAssistant, value))
			{
				_configurableAiAssistant = value;
			}
		}
	}
	public virtual ReadOnlyCollection<UserPrompt> UserPrompts
	{
		get
		{
			// Builds a fresh copy on every read and initializes and unwraps each proxy item. The
			// returned collection cannot be edited and does not reflect later list changes.
			// Prompts must be added or removed through AddItemToUserPrompts and
			// RemoveItemFromUserPrompts.
			IList<UserPrompt> tmp = new List<UserPrompt>();
			for (int i = 0; i < _userPrompts.Count; i++)
			{
				var item = _userPrompts[i];
				if (item is NHibernate.Proxy.INHibernateProxy)
				{
					NHibernate.Proxy.INHibernateProxy proxy = (NHibernate.Proxy.INHibernateProxy)item;
					NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
					if (initializer.IsUninitialized)
					{
						initializer.Initialize();
					}
					item = (UserPrompt)initializer.GetImplementation();
				}
				tmp.Add(item);
			}
			return new ReadOnlyCollection<UserPrompt>(tmp);
		}
	}
	public virtual ProjectUser ProjectUser
	{
		get
		{
			if (_projectUser is NHibernate.Proxy.INHibernateProxy)
			{
				NHibernate.Proxy.INHibernateProxy proxy = (NHibernate.Proxy.INHibernateProxy)_projectUser;
				NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
				if (initializer.IsUninitialized)
				{
					initializer.Initialize();
				}
				return (ProjectUser)
					initializer.GetImplementation();
			}
			else
			{
				return _projectUser;
			}
		}
		set
		{
			// Assigning the same user does nothing. Otherwise, the old user's
			// InternalRemoveItemFromConfigurableAiAssistantUserPrompts is called before the field
			// changes, and the new user's InternalAddItemToConfigurableAiAssistantUserPrompts
			// after it. Setting null only detaches.
			if (!ReferenceEquals(_projectUser, value))
			{
				if (_projectUser != null)
				{
					_projectUser.InternalRemoveItemFromConfigurableAiAssistantUserPrompts(this);
				}

				_projectUser = value;

				if (_projectUser != null)
				{
					_projectUser.InternalAddItemToConfigurableAiAssistantUserPrompts(this);
				}
			}
		}
	}

	#region eq
	public override bool Equals(object obj)
	{
		ConfigurableAiAssistantUserPrompts instanceToCompareWith = obj as ConfigurableAiAssistantUserPrompts;
		if (instanceToCompareWith == null)
		{
			return false;
		}
		
		// Unsaved instances are equal only to themselves. If either side has a nonzero Version,
		// Ids are compared instead.
		if (IsEntityTransient && instanceToCompareWith.IsEntityTransient)
		{
			return ReferenceEquals(this, instanceToCompareWith);
		}
		else
		{
			return Id == instanceToCompareWith.Id;
		}
	}

	public static bool operator == (ConfigurableAiAssistantUserPrompts item1, ConfigurableAiAssistantUserPrompts item2)
	{
		return ReferenceEquals(item1, null) ? ReferenceEquals(item2, null) : item1.Equals(item2);
	}

	public static bool operator != (ConfigurableAiAssistantUserPrompts item1, ConfigurableAiAssistantUserPrompts item2)
	{
		return !(item1 == item2);
	}

	public override int GetHashCode()
	{
		// The hash comes from the type name and Id, so Id-equal instances hash alike; Id 7, for
		// example, hashes the string ending in "|7".
		return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistantUserPrompts" + "|" + Id).GetHashCode();
	}
	#endregion
	#region Life cycle methods
	public virtual bool IsEntityTransient
	{
		get
		{
			return Version == 0;
		}
	}
	public virtual bool IsEntityPersistent
	{
		get
		{
			return Version > 0;
		}
	}
	public virtual bool IsEntityDeleted
	{
		get
		{
			return Version < 0;
		}
	}

	void ILifecycle.OnLoad(ISession s, object id)
	{
		if (!ReferenceEquals(_session, s))
		{
			_session = s;
		}
		OnLoad();
	}

	LifecycleVeto ILifecycle.OnSave(ISession s)
	{
		if (!ReferenceEquals(_session, s))
		{
			_session = s;
		}
		OnSave();
		return LifecycleVeto.NoVeto;
	}

	LifecycleVeto ILifecycle.OnUpdate(ISession s)
	{
		if (!ReferenceEquals(_session, s))
		{
			_session = s;
		}
		OnUpdate();
		return LifecycleVeto.NoVeto;
	}

	LifecycleVeto ILifecycle.OnDelete(ISession s)
	{
		if (!ReferenceEquals(_session, s))
		{
			_session = s;
		}
		// Marking Version -1 first makes IsEntityDeleted true throughout OnDelete. As a result,
		// RemoveItemFromUserPrompts and InternalRemoveItemFromUserPrompts leave the list untouched
		// during deletion. On an exception, the old version is restored before rethrowing.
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
	#endregion
	#region Static methods

	private static Func<ConfigurableAiAssistantUserPrompts, ISession, string>
		_validationMethod;
	public static Func<ConfigurableAiAssistantUserPrompts, ISession, string>
		ValidationMethod
	{
		get
		{
			return _validationMethod;
		}
		private set
		{
			// Delegates are immutable, so += and -= build a new chain that Interlocked.Exchange
			// installs as one atomic reference write.
			Interlocked.Exchange(ref _validationMethod, value);
		}
	}
	public static void AddValidationMethod(
		Func<ConfigurableAiAssistantUserPrompts, ISession, string>
		validationMethod)
	{
		// Handlers run in registration order, and a handler registered twice runs twice.
		ValidationMethod += validationMethod;
	}
	public static void RemoveValidationMethod(
		Func<ConfigurableAiAssistantUserPrompts, ISession, string>
		validationMethod)
	{
		ValidationMethod -= validationMethod;
	}

	private static Action<ISession, ConfigurableAiAssistantUserPrompts>
		_deletedMethod;
	public static Action<ISession, ConfigurableAiAssistantUserPrompts>
		DeletedMethod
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
	public static void AddDeletedMethod(
		Action<ISession, ConfigurableAiAssistantUserPrompts>
		deletedMethod)
	{
		DeletedMethod += deletedMethod;
	}
	public static void RemoveDeletedMethod(
		Action<ISession, ConfigurableAiAssistantUserPrompts>
		deletedMethod)
	{
		DeletedMethod -= deletedMethod;
	}

	private static Action<ISession, ConfigurableAiAssistantUserPrompts>
		_savedMethod;
	public static Action<ISession, ConfigurableAiAssistantUserPrompts>
		SavedMethod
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
	public static void AddSavedMethod(
		Action<ISession, ConfigurableAiAssistantUserPrompts>
		savedMethod)
	{
		SavedMethod += savedMethod;
	}
	public static void RemoveSavedMethod(
		Action<ISession, ConfigurableAiAssistantUserPrompts>
		savedMethod)
	{
		SavedMethod -= savedMethod;
	}

	private static Action<ISession, ConfigurableAiAssistantUserPrompts, string>
		_updatedMethod;
	public static Action<ISession, ConfigurableAiAssistantUserPrompts, string>
		UpdatedMethod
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
	public static void AddUpdatedMethod(
		Action<ISession, ConfigurableAiAssistantUserPrompts, string>
		updatedMethod)
	{
		UpdatedMethod += updatedMethod;
	}
	public static void RemoveUpdatedMethod(
		Action<ISession, ConfigurableAiAssistantUserPrompts, string>
		updatedMethod)
	{
		UpdatedMethod -= updatedMethod;
	}
	public virtual void InvokeUpdatedMethods(string propertyName)
	{
		var ums = UpdatedMethod;
		ums?.Invoke(_session, this, propertyName);
	}

	#endregion
	void IValidatable.Validate()
	{
		Validate();
	}
	protected virtual void OnLoad()
	{
	}

	protected virtual void OnSave()
	{
		// An empty Uuid is generated on first save, and an empty Cuid then copies it, so the saved
		// handlers always see both set.
		if (_uuid == Guid.Empty)
		{
			_uuid = Guid.NewGuid();
		}

		if (_cuid == Guid.Empty)
		{
			_cuid = _uuid;
		}

		if (SavedMethod != null)
		{
			SavedMethod(_session, this);
		}
	}

	protected virtual void OnUpdate()
	{
	}

	protected virtual void OnDelete()
	{
		// Validation and the deleted handlers run while both associations are still set. Only
		// afterwards are they cleared; clearing ProjectUser calls the old user's
		// InternalRemoveItemFromConfigurableAiAssistantUserPrompts.
		Validate();

		if (DeletedMethod != null)
		{
			DeletedMethod(_session, this);
		}

		this.ProjectUser = null;
		this.ConfigurableAiAssistant = null;
	}

	public virtual void Validate()
	{
		var vm = ValidationMethod;
		if (vm != null)
		{
			// For example, handler messages "X" and "Y" become "X", a newline, then "Y", thrown as
			// one ValidationFailure. If all handlers return null or an empty string, nothing is
			// thrown.
			string errorMsg = string.Empty;
			foreach (Func<ConfigurableAiAssistantUserPrompts, ISession, string>
				@delegate
				in vm.GetInvocationList().Cast<Func<ConfigurableAiAssistantUserPrompts, ISession, string>>())
			{
				// The messages are joined with a line break between them.
				errorMsg +=
					(string.IsNullOrEmpty(errorMsg) ? "" : Environment.NewLine) + @delegate(this, _session);
			}
			if (!string.IsNullOrEmpty(errorMsg))
			{
				throw new ValidationFailure(errorMsg);
			}
		}
	}

	public virtual void Remove()
	{
		// Does nothing for transient or deleted instances. A persistent one needs a cached session
		// and otherwise throws.
		if (IsEntityPersistent)
		{
			if (_session == null)
			{
				throw new Exception("_session is null.");
			}
			
			_session.Delete(this);
		}
	}

	public virtual void AddItemToUserPrompts(UserPrompt item)
	{
		// Only points the prompt's Container at this instance, and leaves a prompt already
		// pointing here alone. The list itself changes through InternalAddItemToUserPrompts. A
		// null item throws NullReferenceException.
		if (item.Container != this)
		{
			item.Container = this;
		}
	}

	protected internal virtual void InternalAddItemToUserPrompts(UserPrompt item)
	{
		// There is no duplicate check, so calling it twice with the same prompt stores it twice.
		_userPrompts.Add(item);
	}

	public virtual void RemoveItemFromUserPrompts(UserPrompt item)
	{
		// Nothing happens while this entity is deleted. A prompt that is already deleted is
		// dropped from the list directly. Otherwise, the prompt's Container is cleared only if it
		// points here.
		if (IsEntityDeleted)
		{
			return;
		}

		if (item.IsEntityDeleted)
		{
			InternalRemoveItemFromUserPrompts(item);
			return;
		}

		if (item.Container == this)
		{
			item.Container = null;
		}
	}

	protected internal virtual void InternalRemoveItemFromUserPrompts(UserPrompt item)
	{
		// Skipped once this entity is deleted, so the list keeps its items during deletion.
		// Otherwise, the first prompt equal to item is removed, using the prompt's own equality.
		if (!this.IsEntityDeleted)
		{
			_userPrompts.Remove(item);
		}
	}
}
}
