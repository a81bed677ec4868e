using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaAccessScopes;
using NHibernate;
using NHibernate.Proxy;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// Used to represent state machines, which can be attached to a class, a collabration or an activity.
	/// </summary>
	/// <remarks>
	///<para><table class="hecToc">
	/// <thead>
	/// <tr><th colspan='4'><div class="seeAlso">Generated summaries for <b><i>IStateMachine</i></b> entity</div></th></tr>
	/// <tr>
	/// 	<th>#</th><th>Summary</th><th>Links</th><th>Private</th>
	/// </tr></thead>
	/// <tbody>
	/// <tr>
	/// 	<th>1</th><td><div class="summaryCol1">Used to represent state machines, which can be attached to a class, a collabration or an activity.</div></td>
	/// 	<td><div class="summaryCol2">TO BE DONE.</div></td>
	/// 	<td><div class="summaryCol3">NO.</div></td>
	/// </tr>
	/// </tbody></table></para>
	/// </remarks>
	[SemanticEntityName("StateMachine")]
	[GuaranteedAcceessKind((AccessKind.Read | AccessKind.Write))]
	[AllowedCopyMoveAction(CopyMoveAction.Move | CopyMoveAction.CrossModel, false)]
	public class IStateMachine : IElement
	{
		/// <summary>
		/// Static, so one set of validation callbacks is shared by every state machine in the
		/// process; registration affects all instances.
		/// </summary>
		private static Func<IStateMachine, ISession, string> _validationMethod;
		
		/// <summary>
		/// Event-to-machine links are kept from the event side; this list is only changed through
		/// InternalAddItemToEvents and InternalRemoveItemFromEvents.
		/// </summary>
		private IList<IEventType> _events = new List<IEventType>();
		private IList<StereoTypeBehaviour> _stereoTypeBehaviours = new List<StereoTypeBehaviour>();
		/// <summary>
		/// A zero-or-one association stored as a list; the InitialState setter keeps it at zero or
		/// one entry, and the getter reads only the first.
		/// </summary>
		private IList<IStateElement> _initialState = new List<IStateElement>();
		/// <summary>
		/// Same zero-or-one list pattern as the initial state, kept to at most one entry by the
		/// DefaultEventType setter.
		/// </summary>
		private IList<IEventType> _defaultEventType = new List<IEventType>();
		private string _note;
		private static Action<ISession, IStateMachine> _deletedMethod;
		private static Action<ISession, IStateMachine, string> _updatedMethod;
		private static Action<ISession, IStateMachine> _savedMethod;
		private string _noteAsPlainText;
		private bool _createAutoRevisionForChanges;
		private bool _allowTriggeringMultipleStateTransitionsAtOnce;

		/// <summary>
		/// Gets or sets a method to validate created <see cref="IStateMachine"/> before saving it to the database.
		/// <para><b>Described by:</b><br />
		/// <b>IStateMachine</b> entity's summary. </para>
		/// </summary>
		/// <value>
		/// The <see cref="Func{IStateMachine, ISession, String}"/> delegate.
		/// </value>
		public static Func<IStateMachine, ISession, string> ValidationMethod
		{
            get { return _validationMethod; }
			private set
			{
				// Each add or remove builds a new delegate and swaps it in, so readers never see a
				// half-built invocation list. Two concurrent Add calls can still overwrite each
				// other, because the read and the write are separate steps.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

        /// <summary>
        /// <i> Overriden callback method for OnLoad.</i>
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();
		}

        /// <summary>
        /// <i> Overriden callback method for OnSave.</i>
        /// </summary>
        protected override void OnSave()
        {
            // Saved callbacks run after the base save logic, so they see the entity as the base
            // class left it.
            base.OnSave();
            if (SavedMethod != null)
                SavedMethod(_session, this);
		}

        /// <summary>
        /// <i> Overriden callback method for OnUpdate.</i>
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();
		}

        /// <summary>
        /// <i> Overriden callback method for OnDelete.</i>
        /// </summary>
        protected override void OnDelete()
        {
            // Deleted callbacks run before base.OnDelete, while the entity and its associations
            // are still intact.
            if (DeletedMethod != null)
                DeletedMethod(_session, this);
            
            base.OnDelete();
		}
		
		/// <summary>
		/// Validates the entity. This method will be called by ORM tool and should not be modified.      
		/// </summary>
		public override void Validate()
        {
            base.Validate();
            if (ValidationMethod != null)
            {
                // Collects the messages of all callbacks; an empty string from a callback means it
                // passed.
                string succeededValidationResult = string.Empty;
                // Each callback is invoked separately. Invoking the combined delegate directly
                // would return only the last callback's result.
                foreach (var func in ValidationMethod.GetInvocationList().Cast<Func<IStateMachine, ISession, string>>())
                {
                    // The messages are joined with a line break between them.
                    succeededValidationResult += (string.IsNullOrEmpty(succeededValidationResult) ?
                        string.Empty : Environment.NewLine)
                        + func(this, _session);
                }

                // A single combined ValidationFailure is thrown, so the save is rejected with
                // every message instead of only the first.
                if (!string.IsNullOrEmpty(succeededValidationResult))
                {
                    throw new NHibernate.Classic.ValidationFailure(succeededValidationResult);
                }
            }
		}
#region The entity's associations and attributes

		/// <summary>
		/// Represents the states owned by the state machine. It subsets IElement.OwnedElements.
		/// </summary>
		/// <value>
		/// <para>A readonly collection of <see cref="IStateElement"/></para>
		/// </value>
		[Subsets(typeof(IElement), nameof(OwnedElements))]
		public virtual ReadOnlyCollection<IStateElement> States
        {
            get
            {
                // A fresh snapshot is built on each call. Later changes to OwnedElements do not
                // show up in a collection that was already returned.
                IList<IStateElement> tempList = new List<IStateElement>();
                if (OwnedElements != null)
                {
                    foreach (var item in OwnedElements)
                    {
                        IStateElement itemAsOpaqueAction = item as IStateElement;
                        // Non-state children of OwnedElements, such as transitions, are filtered
                        // out here.
                        if ((itemAsOpaqueAction != null) && true)
                        {
                            tempList.Add(itemAsOpaqueAction);
                        }
                    }
                }
                return new ReadOnlyCollection<IStateElement>(tempList);
            }
        }
        
        /// <summary>
		/// Represents the transitions owned by the state machine. It subsets IElement.OwnedElements.
		/// </summary>
		/// <value>
		/// A readonly collection of <see cref="ITransitionType"/>
        /// </value>
        [Subsets(typeof(IElement), nameof(OwnedElements))]
        public virtual ReadOnlyCollection<ITransitionType> Transitions
        {
            get
            {
                // Transitions share OwnedElements with states; only ITransitionType entries are
                // returned.
                IList<ITransitionType> tempList = new List<ITransitionType>();
                if (OwnedElements != null)
                {
                    foreach (var item in OwnedElements)
                    {
                        ITransitionType itemAsTransition = item as ITransitionType;
                        if ((itemAsTransition != null) && true)
                        {
                            tempList.Add(itemAsTransition);
                        }
                    }
                }
                return new ReadOnlyCollection<ITransitionType>(tempList);
            }
        }
        
        ///<summary>Redefines return type IPackage instead of IElement</summary>
        [Subsets(typeof(IElement), nameof(IElement.Owner))]
        public virtual IPackage Package
        {
            get
            {
                // always use this method to avoid OwnerProxy!
                var owner = InternalGetOwner();
                // The owner may be a lazy proxy for a different concrete type, so "as IPackage" on
                // the proxy would fail. It is reloaded and unproxied through the session first.
                // With no session, the proxy itself is tested and the result may be null.
                if ((owner is INHibernateProxy) && (_session != null))
                {
                    // unproxy for old entities
                    owner = _session.Get<IPackage>(owner.Id);
                    if (owner != null)
                    {
                        owner = (IPackage)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                    }
                }
                return owner as IPackage;
            }
            set
            {
                // Owner is assigned only on a real change, which avoids triggering the Owner
                // setter's side effects for the same value.
                if (Owner == null || !Owner.Equals(value))
                {
                    Owner = value;
                }
            }
        }
		/// <summary>
		/// <para>Adds a new validation method to the <see cref="IStateMachine"/>.</para>
		/// The method is invoked in <see cref="IElement.Validate"/> method as a callback method.        
		/// <para><b>Described by:</b><br />
		/// <b>IStateMachine</b> entity's summary. </para>
		/// </summary>
		/// <param name="validationMethod">The method to invoke as a callback method.</param>
		public static void AddValidationMethod(Func<IStateMachine, ISession, string> validationMethod)
		{
			// Delegate.Combine ignores a null argument, so adding null leaves the list as it was.
			ValidationMethod = (Func<IStateMachine, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}
		
		/// <summary>
		/// <para>Removes the given validation method from the <see cref="IStateMachine"/> or does nothing if it's not found from the <see cref="IStateMachine"/>.</para>
		/// The method is invoked in <see cref="IElement.Validate"/> method as a callback method.        
		/// <para><b>Described by:</b><br />
		/// <b>IStateMachine</b> entity's summary. </para>
		/// </summary>
		/// <param name="validationMethod">The method to remove</param>
		public static void RemoveValidationMethod(Func<IStateMachine, ISession, string> validationMethod)
		{
			// Delegate.Remove removes the last matching occurrence. If the same method was added
			// twice, one copy stays registered.
			ValidationMethod = (Func<IStateMachine, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
		
		/// <summary>
        /// Returns readable collection of <see cref="Events"/> objects.
        /// </summary>
        /// <value>
        /// A new collection of <see cref="Events"/> objects.
        /// </value>
        public virtual ReadOnlyCollection<IEventType> Events
        {
            get
            {
                IList<IEventType> tempList = new List<IEventType>();
                for (int i = 0; i < _events.Count; i++)
                {
                    IEventType obj = _events[i];
                    // Lazy-loaded entries are initialized and replaced by their real instances, so
                    // callers can type-test and compare the returned objects directly.
                    var proxy = obj as INHibernateProxy;
                    if (proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        obj = (IEventType)initializer.GetImplementation();
                    }
                    tempList.Add(obj);
                }
                return new ReadOnlyCollection<IEventType>(tempList);
            }
        }
        
        
        /// <summary>
        /// <para>Adds the specific <c>item</c> (<see cref="IEventType"/>) to the collection <c>Events</c>.</para>
        /// </summary>
        /// <param name="item"><see cref="IEventType"/> to add.</param>
        public virtual void AddItemToEvents(IEventType item)
        {
            // The event owns the link. Setting its StateMachine is expected to call back into
            // InternalAddItemToEvents, so this method never touches _events itself.
            if (item.StateMachine != this)
            {
                item.StateMachine = this;
            }
        }
        
        /// <summary>
        /// Only the framework should invoke this method, application must never call this directly.
        /// </summary>
        /// <param name="item">The <i>Saved State Machine for the Events</i>.</param>
        protected internal virtual void InternalAddItemToEvents(IEventType item)
        {
            // Adds without a duplicate check; callers must ensure the item is not already in the
            // list.
            _events.Add(item);
        }
        
        /// <summary>
        /// Removes the specific <c>item</c> (<see cref="IEventType"/>) from context of current <c>IStateMachine.Events</c> object.
        /// </summary>
        /// <param name="item"><see cref="IEventType"/> to remove.</param>
        public virtual void RemoveItemFromEvents(IEventType item)
        {
            // Once this machine is deleted its collections are left as loaded, so the delete
            // cascade does not change them while it is running.
            if (IsEntityDeleted)
                return;

            // A deleted event can no longer have its StateMachine reassigned, so it is removed
            // from the list directly.
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromEvents(item);
                return;
            }

            if (item.StateMachine == this)
            {
                item.StateMachine = null;
            }
        }

        /// <summary>
        /// Only the framework should invoke this method, application must never call this directly.
        /// </summary>
        /// <param name="item">The <i>Saved State Machine for the Events</i>.</param>
        protected internal virtual void InternalRemoveItemFromEvents(IEventType item)
        {
            if (IsEntityDeleted)
                return;
            
            // Removing an item that is not in the list does nothing.
            _events.Remove(item);
        }
        
        /// <summary>
        /// Provides access to the <c>Note</c> attribute of the entity.
        /// </summary>
        /// <value>
        /// Current text of which will be on note of state machine.
        /// </value>
        [LargeTextFormat("RTF")]
        public virtual string Note
        {
            get { return _note; }
            set
            {
                _note = value;
                // The plain-text copy is rebuilt on every assignment, so the two notes always
                // match. This is the only place in this class that sets NoteAsPlainText.
                NoteAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
            }
        }
        
        
        /// <summary>
        /// Returns readable collection of <see cref="StereoTypeBehaviours"/> objects.
        /// </summary>
        /// <value>
        /// A new collection of <see cref="StereoTypeBehaviours"/> objects.
        /// </value>
        public virtual ReadOnlyCollection<StereoTypeBehaviour> StereoTypeBehaviours
        {
            get
            {
                IList<StereoTypeBehaviour> tempList = new List<StereoTypeBehaviour>();
                for (int i = 0; i < _stereoTypeBehaviours.Count; i++)
                {
                    StereoTypeBehaviour obj = _stereoTypeBehaviours[i];
                    var proxy = obj as INHibernateProxy;
                    if (proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        obj = (StereoTypeBehaviour)initializer.GetImplementation();
                    }
                    tempList.Add(obj);
                }
                return new ReadOnlyCollection<StereoTypeBehaviour>(tempList);
            }
        }
        
        /// <summary>
        /// Provides access to <c>InitialState</c> property of the entity.
        /// <para>This property is generated for association having zero or one multiplicity at the other end. This property provides usual access to the 
        /// referenced entity of the association. You can also reference this item through a special collection property. </para>
        /// </summary>
        /// <value>
        /// An instance of <see cref="IStateElement"/> or null, if there is no associated object.
        /// </value>
        public virtual IStateElement InitialState
        {
            get
            {
                IStateElement firstItemInList = null;
                // An empty list means there is no initial state, and null is returned.
                if (_initialState.Count > 0)
                {
                    firstItemInList = _initialState[0];
                    var proxy = firstItemInList as INHibernateProxy;
                    if (proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        firstItemInList = (IStateElement)initializer.GetImplementation();
                    }
                }
                return firstItemInList;
            }
            set
            {
                if (!IsEntityDeleted)
                {
                    if (value == null)
                    {
                        // Iterates over a copy because entries are removed during the loop. Each
                        // removed state is told it is no longer the initial state, so both sides
                        // stay in sync.
                        foreach (IStateElement item in new List<IStateElement>(_initialState))
                        {
                            _initialState.Remove(item);
                            item.SetStateMachineWhereIAmInitialState(null);
                        }
                    }
                    else
                    {
                        // Assigning the same state again does nothing, which stops the two sides
                        // from calling each other back and forth.
                        if (!_initialState.Contains(value))
                        {
                            _initialState.Add(value);
                            value.SetStateMachineWhereIAmInitialState(this);
                        }
                        // Any previous initial state is dropped, so exactly one remains. For
                        // example, with [A] and a new value B, the list becomes [A, B] and then
                        // [B], and A's back-reference is cleared.
                        if (_initialState.Count > 1)
                        {
                            foreach (IStateElement item in new List<IStateElement>(_initialState))
                            {
                                if (item != value)
                                {
                                    _initialState.Remove(item);
                                    item.SetStateMachineWhereIAmInitialState(null);
                                }
                            }
                        }
                    }
                }
            }
        }
        
        
        /// <summary>
        /// Provides access to <c>DefaultEventType</c> property of the entity.
        /// <para>This property is generated for association having zero or one multiplicity at the other end. This property provides usual access to the 
        /// referenced entity of the association. You can also reference this item through a special collection property. </para>
        /// </summary>
        /// <value>
        /// An instance of <see cref="IEventType"/> or null, if there is no associated object.
        /// </value>
        public virtual IEventType DefaultEventType
        {
            get
            {
                IEventType firstItemInList = null;
                if (_defaultEventType.Count > 0)
                {
                    firstItemInList = _defaultEventType[0];
                    var proxy = firstItemInList as INHibernateProxy;
                    if (proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        firstItemInList = (IEventType)initializer.GetImplementation();
                    }
                }
                return firstItemInList;
            }
            set
            {
                if (!IsEntityDeleted)
                {
                    // Clearing detaches every current default event and resets each event's
                    // back-reference.
                    if (value == null)
                    {
                        foreach (IEventType item in new List<IEventType>(_defaultEventType))
                        {
                            _defaultEventType.Remove(item);
                            item.SetStateMachineWhereIAmDefaultEvent(null);
                        }
                    }
                    else
                    {
                        // Adds the new default only if missing, then removes all others so the
                        // list keeps a single entry.
                        if (!_defaultEventType.Contains(value))
                        {
                            _defaultEventType.Add(value);
                            value.SetStateMachineWhereIAmDefaultEvent(this);
                        }
                        if (_defaultEventType.Count > 1)
                        {
                            foreach (IEventType item in new List<IEventType>(_defaultEventType))
                            {
                                if (item != value)
                                {
                                    _defaultEventType.Remove(item);
                                    item.SetStateMachineWhereIAmDefaultEvent(null);
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// <para>Adds the specific <c>item</c> (<see cref="StereoTypeBehaviour"/>) to the collection <c>StereoTypeBehaviours</c>.</para>
        /// </summary>
        /// <param name="item"><see cref="StereoTypeBehaviour"/> to add.</param>
        public virtual void AddItemToStereoTypeBehaviours(StereoTypeBehaviour item)
        {
            // As with events, the behaviour side owns the link, and changing its StateMachine is
            // expected to update this collection.
            if (item.StateMachine != this)
            {
                item.StateMachine = this;
            }
        }
        
        /// <summary>
        /// Only the framework should invoke this method, application must never call this directly.
        /// </summary>
        /// <param name="item">The <i>Saved State Machine for the StereoTypeBehaviours</i>.</param>
        protected internal virtual void InternalAddItemToStereoTypeBehaviours(StereoTypeBehaviour item)
        {
            _stereoTypeBehaviours.Add(item);
        }
        
        /// <summary>
        /// Removes the specific <c>item</c> (<see cref="StereoTypeBehaviour"/>) from context of current <c>IStateMachine.StereoTypeBehaviours</c> object.
        /// </summary>
        /// <param name="item"><see cref="StereoTypeBehaviour"/> to remove.</param>
        public virtual void RemoveItemFromStereoTypeBehaviours(StereoTypeBehaviour item)
        {
            if (IsEntityDeleted)
                return;

            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromStereoTypeBehaviours(item);
                return;
            }

            if (item.StateMachine == this)
            {
                item.StateMachine = null;
            }
        }
        
        /// <summary>
        /// Only the framework should use this method, the application must never call this directly.
        /// </summary>
        /// <param name="item">Item to remove.</param>
        protected internal virtual void SetInitialState(IStateElement item)
        {
            // This is called from the state side, so it changes only this list and never calls
            // back into the state. Doing so would loop.
            if (item == null)
            {
                foreach (IStateElement item2 in new List<IStateElement>(_initialState))
                {
                    _initialState.Remove(item2);
                }
            }
            else
            {
                if (!_initialState.Contains(item))
                {
                    _initialState.Add(item);
                }
                if (_initialState.Count > 1)
                {
                    foreach (IStateElement item2 in new List<IStateElement>(_initialState))
                    {
                        // Only entries that still point back to this machine are removed. A
                        // deleted state or one already moved elsewhere is left for its own
                        // cleanup. Because of this, the list can briefly hold more than one entry.
                        if ((item2 != item) && !item2.IsEntityDeleted && Equals(item2.StateMachineWhereIAmInitialState))
                        {
                            _initialState.Remove(item2);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Only the framework should invoke this method, application must never call this directly.
        /// </summary>
        /// <param name="item">The <i>Saved State Machine for the StereoTypeBehaviours</i>.</param>
        protected internal virtual void InternalRemoveItemFromStereoTypeBehaviours(StereoTypeBehaviour item)
        {
            if (IsEntityDeleted)
                return;
            
            _stereoTypeBehaviours.Remove(item);
        }
        
        /// <summary>
        /// Only the framework should use this method, the application must never call this directly.
        /// </summary>
        /// <param name="item">Item to remove.</param>
        protected internal virtual void SetDefaultEventType(IEventType item)
        {
            // The mirror of SetInitialState for default events; it changes only this side of the
            // link.
            if (item == null)
            {
                foreach (IEventType item2 in new List<IEventType>(_defaultEventType))
                {
                    _defaultEventType.Remove(item2);
                }
            }
            else
            {
                if (!_defaultEventType.Contains(item))
                {
                    _defaultEventType.Add(item);
                }
                if (_defaultEventType.Count > 1)
                {
                    foreach (IEventType item2 in new List<IEventType>(_defaultEventType))
                    {
                        // Keeps other entries that are deleted or no longer point here; only live
                        // entries still linked back to this machine are removed.
                        if ((item2 != item) && !item2.IsEntityDeleted && Equals(item2.StateMachineWhereIAmDefaultEvent))
                        {
                            _defaultEventType.Remove(item2);
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Gets or sets a method that is be called when object is deleted.
		/// </summary>
        /// <value>
        /// The <see cref="Action{ISession, IStateMachine}"/> delegate.
        /// </value>
        public static Action<ISession, IStateMachine> DeletedMethod
		{
            get { return _deletedMethod; }
			private set
			{
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}
		
		/// <summary>
		/// Adds new method to <see cref="DeletedMethod"/> delegate.
		/// </summary>
		/// <param name="deletedMethod">The method to add.</param>
		public static void AddDeletedMethod(Action<ISession, IStateMachine> deletedMethod)
		{
			DeletedMethod = (Action<ISession, IStateMachine>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		
		/// <summary>
		/// Removes the existing method from <see cref="DeletedMethod"/> delegate or does nothing if the specified delegate could not be be found.
		/// </summary>
		/// <param name="deletedMethod">The method to remove.</param>
		public static void RemoveDeletedMethod(Action<ISession, IStateMachine> deletedMethod)
		{
			DeletedMethod = (Action<ISession, IStateMachine>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Gets or sets a method that is be called when object is updated..
		/// </summary>
        /// <value>
        /// The <see cref="Action{ISession, IStateMachine, String}"/> delegate.
        /// </value>
        public static Action<ISession, IStateMachine, string> UpdatedMethod
		{
            get { return _updatedMethod; }
			private set
			{
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}
		
		/// <summary>
		/// Adds new method to <see cref="UpdatedMethod"/> delegate.
		/// </summary>
		/// <param name="updatedMethod">The method to add.</param>
		public static void AddUpdatedMethod(Action<ISession, IStateMachine, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, IStateMachine, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		
		/// <summary>
		/// Removes the existing method from <see cref="UpdatedMethod"/> delegate or does nothing if the specified delegate could not be be found.
		/// </summary>
		/// <param name="updatedMethod">The method to remove.</param>
		public static void RemoveUpdatedMethod(Action<ISession, IStateMachine, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, IStateMachine, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Gets or sets a method that is be called when object is created.
		/// </summary>
		/// <value>
		/// The <see cref="Action{ISession, IStateMachine}"/> delegate.
		/// </value>
		public static Action<ISession, IStateMachine> SavedMethod
		{
            get { return _savedMethod; }
			private set
			{
				System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}
		
		/// <summary>
		/// Adds new method to <see cref="SavedMethod"/> delegate.
		/// </summary>
		/// <param name="savedMethod">The method to add.</param>
		public static void AddSavedMethod(Action<ISession, IStateMachine> savedMethod)
		{
			SavedMethod = (Action<ISession, IStateMachine>)Delegate.Combine(SavedMethod, savedMethod);
		}
		
		/// <summary>
		/// Removes the existing method from <see cref="SavedMethod"/> delegate or does nothing if the specified delegate could not be be found.
		/// </summary>
		/// <param name="savedMethod">The method to remove.</param>
		public static void RemoveSavedMethod(Action<ISession, IStateMachine> savedMethod)
		{
			SavedMethod = (Action<ISession, IStateMachine>)Delegate.Remove(SavedMethod, savedMethod);
		}
		
		/// <summary>
		/// Provides access to the <c>NoteAsPlainText</c> attribute of the entity.
		/// </summary>
		/// <value>
		/// Access to note in plain text.
		/// </value>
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
		
		/// <summary>
		/// Provides access to the <c>CreateAutoRevisionForChanges</c> attribute of the entity.
		/// </summary>
		/// <value>
		/// Access to the value if automatic revision creation should be performed for changes that would otherwise beillegal, such as deleting the IStateMachine
		/// </value>
		public virtual bool CreateAutoRevisionForChanges
		{
            get
			{ 
                return _createAutoRevisionForChanges;
			}
			set
			{
                _createAutoRevisionForChanges = value;
                // The updated callbacks fire even when the new value equals the old one.
                InvokeUpdatedMethods("CreateAutoRevisionForChanges");
			}
		}
		
		/// <summary>
		/// Provides access to the <c>AllowTriggeringMultipleStateTransitionsAtOnce</c> attribute of the entity.
		/// </summary>
		/// <value>
		/// Access to boolean that specifies, whether it is permitted, that a trigger event of a transition can trigger multiple other members of a statemachine
		/// </value>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual bool AllowTriggeringMultipleStateTransitionsAtOnce
		{
            get
			{ 
                return _allowTriggeringMultipleStateTransitionsAtOnce;
			}
			set
			{
                _allowTriggeringMultipleStateTransitionsAtOnce = value;
                InvokeUpdatedMethods("AllowTriggeringMultipleStateTransitionsAtOnce");
			}
		}

        /// <summary>
        /// Invokes method for updated entity
        /// </summary>
        /// <param name="propertyName">Changed property name</param>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This type's callbacks run before the base class's, and each callback receives the
            // name of the changed property.
            if (UpdatedMethod != null)
                UpdatedMethod(_session, this, propertyName);

            base.InvokeUpdatedMethods(propertyName);
		}

        /// <summary>
        /// Redefines return type Pattern instead of IElement
        /// </summary>
        [Subsets(typeof(IElement), nameof(IElement.Owner))]
        public virtual Pattern ParentAsPattern
		{
            get
            {
                // always use this method to avoid OwnerProxy!
				var owner = InternalGetOwner();
				// Same unproxy step as in Package. Without it, a proxied owner of another concrete
				// type would give null here.
				if ((owner is INHibernateProxy) && (_session != null))
				{
					// unproxy for old entities
					owner = _session.Get<Pattern>(owner.Id);
					if (owner != null)
					{
						owner = (Pattern) _session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
					}
				}	
				return owner as Pattern;
            }
			set
            {
                // Same change check as in Package. Package and ParentAsPattern both write Owner,
                // so setting one replaces the other.
                if (Owner == null || !Owner.Equals(value))
                {
                    Owner = value;
                }
            }
		}
#endregion
    }
}
