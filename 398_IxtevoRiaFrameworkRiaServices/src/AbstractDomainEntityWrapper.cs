namespace Ixtevo.RiaFramework.RiaServices
{
    /// <summary>
    /// Base of the generated wrapper classes. A wrapper gives a generic entity (its instance) the
    /// shape of a domain type; the persistence layer calls the lifecycle members below through
    /// DomainEntityWrapperService when the wrapped entity is validated, saved, updated or deleted,
    /// and each wrapper hands them on to the hooks its extensions registered.
    /// </summary>
    public abstract class AbstractDomainEntityWrapper : IDomainEntityWrapper
    {
        /// <summary>
        /// The role name under which the diagram children of a wrapper are filtered.
        /// </summary>
        public const string DiagramChildWrappers = "DiagramChildWrappers";

        public abstract object GetInstance();

        public abstract bool IsEntityTransient { get; }

        public abstract bool IsEntityPersistent { get; }

        public abstract bool IsEntityDeleted { get; }

        /// <summary>
        /// The messages of all validation hooks; empty when the entity is valid.
        /// </summary>
        public abstract string Validate();

        public abstract void EntityUpdated(string propertyName);

        public abstract void EntitySaved();

        public abstract void EntityDeleted();

        public abstract void EntityLifecycleUpdated();

        public abstract void InvokeUpdatedMethods(string propertyName);
    }

    /// <summary>
    /// Base of the generated revision wrapper classes: a read view of a revision entity in the
    /// shape of a domain type.
    /// </summary>
    public abstract class AbstractDomainEntityWrapperRevision : IDomainEntityWrapper
    {
        /// <summary>
        /// The role name under which the diagram children of a revision wrapper are filtered.
        /// </summary>
        public const string DiagramChildWrappers = AbstractDomainEntityWrapper.DiagramChildWrappers;

        public abstract object GetInstance();
    }
}
