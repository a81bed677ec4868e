/*
 * Presents a generic IDomainElement as a typed application-settings entity tied to one RiaSession.
 * Scalar settings are not columns: each is a named IDomainElementProperty row found by
 * PropertyName, created on first write and rewritten only when the value differs, after which
 * EntityUpdated and Touch run. The lifecycle overrides forward to static multicast delegates
 * shared by every instance, which outside code registers through the Add and Remove methods.
 * DatabaseUser is stored as the element's Parent.
 */
#pragma warning disable 0168, 1591, 1573
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers
{
	[DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
 [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
public class ApplicationSettings : AbstractDomainEntityWrapper
{
	/// <summary>
	/// Builds a new element and stamps SubtypeName with this class's full name; the wrapping
	/// constructor below does not set it and keeps whatever the given element carries.
	/// </summary>
	public ApplicationSettings(RiaSession session)
	{
		if (session is null) {
			throw new ArgumentNullException(nameof(session)); }
		RiaSession = session;
		Instance = new IDomainElement();
		this.Instance.SubtypeName = "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ApplicationSettings";
	}

	public ApplicationSettings(RiaSession session, IDomainElement instance)
	{
		if (session is null) {
			throw new ArgumentNullException(nameof(session));
		}
		if (instance is null) {
			throw new ArgumentNullException("instance");
		}
		RiaSession = session;
		// Stores what UnproxyEntity returns for the session, not the argument itself.
		Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
	}

	/// <summary>
	/// Passed as the first argument to every registered hook.
	/// </summary>
	protected RiaSession RiaSession { get; private set; }

	public IDomainElement Instance { get; private set; }

	public override object GetInstance()
	{
		return Instance;
	}

	public override bool IsEntityTransient
	{
		get { return this.Instance.IsEntityTransient; }
	}

	public override bool IsEntityPersistent
	{
		get { return this.Instance.IsEntityPersistent; }
	}

	public override bool IsEntityDeleted
	{
		get { return this.Instance.IsEntityDeleted; }
	}

	[DomainElementInstanceProperty()]
 public long Id
	{
		get
		{
			// Yields 0 when no element is wrapped, which the constructors shown never leave unset.
			if (this.Instance != null) {
				return this.Instance.Id; }
			return 0L;
		}
	}

	[DomainElementInstanceProperty()]
 public long Version
	{
		get
		{
			if (this.Instance != null) {
				return this.Instance.Version; }
			return 0L;
		}
	}

	/// <summary>
	/// Runs each registered validator in invocation order and joins their texts with NewLine,
	/// adding a separator only once the text so far is non-empty. Returning "", "A", "B" gives
	/// "A\nB", while "A", "", "B" gives "A\n\nB". With no validators the result is empty.
	/// </summary>
	public override string Validate()
	{
		if (ValidationMethod != null) {
			var allMessages = string.Empty;
			// GetInvocationList returns Delegate[], so the cast restores the typed signature for
			// each call.
			foreach (var validationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ApplicationSettings, string>>()) {
				allMessages += (String.IsNullOrEmpty(allMessages) ? "" : Environment.NewLine) + validationMethod(this.RiaSession, this);
			}
			return allMessages;
		}
		return string.Empty;
	}

	/// <summary>
	/// Static, so one validator chain serves every instance and every session.
	/// </summary>
	private static Func<RiaSession, ApplicationSettings, string> _validationMethod;

	public static Func<RiaSession, ApplicationSettings, string> ValidationMethod
	{
		get { return _validationMethod; }
		// The setter is private, so the chain changes only through AddValidationMethod and
		// RemoveValidationMethod.
		private set { Interlocked.Exchange(ref _validationMethod, value); }
	}

	public static void AddValidationMethod(Func<RiaSession, ApplicationSettings, string> validationMethod)
	{
		// Delegate combination: adding the same method twice makes it run twice. Removal takes out
		// its last occurrence.
		ValidationMethod += validationMethod;
	}

	public static void RemoveValidationMethod(Func<RiaSession, ApplicationSettings, string> validationMethod)
	{
		ValidationMethod -= validationMethod;
	}

	/// <summary>
	/// Called by the setters below with the name of the changed setting.
	/// </summary>
	public override void EntityUpdated(string propertyName)
	{
		if (UpdatedMethod != null) {
			UpdatedMethod(this.RiaSession, this, propertyName); 
		}
	}

	private static Action<RiaSession, ApplicationSettings, string> _updatedMethod;

	public static Action<RiaSession, ApplicationSettings, string> UpdatedMethod
	{
		get { return _updatedMethod; }
		private set { Interlocked.Exchange(ref _updatedMethod, value); }
	}

	public static void AddUpdatedMethod(Action<RiaSession, ApplicationSettings, string> updatedMethod)
	{
		UpdatedMethod += updatedMethod;
	}

	public static void RemoveUpdatedMethod(Action<RiaSession, ApplicationSettings, string> updatedMethod)
	{
		UpdatedMethod -= updatedMethod;
	}

	/// <summary>
	/// Passes this wrapper and its session to every registered save handler.
	/// </summary>
	public override void EntitySaved()
	{
		if (SavedMethod != null) {
			SavedMethod(this.RiaSession, this); 
		}
	}

	private static Action<RiaSession, ApplicationSettings> _savedMethod;

	public static Action<RiaSession, ApplicationSettings> SavedMethod
	{
		get { return _savedMethod; }
		private set { Interlocked.Exchange(ref _savedMethod, value); }
	}

	public static void AddSavedMethod(Action<RiaSession, ApplicationSettings> savedMethod)
	{
		SavedMethod += savedMethod;
	}

	public static void RemoveSavedMethod(Action<RiaSession, ApplicationSettings> savedMethod)
	{
		SavedMethod -= savedMethod;
	}

	/// <summary>
	/// Passes this wrapper and its session to every registered delete handler.
	/// </summary>
	public override void EntityDeleted()
	{
		if (DeletedMethod != null) {
			DeletedMethod(this.RiaSession, this); 
		}
	}

	private static Action<RiaSession, ApplicationSettings> _deletedMethod;

	public static Action<RiaSession, ApplicationSettings> DeletedMethod
	{
		get { return _deletedMethod; }
		private set { Interlocked.Exchange(ref _deletedMethod, value); }
	}

	public static void AddDeletedMethod(Action<RiaSession, ApplicationSettings> deletedMethod)
	{
		DeletedMethod += deletedMethod;
	}

	public static void RemoveDeletedMethod(Action<RiaSession, ApplicationSettings> deletedMethod)
	{
		DeletedMethod -= deletedMethod;
	}

	[DomainElementInstanceProperty()]
 public string Name
	{
		// Has no null guard, unlike Id and Version, and reads and writes the element directly.
		get { return this.Instance.Name; }
		set { this.Instance.Name = value; }
	}

	[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
 public IStereoType StereoType
	{
		get { return this.Instance.StereoType; }
		set { this.Instance.StereoType = value; }
	}

	/// <summary>
	/// Read-only view: changes go through AddItemToAllProperties and RemoveItemFromAllProperties,
	/// which delegate to the element.
	/// </summary>
	[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
 public ReadOnlyCollection<IProperty> AllProperties
	{
		get { return this.Instance.AllProperties; }
	}

	public void AddItemToAllProperties(IProperty item)
	{
		this.Instance.AddItemToAllProperties(item);
	}

	public void RemoveItemFromAllProperties(IProperty item)
	{
		this.Instance.RemoveItemFromAllProperties(item);
	}

	[DomainElementProperty()]
 public string CultureName
	{
		set
		{
			// If several rows share the name, only the first match is read or written.
			var value_ = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CultureName");
			if (value_ == null) {
				// On first write, the new row is tied to the element through DomainElement, and
				// the update hooks fire even if the value equals the getter's default.
				value_ = new IDomainElementProperty();
				value_.PropertyName = "CultureName";
				value_.DomainElement = this.Instance;
				value_.ValueAsString = value;
				EntityUpdated("CultureName");
				Instance.Touch();
			}
			else if (value_.ValueAsString != value) {
				value_.ValueAsString = value;
				EntityUpdated("CultureName");
				Instance.Touch();
			}
		}
		get
		{
		// A missing row and a null value both read as the empty string, so unset and empty look
		// alike.
		var value_ = string.Empty;
		var p_ = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CultureName");
		if (p_ != null && p_.ValueAsString != null) {
		value_ = p_.ValueAsString; }
		return value_; }
	}

	/// <summary>
	/// Lives in the element's Parent, although the Subsets attribute names it "Owner".
	/// </summary>
	[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
 public virtual DatabaseUser DatabaseUser
	{
		set
		{
			if (this.Instance == null) {
				return; }
			// Null clears the parent.
			if (value == null) {
				this.Instance.Parent = null;
				return;
			}
			// Assigns only when the current parent is missing or not Equals to the new user, so
			// setting the same user again is a no-op.
			if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value)) {
				this.Instance.Parent = value;
			}
		}
		get
		{
			if (this.Instance == null) {
				return null; }
			// GetParentAs returns the parent converted to DatabaseUser.
			return Instance.GetParentAs<DatabaseUser>();
		}
	}

	[DomainElementProperty()]
 [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
 public bool SuppressWelcomeScreen
	{
		// Stored in ValueAsBool, a nullable bool. A row holding null compares unequal to both true
		// and false, so any write to it updates the row and fires the update hooks.
		set
		{
			var value_ = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SuppressWelcomeScreen");
			if (value_ == null) {
				value_ = new IDomainElementProperty();
				value_.PropertyName = "SuppressWelcomeScreen";
				value_.DomainElement = this.Instance;
				value_.ValueAsBool = value;
				EntityUpdated("SuppressWelcomeScreen");
				Instance.Touch();
			}
			else if (value_.ValueAsBool != value) {
				value_.ValueAsBool = value;
				EntityUpdated("SuppressWelcomeScreen");
				Instance.Touch();
			}
		}
		get
		{
		// Reads as false when the row is missing or holds null.
		var value_ = false;
		var p_ = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SuppressWelcomeScreen");
		if (p_ != null ) {
		if (p_.ValueAsBool != null) {
		value_ = p_.ValueAsBool.Value; } }
		return value_; }
	}

	/// <summary>
	/// A fourth static chain, run by EntityLifecycleUpdated with no property name.
	/// </summary>
	private static Action<RiaSession, ApplicationSettings> _entityLifecycleUpdatedMethod;

	public static Action<RiaSession, ApplicationSettings> EntityLifecycleUpdatedMethod
	{
		get { return _entityLifecycleUpdatedMethod; }
		private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
	}

	public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ApplicationSettings> entityLifecycleUpdatedMethod)
	{
		ApplicationSettings.EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
	}

	public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ApplicationSettings> entityLifecycleUpdatedMethod)
	{
		ApplicationSettings.EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
	}

	public override void EntityLifecycleUpdated()
	{
		if (EntityLifecycleUpdatedMethod != null) {
			EntityLifecycleUpdatedMethod(this.RiaSession, this); 
		}
	}

	/// <summary>
	/// Runs the same UpdatedMethod chain as EntityUpdated with the given property name.
	/// </summary>
	public override void InvokeUpdatedMethods(string propertyName)
	{
		if (UpdatedMethod != null)
		{
			UpdatedMethod(this.RiaSession, this, propertyName);
		}
	}

	[DomainElementProperty()]
 public string BackstageContentDashBoardUuid
	{
		// Stored as text in ValueAsString, following the same pattern as CultureName: create on
		// first write, otherwise compare, update and notify.
		set
		{
			var value_ = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "BackstageContentDashBoardUuid");
			if (value_ == null) {
				value_ = new IDomainElementProperty();
				value_.PropertyName = "BackstageContentDashBoardUuid";
				value_.DomainElement = this.Instance;
				value_.ValueAsString = value;
				EntityUpdated("BackstageContentDashBoardUuid");
				Instance.Touch();
			}
			else if (value_.ValueAsString != value) {
				value_.ValueAsString = value;
				EntityUpdated("BackstageContentDashBoardUuid");
				Instance.Touch();
			}
		}
		get
		{
		// Missing row or null value reads as the empty string.
		var value_ = string.Empty;
		var p_ = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "BackstageContentDashBoardUuid");
		if (p_ != null && p_.ValueAsString != null) {
		value_ = p_.ValueAsString; }
		return value_; }
	}

	[DomainElementProperty()]
 public long BackstageContentKind
	{
		// Stored in ValueAsLong. A row holding null counts as different from any number, so the
		// next write always fires.
		set
		{
			var value_ = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "BackstageContentKind");
			if (value_ == null) {
				value_ = new IDomainElementProperty();
				value_.PropertyName = "BackstageContentKind";
				value_.DomainElement = this.Instance;
				value_.ValueAsLong = value;
				EntityUpdated("BackstageContentKind");
				Instance.Touch();
			}
			else if (value_.ValueAsLong != value) {
				value_.ValueAsLong = value;
				EntityUpdated("BackstageContentKind");
				Instance.Touch();
			}
		}
		get
		{
		// Reads as 0 when the row is missing or holds null, so an unset kind and kind 0 look
		// alike.
		var value_ = (Int64)0;
		var p_ = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "BackstageContentKind");
		if (p_ != null ) {
		if (p_.ValueAsLong != null) {
		value_ = p_.ValueAsLong.Value; } }
		return value_; }
	}

	[DomainElementProperty()]
 public string OpenContextUuidAfterLogin
	{
		// Stored as text in ValueAsString, with the same create-or-compare logic as the other
		// string settings.
		set
		{
			var value_ = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "OpenContextUuidAfterLogin");
			if (value_ == null) {
				value_ = new IDomainElementProperty();
				value_.PropertyName = "OpenContextUuidAfterLogin";
				value_.DomainElement = this.Instance;
				value_.ValueAsString = value;
				EntityUpdated("OpenContextUuidAfterLogin");
				Instance.Touch();
			}
			else if (value_.ValueAsString != value) {
				value_.ValueAsString = value;
				EntityUpdated("OpenContextUuidAfterLogin");
				Instance.Touch();
			}
		}
		get
		{
		// Returns the empty string when the row is missing or its value is null.
		var value_ = string.Empty;
		var p_ = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "OpenContextUuidAfterLogin");
		if (p_ != null && p_.ValueAsString != null) {
		value_ = p_.ValueAsString; }
		return value_; }
	}

	[DomainElementProperty()]
 public long OpenContextKind
	{
		// Stored in ValueAsLong. For example, setting 3 on a fresh element creates the row, fires
		// the update hooks and touches the element, and setting 3 again does nothing.
		set
		{
			var value_ = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "OpenContextKind");
			if (value_ == null) {
				value_ = new IDomainElementProperty();
				value_.PropertyName = "OpenContextKind";
				value_.DomainElement = this.Instance;
				value_.ValueAsLong = value;
				EntityUpdated("OpenContextKind");
				Instance.Touch();
			}
			else if (value_.ValueAsLong != value) {
				value_.ValueAsLong = value;
				EntityUpdated("OpenContextKind");
				Instance.Touch();
			}
		}
		get
		{
		// Reads as 0 when the row is missing or its value is null.
		var value_ = (Int64)0;
		var p_ = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "OpenContextKind");
		if (p_ != null ) {
		if (p_.ValueAsLong != null) {
		value_ = p_.ValueAsLong.Value; } }
		return value_; }
	}

}
}
