/*
 * Extends the dependency relationship with subtype and template names and a list of dependency
 * properties. List membership is kept in step with each property's DomainDependency reference. The
 * Add and Remove methods set or clear that reference on the item, while the Internal methods
 * change the list itself, and the property getter returns a snapshot with lazy proxies loaded.
 * Because each override calls its base, saved hooks run from the base class down to this one.
 * Deleted hooks of this class run first, then MultiLinkMerger cleanup, then the base delete, which
 * runs its own hooks and detaches client and server. Validation also requires an owner unless the
 * entity is deleted.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <remarks>Generated Code. Do not modify.</remarks>
	[SemanticEntityName("DomainDependency")]
	public class IDomainDependency : IDependsRelationship
	{
		private string _subtypeName;

		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual string SubtypeName
		{
			get
			{
				return _subtypeName;
			}
			set
			{
				_subtypeName = value;
			}
		}

		private string _templateName;

		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual string TemplateName
		{
			get
			{
				return _templateName;
			}
			set
			{
				_templateName = value;
			}
		}
	private IList<IDomainDependencyProperty> _domainDependencyProperties = new List<IDomainDependencyProperty>();

		/// <summary>
		/// Builds a new list on every read. Each element that is an NHibernate proxy is loaded if
		/// needed and replaced by its underlying implementation, so callers get real entities in
		/// the stored order.
		/// </summary>
		public virtual ReadOnlyCollection<IDomainDependencyProperty> DomainDependencyProperties
		{
			get
			{
				IList<IDomainDependencyProperty> newList = new List<IDomainDependencyProperty>();
				for (int i = 0; i < _domainDependencyProperties.Count; i++)
				{
					var element = _domainDependencyProperties[i];
					var initializableProxy = element as NHibernate.Proxy.INHibernateProxy;
					if (initializableProxy != null)
					{
						var lazyInitializer = initializableProxy.HibernateLazyInitializer;
						// Initialize is called only for uninitialized proxies, so proxies that are
						// already loaded are not fetched again.
						if (lazyInitializer.IsUninitialized)
							lazyInitializer.Initialize();
						element = (IDomainDependencyProperty)lazyInitializer.GetImplementation();
					}
					newList.Add(element);
				}
				return new ReadOnlyCollection<IDomainDependencyProperty>(newList);
   			}
		}
	#region Life cycle methods

		protected override void OnLoad()
		{
			base.OnLoad();
		}

		protected override void OnSave()
		{
			// base.OnSave runs the IDependsRelationship save logic and hooks first, so this
			// class's saved hooks run last.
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
			// This class's deleted hooks run first, then the merger, then base.OnDelete runs the
			// IDependsRelationship hooks and clears ClientElement and ServerElement.
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			// Called while the relationship is still attached to both ends, since base.OnDelete
			// clears them only afterwards.
			MultiLinkMerger.RemoveObsoleteUniquePartsOfRelationship(_session, this);

			base.OnDelete();
		}

		public override void Validate()
		{
			base.Validate();

			if (ValidationMethod != null)
			{
				string errors = string.Empty;

				// The type of the foreach variable casts each entry of the invocation list. Each
				// hook is called on its own, so all messages are joined with line breaks.
				foreach (Func<IDomainDependency, NHibernate.ISession, string> validate in ValidationMethod.GetInvocationList())
					errors += (string.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + validate(this, _session);

				if (!string.IsNullOrEmpty(errors))
					throw new NHibernate.Classic.ValidationFailure(errors);
			}
			// Checked after hook validation, so hook messages are thrown first. A deleted entity
			// skips the owner requirement, and the fixed text is passed as the failure message.
			if (!IsEntityDeleted && Owner == null)
			{
				throw new NHibernate.Classic.ValidationFailure("ValidationFailure_OwnerDeleted");
			}
		}

		/// <summary>
		/// Only points the item's DomainDependency at this entity and adds nothing to the list
		/// here; the check skips the assignment when the item already refers here. A null item
		/// throws NullReferenceException.
		/// </summary>
		public virtual void AddItemToDomainDependencyProperties(IDomainDependencyProperty item)
		{
			if (item.DomainDependency != this)
					item.DomainDependency = this;
		}

		public virtual void RemoveItemFromDomainDependencyProperties(IDomainDependencyProperty item)
		{
			// Once this entity is deleted, removal requests are ignored.
			if (IsEntityDeleted)
				return;

			// If this entity is deleted then both entities MUST be deleted from the session. So we just remove them here.
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromDomainDependencyProperties(item);
				return;
			}
			else
			{
				// A live item is detached only while it still points here; an item belonging to
				// another dependency is left untouched.
				if (item.DomainDependency == this) 
					item.DomainDependency = null;
			}
		}

		private static Func<IDomainDependency, NHibernate.ISession, string> _validationMethod;
		public static Func<IDomainDependency, NHibernate.ISession, string> ValidationMethod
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

		public static void AddValidationMethod(Func<IDomainDependency, NHibernate.ISession, string> validationMethod)
		{
			ValidationMethod = (Func<IDomainDependency, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<IDomainDependency, NHibernate.ISession, string> validationMethod)
		{
			ValidationMethod = (Func<IDomainDependency, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
	#endregion

		
		/// <summary>
		/// Adds without a duplicate check, so adding the same item twice stores it twice.
		/// </summary>
		protected internal virtual void InternalAddItemToDomainDependencyProperties(IDomainDependencyProperty item)
		{
			_domainDependencyProperties.Add(item);
		}
		
		protected internal virtual void InternalRemoveItemFromDomainDependencyProperties(IDomainDependencyProperty item)
		{
			// If the entity is deleted, the collection cannot be changed. Otherwise a multiple key exception may occur! (EntityStates.cs && EntityState.AddItem())
			if (!IsEntityDeleted)
				_domainDependencyProperties.Remove(item);
		}
		
		private static Action<NHibernate.ISession, IDomainDependency> _deletedMethod;
		public static Action<NHibernate.ISession, IDomainDependency> DeletedMethod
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

		public static void AddDeletedMethod(Action<NHibernate.ISession, IDomainDependency> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, IDomainDependency>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<NHibernate.ISession, IDomainDependency> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, IDomainDependency>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		private static Action<NHibernate.ISession, IDomainDependency, string> _updatedMethod;
		public static Action<NHibernate.ISession, IDomainDependency, string> UpdatedMethod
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

		public static void AddUpdatedMethod(Action<NHibernate.ISession, IDomainDependency, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, IDomainDependency, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<NHibernate.ISession, IDomainDependency, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, IDomainDependency, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		private static Action<NHibernate.ISession, IDomainDependency> _savedMethod;
		public static Action<NHibernate.ISession, IDomainDependency> SavedMethod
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

		public static void AddSavedMethod(Action<NHibernate.ISession, IDomainDependency> savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, IDomainDependency>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<NHibernate.ISession, IDomainDependency> savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, IDomainDependency>)Delegate.Remove(SavedMethod, savedMethod);
		}

		/// <remarks>Called when the Entity is Touched.</remarks>
		public override void OnEntityTouched()
		{
			// Touching reports a SemanticVersion update through the update hooks of this class and
			// its bases, before the base touch logic runs.
			InvokeUpdatedMethods("SemanticVersion");
			base.OnEntityTouched();
		}
		/// <summary>
		/// Invokes the updated methods of this class and then all of its superclasses.
		/// Should only be called by the mechanism that saves entities to the NHibernate session.
		/// Created to obsolete the undesired entity bindings.
		/// </summary>
		/// <param name="propertyName">The name of the updated property.</param>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Hooks of this class run first, then base.InvokeUpdatedMethods runs the
			// IDependsRelationship hooks and then those of its base.
			UpdatedMethod?.Invoke(_session, this, propertyName);
			base.InvokeUpdatedMethods(propertyName);
		}
	}
}
