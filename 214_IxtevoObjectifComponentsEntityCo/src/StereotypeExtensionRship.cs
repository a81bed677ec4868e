/*
 * Models a persisted link record between one stereo type and one Extension, using NHibernate's
 * classic lifecycle and validation callbacks. NHibernate calls the explicit ILifecycle methods,
 * which store the session and forward to protected hooks. Saving fills in a missing Uuid and Cuid,
 * and deleting validates, runs delete handlers and detaches both ends. Version encodes state (0
 * transient, positive persistent, negative deleted), while Equals and GetHashCode rely on Id.
 */
using System;
using System.Linq;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Linq;
using NHibernate.Proxy;
using NHibernate.Criterion;
using NHibernate.Engine;
using Ixtevo.RiaFramework.RiaEntityAttributes;
namespace Ixtevo.Objectif.Components.EntityComponent.Entities {
	[SemanticEntityName("StereoTypeExtensionRship")]
	public class StereotypeExtensionRship : ILifecycle , IValidatable {
		private long _id;
		/// <summary>
		/// Drives IsEntityTransient, IsEntityPersistent and IsEntityDeleted; OnDelete sets it to -1
		/// and restores it only if the delete hooks throw.
		/// </summary>
		private long _version;
		private int _semanticVersion;
		private Guid _uuid;
		private bool _stub;
		private Guid _cuid;
		private Guid _ouid;
		private IStereoType _stereoType;
		private Extension _extension;
		protected ISession _session;
		public StereotypeExtensionRship() {}
		public virtual long Id { get { return _id; } }
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual long Version { get { return _version; } }
		/// <summary>
		/// Only bumps the in-memory counter, which is separate from Version.
		/// </summary>
		public virtual void Touch() {
			_semanticVersion++;
		}
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		protected internal virtual int SemanticVersion { get { return _semanticVersion; } }
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual Guid Uuid {
			get { return _uuid; }
			set { _uuid = value; }
		}
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual bool Stub {
			get { return _stub; }
			set { _stub = value; }
		}
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual Guid Cuid {
			get { return _cuid; }
			set {
				// Assigning the value already held returns early.
				if (_cuid == value) {
					return;
				}
				_cuid = value;
			}
		}
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual Guid Ouid {
			get { return _ouid; }
			set { _ouid = value; }
		}
		public virtual IStereoType StereoType {
			get {
				// Resolves a proxy to the loaded object; the field keeps holding the proxy.
				INHibernateProxy proxy = _stereoType as INHibernateProxy;
				if (proxy != null) {
					ILazyInitializer initializer = proxy.HibernateLazyInitializer;
					if (initializer.IsUninitialized) {
						initializer.Initialize();
					}
					return (IStereoType)initializer.GetImplementation();
				}
				return _stereoType;
			}
			set {
				// Removes this link from the old stereo type's collection and adds it to the new
				// one; the inequality check prevents adding it twice.
				if (_stereoType != value) {
					if (_stereoType != null) {
						_stereoType.InternalRemoveItemFromStereoTypeExtensionRships(this);
					}
					_stereoType = value;
					if (_stereoType != null) {
						_stereoType.InternalAddItemToStereoTypeExtensionRships(this);
					}
				}
			}
		}
		public virtual Extension Extension {
			get {
				INHibernateProxy proxy = _extension as INHibernateProxy;
				if (proxy != null) {
					ILazyInitializer initializer = proxy.HibernateLazyInitializer;
					if (initializer.IsUninitialized) {
						initializer.Initialize();
					}
					return (Extension)initializer.GetImplementation();
				}
				return _extension;
			}
			set {
				// Same two-sided update as StereoType, against the Extension's collection.
				if (_extension != value) {
					if (_extension != null) {
						_extension.InternalRemoveItemFromStereoTypeExtensionRships(this);
					}
					_extension = value;
					if (_extension != null) {
						_extension.InternalAddItemToStereoTypeExtensionRships(this);
					}
				}
			}
		}
		public override bool Equals(object obj) {
			var t = obj as StereotypeExtensionRship;
			if (t == null) {
				return false;
			}
			// Two unsaved instances compare by reference only; in every other case equality rests
			// on Id alone.
			if (IsEntityTransient && t.IsEntityTransient) {
				return ReferenceEquals(this, t);
			}
			return Id == t.Id;
		}
		public static bool operator ==(StereotypeExtensionRship item1, StereotypeExtensionRship item2) {
			// Casting to object keeps the null checks from recursing into this operator; two nulls
			// are equal, while a null and a non-null are not.
			if ((object)item1 != null) {
				return item1.Equals(item2);
			} else {
				return ((object)item2 == null);
			}
		}
		public static bool operator !=(StereotypeExtensionRship item1, StereotypeExtensionRship item2) {
			return !(item1 == item2);
		}
		public override int GetHashCode() {
			// The hash depends only on Id, so instances equal by Id hash alike; the type name is
			// mixed into the hashed string.
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeExtensionRship|" + Id.ToString()).GetHashCode();
		}
		public virtual bool IsEntityTransient { get { return Version == 0; } }
		public virtual bool IsEntityPersistent { get { return Version > 0; } }
		public virtual bool IsEntityDeleted { get { return Version < 0; } }
		void NHibernate.Classic.ILifecycle.OnLoad(ISession s, object id) {
			// Each lifecycle entry point first stores the session NHibernate passes in, for use by
			// hooks, Validate and Remove; none of them vetoes.
			if (_session != s) {
				_session = s;
			}
			OnLoad();
		}
		LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(ISession s) {
			if (_session != s) {
				_session = s;
			}
			OnSave();
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}
		LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(ISession s) {
			if (_session != s) {
				_session = s;
			}
			OnUpdate();
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}
		LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(ISession s) {
			if (_session != s) {
				_session = s;
			}
			// Version is set to -1 before the hooks run, so IsEntityDeleted is true inside them.
			// If they throw, for example from Validate, the old version is restored and the
			// exception is rethrown.
			long previousVersion = _version;
			_version = -1; // Since version becomes -1 when persistent entity is deleted
			try {
				OnDelete();
			} catch {
				_version = previousVersion;
				throw;
			}
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}
		private static Func<StereotypeExtensionRship, ISession, string> _validationMethod;
		public static Func<StereotypeExtensionRship, ISession, string> ValidationMethod {
			get {
				return _validationMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange<Func<StereotypeExtensionRship, ISession, string>>(ref _validationMethod, value);
			}
		}
		public static void AddValidationMethod(Func<StereotypeExtensionRship, ISession, string> validationMethod) {
			ValidationMethod += validationMethod;
		}
		public static void RemoveValidationMethod(Func<StereotypeExtensionRship, ISession, string> validationMethod) {
			ValidationMethod -= validationMethod;
		}
		private static Action<ISession, StereotypeExtensionRship> _deletedMethod;
		public static Action<ISession, StereotypeExtensionRship> DeletedMethod {
			get {
				return _deletedMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange<Action<ISession, StereotypeExtensionRship>>(ref _deletedMethod, value);
			}
		}
		public static void AddDeletedMethod(Action<ISession, StereotypeExtensionRship> deletedMethod) {
			DeletedMethod += deletedMethod;
		}
		public static void RemoveDeletedMethod(Action<ISession, StereotypeExtensionRship> deletedMethod) {
			DeletedMethod -= deletedMethod;
		}
		private static Action<ISession, StereotypeExtensionRship, string> _updatedMethod;
		public static Action<ISession, StereotypeExtensionRship, string> UpdatedMethod {
			get {
				return _updatedMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange<Action<ISession, StereotypeExtensionRship, string>>(ref _updatedMethod, value);
			}
		}
		public static void AddUpdatedMethod(Action<ISession, StereotypeExtensionRship, string> updatedMethod) {
			UpdatedMethod += updatedMethod;
		}
		public static void RemoveUpdatedMethod(Action<ISession, StereotypeExtensionRship, string> updatedMethod) {
			UpdatedMethod -= updatedMethod;
		}
		private static Action<ISession, StereotypeExtensionRship> _savedMethod;
		public static Action<ISession, StereotypeExtensionRship> SavedMethod {
			get {
				return _savedMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange<Action<ISession, StereotypeExtensionRship>>(ref _savedMethod, value);
			}
		}
		public static void AddSavedMethod(Action<ISession, StereotypeExtensionRship> savedMethod) {
			SavedMethod += savedMethod;
		}
		public static void RemoveSavedMethod(Action<ISession, StereotypeExtensionRship> savedMethod) {
			SavedMethod -= savedMethod;
		}
		/// <summary>
		/// NHibernate's IValidatable call is routed to the public virtual Validate.
		/// </summary>
		void NHibernate.Classic.IValidatable.Validate() {
			Validate();
		}
		protected virtual void OnLoad() {}
		protected virtual void OnSave() {
			// A new Uuid is generated only if none was set, and Cuid then defaults to it; both
			// happen before the saved hooks, so handlers see the final values.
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
		protected virtual void OnUpdate() {}
		protected virtual void OnDelete() {
			// Validation runs first, so a failing check throws before any delete handler runs or
			// links are cleared. Clearing Extension and StereoType afterwards removes this link
			// from both owners' collections.
			Validate();
			if (DeletedMethod != null) {
				DeletedMethod(_session, this);
			}
			Extension = null;
			this.StereoType = null;
		}
		public virtual void Validate() {
			if (ValidationMethod!= null) {
				string errors = string.Empty;
				// Each handler is called separately and its result appended, with a newline
				// inserted once errors is non-empty, as in ExtensionSchema.Validate.
				foreach (var temp in ValidationMethod.GetInvocationList().Cast<Func<StereotypeExtensionRship, ISession, string>>()) {
					errors += (string.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + temp(this, _session);
				}
				if (!string.IsNullOrEmpty(errors)) {
					throw new ValidationFailure(errors);
				}
			}
		}
		public virtual void Remove() {
			// Only persistent instances are deleted; transient or already deleted ones are
			// ignored, and a persistent instance without a session throws instead.
			if (IsEntityPersistent) {
				if (_session == null) { throw new System.Exception("_session is null."); }
				_session.Delete(this);
			}
		}
		public virtual void InvokeUpdatedMethods(string propertyName)
		{
			// Unlike ExtensionSchema, no base method is called after the handlers.
			UpdatedMethod?.Invoke(_session, this, propertyName);
		}
	}
}
