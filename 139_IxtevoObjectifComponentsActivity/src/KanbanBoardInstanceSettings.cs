using System;
using System.Linq;
using System.Collections.ObjectModel;
using NHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
    /// <summary>
    /// Instances are reached only through the wrapper API and never by direct query; removal is
    /// tied to the view reference held in the element's domain element properties.
    /// </summary>
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    [RemovableEntity(RemovableEntityKind.RemovableEntity, SemanticElementReferenceKind.DomainElementPropertyWithUuid)]
    [DomainEntityWrapper(typeof(IDomainElement))]
    public class KanbanBoardInstanceSettings : AbstractDomainEntityWrapper
    {


        #region Extension points

        /// <summary>
        /// Extension point for custom validation.
        /// To add a validation method, <see cref="AddValidationMethod"/>
        /// </summary>
        private static Func<RiaSession, KanbanBoardInstanceSettings, string> _validationMethod;

        /// <summary>
        /// Extension point method for custom validation
        /// </summary>
        public static Func<RiaSession, KanbanBoardInstanceSettings, string> ValidationMethod
        {
            private set
            {
                // Interlocked.Exchange makes the swap of the delegate atomic, but Add and Remove
                // read and then write, so two registrations racing can still lose one.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
            get { return _validationMethod; }
        }

        /// <summary>
        /// This method adds a new custom entity validation method
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, KanbanBoardInstanceSettings, string> validationMethod)
        {
            // Delegate combination builds a new multicast delegate; adding the same method twice
            // makes it run twice.
            ValidationMethod += validationMethod;
        }

        /// <summary>
        /// This method removes a custom entity validation method
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, KanbanBoardInstanceSettings, string> validationMethod)
        {
            // Removal takes off the last matching occurrence only; removing a method never added
            // leaves the list unchanged.
            ValidationMethod -= validationMethod;
        }

        /// <summary>
        /// This callback method is invoked when the validation method is called on the entity
        /// </summary>
        public override string Validate()
        {
            // With no validators registered the entity counts as valid and an empty string comes
            // back.
            if (ValidationMethod != null)
            {
                var retVal = string.Empty;
                // Each validator is invoked on its own so that every message is collected; calling
                // the multicast delegate directly would return only the last validator's result.
                foreach (Func<RiaSession, KanbanBoardInstanceSettings, string> invoker in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, KanbanBoardInstanceSettings, string>>())
                {
                    // The messages are joined with a line break between them.
                    retVal += (string.IsNullOrEmpty(retVal) ? "" : Environment.NewLine) + invoker(this.RiaSession, this);
                }
                // A non-empty result means validation failed; the messages are concatenated as
                // built above.
                return retVal;
            }

            return string.Empty;
        }

        /// <summary>
        /// Extension point for entity updated.
        /// To add an updated method, <see cref="AddUpdatedMethod"/>
        /// </summary>
        private static Action<RiaSession, KanbanBoardInstanceSettings, string> _updatedMethod;

        /// <summary>
        /// Extension point method for custom updated logic
        /// </summary>
        public static Action<RiaSession, KanbanBoardInstanceSettings, string> UpdatedMethod
        {
            private set
            {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
            get { return _updatedMethod; }
        }

        /// <summary>
        /// This method adds a new entity updated method
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, KanbanBoardInstanceSettings, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        /// <summary>
        /// This callback method is invoked each time a property of this entity is updated
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            // The delegate is read twice, so an unregister between the check and the call could
            // leave it null; InvokeUpdatedMethods below reads it once.
            if (UpdatedMethod != null)
            {
                // Every registered handler runs in order; an exception in one stops the rest and
                // propagates to the setter that raised the update.
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// This method removes an entity updated method
        /// </summary>
        public static void RemoveUpdatedMethod(Action<RiaSession, KanbanBoardInstanceSettings, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        /// <summary>
        /// Extension point for entity saved.
        /// To add a saved method, <see cref="AddSavedMethod"/>
        /// </summary>
        private static Action<RiaSession, KanbanBoardInstanceSettings> _savedMethod;

        /// <summary>
        /// Extension point method for custom saved logic
        /// </summary>
        public static Action<RiaSession, KanbanBoardInstanceSettings> SavedMethod
        {
            private set
            {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
            get { return _savedMethod; }
        }

        /// <summary>
        /// This method adds a new entity saved method
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, KanbanBoardInstanceSettings> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        /// <summary>
        /// This callback method is invoked after this entity is updated or added
        /// </summary>
        public override void EntitySaved()
        {
            // Runs after the entity is added or updated, so handlers see the saved state.
            if (SavedMethod != null)
            {
                SavedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// This method removes an entity saved method
        /// </summary>
        public static void RemoveSavedMethod(Action<RiaSession, KanbanBoardInstanceSettings> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        /// <summary>
        /// Extension point for entity deleted.
        /// To add a deleted method, <see cref="AddDeletedMethod"/>
        /// </summary>
        private static Action<RiaSession, KanbanBoardInstanceSettings> _deletedMethod;

        /// <summary>
        /// Extension point method for custom deleted logic
        /// </summary>
        public static Action<RiaSession, KanbanBoardInstanceSettings> DeletedMethod
        {
            private set
            {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
            get { return _deletedMethod; }
        }

        /// <summary>
        /// This method adds a new entity deleted method
        /// </summary>
        public static void AddDeletedMethod(Action<RiaSession, KanbanBoardInstanceSettings> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// This callback method is invoked after this entity is deleted
        /// </summary>
        public override void EntityDeleted()
        {
            // Runs after deletion; the wrapped element is already flagged as deleted here.
            if (DeletedMethod != null)
            {
                DeletedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// This method removes an entity deleted method
        /// </summary>
        public static void RemoveDeletedMethod(Action<RiaSession, KanbanBoardInstanceSettings> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        /// <summary>
        /// Extension point for entity lifecycle updated.
        /// To add a lifecycle updated method, <see cref="AddEntityLifecycleUpdatedMethod"/>
        /// </summary>
        private static Action<RiaSession, KanbanBoardInstanceSettings> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Extension point method for custom lifecycle updating logic
        /// </summary>
        public static Action<RiaSession, KanbanBoardInstanceSettings> EntityLifecycleUpdatedMethod
        {
            private set
            {
                System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
            get { return _entityLifecycleUpdatedMethod; }
        }

        /// <summary>
        /// This method adds a new entity lifecycle updated method
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, KanbanBoardInstanceSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// This method removes an entity lifecycle updated method
        /// </summary>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, KanbanBoardInstanceSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// This callback method is invoked after this entity's lifecycle is updated
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }

        #endregion


        #region Supporting properties

        /// <summary>
        /// Gets the current <see cref="RiaSession"/>.
        /// Never null.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Gets the wrapped <see cref="IDomainElement"/>
        /// </summary>
        public IDomainElement Instance { get; private set; }
        #endregion

        /// <summary>
        /// Gets the wrapped <see cref="IDomainElement"/> as an object
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        /// Returns true if the entity is transient.
        /// </summary>
        public override bool IsEntityTransient
        {
            // These state flags read Instance without a null check, unlike Id and Version, so they
            // require a wrapped element.
            get { return Instance.IsEntityTransient; }
        }

        /// <summary>
        /// Returns true if the entity is persistent (e.g. loaded from repository).
        /// </summary>
        public override bool IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }

        /// <summary>
        /// Returns true if the entity is flagged for deletion.
        /// </summary>
        public override bool IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }

        /// <summary>
        /// Corresponds to <see cref="IElement.Id"/>
        /// </summary>
        [DomainElementInstanceProperty()]
        public long Id
        {
            get
            {

                // An unwrapped wrapper reports 0 rather than throwing.
                return (!Object.ReferenceEquals(Instance, null) ? Instance.Id : default(long));
            }
        }

        /// <summary>
        /// Corresponds to <see cref="IElement.Version"/>
        /// </summary>
        [DomainElementInstanceProperty()]
        public long Version
        {
            get
            {

                return (!Object.ReferenceEquals(Instance, null) ? Instance.Version : default(long));
            }
        }

        /// <summary>
        /// Corresponds to <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Name"/>
        /// </summary>
        [DomainElementInstanceProperty()]
        public string Name
        {
            get
            {
                return Instance.Name;
            }
            set
            {
                Instance.Name = value;
            }
        }

        /// <summary>
        /// Corresponds to <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.StereoType"/>
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
        {
            get
            {
                return Instance.StereoType;
            }
            set
            {
                Instance.StereoType = value;
            }
        }

        /// <summary>
        /// Corresponds to <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.AllProperties"/>
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }

        /// <summary>
        /// Adds item to AllProperties
        /// </summary>
        public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Removes item from AllProperties
        /// </summary>
        public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Constructs a new <see cref="KanbanBoardInstanceSettings"/> object.
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/></param>
        public KanbanBoardInstanceSettings(RiaSession session)
        {
            if (null == session)
            {
                throw new ArgumentNullException("session");
            }
            this.RiaSession = session;
            // A new wrapper starts with a fresh element tagged with this class's full name as its
            // subtype; queries such as the one in ActivityDeleteExtension find elements by that
            // exact string, so renaming or moving the class breaks them.
            this.Instance = new IDomainElement();
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoardInstanceSettings";


        }

        /// <summary>
        /// Constructs a new <see cref="KanbanBoardInstanceSettings"/> object wrapping an existing <see cref="IDomainElement"/>.
        /// </summary>
        /// <param name="session">The <see cref="RiaSession"/></param>
        /// <param name="instance">The <see cref="IDomainElement"/> instance to wrap.</param>
        public KanbanBoardInstanceSettings(RiaSession session, IDomainElement instance)
        {
            if (null == session)
            {
                throw new ArgumentNullException("session");
            }
            if (null == instance)
            {
                throw new ArgumentNullException("instance");
            }
            this.RiaSession = session;
            // The element is unproxied so the wrapper holds the real entity rather than an
            // NHibernate lazy proxy.
            this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);


        }


        /// <summary>
        /// Corresponds to <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement.DomainElementProperties"/>.
        /// </summary>
        [DomainElementProperty]
        [RemovableEntityIdentifierReference(typeof(Activity), false, true)]
        public string ViewUuid
        {
            get
            {
                string retVal = "";
                // Each setting is stored as a named property row; when the row is missing or its
                // value is null, the getter returns an empty string.
                var p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "ViewUuid");
                if ((p != null) && (p.ValueAsString != null))
                {
                    retVal = p.ValueAsString;
                }
                return retVal;
            }
            set
            {
                // The first write creates the property row and always raises an update, even when
                // the value equals the getter's default.
                var p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "ViewUuid");
                if (p == null)
                {
                    p = new IDomainElementProperty();
                    p.PropertyName = "ViewUuid";
                    p.DomainElement = this.Instance;
                    p.ValueAsString = value;
                    // The update handlers run before Touch, so they see the new value while the
                    // element is not yet marked changed.
                    this.EntityUpdated("ViewUuid");
                    this.Instance.Touch();
                }
                else if (p.ValueAsString != value)
                {
                    p.ValueAsString = value;
                    this.EntityUpdated("ViewUuid");
                    this.Instance.Touch();
                }
            }
        }


        /// <summary>
        /// Corresponds to <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement.DomainElementProperties"/>.
        /// </summary>
        [DomainElementProperty]
        public bool OnlyShowAssociatedRequirements
        {
            get
            {
                bool retVal = false;
                // A missing row or a null value reads as false.
                var p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "OnlyShowAssociatedRequirements");
                if (p != null)
                {
                    if (p.ValueAsBool != null)
                    {
                        retVal = p.ValueAsBool.Value;
                    }
                }
                return retVal;
            }
            set
            {
                var p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "OnlyShowAssociatedRequirements");
                if (p == null)
                {
                    p = new IDomainElementProperty();
                    p.PropertyName = "OnlyShowAssociatedRequirements";
                    p.DomainElement = this.Instance;
                    p.ValueAsBool = value;
                    this.EntityUpdated("OnlyShowAssociatedRequirements");
                    this.Instance.Touch();
                }
                else if (p.ValueAsBool != value)
                {
                    p.ValueAsBool = value;
                    this.EntityUpdated("OnlyShowAssociatedRequirements");
                    this.Instance.Touch();
                }
            }
        }


        /// <summary>
        /// Corresponds to <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement.DomainElementProperties"/>.
        /// </summary>
        [DomainElementProperty]
        public long SortingKind
        {
            get
            {
                long retVal = default(long);
                // A missing row or a null value reads as 0, indistinguishable from a stored 0.
                var p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "SortingKind");
                if (p != null)
                {
                    if (p.ValueAsLong != null)
                    {
                        retVal = p.ValueAsLong.Value;
                    }
                }
                return retVal;
            }
            set
            {
                var p = Instance.DomainElementProperties.FirstOrDefault(x => x.PropertyName == "SortingKind");
                if (p == null)
                {
                    p = new IDomainElementProperty();
                    p.PropertyName = "SortingKind";
                    p.DomainElement = this.Instance;
                    p.ValueAsLong = value;
                    this.EntityUpdated("SortingKind");
                    this.Instance.Touch();
                }
                else if (p.ValueAsLong != value)
                {
                    p.ValueAsLong = value;
                    this.EntityUpdated("SortingKind");
                    this.Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Corresponds to <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Owner"/>.<br />
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.User User
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                // The owner is the element's parent, read as a User.
                return Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.User>();
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }
                // Assigning null detaches the element from its owner.
                if (value == null)
                {
                    Instance.Parent = null;
                    return;
                }

                // The parent is reassigned only when it actually changes.
                if (Instance.Parent == null || !Instance.Parent.Equals(value))
                {
                    Instance.Parent = value;
                }
            }
        }


        public override void InvokeUpdatedMethods(string propertyName)
        {
            // The delegate is read once, so a handler removed meanwhile cannot cause a null call.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
    }
}
