/*
 * Defines a persisted query-instance entity that sits in an element tree, with typed views of its
 * owner, owned elements and client relationships, plus its own settings and two collections of
 * linked elements. Any lazy-loading proxies that NHibernate returns for its references are swapped
 * for the real objects before callers see them, so type tests and casts work. The static delegate
 * hooks for validation, save, delete and update are shared by every instance and are called from
 * the entity's lifecycle overrides. Changes to most settings are announced through
 * InvokeUpdatedMethods with the property name, which passes them first to the static update hook
 * and then to the base class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	
	[SemanticEntityNameAttribute("QueryInstance")]
	[AllowedCopyMoveActionAttribute((CopyMoveAction)5, false)]
	public class QueryInstance : IElement
	{
		
		/// <summary>
		/// Stored as-is; unlike most settings below, setting this calls no update hook.
		/// </summary>
		[LargeTextFormatAttribute("Undefined")]
		[QueryAccessRestrictionAttribute(0)]
		public virtual string WhereConditions
		{
			get
			{
				return _whereConditions;
			}
			set
			{
				_whereConditions = value;
			}
		}
		
		/// <summary>
		/// Returns the real QueryType rather than an NHibernate proxy: an uninitialized proxy is
		/// loaded first, then its implementation is returned. The setter writes only when the value
		/// differs from the current one under !=, and it calls no update hook.
		/// </summary>
		public virtual QueryType QueryType
		{
			get
            {
                NHibernate.Proxy.INHibernateProxy obj = this._queryType as NHibernate.Proxy.INHibernateProxy;
                if (obj != null)
                {
                    NHibernate.Proxy.ILazyInitializer hibernateLazyInitializer = obj.HibernateLazyInitializer;
                    if (hibernateLazyInitializer.IsUninitialized)
                        hibernateLazyInitializer.Initialize();
                    return (QueryType)hibernateLazyInitializer.GetImplementation();
                }
                return this._queryType;
            }
			set
			{
				if (_queryType != value)
				{
					_queryType = value;
				}
			}
		}
		
		/// <summary>
		/// Multicast delegate shared by all instances; Validate runs each of its targets
		/// separately. The private setter swaps the stored reference with Interlocked.Exchange.
		/// </summary>
		public static Func<QueryInstance, NHibernate.ISession, string> ValidationMethod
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
		
		protected override void OnLoad()
		{
			base.OnLoad();
		}

		/// <summary>
		/// The saved hook runs after base.OnSave and gets this entity's current session, which may
		/// be null.
		/// </summary>
		protected override void OnSave()
		{
			base.OnSave();
			if (SavedMethod != null)
			{
				SavedMethod(_session, this);
			}
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

		/// <summary>
		/// The deleted hook runs first, while QueryType and ToCreateEntityTarget still hold their
		/// values. Those two references are then cleared before base.OnDelete runs.
		/// </summary>
		protected override void OnDelete()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			this.QueryType = null;
			ToCreateEntityTarget = null;
			base.OnDelete();
		}

		#region PartImpl
		/// <summary>
		/// Runs the base checks, then calls each validator in the invocation list one by one.
		/// Calling the multicast delegate directly would return only the last validator's string.
		/// Non-empty messages are joined with Environment.NewLine. For example, results "A", "" and
		/// "B" give "A" + NewLine + "B", which is thrown as a ValidationFailure. If every result is
		/// null or empty, nothing is thrown.
		/// </summary>
		public override void Validate()
		{
			base.Validate();
			if (ValidationMethod != null)
			{
				string text = string.Empty;
				foreach (Func<QueryInstance, NHibernate.ISession, string> item in ValidationMethod.GetInvocationList().Cast<Func<QueryInstance, NHibernate.ISession, string>>())
				{
					string message = item(this, _session);
					if (!string.IsNullOrEmpty(message))
					{
						if (!string.IsNullOrEmpty(text))
						{
							text += Environment.NewLine;
						}
						text += message;
					}
				}
				if (!string.IsNullOrEmpty(text))
				{
					throw new NHibernate.Classic.ValidationFailure(text);
				}
			}
		}

		#endregion

		/// <summary>
		/// Builds a new read-only snapshot on each call from the OwnedElements that are
		/// QueryProperty instances, in their stored order. It is empty when OwnedElements is null.
		/// </summary>
		[SubsetsAttribute(typeof(IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<QueryProperty> QueryProperties
		{
			get
			{
				IList<QueryProperty> list = new List<QueryProperty>();
				if (OwnedElements != null)
				{
					foreach (IElement ownedElement in OwnedElements)
					{
						QueryProperty entity;
						if ((entity = ownedElement as QueryProperty) != null)
						{
							list.Add(entity);
						}
					}
				}
				return new ReadOnlyCollection<QueryProperty>(list);
			}
		}
		
		/// <summary>
		/// One of three typed views of the same Owner; MasterQueryInstance and ParentAsPattern are
		/// the others.
		/// </summary>
		[SubsetsAttribute(typeof(IElement), "Owner")]
		public virtual IPackage Package
		{
			get
            {
                // If the owner is a proxy and a session is present, it is reloaded by Id through
                // session.Get and unproxied, so the type test below sees the real class. Without a
                // session the raw owner is tested as-is. The result is null when the owner is not
                // an IPackage.
                IElement owner = this.InternalGetOwner();
                if (owner is NHibernate.Proxy.INHibernateProxy && this._session != null)
                {
                    owner = this._session.Get<IPackage>(owner.Id);
                    if (owner != null)
                        owner = (IPackage)this._session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                }
                return owner as IPackage;
            }
			set
			{
				// Owner is assigned only when it is null or not Equals to the new value, so
				// setting an equal owner does nothing.
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}
		
		[QueryAccessRestrictionAttribute((QueryAccessRestrictionKind)1)]
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ExecutionKind ExecutionKind
		{
			get
			{
				return _executionKind;
			}
			set
			{
				_executionKind = value;
			}
		}
		
		/// <summary>
		/// New snapshot on each call of the Clients relationships that are QueryInstanceReference
		/// instances; it is empty when Clients is null.
		/// </summary>
		[SubsetsAttribute(typeof(IElement), "Clients")]
		public virtual ReadOnlyCollection<QueryInstanceReference> QueryInstanceReferences
		{
			get
			{
				IList<QueryInstanceReference> list = new List<QueryInstanceReference>();
				if (Clients != null)
				{
					foreach (IDependsRelationship client in Clients)
					{
						QueryInstanceReference entity;
						if ((entity = client as QueryInstanceReference) != null)
						{
							list.Add(entity);
						}
					}
				}
				return new ReadOnlyCollection<QueryInstanceReference>(list);
			}
		}
		
		[SubsetsAttribute(typeof(IElement), "OwnedElements")]
		public virtual QueryInstance DetailQueryInstance
		{
			// Returns the first owned element that is a QueryInstance, or null if there is none.
			// Other owned QueryInstance elements are ignored.
			get
			{
				IList<QueryInstance> list = new List<QueryInstance>();
				if (OwnedElements != null)
				{
					foreach (IElement ownedElement in OwnedElements)
					{
						QueryInstance entity;
						if ((entity = ownedElement as QueryInstance) != null)
						{
							list.Add(entity);
						}
					}
				}
				if (list.Count > 0)
				{
					return list[0];
				}
				return null;
			}
			set
			{
				// The getter rescans OwnedElements each time it is read here. If the value
				// differs, the current detail is removed and the new one is attached by setting
				// its Owner to this. Setting null only removes the current detail.
				if (value != DetailQueryInstance)
				{
					if (DetailQueryInstance != null)
					{
						DetailQueryInstance.Remove();
					}
					if (value != null)
					{
						value.Owner = this;
					}
				}
			}
		}
		
		[SubsetsAttribute(typeof(IElement), "Owner")]
		public virtual QueryInstance MasterQueryInstance
		{
			get
            {
                // Same reload-and-unproxy path as Package, typed to QueryInstance. The result is
                // null when the owner is a package or pattern instead.
                IElement owner = this.InternalGetOwner();
                if (owner is NHibernate.Proxy.INHibernateProxy && this._session != null)
                {
                    owner = this._session.Get<QueryInstance>(owner.Id);
                    if (owner != null)
                        owner = (QueryInstance)this._session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                }
                return owner as QueryInstance;
            }
			set
			{
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}
		
		[SubsetsAttribute(typeof(IElement), "Clients")]
		public virtual ReadOnlyCollection<DocumentTemplateReference> DocumentTemplateReferences
		{
			get
			{
				IList<DocumentTemplateReference> list = new List<DocumentTemplateReference>();
				if (Clients != null)
				{
					foreach (IDependsRelationship client in Clients)
					{
						DocumentTemplateReference entity;
						if ((entity = client as DocumentTemplateReference) != null)
						{
							list.Add(entity);
						}
					}
				}
				return new ReadOnlyCollection<DocumentTemplateReference>(list);
			}
		}
		
		[SubsetsAttribute(typeof(IElement), "Clients")]
		public virtual ReadOnlyCollection<DocumentReference> DocumentReferences
		{
			get
			{
				IList<DocumentReference> list = new List<DocumentReference>();
				if (Clients != null)
				{
					foreach (IDependsRelationship client in Clients)
					{
						DocumentReference entity;
						if ((entity = client as DocumentReference) != null)
						{
							list.Add(entity);
						}
					}
				}
				return new ReadOnlyCollection<DocumentReference>(list);
			}
		}
		
		/// <summary>
		/// Appends a validator with Delegate.Combine. Adding the same delegate twice makes it run
		/// twice in Validate.
		/// </summary>
		public static void AddValidationMethod(Func<QueryInstance, NHibernate.ISession, string> validationMethod)
		{
			ValidationMethod = (Func<QueryInstance, NHibernate.ISession, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
		}
		
		/// <summary>
		/// Delegate.Remove takes out the last matching occurrence. If nothing matches, the hook is
		/// unchanged, and removing the only target leaves it null.
		/// </summary>
		public static void RemoveValidationMethod(Func<QueryInstance, NHibernate.ISession, string> validationMethod)
		{
			ValidationMethod = (Func<QueryInstance, NHibernate.ISession, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
		}
		
		/// <summary>
		/// Called from OnDelete with the session and the entity being deleted.
		/// </summary>
		public static Action<NHibernate.ISession, QueryInstance> DeletedMethod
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
		
		public static void AddDeletedMethod(Action<NHibernate.ISession, QueryInstance> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, QueryInstance>)System.Delegate.Combine(DeletedMethod, deletedMethod);
		}
		
		public static void RemoveDeletedMethod(Action<NHibernate.ISession, QueryInstance> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, QueryInstance>)System.Delegate.Remove(DeletedMethod, deletedMethod);
		}
		
		/// <summary>
		/// Receives the session, the entity and the name of the changed property from
		/// InvokeUpdatedMethods.
		/// </summary>
		public static Action<NHibernate.ISession, QueryInstance, string> UpdatedMethod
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
		
		public static void AddUpdatedMethod(Action<NHibernate.ISession, QueryInstance, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, QueryInstance, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		
		public static void RemoveUpdatedMethod(Action<NHibernate.ISession, QueryInstance, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, QueryInstance, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		
		public static Action<NHibernate.ISession, QueryInstance> SavedMethod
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
		
		public static void AddSavedMethod(Action<NHibernate.ISession, QueryInstance> savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, QueryInstance>)System.Delegate.Combine(SavedMethod, savedMethod);
		}
		
		public static void RemoveSavedMethod(Action<NHibernate.ISession, QueryInstance> savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, QueryInstance>)System.Delegate.Remove(SavedMethod, savedMethod);
		}
		
		[SubsetsAttribute(typeof(IElement), "Owner")]
		public virtual Pattern ParentAsPattern
		{
			get
            {
                IElement owner = this.InternalGetOwner();
                if (owner is NHibernate.Proxy.INHibernateProxy && this._session != null)
                {
                    // Same reload-and-unproxy path as Package, typed to Pattern.
                    owner = this._session.Get<Pattern>(owner.Id);
                    if (owner != null)
                        owner = (Pattern)this._session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                }
                return owner as Pattern;
            }
			set
			{
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}
		
		[LargeTextFormatAttribute("XML")]
		[QueryAccessRestrictionAttribute(0)]
		public virtual string ContextMenuConfiguration
		{
			get
			{
				return _contextMenuConfiguration;
			}
			set
			{
				// The new value is stored before the hooks run, so handlers read the updated
				// value.
				_contextMenuConfiguration = value;
				InvokeUpdatedMethods("ContextMenuConfiguration");
			}
		}
		
		[SubsetsAttribute(typeof(IElement), "Clients")]
		public virtual ReadOnlyCollection<FormReference> FormReferences
		{
			get
			{
				IList<FormReference> list = new List<FormReference>();
				if (Clients != null)
				{
					foreach (IDependsRelationship client in Clients)
					{
						FormReference entity;
						if ((entity = client as FormReference) != null)
						{
							list.Add(entity);
						}
					}
				}
				return new ReadOnlyCollection<FormReference>(list);
			}
		}
		
		public virtual ReadOnlyCollection<QueryInstanceContextElement> ContextElements
		{
			// Returns a snapshot in list order, loading and unwrapping any proxied element so
			// callers get real QueryInstanceContextElement objects.
			get
            {
                IList<QueryInstanceContextElement> list = new List<QueryInstanceContextElement>();
                for (int index = 0; index < _contextElements.Count; ++index)
                {
                    QueryInstanceContextElement instanceContextElement = _contextElements[index];
                    NHibernate.Proxy.INHibernateProxy obj = instanceContextElement as NHibernate.Proxy.INHibernateProxy;
                    if (obj != null)
                    {
                        NHibernate.Proxy.ILazyInitializer hibernateLazyInitializer = obj.HibernateLazyInitializer;
                        if (hibernateLazyInitializer.IsUninitialized)
                            hibernateLazyInitializer.Initialize();
                        instanceContextElement = (QueryInstanceContextElement)hibernateLazyInitializer.GetImplementation();
                    }
                    list.Add(instanceContextElement);
                }
                return new ReadOnlyCollection<QueryInstanceContextElement>(list);
            }
		}
		
		/// <summary>
		/// Changes only the item's QueryInstance reference, and only when it does not already point
		/// here. In this class, _contextElements is changed only through the Internal add and
		/// remove methods.
		/// </summary>
		public virtual void AddItemToContextElements(QueryInstanceContextElement item)
		{
			if (item.QueryInstance != this)
			{
				item.QueryInstance = this;
			}
		}
		
		protected internal virtual void InternalAddItemToContextElements(QueryInstanceContextElement item)
		{
			_contextElements.Add(item);
		}

		[ByteArrayFormatAttribute("Icon")]
		public virtual byte[] Icon
		{
			get
			{
				return _icon;
			}
			set
			{
				_icon = value;
				InvokeUpdatedMethods("Icon");
			}
		}
		
		/// <summary>
		/// Does nothing once this entity is deleted. A deleted item is taken straight out of the
		/// list. A live item that points here is detached by clearing its QueryInstance, and an
		/// item pointing elsewhere is left alone.
		/// </summary>
		public virtual void RemoveItemFromContextElements(QueryInstanceContextElement item)
		{
			if (IsEntityDeleted)
			{
				return;
			}
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromContextElements(item);
			}
			else if (item.QueryInstance == this)
			{
				item.QueryInstance = null;
			}
		}
		
		public virtual string ToCreateEntityType
		{
			get
			{
				return _toCreateEntityType;
			}
			set
			{
				_toCreateEntityType = value;
				InvokeUpdatedMethods("ToCreateEntityType");
			}
		}
		
		protected internal virtual void InternalRemoveItemFromContextElements(QueryInstanceContextElement item)
		{
			// While this entity is deleted the list is left untouched.
			if (!IsEntityDeleted)
			{
				_contextElements.Remove(item);
			}
		}
		
		public virtual string ToCreateEntityStereotype
		{
			get
			{
				return _toCreateEntityStereotype;
			}
			set
			{
				_toCreateEntityStereotype = value;
				InvokeUpdatedMethods("ToCreateEntityStereotype");
			}
		}
		
		public virtual bool ShowToCreateEntityRow
		{
			get
			{
				return _showToCreateEntityRow;
			}
			set
			{
				_showToCreateEntityRow = value;
				InvokeUpdatedMethods("ShowToCreateEntityRow");
			}
		}
		
		[LargeTextFormatAttribute("Undefined")]
		public virtual string ToCreateEntityDefaultValues
		{
			get
			{
				return _toCreateEntityDefaultValues;
			}
			set
			{
				_toCreateEntityDefaultValues = value;
				InvokeUpdatedMethods("ToCreateEntityDefaultValues");
			}
		}
		
		/// <summary>
		/// Returns the real target, initializing and unwrapping an NHibernate proxy like QueryType
		/// does. It is cleared during OnDelete, and setting it calls no update hook.
		/// </summary>
		public virtual IElement ToCreateEntityTarget
		{
			get
			{
				NHibernate.Proxy.INHibernateProxy obj = this._toCreateEntityTarget as NHibernate.Proxy.INHibernateProxy;
                if (obj != null)
                {
                    NHibernate.Proxy.ILazyInitializer hibernateLazyInitializer = obj.HibernateLazyInitializer;
                    if (hibernateLazyInitializer.IsUninitialized)
                        hibernateLazyInitializer.Initialize();
                    return (IElement)hibernateLazyInitializer.GetImplementation();
                }
                return this._toCreateEntityTarget;
			}
			set
			{
				if (_toCreateEntityTarget != value)
				{
					_toCreateEntityTarget = value;
				}
			}
		}

		/// <summary>
		/// Reads the raw field. A proxy is reloaded as T through the session by Id and unproxied,
		/// but only when a session exists. Returns default(T) when the target is null or is not a
		/// T. For example, asking for a type the target does not implement returns null for a
		/// reference type.
		/// </summary>
		public virtual T GetToCreateEntityTargetAs<T>()
		{
            IElement toCreateEntityTarget = this._toCreateEntityTarget;
            object innerEntity = toCreateEntityTarget;
            if (toCreateEntityTarget is NHibernate.Proxy.INHibernateProxy && this._session != null)
            {
                innerEntity = this._session.Get<T>(toCreateEntityTarget.Id);
                if (innerEntity != null)
                    innerEntity = (T)this._session.GetSessionImplementation().PersistenceContext.Unproxy(innerEntity);
            }
            if (innerEntity is T)
                return (T)innerEntity;
            return default(T);
		}
		
		[QueryAccessRestrictionAttribute(0)]
		public virtual bool ShowMultiLineRTF
		{
			get
			{
				return _showMultiLineRTF;
			}
			set
			{
				_showMultiLineRTF = value;
				InvokeUpdatedMethods("ShowMultiLineRTF");
			}
		}
		/// <summary>
		/// Snapshot of the linked forms with proxies loaded and unwrapped, in the same way as
		/// ContextElements.
		/// </summary>
		public virtual ReadOnlyCollection<Form> Forms
		{
			get
            {
                IList<Form> list = new List<Form>();
                for (int index = 0; index < _forms.Count; ++index)
                {
                    Form form = _forms[index];
                    NHibernate.Proxy.INHibernateProxy obj = form as NHibernate.Proxy.INHibernateProxy;
                    if (obj != null)
                    {
                        NHibernate.Proxy.ILazyInitializer hibernateLazyInitializer = obj.HibernateLazyInitializer;
                        if (hibernateLazyInitializer.IsUninitialized)
                            hibernateLazyInitializer.Initialize();
                        form = (Form)hibernateLazyInitializer.GetImplementation();
                    }
                    list.Add(form);
                }
                return new ReadOnlyCollection<Form>(list);
            }
		}
		
		/// <summary>
		/// Changes only the form's ContextQueryInstance. The _forms list itself changes only
		/// through InternalAddItemToForms and InternalRemoveItemFromForms.
		/// </summary>
		public virtual void AddItemToForms(Form item)
		{
			if (item.ContextQueryInstance != this)
			{
				item.ContextQueryInstance = this;
			}
		}
		
		protected internal virtual void InternalAddItemToForms(Form item)
		{
			_forms.Add(item);
		}
		
		/// <summary>
		/// Follows the same rules as RemoveItemFromContextElements: a no-op once this is deleted,
		/// direct removal for a deleted form, and detaching for a live form that points here.
		/// </summary>
		public virtual void RemoveItemFromForms(Form item)
		{
			if (IsEntityDeleted)
			{
				return;
			}
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromForms(item);
			}
			else if (item.ContextQueryInstance == this)
			{
				item.ContextQueryInstance = null;
			}
		}
		
		protected internal virtual void InternalRemoveItemFromForms(Form item)
		{
			if (!IsEntityDeleted)
			{
				_forms.Remove(item);
			}
		}
		
		/// <summary>
		/// The static update hook runs before the base class's handling of the same property name.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(_session, this, propertyName);
			}
			base.InvokeUpdatedMethods(propertyName);
		}
		
		[LargeTextFormatAttribute("Undefined")]
		[QueryAccessRestrictionAttribute(0)]
		public virtual string ContextWhereConditions
		{
			get
			{
				return _contextWhereConditions;
			}
			set
			{
				_contextWhereConditions = value;
				InvokeUpdatedMethods("ContextWhereConditions");
			}
		}
		
		[QueryAccessRestrictionAttribute(0)]
		public virtual bool ShowRowNumbers
		{
			get
			{
				return _showRowNumbers;
			}
			set
			{
				_showRowNumbers = value;
				InvokeUpdatedMethods("ShowRowNumbers");
			}
		}
		
		/// <summary>
		/// Nullable, so an unset value stays distinct from false.
		/// </summary>
		public virtual bool? GridPagingIsEnabled
		{
			get
			{
				return _gridPagingIsEnabled;
			}
			set
			{
				_gridPagingIsEnabled = value;
				InvokeUpdatedMethods("GridPagingIsEnabled");
			}
		}
		
		/// <summary>
		/// Nullable, so an unset size stays distinct from zero.
		/// </summary>
		public virtual long? GridPagingDefaultSize
		{
			get
			{
				return _gridPagingDefaultSize;
			}
			set
			{
				_gridPagingDefaultSize = value;
				InvokeUpdatedMethods("GridPagingDefaultSize");
			}
		}
		
		[QueryAccessRestrictionAttribute(0)]
		public virtual bool ShowRTFAsPlainText
		{
			get
			{
				return _showRTFAsPlainText;
			}
			set
			{
				_showRTFAsPlainText = value;
				InvokeUpdatedMethods("ShowRTFAsPlainText");
			}
		}
		private string _whereConditions;
		private QueryType _queryType;
		/// <summary>
		/// Static: the validators are shared by all QueryInstance objects, not stored per entity.
		/// </summary>
		private static Func<QueryInstance, NHibernate.ISession, string> _validationMethod;
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ExecutionKind _executionKind;
		private static Action<NHibernate.ISession, QueryInstance> _deletedMethod;
		private static Action<NHibernate.ISession, QueryInstance, string> _updatedMethod;
		private static Action<NHibernate.ISession, QueryInstance> _savedMethod;
		private string _contextMenuConfiguration;
		/// <summary>
		/// Created empty with the object, so ContextElements can loop over it without a null check.
		/// </summary>
		private IList<QueryInstanceContextElement> _contextElements = new List<QueryInstanceContextElement>();
		private byte[] _icon;
		private string _toCreateEntityType;
		private string _toCreateEntityStereotype;
		private bool _showToCreateEntityRow;
		private string _toCreateEntityDefaultValues;
		private IElement _toCreateEntityTarget;
		private bool _showMultiLineRTF;
		private IList<Form> _forms = new List<Form>();
		private string _contextWhereConditions;
		private bool _showRowNumbers;
		private bool? _gridPagingIsEnabled;
		private long? _gridPagingDefaultSize;
		private bool _showRTFAsPlainText;
	}
}
