/*
 * Defines a persisted dependency between a client element and a server element, and keeps each
 * end's inverse collection in step. Setting ClientElement moves this entity between the elements'
 * Servers collections, and setting ServerElement moves it between their Clients collections. When
 * a session is available, getters replace NHibernate proxies with loaded, unproxied entities, and
 * the typed GetXAs<T> helpers do the same while converting to a requested type. Every assignment
 * to the RTF Note is mirrored into a plain-text copy. Save, delete, update and validation hooks
 * are static delegate lists shared by all instances, and OnDelete runs the deleted hooks before
 * detaching both ends.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <remarks>Generated Code. Do not modify.</remarks>
	[SemanticEntityName("DependsRelationship")]
	[DeviatingRequiredAccessKindForInsert(AccessKind.Create)]
	[DeviatingRequiredAccessKindForDelete(AccessKind.Create)]
	public class IDependsRelationship : IElement
	{
		private IElement _clientElement;
		public virtual IElement ClientElement
		{
			get
			{
				// When the stored reference is a proxy and a session exists, it is reloaded by Id
				// and unproxied, and the field is overwritten so later reads skip this step.
				// Without a session the proxy itself is returned.
				if (_clientElement is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					_clientElement = _session.Get<IElement>(_clientElement.Id);
					_clientElement = (IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(_clientElement);
				}
				return _clientElement;
			}
			set
			{
				// Assigning the element already held does nothing, so this relationship is not
				// added twice to that element's Servers collection.
				if (_clientElement != value)
				{
					if (_clientElement != null)
					{
						// The old client is detached before the field changes and the new client
						// is attached after, so only the current client lists this entity among
						// its Servers. Assigning null only detaches.
						_clientElement.InternalRemoveItemFromServers(this);
					}

					_clientElement = value;

					if (_clientElement != null)
					{
						_clientElement.InternalAddItemToServers(this);
					}
				}
			}
		}

		private IElement _serverElement;
		public virtual IElement ServerElement
		{
			get
			{
				if (_serverElement is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					_serverElement = _session.Get<IElement>(_serverElement.Id);
					_serverElement = (IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(_serverElement);
				}
				return _serverElement;
			}
			set
			{
				// Mirrors ClientElement, but the inverse collection kept on the element is Clients
				// rather than Servers.
				if (_serverElement != value)
				{
					if (_serverElement != null)
					{
						_serverElement.InternalRemoveItemFromClients(this);
					}

					_serverElement = value;

					if (_serverElement != null)
					{
						_serverElement.InternalAddItemToClients(this);
					}
				}
			}
		}

		/// <summary>
		/// Hides the base Parent and reads through InternalGetOwner. The unproxied owner is
		/// returned but not stored back, so a proxied owner is resolved again on every read.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual new IElement Parent
		{
			get
			{
				IElement owner = InternalGetOwner();
				if (owner is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					owner = _session.Get<IElement>(owner.Id);
					// Session.Get yields null when no entity has that Id, and in that case the
					// unproxy step is skipped.
					if (owner != null) owner = (IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
				}
				return owner;
			}
			set 
			{
				// Owner is assigned only when it differs by Equals, so setting the current owner
				// again does not call the Owner setter.
				if (Owner == null || !Owner.Equals(value)) Owner = value;
			}
		}

		private string _constraints;
		public virtual string Constraints
		{
			get
			{
				return _constraints;
			}
			set
			{
				_constraints = value;
			}
		}

	#region Life cycle methods

		protected override void OnLoad()
		{
			base.OnLoad();
		}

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

		protected override void OnDelete()
		{
			// Deleted hooks run while ClientElement and ServerElement are still set, so they can
			// inspect both ends.
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			// Clearing through the setters removes this entity from the client's Servers and the
			// server's Clients before the base delete runs.
			ClientElement = null;
			ServerElement = null;

			base.OnDelete();
		}

		public override void Validate()
		{
			// A failure in base validation throws before any hook of this class runs.
			base.Validate();

			if (ValidationMethod != null)
			{
				string errors = string.Empty;

				// Each hook is called on its own so every message is gathered, not just the last
				// delegate's return value. Messages are joined with a line break between them.
				foreach (Func<IDependsRelationship, NHibernate.ISession, string> validate in ValidationMethod.GetInvocationList().Cast<Func<IDependsRelationship, NHibernate.ISession, string>>())
					errors += (string.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + validate(this, _session);

				// Any non-empty combined text fails validation; hooks returning empty or null
				// strings leave errors unchanged.
				if (!string.IsNullOrEmpty(errors))
					throw new NHibernate.Classic.ValidationFailure(errors);
			}
		}

		private static Func<IDependsRelationship, NHibernate.ISession, string> _validationMethod;
		public static Func<IDependsRelationship, NHibernate.ISession, string> ValidationMethod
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

		public static void AddValidationMethod(Func<IDependsRelationship, NHibernate.ISession, string> validationMethod)
		{
			ValidationMethod = (Func<IDependsRelationship, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<IDependsRelationship, NHibernate.ISession, string> validationMethod)
		{
			ValidationMethod = (Func<IDependsRelationship, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
	#endregion

		
		/// <summary>
		/// Returns the raw field, which may still be an NHibernate proxy, unlike ServerElement,
		/// which resolves it.
		/// </summary>
		protected internal virtual IElement InternalGetServerElement()
		{
			return _serverElement;
		}
		
		protected internal virtual IElement InternalGetClientElement()
		{
			return _clientElement;
		}
		
		/// <summary>
		/// Returns the owner as T, or default(T) when it is not a T; for example, an owner that is
		/// not a T gives null when T is a reference type. A proxied owner is first looked up
		/// through Session.Get&lt;T&gt; by Id and unproxied, and nothing is stored back.
		/// </summary>
		public virtual T GetParentAs<T>()
		{
			IElement owner = InternalGetOwner();
			object result = owner;
			if (owner is NHibernate.Proxy.INHibernateProxy && _session != null)
			{
				result = _session.Get<T>(owner.Id);
				if (result != null) result = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
			}
			return result is T ? (T) result : default(T);
		}
		
		/// <summary>
		/// Resolves the stored client element the same way GetParentAs resolves the owner; unlike
		/// the ClientElement getter, it does not overwrite the field.
		/// </summary>
		public virtual T GetClientElementAs<T>()
		{
			IElement element = _clientElement;
			object result = element;
			if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
			{
				result = _session.Get<T>(element.Id);
				if (result != null) result = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
			}
			return result is T ? (T) result : default(T);
		}
		
		/// <summary>
		/// Same as GetClientElementAs for the server element; a null server element gives
		/// default(T), because null is not a T.
		/// </summary>
		public virtual T GetServerElementAs<T>()
		{
			IElement element = _serverElement;
			object result = element;
			if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
			{
				result = _session.Get<T>(element.Id);
				if (result != null) result = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
			}
			return result is T ? (T) result : default(T);
		}
		
		
		private string _note;
		/// <remarks>
		/// ***** This setter must remain  as is to allow updating of noteAsPlainText. *****
		/// </remarks>
		[LargeTextFormat("RTF")]
		public virtual string Note
		{
			get
			{
				return _note;
			}
			// Every assignment recomputes NoteAsPlainText from the new RTF text, so the two values
			// stay paired.
			set
			{
				_note = value;
				NoteAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
			}
		}

		private string _noteAsPlainText;

		/// <summary>
		/// Query access is blocked for the plain-text copy. Its setter is protected, so outside
		/// this class and derived classes it changes only through the Note setter.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual string NoteAsPlainText
		{
			get
			{
				return _noteAsPlainText;
			}
			protected set
			{
				_noteAsPlainText = value;
			}
		}
		private static System.Action<NHibernate.ISession, IDependsRelationship> _deletedMethod;
		/// <summary>
		/// Delete hooks shared by all instances: AddDeletedMethod appends to the list,
		/// RemoveDeletedMethod trims it, and the value is null when the list is empty.
		/// </summary>
		public static System.Action<NHibernate.ISession, IDependsRelationship> DeletedMethod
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

		public static void AddDeletedMethod(System.Action<NHibernate.ISession, IDependsRelationship> deletedMethod)
		{
			DeletedMethod = (System.Action<NHibernate.ISession, IDependsRelationship>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(System.Action<NHibernate.ISession, IDependsRelationship> deletedMethod)
		{
			DeletedMethod = (System.Action<NHibernate.ISession, IDependsRelationship>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		private static System.Action<NHibernate.ISession, IDependsRelationship, string> _updatedMethod;
		public static System.Action<NHibernate.ISession, IDependsRelationship, string> UpdatedMethod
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

		public static void AddUpdatedMethod(System.Action<NHibernate.ISession, IDependsRelationship, string> updatedMethod)
		{
			// Combine appends, so update hooks run in registration order.
			UpdatedMethod = (System.Action<NHibernate.ISession, IDependsRelationship, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(System.Action<NHibernate.ISession, IDependsRelationship, string> updatedMethod)
		{
			UpdatedMethod = (System.Action<NHibernate.ISession, IDependsRelationship, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		private static System.Action<NHibernate.ISession, IDependsRelationship> _savedMethod;
		public static System.Action<NHibernate.ISession, IDependsRelationship> SavedMethod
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

		public static void AddSavedMethod(System.Action<NHibernate.ISession, IDependsRelationship> savedMethod)
		{
			SavedMethod = (System.Action<NHibernate.ISession, IDependsRelationship>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(System.Action<NHibernate.ISession, IDependsRelationship> savedMethod)
		{
			SavedMethod = (System.Action<NHibernate.ISession, IDependsRelationship>)Delegate.Remove(SavedMethod, savedMethod);
		}
		/// <summary>
		/// Invokes the updated methods of this class and then all of its superclasses.
		/// Should only be called by the mechanism that saves entities to the NHibernate session.
		/// Created to obsolete the undesired entity bindings.
		/// </summary>
		/// <param name="propertyName">The name of the updated property.</param>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Hooks of this type run before the base class's update hooks, and ?. skips the call
			// when none are registered.
			UpdatedMethod?.Invoke(_session, this, propertyName);
			base.InvokeUpdatedMethods(propertyName);
		}
	}
}
