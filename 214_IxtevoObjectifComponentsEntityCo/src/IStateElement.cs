using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NHibernate;
using NHibernate.Proxy;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// Used to represent states in state machines.
	/// </summary>
	/// <remarks>
	///<para><table class="hecToc">
	/// <thead>
	/// <tr><th colspan='4'><div class="seeAlso">Generated summaries for <b><i>IStateElement</i></b> entity</div></th></tr>
	/// <tr>
	/// 	<th>#</th><th>Summary</th><th>Links</th><th>Private</th>
	/// </tr></thead>
	/// <tbody>
	/// <tr>
	/// 	<th>1</th><td><div class="summaryCol1"><div>Entity for representing states in a state machine.<para>Used to represent states in state machines.</para></div></div></td>
	/// 	<td><div class="summaryCol2">TO BE DONE.</div></td>
	/// 	<td><div class="summaryCol3">NO.</div></td>
	/// </tr>
	///</tbody></table></para>
	/// </remarks>
	[SemanticEntityName("StateElement")]
	[GuaranteedAcceessKind((AccessKind.Read | AccessKind.Write))]
	public class IStateElement : IElement
	{
		/// <summary>
		/// Static, so these callbacks are shared by all states in the process.
		/// </summary>
		private static Func<IStateElement, ISession, string> _validationMethod;
		/// <summary>
		/// The back-reference of the zero-or-one InitialState association on IStateMachine. It is
		/// kept in step with that machine's _initialState list.
		/// </summary>
		private IStateMachine _stateMachineWhereIAmInitialState;
		private static Action<ISession, IStateElement> _deletedMethod;
		private static Action<ISession, IStateElement, string> _updatedMethod;
		private static Action<ISession, IStateElement> _savedMethod;

		/// <summary>
		/// Gets or sets a method to validate created <see cref="IStateElement"/> before saving it to the database.
		/// <para><b>Described by:</b><br />
		/// <b>IStateElement</b> entity's summary. </para>
		/// </summary>
		/// <value>
		/// The <see cref="Func{IStateElement, ISession, String}"/> delegate.
		/// </value>
		public static Func<IStateElement, ISession, string> ValidationMethod
		{
            get { return _validationMethod; }
			private set
			{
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
            base.OnSave();

            // Saved callbacks run after the base save logic.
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
			// Deleted callbacks run first, while the state still shows as the machine's initial
			// state.
			if (DeletedMethod != null)
				DeletedMethod(_session, this);

			// If this state is its machine's initial state, that link is cleared before the base
			// delete. Otherwise the machine would keep pointing at a deleted state.
			if( StateMachineWhereIAmInitialState != null )
			{
				 // Setting InitialState to null also resets this state's back-reference through
				 // SetStateMachineWhereIAmInitialState.
				 StateMachineWhereIAmInitialState.InitialState = null;
			}
            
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
                string succeededValidationResult = string.Empty;
                // Each callback is called on its own so that every message is collected, not only
                // the last one's return value.
                foreach (var func in ValidationMethod.GetInvocationList().Cast<Func<IStateElement, ISession, string>>())
                {
                    // The messages are joined with a line break between them.
                    succeededValidationResult += (string.IsNullOrEmpty(succeededValidationResult) ?
                        string.Empty : Environment.NewLine)
                        + func(this, _session);
                }

                // An empty combined result means every callback passed.
                if (!string.IsNullOrEmpty(succeededValidationResult))
                {
                    throw new NHibernate.Classic.ValidationFailure(succeededValidationResult);
                }
            }
		}
#region The entity's associations and attributes

		/// <summary>
		/// Handles the owning state machine.
		/// It subsets IElement.Owner.
		/// </summary>
		/// <value>
		/// reference to the owning IStateMachine.
		/// </value>
		[Subsets(typeof(IElement), nameof(IElement.Owner))]
		public virtual IStateMachine StateMachine
		{
			get
			{
				// always use this method to avoid OwnerProxy!
				var owner = InternalGetOwner();
				// A proxied owner is reloaded and unproxied so that the cast to IStateMachine
				// works; otherwise the cast could return null.
				if ((owner is INHibernateProxy) && (_session != null))
				{
					// unproxy for old entities
					owner = _session.Get<IStateMachine>(owner.Id);
					if (owner != null)
					{
						owner = (IStateMachine) _session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
					}
				}	
				return owner as IStateMachine;
			}
			set
			{
				// Owner is written only on a real change. Assigning an owner of another type
				// clears StateMachine.
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}

		/// <summary>
		/// Redefines return type ITransitionType instead of IDependsRelationship
		/// </summary>
		[Subsets(typeof(IElement), nameof(IElement.Servers))]
		public virtual ReadOnlyCollection<ITransitionType> OutgoingTransitions
		{
			get
			{
				IList<ITransitionType> tempList = new List<ITransitionType>();
				// Outgoing transitions are the ITransitionType entries among Servers. Other
				// dependency kinds are left out.
				if (Servers != null)
				{
					foreach (var item in Servers)
					{
						ITransitionType itemAsDependency = item as ITransitionType;
						if ((itemAsDependency != null) && true)
						{
							tempList.Add(itemAsDependency);
						}
					}
				}
				return new ReadOnlyCollection<ITransitionType>(tempList);
			}
		}

		/// <summary>
		/// Redefines return type ITransitionType instead of IDependsRelationship
		/// </summary>
		[Subsets(typeof(IElement), nameof(IElement.Clients))]
		public virtual ReadOnlyCollection<ITransitionType> IncomingTransitions
		{
			get
			{
				IList<ITransitionType> tempList = new List<ITransitionType>();
				// Incoming transitions are the ITransitionType entries among Clients.
				if (Clients != null)
				{
					foreach (var item in Clients)
					{
						ITransitionType itemAsDependency = item as ITransitionType;
						if ((itemAsDependency != null) && true)
						{
							tempList.Add(itemAsDependency);
						}
					}
				}
				return new ReadOnlyCollection<ITransitionType>(tempList);
			}
		}
		/// <summary>
		/// <para>Adds a new validation method to the <see cref="IStateElement"/>.</para>
		/// The method is invoked in <see cref="IElement.Validate"/> method as a callback method.        
		/// <para><b>Described by:</b><br />
		/// <b>IStateElement</b> entity's summary. </para>
		/// </summary>
		/// <param name="validationMethod">The method to invoke as a callback method.</param>
		public static void AddValidationMethod(Func<IStateElement, ISession, string> validationMethod)
		{
			ValidationMethod = (Func<IStateElement, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}
		
		/// <summary>
		/// <para>Removes the given validation method from the <see cref="IStateElement"/> or does nothing if it's not found from the <see cref="IStateElement"/>.</para>
		/// The method is invoked in <see cref="IElement.Validate"/> method as a callback method.        
		/// <para><b>Described by:</b><br />
		/// <b>IStateElement</b> entity's summary. </para>
		/// </summary>
		/// <param name="validationMethod">The method to remove</param>
		public static void RemoveValidationMethod(Func<IStateElement, ISession, string> validationMethod)
		{
			ValidationMethod = (Func<IStateElement, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
		
		/// <summary>
        /// Provides access to <c>StateMachineWhereIAmInitialState</c> property of the entity.
        /// <para>This property is generated for association having zero or one multiplicity at the other end. This property provides usual access to the 
        /// referenced entity of the association. You can also reference this item through a special collection property. </para>
        /// </summary>
        /// <value>
        /// An instance of <see cref="IStateMachine"/> or null, if there is no associated object.
        /// </value>
        protected internal virtual IStateMachine StateMachineWhereIAmInitialState
        {
            get
            {
                // A lazy proxy is initialized and its real instance is returned, so reference
                // comparisons against it work.
                var proxy = _stateMachineWhereIAmInitialState as INHibernateProxy;
                if (proxy != null)
                {
                    ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    if (initializer.IsUninitialized)
                    {
                        initializer.Initialize();
                    }
                    return (IStateMachine) initializer.GetImplementation();
                }
                return _stateMachineWhereIAmInitialState;
            }
            set
            {
                // No change is made on a deleted state or when the value is the same. The
                // same-value check also ends the mutual callbacks with the machine.
                if (!IsEntityDeleted && _stateMachineWhereIAmInitialState != value)
                {
                    if (_stateMachineWhereIAmInitialState != null)
                    {
                        // The old machine is told to clear its initial state before the new one is
                        // linked.
                        _stateMachineWhereIAmInitialState.SetInitialState(null);
                    }
                    _stateMachineWhereIAmInitialState = value;
                    if (value != null)
                    {
                        // SetInitialState on the machine does not call back here, so there is no
                        // recursion.
                        value.SetInitialState(this);
                    }
                }
            }
        }
        
        /// <summary>
        /// Only the framework should use this method, the application must never call this directly.
        /// </summary>
        /// <param name="item">Item to set.</param>
        protected internal virtual void SetStateMachineWhereIAmInitialState(IStateMachine item)
        {
            if (item == null)
            {
                // Only this side is cleared; the machine's list is expected to have been updated
                // by the caller.
                _stateMachineWhereIAmInitialState = null;
            }
            else
            {
                if (item != _stateMachineWhereIAmInitialState)
                {
                    IStateMachine old = _stateMachineWhereIAmInitialState;
                    _stateMachineWhereIAmInitialState = item;
                    // The old machine is reset only if it is still live and still names this state
                    // as its initial state. A machine that has already moved on keeps its current
                    // choice.
                    if (old != null && !old.IsEntityDeleted && Equals(old.InitialState))
                    {
                        old.SetInitialState(null);
                    }
                }
            }
        }

		/// <summary>
		/// Gets or sets a method that is be called when object is deleted.
		/// </summary>
		/// <value>
		/// The <see cref="Action{ISession, IStateElement}"/> delegate.
		/// </value>
		public static Action<ISession, IStateElement> DeletedMethod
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
		public static void AddDeletedMethod(Action<ISession, IStateElement> deletedMethod)
		{
			DeletedMethod = (Action<ISession, IStateElement>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		
		/// <summary>
		/// Removes the existing method from <see cref="DeletedMethod"/> delegate or does nothing if the specified delegate could not be be found.
		/// </summary>
		/// <param name="deletedMethod">The method to remove.</param>
		public static void RemoveDeletedMethod(Action<ISession, IStateElement> deletedMethod)
		{
			DeletedMethod = (Action<ISession, IStateElement>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Gets or sets a method that is be called when object is updated..
		/// </summary>
        /// <value>
        /// The <see cref="Action{ISession, IStateElement, String}"/> delegate.
        /// </value>
        public static Action<ISession, IStateElement, string> UpdatedMethod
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
		public static void AddUpdatedMethod(Action<ISession, IStateElement, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, IStateElement, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		
		/// <summary>
		/// Removes the existing method from <see cref="UpdatedMethod"/> delegate or does nothing if the specified delegate could not be be found.
		/// </summary>
		/// <param name="updatedMethod">The method to remove.</param>
		public static void RemoveUpdatedMethod(Action<ISession, IStateElement, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, IStateElement, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Gets or sets a method that is be called when object is created.
		/// </summary>
		/// <value>
		/// The <see cref="Action{ISession, IStateElement}"/> delegate.
		/// </value>
		public static Action<ISession, IStateElement> SavedMethod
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
		public static void AddSavedMethod(Action<ISession, IStateElement> savedMethod)
		{
			SavedMethod = (Action<ISession, IStateElement>)Delegate.Combine(SavedMethod, savedMethod);
		}
		
		/// <summary>
		/// Removes the existing method from <see cref="SavedMethod"/> delegate or does nothing if the specified delegate could not be be found.
		/// </summary>
		/// <param name="savedMethod">The method to remove.</param>
		public static void RemoveSavedMethod(Action<ISession, IStateElement> savedMethod)
		{
			SavedMethod = (Action<ISession, IStateElement>)Delegate.Remove(SavedMethod, savedMethod);
		}

        /// <summary>
        /// Invokes method for updated entity
        /// </summary>
        /// <param name="propertyName">Changed property name</param>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
                UpdatedMethod(_session, this, propertyName);

            base.InvokeUpdatedMethods(propertyName);
		}
#endregion
    }
}
