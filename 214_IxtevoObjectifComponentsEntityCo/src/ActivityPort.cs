namespace Ixtevo.Objectif.Components.EntityComponent.Entities {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using NHibernate;
    using NHibernate.Classic;
    using NHibernate.Collection.Generic;
    using System.Linq;
    using System.Collections.ObjectModel;
    using NHibernate.Proxy;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
        
    /// <summary>
    /// A type of item to or from an <see cref="Activity"/>.
    /// </summary>
    [SemanticEntityName("ActivityPort")]
    public class ActivityPort : IDependsRelationship {

     /// <summary>
     /// ActivityPort inherits identity, session handling, lifecycle callbacks and equality from
     /// IDependsRelationship; only the port-specific state lives here.
     /// </summary>
     private bool _isInput;
     /// <summary>
     /// These statics are separate from the ones on ActivityCost and the base type, so hooks
     /// registered here fire only for ActivityPort.
     /// </summary>
     private static Func<ActivityPort, ISession, string> _validationMethod;
     private static Action<ISession, ActivityPort> _deletedMethod;
     private static Action<ISession, ActivityPort, string> _updatedMethod;
     private static Action<ISession, ActivityPort> _savedMethod;
     /// <summary>
     /// Starts as an empty list so AcceptedActivityPortStates works on a new port before NHibernate
     /// substitutes its own collection.
     /// </summary>
     private IList<AcceptedActivityPortState> _acceptedActivityPortStates = new List<AcceptedActivityPortState>();
        /// <summary>
        /// Hidden constructor.
        /// </summary>
        public ActivityPort() {
            
            
        }

    /// <summary>
    /// Is port input?
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public virtual bool IsInput
    {
        get
        {
            return _isInput;
        }

        set
        {
            
            // Changes to IsInput raise no update hook.
            _isInput = value;
            
        }
    }

        [Subsets(typeof(IElement), "Owner")]
        public virtual Activity Activity
        {
            get
            {
                var element = InternalGetOwner();


                // A proxied owner is loaded again through the session and unproxied so the result
                // can be tested with is and as; without a session the proxy is returned as it
                // stands.
                if(element is INHibernateProxy && _session != null)
                {
                    element = _session.Get<Activity>(element.Id);

                    if(element != null)
                        element = (Activity)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
                }


                // Yields null when the owner is not an Activity, rather than throwing.
                return element as Activity;
            }

            set
            {
                // Writes Owner only if it differs, so setting the same owner again does not repeat
                // whatever the base Owner setter does.
                if(Owner == null || !Owner.Equals(value))
                    Owner = value;
            }
        }

        [Subsets(typeof(IDependsRelationship), "ClientElement")]
        public virtual Activity SourceActivity
        {
            get
            {
                var element = InternalGetClientElement();


                // Same proxy resolution as Activity, applied to the client side of the dependency.
                if(element is INHibernateProxy && _session != null)
                {
                    element = _session.Get<Activity>(element.Id);

                    if(element != null)
                        element = (Activity)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
                }


                return element as Activity;
            }

            set
            {
                if(ClientElement == null || !ClientElement.Equals(value))
                    ClientElement = value;
            }
        }

        /// <summary>
        /// Holder of methods to be called to validate natural key. Element is passed as parameter.
        /// 
        /// If a validation method depends on an element's related references, they will not be
        /// available if validation method is called by OnSave or OnUpdate. To test to that references
        /// are available, add validation method to Validate version method.
        /// </summary>
        public static Func<ActivityPort, ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual IElement Element
        {
            get
            {
                var element = InternalGetServerElement();


                // The server element is resolved as IElement so any element type can be returned
                // as its concrete object.
                if(element is INHibernateProxy && _session != null)
                {
                    element = _session.Get<IElement>(element.Id);

                    if(element != null)
                        element = (IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
                }


                return element;
            }

            set
            {
                if(ServerElement == null || !ServerElement.Equals(value))
                    ServerElement = value;
            }
        }

        /// <summary>
        /// NHibernate lifecycle callback.
        /// </summary>
        protected override void OnLoad() {
            base.OnLoad();

        }

        /// <summary>
        /// Helper method for retrieving polymorphic references without the need for lazy loading it or typecast it.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns>Type cast client as provided typeof if matching. Default(T) ifequal.</returns>
        public virtual T GetElementAs<T>()
        {
            var element = InternalGetServerElement();

            var castElement = (object)element;

            // Looked up as T directly; if the stored element is not a T the lookup yields null and
            // the method returns default(T).
            if(element is INHibernateProxy && _session != null)
            {
                castElement = _session.Get<T>(element.Id);

                if(castElement != null)
                    castElement = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(castElement);
            }

            // Non-proxy elements of another type also fall through to default(T) instead of
            // throwing an invalid cast.
            if(castElement is T)
                return (T)castElement;

            return default(T);
        }

        /// <summary>
        /// NHibernate lifecycle callback.
        /// </summary>
        protected override void OnSave() {
            // Base behaviour runs first, so any work it does on save is complete before the port's
            // save hooks are called.
            base.OnSave();


            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
        }

        /// <summary>
        /// NHibernate lifecycle callback.
        /// </summary>
        protected override void OnUpdate() {
            base.OnUpdate();

        }

        /// <summary>
        /// NHibernate lifecycle callback.
        /// </summary>
        protected override void OnDelete() {
            // Port delete hooks run before the base deletion logic, so they still see the port's
            // references intact.
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }

            base.OnDelete();
        }

        /// <summary>
        /// Validates validatable poperties. Is called automatically by NHibernate's OnSave and OnUpdate callbacks.
        /// If invalid states are found a <see cref="ValidationFailure"/> let be raised which causes OnSave and OnUpdate
        /// to abort and the transaction to be rolled back.
        /// 
        /// Can be called manually to perform validation of non-primitive types.
        /// </summary>
        /// <exception cref="ValidationFailure"/>
        public override void Validate() {
            // Base validation runs first; if it throws, the port's own rules are never evaluated.
            base.Validate();


            if(ValidationMethod != null)
            {
                string validationText = string.Empty;

                foreach(Func<ActivityPort, ISession, string> del in ValidationMethod.GetInvocationList().Cast<Func<ActivityPort, ISession, string>>())
                {
                    // The messages are joined with a line break between them.
                    validationText += (string.IsNullOrEmpty(validationText) ? "" : System.Environment.NewLine) + del.Invoke(this, _session);
                }

                if(string.IsNullOrEmpty(validationText) == false)
                    throw new ValidationFailure(validationText);

            }
            
        }

        /// <summary>
        /// Gets identitfier value for identifying entity in MES Components.
        /// </summary>
        public virtual long ID
        {
            get
            {
                
                return Id;
            }
        }

        /// <summary>
        /// Adds a validation method to be called when element is validated.
        /// </summary>
        /// <param name="validationMethod"></param>
        public static void AddValidationMethod(Func<ActivityPort, ISession, string> validationMethod)
        {
            ValidationMethod += validationMethod;
        }

        /// <summary>
        /// Removes a validation method from being called when element is validated.
        /// </summary>
        /// <param name="validationMethod"></param>
        public static void RemoveValidationMethod(Func<ActivityPort, ISession, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }

    /// <summary>
    /// Gets a read-only collection of referenced <see cref="AcceptedActivityPortState"/> implementations.
    /// </summary>
    /// <value>
    /// Referenced elements may be lazy loaded on first access if FetchType is set to lazy query.
    /// </value>
    /// <remarks>
    /// One to Many
    /// 
    /// 
    /// Unidirection many-to-one bags are mapped as one-to-many
    /// </remarks>
    public virtual ReadOnlyCollection<AcceptedActivityPortState> AcceptedActivityPortStates
    {
        get
        {
            List<AcceptedActivityPortState> initializedList = new List<AcceptedActivityPortState>();

            // Builds a fresh list each time, so callers get a snapshot that later collection
            // changes do not alter.
            for (int i = 0; i < _acceptedActivityPortStates.Count; ++i)
            {
                var item = _acceptedActivityPortStates[i];

                var o = (item as INHibernateProxy);

                if (o != null)
                {
                    var initializer = o.HibernateLazyInitializer;

                    if (initializer.IsUninitialized)
                    {
                        // Each uninitialized element is loaded on access, which requires an open
                        // session.
                        initializer.Initialize();
                    }

                    item = (AcceptedActivityPortState)initializer.GetImplementation();
                }

                initializedList.Add(item);
            }

            return new ReadOnlyCollection<AcceptedActivityPortState>(initializedList);
        }
    }

    /// <summary>
    /// Unidirection many-to-one bags are mapped as one-to-many
    /// </summary>
    /// <param name="item">
    /// The item to add to the collection.
    /// </param>
    public virtual void AddItemToAcceptedActivityPortStates(AcceptedActivityPortState item)
    {			
        
        
            // Ownership is changed from the item side; its ActivityPort setter is expected to call
            // back into InternalAddItemToAcceptedActivityPortStates.
            if (item.ActivityPort != this)
                item.ActivityPort = this;
    }

    /// <summary>
    /// Unidirection many-to-one bags are mapped as one-to-many
    /// </summary>
    /// <param name="item">
    /// A reference to the item to add to the collection.
    /// </param>
    protected internal virtual void InternalAddItemToAcceptedActivityPortStates(AcceptedActivityPortState item)
    {			
        
        // Adds without checking for duplicates; callers must go through the item's setter so an
        // item is added only once.
        _acceptedActivityPortStates.Add(item);
    }

    /// <summary>
    /// Unidirection many-to-one bags are mapped as one-to-many
    /// </summary>
    /// <param name="item">
    /// The item to remove from the collection.
    /// </param>
    public virtual void RemoveItemFromAcceptedActivityPortStates(AcceptedActivityPortState item)
    {		
        
        // Once the port is deleted, the collection is left for NHibernate's cascade to handle.
        if(IsEntityDeleted)
        {
            // If parent entity is removed cascade behaviour of Nhibernate will alter collection causing an error
            // Best fix is to not do remove on the child, remove via parent only
            return;
        }

        
        // A deleted item is dropped from the list directly, since clearing its reference would
        // touch an entity already being removed.
        if (item.IsEntityDeleted)
        {
            InternalRemoveItemFromAcceptedActivityPortStates(item);
        }
        else if (item.ActivityPort == this)
        {
            item.ActivityPort = null;
        }
    }

    /// <summary>
    /// Unidirection many-to-one bags are mapped as one-to-many
    /// </summary>
    /// <param name="item">
    /// A reference to the item to remove from the collection.
    /// </param>
    protected internal virtual void InternalRemoveItemFromAcceptedActivityPortStates(AcceptedActivityPortState item)
    {		
        
        // Leaves the list alone while the port itself is deleted, for the same cascade reason as
        // the public remove.
        if(!IsEntityDeleted)
        {		
        
            _acceptedActivityPortStates.Remove(item);
        }
    }

    /// <summary>
    /// Action to be performed after element has been deleted via API (by NHibernate). Action receives database session and the deleted element as arguments.
    /// 
    /// Can be used to bypass vague default Nhibernate cascade behavior, and to keep database and application in synch.
    /// </summary>
    public static Action<ISession, ActivityPort> DeletedMethod
    {
        get { return _deletedMethod; }
        private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
    }

        /// <summary>
        /// Adds a method to be performed at OnDelete callback and programmatic calls to Remove().
        /// </summary>
        /// <param name="deletedMethod"></param>
        public static void AddDeletedMethod(Action<ISession, ActivityPort> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// Removes a method to be performed at OnDelete callback and programmatic calls to Remove().
        /// </summary>
        /// <param name="deletedMethod"></param>
        public static void RemoveDeletedMethod(Action<ISession, ActivityPort> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

    /// <summary>
    /// Gets or sets action performed after element has been updated via API (by NHibernate). Action receives database session, the updated element and the name of the updated property as arguments.
    /// 
    /// Can be used to bypass vague default Nhibernate cascade behavior, and to keep database and application in synch.
    /// </summary>
    public static Action<ISession, ActivityPort, string> UpdatedMethod
    {
        get { return _updatedMethod; }
        private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
    }

        /// <summary>
        /// Adds a method to be performed after element has been updated via API (by NHibernate). Action receives database session, the updated element and the name of the updated property as arguments.
        /// 
        /// Can be used to bypass vague default Nhibernate cascade behavior, and to keep database and application in synch.
        /// </summary>
        /// <param name="updatedMethod"></param>
        public static void AddUpdatedMethod(Action<ISession, ActivityPort, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        /// <summary>
        /// Removes a method to be performed after element has been updated via API (by NHibernate). Action receives database session, the updated element and the name of the updated property as arguments.
        /// 
        /// Can be used to bypass vague default Nhibernate cascade behavior, and to keep database and application in synch.
        /// </summary>
        /// <param name="updatedMethod"></param>
        public static void RemoveUpdatedMethod(Action<ISession, ActivityPort, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        /// <summary>
        /// Action to be performed after element has been saved via API (by NHibernate). Action recieves database session and the saved element as arguments.
        /// 
        /// Can be used to bypass vague default Nhibernate cascade behavior, and to keep database and application in synch.
        /// </summary>
        public static Action<ISession, ActivityPort> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Adds a method to be performed after element has been saved via API (by NHibernate). Action recieves database session and the saved element as arguments.
        /// 
        /// Can be used to bypass vague default Nhibernate cascade behavior, and to keep database and application in synch.
        /// </summary>
        /// <param name="savedMethod"></param>
        public static void AddSavedMethod(Action<ISession, ActivityPort> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        /// <summary>
        /// Removes a method to be performed after element has been saved via API (by NHibernate). Action recieves database session and the saved element as arguments.
        /// 
        /// Can be used to bypass vague default Nhibernate cascade behavior, and to keep database and application in synch.
        /// </summary>
        /// <param name="savedMethod"></param>
        public static void RemoveSavedMethod(Action<ISession, ActivityPort> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        /// <summary>
        /// Invoke all updated methods on itself.
        /// </summary>
        /// <param name="propertyName">Name of the property that values was updated</param>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(_session, this, propertyName);
            }

            // Port hooks fire before the base hooks for the same property change.
            base.InvokeUpdatedMethods(propertyName);
        }
    }
}
