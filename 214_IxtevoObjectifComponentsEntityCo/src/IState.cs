using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaAccessScopes;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{

	/// <summary>
	/// Base interface for state entities.
	/// </summary>
	[SemanticEntityName("State")]
	[GuaranteedAcceessKind((AccessKind.Read | AccessKind.Write | AccessKind.Delete))]
	public class IState : IStateElement
	{

		/// <summary>
		/// Holds the raw items, which may still be NHibernate proxies. Callers only see them
		/// through Actions, which hands out a read-only copy.
		/// </summary>
		private System.Collections.Generic.IList<IStateMachineAction> _actions = new System.Collections.Generic.List<IStateMachineAction>();
		public virtual ReadOnlyCollection<IStateMachineAction> Actions
        {
			get
			{
				// Builds a new list on every call, so a caller's collection does not change when
				// actions are later added or removed.
				IList<IStateMachineAction> backlinks = new List<IStateMachineAction>();
				for (int index = 0; index < _actions.Count; index++)
				{
					var backlink = _actions[index];
					INHibernateProxy proxy = backlink as INHibernateProxy;
					if (proxy != null)
					{
						// Each proxy is initialized and swapped for its real object. Reading this
						// property can therefore load data through the session.
						ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
							initializer.Initialize();
						// The unwrapped implementation is returned so that type checks and casts
						// by callers work on the concrete entity and not on the proxy.
						backlink = (IStateMachineAction)initializer.GetImplementation();
                    }
					backlinks.Add(backlink);
				}
				return new ReadOnlyCollection<IStateMachineAction>(backlinks);
			}
		}

        /// <summary>
        /// A delegate for validate methods.
        /// </summary>
        /// <param name="entity">The entity to validate.</param>
        /// <param name="session">The NHibernate session in which the entity is about to be saved.</param>
        /// <returns>Call this function when an entity is save. Return an error message if the
        /// validation is not satisified, return an empty string if validation was sucessfull.
        /// The save operation is prevented if the function returned an error message.</returns>
        private static Func<IState, ISession, string> _validationMethod;
		/// <summary>
		/// A delegate for validate methods.
		/// </summary>
		public static Func<IState, ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The setter swaps the combined delegate atomically. Add and remove still read the old
			// value first, so two registrations that race can lose one of them.
			private set
			{ Interlocked.Exchange(ref _validationMethod, value); }
		}

		/// <summary>
		/// An event called when the entity is loaded from the database. Don't add code to this method!
		/// This method is internal use only, all user defined code is executed by the <see cref="SavedMethod"/>.
		/// </summary>
		protected override void OnLoad()
		{
			base.OnLoad();
		}

		/// <summary>
		/// An event called when the entity is being saved to the database. Don't add code to this method!
		/// This method is internal use only, all user defined code is executed by the <see cref="SavedMethod"/>.
		/// </summary>
		protected override void OnSave()
		{
			base.OnSave();
			// Saved hooks run after the base save logic and get the entity's own session. With no
			// hooks registered, nothing extra happens.
			if (SavedMethod != null) SavedMethod(_session, this);
		}

		/// <summary>
		/// An event called when the entity is being updated writing to the database. Don't add code to this method!
		/// This method is internal use only, all user defined code is executed by the <see cref="SavedMethod"/>.
		/// </summary>
		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

		/// <summary>
		/// An event called when the entity is being deleted from the database. Don't add code to this method!
		/// This method is internal use only, all user defined code is executed by the <see cref="SavedMethod"/>.
		/// </summary>
		protected override void OnDelete()
		{
			// Deleted hooks run before the base delete logic, so they still see the entity before
			// the base code handles its removal.
			if (DeletedMethod != null) DeletedMethod(_session, this);
			base.OnDelete();
		}

		/// <summary>
		/// Validates the entity before the save operation is performed. Don't add code to this method!
		/// </summary>
		public override void Validate()
		{
			base.Validate();
			if (ValidationMethod != null)
			{
				string validationResult = string.Empty;
				// Each registered validator is called separately, not through a single delegate
				// invoke. Otherwise only the last validator's return value would survive.
				foreach (Func<IState, ISession, string> method in ValidationMethod.GetInvocationList().Cast<Func<IState, ISession, string>>())
				{
					string methodResult = method(this, _session);
					// A null or empty result counts as a pass. Non-empty results are joined with
					// newlines, for example "A" and "B" give "A" + NewLine + "B".
					if (!string.IsNullOrEmpty(methodResult))
						validationResult += ((string.IsNullOrEmpty(validationResult) ? "" : System.Environment.NewLine) + methodResult);
				}
				// Validation fails only when at least one validator returned text. The joined text
				// becomes the ValidationFailure message.
				if (!string.IsNullOrEmpty(validationResult)) throw new ValidationFailure(validationResult);
			}
		}

		/// <summary>
		/// Adds an item to the <see cref="Actions"/> collection.
		/// </summary>
		/// <param name="item">The item to add.</param>
		public virtual void AddItemToActions(IStateMachineAction item)
        {
			// The action is added by setting its parent and not by touching _actions directly.
			// Setting the same parent again is skipped, so adding twice does nothing.
			if (item.ParentAsState != this)
			{
				item.ParentAsState = this;
			}
        }

		/// <summary>
		/// Adds an item to the internal <see cref="Actions"/> collection without
		/// triggering any update.
		/// </summary>
		/// <param name="item">The item to add.</param>
		protected internal virtual void InternalAddItemToActions(IStateMachineAction item)
		{
            // Adds without any check, so calling this twice puts a duplicate in the list. It is
            // meant to be called from the parent-setting side.
            _actions.Add(item);
		}

		/// <summary>
		/// Removes an item from the <see cref="Actions"/> collection.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		public virtual void RemoveItemFromActions(IStateMachineAction item)
		{
			// Nothing is detached while this state is itself deleted.
			if (IsEntityDeleted)
				return;

			// A deleted action has its parent left as it is. It is only dropped from the local
			// list.
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromActions(item);
				return;
			}

			// The action is detached only if this state is its parent; otherwise the call has no
			// effect.
			if (item.ParentAsState == this)
			{
				item.ParentAsState = null;
			}
		}

		/// <summary>
		/// Removes an item from the internal <see cref="Actions"/> collection without
		/// triggering any update.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		protected internal virtual void InternalRemoveItemFromActions(IStateMachineAction item)
		{
			// Once the state is deleted, its list is no longer changed.
			if (!IsEntityDeleted)
            {
				_actions.Remove(item);
			}
		}

		/// <summary>
		/// A delegate to add a <b>validate</b> method.
		/// </summary>
		/// <param name="validationMethod">The method to add.</param>
		public static void AddValidationMethod(Func<IState, ISession, string> validationMethod)
		{
			// Delegate.Combine keeps the order of registration. Adding the same method twice makes
			// it run twice.
			ValidationMethod = (Func<IState, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// A delegate to remove a <b>validate</b> method.
		/// </summary>
		/// <param name="validationMethod">The method to remove.</param>
		public static void RemoveValidationMethod(Func<IState, ISession, string> validationMethod)
		{
			// Delegate.Remove takes out the last matching registration. If the method was never
			// added, nothing changes.
			ValidationMethod = (Func<IState, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		private byte[] _icon;
		/// <summary>
		/// Gets or sets the Icon property.
		/// </summary>
		[ByteArrayFormat("Icon")]
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual byte[] Icon
		{
			get { return _icon; }
			set { _icon = value; }
		}

		private string _note;
		/// <summary>
		/// Gets or sets the Note property.
		/// </summary>
		[LargeTextFormat("RTF")]
		public virtual string Note
		{
			get { return _note; }
			// Every assignment also refreshes NoteAsPlainText, so the two always match when Note
			// is set through this property.
			set { _note = value; NoteAsPlainText = RtfConverter.GetRtfAsPlainText(value, false); }
		}

		private static Action<ISession, IState> _deletedMethod;
		/// <summary>
		/// A event called when the entity is deleted from the database. Executes all methods
		/// registered by <see cref="AddDeletedMethod(Action)"/>.
		/// </summary>
		public static Action<ISession, IState> DeletedMethod
		{
			get { return _deletedMethod; }
			private set
			{ Interlocked.Exchange(ref _deletedMethod, value); }
		}

		/// <summary>
		/// A delegate to add a deleted method. The added methods are executed on any Delete event.
		/// </summary>
		/// <param name="deletedMethod">The method to add.</param>
		public static void AddDeletedMethod(Action<ISession, IState> deletedMethod)
		{
			DeletedMethod = (Action<ISession, IState>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// A delegate to delete a deleted method. The added methods are executed on any Delete event.
		/// </summary>
		/// <param name="deletedMethod">The method to remove.</param>
		public static void RemoveDeletedMethod(Action<ISession, IState> deletedMethod)
		{
			DeletedMethod = (Action<ISession, IState>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		private static Action<ISession, IState, string> _updatedMethod;
		/// <summary>
		/// A event called when a property of the entity is updated. Executes all methods
		/// registered by <see cref="AddUpdatedMethod"/>
		/// </summary>
		/// <remarks>
		/// Note that it is preferable to make changes before the entity is written to
		/// Database, i.e. when the property is updated (Updated event) or when saving
		/// (Saved event).
		/// Note in particular that the event does not not necessarily occur within a 
		/// transaction! Often properties are correctly updated by batch.
		/// Therefore, write operations within this event are strongly discouraged.
		/// </remarks>
		public static Action<ISession, IState, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set
			{ Interlocked.Exchange(ref _updatedMethod, value); }
		}

		private string _noteAsPlainText;
		/// <summary>
		/// Gets or sets the NoteAsPlainText property.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual string NoteAsPlainText
		{
			get { return _noteAsPlainText; }
			// The setter is protected so that the plain-text copy is written through Note and not
			// on its own.
			protected set { _noteAsPlainText = value; }
		}

		/// <summary>
		/// A delegate to add a updated method. The added methods are executed on any Update event.
		/// </summary>
		/// <param name="updatedMethod">The method to add.</param>
		public static void AddUpdatedMethod(Action<ISession, IState, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, IState, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// A delegate to delete a updated method. The added methods are executed on any Update event.
		/// </summary>
		/// <param name="updatedMethod">The method to remove.</param>
		public static void RemoveUpdatedMethod(Action<ISession, IState, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, IState, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		private long _position;
		/// <summary>
		/// Gets or sets the Position property.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual long Position
		{
			get { return _position; }
			set
			{
				_position = value;
				// Only Position fires updated hooks here. Setting Icon or Note does not call
				// InvokeUpdatedMethods.
				InvokeUpdatedMethods("Position");
			}
		}

		private static Action<ISession, IState> _savedMethod;
		/// <summary>
		/// A event called when the entity is saved to the database. Executes all methods
		/// registered by <see cref="AddSavedMethod(Action)"/>
		/// </summary>
		/// <remarks>
		/// Note that is is preferable to make changes before the entity is written to
		/// Database, i.e. when the property is updated (Updated event) or when saving
		/// (Saved event).
		/// Note in particular that the event does not not necessarily occur within a transaction!
		/// Often properties are correctly updated by batch.
		/// Therefore, write operations within this event are strongly discouraged.
		/// </remarks>
		public static Action<ISession, IState> SavedMethod
		{
			get { return _savedMethod; }
			private set
			{ Interlocked.Exchange(ref _savedMethod, value); }
		}

		/// <summary>
		/// A delegate to add a saved method. The added methods are executed on any Save event.
		/// </summary>
		/// <param name="savedMethod">The method to add.</param>
		public static void AddSavedMethod(Action<ISession, IState> savedMethod)
		{
			SavedMethod = (Action<ISession, IState>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// A delegate to delete a saved method. The added methods are executed on any Save event.
		/// </summary>
		/// <param name="savedMethod">The method to remove.</param>
		public static void RemoveSavedMethod(Action<ISession, IState> savedMethod)
		{
			SavedMethod = (Action<ISession, IState>)Delegate.Remove(SavedMethod, savedMethod);
		}

		private System.Collections.Generic.IList<StateAccess> _stateAccess = new System.Collections.Generic.List<StateAccess>();

		/// <summary>
		/// Gets the StateAccess property.
		/// </summary>
		public virtual ReadOnlyCollection<StateAccess> StateAccess
		{
			get
			{
				IList<StateAccess> backlinks = new List<StateAccess>();
				for (int index = 0; index < _stateAccess.Count; index++)
				{
					var backlink = _stateAccess[index];
					INHibernateProxy proxy = backlink as INHibernateProxy;
					if (proxy != null)
					{
						ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
							initializer.Initialize();
						backlink = (StateAccess)initializer.GetImplementation();
					}
					backlinks.Add(backlink);
				}

				return new ReadOnlyCollection<StateAccess>(backlinks);
			}
		}
		/// <summary>
		/// Adds an item to the <see cref="StateAccess"/> collection.
		/// </summary>
		/// <param name="item">The item to add.</param>
		public virtual void AddItemToStateAccess(StateAccess item)
		{
			// As with actions, the link is made from the item's side by setting State, and setting
			// the same owner again is skipped.
			if (item.State != this)
			{
				item.State = this;
			}
		}

		/// <summary>
		/// Adds an item to the internal <see cref="StateAccess"/> collection without
		/// triggering any update.
		/// </summary>
		/// <param name="item">The item to add.</param>
		protected internal virtual void InternalAddItemToStateAccess(StateAccess item)
		{
            // Adds without checking for duplicates. It is meant to be called from the StateAccess
            // side.
            _stateAccess.Add(item);
		}

		/// <summary>
		/// Removes an item from the <see cref="StateAccess"/> collection.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		public virtual void RemoveItemFromStateAccess(StateAccess item)
		{
			// The same rules as RemoveItemFromActions: deleted owner means no change, a deleted
			// item is only dropped locally, and otherwise the item is detached only if this state
			// owns it.
			if (IsEntityDeleted)
				return;

			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromStateAccess(item);
				return;
			}

			if (item.State == this)
			{
				item.State = null;
			}
		}

		/// <summary>
		/// Removes an item from the internal <see cref="StateAccess"/> collection without
		/// triggering any update.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		protected internal virtual void InternalRemoveItemFromStateAccess(StateAccess item)
		{
			if (!IsEntityDeleted)
            {
				_stateAccess.Remove(item);
			}
		}

		/// <summary>
		/// This method is called when an object that also can be used as a value changes.
		/// </summary>
		/// <param name="propertyName">The name of the property (empty string for all properties).</param>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Hooks for this type run before the base class's handling of the same property name.
			if (UpdatedMethod != null)
				UpdatedMethod(_session, this, propertyName);

			base.InvokeUpdatedMethods(propertyName);
		}
	} // IState
} // Ixtevo.Objectif.Components.EntityComponent.Entities
