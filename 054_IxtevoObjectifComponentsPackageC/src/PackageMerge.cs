#pragma warning disable 108
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers
{
    /// <summary>
    /// Domain class wrapped by the <see cref="DomainEntityWrapperAttribute"/>.
    /// </summary>
    [DomainEntityWrapper(typeof(IDomainDependency))]
    public class PackageMerge : AbstractDomainEntityWrapper
    {
        #region Generated Members

        #region Base Members and Constructors

        /// <summary>
        /// Gets the <see cref="RiaSession"/> in which the instance
        /// of this class exists.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Gets the wrapped instance. Use the 'As' method
        /// if a specific interface is needed.
        /// </summary>
        public IDomainDependency Instance { get; private set; }

        /// <summary>
        /// Gets the type instance of this wrapper.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Gets the value indicating if this is a transient element
        /// </summary>
        public override bool IsEntityTransient
        {
            get { return Instance.IsEntityTransient; }
        }

        /// <summary>
        /// Gets the value indicating if this is a persistent element
        /// </summary>
        public override bool IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }

        /// <summary>
        /// Gets the value indicating if this is a deleted element
        /// </summary>
        public override bool IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }


        /// <summary>
        /// Gets the Id - if it is invalid (the instance is null) gets back 0
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public Int64 Id
        {
            // A null instance returns 0 instead of throwing, so callers cannot tell a missing
            // instance from a stored Id of 0.
            get
            {
                if (Instance != null)
                {
                    return Instance.Id;
                }
                return 0;
            }
        }


        /// <summary>
        /// Gets the Version - if it is invalid (the instance is null) gets back 0
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public Int64 Version
        {
            get
            {
                if (Instance != null)
                {
                    return Instance.Version;
                }
                return 0;
            }
        }


        /// <summary>
        /// Inner constructor to initialize from instance. Only used when unproxying the instance.
        /// </summary>
        public PackageMerge(RiaSession session, IDomainDependency instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            RiaSession = session;
            // The stored instance is the unproxied entity, not the reference that was passed in.
            // Equality checks and SubtypeName filters elsewhere in this class work against that
            // unproxied object.
            Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
        }

        /// <summary>
        /// Explicit constructor of <see cref="PackageMerge">
        /// domain class PackageMerge</see>.
        /// </summary>
        /// <note>Use this constructor only if you want to construct a _new_ instance of a _generated_ wrapper</note>
        /// <param name="session">Session where the instance wrapper will be created</param>
        public PackageMerge(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            RiaSession = session;
            // A new wrapper always creates a fresh entity. The SubtypeName string below must
            // match, character for character, the filter other wrappers use to find PackageMerge
            // elements. If it were renamed, this entity would no longer be picked up as a
            // PackageMerge.
            Instance = new IDomainDependency();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge";
        }
        #endregion

        /// <summary>
        /// Property 'PackageMergeLinks'.     Automatically generated property - regeneration may cause overwriting!
        /// </summary>
        /// <returns>
        /// A collection of  Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink
        /// </returns>
        [SubsetsAttribute(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink")]
        public virtual IList<Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink> PackageMergeLinks
        {
            get {
                IList<Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink> result = new List<Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink>();
                // Even though both constructors reject a null instance, a null check here still
                // yields an empty list rather than an exception.
                if (Instance == null)
                    return result;

                // Only diagram elements that are IAbstractDiagramEdge and whose SubtypeName is
                // exactly the PackageMergeLink string are wrapped. Other edges held in
                // DiagramElements are skipped. A new list and new wrappers are built on every
                // read, so adding to the returned list does not change the model.
                foreach(IAbstractDiagramEdge entityInstance in (Instance.DiagramElements).OfType<IAbstractDiagramEdge>().Where(o => o.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink"))
                {
                    result.Add(new Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeLink(RiaSession, entityInstance));
                }
                return result;
            }
        }

        /// <summary>
        /// Property 'PackageMergeUniqueParts'.     Automatically generated property - regeneration may cause overwriting!
        /// </summary>
        /// <returns>
        /// A collection of  Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeUniquePart
        /// </returns>
        [SubsetsAttribute(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeUniquePart")]
        public virtual IList<Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeUniquePart> PackageMergeUniqueParts
        {
            get {
                IList<Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeUniquePart> result = new List<Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeUniquePart>();
                if (Instance == null)
                    return result;

                // The same filtering as for PackageMergeLinks applies, using
                // IAbstractUniqueEdgePart and the PackageMergeUniquePart subtype string. The
                // result is a fresh, detached list on every call.
                foreach(IAbstractUniqueEdgePart entityInstance in (Instance.DiagramElements).OfType<IAbstractUniqueEdgePart>().Where(o => o.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeUniquePart"))
                {
                    result.Add(new Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeUniquePart(RiaSession, entityInstance));
                }
                return result;
            }
        }

        /// <summary>
        /// Property 'MergedPackage'. Automatically generated property - regeneration may cause overwriting!
        /// </summary>
/// <returns>A Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage instance</returns>
        [SubsetsAttribute(typeof(IDependsRelationship), "ClientElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage MergedPackage
        {
            get
            {
                if (Instance == null)
                    return null;

                // The merged package is stored as the dependency's client element, and the
                // receiving package as its server element. Swapping the two would reverse the
                // direction of the merge.
                return Instance.GetClientElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage>();
            }
            set
            {
                if (Instance == null)
                    return;

                if (value == null)
                {
                    Instance.ClientElement = null;
                }
                else if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value))
                {
                    Instance.ClientElement = value;
                }
            }
        }

        /// <summary>
        /// Property 'ReceivingPackage'. Automatically generated property - regeneration may cause overwriting!
        /// </summary>
/// <returns>A Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage instance</returns>
        [SubsetsAttribute(typeof(IDependsRelationship), "ServerElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage ReceivingPackage
        {
            get
            {
                if (Instance == null)
                    return null;

                return Instance.GetServerElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage>();
            }
            set
            {
                if (Instance == null)
                    return;

                if (value == null)
                {
                    Instance.ServerElement = null;
                }
                else if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value))
                {
                    Instance.ServerElement = value;
                }
            }
        }

        /// <summary>
        /// Property 'Name'.     Automatically generated property - regeneration may cause overwriting!
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public String Name
        {
            // Unlike Id, Version and Note, Name has no null-instance guard. StereoType,
            // AllProperties and the AllProperties add and remove methods have no guard either.
            get { return Instance.Name; }
            set { Instance.Name = value; }
        }

        /// <summary>
        /// Property 'StereoType'.     Automatically generated property - regeneration may cause overwriting!
        /// </summary>
        /// <returns>
        /// Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType
        /// </returns>
        [SubsetsAttribute(typeof(IElement), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
        {
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }

        /// <summary>
        /// Property 'AllProperties'.     Automatically generated property - regeneration may cause overwriting!
        /// </summary>
        /// <returns>
        /// ReadOnlyCollection`1
        /// </returns>
        [SubsetsAttribute(typeof(IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        /// <summary>
        /// Adds an item to the 'AllProperties'.     Automatically generated method - regeneration may cause overwriting!
        /// </summary>
        public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Removes an item from the 'AllProperties'.     Automatically generated method - regeneration may cause overwriting!
        /// </summary>
        public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Validate method. This should be manually implemented, since validation
        /// could be independent from the autogenerated property wrappers.
        /// If you change the return type of this function, don't forget to change
        /// it on every other generated domain entities.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string result = String.Empty;
                // GetInvocationList is taken from one read of the static delegate, so handlers
                // added or removed by another thread during the loop do not change this run. The
                // Cast to the exact Func type holds because only handlers of that type can be
                // combined through AddValidationMethod.
                foreach (Func<RiaSession, Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge, string> method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge, string>>())
                {
                    // Handlers run in invocation-list order, and their messages are joined with a
                    // newline only once the result is non-empty. An empty or null message from an
                    // early handler adds no separator, but one from a later handler still adds a
                    // trailing newline. Two handlers returning "A" and "B" give "A" + NewLine +
                    // "B".
                    result += (string.IsNullOrEmpty(result) ? "" : System.Environment.NewLine) + method(RiaSession, this);
                }
                return result;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// This field is static, so every registered validator applies to every PackageMerge in
        /// every session. Handlers receive the session and the instance as arguments instead of
        /// capturing them.
        /// </summary>
        private static Func<RiaSession, Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge, string> _validationMethod;

        /// <summary>
        /// Editable validation method which could be manually overridden, initially empty
        /// </summary>
        public static Func<RiaSession, Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The setter is private, so handlers can only be changed through the Add and Remove
            // methods, never replaced wholesale from outside.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }
        /// <summary>
        /// Property 'Note'.     Automatically generated property - regeneration may cause overwriting!
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        [LargeTextFormatAttribute("RTF")]
        public String Note
        {
            // A missing instance reads as null, and writes to Note are then silently dropped.
            get { 
                if (Instance != null)
                {
                    return Instance.Note;
                }
                return null;
            }
            set { 
                if (Instance != null)
                {
                    Instance.Note = value;
                }
            }
        }

        /// <summary>
        /// Editable update method which could be manually overridden, initially empty
        /// </summary>
        public override void EntityUpdated(String propertyName)
        {
            if (UpdatedMethod != null)
            {
                // The static field is read twice here, once for the null check and once for the
                // call. If another thread removes the last handler in between, the call can throw
                // NullReferenceException. The same pattern appears in EntityDeleted, EntitySaved,
                // EntityLifecycleUpdated and InvokeUpdatedMethods.
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        private static Action<RiaSession, Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge, String> _updatedMethod;

        /// <summary>
        /// Editable update method which could be manually overridden, initially empty
        /// </summary>
        public static Action<RiaSession, Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge, String> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }
        /// <summary>
        /// Editable delete method which could be manually overridden, initially empty
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        private static Action<RiaSession, Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge> _deletedMethod;

        /// <summary>
        /// Editable delete method which could be manually overridden, initially empty
        /// </summary>
        public static Action<RiaSession, Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }
        /// <summary>
        /// Add a new item to the ValidationMethod delegate.
        /// </summary>
        /// <param name="validationMethod">The validation function to add</param>
        public static void AddValidationMethod(Func<RiaSession, Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge, string> validationMethod)
        {
            // Delegate += reads the current list, combines it and writes the result back through
            // the private setter. The Interlocked.Exchange there makes only the write atomic, so
            // two concurrent registrations can still overwrite each other's result. Adding the
            // same handler twice makes it run twice.
            ValidationMethod += validationMethod;
        }

        /// <summary>
        /// Removes an item from the ValidationMethod delegate.
        /// </summary>
        /// <param name="validationMethod">The validation function to remove</param>
        public static void RemoveValidationMethod(Func<RiaSession, Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge, string> validationMethod)
        {
            // Removing a handler that was never added leaves the list unchanged. Removing the last
            // one sets the delegate back to null, so Validate returns String.Empty again.
            ValidationMethod -= validationMethod;
        }
        /// <summary>
        /// Add a new item to the UpdatedMethod delegate.
        /// </summary>
        /// <param name="updatedMethod">The update function to add</param>
        public static void AddUpdatedMethod(Action<RiaSession, Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge, String> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        /// <summary>
        /// Removes an item from the UpdatedMethod delegate.
        /// </summary>
        /// <param name="updatedMethod">The update function to remove</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge, String> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        /// <summary>
        /// Editable saved method which could be manually overridden, initially empty
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        private static Action<RiaSession, Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge> _savedMethod;

        /// <summary>
        /// Editable saved method which could be manually overridden, initially empty
        /// </summary>
        public static Action<RiaSession, Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Add a new item to the SavedMethod delegate.
        /// </summary>
        /// <param name="savedMethod">The save function to add</param>
        public static void AddSavedMethod(Action<RiaSession, Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        /// <summary>
        /// Removes an item from the SavedMethod delegate.
        /// </summary>
        /// <param name="savedMethod">The save function to remove</param>
        public static void RemoveSavedMethod(Action<RiaSession, Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        /// <summary>
        /// Add a new item to the DeletedMethod delegate.
        /// </summary>
        /// <param name="deletedMethod">The delete function to add</param>
        public static void AddDeletedMethod(Action<RiaSession, Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// Removes an item from the DeletedMethod delegate.
        /// </summary>
        /// <param name="deletedMethod">The delete function to remove</param>
        public static void RemoveDeletedMethod(Action<RiaSession, Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        private static Action<RiaSession, Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Editable entity lifecycle updated method which could be manually overridden, initially empty
        /// </summary>
        public static Action<RiaSession, Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }
        /// <summary>
        /// Add a new item to the EntityLifecycleUpdatedMethod delegate.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The lifecycle update function to add</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Removes an item from the EntityLifecycleUpdatedMethod delegate.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The lifecycle update function to remove</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Editable entity life call EntityLifecycleUpdatedMethod.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Invoke the update methods for this wrapper instance.
        /// </summary>
        public override void InvokeUpdatedMethods(String propertyName)
        {
            // This performs the same dispatch as EntityUpdated, so both entry points notify the
            // same UpdatedMethod handlers.
            if (UpdatedMethod != null)
                UpdatedMethod(RiaSession, this, propertyName);
        }
        #endregion //Generated Members

        #region  Wrappers

        /// <summary>
        /// Property 'NoteAsPlainText'.     Automatically generated property - regeneration may cause overwriting!
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        public String NoteAsPlainText
        {
            get {
                if (Instance != null)
                {
                    // This is a read-only plain-text view of Note, which is stored in RTF format.
                    // It returns null when no instance is present.
                    return Instance.NoteAsPlainText;
                }
                return null;
            }
        }
        #endregion
    }

}
#pragma warning restore 108
