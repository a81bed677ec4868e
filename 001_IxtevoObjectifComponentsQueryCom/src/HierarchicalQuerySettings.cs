/*
 * Wraps a generic IDomainElement so it can be handled as a hierarchical query settings entity.
 * Lifecycle flags, Id, Version, Name, StereoType and the property list are forwarded to the
 * wrapped element. HierarchicalQueryUuid, GridSettings and GridSettingsMobile are kept as named
 * string rows in the element's DomainElementProperties. Validation, update, save, delete and
 * lifecycle callbacks are static multicast delegates shared by every instance, and each instance
 * passes its own RiaSession and itself when raising them. A new wrapper either creates a fresh
 * element tagged with this type's full name or adopts an existing element after unproxying it
 * through EntityService.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
namespace Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers
{
    [DomainEntityWrapper(typeof(IDomainElement))]
    [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
    [RemovableEntityAttribute(RemovableEntityKind.RemovableEntity,  SemanticElementReferenceKind.ForeignKey)]
    public class HierarchicalQuerySettings: AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Session given to the constructor; it is passed to every callback so that handlers
        /// registered once, statically, still know which session raised them.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Handler chains are static: there is one chain per event for the whole type, so a handler
        /// added once runs for every HierarchicalQuerySettings instance in every session until it
        /// is removed.
        /// </summary>
        private static Func<RiaSession, HierarchicalQuerySettings, string> _validationMethod;
        private static Action<RiaSession, HierarchicalQuerySettings, string> _updatedMethod;
        private static Action<RiaSession, HierarchicalQuerySettings> _savedMethod;
        private static Action<RiaSession, HierarchicalQuerySettings> _deletedMethod;
        private static Action<RiaSession, HierarchicalQuerySettings> _entityLifecycleUpdatedMethod;
        /// <summary>
        /// Wrapped element that every forwarding member below reads or writes through; only Id,
        /// Version and User check it for null.
        /// </summary>
        public IDomainElement  Instance { get; private set; }

        public override object GetInstance()
        {
            return Instance;
        }

        public override bool IsEntityTransient
        {
            get { return Instance.IsEntityTransient; }
        }

        public override bool IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }

        public override bool IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }

        [DomainElementInstancePropertyAttribute]
        public long Id
        {
            get
            {
                // Reads as 0 instead of throwing when no element is wrapped.
                return Instance == null ? 0 : Instance.Id;
            }
        }

        [DomainElementInstancePropertyAttribute]
        public long Version
        {
            get
            {
                return Instance == null ? 0 : Instance.Version;
            }
        }

        #region Entity validations
        /// <summary>
        /// Runs each validation handler in registration order and joins their messages. A newline
        /// is added only once the accumulated text is non-empty, so handlers returning "", "A", "B"
        /// give "A" + NewLine + "B", while "A" then "" gives "A" followed by a trailing NewLine. A
        /// null return adds nothing, because string concatenation treats null as empty. With no
        /// handlers the result is an empty string.
        /// </summary>
        public override string Validate()
        {

            if (ValidationMethod != null)
            {
                string result = string.Empty;
                // The invocation list is walked by hand because invoking a multicast Func directly
                // would return only the last handler's string.
                foreach (var eventHandler in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, HierarchicalQuerySettings, string>>())
                {
                    result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + eventHandler(RiaSession, this);
                }
                return result;
            }
            else
            {
                return string.Empty;
            }
        }

        public static Func<RiaSession, HierarchicalQuerySettings, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Interlocked.Exchange swaps the field reference atomically; the Add and Remove
            // methods below build the new chain with Delegate.Combine or Delegate.Remove and store
            // it through this setter.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Appends the handler to the chain; adding the same delegate twice makes it run twice.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, HierarchicalQuerySettings, string> validationMethod)
        { ValidationMethod = (Func<RiaSession, HierarchicalQuerySettings, string>)Delegate.Combine(ValidationMethod, validationMethod); }

        /// <summary>
        /// Delegate.Remove drops the last occurrence of the handler. Removing one that is not in
        /// the chain leaves the chain unchanged, and removing the only handler leaves null, which
        /// Validate treats as no handlers.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, HierarchicalQuerySettings, string> validationMethod)
        { ValidationMethod = (Func<RiaSession, HierarchicalQuerySettings, string>)Delegate.Remove(ValidationMethod, validationMethod); }

        #endregion Entity validations

        #region Entity update methods

        /// <summary>
        /// Raised with the changed property's name; the synthetic property setters below call it
        /// before Instance.Touch.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
                UpdatedMethod(RiaSession, this, propertyName);
        }

        public static Action<RiaSession, HierarchicalQuerySettings, string> UpdatedMethod
        {
            get { return _updatedMethod;  }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<RiaSession, HierarchicalQuerySettings, string> updatedMethod)
        { UpdatedMethod = (Action<RiaSession, HierarchicalQuerySettings, string>)Delegate.Combine(UpdatedMethod, updatedMethod); }

        public static void RemoveUpdatedMethod(Action<RiaSession, HierarchicalQuerySettings, string> updatedMethod)
        { UpdatedMethod = (Action<RiaSession, HierarchicalQuerySettings, string>)Delegate.Remove(UpdatedMethod, updatedMethod); }


        public override void EntitySaved()
        {
            if (SavedMethod != null)
                SavedMethod(RiaSession, this);
        }

        public static Action<RiaSession, HierarchicalQuerySettings> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, HierarchicalQuerySettings> savedMethod)
        { SavedMethod = (Action<RiaSession, HierarchicalQuerySettings>)Delegate.Combine(SavedMethod, savedMethod); }

        public static void RemoveSavedMethod(Action<RiaSession, HierarchicalQuerySettings> savedMethod)
        { SavedMethod = (Action<RiaSession, HierarchicalQuerySettings>)Delegate.Remove(SavedMethod, savedMethod); }


        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
                DeletedMethod(RiaSession, this);
        }

        public static Action<RiaSession, HierarchicalQuerySettings> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<RiaSession, HierarchicalQuerySettings> deletedMethod)
        { DeletedMethod = (Action<RiaSession, HierarchicalQuerySettings>)Delegate.Combine(DeletedMethod, deletedMethod); }

        public static void RemoveDeletedMethod(Action<RiaSession, HierarchicalQuerySettings> deletedMethod)
        { DeletedMethod = (Action<RiaSession, HierarchicalQuerySettings>)Delegate.Remove(DeletedMethod, deletedMethod); }

        /// <summary>
        /// Lifecycle handlers are raised from EntityLifecycleUpdated below and, like the other
        /// chains, are shared by all instances.
        /// </summary>
        public static Action<RiaSession, HierarchicalQuerySettings> EntityLifecycleUpdatedMethod
        {
            get
            {
                return _entityLifecycleUpdatedMethod;
            }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, HierarchicalQuerySettings> entityLifecycleUpdatedMethod)
        { EntityLifecycleUpdatedMethod = (Action<RiaSession, HierarchicalQuerySettings>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod); }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, HierarchicalQuerySettings> entityLifecycleUpdatedMethod)
        { EntityLifecycleUpdatedMethod = (Action<RiaSession, HierarchicalQuerySettings>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod); }

        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
                EntityLifecycleUpdatedMethod(RiaSession, this);
        }
        #endregion Entity update methods

        #region Generated primitive properties
        /// <summary>
        /// Name is read and written directly on the wrapped element; this wrapper raises no
        /// EntityUpdated for it.
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public string Name { get => Instance.Name; set => Instance.Name = value; }

        #endregion Generated primitive properties

        #region Generated associations

        /// <summary>
        /// StereoType forwards to the element's association in both directions without raising an
        /// update notification here.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "StereoType")]
        public IStereoType StereoType {
            get
            {
                return Instance.StereoType;
            }
            set
            {
                Instance.StereoType = value;
            }
        }


        #endregion Generated associations

        #region Generated children collections
        /// <summary>
        /// Returns the element's own read-only view; changes go through the Add and Remove methods,
        /// which delegate to the element.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        #endregion Generated children collections

        #region Generated construction

        /// <summary>
        /// Creates a new backing element and records this wrapper's full type name as its
        /// SubtypeName, the same kind of tag the extension methods match against when choosing
        /// wrapper types.
        /// </summary>
        public HierarchicalQuerySettings(RiaSession session)
        {
            if(session == null)
            {
                throw new ArgumentNullException("session");
            }
            RiaSession = session;
            Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.HierarchicalQuerySettings";
        }

        /// <summary>
        /// Both arguments are required. Instance holds the result of EntityService.UnproxyEntity
        /// for this session, and the element's existing SubtypeName is left as it is.
        /// </summary>
        public HierarchicalQuerySettings(RiaSession session,IDomainElement instance)
        {
            if(session == null)
            {
                throw new ArgumentNullException("session");
            }
            if(instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            RiaSession = session;
            Instance=EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
        }

        #endregion Generated construction

        #region Generated domain element synthetic primitive properties 
        [DomainElementPropertyAttribute]
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        [RemovableEntityIdentifierReferenceAttribute(typeof(HierarchicalQuery), false, true)]
        public string HierarchicalQueryUuid
        {
        get
            {
                // Looks up the first row named HierarchicalQueryUuid; a missing row and a null
                // value both read as an empty string, so this getter never returns null.
                string result = "";            IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "HierarchicalQueryUuid");            if (prop != null && prop.ValueAsString != null)            {                result = prop.ValueAsString;            }            return result;
            }
            set
            {
                // Only the first row with this name is read or written; any later duplicates are
                // ignored.
                var p = Instance.DomainElementProperties.FirstOrDefault(d => d.PropertyName == "HierarchicalQueryUuid");
                // When no row exists, a new one is created and pointed at the element, and the
                // notification and Touch run unconditionally. For example, assigning "" to a
                // property never set still raises EntityUpdated("HierarchicalQueryUuid"), although
                // the getter already returned "".
                if (p == null)
                {
                    p = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    p.PropertyName = "HierarchicalQueryUuid";
                    p.DomainElement = Instance;
                    p.ValueAsString = value;
					// EntityUpdated runs the static updated handlers before Instance.Touch, so the
					// handlers see the new value already stored on the row.
					this.EntityUpdated("HierarchicalQueryUuid");
                    Instance.Touch();
                }
                else
                {
                    // For an existing row the change test is ordinal string inequality, so
                    // reassigning the current value raises nothing, while "abc" to "ABC" counts as
                    // a change.
                    if (p.ValueAsString != value)
                    {
                        p.ValueAsString = value;
						this.EntityUpdated("HierarchicalQueryUuid");
                        Instance.Touch();
                    }
                }
            }
        }
        #endregion Generated domain element synthetic  primitive properties

        #region Generated domain element synthetic primitive properties 
        [DomainElementPropertyAttribute]
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        public string GridSettings
        {
        get
            {
                // Same row lookup as HierarchicalQueryUuid, keyed by the literal name
                // GridSettings; rows stored under a different name would not be found by this
                // getter.
                string result = "";            IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GridSettings");            if (prop != null && prop.ValueAsString != null)            {                result = prop.ValueAsString;            }            return result;
            }
            set
            {
                var p = Instance.DomainElementProperties.FirstOrDefault(d => d.PropertyName == "GridSettings");
                if (p == null)
                {
                    p = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    p.PropertyName = "GridSettings";
                    p.DomainElement = Instance;
                    p.ValueAsString = value;
					this.EntityUpdated("GridSettings");
                    Instance.Touch();
                }
                else
                {
                    if (p.ValueAsString != value)
                    {
                        p.ValueAsString = value;
						this.EntityUpdated("GridSettings");
                        Instance.Touch();
                    }
                }
            }
        }
        #endregion Generated domain element synthetic  primitive properties

        #region Generated domain element synthetic primitive properties 
        [DomainElementPropertyAttribute]
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        public string GridSettingsMobile
        {
        get
            {
                // Stored in its own row named GridSettingsMobile, independent of GridSettings,
                // with the same empty-string default and change rules.
                string result = "";            IDomainElementProperty prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "GridSettingsMobile");            if (prop != null && prop.ValueAsString != null)            {                result = prop.ValueAsString;            }            return result;
            }
            set
            {
                var p = Instance.DomainElementProperties.FirstOrDefault(d => d.PropertyName == "GridSettingsMobile");
                if (p == null)
                {
                    p = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    p.PropertyName = "GridSettingsMobile";
                    p.DomainElement = Instance;
                    p.ValueAsString = value;
					this.EntityUpdated("GridSettingsMobile");
                    Instance.Touch();
                }
                else
                {
                    if (p.ValueAsString != value)
                    {
                        p.ValueAsString = value;
						this.EntityUpdated("GridSettingsMobile");
                        Instance.Touch();
                    }
                }
            }
        }
        #endregion Generated domain element synthetic  primitive properties

        #region Generated domain element association wrappers

        /// <summary>
        /// Exposes the element's parent as a User. The getter returns whatever
        /// GetParentAs&lt;User&gt; yields, or null when no element is wrapped; the setter does
        /// nothing in that case.
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual User User {
            get {
                if(Instance == null)
                {
                    return null;
                }
                return Instance.GetParentAs<User>();
            }
            set {
                if(Instance == null)
                {
                    return;
                }
                // Null clears the parent. A non-null value is assigned only when it differs by
                // Equals from the current parent, so setting the same user again leaves Parent
                // untouched; no EntityUpdated is raised either way.
                if(value == null)
                {
                    Instance.Parent = null;
                }
                else
                {
                    if(Instance.Parent == null || !Instance.Parent.Equals(value)) 
                    {
                        Instance.Parent = value;
                    }
                }
            }
        }
        #endregion Generated domain element association wrappers

        /// <summary>
        /// Raises the static updated handlers just as EntityUpdated does, using a null-conditional
        /// call so an empty chain is skipped.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession,this, propertyName);
        }
    }
}
