/*
 * PersonaScenario wraps an IDomainElement entity so it can be handled as a persona scenario,
 * passing most reads and writes straight through to that entity. Its Description is kept in a
 * separate RTF domain property named "Description". Its related nodes and relationships are read
 * by filtering the entity's collections on SubtypeName and wrapping each match in a new typed
 * wrapper. Static multicast delegates hold validation, update, delete, save and lifecycle hooks
 * that are shared by every instance and every session; the Add/Remove methods register them and
 * the override methods run them.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
    /// <summary>
    /// The wrapped entity type named here, IDomainElement, matches the type of Instance and of the
    /// entity created by the session-only constructor.
    /// </summary>
    [DomainEntityWrapperAttribute(typeof(IDomainElement))]
    [AllowedCopyMoveActionAttribute(CopyMoveAction.Copy, false)]
    public class PersonaScenario : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// These static fields are shared by every PersonaScenario across all sessions. Each holds
        /// a multicast delegate built by Delegate.Combine, and it is null while no handler is
        /// registered.
        /// </summary>
        private static Func<RiaSession, PersonaScenario, String> _validationMethod;
        private static Action<RiaSession, PersonaScenario, String> _updatedMethod;
        private static Action<RiaSession, PersonaScenario> _deletedMethod;
        private static Action<RiaSession, PersonaScenario> _savedMethod;
        private static Action<RiaSession, PersonaScenario> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// This session is passed to every hook and to each child wrapper that the collection
        /// getters build.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Every property reads or writes through this entity. The Id, Version, collection, parent
        /// and plain-text getters check it for null, but Name, StereoType, AllProperties and the
        /// state flags use it directly.
        /// </summary>
        public IDomainElement Instance { get; private set; }
        public override Object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// The transient, persistent and deleted flags give the wrapped entity's own state
        /// unchanged.
        /// </summary>
        public override Boolean IsEntityTransient
        {
            get
            {
                return Instance.IsEntityTransient;
            }
        }

        public override Boolean IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }

        public override Boolean IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }
        }
        
        
        

        [DomainElementInstancePropertyAttribute]
        public  Int64 Id
        {
            get
            {
                // Returns 0 instead of throwing when no entity is wrapped; Version below does the
                // same.
                return Instance != null ? Instance.Id : 0;
            }
        }
        [DomainElementInstancePropertyAttribute]
        public  Int64 Version
        {
            get
            {
                return Instance != null ? Instance.Version : 0;
            }
        }
        /// <summary>
        /// Runs each registered validator separately through GetInvocationList, because invoking a
        /// multicast Func directly would keep only the last return value. For example, validators
        /// returning "A" and then "B" produce "A", a newline, and then "B".
        /// </summary>
        public override String Validate()
        {
            // With no validators registered, the result is an empty string, the same result as
            // passing validation.
            if (PersonaScenario.ValidationMethod == null)
                return String.Empty;

            String message = String.Empty;
            foreach (Func<RiaSession, PersonaScenario, String> method in
                     PersonaScenario.ValidationMethod.GetInvocationList().Cast<Func<RiaSession, PersonaScenario, String>>())
                message += (string.IsNullOrEmpty(message) ? String.Empty : Environment.NewLine) + method(this.RiaSession, this);
            
            return message;
        }
        public static Func<RiaSession, PersonaScenario, String> ValidationMethod
        {
            get { return _validationMethod; }
            // Interlocked.Exchange swaps in the new delegate atomically. The Add/Remove methods
            // build that delegate from the current value first.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }
        
        
        
        
        
        /// <summary>
        /// Name is a direct pass-through to the entity, with no change detection and no
        /// EntityUpdated call.
        /// </summary>
        [DomainElementInstancePropertyAttribute()]
        public String Name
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
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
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
        /// The collection is read-only, so membership is changed only through
        /// AddItemToAllProperties and RemoveItemFromAllProperties, which forward to the entity.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
        {
            get
            {
               return Instance.AllProperties;
            }
        }
        public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }
        public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }
        
        
        /// <summary>
        /// Wraps an existing entity. It stores the result of EntityService.UnproxyEntity for this
        /// session rather than the argument itself.
        /// </summary>
        public PersonaScenario(RiaSession session, IDomainElement instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");
            
            RiaSession = session;
            Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }
        
        /// <summary>
        /// Creates a fresh entity. Stamping SubtypeName with this class's full name follows the
        /// same convention that the collection getters below use to tell wrapper kinds apart among
        /// entities of one shared type.
        /// </summary>
        public PersonaScenario(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            
            RiaSession = session;
            Instance = new IDomainElement();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario";
        }
        /// <summary>
        /// Description is not a field of the entity. It lives in the entity's
        /// DomainElementProperties as an entry with PropertyName "Description", holding an RTF
        /// value.
        /// </summary>
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public String Description
        {
            get
            {
                // The getter falls back to an empty string both when the property entry is missing
                // and when its RTF value is null.
                String result = "";
                IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if (property != null && property.ValueAsRtf != null)
                {
                    result = property.ValueAsRtf;
                }
                return result;
            }
            set
            {
                // The getter and setter find the entry by exact name match, using the first one if
                // more than one exists.
                IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                // When no entry exists yet, a new one is created, linked to the entity through
                // DomainElement, and given the value. EntityUpdated and Touch then run even if the
                // value equals what the getter returned before, such as an empty string.
                if (property == null)
                {
                    property = new IDomainElementProperty();
                    property.PropertyName = "Description";
                    property.DomainElement = Instance;
                    property.ValueAsRtf = value;
                    EntityUpdated("Description");
                    Instance.Touch();
                    return;
                }
                // An existing entry is written, and hooks fire, only when the RTF text actually
                // changes. The update hooks run before Touch in both branches.
                if (property.ValueAsRtf != value)
                {
                    property.ValueAsRtf = value;
                    EntityUpdated("Description");
                    Instance.Touch();
                }
            }
        }
        /// <summary>
        /// Each call builds a new list with new PersonaScenarioNode wrappers, keeping only diagram
        /// elements that are IAbstractDiagramNode with the matching SubtypeName. Adding to or
        /// removing from the returned list does not change the entity, and wrappers from separate
        /// calls are different objects.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioNode")]
        public virtual IList<PersonaScenarioNode> PersonaScenarioNodes
        {
            get
            {
                IList<PersonaScenarioNode> returnValue = new List<PersonaScenarioNode>();
                if(Instance == null)
                    return returnValue;
                IEnumerable<IAbstractDiagramNode> originalValue = Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioNode");
                foreach (IAbstractDiagramNode item in originalValue)
                {
                    returnValue.Add(new PersonaScenarioNode(RiaSession, item));
                }
                return returnValue;
            }
        }
        /// <summary>
        /// ParentPackage and ParentAsPattern both read and write the same Instance.Parent, so
        /// setting one replaces whatever the other pointed to. The getter asks GetParentAs for the
        /// requested type.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
        public virtual IPackage ParentPackage
        {
            get
            {
                if(Instance == null) 
                	return null;
                return Instance.GetParentAs<IPackage>();
            }
            // Null clears the parent. A non-null value is assigned only when it differs by Equals
            // from the current parent, which skips writing the same value again.
            set
            {                
                if (Instance == null)
                    return;

                if (value == null)
                {
                    Instance.Parent = null;
                }
                else if(Instance.Parent == null || !Instance.Parent.Equals(value))
                {
                    Instance.Parent = value;
                }
            }
        }
        /// <summary>
        /// Wraps the entity's Clients that are IDomainDependency with the PersonaScenarioRshp
        /// subtype, as a fresh list on each call.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Clients", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioRshp")]
        public virtual IList<PersonaScenarioRshp> PersonaScenarioRshps
        {
            get
            {
                IList<PersonaScenarioRshp> returnValue = new List<PersonaScenarioRshp>();
                if(Instance == null)
                    return returnValue;
                IEnumerable<IDomainDependency> originalValue = Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioRshp");
                foreach (IDomainDependency item in originalValue)
                {
                    returnValue.Add(new PersonaScenarioRshp(RiaSession, item));
                }
                return returnValue;
            }
        }
        /// <summary>
        /// Both this property and PersonaScenSpecializeUseCaseRshps below yield the same wrapper
        /// type. This one reads Dependencies while the other reads Servers, so they list the
        /// relationships seen from opposite ends.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Dependencies", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseRshp")]
        public virtual IList<PersonaScenSpecializeUseCaseRshp> ChildPersonaScenSpecializeUseCaseRshps
        {
            get
            {
                IList<PersonaScenSpecializeUseCaseRshp> returnValue = new List<PersonaScenSpecializeUseCaseRshp>();
                if(Instance == null)
                    return returnValue;
                IEnumerable<IDomainDependency> originalValue = Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseRshp");
                foreach (IDomainDependency item in originalValue)
                {
                    returnValue.Add(new PersonaScenSpecializeUseCaseRshp(RiaSession, item));
                }
                return returnValue;
            }
        }
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Servers", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseRshp")]
        public virtual IList<PersonaScenSpecializeUseCaseRshp> PersonaScenSpecializeUseCaseRshps
        {
            get
            {
                IList<PersonaScenSpecializeUseCaseRshp> returnValue = new List<PersonaScenSpecializeUseCaseRshp>();
                if(Instance == null)
                    return returnValue;
                IEnumerable<IDomainDependency> originalValue = Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenSpecializeUseCaseRshp");
                foreach (IDomainDependency item in originalValue)
                {
                    returnValue.Add(new PersonaScenSpecializeUseCaseRshp(RiaSession, item));
                }
                return returnValue;
            }
        }
        /// <summary>
        /// Calls every registered update handler in registration order with this session, wrapper
        /// and property name. If one handler throws, the handlers after it do not run.
        /// </summary>
        public override void EntityUpdated(String propertyName)
        {
            if (PersonaScenario.UpdatedMethod != null)
                PersonaScenario.UpdatedMethod(RiaSession, this, propertyName);
        }
        public static Action<RiaSession, PersonaScenario, String> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }
        /// <summary>
        /// Passes this session and wrapper to every registered delete handler, or does nothing when
        /// none are registered.
        /// </summary>
        public override void EntityDeleted ()
        {
            if (DeletedMethod != null)
                DeletedMethod(RiaSession, this);
        }
        public static Action<RiaSession, PersonaScenario> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }
        /// <summary>
        /// Delegate.Combine treats a null current value as empty, so the first registration simply
        /// becomes the hook. Registering the same delegate twice makes it run twice.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, PersonaScenario, String> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, PersonaScenario, String>)Delegate.Combine(ValidationMethod, validationMethod);
        }
        /// <summary>
        /// Delegate.Remove takes out the last matching registration. Removing the only one sets the
        /// hook back to null, and removing one that was never added leaves the hook unchanged.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, PersonaScenario, String> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, PersonaScenario, String>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        public static void AddUpdatedMethod(Action<RiaSession, PersonaScenario, String> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, PersonaScenario, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        public static void RemoveUpdatedMethod(Action<RiaSession, PersonaScenario, String> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, PersonaScenario, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        /// <summary>
        /// Passes this session and wrapper to every registered save handler, or does nothing when
        /// none are registered.
        /// </summary>
        public override void EntitySaved ()
        {
            if(PersonaScenario.SavedMethod != null)
                PersonaScenario.SavedMethod(RiaSession, this);
        }
        public static Action<RiaSession, PersonaScenario> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }
        public static void AddSavedMethod(Action<RiaSession, PersonaScenario> savedMethod)
        {
            SavedMethod = (Action<RiaSession, PersonaScenario>)Delegate.Combine(SavedMethod, savedMethod);
        }
        public static void RemoveSavedMethod(Action<RiaSession, PersonaScenario> savedMethod)
        {
            SavedMethod = (Action<RiaSession, PersonaScenario>)Delegate.Remove(SavedMethod, savedMethod);
        }
        public static void AddDeletedMethod(Action<RiaSession, PersonaScenario> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, PersonaScenario>)Delegate.Combine(DeletedMethod, deletedMethod);
        }
        public static void RemoveDeletedMethod(Action<RiaSession, PersonaScenario> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, PersonaScenario>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        /// <summary>
        /// Offers the same Parent as a Pattern. It returns whatever GetParentAs&lt;Pattern&gt;
        /// gives when the parent is a package, and the setter has the same no-op and clearing rules
        /// as ParentPackage.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
        public virtual Pattern ParentAsPattern
        {
            get
            {
                if(Instance == null) 
                	return null;
                return Instance.GetParentAs<Pattern>();
            }
            set
            {                
                if (Instance == null)
                    return;

                if (value == null)
                {
                    Instance.Parent = null;
                }
                else if(Instance.Parent == null || !Instance.Parent.Equals(value))
                {
                    Instance.Parent = value;
                }
            }
        }
        /// <summary>
        /// The lifecycle hook follows the same static, combine/remove and atomic-swap pattern as
        /// the other hooks.
        /// </summary>
        public static Action<RiaSession, PersonaScenario> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PersonaScenario> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, PersonaScenario>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PersonaScenario> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, PersonaScenario>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        /// <summary>
        /// Passes this session and wrapper to every registered lifecycle handler, or does nothing
        /// when none are registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if(PersonaScenario.EntityLifecycleUpdatedMethod != null)
                PersonaScenario.EntityLifecycleUpdatedMethod(RiaSession, this);
        }

        /// <summary>
        /// Calls the same update handlers as EntityUpdated, using the null-conditional operator
        /// instead of an explicit null check.
        /// </summary>
        public override void InvokeUpdatedMethods(String propertyName)
        {
            PersonaScenario.UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
        /// <summary>
        /// Returns null when no entity is wrapped; otherwise it asks the entity to give the
        /// "Description" domain property as plain text, the same property that Description holds as
        /// RTF.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string DescriptionAsPlainText
        {
            get
            {
                return Instance?.GetDomainPropertyValueAsPlainText("Description");
            }
        }
    }
}
