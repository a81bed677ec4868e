using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers
{
    /// <summary>
    /// Entity wrapper for Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoard.
    /// Instances of this class can be obtained by using an entity repository service.
    /// </summary>
    /// <experimental revised="false">May be changed or removed in subsequent releases.</experimental>
    [DomainEntityWrapper(typeof(IDomainElement))]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public class UserBoard : AbstractDomainEntityWrapper
    {
        #region Session

        /// <summary>
        /// Gets the Rialto session object used to create and load entities.
        /// </summary>
        protected RiaSession RiaSession { get; private set; } 

        #endregion

        #region Instance

        // This section, including its content, will not be modified by the code generator.

        /// <summary>
        /// Gets the domain element instance wrapped by this entity wrapper object.
        /// </summary>
        public IDomainElement Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the domain element instance wrapped by this entity wrapper object.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Determines whether the current domain element instance is transient.
        /// </summary>
        public override bool IsEntityTransient
        {
            get { return Instance.IsEntityTransient; }
        }

        /// <summary>
        /// Determines whether the current domain element instance is persistent.
        /// </summary>
        public override bool IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }

        /// <summary>
        /// Determines whether the current domain element instance is deleted.
        /// </summary>
        public override bool IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }
        
        #endregion

        #region Instance properties

        /// <summary>
        /// Gets the unique identifier of the current domain element instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            // A missing instance reads as 0, so 0 cannot be told apart from an unset identifier
            // here.
            get { return Instance != null ? Instance.Id : 0; }
        }

        /// <summary>
        /// Gets the version number used by the object manager to obtain optimistic
        /// locks during persistence.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance != null ? Instance.Version : 0; }
        } 

        #endregion

        #region Validation
        // This section will not be modified by the code generator.

        /// <summary>
        /// Validates an instance of this entity wrapper.
        /// </summary>
        /// <returns>
        /// Gets a string describing the failing validation rules if such
        /// rules have been registered; otherwise empty string.
        /// </returns>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                // Even when validators are registered, the result can be empty if every one of
                // them returns an empty string.
                string message = string.Empty;
                // Each registered validator runs in registration order and its message is joined
                // with a newline, so a validator that returns empty still adds a line break once
                // an earlier message is present.
                foreach (Func<RiaSession, UserBoard, string> test in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, UserBoard, string>>())
                    message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + test(this.RiaSession, this);
                return message;
            }
            return string.Empty;
        }

        private static Func<RiaSession, UserBoard, string> _validationMethod;
        /// <summary>
        /// Gets or sets the validation method.
        /// </summary>
        public static Func<RiaSession, UserBoard, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The setter is private so callers go through the Add and Remove methods. The exchange
            // only makes the assignment atomic; a concurrent Add and Remove can still overwrite
            // each other's read-combine-write.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        } 

        #endregion

        #region Properties for owner [UserBoard] Name
        /// <summary>
        /// Gets or sets the value of the [UserBoard] Name property.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        { 
            // Unlike Id and Version, this accessor has no null guard and throws if Instance is
            // null.
            get { return Instance.Name; }
            set { Instance.Name = value; }
        }
        #endregion

        #region Properties for owner [UserBoard] StereoType
        /// <summary>
        /// Gets or sets the value of the [UserBoard] StereoType property.
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        { 
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }
        #endregion

        #region Properties for owner [UserBoard] AllProperties
        /// <summary>
        /// Gets the read-only collection of items of the collection property [UserBoard] AllProperties
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        { 
            get { return Instance.AllProperties; }
        }
        
        /// <summary>
        /// Adds the specified item to the collection [UserBoard] AllProperties.
        /// </summary>
        /// <param name="item">The item added to [UserBoard] AllProperties.</param>
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Removes the specified item from the collection [UserBoard] AllProperties.
        /// </summary>
        /// <param name="item">The item removed from [UserBoard] AllProperties.</param>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }
        #endregion

        // This section will not be modified by the code generator.

        #region Wrapper instance creation
        /// <summary>
        /// Initializes a new instance of the Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoard class.
        /// </summary>
        /// <param name="session">The Rialto session object used to create and load entities.</param>
        /// <param name="instance">A domain element instance.</param>
        public UserBoard(RiaSession session, IDomainElement instance)
        {
            if (session == null) throw new ArgumentNullException("session");
            if (instance == null) throw new ArgumentNullException("instance");
            RiaSession = session;
            // The wrapper keeps the unproxied element, so later reads and writes go straight to
            // the underlying domain element.
            this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }

        /// <summary>
        /// Initializes a new instance of the Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoard class.
        /// </summary>
        /// <param name="session">The Rialto session object used to create and load entities.</param>
        public UserBoard(RiaSession session)
        {
            if (session == null) throw new ArgumentNullException("session");
            RiaSession = session;
            // A new element is tagged with this wrapper's full type name; the tile group query
            // below filters child elements by that same kind of subtype name.
            this.Instance = new IDomainElement();
            this.Instance.SubtypeName = typeof(UserBoard).FullName;
        } 
        #endregion

        #region Properties for owner [UserBoard] UserBoardTileGroups
        /// <summary>
        /// Gets the value of the [UserBoard] UserBoardTileGroups property.
        /// </summary>
        [Subsets(typeof(IElement), "DomainElements","Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileGroup")]
        public virtual IList<UserBoardTileGroup> UserBoardTileGroups
        { 
            get
            {            
                IList<UserBoardTileGroup> result = new List<UserBoardTileGroup>();
                if (Instance == null)
                    return result;

                // Only children whose subtype name matches the tile group wrapper exactly are
                // included. A new list and new wrappers are built on every read, so adding to the
                // returned list does not change the stored children.
                foreach (var item in Instance.DomainElements.Where(p=>p.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileGroup"))
			        result.Add(new UserBoardTileGroup(this.RiaSession, item));

                return result;
            }
        }
        #endregion

        #region Updated method

        /// <summary>
        /// Processes changes to properties of [UserBoard].
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        public override void EntityUpdated(string propertyName)
        {        
            // The delegate is read twice, so a concurrent removal between the check and the call
            // can leave it null and make the call throw.
            if (UpdatedMethod != null)            
                UpdatedMethod(this.RiaSession, this, propertyName);            
        }
        
        private static Action<RiaSession, UserBoard, string> _updatedMethod;
        /// <summary>
        /// Gets or sets the updated method for the domain element type
        /// Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoard.
        /// </summary>
        public static Action<RiaSession, UserBoard, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        #endregion

        #region Deleted method

        /// <summary>
        /// Processes entity deletion.
        /// </summary>
        public override void EntityDeleted()
        {            
            if (DeletedMethod != null)            
                DeletedMethod(this.RiaSession, this);            
        }
        
        private static Action<RiaSession, UserBoard> _deletedMethod;
        /// <summary>
        /// Gets or sets the deleted method for the domain element type
        /// Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoard.
        /// </summary>
        public static Action<RiaSession, UserBoard> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        #endregion

        #region Methods for the default property

        /// <summary>
        /// Adds the specified validation method.
        /// </summary>
        /// <param name="validationMethod">The validation method to add.</param>
        public static void AddValidationMethod(Func<RiaSession, UserBoard, string> validationMethod)
        {
            // Delegate.Combine ignores a null argument, so adding null leaves the list unchanged.
            // Adding the same method twice registers it twice, and it then runs twice.
            ValidationMethod = (Func<RiaSession, UserBoard, string>) Delegate.Combine(ValidationMethod, validationMethod);        
        }
        
        /// <summary>
        /// Removes the specified validation method.
        /// </summary>
        /// <param name="validationMethod">The validation method to remove.</param>
        public static void RemoveValidationMethod(Func<RiaSession, UserBoard, string> validationMethod)
        {
            // Delegate.Remove takes out only the last matching occurrence; removing a method that
            // was never added leaves the list unchanged, and removing the last one leaves the
            // property null.
            ValidationMethod = (Func<RiaSession, UserBoard, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Adds the specified updated method.
        /// </summary>
        /// <param name="updatedMethod">The updated method to add.</param>
        public static void AddUpdatedMethod(Action<RiaSession, UserBoard, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, UserBoard, string>) Delegate.Combine(UpdatedMethod, updatedMethod);        
        }
        
        /// <summary>
        /// Removes the specified updated method.
        /// </summary>
        /// <param name="updatedMethod">The updated method to remove.</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, UserBoard, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, UserBoard, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        
        /// <summary>
        /// Processes entity saving.
        /// </summary>
        public override void EntitySaved()
        {            
            if (SavedMethod != null)
                SavedMethod(this.RiaSession, this);
        }
        
        private static Action<RiaSession, UserBoard> _savedMethod;
        /// <summary>
        /// Gets or sets the saved method for the domain element type
        /// Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoard.
        /// </summary>
        public static Action<RiaSession, UserBoard> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Adds the specified saved method.
        /// </summary>
        /// <param name="savedMethod">The saved method to add.</param>
        public static void AddSavedMethod(Action<RiaSession, UserBoard> savedMethod)
        {
            SavedMethod = (Action<RiaSession, UserBoard>) Delegate.Combine(SavedMethod, savedMethod);        
        }
        
        /// <summary>
        /// Removes the specified saved method.
        /// </summary>
        /// <param name="savedMethod">The saved method to remove.</param>
        public static void RemoveSavedMethod(Action<RiaSession, UserBoard> savedMethod)
        {
            SavedMethod = (Action<RiaSession, UserBoard>) Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Adds the specified deleted method.
        /// </summary>
        /// <param name="deletedMethod">The deleted method to add.</param>
        public static void AddDeletedMethod(Action<RiaSession, UserBoard> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, UserBoard>) Delegate.Combine(DeletedMethod, deletedMethod);        
        }
        
        /// <summary>
        /// Removes the specified deleted method.
        /// </summary>
        /// <param name="deletedMethod">The deleted method to remove.</param>
        public static void RemoveDeletedMethod(Action<RiaSession, UserBoard> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, UserBoard>) Delegate.Remove(DeletedMethod, deletedMethod);
        }
        #endregion
        #region Properties for owner [UserBoard] DatabaseUser
        /// <summary>
        /// Gets or sets the value of the [UserBoard] DatabaseUser property.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual DatabaseUser DatabaseUser
        { 
            get
            {
                if (Instance == null)
                    return null;
                // Returns null when there is no instance; the shown code does not say what happens
                // when the parent is not a DatabaseUser.
                return Instance.GetParentAs<DatabaseUser>();
            }
            set
            {
                if (Instance == null)
                    return;

                if (value == null)
                {
                    // Assigning null detaches the board from its owner.
                    Instance.Parent = null;
                    return;
                }
                // The parent is reassigned only when it actually differs, so setting the same
                // owner again does not trigger a parent change.
                if(Instance.Parent == null || !Instance.Parent.Equals(value))
                    Instance.Parent = value;
            }
        }
        #endregion

        private static Action<RiaSession, UserBoard> _entityLifecycleUpdatedMethod;
        /// <summary>
        /// Gets or sets a method that is executed when the entity lifecycle is updated.
        /// </summary>
        public static Action<RiaSession, UserBoard> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        /// Adds the specified entity lifecycle updated method.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The entity lifecycle updated method to add.</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, UserBoard> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, UserBoard>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Removes the specified entity lifecycle updated method.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The entity lifecycle updated method to remove.</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, UserBoard> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, UserBoard>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Invokes the entity lifecycle updated method.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            // Lifecycle handlers are kept separately from the update, save and delete handlers and
            // run only through this method.
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// Invokes the updated method for the specified property.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This reads the delegate once, so unlike EntityUpdated it cannot hit a null after the
            // check. Both methods invoke the same handlers.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
    }
}
