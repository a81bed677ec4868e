using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate.Classic;
using System;
using System.Linq;
using System.Windows;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// Represents a realizes dependency of a UseCase by a Activity.
    /// </summary>
    [SemanticEntityName("ActivityRealizeUseCaseRship")]
    public class ActivityRealizeUseCaseRship : IDependsRelationship
    {
        #region Fields 
        /// <summary>
        /// Starts at 0.0 until it is set or loaded.
        /// </summary>
        private double _relativeWorkload = default(double);
        #endregion

		#region Validation

		/// <summary>
		/// One validation chain shared by every instance. It is kept separate from the package
		/// relationship's chain.
		/// </summary>
		private static Func<ActivityRealizeUseCaseRship, NHibernate.ISession, string> _validationMethod;
        /// <summary>
        /// Delegate which will be called during validation.
        /// </summary>
        public static Func<ActivityRealizeUseCaseRship, NHibernate.ISession, string> ValidationMethod
        {
            get => _validationMethod;

            // The single write is atomic, but concurrent Add or Remove calls can still overwrite
            // each other.
            private set => System.Threading.Interlocked.Exchange(ref _validationMethod, value);
        }

        /// <summary>
        /// Add a new delegate to <see cref="ValidationMethod"/>.
        /// </summary>
        /// <param name="validationMethod">Delegate to add to the list of <see cref="ValidationMethod"/>.</param>
        public static void AddValidationMethod(Func<ActivityRealizeUseCaseRship, NHibernate.ISession, string> validationMethod)
        {
             // A null chain is handled by Delegate.Combine. A handler added twice runs twice.
             ValidationMethod = Delegate.Combine(ValidationMethod, validationMethod) as Func<ActivityRealizeUseCaseRship, NHibernate.ISession, string>;
        }

        /// <summary>
        /// Removes a delegate from <see cref="ValidationMethod"/>.
        /// </summary>
        /// <param name="validationMethod">Delegate to remove from the list of <see cref="ValidationMethod"/> if it is inside.</param>
        public static void RemoveValidationMethod(Func<ActivityRealizeUseCaseRship, NHibernate.ISession, string> validationMethod)
        {
            // Removes one occurrence. The chain becomes null when it is empty.
            ValidationMethod = Delegate.Remove(ValidationMethod, validationMethod) as Func<ActivityRealizeUseCaseRship, NHibernate.ISession, string>;
        }
		#endregion
		#region Lifecycle events
		/// <summary>
		/// Shared delete chain for this class, run before the base delete.
		/// </summary>
		private static Action<NHibernate.ISession, ActivityRealizeUseCaseRship> _deletedMethod;
		/// <summary>
		/// This event fires whenever an instance of this class gets removed from the database.
		/// </summary>
		public static Action<NHibernate.ISession, ActivityRealizeUseCaseRship> DeletedMethod
		{
			get => _deletedMethod;

			// Atomic write of the new chain.
			private set => System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
		}

		/// <summary>
		/// Add a new delegate to <see cref="DeletedMethod"/>.
		/// </summary>
		/// <param name="deletedMethod">Delegate to add to the list of <see cref="DeletedMethod"/>.</param>
		public static void AddDeletedMethod(Action<NHibernate.ISession, ActivityRealizeUseCaseRship> deletedMethod)
		{
			 // Duplicate registrations are kept.
			 DeletedMethod = Delegate.Combine(DeletedMethod, deletedMethod) as Action<NHibernate.ISession, ActivityRealizeUseCaseRship>;
		}

		/// <summary>
		/// Removes a delegate from <see cref="DeletedMethod"/>.
		/// </summary>
		/// <param name="deletedMethod">Delegate to remove from the list of <see cref="DeletedMethod"/> if it is inside.</param>
		public static void RemoveDeletedMethod(Action<NHibernate.ISession, ActivityRealizeUseCaseRship> deletedMethod)
		{
			// Removes the last matching occurrence only.
			DeletedMethod = Delegate.Remove(DeletedMethod, deletedMethod) as Action<NHibernate.ISession, ActivityRealizeUseCaseRship>;
		}
 
		/// <summary>
		/// Shared chain fed by InvokeUpdatedMethods with the changed property's name.
		/// </summary>
		private static Action<NHibernate.ISession, ActivityRealizeUseCaseRship, string> _updatedMethod;
       /// <summary>
		/// This event fires whenever a property of an instance of this class gets changed.
		/// </summary>
		public static Action<NHibernate.ISession, ActivityRealizeUseCaseRship, string> UpdatedMethod
		{
			get => _updatedMethod;

			// The exchange is atomic, but the combine before it is not.
			private set => System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
		}

		/// <summary>
		/// Add a new delegate to <see cref="UpdatedMethod"/>.
		/// </summary>
		/// <param name="updatedMethod">Delegate to add to the list of <see cref="UpdatedMethod"/>.</param>
		public static void AddUpdatedMethod(Action<NHibernate.ISession, ActivityRealizeUseCaseRship, string> updatedMethod)
		{
			// Every registration runs once per property change.
			UpdatedMethod = Delegate.Combine(UpdatedMethod, updatedMethod) as Action<NHibernate.ISession, ActivityRealizeUseCaseRship, string>;
		}

		/// <summary>
		/// Removes a delegate from <see cref="UpdatedMethod"/>.
		/// </summary>
		/// <param name="updatedMethod">Delegate to remove from the list of <see cref="UpdatedMethod"/> if it is inside.</param>
		public static void RemoveUpdatedMethod(Action<NHibernate.ISession, ActivityRealizeUseCaseRship, string> updatedMethod)
		{
			// An empty chain becomes null and is skipped on invoke.
			UpdatedMethod = Delegate.Remove(UpdatedMethod, updatedMethod) as Action<NHibernate.ISession, ActivityRealizeUseCaseRship, string>;
		}

		/// <summary>
		/// Shared chain run from OnSave after the base save.
		/// </summary>
		private static Action<NHibernate.ISession, ActivityRealizeUseCaseRship> _savedMethod;
       /// <summary>
		/// This event fires whenever an instance of this class gets saved to the database.
		/// </summary>
		public static Action<NHibernate.ISession, ActivityRealizeUseCaseRship> SavedMethod
		{
			get => _savedMethod;

			// Atomic write of the new chain.
			private set => System.Threading.Interlocked.Exchange(ref _savedMethod, value);
		}

		/// <summary>
		/// Add a new delegate to <see cref="SavedMethod"/>.
		/// </summary>
		/// <param name="savedMethod">Delegate to add to the list of <see cref="SavedMethod"/>.</param>
		public static void AddSavedMethod(Action<NHibernate.ISession, ActivityRealizeUseCaseRship> savedMethod)
		{
			 // Handlers run in registration order.
			 SavedMethod = Delegate.Combine(SavedMethod, savedMethod) as Action<NHibernate.ISession, ActivityRealizeUseCaseRship>;
		}

		/// <summary>
		/// Removes a delegate from <see cref="SavedMethod"/>.
		/// </summary>
		/// <param name="savedMethod">Delegate to remove from the list of <see cref="SavedMethod"/> if it is inside.</param>
		public static void RemoveSavedMethod(Action<NHibernate.ISession, ActivityRealizeUseCaseRship> savedMethod)
		{
			// Removes one occurrence per call.
			SavedMethod = Delegate.Remove(SavedMethod, savedMethod) as Action<NHibernate.ISession, ActivityRealizeUseCaseRship>;
		}

		#endregion
		#region Properties

        /// <summary>
        /// The propably relative workload between a Activity element and its use cases in the realization of a Use Case element.
        /// </summary>	
		public virtual double RelativeWorkload
		{
			// No range is enforced; any double, including negative values or NaN, is stored as
			// given.
			get => _relativeWorkload;

            set
			{
				// The value is stored before notifying, so handlers read the new workload.
				this._relativeWorkload = value;
				// Fires on every assignment, even when the value is unchanged. The name passed is
				// the literal "RelativeWorkload".
				InvokeUpdatedMethods("RelativeWorkload");
			}
		}
		
        #endregion
        #region Methods

        #region ILifecycle Members
        #region OnLoad
        /// <summary>
        /// This method gets called when a instance of this class gets loaded from the database.
        /// </summary>
        protected override void OnLoad()
        {
			// Only the base load behaviour applies.
			base.OnLoad();
		}
		#endregion
        #region OnSave
        /// <summary>
        /// This method gets called when a instance of this class gets done.
        /// </summary>
        protected override void OnSave()
        {
			// Base save first, then this class's handlers.
			base.OnSave();
            if (SavedMethod != null)
            {
                // The session passed is whatever the lifecycle last supplied and may be null.
                SavedMethod(_session, this);
            }
        }
        #endregion
        #region OnUpdate
        /// <summary>
        /// This method gets called when a instance of this class gets updated.
        /// </summary>
        protected override void OnUpdate()
        {
			// No update handlers run here. Changes are reported from the property setters.
			base.OnUpdate();
 		}
        #endregion
        #region OnDelete
        /// <summary>
        /// This method gets called when a instance of this class gets deleted.
        /// </summary>
        protected override void OnDelete()
        {
            // Handlers see the entity before the base delete runs.
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }
			// The base delete runs after the handlers.
			base.OnDelete();
		}
		#endregion
		#endregion

		#region IValidatable Members
		#region Validate
        /// <summary>
        /// Use this method to check the classes validation rules
        /// </summary>
        /// <exception cref="ValidationFailure">If validation fails.</exception>
        public override void Validate()
        {
			// Base rules first; a base failure stops the registered delegates from running.
			base.Validate();
            if (ValidationMethod != null)
            {
                string resultMessage = string.Empty;
                // Each delegate is called separately so that every returned message is collected.
                foreach (Func<ActivityRealizeUseCaseRship, NHibernate.ISession, string> tempValidationMethod in ValidationMethod.GetInvocationList().Cast<Func<ActivityRealizeUseCaseRship, NHibernate.ISession, string>>())
                {
                    // A null or empty result adds no text.
                    resultMessage += (string.IsNullOrEmpty(resultMessage) ? "" : Environment.NewLine) + tempValidationMethod(this, _session);
                }

                // Validation throws only if some delegate returned non-empty text.
                if (!string.IsNullOrEmpty(resultMessage))
                {
                    throw new ValidationFailure(resultMessage);
                }
            }
        }

        #endregion
        #endregion



        #endregion

        #region Navigation
		#region ParentActivity
		    
        /// <summary>
        /// Typed owner view. It yields null unless the owner is an Activity.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual Activity ParentActivity
        {
            get 
            {           
                IElement startItem = this.InternalGetOwner();

                // A proxy is loaded through the session so the type test sees the real entity.
                // Without a session the proxy is tested as is.
                if (startItem is NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                    startItem = _session.Get<Activity>(startItem.Id);

                    if (startItem != null)
                    {
                        // Unproxy returns the concrete instance for the is-check.
                        startItem = (Activity)_session.GetSessionImplementation().PersistenceContext.Unproxy(startItem);
                    }
                }

				if (startItem is Activity)
				{
					return startItem as Activity;
				}
				else
				{
					return null;
				}

 			} 
			set
			{
                // Assigns only on change.
                if (this.Owner == null || !this.Owner.Equals(value))
                {   
                    this.Owner = value;              
                }
			}
		}
		   #endregion
		
		#region Activity
		    
        /// <summary>
        /// Typed client end; the activity is the side that realizes.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement")]
        public virtual Activity Activity
        {
            get 
            {           
                IElement startItem = this.InternalGetClientElement();

                // Same proxy resolution as ParentActivity.
                if (startItem is NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                    startItem = _session.Get<Activity>(startItem.Id);

                    if (startItem != null)
                    {
                        startItem = (Activity)_session.GetSessionImplementation().PersistenceContext.Unproxy(startItem);
                    }
                }

				if (startItem is Activity)
				{
					return startItem as Activity;
				}
				else
				{
					return null;
				}

 			} 
			set
			{
                // Writes ClientElement only when the activity differs.
                if (this.ClientElement == null || !this.ClientElement.Equals(value))
                {   
                    this.ClientElement = value;              
                }
			}
		}
		   #endregion
		
		#region UseCase
		    
        /// <summary>
        /// Typed server end, which is the realized use case.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase UseCase
        {
            get 
            {           
                IElement startItem = this.InternalGetServerElement();

                if (startItem is NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                    // Get by interface type returns null when no use case has this Id.
                    startItem = _session.Get<Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase>(startItem.Id);

                    if (startItem != null)
                    {
                        startItem = (Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase)_session.GetSessionImplementation().PersistenceContext.Unproxy(startItem);
                    }
                }

				if (startItem is Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase)
				{
					return startItem as Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase;
				}
				else
				{
					return null;
				}

 			} 
			set
			{
                // Writes ServerElement only on change.
                if (this.ServerElement == null || !this.ServerElement.Equals(value))
                {   
                    this.ServerElement = value;              
                }
			}
		}
		   #endregion
        /// <summary>
        /// This class's handlers run before those of the base class.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(_session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }
#endregion
	}
}
