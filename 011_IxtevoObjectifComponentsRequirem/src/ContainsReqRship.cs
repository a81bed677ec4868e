/*
 * Wraps a stored dependency entity whose subtype name marks it as a requirement "contains"
 * relationship, and exposes typed views of its source and target requirements, its parent, its
 * diagram links, and its string properties. A wrapper is built either around an existing entity,
 * which is unproxied first, or around a new transient entity stamped with the subtype name.
 * Navigation getters build a new Requirement or RequirementContainsLink wrapper on each read, and
 * only for related entities whose subtype name matches. Static delegate chains for validation,
 * update, save, delete and lifecycle events are shared by every instance of the type, and the
 * overridden hooks call them with the instance's session and the instance itself. The two ReqIf
 * string values are stored as named property rows rather than entity fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

#pragma warning disable CS1591

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
    /// <summary>
    /// Adapts an IDomainDependency to this relationship kind; all data lives in Instance and the
    /// wrapper itself holds only the session and that reference.
    /// </summary>
    [DomainEntityWrapper(typeof(IDomainDependency))]
    public class ContainsReqRship : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Same text as the SubtypeName literal written by the transient constructor and compared
        /// in the navigation getters of related wrappers.
        /// </summary>
        public const string MappedSubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship";

        #region Declarations

        /// <summary>
        /// Lifecycle flags come straight from the wrapped entity, so they reflect its state, not
        /// anything tracked here.
        /// </summary>
        public override bool IsEntityTransient => Instance.IsEntityTransient;
        public override bool IsEntityPersistent => Instance.IsEntityPersistent;
        public override bool IsEntityDeleted => Instance.IsEntityDeleted;

        /// <summary>
        /// Static, so one validation chain serves every ContainsReqRship in the process; null means
        /// no validator is registered.
        /// </summary>
        static Func<RiaSession, ContainsReqRship, string> _validationMethod;
        protected RiaSession RiaSession { get; private set; }
        public IDomainDependency Instance { get; private set; }

        /// <summary>
        /// Id and Version read 0 when there is no wrapped entity.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id => (Instance != null) ? Instance.Id : 0;

        [DomainElementInstanceProperty]
        public long Version => (Instance != null) ? Instance.Version : 0;

        /// <summary>
        /// Gives base-class code the raw entity without knowing its concrete type.
        /// </summary>
        public override object GetInstance() { return Instance; }

        /// <summary>
        /// Ctor to encapsulate a already existing entity.
        /// </summary>
        /// <param name="session">The valid <see cref="RiaSession"/> in which the instance was loaded.</param>
        /// <param name="instance">The <see cref="IDomainDependency"/> to wrap, must have the appropriate subtype name defined.</param>
        public ContainsReqRship(RiaSession session, IDomainDependency instance)
        {
            // Both arguments are required; the session is kept so that wrappers built by the
            // navigation properties share it.
            if (session == null) throw new ArgumentNullException(nameof(session));
            if (instance == null) throw new ArgumentNullException(nameof(instance));

            RiaSession = session;
            // The unproxied entity is stored, so later property access goes to the underlying
            // entity rather than a proxy.
            Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
        }

        /// <summary>
        /// Ctor to create a new transient instance of <c>IDomainDependency</c>.
        /// </summary>
        /// <param name="session">The valid <see cref="RiaSession"/> in which the instance was loaded, must not be null.</param>
        public ContainsReqRship(RiaSession session)
        {
            if (session == null) throw new ArgumentNullException(nameof(session));

            RiaSession = session;
            // A fresh entity that has not been saved; setting SubtypeName next is what gives it
            // this relationship kind.
            Instance = new IDomainDependency();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship";
        }
        /// <summary>
        /// Source maps onto the dependency's ClientElement; an element of any other subtype reads
        /// as null rather than failing.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
        public virtual Requirement SourceRequirement
        {
            get
            {
                if (Instance == null) return null;

                var instance = Instance.GetClientElementAs<IDomainElement>();
                if ((instance != null) && instance.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
                    return new Requirement(RiaSession, instance);

                return null;
            }
            set
            {
                if (Instance == null) return;

                if (value == null)
                    Instance.ClientElement = null;
                else
                {
                    // Assigns only when the entity differs; when ClientElement is null the ?.
                    // gives null, ?? gives false, and the negation leads to assignment.
                    if (!(Instance.ClientElement?.Equals(value.Instance) ?? false))
                        Instance.ClientElement = value.Instance;
                }
            }
        }
        /// <summary>
        /// Target maps onto ServerElement with the same subtype filter and change check as the
        /// source.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
        public virtual Requirement TargetRequirement
        {
            get
            {
                if (Instance == null) return null;

                var instance = Instance.GetServerElementAs<IDomainElement>();
                if ((instance != null) && instance.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
                    return new Requirement(RiaSession, instance);

                return null;
            }
            set
            {
                if (Instance == null) return;

                if (value == null)
                    Instance.ServerElement = null;
                else
                {
                    // Skips the write when ServerElement already holds this requirement's entity.
                    if (!(Instance.ServerElement?.Equals(value.Instance) ?? false))
                        Instance.ServerElement = value.Instance;
                }
            }
        }
        /// <summary>
        /// Name, StereoType and the property list forward directly to Instance with no null guard.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get => Instance.Name;
            set => Instance.Name = value;
        }
        [Subsets(typeof(IElement), "StereoType")]
        public  IStereoType StereoType
        {
            get => Instance.StereoType;
            set => Instance.StereoType = value;
        }
        /// <summary>
        /// Read-only view; the item methods below are the way to change the set.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties => Instance.AllProperties;

        public void AddItemToAllProperties(IProperty item) { Instance.AddItemToAllProperties(item); }
        public void RemoveItemFromAllProperties(IProperty item) { Instance.RemoveItemFromAllProperties(item); }
        [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementContainsLink")]
        public virtual IList<RequirementContainsLink> RequirementContainsLinks
        {
            get
            {
                // A new list is built on every read, so adding to or removing from the returned
                // list does not change the entity.
                var collection = new List<RequirementContainsLink>();
                if (Instance == null) return collection;
                // Keeps only diagram edges whose subtype name marks them as
                // RequirementContainsLink, wrapping each in the same session.
                foreach (IAbstractDiagramEdge abstractdiagramedge in Instance.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementContainsLink"))
                    collection.Add(new RequirementContainsLink(RiaSession, abstractdiagramedge));
                return collection;
            }
        }
        /// <summary>
        /// Parent maps onto the entity's owner and only yields a Requirement when the owner has
        /// that subtype.
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
        public virtual Requirement Parent
        {
            get
            {
                if (Instance == null) return null;

                var instance = Instance.GetParentAs<IDomainElement>();
                if ((instance != null) && instance.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
                    return new Requirement(RiaSession, instance);

                return null;
            }
            set
            {
                if (Instance == null) return;

                if (value == null)
                    Instance.Parent = null;
                else
                {
                    // Same no-change check as the other setters, so reassigning the current parent
                    // leaves the entity untouched.
                    if (!(Instance.Parent?.Equals(value.Instance) ?? false))
                        Instance.Parent = value.Instance;
                }
            }
        }


        /// <summary>
        /// Each validator is called separately because invoking a multicast Func directly would
        /// return only the last result.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                var ret = string.Empty;
                foreach (var i in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ContainsReqRship, string>>())
                    ret += (string.IsNullOrEmpty(ret) ? "" : Environment.NewLine) + i(RiaSession, this);

                return ret;
            }
            // No registered validators means an empty string.
            return string.Empty;
        }

        /// <summary>
        /// The private setter swaps the shared chain reference with Interlocked.Exchange;
        /// Add/Remove methods are the only writers.
        /// </summary>
        public static Func<RiaSession, ContainsReqRship, string> ValidationMethod
        {
            get => _validationMethod;
            private set => System.Threading.Interlocked.Exchange(ref _validationMethod, value);
        }

        /// <summary>
        /// Note holds RTF text; NoteAsPlainText gives a plain-text form of it.
        /// </summary>
        [DomainElementInstanceProperty]
        [LargeTextFormat("RTF")]
        public string Note
        {
            get => (Instance != null) ? Instance.Note : null;
            set
            {
                if (Instance != null) (Instance).Note = value;
            }
        }
        /// <summary>
        /// Runs the shared update chain with the changed property name; the ReqIf setters call this
        /// after changing a value.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
                UpdatedMethod(RiaSession, this, propertyName);
        }

        /// <summary>
        /// Shared across all instances; null when no update handler is registered.
        /// </summary>
        static Action<RiaSession, ContainsReqRship, string> _updatedMethod;

        public static Action<RiaSession, ContainsReqRship, string> UpdatedMethod
        {
            get => _updatedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
        }
        /// <summary>
        /// Runs the shared delete chain with this wrapper and its session.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
                DeletedMethod(RiaSession, this);
        }
        static Action<RiaSession, ContainsReqRship> _deletedMethod;
        public static Action<RiaSession, ContainsReqRship> DeletedMethod
        {
            get => _deletedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
        }

        /// <summary>
        /// Adds a method to the validation method chain for this entity type.
        /// </summary>
        /// <param name="validationMethod">The validation method to add.</param>
        public static void AddValidationMethod(Func<RiaSession, ContainsReqRship, string> validationMethod)
        {
            // Delegate.Combine with a null chain yields just the new method, so the first
            // registration needs no special case.
            ValidationMethod = (Func<RiaSession, ContainsReqRship, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }
        /// <summary>
        /// Removes a method from the validation method chain for this entity type.
        /// </summary>
        /// <param name="validationMethod">The validation method to remove.</param>
        public static void RemoveValidationMethod(Func<RiaSession, ContainsReqRship, string> validationMethod)
        {
            // Delegate.Remove drops the last matching registration; removing the only one leaves
            // null, so Validate then returns an empty string.
            ValidationMethod = (Func<RiaSession, ContainsReqRship, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        /// <summary>
        /// Adds a method to the update check chain for this entity type.
        /// </summary>
        /// <param name="updatedMethod">The check method to add.</param>
        public static void AddUpdatedMethod(Action<RiaSession, ContainsReqRship, string> updatedMethod)
        {
            // Update handlers are called in the order they were added.
            UpdatedMethod = (Action<RiaSession, ContainsReqRship, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        /// <summary>
        /// Removes a method from the updated method chain for this entity type.
        /// </summary>
        /// <param name="updatedMethod">The check method to remove.</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, ContainsReqRship, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ContainsReqRship, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        /// <summary>
        /// Runs the shared save chain with this wrapper and its session.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
                SavedMethod(RiaSession, this);
        }

        static Action<RiaSession, ContainsReqRship> _savedMethod;
        
        public static Action<RiaSession, ContainsReqRship> SavedMethod
        {
            get => _savedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _savedMethod, value);
        }

        /// <summary>
        /// Adds a method to the saved method chain.
        /// </summary>
        /// <value>The saved method.</value>
        public static void AddSavedMethod(Action<RiaSession, ContainsReqRship> savedMethod)
        {
            // Combining onto a null chain yields just the new handler.
            SavedMethod = (Action<RiaSession, ContainsReqRship>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes a method from  the saved method chain.
        /// </summary>
        /// <param name="savedMethod">The saved method to remove.</param>
        public static void RemoveSavedMethod(Action<RiaSession, ContainsReqRship> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ContainsReqRship>)Delegate.Remove(SavedMethod, savedMethod);
        }
        /// <summary>
        /// Adds a method to the deleted method chain.
        /// </summary>
        /// <value>The deleted method.</value>
        public static void AddDeletedMethod(Action<RiaSession, ContainsReqRship> deletedMethod)
        {
            // Delete handlers run in registration order when EntityDeleted is called.
            DeletedMethod = (Action<RiaSession, ContainsReqRship>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes a method from  the deleted method chain.
        /// </summary>
        /// <param name="deletedMethod">The deleted method to remove.</param>
        public static void RemoveDeletedMethod(Action<RiaSession, ContainsReqRship> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ContainsReqRship>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        /// <summary>
        /// Stored as a named property row; the getter uses the first row named "ReqIfIdentifier"
        /// and returns "" when there is none or its value is null, so it never returns null.
        /// </summary>
        [DomainElementProperty]
        public string ReqIfIdentifier
        {
            get
            {
                var ret = "";
                var p = Instance.DomainDependencyProperties.FirstOrDefault<IDomainDependencyProperty>(prop => prop.PropertyName == "ReqIfIdentifier");
                if (p != null)
                {
                    if (p.ValueAsString != null)
                    {
                        ret = p.ValueAsString;
                    }
                }
                return ret;
            }
            set
            {
                var p = Instance.DomainDependencyProperties.FirstOrDefault<IDomainDependencyProperty>(prop => prop.PropertyName == "ReqIfIdentifier");
                // With no row yet, a new one is created and linked to Instance, and the update
                // chain and Touch always run, even when the value is null.
                if (p == null)
                {
                    p = new IDomainDependencyProperty();
                    p.PropertyName = "ReqIfIdentifier";
                    p.DomainDependency = Instance;
                    p.ValueAsString = value;
                    EntityUpdated("ReqIfIdentifier");
                    Instance.Touch();
                }
                else
                {
                    // An existing row is written, and listeners notified, only on a real change;
                    // setting "X" twice notifies once.
                    if (p.ValueAsString != value)
                    {
                        p.ValueAsString = value;
                        EntityUpdated("ReqIfIdentifier");
                        Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// Same storage scheme as ReqIfIdentifier under the row name "ReqIfAlternativeID".
        /// </summary>
        [DomainElementProperty]
        public string ReqIfAlternativeID
        {
            get
            {
                var ret = "";
                var p = Instance.DomainDependencyProperties.FirstOrDefault<IDomainDependencyProperty>(prop => prop.PropertyName == "ReqIfAlternativeID");
                if (p != null)
                {
                    if (p.ValueAsString != null)
                    {
                        ret = p.ValueAsString;
                    }
                }
                return ret;
            }
            set
            {
                var p = Instance.DomainDependencyProperties.FirstOrDefault<IDomainDependencyProperty>(prop => prop.PropertyName == "ReqIfAlternativeID");
                // First write creates the row and always notifies and touches.
                if (p == null)
                {
                    p = new IDomainDependencyProperty();
                    p.PropertyName = "ReqIfAlternativeID";
                    p.DomainDependency = Instance;
                    p.ValueAsString = value;
                    EntityUpdated("ReqIfAlternativeID");
                    Instance.Touch();
                }
                else
                {
                    // Unchanged values cause no notification and no Touch.
                    if (p.ValueAsString != value)
                    {
                        p.ValueAsString = value;
                        EntityUpdated("ReqIfAlternativeID");
                        Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// Shared chain run by EntityLifecycleUpdated; null when empty.
        /// </summary>
        static Action<RiaSession, ContainsReqRship> _entityLifecycleUpdatedMethod;
        public static Action<RiaSession, ContainsReqRship> EntityLifecycleUpdatedMethod
        {
            get => _entityLifecycleUpdatedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
        }

        /// <summary>
        /// Adds a method to the Entitylifecycle updated method chain.
        /// </summary>
        /// <value>The Entitylifecycle updated method.</value>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ContainsReqRship> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ContainsReqRship>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Removes a method from  the Entitylifecycle updated method chain.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The Entitylifecycle updated method to remove.</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ContainsReqRship> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ContainsReqRship>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        /// <summary>
        /// Passes no property name, unlike EntityUpdated.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
                EntityLifecycleUpdatedMethod(RiaSession, this);
        }
        /// <summary>
        /// Same handlers as EntityUpdated; the chain is read once by the null-conditional call.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

        /// <summary>
        /// Read-only and marked NoAccess for queries; null when there is no wrapped entity.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public string NoteAsPlainText
        {
            get => (Instance != null) ? Instance.NoteAsPlainText : null;
        }
        #endregion Declarations
    }
}
