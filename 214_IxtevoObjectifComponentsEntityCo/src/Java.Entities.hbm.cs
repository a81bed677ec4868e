#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.EntityComponent.Entities {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using SD = System.Diagnostics;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.RiaFramework.RiaServicesNHibernate;
	using NHibernate;
	using NHibernate.Classic;
	using NHibernate.Criterion;
	using NHibernate.Proxy;
	
	
	/// <summary>
	/// A prompt with a Position number and an owning ConfigurableAiAssistant. Setting the owner
	/// also updates that owner's configured chain-of-thought collection.
	/// </summary>
	[SemanticEntityName("ConfigurableAiAssistantPrompt")]
	[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
	public  class ConfigurableAiAssistantPrompt : NHibernate.Classic.ILifecycle, NHibernate.Classic.IValidatable {
		
		private long _id;
		
		/// <summary>
		/// Its sign gives the state: 0 means transient, above 0 means persistent, below 0 means
		/// deleted. In this class it is written only by the OnDelete callback, which sets it to -1.
		/// </summary>
		private long _version;
		
		#region SemanticVersion related attributes and methods
		
		/// <summary>
		/// Separate from _version; it changes only when Touch is called.
		/// </summary>
		private int _semanticVersion;
		
		#endregion
		
		#region Uuid related attributes and methods
		private System.Guid _uuid;
		#endregion
		#region Stub related attributes and methods
		private bool _stub;
		#endregion
		
		#region Position related attributes and methods
		private long _position;
		#endregion
		
		#region Ouid related attributes and methods
		private System.Guid _ouid;
		#endregion
		
		#region Prompt related attributes and methods
		private string _prompt;
		#endregion
		
		#region Cuid related attributes and methods
		private System.Guid _cuid;
		#endregion
		
		public ConfigurableAiAssistantPrompt() {
		}

		public virtual long Id {
			get {
				return _id;
			}
		}
		
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual long Version {
			get {
				return _version;
			}
		}

		/// <summary>
		/// Raises the semantic version by one on each call. It does not affect Version or the
		/// transient/persistent checks.
		/// </summary>
		public virtual void Touch()
		{
			_semanticVersion++;
		}

		#region SemanticVersion related methods
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		protected internal virtual int SemanticVersion {
			get {
				return _semanticVersion;
			}
		}
		#endregion
		
		
		#region Uuid related methods
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual System.Guid Uuid {
			get {
				return _uuid;
			}
			// An unchanged value returns early. Unlike Prompt and Position, the GUID setters never
			// call the update hooks.
			set {
				if (_uuid == value) {
					return;
				}
				_uuid = value;
			}
		}
		#endregion
		#region Stub related methods
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual bool Stub {
			get {
				return _stub;
			}
			set {
				_stub = value;
			}
		}
		#endregion
		
		#region Position related methods
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual long Position {
			get {
				return _position;
			}
			// Calls the update hooks even when the value is unchanged, so handlers can receive
			// repeated notifications.
			set {
				_position = value;
				InvokeUpdatedMethods("Position");
			}
		}
		#endregion
		
		#region Ouid related methods
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual System.Guid Ouid {
			get {
				return _ouid;
			}
			set {
				if (_ouid == value) {
					return;
				}
				_ouid = value;
			}
		}
		#endregion
		
		#region Prompt related methods
		[LargeTextFormat("Undefined")]
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual string Prompt {
			get {
				return _prompt;
			}
			set {
				_prompt = value;
				InvokeUpdatedMethods("Prompt");
			}
		}
		#endregion
		
		#region Cuid related methods
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual System.Guid Cuid {
			get {
				return _cuid;
			}
			set {
				if (_cuid == value) {
					return;
				}
				_cuid = value;
			}
		}
		#endregion
		
		#region ConfigurableAiAssistant related methods
		private ConfigurableAiAssistant _configurableAiAssistant;
		
		/// <summary>
		/// If the field holds an uninitialized NHibernate proxy, it is loaded first and the real
		/// implementation is returned. Callers get the concrete object instead of the proxy
		/// wrapper.
		/// </summary>
		public virtual ConfigurableAiAssistant ConfigurableAiAssistant {
			get {
				var p = _configurableAiAssistant as NHibernate.Proxy.INHibernateProxy;
				if (p != null) {
					var ili = p.HibernateLazyInitializer;
					if (ili.IsUninitialized) {
						ili.Initialize();
					}
					return (ConfigurableAiAssistant)ili.GetImplementation();
				}
				return _configurableAiAssistant;
			}
			// Keeps both sides of the link in step. When the value differs, the old owner removes
			// this item before the field is replaced, and the new owner adds it afterwards.
			// Assigning null only detaches it.
			set {
				if (_configurableAiAssistant != value) {
					if (_configurableAiAssistant != null) {
						_configurableAiAssistant.InternalRemoveItemFromConfiguredChainOfThought(this);
					}
					_configurableAiAssistant = value;
					if (_configurableAiAssistant != null) {
						_configurableAiAssistant.InternalAddItemToConfiguredChainOfThought(this);
					}
				}
			}
		}
		#endregion
		
		/// <summary>
		/// When at least one side is saved or deleted, equality depends only on Id. Two unsaved
		/// prompts are equal only if they are the same instance.
		/// </summary>
		public override bool Equals(object obj) {
			var item = obj as ConfigurableAiAssistantPrompt;
			if (item == null) return false;
			if (this.IsEntityTransient && item.IsEntityTransient) return this == (object) item;//A bit strange but valid argueing that a transient object is only equal to itself, regardless of key values :)
			return (this.Id == item.Id);
		}
		
		/// <summary>
		/// Null-safe: two nulls are equal, and a null on the left never equals a non-null value.
		/// Otherwise it defers to Equals.
		/// </summary>
		public static bool operator ==(ConfigurableAiAssistantPrompt item1, ConfigurableAiAssistantPrompt item2) {
			return ReferenceEquals (item1, null) ? ReferenceEquals(item2, null) : item1.Equals(item2);
		}
		
		public static bool operator !=(ConfigurableAiAssistantPrompt item1, ConfigurableAiAssistantPrompt item2) {
			return !(item1 == item2);
		}
		
		/// <summary>
		/// Built from the type name and Id. For example, Id 42 hashes the string
		/// "Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistantPrompt|42".
		/// </summary>
		public override int GetHashCode() {
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistantPrompt" + "|" + this.Id).GetHashCode();
		}
		
		/// <summary>
		/// These three checks split on the sign of Version, so exactly one of them is true at any
		/// time.
		/// </summary>
		public virtual bool IsEntityTransient {
			get {
				return (this.Version == 0);
			}
		}
		
		public virtual bool IsEntityPersistent {
			get {
				return (this.Version > 0);
			}
		}
		
		public virtual bool IsEntityDeleted {
			get {
				return (this.Version < 0);
			}
		}
		
		/// <summary>
		/// The session is kept at every lifecycle callback. Later hook calls, Validate and Remove
		/// use the session from the most recent callback.
		/// </summary>
		void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id) {
 			if (!ReferenceEquals(_session, s)) {
 				_session = s;
 			}
			this.OnLoad();
		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
 		{
 			if (!ReferenceEquals(_session, s)) {
 				_session = s;
 			}
			this.OnSave();
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s) {
 			if (!ReferenceEquals(_session, s)) {
 				_session = s;
 			}
			this.OnUpdate();
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}

		/// <summary>
		/// Version is set to -1 before OnDelete runs, so handlers already see IsEntityDeleted as
		/// true. If validation or a handler throws, the previous version is restored and the
		/// exception goes on to NHibernate.
		/// </summary>
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s) {
 			if (!ReferenceEquals(_session, s)) {
 				_session = s;
 			}
			var previousVersion = _version;
			_version = -1;
			try {
				this.OnDelete();
			} catch {
				_version = previousVersion;
				throw;
			}
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}
		
		/// <summary>
		/// Null until a lifecycle callback has run, so hooks called on a new object get a null
		/// session.
		/// </summary>
		protected NHibernate.ISession _session;
		
		/// <summary>
		/// Method generating validation messages that will be shown for a failed validation.
		/// </summary>
		/// <returns>List of validation errors, or null if validation was successful.</returns>
		private static Func<ConfigurableAiAssistantPrompt, NHibernate.ISession, string> _validationMethod;

		public static Func<ConfigurableAiAssistantPrompt, NHibernate.ISession, string> ValidationMethod {
			get {
				return _validationMethod;
			}
			private set {
				// Delegates are immutable, so += and -= build a new combined delegate, and this
				// setter swaps it in. An invocation already running keeps the handler list it
				// started with.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		/// <summary>
		/// Adding the same handler twice makes it run twice. Each remove call takes out one
		/// occurrence.
		/// </summary>
		public static void AddValidationMethod(Func<ConfigurableAiAssistantPrompt, NHibernate.ISession, string> validationMethod) {
			ValidationMethod += validationMethod;
		}

		public static void RemoveValidationMethod(Func<ConfigurableAiAssistantPrompt, NHibernate.ISession, string> validationMethod) {
			ValidationMethod -= validationMethod;
		}
		
		private static Action<ISession, ConfigurableAiAssistantPrompt> _deletedMethod;

		public static Action<ISession, ConfigurableAiAssistantPrompt> DeletedMethod {
			get {
				return _deletedMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		public static void AddDeletedMethod(Action<ISession, ConfigurableAiAssistantPrompt> deletedMethod) {
			DeletedMethod += deletedMethod;
		}

		public static void RemoveDeletedMethod(Action<ISession, ConfigurableAiAssistantPrompt> deletedMethod) {
			DeletedMethod -= deletedMethod;
		}
		
		private static Action<ISession, ConfigurableAiAssistantPrompt> _savedMethod;

		public static Action<ISession, ConfigurableAiAssistantPrompt> SavedMethod {
			get {
				return _savedMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		public static void AddSavedMethod(Action<ISession, ConfigurableAiAssistantPrompt> savedMethod) {
			SavedMethod += savedMethod;
		}

		public static void RemoveSavedMethod(Action<ISession, ConfigurableAiAssistantPrompt> savedMethod) {
			SavedMethod -= savedMethod;
		}
		
		private static Action<ISession, ConfigurableAiAssistantPrompt, string> _updatedMethod;

		public static Action<ISession, ConfigurableAiAssistantPrompt, string> UpdatedMethod {
			get {
				return _updatedMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		public static void AddUpdatedMethod(Action<ISession, ConfigurableAiAssistantPrompt, string> updatedMethod) {
			UpdatedMethod += updatedMethod;
		}

		public static void RemoveUpdatedMethod(Action<ISession, ConfigurableAiAssistantPrompt, string> updatedMethod) {
			UpdatedMethod -= updatedMethod;
		}
		
		/// <summary>
		/// Passes the property name, such as "Prompt" or "Position", along with the captured
		/// session, which may be null.
		/// </summary>
		public virtual void InvokeUpdatedMethods(string propertyName) {
			UpdatedMethod?.Invoke(_session, this, propertyName);
		}

		void NHibernate.Classic.IValidatable.Validate() {
			this.Validate();
		}

		protected virtual void OnLoad() {
		}

		/// <summary>
		/// Fills in identifiers only when they are empty. A new prompt with both empty gets a fresh
		/// GUID G, and Cuid becomes G as well. If Cuid was already set, only Uuid is generated. The
		/// saved hooks then run with the updated values.
		/// </summary>
		protected virtual void OnSave() {
			
			if (_uuid == System.Guid.Empty) {
				_uuid = System.Guid.NewGuid();
			}
			if (_cuid == System.Guid.Empty) {
				_cuid = _uuid;
			}
			if (SavedMethod != null) {
				SavedMethod?.Invoke(this._session, this);
			}
		}

		protected virtual void OnUpdate() {
		}

		/// <summary>
		/// Validation runs first, so a failed check throws before the delete hooks run or the owner
		/// link changes. Clearing ConfigurableAiAssistant at the end removes the prompt from its
		/// owner's collection through the property setter.
		/// </summary>
		protected virtual void OnDelete() {
			this.Validate();
			if (DeletedMethod != null) {
				DeletedMethod?.Invoke(this._session, this);
			}
			this.ConfigurableAiAssistant = null;
		}
		
		public virtual void Validate() {
			if (ValidationMethod != null)
			{
				var message = string.Empty;
				// Every handler in the multicast delegate is called, not just the last one. Messages
				// are joined with a line break between them.
				foreach (Func<ConfigurableAiAssistantPrompt, NHibernate.ISession, string> method in ValidationMethod.GetInvocationList().Cast<Func<ConfigurableAiAssistantPrompt, NHibernate.ISession, string>>())
				{
					// A handler that returns null or empty adds nothing while message is still
					// empty. After text exists, it still appends a line break. Handlers returning
					// "a" and then null give "a" followed by a newline, which still throws.
					message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + method(this, _session);
				}
				if (!string.IsNullOrEmpty(message))
				{
					throw new NHibernate.Classic.ValidationFailure(message);
				}
			}
		}
		
		/// <summary>
		/// Only persistent entities are deleted. A transient or already deleted entity is silently
		/// left alone. Deletion goes through the session, which runs the OnDelete callback.
		/// </summary>
		public virtual void Remove() {
 			if (IsEntityPersistent) {
 				if (_session == null) {
 					throw new System.Exception("_session is null.");
 				}
 				_session.Delete(this);
 			}
		}
	}
	
	/// <summary>
	/// A prompt entry with a LastUsed time, held in a ConfigurableAiAssistantUserPrompts container.
	/// It follows the same lifecycle, equality and hook rules as ConfigurableAiAssistantPrompt.
	/// </summary>
	[SemanticEntityName("UserPrompt")]
	public  class UserPrompt : NHibernate.Classic.ILifecycle, NHibernate.Classic.IValidatable {
		
		private long _id;
		
		private long _version;
		
		#region SemanticVersion related attributes and methods
		
		private int _semanticVersion;
		
		#endregion
		
		#region Uuid related attributes and methods
		private System.Guid _uuid;
		#endregion
		
		#region Prompt related attributes and methods
		private string _prompt;
		#endregion
		
		#region Stub related attributes and methods
		private bool _stub;
		#endregion
		
		#region Ouid related attributes and methods
		private System.Guid _ouid;
		#endregion
		
		#region LastUsed related attributes and methods
		/// <summary>
		/// Defaults to DateTime.MinValue until it is set; nothing in this class sets it
		/// automatically.
		/// </summary>
		private System.DateTime _lastUsed;
		#endregion
		
		#region Cuid related attributes and methods
		private System.Guid _cuid;
		#endregion
		
		public UserPrompt() {
		}

		public virtual long Id {
			get {
				return _id;
			}
		}
		
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual long Version {
			get {
				return _version;
			}
		}

		public virtual void Touch()
		{
			_semanticVersion++;
		}

		#region SemanticVersion related methods
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		protected internal virtual int SemanticVersion {
			get {
				return _semanticVersion;
			}
		}
		#endregion
		
		
		#region Uuid related methods
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual System.Guid Uuid {
			get {
				return _uuid;
			}
			set {
				if (_uuid == value) {
					return;
				}
				_uuid = value;
			}
		}
		#endregion
		#region Prompt related methods
		[LargeTextFormat("Undefined")]
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual string Prompt {
			get {
				return _prompt;
			}
			set {
				_prompt = value;
				InvokeUpdatedMethods("Prompt");
			}
		}
		#endregion
		#region Stub related methods
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public virtual bool Stub {
			get {
				return _stub;
			}
			set {
				_stub = value;
			}
		}
		#endregion
		
		#region Ouid related methods
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual System.Guid Ouid {
			get {
				return _ouid;
			}
			set {
				if (_ouid == value) {
					return;
				}
				_ouid = value;
			}
		}
		#endregion
		
		#region LastUsed related methods
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual System.DateTime LastUsed {
			get {
				return _lastUsed;
			}
			// Each assignment calls the update hooks with "LastUsed", even if the time is
			// unchanged.
			set {
				_lastUsed = value;
				InvokeUpdatedMethods("LastUsed");
			}
		}
		#endregion
		
		#region Cuid related methods
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual System.Guid Cuid {
			get {
				return _cuid;
			}
			set {
				if (_cuid == value) {
					return;
				}
				_cuid = value;
			}
		}
		#endregion
		
		#region Container related methods
		private ConfigurableAiAssistantUserPrompts _container;
		
		/// <summary>
		/// Unwraps an NHibernate proxy, loading it first if needed, so the container returned is
		/// the real instance.
		/// </summary>
		public virtual ConfigurableAiAssistantUserPrompts Container {
			get {
				var p = _container as NHibernate.Proxy.INHibernateProxy;
				if (p != null) {
					var ili = p.HibernateLazyInitializer;
					if (ili.IsUninitialized) {
						ili.Initialize();
					}
					return (ConfigurableAiAssistantUserPrompts)ili.GetImplementation();
				}
				return _container;
			}
			// Moves the prompt between containers. The old container drops it from its user
			// prompts before the field changes, and the new one adds it after. Setting the same
			// container again does nothing.
			set {
				if (this._container != value) {
					if (this._container != null) {
						_container.InternalRemoveItemFromUserPrompts(this);
					}
					_container = value;
					if (this._container != null) {
						_container.InternalAddItemToUserPrompts(this);
					}
				}
			}
		}
		#endregion
		
		public override bool Equals(object obj) {
			var item = obj as UserPrompt;
			if (item == null) return false;
			if (this.IsEntityTransient && item.IsEntityTransient) return this == (object) item;//A bit strange but valid argueing that a transient object is only equal to itself, regardless of key values :)
			return (this.Id == item.Id);
		}
		
		public static bool operator ==(UserPrompt item1, UserPrompt item2) {
			return ReferenceEquals (item1, null) ? ReferenceEquals(item2, null) : item1.Equals(item2);
		}
		
		public static bool operator !=(UserPrompt item1, UserPrompt item2) {
			return !(item1 == item2);
		}
		
		/// <summary>
		/// Id 7, for example, hashes
		/// "Ixtevo.Objectif.Components.EntityComponent.Entities.UserPrompt|7". An unsaved prompt
		/// hashes with whatever Id it holds at that moment.
		/// </summary>
		public override int GetHashCode() {
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.UserPrompt" + "|" + this.Id).GetHashCode();
		}
		
		public virtual bool IsEntityTransient {
			get {
				return (this.Version == 0);
			}
		}
		
		public virtual bool IsEntityPersistent {
			get {
				return (this.Version > 0);
			}
		}
		
		public virtual bool IsEntityDeleted {
			get {
				return (this.Version < 0);
			}
		}
		
		void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id) {
 			if (!ReferenceEquals(_session, s)) {
 				_session = s;
 			}
			this.OnLoad();
		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
 		{
 			if (!ReferenceEquals(_session, s)) {
 				_session = s;
 			}
			this.OnSave();
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s) {
 			if (!ReferenceEquals(_session, s)) {
 				_session = s;
 			}
			this.OnUpdate();
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}

		/// <summary>
		/// Marks the prompt deleted (version -1) while OnDelete runs. Any exception restores the
		/// earlier version and is rethrown, which leaves the object in its old state.
		/// </summary>
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s) {
 			if (!ReferenceEquals(_session, s)) {
 				_session = s;
 			}
			var previousVersion = _version;
			_version = -1;
			try {
				this.OnDelete();
			} catch {
				_version = previousVersion;
				throw;
			}
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}
		
		/// <summary>
		/// Set only by the lifecycle callbacks. Remove throws if it is still null for a persistent
		/// prompt.
		/// </summary>
		protected NHibernate.ISession _session;
		
		/// <summary>
		/// Method generating validation messages that will be shown for a failed validation.
		/// </summary>
		/// <returns>List of validation errors, or null if validation was successful.</returns>
		private static Func<UserPrompt, NHibernate.ISession, string> _validationMethod;

		public static Func<UserPrompt, NHibernate.ISession, string> ValidationMethod {
			get {
				return _validationMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		public static void AddValidationMethod(Func<UserPrompt, NHibernate.ISession, string> validationMethod) {
			ValidationMethod += validationMethod;
		}

		public static void RemoveValidationMethod(Func<UserPrompt, NHibernate.ISession, string> validationMethod) {
			ValidationMethod -= validationMethod;
		}
		
		private static Action<ISession, UserPrompt> _deletedMethod;

		public static Action<ISession, UserPrompt> DeletedMethod {
			get {
				return _deletedMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		public static void AddDeletedMethod(Action<ISession, UserPrompt> deletedMethod) {
			DeletedMethod += deletedMethod;
		}

		public static void RemoveDeletedMethod(Action<ISession, UserPrompt> deletedMethod) {
			DeletedMethod -= deletedMethod;
		}
		
		private static Action<ISession, UserPrompt> _savedMethod;

		public static Action<ISession, UserPrompt> SavedMethod {
			get {
				return _savedMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		public static void AddSavedMethod(Action<ISession, UserPrompt> savedMethod) {
			SavedMethod += savedMethod;
		}

		public static void RemoveSavedMethod(Action<ISession, UserPrompt> savedMethod) {
			SavedMethod -= savedMethod;
		}
		
		private static Action<ISession, UserPrompt, string> _updatedMethod;

		public static Action<ISession, UserPrompt, string> UpdatedMethod {
			get {
				return _updatedMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		public static void AddUpdatedMethod(Action<ISession, UserPrompt, string> updatedMethod) {
			UpdatedMethod += updatedMethod;
		}

		public static void RemoveUpdatedMethod(Action<ISession, UserPrompt, string> updatedMethod) {
			UpdatedMethod -= updatedMethod;
		}
		
		public virtual void InvokeUpdatedMethods(string propertyName) {
			UpdatedMethod?.Invoke(_session, this, propertyName);
		}

		void NHibernate.Classic.IValidatable.Validate() {
			this.Validate();
		}

		protected virtual void OnLoad() {
		}

		/// <summary>
		/// Generates Uuid only when it is empty and copies it into an empty Cuid. A Cuid that was
		/// already assigned is kept. Registered saved hooks run after both values are settled.
		/// </summary>
		protected virtual void OnSave() {
			
			if (_uuid == System.Guid.Empty) {
				_uuid = System.Guid.NewGuid();
			}
			if (_cuid == System.Guid.Empty) {
				_cuid = _uuid;
			}
			if (SavedMethod != null) {
				SavedMethod?.Invoke(this._session, this);
			}
		}

		protected virtual void OnUpdate() {
		}

		/// <summary>
		/// The order matters: validation can stop the delete, the deleted hooks run next, and
		/// clearing Container last detaches the prompt from its container's user prompts.
		/// </summary>
		protected virtual void OnDelete() {
			this.Validate();
			if (DeletedMethod != null) {
				DeletedMethod?.Invoke(this._session, this);
			}
			this.Container = null;
		}
		
		public virtual void Validate() {
			if (ValidationMethod != null)
			{
				var message = string.Empty;
				// All handlers run. Messages are joined with a line break between them,
				// and any non-empty text throws.
				foreach (Func<UserPrompt, NHibernate.ISession, string> method in ValidationMethod.GetInvocationList().Cast<Func<UserPrompt, NHibernate.ISession, string>>())
				{
					// A null result counts as empty text, but only before the first message. After
					// that, each handler adds a line break, even when it returns nothing.
					message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + method(this, _session);
				}
				if (!string.IsNullOrEmpty(message))
				{
					throw new NHibernate.Classic.ValidationFailure(message);
				}
			}
		}
		
		/// <summary>
		/// Does nothing unless Version is positive. A persistent prompt needs a captured session,
		/// or this throws before any delete is attempted.
		/// </summary>
		public virtual void Remove() {
 			if (IsEntityPersistent) {
 				if (_session == null) {
 					throw new System.Exception("_session is null.");
 				}
 				_session.Delete(this);
 			}
		}
	}
}

#pragma warning restore 1591
