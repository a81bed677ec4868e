/*
 * Wraps one IAbstractSharedEdgePart entity so the class component can read and edit it through
 * typed members: the lifecycle flags, Id and Version come from the entity, and the navigation
 * properties filter linked parts by their SubtypeName string and wrap each match in a new wrapper
 * on every read. All instances share static multicast delegates for validation, update, delete,
 * save and lifecycle hooks. Static Add/Remove methods register these hooks, and the entity
 * callbacks run them with this wrapper's session and itself. The session and entity are fixed by
 * the constructors and are only read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers
{
    /// <summary>
    /// This class wraps the entity IAbstractSharedEdgePart.
    /// </summary>
    [DomainEntityWrapper(typeof(IAbstractSharedEdgePart))]
    public class ClassGeneralisationSharedPart : AbstractDomainEntityWrapper
    {
        #region Members
        /// <summary>
        /// Static, so one set of hooks serves every wrapper instance; each field holds a multicast
        /// delegate and is null while nothing is registered.
        /// </summary>
        private static Func<RiaSession, ClassGeneralisationSharedPart, string> _validationMethod;
        private static Action<RiaSession, ClassGeneralisationSharedPart, string> _updatedMethod;
        private static Action<RiaSession, ClassGeneralisationSharedPart> _deletedMethod;
        private static Action<RiaSession, ClassGeneralisationSharedPart> _savedMethod;
        private static Action<RiaSession, ClassGeneralisationSharedPart> _entityLifecycleUpdatedMethod;
        #endregion Members

        #region Session and entity access

        /// <summary>
        /// Set once by a constructor and passed on to every wrapper this one creates and to every
        /// hook it invokes.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        public IAbstractSharedEdgePart Instance { get; private set; }

        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Unlike Id and Version, these three flags read Instance with no null guard, so they rely
        /// on the constructor having stored a non-null entity.
        /// </summary>
        public override bool IsEntityTransient
        {
            get
            {
                return Instance.IsEntityTransient;
            }
        }

        public override bool IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }

        public override bool IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }
        }

        /// <summary>
        /// Returns 0 instead of throwing when Instance is null.
        /// </summary>
        [DomainElementInstanceProperty]
        public System.Int64 Id
        {
            get
            {
                if (Instance != null)
                    return Instance.Id;
                return 0;
            }
        }

        [DomainElementInstanceProperty]
        public System.Int64 Version
        {
            get
            {
                if (Instance != null)
                    return Instance.Version;
                return 0;
            }
        }

        #endregion Session and entity access

        #region Constructors

        /// <summary>
        /// Both arguments are required; the entity is passed through EntityService.UnproxyEntity
        /// first, and Instance keeps whatever that call returns.
        /// </summary>
        public ClassGeneralisationSharedPart(RiaSession session, IAbstractSharedEdgePart instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");

            this.RiaSession = session;
            this.Instance = EntityService.UnproxyEntity<IAbstractSharedEdgePart>(
            session, instance);
        }

        /// <summary>
        /// Creates a new entity and stamps its SubtypeName with the same string the navigation
        /// getters filter on, so other wrappers will recognise this entity as a
        /// ClassGeneralisationSharedPart.
        /// </summary>
        public ClassGeneralisationSharedPart(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            this.RiaSession = session;
            this.Instance = new IAbstractSharedEdgePart();
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationSharedPart";
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Builds a new list on each read, so adding to or removing from the returned list does not
        /// change the entity's UniqueParts.
        /// </summary>
        [Subsets(typeof(IAbstractSharedEdgePart), "UniqueParts", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationUniquePart")]
        public virtual IList<ClassGeneralisationUniquePart> UniqueClassGenParts
        {
            get
            {
                IList<ClassGeneralisationUniquePart> res = new List<ClassGeneralisationUniquePart>();

                if (Instance == null)
                    return res;

                // OfType skips nulls and other types, and the SubtypeName filter keeps only
                // class-generalisation parts; for example, with three unique parts of which two
                // carry this subtype, the list holds two new wrappers.
                foreach (var part in Instance.UniqueParts.OfType<IAbstractUniqueEdgePart>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationUniquePart"))
                {
                    res.Add(new ClassGeneralisationUniquePart(this.RiaSession, part));
                }

                return res;
            }
        }

        /// <summary>
        /// Same pattern as UniqueClassGenParts, applied to FollowingSharedParts; each read yields a
        /// fresh list of fresh wrappers.
        /// </summary>
        [Subsets(typeof(IAbstractSharedEdgePart), "FollowingSharedParts", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationSharedPart")]
        public virtual IList<ClassGeneralisationSharedPart> FollowingClassGenSharedParts
        {
            get
            {
                IList<ClassGeneralisationSharedPart> res = new List<ClassGeneralisationSharedPart>();

                if (Instance == null)
                    return res;

                foreach (var part in Instance.FollowingSharedParts.OfType<IAbstractSharedEdgePart>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationSharedPart"))
                {
                    res.Add(new ClassGeneralisationSharedPart(this.RiaSession, part));
                }

                return res;
            }
        }

        [Subsets(typeof(IAbstractSharedEdgePart), "MultiEdge", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationLink")]
        public virtual ClassGeneralisationLink ClassGeneralisationLink
        {
            get
            {
                // The pattern match succeeds only when Instance and MultiEdge are non-null and
                // MultiEdge is an IAbstractDiagramEdge; otherwise the getter falls through to
                // null.
                if(this.Instance?.MultiEdge is IAbstractDiagramEdge prop)
                {
                    IAbstractDiagramEdge link = prop;
                    if (link == null)
                        link = EntityService.QueryEntity<IAbstractDiagramEdge>(RiaSession, prop.Id);
                    // A linked edge of any other subtype also yields null rather than a wrapper of
                    // another kind.
                    if (link != null && link.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationLink")
                        return new ClassGeneralisationLink(this.RiaSession, link);
                }

                return null;
            }
            // Does nothing when Instance is null; null clears the link, and a different edge is
            // assigned only when Equals reports a change, so setting an equal edge leaves the
            // entity field untouched.
            set
            {
                if (Instance == null)
                    return;

                if (value == null)
                    Instance.MultiEdge = null;
                else if (Instance.MultiEdge == null || !Instance.MultiEdge.Equals(value.Instance))
                    Instance.MultiEdge = value.Instance;
            }
        }

        /// <summary>
        /// Reads the previous shared part the same way as ClassGeneralisationLink and returns null
        /// unless its SubtypeName marks it as a class-generalisation shared part.
        /// </summary>
        [Subsets(typeof(IAbstractUniqueEdgePart), "PreviousSharedPart", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationSharedPart")]
        public virtual ClassGeneralisationSharedPart PreviousClassGenSharedPart
        {
            get
            {
                if(this.Instance?.PreviousSharedPart is IAbstractSharedEdgePart prop)
                {
                    IAbstractSharedEdgePart part = prop;
                    if (part == null)
                        part = EntityService.QueryEntity<IAbstractSharedEdgePart>(RiaSession, prop.Id);
                    if (part != null && part.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationSharedPart")
                        return new ClassGeneralisationSharedPart(this.RiaSession, part);
                }

                return null;
            }
            // Same guard and Equals check as the ClassGeneralisationLink setter, applied to
            // PreviousSharedPart.
            set
            {
                if (Instance == null)
                    return;

                if (value == null)
                    Instance.PreviousSharedPart = null;
                else if (Instance.PreviousSharedPart == null || !Instance.PreviousSharedPart.Equals(value.Instance))
                    Instance.PreviousSharedPart = value.Instance;
            }
        }

        /// <summary>
        /// Passes straight through to the entity with no null guard, unlike Id and Version.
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
        /// Read-only view from the entity; changes go through AddItemToAllProperties and
        /// RemoveItemFromAllProperties.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }

        #endregion Properties

        #region Methods

        public void AddItemToAllProperties(IProperty item)
        {
            this.Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item)
        {
            this.Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Returns an empty string when no validator is registered; otherwise it joins every
        /// validator's result in registration order.
        /// </summary>
        public override string Validate()
        {
            if(ValidationMethod != null)
            {
                var error = string.Empty;
                // Each delegate in the invocation list is called on its own, because invoking a
                // multicast Func directly would return only the last result.
                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ClassGeneralisationSharedPart, string>>())
                {
                    // A newline is added only once the text so far is non-empty; for example,
                    // results "", "A", "", "B" give "" then "A" then "A" + newline then "A" +
                    // newline + newline + "B".
                    error += (string.IsNullOrEmpty(error) ? "" : Environment.NewLine) + method(this.RiaSession, this);
                }
                return error;
            }
            return string.Empty;
        }

        #endregion Methods

        #region Events

        /// <summary>
        /// The setter is private, so hooks change only through AddValidationMethod and
        /// RemoveValidationMethod; Interlocked.Exchange swaps the stored delegate as a single
        /// atomic write.
        /// </summary>
        public static Func<RiaSession, ClassGeneralisationSharedPart, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Runs every registered update hook in order with the changed property's name; an
        /// exception from one hook stops the rest.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
                UpdatedMethod(this.RiaSession, this, propertyName);
        }

        public static Action<RiaSession, ClassGeneralisationSharedPart, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
                DeletedMethod(this.RiaSession, this);
        }

        public static Action<RiaSession, ClassGeneralisationSharedPart> DeletedMethod
        {
            get { return _deletedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        /// <summary>
        /// Delegate.Combine with a null current value returns just the new delegate; registering
        /// the same delegate twice makes it run twice.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, ClassGeneralisationSharedPart, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, ClassGeneralisationSharedPart, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove drops the last matching registration; removing one that is not
        /// registered leaves the hooks unchanged, and removing the only one sets the field back to
        /// null.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, ClassGeneralisationSharedPart, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, ClassGeneralisationSharedPart, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
        }

        public static void AddUpdatedMethod(Action<RiaSession, ClassGeneralisationSharedPart, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ClassGeneralisationSharedPart, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, ClassGeneralisationSharedPart, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ClassGeneralisationSharedPart, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Calls every registered save hook with this wrapper's session and itself; nothing happens
        /// when none is registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
                SavedMethod(this.RiaSession, this);
        }

        public static Action<RiaSession, ClassGeneralisationSharedPart> SavedMethod
        {
            get { return _savedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        /// <summary>
        /// Add/Remove pairs for save, delete and lifecycle hooks follow the same Combine/Remove
        /// rules as the validation ones.
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, ClassGeneralisationSharedPart> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ClassGeneralisationSharedPart>)System.Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, ClassGeneralisationSharedPart> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ClassGeneralisationSharedPart>)System.Delegate.Remove(SavedMethod, savedMethod);
        }

        public static void AddDeletedMethod(Action<RiaSession, ClassGeneralisationSharedPart> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ClassGeneralisationSharedPart>)System.Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, ClassGeneralisationSharedPart> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ClassGeneralisationSharedPart>)System.Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Holds the hooks run by EntityLifecycleUpdated; like the others it is shared by all
        /// instances.
        /// </summary>
        public static Action<RiaSession, ClassGeneralisationSharedPart> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ClassGeneralisationSharedPart> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ClassGeneralisationSharedPart>)System.Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ClassGeneralisationSharedPart> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ClassGeneralisationSharedPart>)System.Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Runs every lifecycle hook in order; it is a no-op when none is registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
        }

        /// <summary>
        /// Runs the same static update hooks as EntityUpdated, naming them through the class rather
        /// than the inherited property.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (ClassGeneralisationSharedPart.UpdatedMethod != null)
            {
                ClassGeneralisationSharedPart.UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }

        #endregion Events
    }
}
