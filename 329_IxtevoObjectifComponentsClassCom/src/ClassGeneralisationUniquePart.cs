/*
 * Wraps an IAbstractUniqueEdgePart entity that belongs to a RiaSession, exposing its identity,
 * name, stereotype and property collection, and turning its navigation references into typed
 * wrappers. A wrapper is built either around an existing entity, which EntityService unproxies, or
 * around a new entity stamped with this class's full name as SubtypeName. The navigation getters
 * compare that same kind of full-name tag on related entities to decide whether to build a wrapper
 * or return null, and the setters write through to the wrapped entity only when the reference
 * changes. The lifecycle overrides forward to static delegate chains shared by every instance,
 * which callers grow or shrink with the Add/Remove methods.
 */
using System;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

#pragma warning disable

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers
{
    /// <summary>
    /// The attribute associates this wrapper type with the IAbstractUniqueEdgePart entity type it
    /// wraps.
    /// </summary>
    [DomainEntityWrapper(typeof(IAbstractUniqueEdgePart))]
    public class ClassGeneralisationUniquePart : AbstractDomainEntityWrapper
    {
        #region Private Fields

        /// <summary>
        /// These static delegate fields are shared by all instances across every session; each
        /// holds a multicast chain built with Delegate.Combine, and null means no handler is
        /// registered.
        /// </summary>
        private static Func<RiaSession, ClassGeneralisationUniquePart, string> _validationMethod;
        private static Action<RiaSession, ClassGeneralisationUniquePart, string> _updatedMethod;
        private static Action<RiaSession, ClassGeneralisationUniquePart> _deletedMethod;
        private static Action<RiaSession, ClassGeneralisationUniquePart> _savedMethod;
        private static Action<RiaSession, ClassGeneralisationUniquePart> _entityLifecycleUpdatedMethod;

        #endregion

        #region Properties
        /// <summary>
        /// The session is passed to every registered callback and used to re-query related entities
        /// by Id in the navigation getters.
        /// </summary>
        protected RiaSession RiaSession
        {
            get;
            private set;
        }

        /// <summary>
        /// Set only by a constructor; the IsEntity* overrides below read it without a null check,
        /// while Id and Version return 0 when it is null.
        /// </summary>
        public IAbstractUniqueEdgePart Instance
        {
            get;
            private set;
        }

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

        #endregion

        #region Referece Properties

        #region Simple property wrapper

        /// <summary>
        /// Read-only; yields default(long), that is 0, when no entity is wrapped.
        /// </summary>
        [DomainElementInstancePropertyAttribute()]
        public System.Int64 Id
        {
            get
            {
                if (this.Instance != null)
                {
                    return this.Instance.Id;
                }
                return default(System.Int64);
            }
        }

        [DomainElementInstancePropertyAttribute()]
        public Int64 Version
        {
            get
            {
                if (this.Instance != null)
                {
                    return this.Instance.Version;
                }
                return default(Int64);
            }
        }
                /// <summary>
                /// Unlike Id and Version, this passes straight through with no null guard on
                /// Instance.
                /// </summary>
                [DomainElementInstancePropertyAttribute()]
        public System.String Name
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

        #endregion

        #region Single Association

        /// <summary>
        /// <seealso cref="IAbstractUniqueEdgePart.StereoType"/>
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "StereoType")]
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

        #endregion
        #region Relation ends

        /// <summary>
        /// <seealso cref="IAbstractUniqueEdgePart.AllProperties"/>
        /// </summary>
        [SubsetsAttribute(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }

        /// <summary>
        /// AllProperties is a read-only view, so membership changes must go through this method and
        /// RemoveItemFromAllProperties, which delegate to the entity.
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            this.Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item)
        {
            this.Instance.RemoveItemFromAllProperties(item);
        }

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Both arguments are checked before any assignment, so a failed check leaves no half-built
        /// wrapper; Instance then holds whatever EntityService.UnproxyEntity returns for the
        /// entity, not necessarily the argument object itself.
        /// </summary>
        public ClassGeneralisationUniquePart(RiaSession session, IAbstractUniqueEdgePart instance)
        {
            if (session == null)
                throw new System.ArgumentNullException("session");
            if (instance == null)
                throw new System.ArgumentNullException("instance");
            this.RiaSession = session;
            this.Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<IAbstractUniqueEdgePart>(session, instance);
        }

        /// <summary>
        /// Creates a fresh entity and tags SubtypeName with this class's full name, the same kind
        /// of string the navigation getters below match on related entities.
        /// </summary>
        public ClassGeneralisationUniquePart(RiaSession session)
        {
            if (session == null)
                throw new System.ArgumentNullException("session");
            this.RiaSession = session;
            this.Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractUniqueEdgePart();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationUniquePart";
        }

        #endregion

        #region Relation Access
        #region Single Relation Ends

        #region Bidirectional Relation

        /// <summary>
        /// The getter casts the navigation reference to IAbstractSharedEdgePart and, when the cast
        /// fails, loads the entity by its Id from the session. It returns a wrapper only when
        /// SubtypeName equals the ClassGeneralisationSharedPart full name; a referenced shared part
        /// tagged with any other name yields null even though the reference itself is set.
        /// </summary>
        [SubsetsAttribute(typeof(IAbstractUniqueEdgePart), "PreviousSharedPart", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationSharedPart")]
        public virtual ClassGeneralisationSharedPart PreviousClassGenSharedPart
        {
            get
            {
                var navigationEntity = Instance?.PreviousSharedPart;
                if (navigationEntity != null)
                {
                    IAbstractSharedEdgePart internalEntity = navigationEntity as IAbstractSharedEdgePart;
                    if (internalEntity == null)
                    {
                        internalEntity = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<IAbstractSharedEdgePart>(RiaSession, navigationEntity.Id);
                    }
                    if (internalEntity != null && internalEntity.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationSharedPart")
                    {
                        return new ClassGeneralisationSharedPart(RiaSession, internalEntity);
                    }
                    return null;
                }
                return null;
            }
            // A non-null value is compared with Equals against its wrapped entity and assigned
            // only if different; null clears the reference, and nothing happens when Instance is
            // null.
            set
            {
                if (Instance != null)
                {
                    if (value != null)
                    {

                        if (Instance.PreviousSharedPart == null || !Instance.PreviousSharedPart.Equals(value.Instance))
                        {
                            Instance.PreviousSharedPart = value.Instance;
                        }
                    }
                    else
                    {
                        Instance.PreviousSharedPart = null;
                    }
                }
            }
        }

        #endregion
        #region Subsets Relation

        /// <summary>
        /// Reads the semantic element through GetSemanticElementAs&lt;IGeneralisation&gt;; the
        /// setter compares and assigns the value itself rather than a wrapped Instance, since
        /// IGeneralisation is passed as an entity, not a wrapper.
        /// </summary>
        [SubsetsAttribute(typeof(IDiagramElement), "SemanticElement")]
        public virtual IGeneralisation Generalisation
        {
            get
            {
                if (Instance != null)
                {
                    return Instance.GetSemanticElementAs<IGeneralisation>();
                }
                return null;
            }
            set
            {
                if (Instance != null)
                {
                    if (value != null)
                    {

                        if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value))
                        {
                            Instance.SemanticElement = value;
                        }
                    }
                    else
                    {
                        Instance.SemanticElement = null;
                    }
                }
            }
        }

        #endregion
        #region Unrestricted Subsets Relation

        /// <summary>
        /// Same resolution as PreviousClassGenSharedPart but over UniqueElement: cast to
        /// IAbstractDiagramNode, fall back to a query by Id, and wrap only entities tagged with the
        /// ClassNode full name.
        /// </summary>
        public virtual ClassNode UniqueClassNode
        {
            get
            {
                var navigationEntity = Instance?.UniqueElement;
                if (navigationEntity != null)
                {
                    IAbstractDiagramNode internalEntity = navigationEntity as IAbstractDiagramNode;
                    if (internalEntity == null)
                    {
                        internalEntity = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, navigationEntity.Id);
                    }
                    if (internalEntity != null && internalEntity.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode")
                    {
                        return new ClassNode(RiaSession, internalEntity);
                    }
                    return null;
                }
                return null;
            }
            // Assigns value.Instance only when it differs from the current UniqueElement; null
            // clears it.
            set
            {
                if (Instance != null)
                {
                    if (value != null)
                    {

                        if (Instance.UniqueElement == null || !Instance.UniqueElement.Equals(value.Instance))
                        {
                            Instance.UniqueElement = value.Instance;
                        }
                    }
                    else
                    {
                        Instance.UniqueElement = null;
                    }
                }
            }
        }

        #endregion

        #endregion
        #endregion

        /// <summary>
        /// Each registered validator is called separately through the invocation list so every
        /// result is kept, not just the last. Results are joined with NewLine, the separator being
        /// skipped while the accumulated text is still empty. Validators returning "A" then "B"
        /// give "A" + NewLine + "B"; returning "" then "B" gives just "B". With no validators
        /// registered the result is an empty string.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string result = string.Empty;
                foreach (Func<RiaSession, ClassGeneralisationUniquePart, string> method in ValidationMethod.GetInvocationList())
                {
                    result += (string.IsNullOrEmpty(result) ? "" : System.Environment.NewLine) + method(RiaSession, this);
                }
                return result;
            }
            return string.Empty;
        }

        /// <summary>
        /// The private setter swaps the field with Interlocked.Exchange; only AddValidationMethod
        /// and RemoveValidationMethod change it.
        /// </summary>
        public static Func<RiaSession, ClassGeneralisationUniquePart, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Invokes the whole chain with the changed property name; handlers run in registration
        /// order, and an exception from one stops the ones after it.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, ClassGeneralisationUniquePart, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Runs every registered deletion handler with this wrapper and its session.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, ClassGeneralisationUniquePart> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Delegate.Combine treats a null side as absent, so the first registration becomes the
        /// chain itself and adding null leaves it unchanged; registering the same handler twice
        /// makes it run twice.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, ClassGeneralisationUniquePart, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, ClassGeneralisationUniquePart, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove drops the last matching registration; removing the only handler sets the
        /// chain back to null, after which Validate returns an empty string.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, ClassGeneralisationUniquePart, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, ClassGeneralisationUniquePart, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Appends to the chain run by EntityUpdated and InvokeUpdatedMethods.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, ClassGeneralisationUniquePart, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ClassGeneralisationUniquePart, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, ClassGeneralisationUniquePart, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ClassGeneralisationUniquePart, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Runs every registered save handler; does nothing when none are registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, ClassGeneralisationUniquePart> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Combining follows the same rules as AddValidationMethod: null is ignored and duplicates
        /// run once per registration.
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, ClassGeneralisationUniquePart> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ClassGeneralisationUniquePart>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, ClassGeneralisationUniquePart> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ClassGeneralisationUniquePart>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Appends to the chain run by EntityDeleted; RemoveDeletedMethod undoes one registration.
        /// </summary>
        public static void AddDeletedMethod(Action<RiaSession, ClassGeneralisationUniquePart> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ClassGeneralisationUniquePart>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, ClassGeneralisationUniquePart> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ClassGeneralisationUniquePart>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Holds the chain run by EntityLifecycleUpdated; like the other chains it is static and
        /// changed only through its Add/Remove methods.
        /// </summary>
        public static Action<RiaSession, ClassGeneralisationUniquePart> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ClassGeneralisationUniquePart> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ClassGeneralisationUniquePart>)System.Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ClassGeneralisationUniquePart> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ClassGeneralisationUniquePart>)System.Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Forwards to the lifecycle chain with this wrapper and its session.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Has the same effect as EntityUpdated, but reads UpdatedMethod once through the
        /// null-conditional invoke instead of checking it and then reading it again.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
    } // EndClass ClassGeneralisationUniquePart
}
