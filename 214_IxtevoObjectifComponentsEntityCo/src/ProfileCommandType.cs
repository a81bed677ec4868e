/*
 * Holds one command uuid linked to a ProfileComponent and takes part in NHibernate's classic
 * ILifecycle and IValidatable callbacks. Each callback receives the session, which is cached in
 * _session so that Validate, the static hooks and Remove can use it later. OnSave fills Uuid and
 * Cuid when they are empty and then runs the saved hooks. OnDelete marks the entity as deleted,
 * validates it, runs the deleted hooks and detaches it from its profile. The validation, saved,
 * deleted and updated hooks are static delegate chains shared by every instance, and the
 * ProfileComponent setter keeps the profile's collection in step with this side of the link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data;
using System.Threading;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Mapping;
using NHibernate.Util;
using NHibernate.Type;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities {
	/// <summary>
	/// Partial entity class.
	/// Important: This code was generated. Don't edit! Use other partial class file instead.
	/// </summary>
	[Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityNameAttribute("ProfileCommandType")]
	public class ProfileCommandType : NHibernate.Classic.IValidatable, NHibernate.Classic.ILifecycle {

		#region Properties

		/// <summary>
		/// This class only reads _id and never assigns it, so Equals and GetHashCode see whatever
		/// value was put there from outside these members.
		/// </summary>
		private long _id;

		/// <summary>
		/// Identitet i databas, ID.<br />
		/// 
		/// <b>Documentation</b><br />
		/// ID, primary key (Id Align 10).<br />
		/// 
		/// </summary>
		public virtual long Id {
			get {
				return _id;
			}
		}

		/// <summary>
		/// The sign of _version decides the entity state: 0 means transient, above 0 means
		/// persistent and below 0 means deleted. Within this class it is only written by OnDelete,
		/// which sets it to -1 and restores it if deletion fails.
		/// </summary>
		private long _version;

		/// <summary>
		/// Sekvensnr för versionshantering av objektet<br />
		/// 
		/// <b>Documentation</b><br />
		/// Sekvensnr (Align 10).<br />
		/// 
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		public virtual long Version {
			get {
				return _version;
			}
		}

		/// <summary>
		/// Sets version indicator.
		/// </summary>
		public virtual void Touch() {
			// Each call adds one, so calling it twice raises the value by two. The int wraps to
			// int.MinValue past int.MaxValue in the default unchecked context.
			_semanticVersion++;
		}

		private int _semanticVersion;

		/// <summary>
		/// Sets version indicator for semantic changes.
		/// Many semantic changes at once will only change the semantic version indicator once.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		protected internal virtual int SemanticVersion {
			get {
				return _semanticVersion;
			}
		}

		private System.Guid _uuid;

		/// <summary>
		/// Objektets unika uuid är bestående genom databas exportir<br />
		/// 
		/// <b>Documentation</b><br />
		/// Uuid (Align 32).<br />
		/// 
		/// </summary>
		public virtual System.Guid Uuid {
			get {
				return _uuid;
			}
			set {
				_uuid = value;
			}
		}

		private bool _stub;

		/// <summary>
		/// Signalerar att detta objektet ska exporteras som stub i exportfilens första avsnitt<br />
		/// 
		/// <b>Documentation</b><br />
		/// Stub.<br />
		/// 
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		public virtual bool Stub {
			get {
				return _stub;
			}
			set {
				_stub = value;
			}
		}

		private System.Guid _cuid;

		/// <summary>
		/// Identitetsgrupp<br />
		/// 
		/// <b>Documentation</b><br />
		/// Cuid (Align 32).<br />
		/// 
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
		public virtual System.Guid Cuid {
			get {
				return _cuid;
			}
			set {
				// When the value is unchanged the setter returns without writing, so it never
				// assigns a Guid equal to the current one.
				if (_cuid == value) {
					return;
				}
				_cuid = value;
			}
		}

		private System.Guid _ouid;

		/// <summary>
		/// Ouid (Align 32).<br />
		/// 
		/// <b>Documentation</b><br />
		/// unik identifierare över objektet.<br />
		/// 
		/// </summary>
		public virtual System.Guid Ouid {
			get {
				return _ouid;
			}
			set {
				_ouid = value;
			}
		}

		private System.Guid _commandUuid;

		/// <summary>
		/// Kolumn anger UUID på någon av kommandotyperna (tillagg, lookup eller ospecificerad)<br />
		/// 
		/// <b>Documentation</b><br />
		/// CommandUuid (Align 32 Given block).<br />
		/// 
		/// </summary>
		public virtual System.Guid CommandUuid {
			get {
				return _commandUuid;
			}
			set {
				_commandUuid = value;
			}
		}

		private ProfileComponent _profileComponent;

		/// <summary>
		/// Länkning till profil<br />
		/// 
		/// <b>Documentation</b><br />
		/// ProfileId.<br />
		/// 
		/// </summary>
		public virtual ProfileComponent ProfileComponent {
			get {
				// If the field holds an NHibernate lazy proxy, the getter initializes it when
				// needed and returns the underlying implementation, so callers get the real
				// ProfileComponent instead of the proxy. A plain object or null is returned
				// unchanged.
				var NHinit = _profileComponent as NHibernate.Proxy.INHibernateProxy;
				if (NHinit != null) {
					var init = NHinit.HibernateLazyInitializer;
					if (init.IsUninitialized) {
						init.Initialize();
					}
					return (ProfileComponent)init.GetImplementation();
				}
				return _profileComponent;
			}
			set {
				// The old profile drops this item before the field changes, and the new profile
				// adds it afterwards, which keeps both sides of the link consistent. Assigning the
				// same profile again does nothing, and assigning null only removes the item.
				if (_profileComponent != value) {
					if (_profileComponent != null) {
						_profileComponent.InternalRemoveItemFromProfileCommandTypes(this);
					}
					_profileComponent = value;
					if (_profileComponent != null) {
						_profileComponent.InternalAddItemToProfileCommandTypes(this);
					}
				}
			}
		}


		#endregion

		#region Public Methods

		/// <summary>
		/// Two transient entities (Version 0) are equal only when they are the same object. In
		/// every other case equality compares Id, so a transient entity with Id 0 and a persisted
		/// one with Id 5 are not equal.
		/// </summary>
		public override bool Equals(object obj) {
			ProfileCommandType item = obj as ProfileCommandType;
			if (item == null)
				return false;
			if (this.IsEntityTransient && item.IsEntityTransient)
				return ReferenceEquals(this, item);

			return Id == item.Id;
		}

		public static bool operator ==(ProfileCommandType item1, ProfileCommandType item2) {
			// The casts to object keep the null checks from calling this operator again
			// recursively.
			return (object)item1 == null ? (object)item2 == null : item1.Equals(item2);
		}

		public static bool operator !=(ProfileCommandType item1, ProfileCommandType item2) {
			return !(item1 == item2);
		}

		public override int GetHashCode() {
			// The hash depends only on Id, for example "…ProfileCommandType|7" for Id 7. Two
			// distinct transient objects with the same Id share a hash while Equals keeps them
			// apart. An entity moves to a different hash when its Id changes.
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ProfileCommandType|" + this.Id.ToString()).GetHashCode();
		}

		#endregion

		/// <summary>
		/// The same Version value drives all three state checks, so exactly one of them is true at
		/// any time.
		/// </summary>
		public virtual bool IsEntityTransient {
			get { return this.Version == 0; }
		}

		public virtual bool IsEntityPersistent {
			get { return this.Version > 0; }
		}

		public virtual bool IsEntityDeleted {
			get { return this.Version < 0; }
		}

		void NHibernate.Classic.ILifecycle.OnLoad(ISession s, object id) {
			// The session is cached only when it differs by reference, and later code reads
			// _session rather than taking the session as a parameter.
			if (!object.ReferenceEquals(_session, s))
				_session = s;
			OnLoad();
		}

		LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(ISession s) {
			if (!object.ReferenceEquals(_session, s))
				_session = s;
			OnSave();
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(ISession s) {
			if (!object.ReferenceEquals(_session, s))
				_session = s;
			OnUpdate();
			return LifecycleVeto.NoVeto;
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1101:PrefixLocalCallsWithThis", Justification = "Reviewed.")]
		LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(ISession s) {
			if (!object.ReferenceEquals(_session, s))
				_session = s;
			// _version is set to -1 before OnDelete so that IsEntityDeleted is already true inside
			// the validators and deleted hooks. If any of them throws, the old version is restored
			// and the exception is rethrown, leaving the entity in its earlier state.
			long previousVersion = _version;
			_version = -1;
			try {
				OnDelete();
			} catch {
				_version = previousVersion;
				throw;
			}
			return LifecycleVeto.NoVeto;
		}

		public static Func<ProfileCommandType, ISession, string> ValidationMethod {
			get {
				return _validationMethod;
			}
			private set {
				// The whole combined chain is swapped in one atomic exchange. Because the field is
				// static, the chain applies to every instance.
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		void NHibernate.Classic.IValidatable.Validate() {
			Validate();
		}

		protected virtual void OnLoad() {
		}

		protected virtual void OnSave() {
			// Uuid is filled first so that Cuid can default to a non-empty Uuid, and both are set
			// before the saved hooks see the entity. Values that are already set are kept.
			if (_uuid == System.Guid.Empty) {
				_uuid = System.Guid.NewGuid();
			}

			if (_cuid == System.Guid.Empty) {
				_cuid = _uuid;
			}

			if (SavedMethod != null) {
				SavedMethod(_session, this);
			}
		}

		protected virtual void OnUpdate() {
		}

		protected virtual void OnDelete() {
			// Validation runs first, so a ValidationFailure stops the delete before the hooks run
			// or the profile link is cleared.
			Validate();

			if (DeletedMethod != null) {
				DeletedMethod(_session, this);
			}

			// Force removals

			this.ProfileComponent = null;
		}

		public virtual void Validate() {
			if (ValidationMethod != null) {
				string message = string.Empty;
				// Each delegate in the chain is called on its own, because invoking the chain
				// directly would return only the last delegate's result. For example, results "A",
				// "" and "B" become "A", a newline and "B", and that text is thrown in a
				// ValidationFailure. When no validator is registered, or every result is empty,
				// the method returns normally.
				foreach (Func<ProfileCommandType, ISession, string> method in ValidationMethod.GetInvocationList().Cast<Func<ProfileCommandType, ISession, string>>()) {
					string result = method(this, _session);
					if (!string.IsNullOrEmpty(result)) {
						message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + result;
					}
				}

				if (!string.IsNullOrEmpty(message)) {
					throw new NHibernate.Classic.ValidationFailure(message);
				}
			}
		}

		/// <summary>
		/// Identifies the (current) session that loaded this entity. 
		/// May be null if the entity has been retrieved using methods other than through a session.
		/// </summary>
		protected NHibernate.ISession _session = null;

		/// <summary>
		/// Transient and deleted entities are ignored. A persistent entity needs a session cached
		/// by an earlier lifecycle callback, otherwise an exception is thrown.
		/// </summary>
		public virtual void Remove() {
			if (!IsEntityPersistent)
				return;

			if (_session == null) {
				throw new Exception("_session is null.");
			}
			_session.Delete(this);
		}

		private static Func<ProfileCommandType, ISession, string> _validationMethod;

		public static void AddValidationMethod(Func<ProfileCommandType, ISession, string> validationMethod) {
			// Combining with a null chain yields the new delegate alone, and adding the same
			// delegate twice makes it run twice.
			ValidationMethod = (Func<ProfileCommandType, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<ProfileCommandType, ISession, string> validationMethod) {
			// Delegate.Remove takes out the last matching occurrence; when there is no match the
			// chain stays unchanged.
			ValidationMethod = (Func<ProfileCommandType, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static Action<ISession, ProfileCommandType> DeletedMethod {
			get {
				return _deletedMethod;
			}
			private set {
				Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		public static void AddDeletedMethod(Action<ISession, ProfileCommandType> deletedMethod) {
			DeletedMethod = (Action<ISession, ProfileCommandType>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<ISession, ProfileCommandType> deletedMethod) {
			DeletedMethod = (Action<ISession, ProfileCommandType>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		private static Action<ISession, ProfileCommandType> _deletedMethod;

		public static Action<ISession, ProfileCommandType, string> UpdatedMethod {
			get {
				return _updatedMethod;
			}
			private set {
				Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		public static void AddUpdatedMethod(Action<ISession, ProfileCommandType, string> updatedMethod) {
			UpdatedMethod = (Action<ISession, ProfileCommandType, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<ISession, ProfileCommandType, string> updatedMethod) {
			UpdatedMethod = (Action<ISession, ProfileCommandType, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		private static Action<ISession, ProfileCommandType, string> _updatedMethod;

		public static Action<ISession, ProfileCommandType> SavedMethod {
			get {
				return _savedMethod;
			}
			private set {
				Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		public static void AddSavedMethod(Action<ISession, ProfileCommandType> savedMethod) {
			SavedMethod = (Action<ISession, ProfileCommandType>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<ISession, ProfileCommandType> savedMethod) {
			SavedMethod = (Action<ISession, ProfileCommandType>)Delegate.Remove(SavedMethod, savedMethod);
		}

		private static Action<ISession, ProfileCommandType> _savedMethod;

		public virtual void InvokeUpdatedMethods(string propertyName) {
			// No member of this class calls this method; it passes the given property name and the
			// cached session to the updated hooks, and does nothing when no hook is registered.
			UpdatedMethod?.Invoke(_session, this, propertyName);
		}

	}
}
