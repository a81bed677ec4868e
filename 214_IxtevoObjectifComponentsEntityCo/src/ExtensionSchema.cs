/*
 * Defines a persisted schema entity with two-way links to Extension and ConfigurableAiAssistant
 * objects (as request, request-context or response schema), to one context stereo type and to an
 * owning package. Each list of linked objects is changed only by the Internal... methods. The
 * public Add and Remove methods set or clear the back-reference on the other object. Collection
 * getters return read-only snapshots in which NHibernate proxies are replaced by the real objects.
 * Static, class-wide delegate hooks run on save, delete, validation and every property change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Linq;
using NHibernate.Proxy;
using NHibernate.Criterion;
using NHibernate.Classic;
using System.Data;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities {
	[SemanticEntityName("ExtensionSchema")]
	[AllowedCopyMoveAction(CopyMoveAction.None|CopyMoveAction.Copy, false)]
	public class ExtensionSchema : IElement{
		public ExtensionSchema() : base() {}
		/// <summary>
		/// Backing lists for the two Extension collections; they start empty and are only changed
		/// by the InternalAdd.../InternalRemove... methods below.
		/// </summary>
		private System.Collections.Generic.IList<Extension> _responseSchemaExtensions = new System.Collections.Generic.List<Extension>();
		private System.Collections.Generic.IList<Extension> _requestSchemaExtensions = new System.Collections.Generic.List<Extension>();
		private string _entityOrWrapperType;
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual string EntityOrWrapperType {
			get { return _entityOrWrapperType; }
			// The field is assigned before InvokeUpdatedMethods so update handlers read the new
			// value; Schema and Description keep the same order.
			set { 
				_entityOrWrapperType = value;
				InvokeUpdatedMethods("EntityOrWrapperType");
			}
		}
		private string _schema;
		[LargeTextFormat("Undefined")]
		public virtual string Schema {
			get { return _schema; }
			set { 
				_schema = value;
				InvokeUpdatedMethods("Schema");
			}
		}
		/// <summary>
		/// Builds a new list on every call: each element that is an NHibernate proxy is initialized
		/// (which may load it through its session) and replaced by the real object, so callers
		/// never receive a proxy. The result is a read-only snapshot; later adds or removes do not
		/// appear in it.
		/// </summary>
		public virtual ReadOnlyCollection<Extension> ResponseSchemaExtensions { get {
			IList<Extension> list = new List<Extension>();
			for (int i = 0; i < _responseSchemaExtensions.Count; i++) {
				Extension item = _responseSchemaExtensions[i];
				if (item is INHibernateProxy)
				{
					ILazyInitializer initializer = ((INHibernateProxy)item).HibernateLazyInitializer;
					if (initializer.IsUninitialized) {
						initializer.Initialize();
					}
					item = (Extension)initializer.GetImplementation();
				}
				list.Add(item);
			}
			return new ReadOnlyCollection<Extension>(list); } }
		/// <summary>
		/// Same snapshot-and-unproxy logic as ResponseSchemaExtensions, applied to the request
		/// list.
		/// </summary>
		public virtual ReadOnlyCollection<Extension> RequestSchemaExtensions { get {
			IList<Extension> list = new List<Extension>();
			for (int i = 0; i < _requestSchemaExtensions.Count; i++) {
				Extension item = _requestSchemaExtensions[i];
				if (item is INHibernateProxy)
				{
					ILazyInitializer initializer = ((INHibernateProxy)item).HibernateLazyInitializer;
					if (initializer.IsUninitialized) {
						initializer.Initialize();
					}
					item = (Extension)initializer.GetImplementation();
				}
				list.Add(item);
			}
			return new ReadOnlyCollection<Extension>(list); } }
		private IStereoType _contextStereoType;
		public virtual IStereoType ContextStereoType {
			get {
				// Returns the unproxied stereo type so type checks on the result see the real
				// object; the field itself keeps holding the proxy.
				INHibernateProxy proxy = _contextStereoType as INHibernateProxy;
				if (proxy != null) {
					ILazyInitializer initializer = proxy.HibernateLazyInitializer;
					if (initializer.IsUninitialized) {
						initializer.Initialize();
					}
					return (IStereoType)initializer.GetImplementation();
				}
				return _contextStereoType;
			}
			set {
				// Keeps both sides in step: the old stereo type drops this schema from its
				// collection and the new one adds it. The inequality check stops a repeated
				// assignment of the same object from adding this schema twice, and assigning null
				// only detaches.
				if (_contextStereoType != value) {
					if (_contextStereoType != null) {
						_contextStereoType.InternalRemoveItemFromExtensionSchemas(this);
					}
					_contextStereoType = value;
					if (_contextStereoType != null) {
						_contextStereoType.InternalAddItemToExtensionSchemas(this);
					}
				}
			}
		}
		/// <summary>
		/// The hooks are static, so a handler added here runs for every ExtensionSchema instance;
		/// the field holds a multicast delegate that is null while no handler is registered.
		/// </summary>
		private static Func<ExtensionSchema, ISession, string> _validationMethod;
		public static Func<ExtensionSchema, ISession, string> ValidationMethod {
			get {
				return _validationMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange<Func<ExtensionSchema, ISession, string>>(ref _validationMethod,value);
			}
		}
		/// <summary>
		/// += combines the current delegate with the new one and stores the result through the
		/// private setter; adding the same handler twice makes it run twice.
		/// </summary>
		public static void AddValidationMethod(Func<ExtensionSchema, ISession, string> validationMethod) {
			ValidationMethod += validationMethod;
		}
		/// <summary>
		/// -= removes the last matching occurrence; removing a handler that was never added leaves
		/// the delegate unchanged.
		/// </summary>
		public static void RemoveValidationMethod(Func<ExtensionSchema, ISession, string> validationMethod) {
			ValidationMethod -= validationMethod;
		}
		private static Action<ISession, ExtensionSchema> _deletedMethod;
		public static Action<ISession, ExtensionSchema> DeletedMethod {
			get {
				return _deletedMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange<Action<ISession, ExtensionSchema>>(ref _deletedMethod,value);
			}
		}
		public static void AddDeletedMethod(Action<ISession, ExtensionSchema> deletedMethod) {
			DeletedMethod += deletedMethod;
		}
		public static void RemoveDeletedMethod(Action<ISession, ExtensionSchema> deletedMethod) {
			DeletedMethod -= deletedMethod;
		}
		private static Action<ISession, ExtensionSchema, string> _updatedMethod;
		public static Action<ISession, ExtensionSchema, string> UpdatedMethod {
			get {
				return _updatedMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange<Action<ISession, ExtensionSchema, string>>(ref _updatedMethod,value);
			}
		}
		public static void AddUpdatedMethod(Action<ISession, ExtensionSchema, string> updatedMethod) {
			UpdatedMethod += updatedMethod;
		}
		public static void RemoveUpdatedMethod(Action<ISession, ExtensionSchema, string> updatedMethod) {
			UpdatedMethod -= updatedMethod;
		}
		private static Action<ISession, ExtensionSchema> _savedMethod;
		public static Action<ISession, ExtensionSchema> SavedMethod {
			get {
				return _savedMethod;
			}
			private set {
				System.Threading.Interlocked.Exchange<Action<ISession, ExtensionSchema>>(ref _savedMethod,value);
			}
		}
		public static void AddSavedMethod(Action<ISession, ExtensionSchema> savedMethod) {
			SavedMethod += savedMethod;
		}
		public static void RemoveSavedMethod(Action<ISession, ExtensionSchema> savedMethod) {
			SavedMethod -= savedMethod;
		}
		protected override void OnLoad() {
			base.OnLoad();
		}
		protected override void OnSave() {
			// Base save logic runs before the saved hooks, so handlers see whatever state the base
			// sets up.
			base.OnSave();
			if (SavedMethod != null) {
				SavedMethod(_session, this);
			}
		}
		protected override void OnUpdate() {
			base.OnUpdate();
		}
		protected override void OnDelete() {
			// Delete hooks run while ContextStereoType is still set, so handlers can still reach
			// it; clearing it afterwards removes this schema from the stereo type's collection
			// before the base delete runs.
			if (DeletedMethod != null) {
				DeletedMethod(_session, this);
			}
			ContextStereoType = null;
			base.OnDelete();
		}
		public override void Validate() {
			base.Validate();
			if (ValidationMethod != null) {
				string errors = string.Empty;
				// Each handler is called on its own via GetInvocationList, because invoking a
				// multicast Func directly returns only the last result. A newline is inserted only
				// once errors is non-empty: "" then "B" gives "B", "A" then "B" gives "A",
				// newline, "B". If every handler returns null or empty, nothing is thrown.
				foreach (var temp in ValidationMethod.GetInvocationList().Cast<Func<ExtensionSchema, ISession, string>>()) {
					errors += (string.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + temp(this, _session);
				}
				if (!string.IsNullOrEmpty(errors)) {
					throw new ValidationFailure(errors);
				}
			}
		}
		[Subsets(typeof(IElement), "Owner")]
		public virtual IPackage Package {
			get {
				// When the owner is a proxy and a session is attached, the package is fetched
				// again by Id and unproxied; without a session the proxy is returned as it is. If
				// the fetch finds nothing, or the owner is not an IPackage, the result is null.
				IElement packageProxy = InternalGetOwner();
				if (packageProxy is INHibernateProxy && _session != null) {
					packageProxy = _session.Get<IPackage>(packageProxy.Id);
					if (packageProxy != null) {
						packageProxy = (IPackage)_session.GetSessionImplementation().PersistenceContext.Unproxy(packageProxy);
					}
				}
				return packageProxy as IPackage;
			}
			set {
				// Owner is only assigned when it differs from value, so setting the same package
				// again changes nothing.
				if (this.Owner == null || !this.Owner.Equals(value)) {
					this.Owner = value;
				}
			}
		}
		/// <summary>
		/// Only sets the item's ResponseSchema back-reference; the list here changes only through
		/// InternalAddItemToResponseSchemaExtensions. Nothing happens if the item already points
		/// here.
		/// </summary>
		public virtual void AddItemToResponseSchemaExtensions(Extension item) {
			if (item.ResponseSchema != this) {
				item.ResponseSchema = this;
			}
		}
		protected internal virtual void InternalAddItemToResponseSchemaExtensions(Extension item) {
			_responseSchemaExtensions.Add(item);
		}
		/// <summary>
		/// Three cases: if this schema is deleted nothing happens; if the item is deleted it is
		/// dropped from the list directly without touching its reference; otherwise its
		/// ResponseSchema is cleared only when it still points to this schema.
		/// </summary>
		public virtual void RemoveItemFromResponseSchemaExtensions(Extension item) {
			if(this.IsEntityDeleted) {
				return;
			} else if (item.IsEntityDeleted) {
				InternalRemoveItemFromResponseSchemaExtensions(item);
				return;
			} else if (item.ResponseSchema == this) {
				item.ResponseSchema = null;
			}
		}
		protected internal virtual void InternalRemoveItemFromResponseSchemaExtensions(Extension item) {
			// While this schema is deleted, the list is left as it is.
			if (!this.IsEntityDeleted) {
				_responseSchemaExtensions.Remove(item);
			}
		}
		/// <summary>
		/// Request-side counterpart of AddItemToResponseSchemaExtensions: only the item's
		/// RequestSchema is set.
		/// </summary>
		public virtual void AddItemToRequestSchemaExtensions(Extension item) {
			if (item.RequestSchema != this) {
				item.RequestSchema = this;
			}
		}
		protected internal virtual void InternalAddItemToRequestSchemaExtensions(Extension item) {
			_requestSchemaExtensions.Add(item);
		}
		/// <summary>
		/// Same three cases as RemoveItemFromResponseSchemaExtensions, applied to RequestSchema.
		/// </summary>
		public virtual void RemoveItemFromRequestSchemaExtensions(Extension item) {
			if(this.IsEntityDeleted) {
				return;
			} else if (item.IsEntityDeleted) {
				InternalRemoveItemFromRequestSchemaExtensions(item);
				return;
			} else if (item.RequestSchema == this) {
				item.RequestSchema = null;
			}
		}
		protected internal virtual void InternalRemoveItemFromRequestSchemaExtensions(Extension item) {
			if (!this.IsEntityDeleted) {
				_requestSchemaExtensions.Remove(item);
			}
		}
		private string _description;
		private string _descriptionAsPlainText;
		[LargeTextFormat("RTF")]
		public virtual string Description {
			get { return _description; }
			set { 
				// Update handlers for "Description" run before DescriptionAsPlainText is
				// recomputed, so a handler reading the plain text still sees the old value. The
				// plain text goes through the protected setter, which raises no update of its own.
				_description = value;
				InvokeUpdatedMethods("Description");
				DescriptionAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
			}
		}
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual string DescriptionAsPlainText {
			get { return _descriptionAsPlainText; }
			protected set { _descriptionAsPlainText = value; }
		}
		public override void InvokeUpdatedMethods(string propertyName) {
			// When no handler is registered, nothing is invoked here, but the base call still
			// runs.
			UpdatedMethod?.Invoke(_session, this, propertyName);
			// Important: Always make sure that the invocation of this base method comes AFTER the invocation of the method at the top of the method.
			base.InvokeUpdatedMethods(propertyName);
		}
		private System.Collections.Generic.IList<ConfigurableAiAssistant> _configurableAiAssistantsForRequestContextSchema = new System.Collections.Generic.List<ConfigurableAiAssistant>();
		/// <summary>
		/// Read-only snapshot with proxies resolved, as for ResponseSchemaExtensions.
		/// </summary>
		public virtual ReadOnlyCollection<ConfigurableAiAssistant> ConfigurableAiAssistantsForRequestContextSchema { get {
			IList<ConfigurableAiAssistant> list = new List<ConfigurableAiAssistant>();
			for (int i = 0; i < _configurableAiAssistantsForRequestContextSchema.Count; i++) {
				ConfigurableAiAssistant item = _configurableAiAssistantsForRequestContextSchema[i];
				if (item is INHibernateProxy)
				{
					ILazyInitializer initializer = ((INHibernateProxy)item).HibernateLazyInitializer;
					if (initializer.IsUninitialized) {
						initializer.Initialize();
					}
					item = (ConfigurableAiAssistant)initializer.GetImplementation();
				}
				list.Add(item);
			}
			return new ReadOnlyCollection<ConfigurableAiAssistant>(list); } }
		/// <summary>
		/// Only sets the assistant's RequestContextSchema; the list changes only through the
		/// Internal methods.
		/// </summary>
		public virtual void AddItemToConfigurableAiAssistantsForRequestContextSchema(ConfigurableAiAssistant item) {
			if (item.RequestContextSchema != this) {
				item.RequestContextSchema = this;
			}
		}
		protected internal virtual void InternalAddItemToConfigurableAiAssistantsForRequestContextSchema(ConfigurableAiAssistant item) {
			_configurableAiAssistantsForRequestContextSchema.Add(item);
		}
		/// <summary>
		/// Same three cases as for extensions, applied to RequestContextSchema.
		/// </summary>
		public virtual void RemoveItemFromConfigurableAiAssistantsForRequestContextSchema(ConfigurableAiAssistant item) {
			if(this.IsEntityDeleted) {
				return;
			} else if (item.IsEntityDeleted) {
				InternalRemoveItemFromConfigurableAiAssistantsForRequestContextSchema(item);
				return;
			} else if (item.RequestContextSchema == this) {
				item.RequestContextSchema = null;
			}
		}
		protected internal virtual void InternalRemoveItemFromConfigurableAiAssistantsForRequestContextSchema(ConfigurableAiAssistant item) {
			if (!this.IsEntityDeleted) {
				_configurableAiAssistantsForRequestContextSchema.Remove(item);
			}
		}
		private System.Collections.Generic.IList<ConfigurableAiAssistant> _configurableAiAssistantsForResponseSchema = new System.Collections.Generic.List<ConfigurableAiAssistant>();
		/// <summary>
		/// Read-only snapshot with proxies resolved, over the response-schema assistants.
		/// </summary>
		public virtual ReadOnlyCollection<ConfigurableAiAssistant> ConfigurableAiAssistantsForResponseSchema { get {
			IList<ConfigurableAiAssistant> list = new List<ConfigurableAiAssistant>();
			for (int i = 0; i < _configurableAiAssistantsForResponseSchema.Count; i++) {
				ConfigurableAiAssistant item = _configurableAiAssistantsForResponseSchema[i];
				if (item is INHibernateProxy)
				{
					ILazyInitializer initializer = ((INHibernateProxy)item).HibernateLazyInitializer;
					if (initializer.IsUninitialized) {
						initializer.Initialize();
					}
					item = (ConfigurableAiAssistant)initializer.GetImplementation();
				}
				list.Add(item);
			}
			return new ReadOnlyCollection<ConfigurableAiAssistant>(list); } }
		public virtual void AddItemToConfigurableAiAssistantsForResponseSchema(ConfigurableAiAssistant item) {
			if (item.ResponseSchema != this) {
				item.ResponseSchema = this;
			}
		}
		protected internal virtual void InternalAddItemToConfigurableAiAssistantsForResponseSchema(ConfigurableAiAssistant item) {
			_configurableAiAssistantsForResponseSchema.Add(item);
		}
		/// <summary>
		/// Same three cases, applied to the assistant's ResponseSchema.
		/// </summary>
		public virtual void RemoveItemFromConfigurableAiAssistantsForResponseSchema(ConfigurableAiAssistant item) {
			if(this.IsEntityDeleted) {
				return;
			} else if (item.IsEntityDeleted) {
				InternalRemoveItemFromConfigurableAiAssistantsForResponseSchema(item);
				return;
			} else if (item.ResponseSchema == this) {
				item.ResponseSchema = null;
			}
		}
		protected internal virtual void InternalRemoveItemFromConfigurableAiAssistantsForResponseSchema(ConfigurableAiAssistant item) {
			if (!this.IsEntityDeleted) {
				_configurableAiAssistantsForResponseSchema.Remove(item);
			}
		}
	}
}
