/*
 * Persistent template entity with byte content, a name, identity GUIDs and a link to a
 * DevelopmentTemplate, taking part in NHibernate's classic lifecycle through ILifecycle and
 * IValidatable. The explicit ILifecycle methods store the session in _session and forward to the
 * protected OnLoad/OnSave/OnUpdate/OnDelete hooks, which run static delegate chains registered
 * through the Add/Remove methods and shared by all instances. The sign of _version encodes the
 * state: zero is transient, positive is persistent and negative is deleted. Equality is by Id,
 * except that two transient objects compare by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate.Proxy;
using NHibernate;
using NHibernate.Classic;
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	[SemanticEntityNameAttribute("SystemTemplate")]
			public class SystemTemplate: ILifecycle, IValidatable
	{
	
		#region "Fields"
	/// <summary>
	/// _id and _version have no setters here. _version is written in this class only by
	/// ILifecycle.OnDelete, which marks deletion.
	/// </summary>
	private long _id;
	private long _version;
	private byte[] _content;
	private static Func<SystemTemplate, ISession, string> _validationMethod;
	/// <summary>
	/// Counter raised by Touch, separate from the persistence _version.
	/// </summary>
	private int _semanticVersion;
	private bool _stub;
	private System.Guid _uuid;
	private System.Guid _ouid;
	private System.Guid _cuid;
	private static Action<ISession, SystemTemplate> _deletedMethod;
	private static Action<ISession, SystemTemplate, string> _updatedMethod;
	private static Action<ISession, SystemTemplate> _savedMethod;
	/// <summary>
	/// Session taken from the last lifecycle callback. It stays null until one runs, and Remove
	/// requires it.
	/// </summary>
	protected ISession _session = null;
	private DevelopmentTemplate _developmentTemplate;
	private string _name;

	#endregion
	#region "Properties"
	/// <summary>
	///  Representation of the system template contents
	/// </summary>
	[ByteArrayFormatAttribute("Undefined")]
	public virtual byte[] Content
	{
		get
		{
			return _content;
		}
		set
		{
			_content = value;
		
		}
		
	}
	public virtual long Id
		{
			get
			{
				return _id;
			}
		}


public SystemTemplate()
{
}
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
	public virtual long Version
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
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
	protected internal virtual int SemanticVersion
	{
		get
		{
			return _semanticVersion;
		}
	}
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
	public virtual bool Stub
	{
		get
		{
			return _stub;
		}
		set
		{
			_stub= value;
		
		}
		
	}
	
	public static Func<SystemTemplate, ISession, string> ValidationMethod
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


		#endregion

		#region "Event handling and notification helper methods"
	protected virtual void OnLoad()
	{
	}
	protected virtual void OnSave()
	{
		// A first save gives the template a fresh Uuid. Cuid then defaults to that Uuid unless it
		// was already set; for a new object with both empty, the two end up equal.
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
		// Validators run before deletion. A failure throws, and ILifecycle.OnDelete then restores
		// the version and rethrows.
		Validate();
		if (DeletedMethod != null)
		{
			DeletedMethod(_session, this);
		}
			// Clearing the reference removes this template from the DevelopmentTemplate's
			// collection through the setter.
			this.DevelopmentTemplate = null;
	}
	public virtual void Validate()
	{
		if (ValidationMethod != null)
		{
			string msg = string.Empty;

			foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<SystemTemplate, ISession, string>>())
			{
				// Every result is appended, including empty ones. For example, "A" then "" gives
				// "A" followed by a newline, which still rejects the entity. A lone "" leaves msg
				// empty, so no exception is thrown.
				msg += (string.IsNullOrEmpty(msg) ? "" : System.Environment.NewLine) + method(this, _session);
			}

			if (!string.IsNullOrEmpty(msg))
			{
				throw new NHibernate.Classic.ValidationFailure(msg);
			}
		}
	}


		#endregion
#region "Property"

	[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
	public virtual System.Guid Uuid
	{
		get
		{
			return _uuid;
		}
		set
		{
			// Assigning the current value is a no-op.
			if (_uuid == value)
			{
				return;
			}
			_uuid = value;
		
		}
		
	}
#endregion
#region "Object references"
	/// <summary>
	///  A reference to the Development Template object in the system template
	/// </summary>
	public virtual DevelopmentTemplate DevelopmentTemplate
	{
		get
		{
			// A lazy proxy is initialized on first access, which may load it from the session, and
			// the real object is returned instead of the proxy.
			INHibernateProxy proxy = _developmentTemplate as INHibernateProxy;
			if (proxy != null)
			{
				ILazyInitializer initializer = proxy.HibernateLazyInitializer;
				if (initializer.IsUninitialized)
				{
					initializer.Initialize();
				}
				return (DevelopmentTemplate)initializer.GetImplementation();
			}
			return _developmentTemplate;
		}
		set
		{
		// Keeps both sides consistent: the template is taken out of the old DevelopmentTemplate's
		// list before being added to the new one's, and setting null only detaches it.
		if (_developmentTemplate != value)
		{
			if (_developmentTemplate != null)
			{
				_developmentTemplate.InternalRemoveItemFromSystemTemplates(this);
			}
			_developmentTemplate = value;
			if (_developmentTemplate != null)
			{
				_developmentTemplate.InternalAddItemToSystemTemplates(this);
			}
		}
		}
	}
#endregion
	/// <summary>
	///  Other component unique identification (ouid) copied from other versions of this same original under its version history
	/// </summary>
	[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
	public virtual System.Guid Ouid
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
	[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
	public virtual System.Guid Cuid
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

#region "ValidationMethod manipulator"
public static void AddValidationMethod(Func<SystemTemplate, ISession, string> validationMethod)
{
	ValidationMethod = (Func<SystemTemplate, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
}
public static void RemoveValidationMethod(Func<SystemTemplate, ISession, string> validationMethod )
{
	ValidationMethod = (Func<SystemTemplate, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
}

#endregion

public static Action<ISession, SystemTemplate> DeletedMethod
{
	get
	{
		return _deletedMethod;
	}
	private set
	{
		System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
	}
}


public static void AddDeletedMethod(Action<ISession, SystemTemplate> deletedMethod)
{
	DeletedMethod = (Action<ISession, SystemTemplate>)Delegate.Combine(DeletedMethod, deletedMethod);
}

public static void RemoveDeletedMethod(Action<ISession, SystemTemplate> deletedMethod)
{
	DeletedMethod = (Action<ISession, SystemTemplate>)Delegate.Remove(DeletedMethod, deletedMethod);
}



public static Action<ISession, SystemTemplate, string> UpdatedMethod
{
	get
	{
		return _updatedMethod;
	}
	private set
	{
		System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
	}
}


public static void AddUpdatedMethod(Action<ISession, SystemTemplate, string> updatedMethod)
{
	UpdatedMethod = (Action<ISession, SystemTemplate, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
}

public static void RemoveUpdatedMethod(Action<ISession, SystemTemplate, string> updatedMethod)
{
	UpdatedMethod = (Action<ISession, SystemTemplate, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
}



public static Action<ISession, SystemTemplate> SavedMethod
{
	get
	{
		return _savedMethod;
	}
	private set
	{
		System.Threading.Interlocked.Exchange(ref _savedMethod, value);
	}
}


public static void AddSavedMethod(Action<ISession, SystemTemplate> savedMethod)
{
	SavedMethod = (Action<ISession, SystemTemplate>)Delegate.Combine(SavedMethod, savedMethod);
}


public static void RemoveSavedMethod(Action<ISession, SystemTemplate> savedMethod)
{
	SavedMethod = (Action<ISession, SystemTemplate>)Delegate.Remove(SavedMethod, savedMethod);
}

public virtual void InvokeUpdatedMethods(string propertyName)
{
	// Only the static update chain runs; the Name setter is the caller in this class.
	if (UpdatedMethod != null)
	{
		UpdatedMethod(_session, this, propertyName);
	}
}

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
			public override bool Equals(object obj)
			{
				var other = obj as SystemTemplate;
				if ((object)other == null)
					return false;
				// handle the case of comparing two NEW objects
				if (IsEntityTransient && other.IsEntityTransient)
					return this == (object)other;
				// Persisted objects are equal when their Ids match.
				return Id == other.Id;
			}
			public static bool operator ==(SystemTemplate item1, SystemTemplate item2)
			{
				if ((object)item1 != null)
				{
					return item1.Equals(item2);
				} 
				return item2 == (object) null; // cast is required, using 'item2 == null' directly is recursive
			}
			public static bool operator !=(SystemTemplate item1, SystemTemplate item2)
			{
				return !(item1 == item2); // reuse custom equality operator overload
			}
			public override int GetHashCode()
			{
				// The hash is built from the type name plus Id, so objects that are equal by Id
				// share a hash.
				return ("Ixtevo.Objectif.Components.EntityComponent.Entities.SystemTemplate|" + Id + string.Empty).GetHashCode();
			}

	public virtual bool IsEntityTransient
	{
		get
		{
			// Version zero means the object has not been saved yet.
			return Version == 0L;
		}
	}
	public virtual bool IsEntityPersistent
	{
		get
		{
			return Version > 0L;
		}
	}
	public virtual bool IsEntityDeleted
	{
		get
		{
			return Version < 0L;
		}
	}

	void ILifecycle.OnLoad(ISession s, object id)
	{
		// Every callback refreshes _session, so hooks and Remove use the session that last handled
		// this object.
		if (_session != s)
		{
			_session = s;
		}
		OnLoad();
	}
	LifecycleVeto ILifecycle.OnSave(ISession s)
	{
		if (_session != s)
		{
			_session = s;
		}
		OnSave();
		return LifecycleVeto.NoVeto;
	}
	LifecycleVeto ILifecycle.OnUpdate(ISession s)
	{
		if (_session != s)
		{
			_session = s;
		}
		OnUpdate();
		return LifecycleVeto.NoVeto;
	}
	LifecycleVeto ILifecycle.OnDelete(ISession s)
	{
		if (_session != s)
		{
			_session = s;
		}
		// The version is set to -1 so that code run by OnDelete sees IsEntityDeleted as true. If
		// any step throws, the old version is restored and the exception rethrown, leaving the
		// object persistent.
		long previousVersion = _version;
		_version = -1L;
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
	/// Only persistent objects are deleted. For transient or already deleted ones the method does
	/// nothing, and it throws if no lifecycle callback has supplied a session.
	/// </summary>
	public virtual void Remove()
	{
		if (IsEntityPersistent)
		{
			if (_session == null)
			{
				throw new Exception("_session is null.");
			}
			_session.Delete(this);
		}
	}

    }
}
