/*
 * Persistent stereotype settings entity that implements NHibernate's classic ILifecycle and
 * IValidatable itself. It tracks an id, a version whose sign encodes transient, persisted or
 * deleted state, several GUIDs, an optional color, links to a stereotype, an organization and a
 * project, and a list of description templates. The ILifecycle callbacks store the session in
 * _session and forward to the virtual OnLoad, OnSave, OnUpdate and OnDelete hooks, which fill in
 * GUIDs, validate before delete and call static handler delegates shared by all instances. The
 * three single-valued reference setters keep the other side in step through its Internal add and
 * remove methods, and OnDelete clears all three. Equality is by reference while both sides are
 * transient and by Id otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate.Classic;
using NHibernate.Engine;
using NHibernate.Proxy;
using NHibernate.Type;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities {
	[RemovableEntity(RemovableEntityKind.RemovableEntity, SemanticElementReferenceKind.ForeignKey)]
	[SemanticEntityName("StereotypeSettings")]
	public class StereotypeSettings : ILifecycle, IValidatable {

		// ---------
		// Instance variables
		// ---------
		private long _id;
		/// <summary>
		/// ILifecycle.OnDelete sets this to -1 and restores the previous value if the delete hook
		/// throws.
		/// </summary>
		private long _version;
		/// <summary>
		/// Changed only by Touch and exposed read-only through SemanticVersion.
		/// </summary>
		private int _semanticVersion;
		private Guid _cuid;
		private bool _stub;
		private Guid _uuid;
		private Nullable<long> _color;
		private Guid _ouid;
		/// <summary>
		/// This and the next two references may hold NHibernate proxies; their getters return the
		/// initialized implementation instead.
		/// </summary>
		private IStereoType _stereoType;
		private Organization _organization;
		private Project _project;
		/// <summary>
		/// Backing list for DescriptionTemplates, changed only by the two Internal methods.
		/// </summary>
		private IList<StereotypeDescriptionTemplate> _descriptionTemplates = new List<StereotypeDescriptionTemplate>();

		// ---------------
		// Protected fields
		// ---------------
		protected ISession _session;


		/// <summary>
		/// There is no setter, and Equals and GetHashCode both depend on this value.
		/// </summary>
		public virtual long Id {
			get {
				return _id;
			}
		}

		/// <summary>
		/// Use to determine if the entity has been modifed. If the value is a negative number,
		/// the entity has been deleted, if it is zero the entity is transient (new), if it is
		/// a positive number the entity has been already persisted and not changed after that
		/// or it was loaded from database.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual long Version {
			get {
				return _version;
			}
		}

		/// <summary>
		/// Increments _semanticVersion and changes no other state; it fires no update handlers.
		/// </summary>
		public virtual void Touch() {
			_semanticVersion++;
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		protected internal virtual int SemanticVersion {
			get {
				return _semanticVersion;
			}
		}

		/// <summary>
		/// Use to indicate that the entity is a stub reference (the only property that is
		/// usually loaded correctly is the Id property).
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual bool Stub {
			get { return _stub; }
			set { _stub = value; }
		}

		public virtual Nullable<long> Color {
			get { return _color; }
			set {
				_color = value;
				// Update handlers fire on every assignment, even when the value is unchanged; the
				// Cuid, Uuid and Ouid setters fire none.
				InvokeUpdatedMethods("Color");
			}
		}

		/// <value>Null value is not supported for this property.</value>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual Guid Cuid {
			get { return _cuid; }
			set {
				if (_cuid == value) {
					return;
				}
				_cuid = value;
			}
		}

		/// <value>Null value is not supported for this property.</value>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual Guid Uuid {
			get { return _uuid; }
			set { _uuid = value; }
		}

		/// <value>Null value is not supported for this property.</value>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual Guid Ouid {
			get { return _ouid; }
			set { _ouid = value; }
		}

		/// <summary>
		/// Gets or sets the value for <c>StereoType</c>.
		/// </summary>
		public virtual IStereoType StereoType {
			get {
                // Unwrapping forces a lazy load on first access, so reading this property may hit
                // the database.
                var proxy = _stereoType as INHibernateProxy;
                if (null != proxy) {
                    var lazy = proxy.HibernateLazyInitializer;
                    if (lazy.IsUninitialized) { lazy.Initialize(); }
                    return (IStereoType)lazy.GetImplementation();
                }
				return _stereoType;
			}
			set {
				// Reference comparison on the interface. When the reference changes, the old
				// stereotype is told to drop this instance before the new one is told to add it,
				// so both sides stay consistent; assigning null only detaches.
				if (_stereoType != value) {
					if (_stereoType != null) {
						_stereoType.InternalRemoveItemFromStereotypeSettings(this);
					}
					_stereoType = value;
					if (_stereoType != null) {
						_stereoType.InternalAddItemToStereotypeSettings(this);
					}
				}
			}
		}
		/// <summary>
		/// Gets the <see cref="DescriptionTemplates"/> related to current instance, in a read-only collection.
		/// </summary>
		public virtual ReadOnlyCollection<StereotypeDescriptionTemplate> DescriptionTemplates {
		get {
			// A new snapshot is built on each call with proxies unwrapped, so the caller cannot
			// change the backing list.
			IList<StereotypeDescriptionTemplate> tempList = new List<StereotypeDescriptionTemplate>();
			for (int i = 0; i < _descriptionTemplates.Count; i++) {
				StereotypeDescriptionTemplate item = _descriptionTemplates[i];
				INHibernateProxy proxy = item as INHibernateProxy;
				if (null != proxy) {
					ILazyInitializer lazy = proxy.HibernateLazyInitializer;
					if (lazy.IsUninitialized) { lazy.Initialize(); }
					item = (StereotypeDescriptionTemplate)lazy.GetImplementation();
				}
				tempList.Add(item);
			}
			return new ReadOnlyCollection<StereotypeDescriptionTemplate>(tempList);
		}
		}

		public virtual Organization Organization {
			get {
                var proxy = _organization as INHibernateProxy;
                if (null != proxy) {
                    var lazy = proxy.HibernateLazyInitializer;
                    if (lazy.IsUninitialized) { lazy.Initialize(); }
                    return (Organization)lazy.GetImplementation();
                }
				return _organization;
			}
			set {
				// With one operand cast to object, the comparison is reference equality, bypassing
				// any == operator that Organization may define.
				if (_organization != (object)value) {
					if ((object)_organization != null) {
						_organization.InternalRemoveItemFromStereotypeSettings(this);
					}
					_organization = value;
					if ((object)_organization != null) {
						_organization.InternalAddItemToStereotypeSettings(this);
					}
				}
			}
		}

		public virtual Project Project {
			get {
                var proxy = _project as INHibernateProxy;
                if (null != proxy) {
                    var lazy = proxy.HibernateLazyInitializer;
                    if (lazy.IsUninitialized) { lazy.Initialize(); }
                    return (Project)lazy.GetImplementation();
                }
				return _project;
			}
			set {
				// Same pattern as Organization: detach from the old project first, then attach to
				// the new one.
				if (_project != (object)value) {
					if ((object)_project != null) {
						_project.InternalRemoveItemFromStereotypeSettings(this);
					}
					_project = value;
					if ((object)_project != null) {
						_project.InternalAddItemToStereotypeSettings(this);
					}
				}
			}
		}

		public override bool Equals(object obj) {
			StereotypeSettings other = obj as StereotypeSettings;
			if ((object)other == null) {
				return false;
			}

			// While both are transient, equality is by reference; the object cast makes this a
			// reference check instead of recursing into operator ==.
			if (IsEntityTransient && other.IsEntityTransient) {
				return (this == (object)other);
			}

			// Otherwise Id decides: two separately loaded instances with Id 7 are equal. A
			// transient entity compared with a persisted one also falls through to this Id
			// comparison.
			return this.Id == other.Id;
		}

		public static bool operator ==(StereotypeSettings item1, StereotypeSettings item2) {
			// The object casts keep this operator from calling itself; a non-null item1 defers to
			// Equals, which returns false when item2 is null.
			if ((object)item1 == null) {
				// Null equals null, non-null doesn't equal null
				return ((object)item2 == null);
			}

			return item1.Equals(item2);
		}

		public static bool operator !=(StereotypeSettings item1, StereotypeSettings item2) {
			return !(item1 == item2);
		}

		public override int GetHashCode() {
			// The hash depends only on Id, so objects that are equal by Id hash alike; for Id 42
			// the hashed text ends in "|42". Transient instances with the same Id share a hash,
			// and Equals still tells them apart by reference.
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeSettings|" + Id.ToString()).GetHashCode();
		}

		/// <summary>
		/// Checks whether the entity is transient (new).
		/// </summary>
		public virtual bool IsEntityTransient {
			get {
				return Version == 0;
			}
		}

		/// <summary>
		/// Checks whether the entity was persisted.
		/// </summary>
		public virtual bool IsEntityPersistent {
			get {
				return Version > 0;
			}
		}

		/// <summary>
		/// Checks whether the entity is deleted.
		/// </summary>
		public virtual bool IsEntityDeleted {
			get {
				return Version < 0;
			}
		}

		void ILifecycle.OnLoad(ISession s, object id) {
			// The session is kept so that later handler calls, Validate and Remove can use it.
			if (_session != s) {
				_session = s;
			}
			OnLoad();
		}

		LifecycleVeto ILifecycle.OnSave(ISession s) {
			if (_session != s) {
				_session = s;
			}
			OnSave();
			// These callbacks never veto; a save is stopped only by an exception thrown from
			// OnSave.
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnUpdate(ISession s) {
			if (_session != s) {
				_session = s;
			}
			OnUpdate();
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnDelete(ISession s) {
			if (_session != s) {
				_session = s;
			}
			// The entity is marked deleted before OnDelete runs, so IsEntityDeleted is true during
			// it and the description template removal methods leave the list untouched.
			long previousVersion = _version;
			_version = -1;
			try {
				OnDelete();
			} catch {
				// If validation or a handler throws, the previous version is restored so a
				// rejected delete does not leave the entity marked deleted; the bare throw keeps
				// the original stack trace.
				_version = previousVersion;
				throw;
			}
			return LifecycleVeto.NoVeto;
		}

		private static Func<StereotypeSettings, ISession, string> _validationMethod;

		/// <summary>
		/// Static and shared by all instances; only the Add and Remove pairs assign it, through
		/// Interlocked.Exchange. Removing the last handler leaves null, so callers check before
		/// invoking.
		/// </summary>
		public static Func<StereotypeSettings, ISession, string> ValidationMethod {
			get { return _validationMethod; }
			private set {
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		public static void AddValidationMethod(Func<StereotypeSettings, ISession, string> validationMethod) {
			ValidationMethod = (Func<StereotypeSettings, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<StereotypeSettings, ISession, string> validationMethod) {
			ValidationMethod = (Func<StereotypeSettings, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		private static Action<ISession, StereotypeSettings> _deletedMethod;

		public static Action<ISession, StereotypeSettings> DeletedMethod {
			get { return _deletedMethod; }
			private set {
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		public static void AddDeletedMethod(Action<ISession, StereotypeSettings> deletedMethod) {
			DeletedMethod = (Action<ISession, StereotypeSettings>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<ISession, StereotypeSettings> deletedMethod) {
			DeletedMethod = (Action<ISession, StereotypeSettings>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		private static Action<ISession, StereotypeSettings, string> _updatedMethod;

		public static Action<ISession, StereotypeSettings, string> UpdatedMethod {
			get { return _updatedMethod; }
			private set {
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		public static void AddUpdatedMethod(Action<ISession, StereotypeSettings, string> updatedMethod) {
			UpdatedMethod = (Action<ISession, StereotypeSettings, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<ISession, StereotypeSettings, string> updatedMethod) {
			UpdatedMethod = (Action<ISession, StereotypeSettings, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		private static Action<ISession, StereotypeSettings> _savedMethod;

		public static Action<ISession, StereotypeSettings> SavedMethod {
			get { return _savedMethod; }
			private set {
				System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		public static void AddSavedMethod(Action<ISession, StereotypeSettings> savedMethod) {
			SavedMethod = (Action<ISession, StereotypeSettings>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<ISession, StereotypeSettings> savedMethod) {
			SavedMethod = (Action<ISession, StereotypeSettings>)Delegate.Remove(SavedMethod, savedMethod);
		}

		void IValidatable.Validate() {
			// The explicit interface member forwards to the virtual Validate, so overrides also
			// run when validation is invoked through IValidatable.
			Validate();
		}

		protected virtual void OnLoad() {
		}

		protected virtual void OnSave() {
			// Gives a new entity its identity on save. Uuid is filled before Cuid so Cuid copies
			// the fresh value: if both are empty, both end up with the same new GUID, and a Cuid
			// that is already set is kept.
			if (Uuid == Guid.Empty) {
				Uuid = Guid.NewGuid();
			}
			if (Cuid == Guid.Empty) {
				Cuid = Uuid;
			}
			// Save handlers run after the GUIDs are assigned, so they can read them.
			if (null != SavedMethod) {
				SavedMethod(_session, this);
			}
		}

		protected virtual void OnUpdate() {
		}

		protected virtual void OnDelete() {
			// Validation runs before anything changes; a failure aborts the delete before handlers
			// run or references are cleared.
			Validate();
			if (null != DeletedMethod) {
				DeletedMethod(_session, this);
			}
			// References are cleared after the delete handlers, so those handlers still see them;
			// each setter calls the old parent's InternalRemoveItemFromStereotypeSettings.
			Project = null;
			Organization = null;
			StereoType = null;
		}

		public virtual void Validate() {
			if (null != ValidationMethod) {
				string result = string.Empty;
				// Handler messages are joined with newlines in registration order, so "A" and "B"
				// give "A", a newline, then "B", and one ValidationFailure reports them all.
				foreach (Func<StereotypeSettings, ISession, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<StereotypeSettings, ISession, string>>()) {
					result = result + (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(this, _session);
				}
				if (!string.IsNullOrEmpty(result)) {
					throw new ValidationFailure(result);
				}
			}
		}

		/// <summary>Removes current instance from parent collection, and deleted it from database.</summary>
		public virtual void Remove() {
			// Transient or deleted entities are ignored. A persisted entity needs the session
			// stored by an ILifecycle callback, and if none was stored this throws.
			if (IsEntityPersistent) {
				if (_session == null) {
					throw new Exception("_session is null.");
				}
				// NHibernate then calls ILifecycle.OnDelete, which validates, runs the delete
				// handlers and detaches the references.
				_session.Delete(this);
			}
		}

		/// <summary>
		/// Adds the specified <see cref="StereotypeDescriptionTemplate"/> to current instance.
		/// </summary>
		public virtual void AddItemToDescriptionTemplates(StereotypeDescriptionTemplate item) {
			// Only the item's back-reference is assigned; this method never touches
			// _descriptionTemplates directly. A null item throws NullReferenceException.
			if (item.StereotypeSettings != this) {
				item.StereotypeSettings = this;
			}
		}

		/// <summary>
		/// Adds the specified <see cref="StereotypeDescriptionTemplate"/> to current instance. 
		/// </summary>
		protected internal virtual void InternalAddItemToDescriptionTemplates(StereotypeDescriptionTemplate item) {
			// There is no duplicate check, so the same item added twice appears twice.
			_descriptionTemplates.Add(item);
		}

		/// <summary>
		/// Removes the specified <see cref="StereotypeDescriptionTemplate"/> from current instance.
		/// </summary>
		public virtual void RemoveItemFromDescriptionTemplates(StereotypeDescriptionTemplate item) {
			// A deleted owner ignores removals, so its list keeps its contents.
			if (IsEntityDeleted) { return; }
			// A deleted item is dropped directly instead of having its back-reference cleared.
			if (item.IsEntityDeleted) {
				InternalRemoveItemFromDescriptionTemplates(item);
				return;
			}
			// The back-reference is cleared only if it still points here.
			if (item.StereotypeSettings == this) {
				item.StereotypeSettings = null;
			}
		}

		/// <summary>
		/// Removes the specified <see cref="StereotypeDescriptionTemplate"/> from current instance, unless
		/// current instance is deleted.
		/// </summary>
		protected internal virtual void InternalRemoveItemFromDescriptionTemplates(StereotypeDescriptionTemplate item) {
			if (!IsEntityDeleted) { _descriptionTemplates.Remove(item); }
		}


		/// <param name="propertyName">The name of the changed property.</param>
		public virtual void InvokeUpdatedMethods(string propertyName) {
			// The local copy keeps a concurrent removal that nulls the field between the check and
			// the call from causing a NullReferenceException.
			var updatedDelegate = UpdatedMethod;
			if (updatedDelegate != null) {
				updatedDelegate(_session, this, propertyName);
			}
		}
	}
}
