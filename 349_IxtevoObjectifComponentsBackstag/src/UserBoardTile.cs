namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.AccessScope;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    /// <summary>
    /// Wrapper-class for entity of kind <see cref="T:UserBoardTile" />.
    /// </summary>
    [DomainEntityWrapper(typeof (IDomainElement))]
    [GuaranteedAcceessKind(AccessKind.List | AccessKind.Read | AccessKind.Create)]
    [QueryAccessRestriction]
    [RemovableEntity(RemovableEntityKind.RemovableEntity, SemanticElementReferenceKind.ForeignKey)]
    public class UserBoardTile : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Backing-field for property <see cref="P:ValidationMethod" />.
        /// </summary>
        private static Func<RiaSession, UserBoardTile, string> _validationMethod;
        /// <summary>
        /// Backing-field for property <see cref="P:UpdatedMethod" />.
        /// </summary>
        private static Action<RiaSession, UserBoardTile, string> _updatedMethod;
        /// <summary>
        /// Backing-field for property <see cref="P:DeletedMethod" />.
        /// </summary>
        private static Action<RiaSession, UserBoardTile> _deletedMethod;
        /// <summary>
        /// Backing-field for property <see cref="P:SavedMethod" />.
        /// </summary>
        private static Action<RiaSession, UserBoardTile> _savedMethod;
        /// <summary>
        /// Backing-field for property <see cref="P:EntityLifecycleUpdatedMethod" />.
        /// </summary>
        private static Action<RiaSession, UserBoardTile> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Gets the <see cref="T:RiaSession" />.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Gets the instance (the "ModelAPI Instance")
        /// </summary>
        /// <value>The instance (the "ModelAPI Instance").</value>
        public IDomainElement Instance { get; private set; }

        /// <summary>
        /// Access to the entity instance
        /// </summary>
        /// <returns>The entity instance</returns>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Gets whether this instance was created by an invocation of <c>NewXXX</c>.
        /// </summary>
        public override bool IsEntityTransient
        {
            get
            {
                // The instance is converted with "as" and then dereferenced directly, so these
                // lifecycle flags require Instance to be set.
                return Instance.IsEntityTransient;
            }
        }

        /// <summary>
        /// Gets whether this instance is a persistent instance, i.e. it represents
        /// an actual entity from the modelbase.
        /// </summary>
        public override bool IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }

        /// <summary>
        /// Gets whether this instance represents an entity from the modelbase
        /// that has since been deleted.
        /// </summary>
        public override bool IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }
        }

        /// <summary>
        /// Gets the wrapped instance's database constant ID
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // A null instance reads as 0, the same value the Version property uses for that
                // case.
                if (this.Instance == null)
                    return 0;
                return this.Instance.Id;
            }
        }

        /// <summary>
        /// Gets the wrapped instance's database version ID
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                if (this.Instance == null)
                    return 0;
                return this.Instance.Version;
            }
        }

        /// <summary>
        /// Called when validation on the instance should be performed.
        /// </summary>
        /// <returns>
        /// <c>String.Empty</c> if the instance is valid, or a (error) message if not.
        /// </returns>
        public override string Validate()
        {
            if (UserBoardTile.ValidationMethod != null)
            {
                string str1 = string.Empty;
                // Each registered validator is called separately, in registration order, instead
                // of invoking the multicast delegate once. A direct call would keep only the last
                // handler's return value, whereas this loop collects the messages from every
                // handler.
                foreach (Func<RiaSession, UserBoardTile, string> invocation in UserBoardTile.ValidationMethod.GetInvocationList().Cast<Func<RiaSession, UserBoardTile, string>>())
                {
                    string str2 = invocation(RiaSession, this);
                    // The combined text is empty only if every handler returned an empty or null
                    // message, and Validate treats an empty result as valid.
                    str1 = str1 + (string.IsNullOrEmpty(str1) ? "" : Environment.NewLine) + str2;
                }
                return str1;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Gets the "Validation"-method reference.
        /// </summary>
        public static Func<RiaSession, UserBoardTile, string> ValidationMethod
        {
            get
            {
                return UserBoardTile._validationMethod;
            }
            private set
            {
                // The swap of the handler reference is atomic. Callers reading the property see
                // either the old delegate or the new one, never a partly written value.
                System.Threading.Interlocked.Exchange<Func<RiaSession, UserBoardTile, string>>(ref UserBoardTile._validationMethod, value);
            }
        }


        /// <summary>
        /// Gets/sets the attribute <c>Name</c> on the wrapped instance
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get
            {
                return this.Instance.Name;
            }
            set
            {
                this.Instance.Name = value;
            }
        }

        /// <summary>
        /// Gets/sets the value of the type-nav <c>StereoType</c>
        /// on the wrapped instance
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get
            {
                return this.Instance.StereoType;
            }
            set
            {
                this.Instance.StereoType = value;
            }
        }

        /// <summary>
        /// Gets <c>AllProperties</c> on the wrapped instance
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }

        /// <summary>
        /// add a <c>Property</c> instance to <c>AllProperties</c>
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            this.Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// remove a <c>Property</c> instance from <c>AllProperties</c>
        /// </summary>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            this.Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Initiates a new <see cref="T:UserBoardTile" />-instance
        /// that wraps an existing <see cref="T:IDomainElement" />-instance
        /// </summary>
        public UserBoardTile(RiaSession session, IDomainElement instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");
            this.RiaSession = session;
            this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }

        /// <summary>
        /// Initiates a new <see cref="T:UserBoardTile" />-instance
        /// that wraps a newly created <c>UserBoardTile</c>-instance
        /// </summary>
        /// <remarks>
        /// <para>
        /// This constructor should never be called directly from client code,
        /// you should rather use the <c>NewXXX</c> method to the wrapped class.
        /// </para>
        /// </remarks>
        public UserBoardTile(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            this.RiaSession = session;
            // A tile created this way starts as a fresh, transient domain element that has no
            // stored properties; every typed property getter therefore returns 0 or false until a
            // setter has run.
            this.Instance = new IDomainElement();
            // SubtypeName is the only marker that tells a generic domain element apart as a tile.
            // Owners and other wrappers filter their children by this exact string, so changing it
            // would hide existing tiles from those lookups.
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile";
        }

        /// <summary>
        /// Gets/sets the attribute <c>TileIndex</c> of entity type <c>BigDomainElement</c>
        /// </summary>
        [DomainElementProperty]
        public long TileIndex
        {
            get
            {
                long result = 0;
                // A missing property and a property with no stored value both read as 0. Zero
                // therefore cannot tell an unset index from an explicit index of zero.
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "TileIndex");
                if (prop != null)
                {
                    long? valueAsLong = prop.ValueAsLong;
                    if (valueAsLong.HasValue)
                        result = prop.ValueAsLong.Value;
                }
                return result;
            }
            set
            {
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TileIndex");
                if (prop == null)
                {
                    // The first write creates the named property and attaches it to this element
                    // by setting its DomainElement. The new value is stored before listeners are
                    // told, so a handler that reads TileIndex sees the new value.
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "TileIndex";
                    prop.DomainElement = Instance;
                    prop.ValueAsLong = value;
                    // Handlers are notified before Touch marks the element as changed.
                    this.EntityUpdated("TileIndex");
                    this.Instance.Touch();
                }
                else
                {
                    // The setter returns early only when a value is already stored and it is
                    // equal. For example, if no value is stored (null) and the caller sets 0,
                    // GetValueOrDefault gives 0, but HasValue is false, so 0 is written and an
                    // update is still raised.
                    if (prop.ValueAsLong.GetValueOrDefault() == value && prop.ValueAsLong.HasValue)
                        return;
                    prop.ValueAsLong = value;
                    this.EntityUpdated("TileIndex");
                    this.Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Gets/sets the attribute <c>IsFlowBreak</c> of entity type <c>BigDomainElement</c>
        /// </summary>
        [DomainElementProperty]
        public bool IsFlowBreak
        {
            get
            {
                bool result = false;
                // A missing property or a null stored value reads as false.
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "IsFlowBreak");
                if (prop != null)
                {
                    bool? valueAsBool = prop.ValueAsBool;
                    if (valueAsBool.HasValue)
                        result = prop.ValueAsBool.Value;
                }
                return result;
            }
            set
            {
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsFlowBreak");
                if (prop == null)
                {
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "IsFlowBreak";
                    prop.DomainElement = Instance;
                    prop.ValueAsBool = value;
                    this.EntityUpdated("IsFlowBreak");
                    this.Instance.Touch();
                }
                else
                {
                    // A stored null followed by setting false still writes the value and raises an
                    // update, because only an existing equal value counts as unchanged.
                    if (prop.ValueAsBool.GetValueOrDefault() == value && prop.ValueAsBool.HasValue)
                        return;
                    prop.ValueAsBool = value;
                    this.EntityUpdated("IsFlowBreak");
                    this.Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Gets/sets the attribute <c>Size</c> of entity type <c>BigDomainElement</c>
        /// </summary>
        [DomainElementProperty]
        public long Size
        {
            get
            {
                long result = 0;
                // A missing Size property or a null stored value reads as 0.
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "Size");
                if (prop != null)
                {
                    long? valueAsLong = prop.ValueAsLong;
                    if (valueAsLong.HasValue)
                        result = prop.ValueAsLong.Value;
                }
                return result;
            }
            set
            {
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Size");
                if (prop == null)
                {
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "Size";
                    prop.DomainElement = Instance;
                    prop.ValueAsLong = value;
                    this.EntityUpdated("Size");
                    this.Instance.Touch();
                }
                else
                {
                    // The setter skips the write and notification only when an equal value is
                    // already stored.
                    if (prop.ValueAsLong.GetValueOrDefault() == value && prop.ValueAsLong.HasValue)
                        return;
                    prop.ValueAsLong = value;
                    this.EntityUpdated("Size");
                    this.Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Gets/sets the attribute <c>IsMaximized</c> of entity type <c>BigDomainElement</c>
        /// </summary>
        [DomainElementProperty]
        public bool IsMaximized
        {
            get
            {
                bool result = false;
                // A missing IsMaximized property or a null stored value reads as false.
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "IsMaximized");
                if (prop != null)
                {
                    bool? valueAsBool = prop.ValueAsBool;
                    if (valueAsBool.HasValue)
                        result = prop.ValueAsBool.Value;
                }
                return result;
            }
            set
            {
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsMaximized");
                if (prop == null)
                {
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "IsMaximized";
                    prop.DomainElement = Instance;
                    prop.ValueAsBool = value;
                    this.EntityUpdated("IsMaximized");
                    this.Instance.Touch();
                }
                else
                {
                    // Unchanged values are skipped only when a value is already stored; a stored
                    // null followed by setting false is still written and notified.
                    if (prop.ValueAsBool.GetValueOrDefault() == value && prop.ValueAsBool.HasValue)
                        return;
                    prop.ValueAsBool = value;
                    this.EntityUpdated("IsMaximized");
                    this.Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Gets/sets the value of the type-nav <c>ReferencedElement([IElement])</c>
        /// on the wrapped instance.
        /// </summary>
        [Subsets(typeof(IElement), "ReferencedElement")]
        public virtual IElement Element
        {
            get
            {
                if (this.Instance == null)
                    return null;
                return this.Instance.GetReferencedElementAs<IElement>();
            }
            set
            {
                if (this.Instance == null)
                    return;
                if (value == null)
                {
                    this.Instance.ReferencedElement = null;
                }
                else
                {
                    // Reassigning the element that is already referenced is skipped. Clearing with
                    // null is always assigned, even when nothing is referenced.
                    if (this.Instance.ReferencedElement != null && Instance.ReferencedElement.Equals(value))
                        return;
                    this.Instance.ReferencedElement = value;
                }
            }
        }

        /// <summary>
        /// Gets/sets the value of the type-nav <c>Owner(`BigDomainElement`)</c>
        /// on the wrapped instance.
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileGroup")]
        public virtual UserBoardTileGroup UserBoardTileGroup
        {
            get
            {
                if (this.Instance == null)
                    return null;
                // Only a parent whose SubtypeName marks it as a tile group counts as the owner; a
                // parent of any other subtype reads as null.
                IDomainElement parentAs = this.Instance.GetParentAs<IDomainElement>();
                if (parentAs != null && parentAs.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileGroup")
                    return new UserBoardTileGroup(this.RiaSession, parentAs);
                return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
                if (value == null)
                {
                    // Assigning null detaches the tile from any parent.
                    this.Instance.Parent = null;
                }
                else
                {
                    // The comparison is made against the group's wrapped instance, not its
                    // wrapper, because Parent holds model elements. Reassigning the current owner
                    // is skipped.
                    if (this.Instance.Parent != null && Instance.Parent.Equals(value.Instance))
                        return;
                    this.Instance.Parent = value.Instance;
                }
            }
        }

        /// <summary>
        /// Gets the value of the type-nav <c>OwnedElements(`BigDomainElement`)</c>
        /// on the wrapped instance.
        /// </summary>
        [Subsets(typeof(IElement), "DomainElements", "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileContentCache")]
        public virtual IList<UserBoardTileContentCache> UserBoardTileContentCaches
        {
            get
            {
                // The getter returns a new list on each call. Adding to it or removing from it
                // does not change the owned elements; an instance that is null yields an empty
                // list.
                IList<UserBoardTileContentCache> list = new List<UserBoardTileContentCache>();
                if (this.Instance == null)
                    return list;
                foreach (IDomainElement domainElement in Instance.DomainElements.Where<IDomainElement>(p => p.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileContentCache"))
                    list.Add(new UserBoardTileContentCache(this.RiaSession, domainElement));
                return list;
            }
        }

        /// <summary>
        /// Invoked when an attribute on the underlying
        /// entity instance is updated.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            // Handlers are shared by all tiles because the field is static, so every tile in every
            // session notifies the same chain. If one handler throws, the handlers registered
            // after it are not run.
            if (UserBoardTile.UpdatedMethod == null)
                return;
            UserBoardTile.UpdatedMethod(RiaSession, this, propertyName);
        }

        /// <summary>
        /// Gets the "Updated"-method reference.
        /// </summary>
        public static Action<RiaSession, UserBoardTile, string> UpdatedMethod
        {
            get
            {
                return UserBoardTile._updatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange<Action<RiaSession, UserBoardTile, string>>(ref UserBoardTile._updatedMethod, value);
            }
        }

        /// <summary>
        /// Invoked if the wrapped ModelAPI instance is deleted (or "removed")
        /// from the modelbase.
        /// </summary>
        public override void EntityDeleted()
        {
            if (UserBoardTile.DeletedMethod == null)
                return;
            UserBoardTile.DeletedMethod(RiaSession, this);
        }

        /// <summary>
        /// Gets the "Deleted"-method reference.
        /// </summary>
        public static Action<RiaSession, UserBoardTile> DeletedMethod
        {
            get
            {
                return UserBoardTile._deletedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange<Action<RiaSession, UserBoardTile>>(ref UserBoardTile._deletedMethod, value);
            }
        }

        /// <summary>
        /// Add a method that is to be invoked when validation-events
        /// occur on instances of <c>UserBoardTile</c>.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, UserBoardTile, string> validationMethod)
        {
            // Delegate.Combine treats a null current value as empty, so the first registration
            // simply becomes the handler. Registering the same method twice makes it run twice.
            UserBoardTile.ValidationMethod = (Func<RiaSession, UserBoardTile, string>) System.Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>Removes a validation-method.</summary>
        public static void RemoveValidationMethod(Func<RiaSession, UserBoardTile, string> validationMethod)
        {
            // Delegate.Remove drops the last matching registration and leaves the chain unchanged
            // if the method was never added. Removing the final handler yields null, which makes
            // Validate return an empty string.
            UserBoardTile.ValidationMethod = (Func<RiaSession, UserBoardTile, string>) System.Delegate.Remove(ValidationMethod, validationMethod);
        }


        /// <summary>
        /// Add a method that is to be invoked when "Updated"-events
        /// occur on instances of <c>UserBoardTile</c>.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, UserBoardTile, string> updatedMethod)
        {
            // Updated handlers are chained here. Every typed setter and InvokeUpdatedMethods fire
            // this chain with the name of the changed property.
            UserBoardTile.UpdatedMethod = (Action<RiaSession, UserBoardTile, string>) System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes an updated-method.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<RiaSession, UserBoardTile, string> updatedMethod)
        {
            // Once the last handler is removed, the value becomes null and property changes no
            // longer notify anyone.
            UserBoardTile.UpdatedMethod = (Action<RiaSession, UserBoardTile, string>) System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }


        /// <summary>
        /// Invoked when the underlying ModelAPI instance of the entity is
        /// successfully saved to the modelbase.
        /// </summary>
        public override void EntitySaved()
        {
            if (UserBoardTile.SavedMethod == null)
                return;
            UserBoardTile.SavedMethod(RiaSession, this);
        }

        /// <summary>
        /// Gets the "Saved"-method reference.
        /// </summary>
        public static Action<RiaSession, UserBoardTile> SavedMethod
        {
            get
            {
                return UserBoardTile._savedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange<Action<RiaSession, UserBoardTile>>(ref UserBoardTile._savedMethod, value);
            }
        }

        /// <summary>
        /// Add a method that is to be invoked when a "Saved"-event occurs
        /// on instances of <c>UserBoardTile</c>.
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, UserBoardTile> savedMethod)
        {
            // Saved handlers are chained the same way as the others; a null chain makes
            // EntitySaved a no-op.
            UserBoardTile.SavedMethod = (Action<RiaSession, UserBoardTile>) System.Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>Removes a saved-method.</summary>
        public static void RemoveSavedMethod(Action<RiaSession, UserBoardTile> savedMethod)
        {
            UserBoardTile.SavedMethod = (Action<RiaSession, UserBoardTile>) System.Delegate.Remove(SavedMethod, savedMethod);
        }


        /// <summary>
        /// Add a method that is to be invoked when "Deleted"-events
        /// occur on instances of <c>UserBoardTile</c>.
        /// </summary>
        public static void AddDeletedMethod(Action<RiaSession, UserBoardTile> deletedMethod)
        {
            // Deleted handlers are chained the same way; a null chain makes EntityDeleted a no-op.
            UserBoardTile.DeletedMethod = (Action<RiaSession, UserBoardTile>) System.Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>Removes a deleted-method.</summary>
        public static void RemoveDeletedMethod(Action<RiaSession, UserBoardTile> deletedMethod)
        {
            UserBoardTile.DeletedMethod = (Action<RiaSession, UserBoardTile>) System.Delegate.Remove(DeletedMethod, deletedMethod);
        }


        /// <summary>
        /// Gets the value of the type-nav <c>OwnedElements(`BigDomainElement`)</c>
        /// on the wrapped instance.
        /// </summary>
        [Subsets(typeof(IElement), "DomainElements", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardOrganizationResourcePlanningTileContent")]
        public virtual IList<IDomainEntityWrapper> UserBoardOrganizationResourcePlanningTileContents
        {
            get
            {
                IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
                // With no instance, the null-conditional yields null and an empty list is returned
                // instead of throwing.
                ReadOnlyCollection<IDomainElement> readOnlyCollection = ((IElement) this.Instance)?.DomainElements;
                if (readOnlyCollection == null)
                    return list;
                // These contents are wrapped by type name through EntityService and returned as
                // IDomainEntityWrapper, so this class needs no compile-time reference to the
                // wrapper type in the activity component.
                foreach (IDomainElement instance in readOnlyCollection.Where<IDomainElement>(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardOrganizationResourcePlanningTileContent"))
                    list.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardOrganizationResourcePlanningTileContent", instance));
                return list;
            }
        }

        /// <summary>
        /// Gets the value of the type-nav <c>OwnedElements(`BigDomainElement`)</c>
        /// on the wrapped instance.
        /// </summary>
        [Subsets(typeof(IElement), "DomainElements", "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardEarnedValueTileContent")]
        public virtual IList<IDomainEntityWrapper> UserBoardEarnedValueTileContents
        {
            get
            {
                IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
                ReadOnlyCollection<IDomainElement> readOnlyCollection = ((IElement) this.Instance)?.DomainElements;
                if (readOnlyCollection == null)
                    return list;
                // The content is looked up by type name in the same way as the resource planning
                // contents; the returned list is a fresh copy on each call.
                foreach (IDomainElement instance in readOnlyCollection.Where<IDomainElement>(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardEarnedValueTileContent"))
                    list.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardEarnedValueTileContent", instance));
                return list;
            }
        }

        /// <summary>
        /// Gets the "EntityLifecycleUpdated"-method reference.
        /// </summary>
        public static Action<RiaSession, UserBoardTile> EntityLifecycleUpdatedMethod
        {
            get
            {
                return UserBoardTile._entityLifecycleUpdatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange<Action<RiaSession, UserBoardTile>>(ref UserBoardTile._entityLifecycleUpdatedMethod, value);
            }
        }

        /// <summary>
        /// Add a method that is to be invoked when "EntityLifecycleUpdated"-events
        /// occur on instances of <c>UserBoardTile</c>.
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, UserBoardTile> entityLifecycleUpdatedMethod)
        {
            // Lifecycle handlers are chained the same way; a null chain makes
            // EntityLifecycleUpdated a no-op.
            UserBoardTile.EntityLifecycleUpdatedMethod = (Action<RiaSession, UserBoardTile>) System.Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Removes an entity-lifecycle-updated-method.
        /// </summary>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, UserBoardTile> entityLifecycleUpdatedMethod)
        {
            UserBoardTile.EntityLifecycleUpdatedMethod = (Action<RiaSession, UserBoardTile>) System.Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }


        /// <summary>
        /// Called when something may have happened to the entity wrapper's lifecycle,
        /// e.g. the entity wrapper was deleted, the wrapped entity has been updated,
        /// or the wrapped entity has been deleted. It is up to the wrapper what proactive 
        /// action, if any, is taken in response to this information. 
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (UserBoardTile.EntityLifecycleUpdatedMethod != null)
                UserBoardTile.EntityLifecycleUpdatedMethod(RiaSession, this);
        }

        /// <summary>
        /// Invoked all the Updated-methods from the wrapper.
        /// <em>This is used when we chain multiple EntityWrappers that wraps the same
        /// ModelAPI-instance, used when the intended service comes from an aspect that is
        /// not the one the EntityWrapper and entity belongs to.</em>
        /// </summary>
        /// <param name="propertyName">Name of the property that was updated</param>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This raises the same static chain as EntityUpdated, so a wrapper from another aspect
            // that shares this model instance triggers the tile's handlers exactly as a direct
            // change would.
            if (UserBoardTile.UpdatedMethod == null)
                return;
            UserBoardTile.UpdatedMethod(RiaSession, this, propertyName);
        }

        /// <summary>
        /// Gets/sets the attribute <c>CustomColor</c> of entity type <c>BigDomainElement</c>
        /// </summary>
        [DomainElementProperty]
        [QueryAccessRestriction]
        public long CustomColor
        {
            get
            {
                long result = 0;
                // A missing CustomColor property or a null stored value reads as 0, so 0 is
                // indistinguishable from no colour having been chosen.
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault<IDomainElementProperty>(p => p.PropertyName == "CustomColor");
                if (prop != null)
                {
                    long? valueAsLong = prop.ValueAsLong;
                    if (valueAsLong.HasValue)
                        result = prop.ValueAsLong.Value;
                }
                return result;
            }
            set
            {
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CustomColor");
                if (prop == null)
                {
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "CustomColor";
                    prop.DomainElement = Instance;
                    prop.ValueAsLong = value;
                    this.EntityUpdated("CustomColor");
                    this.Instance.Touch();
                }
                else
                {
                    // The write and notification are skipped only for an equal value that is
                    // already stored.
                    if (prop.ValueAsLong.GetValueOrDefault() == value && prop.ValueAsLong.HasValue)
                        return;
                    prop.ValueAsLong = value;
                    this.EntityUpdated("CustomColor");
                    this.Instance.Touch();
                }
            }
        }
    }
}
