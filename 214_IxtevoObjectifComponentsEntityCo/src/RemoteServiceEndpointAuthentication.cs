/*
 * Extends RemoteServiceAuthentication with an endpoint URL and a list of RemoteProject items, and
 * lets other code hook into it through four static multicast delegates shared by every instance of
 * this type. Handlers are registered and unregistered with the Add and Remove pairs; OnSave,
 * OnDelete, Validate and InvokeUpdatedMethods call them with the session held in _session. Setting
 * ServiceEndpointUrl goes through InvokeUpdatedMethods, which runs this type's update handlers
 * before the base implementation. The project list changes only through the Internal add and
 * remove methods, while the public ones work by setting or clearing the item's
 * ServiceAuthentication.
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
	[SemanticEntityNameAttribute("RemoteServiceEndpointAuthentication")]
	public class RemoteServiceEndpointAuthentication : RemoteServiceAuthentication {
        /// <summary>
        /// Backing list for ExtProjectReferences; it may hold NHibernate proxies, which the getter
        /// unwraps. The list object is never replaced, and only the two Internal methods change its
        /// contents.
        /// </summary>
        private IList<RemoteProject> _extProjectReferences = new List<RemoteProject>();

		// ----------------------------
        // Private instance variables
		// ----------------------------
		private string _serviceEndpointUrl;

		// --------------
        // Public properties
		// --------------
		/// <summary>Gets or sets the value of property 'ServiceEndpointUrl'.</summary>
		public virtual string ServiceEndpointUrl {
			get { return _serviceEndpointUrl; }
			set {
				_serviceEndpointUrl = value;
				// Update handlers fire on every assignment, even when the new URL equals the old
				// one.
				InvokeUpdatedMethods("ServiceEndpointUrl");
			}
		}

		/// <summary>
		/// Gets the <see cref="ExtProjectReferences"/> related to current instance, in a read-only collection.
		/// </summary>
		public virtual ReadOnlyCollection<RemoteProject> ExtProjectReferences {
		get {
			// A fresh copy is built on each call, so callers get a snapshot that cannot change the
			// backing list and does not reflect later additions or removals.
			IList<RemoteProject> tempList = new List<RemoteProject>();
			for (int i = 0; i < _extProjectReferences.Count; i++) {
				RemoteProject item = _extProjectReferences[i];
				INHibernateProxy proxy = item as INHibernateProxy;
				if (null != proxy) {
					ILazyInitializer lazy = proxy.HibernateLazyInitializer;
					// An uninitialized proxy is loaded here, which may query the database through
					// its session, so reading this property can cost one load per unloaded item.
					if (lazy.IsUninitialized) { lazy.Initialize(); }
					item = (RemoteProject)lazy.GetImplementation();
				}
				tempList.Add(item);
			}
			return new ReadOnlyCollection<RemoteProject>(tempList);
		}
		}


		// -----------------------------
		// Public methods
		// -----------------------------
		private static Func<RemoteServiceEndpointAuthentication, ISession, string> _validationMethod;

		/// <summary>
		/// Static, so handlers apply to every instance. The private setter swaps the field with
		/// Interlocked.Exchange, and only the Add and Remove methods assign it. Delegate.Combine
		/// with a null current value yields just the new handler, and Delegate.Remove of the last
		/// handler yields null, which is why callers check for null before invoking.
		/// </summary>
		public static Func<RemoteServiceEndpointAuthentication, ISession, string> ValidationMethod {
			get { return _validationMethod; }
			private set {
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		public static void AddValidationMethod(Func<RemoteServiceEndpointAuthentication, ISession, string> validationMethod) {
			ValidationMethod = (Func<RemoteServiceEndpointAuthentication, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RemoteServiceEndpointAuthentication, ISession, string> validationMethod) {
			ValidationMethod = (Func<RemoteServiceEndpointAuthentication, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		private static Action<ISession, RemoteServiceEndpointAuthentication> _deletedMethod;

		public static Action<ISession, RemoteServiceEndpointAuthentication> DeletedMethod {
			get { return _deletedMethod; }
			private set {
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		public static void AddDeletedMethod(Action<ISession, RemoteServiceEndpointAuthentication> deletedMethod) {
			DeletedMethod = (Action<ISession, RemoteServiceEndpointAuthentication>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<ISession, RemoteServiceEndpointAuthentication> deletedMethod) {
			DeletedMethod = (Action<ISession, RemoteServiceEndpointAuthentication>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		private static Action<ISession, RemoteServiceEndpointAuthentication, string> _updatedMethod;

		/// <summary>
		/// Called by InvokeUpdatedMethods with the changed property's name, for example
		/// "ServiceEndpointUrl".
		/// </summary>
		public static Action<ISession, RemoteServiceEndpointAuthentication, string> UpdatedMethod {
			get { return _updatedMethod; }
			private set {
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		public static void AddUpdatedMethod(Action<ISession, RemoteServiceEndpointAuthentication, string> updatedMethod) {
			UpdatedMethod = (Action<ISession, RemoteServiceEndpointAuthentication, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<ISession, RemoteServiceEndpointAuthentication, string> updatedMethod) {
			UpdatedMethod = (Action<ISession, RemoteServiceEndpointAuthentication, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		private static Action<ISession, RemoteServiceEndpointAuthentication> _savedMethod;

		public static Action<ISession, RemoteServiceEndpointAuthentication> SavedMethod {
			get { return _savedMethod; }
			private set {
				System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		public static void AddSavedMethod(Action<ISession, RemoteServiceEndpointAuthentication> savedMethod) {
			SavedMethod = (Action<ISession, RemoteServiceEndpointAuthentication>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<ISession, RemoteServiceEndpointAuthentication> savedMethod) {
			SavedMethod = (Action<ISession, RemoteServiceEndpointAuthentication>)Delegate.Remove(SavedMethod, savedMethod);
		}


		// -------------------------------
        // NHibernate callbacks
		// -------------------------------
		/// <summary>
		/// No automatical lock.
		/// </summary>
		protected override void OnLoad() {
			base.OnLoad();
		}

		/// <summary>
		/// No automatical lock.
		/// </summary>
		protected override void OnSave() {
			base.OnSave();
			// Save handlers run after base.OnSave, so they see any state the base hook has set.
			if (null != SavedMethod) {
				SavedMethod(_session, this);
			}
		}

		/// <summary>
		/// No automatical lock.
		/// </summary>
		protected override void OnUpdate() {
			base.OnUpdate();
		}

		protected override void OnDelete() {
			// Delete handlers run before base.OnDelete, the reverse of the order used in OnSave.
			if (null != DeletedMethod) {
				DeletedMethod(_session, this);
			}
			base.OnDelete();
		}

		/// <summary>
		/// No automatical lock.
		/// </summary>
		public override void Validate() {
			// Base validation runs first; if it throws, none of the handlers below are called.
			base.Validate();
			if (null != ValidationMethod) {
				string result = string.Empty;
				// Handlers are called in registration order and their messages are joined with
				// newlines: handlers returning "A" and "B" give "A", a newline, then "B". A null
				// or empty return adds nothing while result is still empty.
				foreach (Func<RemoteServiceEndpointAuthentication, ISession, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<RemoteServiceEndpointAuthentication, ISession, string>>()) {
					result = result + (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(this, _session);
				}
				// Any non-empty combined text fails validation with one ValidationFailure that
				// carries every message.
				if (!string.IsNullOrEmpty(result)) {
					throw new ValidationFailure(result);
				}
			}
		}


		/// <summary>
		/// Adds the specified <see cref="RemoteProject"/> to current instance.
		/// </summary>
		public virtual void AddItemToExtProjectReferences(RemoteProject item) {
			// Only the item's back-reference is assigned; this method never touches
			// _extProjectReferences directly. A null item throws NullReferenceException.
			if (item.ServiceAuthentication != this) {
				item.ServiceAuthentication = this;
			}
		}

		/// <summary>
		/// Adds the specified <see cref="RemoteProject"/> to current instance. 
		/// </summary>
		protected internal virtual void InternalAddItemToExtProjectReferences(RemoteProject item) {
			// There is no duplicate check: adding the same item twice leaves two entries, and one
			// removal takes out only the first.
			_extProjectReferences.Add(item);
		}

		/// <summary>
		/// Removes the specified <see cref="RemoteProject"/> from current instance.
		/// </summary>
		public virtual void RemoveItemFromExtProjectReferences(RemoteProject item) {
			// A deleted owner ignores removals, so its list keeps its contents during and after
			// delete.
			if (IsEntityDeleted) { return; }
			// A deleted item is dropped from the list directly instead of having its
			// back-reference cleared.
			if (item.IsEntityDeleted) {
				InternalRemoveItemFromExtProjectReferences(item);
				return;
			}
			// The back-reference is cleared only if it points here, so an item already attached to
			// another owner is left alone.
			if (item.ServiceAuthentication == this) {
				item.ServiceAuthentication = null;
			}
		}

		/// <summary>
		/// Removes the specified <see cref="RemoteProject"/> from current instance, unless
		/// current instance is deleted.
		/// </summary>
		protected internal virtual void InternalRemoveItemFromExtProjectReferences(RemoteProject item) {
			if (!IsEntityDeleted) { _extProjectReferences.Remove(item); }
		}

		public override void InvokeUpdatedMethods(string propertyName) {
			// Copied to a local so that a concurrent RemoveUpdatedMethod that nulls the field
			// between the check and the call cannot cause a NullReferenceException.
			var updatedDelegate = UpdatedMethod;
			if (updatedDelegate != null) {
				updatedDelegate(_session, this, propertyName);
			}
			base.InvokeUpdatedMethods(propertyName);
		}
	}
}
