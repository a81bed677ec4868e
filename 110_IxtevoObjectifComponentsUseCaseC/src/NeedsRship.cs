/*
 * Wraps an IDomainDependency entity and presents it as a NeedsRship. Scalar properties pass
 * straight through to the wrapped instance. The typed relation properties (Persona, ParentPersona,
 * Requirement, NeedsLinks) read the entity's client, parent, server and diagram-element links,
 * keep only those whose SubtypeName matches a given wrapper class name, and wrap each match in a
 * new wrapper object. The lifecycle overrides (Validate, EntityUpdated, EntityDeleted,
 * EntitySaved, EntityLifecycleUpdated) call static multicast delegates that every instance shares,
 * and these are registered through the Add/Remove methods. An instance is built either around an
 * existing entity, which EntityService unproxies first, or around a new entity stamped with this
 * class's full name as its subtype.
 */
#pragma warning disable CS1591
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Threading;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    [DomainEntityWrapper(typeof(IDomainDependency))]
    public class NeedsRship : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Static, so one combined validator chain serves every NeedsRship in the process. It stays
        /// null until AddValidationMethod is first called.
        /// </summary>
        private static Func<RiaSession, NeedsRship, string> _validationMethod;

        private static Action<RiaSession, NeedsRship, string> _updatedMethod;
        private static Action<RiaSession, NeedsRship> _deletedMethod;
        private static Action<RiaSession, NeedsRship> _savedMethod;

        /// <summary>
        /// Called only from EntityLifecycleUpdated, and set only through the Add/Remove pair for
        /// it.
        /// </summary>
        private static Action<RiaSession, NeedsRship> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Passed to every registered hook and to each related wrapper that this class creates.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        public IDomainDependency Instance { get; private set; }

        public override object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        /// Reads the instance with no null check, unlike Id and Version, so it depends on Instance
        /// being set.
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

        /// <summary>
        /// Gives 0 when there is no instance, so callers cannot tell that case apart from an entity
        /// whose Id is 0.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                if (this.Instance == null)
                {
                    return default(long);
                }

                return this.Instance.Id;
            }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                if (this.Instance == null)
                {
                    return default(long);
                }

                return this.Instance.Version;
            }
        }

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
        /// The collection is read-only, so changes go through AddItemToAllProperties and
        /// RemoveItemFromAllProperties, which forward to the entity.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }


        public void AddItemToAllProperties(IProperty item)
        {
            this.Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item)
        {
            this.Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Both arguments are required and a null in either throws before any state is stored.
        /// </summary>
        public NeedsRship(RiaSession session, IDomainDependency instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            this.RiaSession = session;
            // Stores the unproxied entity, so Instance and the Equals comparisons in the relation
            // setters work on the underlying object.
            this.Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
        }

        public NeedsRship(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            this.RiaSession = session;
            // Creates a new entity, and the subtype string marks it as this wrapper kind, the same
            // sort of name the relation getters compare against.
            this.Instance = new IDomainDependency();
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsRship";
        }

        [Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona")]
        public virtual Persona Persona
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }

                // The client element counts as a Persona only by its SubtypeName. For example, a
                // client whose subtype names a different wrapper returns null here even though it
                // exists.
                IDomainElement e = this.Instance.GetClientElementAs<IDomainElement>();
                if (e != null && e.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona")
                {
                    return new Persona(RiaSession, e);
                }
                return null;
            }

            set
            {
                if (this.Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    this.Instance.ClientElement = null;
                    return;
                }

                // Writes ClientElement only when it is empty or holds a different entity, so
                // setting the same persona again leaves the entity untouched.
                if (this.Instance.ClientElement == null || !this.Instance.ClientElement.Equals(value.Instance))
                {
                    this.Instance.ClientElement = value.Instance;
                }
            }
        }

        [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsLink")]
        public virtual IList<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsLink> NeedsLinks
        {
            get
            {
                // A fresh list is built on each read, so adding to or removing from it does not
                // change the entity's diagram elements.
                IList<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsLink> retList = new List<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsLink>();
                if (this.Instance == null)
                {
                    return retList;
                }

                // Keeps only diagram edges whose subtype names NeedsLink. Other edges and non-edge
                // diagram elements are skipped.
                foreach (IAbstractDiagramEdge item in this.Instance.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsLink"))
                {
                    retList.Add(new Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.NeedsLink(this.RiaSession, item));
                }

                return retList;
            }
        }

        /// <summary>
        /// Runs each registered validator in order and joins the results, putting a newline before
        /// every result after the text so far is non-empty. For example, results "A" then "B" give
        /// "A", newline, "B"; results "" then "B" give just "B"; results "A" then "" give "A"
        /// followed by a trailing newline.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string message = string.Empty;
                foreach (Func<RiaSession, NeedsRship, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, NeedsRship, string>>())
                {
                    message = message + (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + validationMethod(this.RiaSession, this);
                }

                return message;
            }

            return string.Empty;
        }

        public static Func<RiaSession, NeedsRship, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Private, so the chain changes only through AddValidationMethod and
            // RemoveValidationMethod. Interlocked.Exchange makes the swap of the field reference
            // atomic.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona")]
        public virtual Persona ParentPersona
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }

                // Uses the entity's parent, which the attribute above maps to Owner, and keeps it
                // only when its subtype is Persona.
                IDomainElement e = this.Instance.GetParentAs<IDomainElement>();
                if (e != null && e.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona")
                {
                    return new Persona(RiaSession, e);
                }
                return null;
            }

            set
            {
                if (this.Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    this.Instance.Parent = null;
                    return;
                }

                // As with Persona, Parent is written only when it is empty or differs from the new
                // persona's entity.
                if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance))
                {
                    this.Instance.Parent = value.Instance;
                }
            }
        }

        /// <summary>
        /// Typed as the general IDomainEntityWrapper. The concrete Requirement wrapper is obtained
        /// from EntityService by its class name rather than constructed here.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
        public virtual IDomainEntityWrapper Requirement
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                IDomainElement e = this.Instance.GetServerElementAs<IDomainElement>();
                if (e != null && e.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
                {
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement", e);
                }
                return null;
            }

            set
            {
                if (this.Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }

                // If the wrapper's instance is not an IDomainElement, the cast yields null and
                // ServerElement is cleared rather than left alone.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.GetInstance() as IDomainElement))
                {
                    this.Instance.ServerElement = value.GetInstance() as IDomainElement;
                }
            }
        }


        /// <summary>
        /// Holds RTF text per its attribute. The getter returns null and the setter does nothing
        /// when there is no instance.
        /// </summary>
        [DomainElementInstanceProperty]
        [LargeTextFormat("RTF")]
        public string Note
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                return this.Instance.Note;
            }

            set
            {
                if (this.Instance != null)
                {
                    this.Instance.Note = value;
                }
            }
        }

        /// <summary>
        /// Passes the changed property's name through to every registered update hook in one
        /// multicast call.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, NeedsRship, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Does nothing when no delete hook has been registered.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(this.RiaSession, this);
            }
        }

        public static Action<RiaSession, NeedsRship> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Delegate.Combine with a null chain yields just the new delegate. Adding the same
        /// delegate twice makes it run twice, and its results appear twice in the Validate message.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, NeedsRship, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, NeedsRship, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove takes out the last matching occurrence only. Removing a delegate that
        /// was never added leaves the chain unchanged.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, NeedsRship, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, NeedsRship, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        public static void AddUpdatedMethod(Action<RiaSession, NeedsRship, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, NeedsRship, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, NeedsRship, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, NeedsRship, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Forwards to the shared save hooks with this instance's session.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(this.RiaSession, this);
            }
        }

        public static Action<RiaSession, NeedsRship> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Affects every NeedsRship instance, since the hook chain is static.
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, NeedsRship> savedMethod)
        {
            SavedMethod = (Action<RiaSession, NeedsRship>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, NeedsRship> savedMethod)
        {
            SavedMethod = (Action<RiaSession, NeedsRship>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public static void AddDeletedMethod(Action<RiaSession, NeedsRship> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, NeedsRship>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, NeedsRship> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, NeedsRship>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        public static Action<RiaSession, NeedsRship> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }


        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, NeedsRship> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, NeedsRship>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, NeedsRship> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, NeedsRship>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Runs the lifecycle chain only when at least one hook is registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// Has the same effect as EntityUpdated, written with a null-conditional call instead of an
        /// explicit check.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }

        /// <summary>
        /// Read-only plain-text form of Note taken from the entity. The attribute marks it with the
        /// NoAccess query restriction, and it is null when there is no instance.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public string NoteAsPlainText
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                return this.Instance.NoteAsPlainText;
            }
        }

    }
}
#pragma warning restore CS1591
