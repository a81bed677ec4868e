/*
 * Wraps a generic domain element as a typed configuration object bound to a session. Name,
 * StereoType and AllProperties pass straight through to the wrapped element. AuthorizationKind,
 * Url, ClientID and Password are stored as name-keyed entries in the element's
 * DomainElementProperties collection. The hook delegates for validation, updates, saves, deletions
 * and lifecycle changes are static, so a handler added once is shared by every instance and
 * receives the session and wrapper it fires for. Each property setter calls EntityUpdated, which
 * runs the shared update handlers, and then touches the element.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServices.Query;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers
{
    /// <summary>
    /// The static handler lists live for the whole type, so handlers added here keep firing for
    /// every later wrapper until they are removed.
    /// </summary>
    [DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
    public class GitConfiguration : Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Returns the same object as Instance, and the three state flags below just read the
        /// wrapped element's own flags.
        /// </summary>
        public override object GetInstance() { return Instance; } 
        public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }
        public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
        public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }

        /// <summary>
        /// Both the session and Instance are set only in the constructors, and the session is
        /// handed to every hook call.
        /// </summary>
        protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance { get; private set; }

        /// <summary>
        /// Id and Version fall back to 0 when Instance is null, unlike the other pass-through
        /// members, which dereference Instance directly.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id { get { return Instance != null ? Instance.Id : 0; } }
        [DomainElementInstanceProperty]
        public long Version { get { return Instance != null ? Instance.Version : 0; } }

        /// <summary>
        /// Runs every validator in the order added and joins their messages with a newline. For
        /// example, "A" then "B" gives "A" + NewLine + "B". A leading empty message adds no
        /// separator, so "" then "B" gives "B". With no validators the result is an empty string.
        /// </summary>
        public override string Validate() { if (ValidationMethod != null) { string result = string.Empty; foreach (var validationMethod in ValidationMethod.GetInvocationList().Cast<Func<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration, string>>()) result += (string.IsNullOrEmpty(result) ? "" : System.Environment.NewLine) + validationMethod(RiaSession, this); return result; } return string.Empty; }
        private static Func<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration, string> _validationMethod;
        /// <summary>
        /// The setter swaps the shared delegate with Interlocked.Exchange, so readers see either
        /// the old list or the new one.
        /// </summary>
        public static Func<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration, string> ValidationMethod { get { return _validationMethod; } private set { Interlocked.Exchange(ref _validationMethod, value); } }
        /// <summary>
        /// Combining with a null list yields the added delegate alone. Adding the same handler
        /// twice makes it run twice.
        /// </summary>
        public static void AddValidationMethod(Func<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration, string> validationMethod) { ValidationMethod = (Func<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration, string>)Delegate.Combine(ValidationMethod, validationMethod); }
        /// <summary>
        /// Delegate.Remove drops the last matching occurrence. Removing the only handler leaves
        /// null, and the hook then does nothing.
        /// </summary>
        public static void RemoveValidationMethod(Func<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration, string> validationMethod) { ValidationMethod = (Func<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration, string>)Delegate.Remove(ValidationMethod, validationMethod); }

        /// <summary>
        /// Handlers run in the order added. If one throws, the rest are skipped and the exception
        /// reaches the property setter before it calls Touch.
        /// </summary>
        public override void EntityUpdated(string propertyName) { if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName); }
        private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration, string> _updatedMethod;
        public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration, string> UpdatedMethod { get { return _updatedMethod; } private set { Interlocked.Exchange(ref _updatedMethod, value); } }
        /// <summary>
        /// Has the same effect as EntityUpdated, running the shared update handlers with the given
        /// property name.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName) { if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName); }
        public static void AddUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration, string> updatedMethod) { UpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration, string>)Delegate.Combine(UpdatedMethod, updatedMethod); }
        public static void RemoveUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration, string> updatedMethod) { UpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration, string>)Delegate.Remove(UpdatedMethod, updatedMethod); }

        /// <summary>
        /// Runs the shared save handlers, if any, with this wrapper's session.
        /// </summary>
        public override void EntitySaved() { if (SavedMethod != null) SavedMethod(RiaSession, this); }
        private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration> _savedMethod;
        public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration> SavedMethod { get { return _savedMethod; } private set { Interlocked.Exchange(ref _savedMethod, value); } }
        public static void AddSavedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration> savedMethod) { SavedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration>)Delegate.Combine(SavedMethod, savedMethod); }
        public static void RemoveSavedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration> savedMethod) { SavedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration>)Delegate.Remove(SavedMethod, savedMethod); }
        
        /// <summary>
        /// Runs the shared delete handlers, if any, with this wrapper's session.
        /// </summary>
        public override void EntityDeleted() { if (DeletedMethod != null) DeletedMethod(RiaSession, this); }
        private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration> _deletedMethod;
        public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration> DeletedMethod { get { return _deletedMethod; } private set { Interlocked.Exchange(ref _deletedMethod, value); } }
        public static void AddDeletedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration> deletedMethod) { DeletedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration>)Delegate.Combine(DeletedMethod, deletedMethod); }
        public static void RemoveDeletedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration> deletedMethod) { DeletedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration>)Delegate.Remove(DeletedMethod, deletedMethod); }


        /// <summary>
        /// Backs the lifecycle hook fired by EntityLifecycleUpdated further down, and follows the
        /// same add and remove pattern as the other hooks.
        /// </summary>
        private static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration> _entityLifecycleUpdatedMethod;
        public static Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration> EntityLifecycleUpdatedMethod { get { return _entityLifecycleUpdatedMethod; } private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); } }
        public static void AddEntityLifecycleUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration> entityLifecycleUpdatedMethod) { EntityLifecycleUpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod); }
        public static void RemoveEntityLifecycleUpdatedMethod(Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration> entityLifecycleUpdatedMethod) { EntityLifecycleUpdatedMethod = (Action<Ixtevo.RiaFramework.RiaServices.RiaSession, GitConfiguration>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod); }
        public override void EntityLifecycleUpdated() { if (EntityLifecycleUpdatedMethod != null) EntityLifecycleUpdatedMethod(RiaSession, this); }
        
        
        [DomainElementInstanceProperty]
        public string Name { get { return Instance.Name; } set { Instance.Name = value;  } }
        /// <summary>
        /// Reads and writes go directly to the wrapped element with no change check and no update
        /// notification.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType { get { return Instance.StereoType; } set { Instance.StereoType = value;  } } 
        /// <summary>
        /// Gives a read-only view, so changes must go through the add and remove methods below.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties { get { return Instance.AllProperties; } } 
        public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item) { Instance.AddItemToAllProperties(item); }
        public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item) { Instance.RemoveItemFromAllProperties(item); }

        /// <summary>
        /// Creates a fresh element and stamps SubtypeName with this wrapper's full type name.
        /// </summary>
        public GitConfiguration(Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            RiaSession = session;
            Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers.GitConfiguration";
        }
        /// <summary>
        /// Keeps the existing element's SubtypeName and stores whatever EntityService.UnproxyEntity
        /// returns for it.
        /// </summary>
        public GitConfiguration(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");
            RiaSession = session;
            Instance = EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
        }

        [DomainElementProperty]
        public long AuthorizationKind {
            // Takes the first entry named "AuthorizationKind". A missing entry or a null
            // ValueAsLong both read as 0.
            get { Int64 cur_rtn = 0; Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "AuthorizationKind"); if (property != null) { if (property.ValueAsLong != null) cur_rtn = property.ValueAsLong.Value; } return cur_rtn; }
            set { 
                Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "AuthorizationKind");
                // With no entry yet, a new one is created, pointed at Instance through
                // DomainElement, given the value, and reported as updated, even when the value is
                // 0.
                if (property == null) {
                    property = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    property.PropertyName = "AuthorizationKind";
                    property.DomainElement = Instance;
                    property.ValueAsLong = value;
                    EntityUpdated("AuthorizationKind");
                    Instance.Touch();
                } else if (property.ValueAsLong != value) {
                    property.ValueAsLong = value;
                    EntityUpdated("AuthorizationKind");
                    Instance.Touch();
                } 
            }
        }
        [DomainElementProperty]
        public string Url {
            // A missing entry and a stored null both read as "", so callers cannot tell them
            // apart.
            get { String cur_rtn = ""; Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Url"); if (property != null) { if (property.ValueAsString != null) cur_rtn = property.ValueAsString; } return cur_rtn; }
            set { 
                Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Url");
                if (property == null) {
                    property = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    property.PropertyName = "Url";
                    property.DomainElement = Instance;
                    property.ValueAsString = value;
                    EntityUpdated("Url");
                    Instance.Touch();
                } else if (property.ValueAsString != value) {
                    property.ValueAsString = value;
                    EntityUpdated("Url");
                    Instance.Touch();
                } 
            }
        }
        [DomainElementProperty]
        public string ClientID {
            // Follows the same lookup and "" fallback as Url, keyed by "ClientID".
            get { String cur_rtn = ""; Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ClientID"); if (property != null) { if (property.ValueAsString != null) cur_rtn = property.ValueAsString; } return cur_rtn; }
            set { 
                // Follows the same create-or-update-on-change logic as Url, keyed by "ClientID".
                Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ClientID");
                if (property == null) {
                    property = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    property.PropertyName = "ClientID";
                    property.DomainElement = Instance;
                    property.ValueAsString = value;
                    EntityUpdated("ClientID");
                    Instance.Touch();
                } else if (property.ValueAsString != value) {
                    property.ValueAsString = value;
                    EntityUpdated("ClientID");
                    Instance.Touch();
                } 
            }
        }
        [DomainElementProperty]
        public string Password {
            // Follows the same lookup and "" fallback as Url, keyed by "Password".
            get { String cur_rtn = ""; Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Password"); if (property != null) { if (property.ValueAsString != null) cur_rtn = property.ValueAsString; } return cur_rtn; }
            set { 
                // Follows the same create-or-update-on-change logic as Url, keyed by "Password".
                Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Password");
                if (property == null) {
                    property = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    property.PropertyName = "Password";
                    property.DomainElement = Instance;
                    property.ValueAsString = value;
                    EntityUpdated("Password");
                    Instance.Touch();
                } else if (property.ValueAsString != value) {
                    property.ValueAsString = value;
                    EntityUpdated("Password");
                    Instance.Touch();
                } 
            }
        }
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Project Project
        { 
            // Gives null when Instance is null, and otherwise whatever GetParentAs returns for
            // Project.
            get { return Instance?.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.Project>(); }
            set 
            { 
                // Unlike the getter, the setter silently ignores assignments when there is no
                // wrapped element.
                if (Instance == null) return;
                // Assigning null detaches the element by clearing its parent.
                if (value == null)
                {
                    Instance.Parent = null;
                    return;
                }
                // Assigns the parent only when it differs under Equals, so reassigning the current
                // project leaves Parent untouched. Unlike the stored properties, this fires no
                // update handlers.
                if (Instance.Parent == null || !Instance.Parent.Equals(value))
                {
                    Instance.Parent = value;
                }
            }
        }
    }
}
