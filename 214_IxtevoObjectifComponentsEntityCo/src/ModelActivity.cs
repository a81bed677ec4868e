using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// An activity model owned by a package or a pattern. It holds elements, flows, partitions and
	/// use-case references, plus a note whose plain text is derived from it.
	/// </summary>
	[SemanticEntityName("ModelActivity")]
	[AllowedCopyMoveAction(CopyMoveAction.Copy, false)]
	public class ModelActivity : IElement
	{
		private string _note;
		private static Func<ModelActivity, ISession, string> _validationMethod;
		private bool _isUml15;
		private static Action<ISession, ModelActivity> _deletedMethod;
		private static Action<ISession, ModelActivity, string> _updatedMethod;
		private static Action<ISession, ModelActivity> _savedMethod;
		private string _noteAsPlainText;
		/// <summary>
		/// Both lists start empty, so a new transient instance can be read and added to before
		/// NHibernate supplies its own collections.
		/// </summary>
		private IList<ModelActivityElement> _callingModelActivityElement = new List<ModelActivityElement>();
		private IList<ModelActivityUseCaseReference> _useCaseReferences = new List<ModelActivityUseCaseReference>();

		/// <summary>
		/// Die Notiz.
		/// </summary>
		[LargeTextFormat("RTF")]
		public virtual string Note
		{
			get 
			{
				return _note; 
			}
			set
			{
				_note = value;
				// Each assignment recomputes the plain-text copy, keeping Note and NoteAsPlainText
				// consistent.
				NoteAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
			}
		}
		
		protected override void OnLoad()
		{
			base.OnLoad();		
		}
		
		protected override void OnSave()
		{
			base.OnSave();
			if (SavedMethod != null)
			{
				// Save hooks run after the base save logic.
				SavedMethod(_session, this);
			}
		}
		
		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

		protected override void OnDelete()
		{
			if (DeletedMethod != null)
			{
				// Delete hooks run before the base delete, while the activity and its collections
				// are still intact.
				DeletedMethod(_session, this);
			}
			base.OnDelete();		
		}

		public override void Validate()
		{
			base.Validate();
			// Joins the hook results exactly as IExtendsRelationship does. Unlike it, this entity
			// has no constraint checks of its own after the hooks.
			if (ValidationMethod != null)
			{
				string totalError = String.Empty;
				foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<ModelActivity, ISession, string>>())
				{
					totalError += (String.IsNullOrEmpty(totalError)
									   ? ""
									   : Environment.NewLine) + method(this, _session);
				}

				if (!String.IsNullOrEmpty(totalError))
				{
					throw new ValidationFailure(totalError);
				}
			}
		}

		/// <summary>
		/// Das übergeordnete Package.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual IPackage ParentPackage
		{
			get
			{
				IElement owner = this.InternalGetOwner();
				// A proxied owner is reloaded as IPackage and unproxied. Returns null when the
				// owner is not a package, for instance a Pattern.
				if (owner is INHibernateProxy && _session != null) 
				{
					owner = _session.Get<IPackage>(owner.Id);
					if (owner != null)
					{
						owner = (IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
					}
				}
				return owner as IPackage;
			}
			set
			{
				// Owner is assigned only when it changes. ParentPackage and ParentAsPattern share
				// the same Owner, so setting one replaces the other.
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}
		
		/// <summary>
		/// Repräsentiert Validierungsmethoden.
		/// </summary>
		public static Func<ModelActivity, ISession, string> ValidationMethod
		{
			get 
			{
				return _validationMethod; 
			}

			private set
			{
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		/// <summary>
		/// Fügt eine Validierungsmethode hinzu.
		/// </summary>
		/// <param name="validationMethod">Die Validierungsmethode</param>
		public static void AddValidationMethod(Func<ModelActivity, ISession, string> validationMethod)
		{
			ValidationMethod = (Func<ModelActivity, ISession, string>) Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Entfernt eine Validierungsmethode.
		/// </summary>
		/// <param name="validationMethod">Die Validierungsmethode</param>
		public static void RemoveValidationMethod(Func<ModelActivity, ISession, string> validationMethod)
		{
			ValidationMethod = (Func<ModelActivity, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Indikator für UML 1.x und 2.x
		/// </summary>
		public virtual bool IsUml15
		{
			get
			{
				return _isUml15; 
			}
			set
			{
				_isUml15 = value;
			}
		}

		public virtual ReadOnlyCollection<ModelActivityElement> CallingModelActivityElement
		{
			get
			{
				// Returns a snapshot with proxies initialized and replaced by their
				// implementations. Later changes to the backing list are not reflected in an
				// earlier result.
				IList<ModelActivityElement> items = 
					new List<ModelActivityElement>();

				for (int i = 0; i < _callingModelActivityElement.Count; i++)
				{
					ModelActivityElement item = _callingModelActivityElement[i];
					if (item is INHibernateProxy) 
					{
						ILazyInitializer lazyInitializer = ((INHibernateProxy)item).HibernateLazyInitializer;
						if (lazyInitializer.IsUninitialized) 
						{
							lazyInitializer.Initialize();
						}
						item = (ModelActivityElement)lazyInitializer.GetImplementation();
					}
					items.Add(item);
				}
				
				return new ReadOnlyCollection<ModelActivityElement>(items);
			}
		}

		/// <summary>
		/// Gets the collection <see cref="ModelActivityElement"/> Elements where
		/// <see cref="IElement.Owner"/> is a equal to this instance.
		/// </summary>
		[Subsets(typeof(IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<ModelActivityElement> ModelActivityElements
		{
			get
			{
				IList<ModelActivityElement> items = 
					new List<ModelActivityElement>();

				// The result is filtered from OwnedElements by runtime type.
				// ModelActivityElements, ModelActivityFlows and ModelActivityPartitions each
				// rebuild their list on every call.
				if (OwnedElements != null)
				{
					foreach (var item in OwnedElements)
					{
						ModelActivityElement typedItem = item as ModelActivityElement;
						if (typedItem != null)
						{
							items.Add(typedItem);
						}
					}
				}

				return new ReadOnlyCollection<ModelActivityElement>(items);
			}
		}

		/// <summary>
		/// Gets the collection <see cref="ModelActivityFlow"/> Elements where
		/// <see cref="IElement.Owner"/> is a equal to this instance.
		/// </summary>
		[Subsets(typeof(IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<ModelActivityFlow> ModelActivityFlows
		{
			get
			{
				IList<ModelActivityFlow> items = 
					new List<ModelActivityFlow>();

				if (OwnedElements != null)
				{
					foreach (var item in OwnedElements)
					{
						ModelActivityFlow typedItem = item as ModelActivityFlow;
						if (typedItem != null)
						{
							items.Add(typedItem);
						}
					}
				}

				return new ReadOnlyCollection<ModelActivityFlow>(items);
			}
		}

		/// <summary>
		/// Fügt ein Item der <see cref="ModelActivityElement"/>-Collection hinzu.
		/// </summary>
		/// <param name="item">Das hinzuzufügende Item</param>
		public virtual void AddItemToCallingModelActivityElement(ModelActivityElement item)
		{
			// redundancy; should be eliminated at the core setter methods
			if (item.CalledModelActivity != this)
			{
				// Only the item's CalledModelActivity is set here. This method does not touch
				// _callingModelActivityElement directly.
				item.CalledModelActivity = this;
			}
		}

		/// <summary>
		/// Entfernt ein Item der <see cref="ModelActivityElement"/>-Collection.
		/// </summary>
		/// <param name="item">Das zu entfernende Item</param>
		public virtual void RemoveItemFromCallingModelActivityElement(ModelActivityElement item)
		{
			// obj is currently being deleted so we need to prevent nhibernate warning
			if (IsEntityDeleted)
			{
				// While this activity is being deleted, its references are left as they are.
				return;
			}

			// obj is currently being deleted so we need to prevent nhibernate warning
			if (item.IsEntityDeleted)
			{
				// redundancy: remove the actual backing field
				InternalRemoveItemFromCallingModelActivityElement(item);
				
			}
			else
			{
				// redundancy: should be eliminated at the core setter methods
				if (item.CalledModelActivity == this)
				{
					// Clears the item's reference only if it still points at this activity, so an
					// item already moved elsewhere is not detached from its new owner.
					item.CalledModelActivity = null;
				}
			}
		}

		/// <summary>
		/// Die Collection <see cref="ModelActivityUseCaseReference"/>-Elemente.
		/// </summary>
		public virtual ReadOnlyCollection<ModelActivityUseCaseReference> UseCaseReferences
		{
			get
			{
				IList<ModelActivityUseCaseReference> items = 
					new List<ModelActivityUseCaseReference>();

				for (int i = 0; i < _useCaseReferences.Count; i++)
				{
					ModelActivityUseCaseReference item = _useCaseReferences[i];
					if (item is INHibernateProxy) 
					{
						ILazyInitializer lazyInitializer = ((INHibernateProxy)item).HibernateLazyInitializer;
						if (lazyInitializer.IsUninitialized) 
						{
							lazyInitializer.Initialize();
						}
						item = (ModelActivityUseCaseReference)lazyInitializer.GetImplementation();
					}
					items.Add(item);
				}
				
				return new ReadOnlyCollection<ModelActivityUseCaseReference>(items);
			}
		}

		/// <summary>
		/// Fügt ein Item der <see cref="ModelActivityUseCaseReference"/>-Collection hinzu.
		/// </summary>
		/// <param name="item">Das hinzuzufügende Item</param>
		public virtual void AddItemToUseCaseReferences(ModelActivityUseCaseReference item)
		{
			// redundancy; should be eliminated at the core setter methods
			if (item.ModelActivity != this)
			{
				// Only the item's ModelActivity is set here. This method does not touch
				// _useCaseReferences directly.
				item.ModelActivity = this;
			}
		}

		/// <summary>
		/// Entfernt ein Item der <see cref="ModelActivityUseCaseReference"/>-Collection.
		/// </summary>
		/// <param name="item">Das zu entfernende Item</param>
		public virtual void RemoveItemFromUseCaseReferences(ModelActivityUseCaseReference item)
		{
			// obj is currently being deleted so we need to prevent nhibernate warning
			if (IsEntityDeleted)
			{
				return;
			}

			// obj is currently being deleted so we need to prevent nhibernate warning
			if (item.IsEntityDeleted)
			{
				// redundancy: remove the actual backing field
				InternalRemoveItemFromUseCaseReferences(item);
				
			}
			else
			{
				// redundancy: should be eliminated at the core setter methods
				if (item.ModelActivity == this)
				{
					// Clears the item's reference only if it still points at this activity.
					item.ModelActivity = null;
				}
			}
		}

		/// <summary>
		/// Gets the collection <see cref="ModelActivityPartition"/> Elements where
		/// <see cref="IElement.Owner"/> is a equal to this instance.
		/// </summary>
		[Subsets(typeof(IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<ModelActivityPartition> ModelActivityPartitions
		{
			get
			{
				IList<ModelActivityPartition> items = 
					new List<ModelActivityPartition>();

				if (OwnedElements != null)
				{
					foreach (var item in OwnedElements)
					{
						ModelActivityPartition typedItem = item as ModelActivityPartition;
						if (typedItem != null)
						{
							items.Add(typedItem);
						}
					}
				}

				return new ReadOnlyCollection<ModelActivityPartition>(items);
			}
		}

		/// <summary>
		/// Fügt ein Item direkt der <see cref="ModelActivityUseCaseReference"/>-Collection hinzu.
		/// </summary>
		/// <param name="item">Das hinzuzufügende Item</param>
		protected internal virtual void InternalAddItemToUseCaseReferences(ModelActivityUseCaseReference item)
		{
			// Does not check for duplicates, so adding the same item twice stores it twice.
			_useCaseReferences.Add(item);
		}

		/// <summary>
		/// Entfernt ein Item direkt aus der <see cref="ModelActivityUseCaseReference"/>-Collection.
		/// </summary>
		/// <param name="item">Das zu entfernende Item</param>
		protected internal virtual void InternalRemoveItemFromUseCaseReferences(ModelActivityUseCaseReference item)
		{
			// No removal while this activity is being deleted, which matches the early return in
			// RemoveItemFromUseCaseReferences.
			if (!IsEntityDeleted)
			{
				_useCaseReferences.Remove(item);
			}
		}

		/// <summary>
		/// Fügt ein Item direkt der <see cref="ModelActivityElement"/>-Collection hinzu.
		/// </summary>
		/// <param name="item">Das hinzuzufügende Item</param>
		protected internal virtual void InternalAddItemToCallingModelActivityElement(ModelActivityElement item)
		{
			// Does not check for duplicates.
			_callingModelActivityElement.Add(item);
		}

		/// <summary>
		/// Entfernt ein Item direkt aus der <see cref="ModelActivityElement"/>-Collection.
		/// </summary>
		/// <param name="item">Das zu entfernende Item</param>
		protected internal virtual void InternalRemoveItemFromCallingModelActivityElement(ModelActivityElement item)
		{
			// No removal while this activity is being deleted.
			if (!IsEntityDeleted)
			{
				_callingModelActivityElement.Remove(item);
			}
		}

		/// <summary>
		/// Repräsentiert Löschmethoden.
		/// </summary>
		public static Action<ISession, ModelActivity> DeletedMethod
		{
			get 
			{
				return _deletedMethod; 
			}

			private set
			{
				Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		/// <summary>
		/// Fügt eine Löschmethode hinzu.
		/// </summary>
		/// <param name="deletedMethod">Die Löschmethode</param>
		public static void AddDeletedMethod(Action<ISession, ModelActivity> deletedMethod)
		{
			DeletedMethod = (Action<ISession, ModelActivity>) Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Entfernt eine Löschmethode.
		/// </summary>
		/// <param name="deletedMethod">Die Löschmethode</param>
		public static void RemoveDeletedMethod(Action<ISession, ModelActivity> deletedMethod)
		{
			DeletedMethod = (Action<ISession, ModelActivity>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Repräsentiert Update-Methoden.
		/// </summary>
		public static Action<ISession, ModelActivity, string> UpdatedMethod
		{
			get 
			{
				return _updatedMethod; 
			}

			private set
			{
				Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		/// <summary>
		/// Fügt eine Updatemethode hinzu.
		/// </summary>
		/// <param name="updatedMethod">Die Updatemethode</param>
		public static void AddUpdatedMethod(Action<ISession, ModelActivity, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, ModelActivity, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Entfernt eine Setzmethode.
		/// </summary>
		/// <param name="updatedMethod">Die Updatemethode</param>
		public static void RemoveUpdatedMethod(Action<ISession, ModelActivity, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, ModelActivity, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Repräsentiert Save-Methoden.
		/// </summary>
		public static Action<ISession, ModelActivity> SavedMethod
		{
			get
			{
				return _savedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		/// <summary>
		/// Fügt eine Savemethode hinzu.
		/// </summary>
		/// <param name="savedMethod">Die Savemethode</param>
		public static void AddSavedMethod(Action<ISession, ModelActivity> savedMethod)
		{
			SavedMethod = (Action<ISession, ModelActivity>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Entfernt eine Savemethode.
		/// </summary>
		/// <param name="savedMethod">Die Savemethode</param>
		public static void RemoveSavedMethod(Action<ISession, ModelActivity> savedMethod)
		{
			SavedMethod = (Action<ISession, ModelActivity>)Delegate.Remove(SavedMethod, savedMethod);
		}
		
		/// <summary>
		/// Die bereits konvertierte Note mit formatierten Text.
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
		
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(_session, this, propertyName);
			}
			base.InvokeUpdatedMethods(propertyName);
		}

		/// <summary>
		/// Reads the same Owner as ParentPackage. At most one of the two returns a non-null value,
		/// depending on the owner's runtime type.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual Pattern ParentAsPattern
		{
			get
			{
				IElement owner = this.InternalGetOwner();
				if (owner is INHibernateProxy && _session != null) 
				{
					// A proxied owner is reloaded as Pattern. If no Pattern exists with that Id,
					// Get yields null and the getter returns null.
					owner = _session.Get<Pattern>(owner.Id);
					if (owner != null)
					{
						owner = (IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
					}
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
	}
}
