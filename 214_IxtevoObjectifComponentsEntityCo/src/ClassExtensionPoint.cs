/*
 * Defines a persisted entity that holds an RTF note with a plain-text copy, two child collections
 * exposed only as unproxied read-only snapshots, and an owning class read through the inherited
 * Owner. Membership is driven from the child side: the add and remove methods normally set the
 * child's ClassExtensionPoint, while the Internal helpers only edit the private lists. Static
 * delegate chains for validation, save, update and delete are shared by every instance. The
 * lifecycle overrides fire the saved and deleted chains with the current session, and Validate
 * runs every validator and throws one ValidationFailure carrying all messages.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities {
	using System;
	using System.Collections.Generic;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using System.Linq;
	using System.Threading;
	using NHibernate;
	using global::NHibernate.Classic;
	using global::NHibernate.Proxy;

	[SemanticEntityName("ClassExtensionPoint")]
	public class ClassExtensionPoint : IElement
	{
		#region Simple Properties


		#region Note
		private string _note;
		[LargeTextFormat("RTF")]
		public virtual string Note
		{
			get
			{
				return _note;
			}
			set
			{
				// Each assignment also recomputes NoteAsPlainText. That property has a protected
				// setter, so outside callers cannot set the plain-text copy directly, and it
				// cannot drift from the RTF value set here.
				_note = value;
				NoteAsPlainText = Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion.RtfConverter.GetRtfAsPlainText(value, false);
			}
		}
		#endregion
		#endregion
		#region Associations

		#region Constraints

		/// <summary>
		/// May hold NHibernate proxies rather than real objects, which is why the public getter
		/// unwraps each entry.
		/// </summary>
		private IList<ClassExtensionPointConstraint> _constraints = new List<ClassExtensionPointConstraint>();
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ClassExtensionPointConstraint> Constraints
		{
			get
			{
				// A fresh list is built on every call, so the caller gets a snapshot that later
				// changes to _constraints do not reach. Each proxy is initialized if needed and
				// replaced by its real implementation, which can load one uninitialized item at a
				// time.
				var items = new List<ClassExtensionPointConstraint>();
				for (var i = 0; i < _constraints.Count; i++)
				{
					var item = _constraints[i];
					var currentObject = item as global::NHibernate.Proxy.INHibernateProxy;
					if (currentObject != null)
					{
						var lazyInitializer = currentObject.HibernateLazyInitializer;
						if (lazyInitializer.IsUninitialized)
						{
							lazyInitializer.Initialize();
						}
						item = (ClassExtensionPointConstraint)lazyInitializer.GetImplementation();
					}
					items.Add(item);
				}

				return new System.Collections.ObjectModel.ReadOnlyCollection<ClassExtensionPointConstraint>(items);
			}
		}

		#endregion

		#region ClassExtendsRelationships

		/// <summary>
		/// Same storage rule as _constraints: entries may be proxies, and the getter below returns
		/// an unwrapped, read-only copy.
		/// </summary>
		private IList<ClassExtendsRelationship> _classExtendsRelationships = new List<ClassExtendsRelationship>();
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ClassExtendsRelationship> ClassExtendsRelationships
		{
			get
			{
				var items = new List<ClassExtendsRelationship>();
				for (var i = 0; i < _classExtendsRelationships.Count; i++)
				{
					var item = _classExtendsRelationships[i];
					var currentObject = item as global::NHibernate.Proxy.INHibernateProxy;
					if (currentObject != null)
					{
						var lazyInitializer = currentObject.HibernateLazyInitializer;
						if (lazyInitializer.IsUninitialized)
						{
							lazyInitializer.Initialize();
						}
						item = (ClassExtendsRelationship)lazyInitializer.GetImplementation();
					}
					items.Add(item);
				}

				return new System.Collections.ObjectModel.ReadOnlyCollection<ClassExtendsRelationship>(items);
			}
		}

		#endregion
		#endregion
		#region Subsets

		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
		public virtual IClass Class
		{
			get
			{
				// The owner is read through the base class. When it is a proxy and a session is
				// known, it is fetched again by Id and unproxied so callers get the real object.
				// The final as-cast yields null when the owner is not an IClass.
				var currentObject = InternalGetOwner();
				if (currentObject is INHibernateProxy && _session != null)
				{
					currentObject = _session.Get<IClass>(currentObject.Id);
					if (currentObject != null)
						currentObject = _session.GetSessionImplementation().PersistenceContext.Unproxy(currentObject) as IClass;
				}
				return currentObject as IClass;
			}
			set
			{
				// Owner is only written when it differs from the value. A null Owner is always
				// overwritten, even by null.
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}

		#endregion

		protected override void OnLoad()
        {
			base.OnLoad();
		}

		protected override void OnSave()
		{
			// Base save logic runs first, then every registered saved handler receives the session
			// recorded on this entity and the entity itself.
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
			// Deleted handlers run before the base delete logic, the reverse of the order OnSave
			// uses.
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			base.OnDelete();
		}

		/// <summary>
		/// A static chain shared by all instances. The private setter swaps the reference with
		/// Interlocked.Exchange, and the chain is changed only through AddValidationMethod and
		/// RemoveValidationMethod.
		/// </summary>
		private static Func<ClassExtensionPoint, ISession, string> _validationMethod;
		public static Func<ClassExtensionPoint, ISession, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				Interlocked.Exchange<Func<ClassExtensionPoint, ISession, string>>(ref _validationMethod, value);
			}
		}
		
		public override void Validate()
		{
			base.Validate();
			if (ClassExtensionPoint.ValidationMethod != null) {
				var errorMessage = string.Empty;
				// Each validator is called separately so that every message is collected. For
				// example, "A" then "B" gives "A", a newline, then "B". A null or empty first
				// result adds nothing. A null or empty later result still adds a trailing newline
				// after "A".
				foreach (Func<ClassExtensionPoint, ISession, string> method in ClassExtensionPoint.ValidationMethod.GetInvocationList().Cast<Func<ClassExtensionPoint, ISession, string>>()) {
					// The messages are joined with a line break between them.
					errorMessage += (string.IsNullOrEmpty(errorMessage) ? "": System.Environment.NewLine) + method(this, _session);
				}
				// Validators report success by returning null or empty. The entity is rejected
				// only when the joined text is non-empty.
				if (!string.IsNullOrEmpty(errorMessage)) {
					throw new NHibernate.Classic.ValidationFailure(errorMessage);
				}
			}
		}
		
		#region AddItem/RemoveItem

		public virtual void AddItemToConstraints(ClassExtensionPointConstraint item)
		{
			// Adds by pointing the child at this entity rather than touching _constraints. The
			// check avoids reassigning a child that is already linked here.
			if (item.ClassExtensionPoint != this)
			{
				item.ClassExtensionPoint = this;
			}

		}

		public virtual void RemoveItemFromConstraints(ClassExtensionPointConstraint item)
		{
			// There are three cases. If this entity is already deleted, nothing is done. If only
			// the item is deleted, it is dropped straight from the list. Otherwise the child's
			// link is cleared.
			if (IsEntityDeleted)
			{
				// This probably means that this element has been deleted due to
				// cascade behavior of the mapping. Accept that and return.
				// Do nothing.
				return;
			}
			else if (item.IsEntityDeleted)
			{
				// Just remove occurrence ignoring the invariant.
				// Invariant is ignored to prevent an exception e.g when
				// item.Parent is deleted already.
				InternalRemoveItemFromConstraints(item);
			}
			else
			{
				// A child that points at a different extension point is left unchanged.
				if (item.ClassExtensionPoint == this)
				{
					item.ClassExtensionPoint = null;
				}
			}
		}

		public virtual void AddItemToClassExtendsRelationships(ClassExtendsRelationship item)
		{
			// Same pattern as AddItemToConstraints, applied to ClassExtendsRelationship children.
			if (item.ClassExtensionPoint != this)
			{
				item.ClassExtensionPoint = this;
			}

		}

		public virtual void RemoveItemFromClassExtendsRelationships(ClassExtendsRelationship item)
		{
			// The same three cases as RemoveItemFromConstraints, applied to the relationship list.
			if (IsEntityDeleted)
			{
				// This probably means that this element has been deleted due to
				// cascade behavior of the mapping. Accept that and return.
				// Do nothing.
				return;
			}
			else if (item.IsEntityDeleted)
			{
				// Just remove occurrence ignoring the invariant.
				// Invariant is ignored to prevent an exception e.g when
				// item.Parent is deleted already.
				InternalRemoveItemFromClassExtendsRelationships(item);
			}
			else
			{
				if (item.ClassExtensionPoint == this)
				{
					item.ClassExtensionPoint = null;
				}
			}
		}

		#endregion

		public static void AddValidationMethod(Func<ClassExtensionPoint, ISession, string> validationMethod)
		{
			// Delegate.Combine with a null chain returns the new delegate alone. Adding the same
			// delegate twice makes it run twice.
			ValidationMethod = Delegate.Combine(ValidationMethod, validationMethod) as Func<ClassExtensionPoint, ISession, string>;
		}

		public static void RemoveValidationMethod(Func<ClassExtensionPoint, ISession, string> validationMethod)
		{
			// Delegate.Remove drops the last matching occurrence. Removing the only delegate
			// leaves the chain null, which turns validation off.
			ValidationMethod = Delegate.Remove(ValidationMethod, validationMethod) as Func<ClassExtensionPoint, ISession, string>;
		}

		#region AddItem/RemoveItem helpers

		protected internal virtual void InternalAddItemToConstraints(ClassExtensionPointConstraint item)
		{
			// Appends without a duplicate check, so calling it twice for one item lists that item
			// twice.
			_constraints.Add(item);
		}

		protected internal virtual void InternalRemoveItemFromConstraints(ClassExtensionPointConstraint item)
		{
			// Once this entity is deleted the list is left as it is, so a delete cascade does not
			// change it.
			if (IsEntityDeleted)
			{
				return;
			}
			else
			{
				_constraints.Remove(item);
			}
		}

		protected internal virtual void InternalAddItemToClassExtendsRelationships(ClassExtendsRelationship item)
		{
			_classExtendsRelationships.Add(item);
		}

		protected internal virtual void InternalRemoveItemFromClassExtendsRelationships(ClassExtendsRelationship item)
		{
			if (IsEntityDeleted)
			{
				return;
			}
			else
			{
				_classExtendsRelationships.Remove(item);
			}
		}

		#endregion

		#region Delete/Update/Save Method


		public static Action<ISession, ClassExtensionPoint> DeletedMethod
		{
			get
			{
				return _deletedMethod;
			}
			private set
			{
				Interlocked.Exchange<Action<ISession, ClassExtensionPoint>>(ref _deletedMethod, value);
			}
		}

		public static void AddDeletedMethod(Action<ISession, ClassExtensionPoint> deletedMethod)
		{
			// Same combine rules as AddValidationMethod, applied to the deleted chain fired from
			// OnDelete.
			DeletedMethod = Delegate.Combine(DeletedMethod, deletedMethod) as Action<ISession, ClassExtensionPoint>;
		}

		public static void RemoveDeletedMethod(Action<ISession, ClassExtensionPoint> deletedMethod)
		{
			DeletedMethod = Delegate.Remove(DeletedMethod, deletedMethod) as Action<ISession, ClassExtensionPoint>;
		}

		public static Action<ISession, ClassExtensionPoint, string> UpdatedMethod
		{
			get
			{
				return _updatedMethod;
			}
			private set
			{
				Interlocked.Exchange<Action<ISession, ClassExtensionPoint, string>>(ref _updatedMethod, value);
			}
		}

		public static void AddUpdatedMethod(Action<ISession, ClassExtensionPoint, string> updatedMethod)
		{
			// Builds the chain that InvokeUpdatedMethods calls with the changed property's name.
			UpdatedMethod = Delegate.Combine(UpdatedMethod, updatedMethod) as Action<ISession, ClassExtensionPoint, string>;
		}

		public static void RemoveUpdatedMethod(Action<ISession, ClassExtensionPoint, string> updatedMethod)
		{
			UpdatedMethod = Delegate.Remove(UpdatedMethod, updatedMethod) as Action<ISession, ClassExtensionPoint, string>;
		}

		public static Action<ISession, ClassExtensionPoint> SavedMethod
		{
			get
			{
				return _savedMethod;
			}
			private set
			{
				Interlocked.Exchange<Action<ISession, ClassExtensionPoint>>(ref _savedMethod, value);
			}
		}

		public static void AddSavedMethod(Action<ISession, ClassExtensionPoint> savedMethod)
		{
			// Builds the chain that OnSave fires after the base save logic.
			SavedMethod = Delegate.Combine(SavedMethod, savedMethod) as Action<ISession, ClassExtensionPoint>;
		}

		public static void RemoveSavedMethod(Action<ISession, ClassExtensionPoint> savedMethod)
		{
			SavedMethod = Delegate.Remove(SavedMethod, savedMethod) as Action<ISession, ClassExtensionPoint>;
		}

		private static Action<ISession, ClassExtensionPoint> _deletedMethod;
		private static Action<ISession, ClassExtensionPoint, string> _updatedMethod;
		private static Action<ISession, ClassExtensionPoint> _savedMethod;

		#endregion

		#region Calculated properties

		#region NoteAsPlainText

		private string _noteAsPlainText;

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

		#endregion
		#endregion
		/// <summary>
		/// This type's updated handlers run before the base ones, and every handler receives the
		/// same property name.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(_session, this, propertyName);
			}
			base.InvokeUpdatedMethods(propertyName);
		}
	}
}
