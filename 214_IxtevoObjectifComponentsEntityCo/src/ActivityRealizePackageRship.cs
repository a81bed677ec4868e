using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate.Classic;
using System;
using System.Linq;
using System.Windows;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// Represents a realizes dependency of a Package by a Activity.
    /// </summary>
    [SemanticEntityName("ActivityRealizePackageRship")]
    public class ActivityRealizePackageRship : IDependsRelationship
    {
        #region Validation
        
        /// <summary>
        /// Static, so one delegate chain is shared by every instance of this class. Handlers stay
        /// registered until they are removed.
        /// </summary>
        private static Func<ActivityRealizePackageRship, NHibernate.ISession, string> _validationMethod;
        /// <summary>
        /// Delegate which will be called during validation.
        /// </summary>
        public static Func<ActivityRealizePackageRship, NHibernate.ISession, string> ValidationMethod
        {
            get => _validationMethod;

            // Interlocked.Exchange only makes the single write atomic. Two concurrent Add or
            // Remove calls can still read the same old chain, and the later write drops the
            // other's change.
            private set => System.Threading.Interlocked.Exchange(ref _validationMethod, value);
        }

        /// <summary>
        /// Add a new delegate to <see cref="ValidationMethod"/>.
        /// </summary>
        /// <param name="validationMethod">Delegate to add to the list of <see cref="ValidationMethod"/>.</param>
        public static void AddValidationMethod(Func<ActivityRealizePackageRship, NHibernate.ISession, string> validationMethod)
        {
             // Delegate.Combine treats a null chain as empty, so the first handler needs no
             // special case. Adding the same handler twice makes it run twice.
             ValidationMethod = Delegate.Combine(ValidationMethod, validationMethod) as Func<ActivityRealizePackageRship, NHibernate.ISession, string>;
        }

        /// <summary>
        /// Removes a delegate from <see cref="ValidationMethod"/>.
        /// </summary>
        /// <param name="validationMethod">Delegate to remove from the list of <see cref="ValidationMethod"/> if it is inside.</param>
        public static void RemoveValidationMethod(Func<ActivityRealizePackageRship, NHibernate.ISession, string> validationMethod)
        {
            // Delegate.Remove takes out the last matching occurrence only. Removing the last
            // handler leaves the chain null, which the callers test for.
            ValidationMethod = Delegate.Remove(ValidationMethod, validationMethod) as Func<ActivityRealizePackageRship, NHibernate.ISession, string>;
        }
        #endregion

        #region Lifecycle events
        /// <summary>
        /// One chain shared by all instances. Handlers get the session and the entity being
        /// deleted.
        /// </summary>
        private static Action<NHibernate.ISession, ActivityRealizePackageRship> _deletedMethod;
        /// <summary>
        /// This event fires whenever an instance of this class gets removed from the database.
        /// </summary>
        public static Action<NHibernate.ISession, ActivityRealizePackageRship> DeletedMethod
        {
            get => _deletedMethod;

            // The write is atomic, but the read-combine-write in Add and Remove is not.
            private set => System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
        }

        /// <summary>
        /// Add a new delegate to <see cref="DeletedMethod"/>.
        /// </summary>
        /// <param name="deletedMethod">Delegate to add to the list of <see cref="DeletedMethod"/>.</param>
        public static void AddDeletedMethod(Action<NHibernate.ISession, ActivityRealizePackageRship> deletedMethod)
        {
             // Delegate.Combine accepts a null current chain. Duplicates are kept and run once per
             // registration.
             DeletedMethod = Delegate.Combine(DeletedMethod, deletedMethod) as Action<NHibernate.ISession, ActivityRealizePackageRship>;
        }

        /// <summary>
        /// Removes a delegate from <see cref="DeletedMethod"/>.
        /// </summary>
        /// <param name="deletedMethod">Delegate to remove from the list of <see cref="DeletedMethod"/> if it is inside.</param>
        public static void RemoveDeletedMethod(Action<NHibernate.ISession, ActivityRealizePackageRship> deletedMethod)
        {
            // Only one matching occurrence is removed per call. Removing a handler that was never
            // added leaves the chain unchanged.
            DeletedMethod = Delegate.Remove(DeletedMethod, deletedMethod) as Action<NHibernate.ISession, ActivityRealizePackageRship>;
        }
 
        /// <summary>
        /// Shared chain for property-change notifications. The string argument carries the changed
        /// property's name.
        /// </summary>
        private static Action<NHibernate.ISession, ActivityRealizePackageRship, string> _updatedMethod;
       /// <summary>
        /// This event fires whenever a property of an instance of this class gets changed.
        /// </summary>
        public static Action<NHibernate.ISession, ActivityRealizePackageRship, string> UpdatedMethod
        {
            get => _updatedMethod;

            // The exchange is atomic, but concurrent Add and Remove calls can still lose an
            // update.
            private set => System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
        }

        /// <summary>
        /// Add a new delegate to <see cref="UpdatedMethod"/>.
        /// </summary>
        /// <param name="updatedMethod">Delegate to add to the list of <see cref="UpdatedMethod"/>.</param>
        public static void AddUpdatedMethod(Action<NHibernate.ISession, ActivityRealizePackageRship, string> updatedMethod)
        {
            // A null chain is allowed. Each registration adds one call per change.
            UpdatedMethod = Delegate.Combine(UpdatedMethod, updatedMethod) as Action<NHibernate.ISession, ActivityRealizePackageRship, string>;
        }

        /// <summary>
        /// Removes a delegate from <see cref="UpdatedMethod"/>.
        /// </summary>
        /// <param name="updatedMethod">Delegate to remove from the list of <see cref="UpdatedMethod"/> if it is inside.</param>
        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, ActivityRealizePackageRship, string> updatedMethod)
        {
            // When the last handler is removed the chain becomes null, and InvokeUpdatedMethods
            // then skips it.
            UpdatedMethod = Delegate.Remove(UpdatedMethod, updatedMethod) as Action<NHibernate.ISession, ActivityRealizePackageRship, string>;
        }

        /// <summary>
        /// Shared chain run from OnSave after the base save work.
        /// </summary>
        private static Action<NHibernate.ISession, ActivityRealizePackageRship> _savedMethod;
       /// <summary>
        /// This event fires whenever an instance of this class gets saved to the database.
        /// </summary>
        public static Action<NHibernate.ISession, ActivityRealizePackageRship> SavedMethod
        {
            get => _savedMethod;

            // Atomic store of the combined chain.
            private set => System.Threading.Interlocked.Exchange(ref _savedMethod, value);
        }

        /// <summary>
        /// Add a new delegate to <see cref="SavedMethod"/>.
        /// </summary>
        /// <param name="savedMethod">Delegate to add to the list of <see cref="SavedMethod"/>.</param>
        public static void AddSavedMethod(Action<NHibernate.ISession, ActivityRealizePackageRship> savedMethod)
        {
             // Handlers run in registration order.
             SavedMethod = Delegate.Combine(SavedMethod, savedMethod) as Action<NHibernate.ISession, ActivityRealizePackageRship>;
        }

        /// <summary>
        /// Removes a delegate from <see cref="SavedMethod"/>.
        /// </summary>
        /// <param name="savedMethod">Delegate to remove from the list of <see cref="SavedMethod"/> if it is inside.</param>
        public static void RemoveSavedMethod(Action<NHibernate.ISession, ActivityRealizePackageRship> savedMethod)
        {
            // Removes one occurrence of the handler per call.
            SavedMethod = Delegate.Remove(SavedMethod, savedMethod) as Action<NHibernate.ISession, ActivityRealizePackageRship>;
        }

        #endregion
        
        #region Constructor
        #endregion

        #region Methods

        #region ILifecycle Members
        #region OnLoad
        /// <summary>
        /// This method gets called when a instance of this class gets loaded from the database.
        /// </summary>
        protected override void OnLoad()
        {
			// Only the base load behaviour applies; this class adds nothing at load.
			base.OnLoad();
		}
		#endregion
        #region OnSave
        /// <summary>
        /// This method gets called when a instance of this class gets done.
        /// </summary>
        protected override void OnSave()
        {
			// The base save runs first, so handlers see the entity after the base class has
			// prepared it.
			base.OnSave();
            if (SavedMethod != null)
            {
                // Handlers get the stored session, which is null if no lifecycle call has supplied
                // one.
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
			// No update handlers run here. Property changes are reported through
			// InvokeUpdatedMethods instead.
			base.OnUpdate();
 		}
        #endregion
        #region OnDelete
        /// <summary>
        /// This method gets called when a instance of this class gets deleted.
        /// </summary>
        protected override void OnDelete()
        {
            // Delete handlers run before the base delete, while the entity's links are still in
            // place.
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }
			// The base delete runs last, after the handlers have seen the entity.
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
			// Base rules are checked first, so a base ValidationFailure is thrown before any
			// registered delegate runs.
			base.Validate();
            if (ValidationMethod != null)
            {
                string resultMessage = string.Empty;
                // Each delegate in the chain is called on its own so every rule contributes,
                // instead of only the last return value of a multicast call.
                foreach (Func<ActivityRealizePackageRship, NHibernate.ISession, string> tempValidationMethod in ValidationMethod.GetInvocationList().Cast<Func<ActivityRealizePackageRship, NHibernate.ISession, string>>())
                {
                    // A null or empty result from a delegate adds nothing to the message.
                    resultMessage += (string.IsNullOrEmpty(resultMessage) ? "" : Environment.NewLine) + tempValidationMethod(this, _session);
                }

                // Validation fails only when at least one delegate returned text. If every
                // delegate returns null or empty, the entity passes.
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
        /// Typed view over the generic Owner link. It yields null when the owner is not an
        /// Activity.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual Activity ParentActivity
        {
            get 
            {           
                IElement startItem = this.InternalGetOwner();

                // A lazy proxy cannot be type-tested reliably, so the real entity is loaded by Id
                // through the session. Without a session the proxy itself is tested and may give
                // null.
                if (startItem is NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                    // Get returns null when no Activity exists with that Id, for example when the
                    // owner is of another type.
                    startItem = _session.Get<Activity>(startItem.Id);

                    if (startItem != null)
                    {
                        // Unproxy makes sure the is-check below sees the concrete entity and not a
                        // proxy.
                        startItem = (Activity)_session.GetSessionImplementation().PersistenceContext.Unproxy(startItem);
                    }
                }

				// Any owner that is not an Activity, including a null one, reads as null.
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
                // Owner is assigned only when the value changes, so an equal value triggers no set
                // logic. Assigning null when an owner is set still clears it.
                if (this.Owner == null || !this.Owner.Equals(value))
                {   
                    this.Owner = value;              
                }
			}
		}
		   #endregion
		
		#region Activity
		    
        /// <summary>
        /// Typed view over the client end of the dependency. The activity is the side that
        /// realizes.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement")]
        public virtual Activity Activity
        {
            get 
            {           
                IElement startItem = this.InternalGetClientElement();

                // Proxies are resolved through the session as for ParentActivity. With no session
                // the raw proxy is type-tested.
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
                // Writes through only on change, so an equal activity does not reassign
                // ClientElement.
                if (this.ClientElement == null || !this.ClientElement.Equals(value))
                {   
                    this.ClientElement = value;              
                }
			}
		}
		   #endregion
		
		#region Package
		    
        /// <summary>
        /// Typed view over the server end of the dependency, which is the realized package.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage Package
        {
            get 
            {           
                IElement startItem = this.InternalGetServerElement();

                if (startItem is NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                    // Get by interface type loads whichever concrete package class has this Id. It
                    // returns null if there is none.
                    startItem = _session.Get<Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage>(startItem.Id);

                    if (startItem != null)
                    {
                        startItem = (Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)_session.GetSessionImplementation().PersistenceContext.Unproxy(startItem);
                    }
                }

				if (startItem is Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)
				{
					return startItem as Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage;
				}
				else
				{
					return null;
				}

 			} 
			set
			{
                // Only writes ServerElement when the package actually differs.
                if (this.ServerElement == null || !this.ServerElement.Equals(value))
                {   
                    this.ServerElement = value;              
                }
			}
		}
		   #endregion
        /// <summary>
        /// Handlers registered for this class run before the base class's notifications for the
        /// same property.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(_session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }
#endregion
	}
}
