/*
 * Wraps one IDomainDependency entity as a mail-derived requirement relationship. It exposes the
 * entity's lifecycle flags, name, stereotype and properties, and its three ends: an owning
 * Requirement, a client Requirement and a server Mail. A wrapper either creates a fresh entity
 * stamped with this class's full name as SubtypeName, or adopts an existing one passed through
 * EntityService.UnproxyEntity with the session. Lifecycle callbacks from the base class fan out to
 * static delegate chains, so a handler registered once applies to every wrapper of this type.
 * RequirementEntityWrappersMailExt filters on that same SubtypeName string when it rebuilds these
 * wrappers from a Mail.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;

    [DomainEntityWrapper(typeof(IDomainDependency))]
    public class MailDerivedReqRshp : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Both constructors set this session, and it is then handed to every hook and to each
        /// Requirement wrapper that the relationship getters build.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        #region IWrapper

        /// <summary>
        /// The wrapped entity. The members below read and write through it, so the wrapper keeps no
        /// entity state of its own.
        /// </summary>
        public IDomainDependency Instance { get; private set; }

        public override object GetInstance()
        {
            return this.Instance;
        }
        #endregion
        #region DomainEntityWrapper

        public override bool IsEntityTransient
        {
            get { return this.Instance.IsEntityTransient; }
        }

        public override bool IsEntityPersistent
        {
            get { return this.Instance.IsEntityPersistent; }
        }

        public override bool IsEntityDeleted
        {
            get { return this.Instance.IsEntityDeleted; }
        }

        [DomainElementInstanceProperty]

        public long Id
        {
            // Returns 0 instead of throwing when no entity is wrapped, and Version below follows
            // the same rule.
            get { return this.Instance != null ? this.Instance.Id : 0; }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get { return this.Instance != null ? this.Instance.Version : 0; }
        }

        /// <summary>
        /// Returns an empty string when no validator is registered. Otherwise it returns the
        /// messages of all validators in registration order.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                var result = string.Empty;
                // Each validator is called on its own because invoking a multicast Func directly
                // would return only the last handler's string.
                foreach (var item in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, MailDerivedReqRshp, string>>())
                {
                    // The messages are joined with a line break between them.
                    result += (string.IsNullOrEmpty(result) ? String.Empty : Environment.NewLine) + item(this.RiaSession, this);
                }
                // For validators returning "A" then "B", the result is "A", a line break, then
                // "B". If the first returns "", the break is skipped and the result is just "B",
                // because the result is still empty when the second message is appended.
                return result;
            }
            return string.Empty;
        }

        /// <summary>
        /// Because this is static, one chain serves every MailDerivedReqRshp. The private setter
        /// means the chain changes only through AddValidationMethod and RemoveValidationMethod.
        /// </summary>
        public static Func<RiaSession, MailDerivedReqRshp, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Publishes the new chain with Interlocked.Exchange, which swaps the field's
                // reference as one atomic write.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        public static void AddValidationMethod(Func<RiaSession, MailDerivedReqRshp, string> validationMethod)
        {
            // Delegate.Combine builds a new chain with the handler appended and treats a null
            // chain as empty, so the first registration just stores the handler.
            ValidationMethod = (Func<RiaSession, MailDerivedReqRshp, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<RiaSession, MailDerivedReqRshp, string> validationMethod)
        {
            // Delegate.Remove drops the last matching occurrence of the handler. Removing the only
            // handler leaves null, which Validate treats as no validators, and removing a handler
            // that was never added leaves the chain as it was.
            ValidationMethod = (Func<RiaSession, MailDerivedReqRshp, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        private static Func<RiaSession, MailDerivedReqRshp, string> _validationMethod;

        /// <summary>
        /// Runs every registered update handler with the changed property's name, and does nothing
        /// when none is registered.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// InvokeUpdatedMethods near the end of the class raises this same static chain.
        /// </summary>
        public static Action<RiaSession, MailDerivedReqRshp, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        public static void AddUpdatedMethod(Action<RiaSession, MailDerivedReqRshp, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, MailDerivedReqRshp, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, MailDerivedReqRshp, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, MailDerivedReqRshp, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        private static Action<RiaSession, MailDerivedReqRshp, string> _updatedMethod;

        /// <summary>
        /// A plain multicast invoke is enough here, unlike in Validate, because the Action returns
        /// nothing; the handlers run in registration order.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(this.RiaSession, this);
            }
        }

        public static Action<RiaSession, MailDerivedReqRshp> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        public static void AddSavedMethod(Action<RiaSession, MailDerivedReqRshp> savedMethod)
        {
            SavedMethod = (Action<RiaSession, MailDerivedReqRshp>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, MailDerivedReqRshp> savedMethod)
        {
            SavedMethod = (Action<RiaSession, MailDerivedReqRshp>)Delegate.Remove(SavedMethod, savedMethod);
        }

        private static Action<RiaSession, MailDerivedReqRshp> _savedMethod;

        /// <summary>
        /// Follows the same pattern as EntitySaved, but raises the deleted chain.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(this.RiaSession, this);
            }
        }

        public static Action<RiaSession, MailDerivedReqRshp> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        public static void AddDeletedMethod(Action<RiaSession, MailDerivedReqRshp> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, MailDerivedReqRshp>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, MailDerivedReqRshp> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, MailDerivedReqRshp>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        private static Action<RiaSession, MailDerivedReqRshp> _deletedMethod;
        /// <summary>
        /// Uses the same static chain pattern as the hooks above, and EntityLifecycleUpdated below
        /// raises it.
        /// </summary>
        public static Action<RiaSession, MailDerivedReqRshp> EntityLifecycleUpdatedMethod
        {
            get
            {
                return _entityLifecycleUpdatedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, MailDerivedReqRshp> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, MailDerivedReqRshp>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, MailDerivedReqRshp> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, MailDerivedReqRshp>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        private static Action<RiaSession, MailDerivedReqRshp> _entityLifecycleUpdatedMethod;

        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }

        #endregion
        #region IElement

        [DomainElementInstanceProperty]
        public string Name
        {
            // Reads and writes the entity directly with no null check, unlike Id and Version.
            get { return Instance.Name; }

            set { Instance.Name = value; }
        }

        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return Instance.StereoType; }

            set { Instance.StereoType = value; }
        }

        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            // Returns the entity's read-only view. Changes go through the two methods below, which
            // forward to the entity.
            get { return Instance.AllProperties; }
        }

        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        #endregion
        #region DomainDependency
        #region Constructors

        /// <summary>
        /// Creates a new entity and stamps SubtypeName with this class's full name, which
        /// GetMailDerivedReqRshps compares against to recognise these dependencies.
        /// </summary>
        public MailDerivedReqRshp(RiaSession session)
        {
            // A null session throws ArgumentNullException before any entity is created.
            if (session == null) throw new System.ArgumentNullException("session");

            this.RiaSession = session;
            this.Instance = new IDomainDependency();
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.MailDerivedReqRshp";
        }

        public MailDerivedReqRshp(RiaSession session, IDomainDependency instance)
        {
            if (session == null) throw new System.ArgumentNullException("session");
            if (instance == null) throw new System.ArgumentNullException("instance");

            this.RiaSession = session;
            // Unlike the other constructor, this one leaves SubtypeName as the existing entity has
            // it, and it does not check it either.
            this.Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
        }
        #endregion
        #region AbstractDomainRelationship
        #region Targets

        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
        public virtual Requirement ParentRequirement
        {
            get
            {
                if (Instance == null) return null;

                // Keeps the parent only if its SubtypeName marks it as a Requirement, so any other
                // owner, or no owner, yields null. Each read builds a new Requirement wrapper, so
                // two reads give two distinct objects.
                var instance = Instance.GetParentAs<IDomainElement>();
                return instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement" ? new Requirement(this.RiaSession, instance) : null;
            }

            set
            {
                // With no wrapped entity, the assignment is ignored without error.
                if (Instance == null) return;

                if (value == null)
                {
                    Instance.Parent = null;
                }
                else
                {
                    // Assigns only when the current parent differs from the requirement's entity,
                    // so setting the same value again leaves Parent untouched. The comparison is
                    // against the wrapped entity, not the wrapper.
                    if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                    {
                        Instance.Parent = value.Instance;
                    }
                }
            }
        }

        [Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
        public virtual Requirement Requirement
        {
            get
            {
                if (Instance == null) return null;

                // Applies the same Requirement subtype check as ParentRequirement, here to the
                // client end.
                var instance = Instance.GetClientElementAs<IDomainElement>();
                return instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement" ? new Requirement(this.RiaSession, instance) : null;
            }

            set
            {
                if (Instance == null) return;

                if (value == null)
                {
                    Instance.ClientElement = null;
                }
                else
                {
                    if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.Instance))
                    {
                        Instance.ClientElement = value.Instance;
                    }
                }
            }
        }

        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual Mail Mail
        {
            get
            {
                if (Instance == null) return null;

                // The server end is a Mail entity and is returned as it is, with no wrapper and no
                // subtype check.
                return Instance.GetServerElementAs<Mail>();
            }

            set
            {
                if (Instance == null) return;

                if (value == null)
                {
                    Instance.ServerElement = null;
                }
                else
                {
                    // Compares against the Mail itself, because this end holds the entity rather
                    // than a wrapper.
                    if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value))
                    {
                        Instance.ServerElement = value;
                    }
                }
            }
        }
        #endregion
        #endregion
        #endregion
        #region InvokeUpdatedMethods

        /// <summary>
        /// Raises the same UpdatedMethod chain as EntityUpdated. The null-conditional call makes it
        /// a no-op when no handler is registered.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

        #endregion
    }
}
