/*
 * Persistent NHibernate entity that stores a context element GUID, an assistant id and a database
 * user id, together with two string ids and a last-access time. NHibernate drives it through the
 * explicit ILifecycle hooks. Each hook caches the calling session and forwards to the virtual
 * OnLoad, OnSave, OnUpdate or OnDelete. Handlers kept in static delegate properties are shared by
 * every instance: setters of the mutable fields report the property name to the updated handlers,
 * saving runs the saved handlers, and deleting validates and then runs the deleted handlers.
 * Version encodes the state: zero means transient, positive means persistent and negative means
 * deleted.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading;
using NHibernate;
using NHibernate.Classic;
using Expr = NHibernate.Criterion.Expression;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
[SemanticEntityNameAttribute("AiAssistantThreadIdMapping")]
[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
public class AiAssistantThreadIdMapping : ILifecycle, IValidatable 
{
	#region private data members
	private long _id;
	/// <summary>
	/// Read by IsEntityTransient, IsEntityPersistent and IsEntityDeleted. OnDelete is the only
	/// member here that writes it: it sets -1 and restores the old value if deletion throws.
	/// </summary>
	private long _version;
	/// <summary>
	/// Only Touch changes this counter, and SemanticVersion exposes it to derived and same-assembly
	/// code.
	/// </summary>
	private int _semanticVersion;
	private Guid _uuid;
	private Guid _ouid;
	private Guid _contextElementUuid;
	private string _apiAssistantThreadId;
	private long _aiAssistantId;
	private Guid _cuid;
	private DateTime _lastThreadAccessDateTime;
	private long _databaseUserId;
	private string _lastResponseId;
	/// <summary>
	/// Holds the session most recently passed to a lifecycle hook. It is null until NHibernate
	/// calls one, so updated handlers fired before then receive null as their session.
	/// </summary>
	protected ISession _session;
	#endregion

	public AiAssistantThreadIdMapping()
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
			// Assigning the same value returns early. Unlike the other setters, Uuid, Ouid and
			// Cuid never notify the updated handlers.
			if (_uuid == value)
			{
				return;
			}
			
			_uuid = value;
		}
	}

	public virtual Guid ContextElementUuid
	{
		get
		{
			return _contextElementUuid;
		}
		set
		{
			_contextElementUuid = value;
			// Notifies the updated handlers on every assignment, even when the value is unchanged.
			InvokeUpdatedMethods("ContextElementUuid");
		}
	}

	[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
	public virtual string ApiAssistantThreadId
	{
		get
		{
			return _apiAssistantThreadId;
		}
		set
		{
			_apiAssistantThreadId = value;
			InvokeUpdatedMethods("ApiAssistantThreadId");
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

	public virtual DateTime LastThreadAccessDateTime
	{
		get
		{
			return _lastThreadAccessDateTime;
		}
		set
		{
			_lastThreadAccessDateTime = value;
			InvokeUpdatedMethods("LastThreadAccessDateTime");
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

	#region eq
	public override bool Equals(object obj)
	{
		AiAssistantThreadIdMapping instanceToCompareWith = obj as AiAssistantThreadIdMapping;
		if (instanceToCompareWith == null)
		{
			return false;
		}
		
		// Unsaved instances are equal only to themselves. Once either side has a nonzero Version,
		// equality falls back to Id, so a transient and a persistent instance with the same Id
		// compare equal.
		if (IsEntityTransient && instanceToCompareWith.IsEntityTransient)
		{
			return ReferenceEquals(this, instanceToCompareWith);
		}
		else
		{
			return Id == instanceToCompareWith.Id;
		}
	}

	public static bool operator == (AiAssistantThreadIdMapping item1, AiAssistantThreadIdMapping item2)
	{
		// Two nulls are equal and a null never equals a non-null; otherwise Equals decides.
		return ReferenceEquals(item1, null) ? ReferenceEquals(item2, null) : item1.Equals(item2);
	}

	public static bool operator != (AiAssistantThreadIdMapping item1, AiAssistantThreadIdMapping item2)
	{
		return !(item1 == item2);
	}

	public override int GetHashCode()
	{
		// The hash is built from the type name and Id, so instances that Equals matches by Id hash
		// alike; for example, Id 42 hashes the string ending in "|42".
		return ("Ixtevo.Objectif.Components.EntityComponent.Entities.AiAssistantThreadIdMapping" + "|" + Id).GetHashCode();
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

	/// <summary>
	/// Each hook replaces the cached session when NHibernate passes a different one, then delegates
	/// to the overridable method.
	/// </summary>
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
		// Version is set to -1 before OnDelete runs, so IsEntityDeleted is already true inside
		// validation and the deleted handlers. If they throw, the old version is restored and the
		// exception is rethrown, which leaves the entity persistent.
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

	private static Func<AiAssistantThreadIdMapping, ISession, string>
		_validationMethod;
	public static Func<AiAssistantThreadIdMapping, ISession, string>
		ValidationMethod
	{
		get
		{
			return _validationMethod;
		}
		private set
		{
			// Delegates are immutable, so += and -= build a new chain, and Interlocked.Exchange
			// swaps that chain in as one atomic reference write.
			Interlocked.Exchange(ref _validationMethod, value);
		}
	}
	public static void AddValidationMethod(
		Func<AiAssistantThreadIdMapping, ISession, string>
		validationMethod)
	{
		// Handlers run in registration order. Registering the same handler twice makes it run
		// twice, and removing it drops its last occurrence.
		ValidationMethod += validationMethod;
	}
	public static void RemoveValidationMethod(
		Func<AiAssistantThreadIdMapping, ISession, string>
		validationMethod)
	{
		ValidationMethod -= validationMethod;
	}

	private static Action<ISession, AiAssistantThreadIdMapping>
		_deletedMethod;
	public static Action<ISession, AiAssistantThreadIdMapping>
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
		Action<ISession, AiAssistantThreadIdMapping>
		deletedMethod)
	{
		DeletedMethod += deletedMethod;
	}
	public static void RemoveDeletedMethod(
		Action<ISession, AiAssistantThreadIdMapping>
		deletedMethod)
	{
		DeletedMethod -= deletedMethod;
	}

	private static Action<ISession, AiAssistantThreadIdMapping>
		_savedMethod;
	public static Action<ISession, AiAssistantThreadIdMapping>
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
		Action<ISession, AiAssistantThreadIdMapping>
		savedMethod)
	{
		SavedMethod += savedMethod;
	}
	public static void RemoveSavedMethod(
		Action<ISession, AiAssistantThreadIdMapping>
		savedMethod)
	{
		SavedMethod -= savedMethod;
	}

	private static Action<ISession, AiAssistantThreadIdMapping, string>
		_updatedMethod;
	public static Action<ISession, AiAssistantThreadIdMapping, string>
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
		Action<ISession, AiAssistantThreadIdMapping, string>
		updatedMethod)
	{
		UpdatedMethod += updatedMethod;
	}
	public static void RemoveUpdatedMethod(
		Action<ISession, AiAssistantThreadIdMapping, string>
		updatedMethod)
	{
		UpdatedMethod -= updatedMethod;
	}
	public virtual void InvokeUpdatedMethods(string propertyName)
	{
		// Copying the delegate to a local means a concurrent removal cannot turn it null between
		// the check and the call.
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
		// A missing Uuid is generated on first save, and an empty Cuid then takes that Uuid, so
		// both are non-empty before the saved handlers run.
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
		// Validation runs before the deleted handlers. A ValidationFailure here aborts the delete
		// through the catch in ILifecycle.OnDelete, which restores Version.
		Validate();

		if (DeletedMethod != null)
		{
			DeletedMethod(_session, this);
		}
	}

	public virtual void Validate()
	{
		var vm = ValidationMethod;
		if (vm != null)
		{
			// For example, handlers returning "A", "" and "B" produce "A", a newline, another
			// newline, then "B". If every handler returns null or an empty string, errorMsg stays
			// empty and nothing is thrown.
			string errorMsg = string.Empty;
			foreach (Func<AiAssistantThreadIdMapping, ISession, string>
				@delegate
				in vm.GetInvocationList().Cast<Func<AiAssistantThreadIdMapping, ISession, string>>())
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
		// Transient or already deleted instances are ignored. A persistent one needs a session
		// cached by a lifecycle hook; without it, an exception is thrown.
		if (IsEntityPersistent)
		{
			if (_session == null)
			{
				throw new Exception("_session is null.");
			}
			
			_session.Delete(this);
		}
	}

	public virtual long AiAssistantId
	{
		get
		{
			return _aiAssistantId;
		}
		set
		{
			_aiAssistantId = value;
			InvokeUpdatedMethods("AiAssistantId");
		}
	}

	public virtual long DatabaseUserId
	{
		get
		{
			return _databaseUserId;
		}
		set
		{
			_databaseUserId = value;
			InvokeUpdatedMethods("DatabaseUserId");
		}
	}

	[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
	public virtual string LastResponseId
	{
		get
		{
			return _lastResponseId;
		}
		set
		{
			_lastResponseId = value;
			InvokeUpdatedMethods("LastResponseId");
		}
	}
}
}
