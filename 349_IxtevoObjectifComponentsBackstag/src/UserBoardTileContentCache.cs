using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers
{
    /// <summary>
    /// Wraps an IDomainElement whose SubtypeName marks it as a user board tile content cache; the
    /// listener hooks below are static, so every handler added applies to all instances of this
    /// wrapper.
    /// </summary>
    [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
    [Ixtevo.RiaFramework.RiaEntityAttributes.RemovableEntity(Ixtevo.RiaFramework.RiaEntityAttributes.RemovableEntityKind.RemovableSetting)]
    //--------------------------------------------------------------------
    // Wrapped entity: IDomainElement
    /// <summary>
    /// This entity wrapper wraps a domain element which is a user board tile content cache and represents all user
    /// board tiles of a user. This wrapper is used to manage user boards in the side bar.
    /// </summary>
    //--------------------------------------------------------------------
    [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
    public class UserBoardTileContentCache : AbstractDomainEntityWrapper
    {
        //--------------------------------------------------------------------
        // Internal members
        /// <summary>
        /// Gets or sets the Ria session.
        /// </summary>
        /// <value>
        /// The Ria session.
        /// </value>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Gets or sets the Domain element
        /// </summary>
        /// <value>
        /// The Domain element.
        /// </value>
        public IDomainElement Instance { get; private set; }
        //--------------------------------------------------------------------
        // Access methods for internal members
        /// <summary>
        /// Gets the instance (the wrapped entity) of the wrapper.
        /// </summary>
        /// <returns>
        /// The wrapped entity.
        /// </returns>
        public override object GetInstance()
        {
            return this.Instance;
        }
        /// <summary>
        /// Gets a value indicating whether this instance is entity transient.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is entity transient; otherwise, <c>false</c>.
        /// </value>
        public override bool IsEntityTransient
        {
            get { return this.Instance.IsEntityTransient; }
        }
        /// <summary>
        /// Gets a value indicating whether this instance is entity persistent.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is entity persistent; otherwise, <c>false</c>.
        /// </value>
        public override bool IsEntityPersistent
        {
            get { return this.Instance.IsEntityPersistent; }
        }
        /// <summary>
        /// Gets a value indicating whether this instance is entity deleted.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is entity deleted; otherwise, <c>false</c>.
        /// </value>
        public override bool IsEntityDeleted
        {
            get { return this.Instance.IsEntityDeleted; }
        }
        //====================================================================
        // Properties for IElement
        //--------------------------------------------------------------------
        /// <summary>
        /// Gets the Id of the Domain element.
        /// If IsEntityTransient is true, 0 will be returned.
        /// </summary>
        /// <value>
        /// The Id of the Domain element.
        /// </value>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty()]
        public long Id
        {
            // Id and Version guard against a null Instance and fall back to 0, but most other
            // members dereference Instance directly.
            get { return this.Instance != null ? this.Instance.Id : 0; }
        }
        /// <summary>
        /// Gets the Version of the Domain element.
        /// If IsEntityTransient is true, 0 will be returned.
        /// </summary>
        /// <value>
        /// The Version of the Domain element.
        /// </value>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty()]
        public long Version
        {
            get { return this.Instance != null ? this.Instance.Version : 0; }
        }
        //====================================================================
        // Methods for IElement
        //--------------------------------------------------------------------
        /// <summary>
        /// Calls the validation method which has been set with 'AddValidationMethod'. 
        /// </summary>
        /// <returns>
        /// Empty string if validation is successful, otherwise a string with a description of the 
        /// validation problem.
        /// </returns>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string retVal = string.Empty;
                // Each registered validator is called in turn, and its messages are joined into
                // one string.
                foreach (Func<RiaSession, UserBoardTileContentCache, string> del in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, UserBoardTileContentCache, string>>())
                {
                    // The messages are joined with a line break between them.
                    retVal += (string.IsNullOrEmpty(retVal) ? "" : Environment.NewLine) + del(this.RiaSession, this);
                }
                return retVal;
            }
            return string.Empty;
        }
        private static Func<RiaSession, UserBoardTileContentCache, string> _validationMethod;
        /// <summary>
        /// Gets the validation method which has been set with 'AddValidationMethod'.
        /// </summary>
        /// <value>
        /// The validation method.
        /// </value>
        public static System.Func<RiaSession, UserBoardTileContentCache, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Interlocked.Exchange makes the store of the new delegate atomic. The += in
            // AddValidationMethod still reads, combines and writes in separate steps, so the add
            // as a whole is not atomic.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }
        /// <summary>
        /// Gets or sets the Name of the Domain element.
        /// If IsEntityTransient is true, an empty string will be returned.
        /// </summary>
        /// <value>
        /// The Name of the Domain element.
        /// </value>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty()]
        public string Name
        {
            get { return this.Instance.Name; }
            set { this.Instance.Name = value; }
        }
        /// <summary>
        /// Gets or sets the Stereotype of the Domain element.
        /// If IsEntityTransient is true, a null will be returned an no stereotype could be set.
        /// </summary>
        /// <value>
        /// The Stereotype of the Domain element.
        /// </value>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return this.Instance.StereoType; }
            set { this.Instance.StereoType = value; }
        }
        /// <summary>
        /// Gets the AllProperties of the Domain element.
        /// If IsEntityTransient is true, an empty collection will be returned.
        /// </summary>
        /// <value>
        /// The AllProperties of the Domain element.
        /// </value>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get { return this.Instance.AllProperties; }
        }
        /// <summary>
        /// Adds the item to AllProperties of the Domain element.
        /// </summary>
        /// <param name="item">The item.</param>
        public void AddItemToAllProperties(IProperty item)
        {
            this.Instance.AddItemToAllProperties(item);
        }
        /// <summary>
        /// Removes the item from AllProperties of the Domain element.
        /// </summary>
        /// <param name="item">The item.</param>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            this.Instance.RemoveItemFromAllProperties(item);
        }
        /// <summary>
        /// Gets or sets the ValueAsByteArray of the domain element property.
        /// If IsEntityTransient is true, null will be returned.
        /// </summary>
        /// <value>
        /// The ValueAsByteArray of the domain element property.
        /// </value>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty()]
        [Ixtevo.RiaFramework.RiaEntityAttributes.ByteArrayFormat("Undefined")]
        public byte[] ValueAsByteArray
        {
            get
            {
                byte[] retVal = null;
                // The payload is kept as a named property row on the element, not as a field. The
                // first row named "ValueAsByteArray" wins, and a missing row reads as null.
                var tmpProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ValueAsByteArray");
                if (tmpProperty != null)
                    if (tmpProperty.ValueAsByteArray != null)
                        retVal = tmpProperty.ValueAsByteArray;
                return retVal;
            }
            set
            {
                var tmpProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ValueAsByteArray");
                // The first assignment always creates the row and raises the update, even when the
                // value is null.
                if (tmpProperty == null)
                {
                    // The new property is linked only by setting its DomainElement to this
                    // Instance; nothing here adds it to DomainElementProperties.
                    tmpProperty = new IDomainElementProperty();
                    tmpProperty.PropertyName = "ValueAsByteArray";
                    tmpProperty.DomainElement = this.Instance;
                    tmpProperty.ValueAsByteArray = value;
                    EntityUpdated("ValueAsByteArray");
                    this.Instance.Touch();
                }
                else
                {
                    // This compares array references, not contents. Assigning a new array with the
                    // same bytes still counts as a change and raises the update.
                    if (tmpProperty.ValueAsByteArray != value)
                    {
                        tmpProperty.ValueAsByteArray = value;
                        // Listeners are notified before Touch marks the element, so a handler runs
                        // while the element is not yet touched.
                        EntityUpdated("ValueAsByteArray");
                        this.Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the ViewTypeUuid of the domain element property.
        /// If IsEntityTransient is true, an empty string will be returned.
        /// </summary>
        /// <value>
        /// The ViewTypeUuid of the domain element property.
        /// </value>
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty()]
        public string ViewTypeUuid
        {
            get
            {
                string retVal = "";
                // The view type id uses the same named-row scheme, stored in ValueAsString. A
                // missing row or a null value reads as an empty string.
                var tmpProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ViewTypeUuid");
                if (tmpProperty != null)
                    if (tmpProperty.ValueAsString != null)
                        retVal = tmpProperty.ValueAsString;
                return retVal;
            }
            set
            {
                var tmpProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ViewTypeUuid");
                if (tmpProperty == null)
                {
                    tmpProperty = new IDomainElementProperty();
                    tmpProperty.PropertyName = "ViewTypeUuid";
                    tmpProperty.DomainElement = this.Instance;
                    tmpProperty.ValueAsString = value;
                    EntityUpdated("ViewTypeUuid");
                    this.Instance.Touch();
                }
                else
                {
                    // The string comparison here is by value, so assigning an equal string raises
                    // no update.
                    if (tmpProperty.ValueAsString != value)
                    {
                        tmpProperty.ValueAsString = value;
                        EntityUpdated("ViewTypeUuid");
                        this.Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the UserBoardTile of the Domain element.
        /// If IsEntityTransient is true, a null will be returned an no sUserBoardTile could be set.
        /// </summary>
        /// <value>
        /// The UserBoardTile of the Domain element.
        /// </value>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement), "Owner" , "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile")]
        public virtual UserBoardTile UserBoardTile
        {
            get
            {
                if (this.Instance == null)
                    return null;
                // Only a parent whose SubtypeName names UserBoardTile counts as the tile. Any
                // other parent reads as null, even though one is set.
                IDomainElement retVal = this.Instance.GetParentAs<IDomainElement>();
                if (retVal != null && retVal.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile")
                    return new UserBoardTile(this.RiaSession, retVal);
                return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
                // Assigning null detaches the element from its parent. Assigning a tile sets the
                // parent only when it differs, which avoids writing the same parent again.
                if (value == null)
                    this.Instance.Parent = null;
                else
                    if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance))
                        this.Instance.Parent = value.Instance;
            }
        }
        /// <summary>
        /// Calls UpdatedMethod which has been set with 'AddUpdatedMethod'.
        /// </summary>
        /// <param name=propertyName>In case a specific property of the entity needs to be notified about the update.</param>
        public override void EntityUpdated(string propertyName)
        {
            // Does nothing when no updated handler is registered.
            UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }
        /// <summary>
        /// Gets the updated method which has been set with 'AddUpdatedMethod'.
        /// </summary>
        /// <value>
        /// The updated method.
        /// </value>
        public static System.Action<RiaSession, UserBoardTileContentCache, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }
        /// <summary>
        /// Calls the delete method which has been set with 'AddDeletedMethod'.
        /// </summary>
        public override void EntityDeleted()
        {
            DeletedMethod?.Invoke(this.RiaSession, this);
        }
        /// <summary>
        /// Gets the delete method which has been set with 'AddDeletedMethod'.
        /// </summary>
        /// <value>
        /// The delete method.
        /// </value>
        public static System.Action<RiaSession, UserBoardTileContentCache> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }
        /// <summary>
        /// Adds the validation method.
        /// </summary>
        /// <param name="validationMethod">The validation method.</param>
        public static void AddValidationMethod(Func<RiaSession, UserBoardTileContentCache, string> validationMethod)
        {
            // Add and Remove combine or strip delegates from a multicast chain. Adding the same
            // handler twice makes it run twice, and removing one that was never added leaves the
            // chain as it was.
            UserBoardTileContentCache.ValidationMethod += validationMethod;
        }
        /// <summary>
        /// Remove the validation method.
        /// </summary>
        /// <param name="validationMethod">The validation method.</param>
        public static void RemoveValidationMethod(Func<RiaSession, UserBoardTileContentCache, string> validationMethod)
        {
            UserBoardTileContentCache.ValidationMethod -= validationMethod;
        }
        /// <summary>
        /// Adds the updated method.
        /// </summary>
        /// <param name="updatedMethod">The updated method.</param>
        public static void AddUpdatedMethod(Action<RiaSession, UserBoardTileContentCache, string> updatedMethod)
        {
            UserBoardTileContentCache.UpdatedMethod += updatedMethod;
        }
        /// <summary>
        /// Removes the updated method.
        /// </summary>
        /// <param name="updatedMethod">The updated method.</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, UserBoardTileContentCache, string> updatedMethod)
        {
            UserBoardTileContentCache.UpdatedMethod -= updatedMethod;
        }
        /// <summary>
        /// Calls the saved method which has been set with 'AddSavedMethod'.
        /// </summary>
        public override void EntitySaved()
        {
            SavedMethod?.Invoke(this.RiaSession, this);
        }
        /// <summary>
        /// Gets the saved method which has been set with 'AddSavedMethod'.
        /// </summary>
        /// <value>
        /// The saved method.
        /// </value>
        public static System.Action<RiaSession, UserBoardTileContentCache> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }
        /// <summary>
        /// Adds the saved method.
        /// </summary>
        /// <param name="savedMethod">The saved method.</param>
        public static void AddSavedMethod(Action<RiaSession, UserBoardTileContentCache> savedMethod)
        {
            UserBoardTileContentCache.SavedMethod += savedMethod;
        }
        /// <summary>
        /// Removes the saved method.
        /// </summary>
        /// <param name="savedMethod">The saved method.</param>
        public static void RemoveSavedMethod(Action<RiaSession, UserBoardTileContentCache> savedMethod)
        {
            UserBoardTileContentCache.SavedMethod -= savedMethod;
        }
        /// <summary>
        /// Adds the deleted method.
        /// </summary>
        /// <param name="deletedMethod">The deleted method.</param>
        public static void AddDeletedMethod(Action<RiaSession, UserBoardTileContentCache> deletedMethod)
        {
            UserBoardTileContentCache.DeletedMethod += deletedMethod;
        }
        /// <summary>
        /// Removes the deleted method.
        /// </summary>
        /// <param name="deletedMethod">The deleted method.</param>
        public static void RemoveDeletedMethod(Action<RiaSession, UserBoardTileContentCache> deletedMethod)
        {
            UserBoardTileContentCache.DeletedMethod -= deletedMethod;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="UserBoardTileContentCache" /> class.
        /// creates a new entity (of type IDomainElement) and wraps it
        /// </summary>
        /// <param name="session">The session.</param>
        /// <exception cref="ArgumentNullException">session is null</exception>
        public UserBoardTileContentCache(RiaSession session)
        {
            // Both constructors require a session, because every handler call passes this
            // RiaSession along.
            if (session == null)
                throw new System.ArgumentNullException("session");
                this.RiaSession = session;
            this.Instance = new IDomainElement();
            // This subtype name is what marks the element as a content cache. It must match the
            // string other lookups filter on, in the same way that GetUserBoards and the
            // UserBoardTile getter match their subtype strings.
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileContentCache";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserBoardTileContentCache" /> class.
        /// creates the wrapper of an already existing entity of type IDomainElement
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="instance">The instance.</param>
        /// <exception cref="ArgumentNullException">session or instance is null</exception>
        public UserBoardTileContentCache(RiaSession session, IDomainElement instance)
        {
            if (session == null)
                throw new System.ArgumentNullException("session");
            if (instance == null)
                throw new System.ArgumentNullException("instance");
            this.RiaSession = session;
            // The stored instance is the one returned by UnproxyEntity for this session, not
            // necessarily the object that was passed in.
            this.Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }
        private static Action<RiaSession, UserBoardTileContentCache, string> _updatedMethod;
        private static Action<RiaSession, UserBoardTileContentCache> _deletedMethod;
        private static Action<RiaSession, UserBoardTileContentCache> _savedMethod;
        private static Action<RiaSession, UserBoardTileContentCache> _entityLifecycleUpdatedMethod;
        public static Action<RiaSession, UserBoardTileContentCache> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        /// These Add and Remove methods follow the same multicast pattern as the other hooks, for
        /// the lifecycle notification.
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, UserBoardTileContentCache> entityLifecycleUpdatedMethod)
        {
            UserBoardTileContentCache.EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, UserBoardTileContentCache> entityLifecycleUpdatedMethod)
        {
            UserBoardTileContentCache.EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// This calls the same updated handlers as EntityUpdated with the same arguments.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }
    }
}
