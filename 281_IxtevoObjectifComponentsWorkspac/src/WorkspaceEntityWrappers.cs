/*
 * Wraps IDomainDependency entities that serve as view-group pattern items, and adds extension
 * methods that find and wrap domain dependencies tagged with a given subtype name. The tag is a
 * plain string: a wrapper built from a session alone writes its full type name into SubtypeName,
 * and each lookup compares against that exact text. Lookups either search an element's own Clients
 * collection or call IElementExtension.GetReferencingDomainDependencies. The wrapper forwards most
 * properties to the wrapped instance and stores Icon as a named dependency property. It publishes
 * validation, update, save, delete and lifecycle events to static delegate lists shared by all
 * ViewGroupPatternItem instances.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ServiceModel;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers
{
    #region Wrapper instance property extensions
    
    [EntityWrapperExtension(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.Form))]
    public static class WorkspaceEntityWrappersFormExt
    {
        /// <summary>
        /// Gets the domain dependencies that reference this form and carry the ViewGroupCommandItem
        /// full name as subtype, using IElementExtension.GetReferencingDomainDependencies. This
        /// method only wraps each result in the order returned. It returns an empty list when
        /// nothing matches, and each call builds new wrapper objects.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem))]
        public static IList<Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem> GetReferencingViewGroupCommandItems(this Ixtevo.Objectif.Components.EntityComponent.Entities.Form form, RiaSession session) {
            IList<Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem> ret = new List<Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem>();
            foreach(IDomainDependency domainEntity in IElementExtension.GetReferencingDomainDependencies(form, typeof(Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem).FullName, session))
                ret.Add(new Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem(session, domainEntity));
            return ret;
        }
    }

    [EntityWrapperExtension(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement))]
    public static class WorkspaceEntityWrappersElementExt
    {
        /// <summary>
        /// Walks the element's own Clients collection in memory. OfType drops entries that are not
        /// IDomainDependency, and Where keeps those whose SubtypeName equals the
        /// ViewGroupCommandItem full name under ordinal, case-sensitive string equality. Example:
        /// Clients holding one non-dependency and two dependencies tagged ViewGroupCommandItem and
        /// ViewGroupPatternItem gives a list of one.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem))]
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Clients")]
        public static IList<Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem> GetClientViewGroupCommandItems(this Ixtevo.Objectif.Components.EntityComponent.Entities.IElement iElement, RiaSession session) {
            IList<Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem> ret = new List<Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem>();
            foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency domainEntity in iElement.Clients.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>().Where(p => p.SubtypeName == typeof(Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem).FullName)) {
                ret.Add(new Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem(session, domainEntity));
            }
            return ret;
        }

        /// <summary>
        /// Uses the same filter as the method above, keyed on the ViewGroupPatternItem full name.
        /// This is the literal the session-only ViewGroupPatternItem constructor stamps into
        /// SubtypeName, so items created that way match here once they appear among the element's
        /// Clients.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem))]
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Clients")]
        public static IList<Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem> GetClientViewGroupPatternItems(this Ixtevo.Objectif.Components.EntityComponent.Entities.IElement iElement, RiaSession session) {
            IList<Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem> ret = new List<Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem>();
            foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency domainEntity in iElement.Clients.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>().Where(p => p.SubtypeName == typeof(Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem).FullName)) {
                ret.Add(new Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem(session, domainEntity));
            }
            return ret;
        }
    }

    [EntityWrapperExtension(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct))]
    public static class WorkspaceEntityWrappersFileProductExt
    {
        /// <summary>
        /// Filters the file product's Clients for IDomainDependency entries tagged with the
        /// ViewGroupReferenceItem full name and wraps each with the given session. An empty Clients
        /// collection or no match yields an empty list.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem))]
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Clients")]
        public static IList<Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem> GetViewGroupReferenceItems(this Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct fileProduct, RiaSession session) {
            IList<Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem> ret = new List<Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem>();
            foreach(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency domainEntity in fileProduct.Clients.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>().Where(p => p.SubtypeName == typeof(Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem).FullName)) {
                ret.Add(new Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem(session, domainEntity));
            }
            return ret;
        }
    }
    #endregion


    /// <summary>
    /// Wrapper class for IDomainDependency
    /// </summary>
    [DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency))]
    [GuaranteedAcceessKind((AccessKind)6)]
    [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
    [IsReferenceOfElement(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement))]
    public class ViewGroupPatternItem : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// The hook delegates are static, so a handler registered once runs for every
        /// ViewGroupPatternItem, whatever session it was created with. Each field is null until a
        /// handler is added and returns to null when the last one is removed, which is why every
        /// raise goes through a null check.
        /// </summary>
        private static Func<RiaSession, Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem, string> _validationMethod;
        private static Action<RiaSession, Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem, string> _updatedMethod;
        private static Action<RiaSession, Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem> _savedMethod;
        private static Action<RiaSession, Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem> _deletedMethod;
        private static Action<RiaSession, Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem> _entityLifecycleUpdatedMethod;
        /// <summary>
        /// Set once by a constructor and handed to every hook, so handlers receive the session this
        /// wrapper was created with.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Every instance property below reads or writes this wrapped entity; the wrapper keeps no
        /// copy of its values.
        /// </summary>
        public IDomainDependency Instance { get; private set; }
        public override object GetInstance() {
            return this.Instance;
        }

        /// <summary>
        /// These three state flags read the wrapped instance directly, without the null fallback
        /// that Id and Version use.
        /// </summary>
        public override bool IsEntityTransient
        {
            get
            {
                return this.Instance.IsEntityTransient;
            }
        }

        public override bool IsEntityPersistent
        {
            get
            {
                return this.Instance.IsEntityPersistent;
            }
        }

        public override bool IsEntityDeleted
        {
            get
            {
                return this.Instance.IsEntityDeleted;
            }
        }

#region Instance properties

        /// <summary>
        /// Falls back to 0 when no instance is wrapped rather than throwing; Version below does the
        /// same.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                if (this.Instance != null) return this.Instance.Id;
                else return 0;
            }
        }
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                if (this.Instance != null) return this.Instance.Version;
                else return 0;
            }
        }
        /// <summary>
        /// Publishes all registered Validation methods.
        /// </summary>
        public override string Validate()
        {
            // Returns string.Empty when no validation handler is registered.
            if (ValidationMethod != null)
            {
                var ret = string.Empty;
                // GetInvocationList splits the multicast delegate so that each handler's string is
                // collected. Invoking the combined Func directly would return only the last
                // handler's result.
                var invocationList = ValidationMethod.GetInvocationList().Cast<Func<RiaSession, Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem, string>>();
                foreach (var method in invocationList)
                {
                    // A newline is added only once ret already holds text. Handlers returning "A",
                    // "", "B" give "A", then "A" + newline, then "A" + newline + newline + "B".
                    // Handlers returning "" then "B" give just "B".
                    var separator = string.IsNullOrEmpty(ret) ? "" : Environment.NewLine;
                    ret += separator + method.Invoke(this.RiaSession, this);
                }
                return ret;
            }
            return string.Empty;
        }

        /// <summary>
        /// A registered validation method for <see cref="ViewGroupPatternItem"/> will result in the following signature: 
        /// Func&gt;RiaSession, ViewGroupPatternItem, string&gt;
        /// </summary>
        public static Func<RiaSession, Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            // The setter swaps the field with Interlocked.Exchange. The Add and Remove methods
            // read the current delegate, combine it with the argument and write the result back
            // through this setter.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }
        public static void AddValidationMethod(Func<RiaSession, Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem, string> validationMethod)
        {
            // Delegate combination appends, so handlers run in registration order, and adding the
            // same delegate twice makes it run twice.
            ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<RiaSession, Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem, string> validationMethod)
        {
            // Removal takes out the last occurrence of the given delegate. Removing one that was
            // never added leaves the list as it was.
            ValidationMethod -= validationMethod;
        }

        /// <summary>
        /// Publishes all registered UpdatedMethods.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            // Handlers run in registration order. With a multicast Action, an exception from one
            // handler stops the ones after it.
            UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }

        /// <summary>
        /// A registered updated method for <see cref="ViewGroupPatternItem"/> will result in the following signature: 
        /// Action&gt;RiaSession, ViewGroupPatternItem, string&gt;
        /// </summary>
        public static Action<RiaSession, Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }
        /// <summary>
        /// Same append semantics as AddValidationMethod; the handlers receive the property name
        /// passed to EntityUpdated or InvokeUpdatedMethods.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }
        /// <summary>
        /// Publishes all registered Saved methods.
        /// </summary>
        public override void EntitySaved()
        {
            // Raises the save hooks with this wrapper's session; nothing happens when no handler
            // is registered.
            SavedMethod?.Invoke(this.RiaSession, this);
        }

        /// <summary>
        /// A registered saved method for <see cref="ViewGroupPatternItem"/> will result in the following signature: 
        /// Action&gt;RiaSession, ViewGroupPatternItem&gt;
        /// </summary>
        public static Action<RiaSession, Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }
        public static void AddSavedMethod(Action<RiaSession, Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<RiaSession, Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        /// <summary>
        /// Publishes all registered Deleted methods.
        /// </summary>
        public override void EntityDeleted()
        {
            // Raises the delete hooks with this wrapper's session; nothing happens when no handler
            // is registered.
            DeletedMethod?.Invoke(this.RiaSession, this);
        }

        /// <summary>
        /// A registered deleted method for <see cref="ViewGroupPatternItem"/> will result in the following signature: 
        /// Action&gt;RiaSession, ViewGroupPatternItem&gt;
        /// </summary>
        public static Action<RiaSession, Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }
        public static void AddDeletedMethod(Action<RiaSession, Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<RiaSession, Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

        /// <summary>
        /// A registered entity lifecycle updated method for <see cref="ViewGroupPatternItem"/> will result in the following signature: 
        /// Action&gt;RiaSession, ViewGroupPatternItem&gt;
        /// </summary>
        public static Action<RiaSession, Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem> EntityLifecycleUpdatedMethod
        {
            get
            {
                return _entityLifecycleUpdatedMethod;
            }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        /// Registers a handler that EntityLifecycleUpdated invokes, in order, alongside any added
        /// earlier.
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }
        /// <summary>
        /// Publishes all registered EntityLifecycleUpdatedMethods.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            // Raises the lifecycle hooks; handlers get only the session and the wrapper, not a
            // property name.
            EntityLifecycleUpdatedMethod?.Invoke(this.RiaSession, this);
        }

        /// <summary>
        /// Reads and writes pass straight through to the wrapped instance, with no null check and
        /// no updated hooks raised here.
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
        /// Passes straight through to the wrapped instance's StereoType in both directions.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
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
        /// Exposed read-only; changes go through AddItemToAllProperties and
        /// RemoveItemFromAllProperties, which delegate to the instance.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }
        public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            this.Instance.AddItemToAllProperties(item);
        }
        public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            this.Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public ViewGroupPatternItem(RiaSession session) : base() {
            // Rejects a null session before anything else, so a wrapper never exists without one.
            if(session == null)
                throw new System.ArgumentNullException("session");
            this.RiaSession = session;
            // Creates a new IDomainDependency rather than loading one, then tags it so the lookups
            // in this file can find it.
            this.Instance = new IDomainDependency();
            // This literal must stay equal to typeof(ViewGroupPatternItem).FullName, the value
            // that GetClientViewGroupPatternItems and GetReferencingViewGroupPatternItems compare
            // against. If they differ, new items stop showing up in those lists.
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem";
        }

        /// <summary>
        /// Wraps an existing dependency. SubtypeName is left as the instance already has it, and
        /// both arguments are checked for null.
        /// </summary>
        public ViewGroupPatternItem(RiaSession session, IDomainDependency instance) : base() {
            if(session == null)
                throw new System.ArgumentNullException("session");
            if(instance == null)
                throw new System.ArgumentNullException("instance");
            this.RiaSession = session;
            // Instance holds what EntityService.UnproxyEntity returns for this session, not
            // necessarily the object passed in.
            this.Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
        }


        /// <summary>
        /// The icon bytes are kept as a named entry in the instance's DomainDependencyProperties
        /// rather than as a field of the entity.
        /// </summary>
        [DomainElementProperty]
        [ByteArrayFormat("Icon")]
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public byte[] Icon
        {
            get
            {
                byte[] ret = null;
                // FirstOrDefault takes the first entry named "Icon" if several exist. The getter
                // returns null when there is no such entry or its value is null.
                var prop = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Icon");
                if (prop != null)
                {
                    if (prop.ValueAsByteArray != null) 
                        ret = prop.ValueAsByteArray;
                }
                return ret;
            }
            set
            {
                var prop = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Icon");
                // No "Icon" entry yet: a new property is created, linked back to the instance
                // through DomainDependency, given the value, and then the hooks and Touch run.
                // This happens even when the value is null.
                if (prop == null)
                {
                    prop = new IDomainDependencyProperty();
                    prop.PropertyName = "Icon";
                    prop.DomainDependency = this.Instance;
                    prop.ValueAsByteArray = value;
                    // The updated hooks fire before Touch is called on the instance.
                    EntityUpdated("Icon");
                    this.Instance.Touch();
                }
                else if (prop.ValueAsByteArray != value)
                {
                    // The != test compares array references, not contents. Assigning a new array
                    // with the same bytes counts as a change and raises the hooks, while assigning
                    // the same array object again does nothing.
                    prop.ValueAsByteArray = value;
                    EntityUpdated("Icon");
                    this.Instance.Touch();
                }
            }
        }
        /// <summary>
        /// Maps to the instance's ReferencedElement. The getter returns null without an instance
        /// and reads it through GetReferencedElementAs&lt;Pattern&gt;.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "ReferencedElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern ReferencedPattern
        {
            get
            {
                if (this.Instance == null) return null;
                return this.Instance.GetReferencedElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern>();
            }
            set
            {
                if (this.Instance == null)
                    return;
                // Null clears the reference. Otherwise the value is assigned only when it differs
                // by Equals, so setting the same element again is a no-op. Unlike Icon, this
                // setter raises no hooks itself; the three setters below follow the same pattern.
                if(value == null)
                    this.Instance.ReferencedElement = null;
                else if (this.Instance.ReferencedElement == null || !this.Instance.ReferencedElement.Equals(value))
                {
                    this.Instance.ReferencedElement = value;
                }
            }
        }
        /// <summary>
        /// Maps to the instance's Parent, read through GetParentAs&lt;ViewGroup&gt;.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup ParentViewGroup
        {
            get
            {
                if (this.Instance == null) return null;
                return this.Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup>();
            }
            set
            {
                if (this.Instance == null)
                    return;
                if(value == null)
                    this.Instance.Parent = null;
                else if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value))
                {
                    this.Instance.Parent = value;
                }
            }
        }
        /// <summary>
        /// Maps to the instance's ClientElement, read through GetClientElementAs&lt;ViewGroup&gt;.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ClientElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup ViewGroup
        {
            get
            {
                if (this.Instance == null) return null;
                return this.Instance.GetClientElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup>();
            }
            set
            {
                if (this.Instance == null)
                    return;
                if(value == null)
                    this.Instance.ClientElement = null;
                else if (this.Instance.ClientElement == null || !this.Instance.ClientElement.Equals(value))
                {
                    this.Instance.ClientElement = value;
                }
            }
        }
        /// <summary>
        /// Maps to the instance's ServerElement, which may be any IElement rather than a specific
        /// type.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ServerElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IElement PatternContextElement
        {
            get
            {
                if (this.Instance == null) return null;
                return this.Instance.GetServerElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IElement>();
            }
            set
            {
                if (this.Instance == null)
                    return;
                if(value == null)
                    this.Instance.ServerElement = null;
                else if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value))
                {
                    this.Instance.ServerElement = value;
                }
            }
        }
        /// <summary>
        /// Raises the same UpdatedMethod handlers as EntityUpdated, with the given property name.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }
#endregion
    }
    
    #region Extension Methods
    
    [EntityWrapperExtension(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern))]
    public static class WorkspaceEntityWrappersPatternExt
    {
        /// <summary>
        /// Gets the domain dependencies that reference this pattern and carry the
        /// ViewGroupPatternItem full name as subtype, then wraps each in the order returned. This
        /// is the reverse of ReferencedPattern: a wrapper whose ReferencedPattern is this pattern
        /// can appear here if its SubtypeName carries that tag. Returns an empty list when none
        /// match.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem))]
        public static IList<Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem> GetReferencingViewGroupPatternItems(this Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern pattern, RiaSession session) {
            IList<Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem> ret = new List<Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem>();
            foreach(IDomainDependency domainEntity in IElementExtension.GetReferencingDomainDependencies(pattern, typeof(Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem).FullName, session))
                ret.Add(new Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem(session, domainEntity));
            return ret;
        }
    }
    
    #endregion

}

#pragma warning restore 1591
