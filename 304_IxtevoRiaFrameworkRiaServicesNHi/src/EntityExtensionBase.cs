/*
 * Base class for per-entity extensions that hook validation, delete, save, property update and
 * lifecycle update callbacks into an entity type. A subclass returns a flag set from
 * GetExtensionType. For each flag present, SetExtensionDelegates uses reflection to register a
 * delegate with the matching static Add method on TEntity. The validation, delete, save and update
 * delegates pass through private wrappers that check the session's switches from
 * ISessionExtensions before calling the overridable On hooks; the lifecycle delegate calls its
 * hook directly. Hooks do nothing by default and OnValidate returns an empty string.
 */
namespace Ixtevo.RiaFramework.RiaServicesNHibernate
{
    using System;
    using System.Reflection;

    using NHibernate;

    using Ixtevo.RiaFramework.RiaServices;

    public abstract class EntityExtensionBase<TEntity> : IEntityExtension
        where TEntity : class
    {
        public abstract EntityExtensionType GetExtensionType();

        public void SetExtensionDelegates()
        {
            var extensionType = this.GetExtensionType();

            Type entityType = typeof(TEntity);
            // Flags are tested independently: with Validation | SaveEntity only the first and
            // third registrations run.
            if ((extensionType & EntityExtensionType.Validation) == EntityExtensionType.Validation)
            {
                var t = GetExtensionMethodInfo(entityType, "AddValidationMethod");
                // Invoke with a null target requires the Add method to be static; for an instance
                // method Invoke would throw.
                t.Invoke(null, new object[] { new Func<TEntity, ISession, string>(this.OnValidateInternal) });
            }
            if ((extensionType & EntityExtensionType.DeleteEntity) == EntityExtensionType.DeleteEntity)
            {
                var t = GetExtensionMethodInfo(entityType, "AddDeletedMethod");
                t.Invoke(null, new object[] { new Action<ISession, TEntity>(this.OnDeleteInternal) });
            }
            if ((extensionType & EntityExtensionType.SaveEntity) == EntityExtensionType.SaveEntity)
            {
                var t = GetExtensionMethodInfo(entityType, "AddSavedMethod");
                t.Invoke(null, new object[] { new Action<ISession, TEntity>(this.OnSaveInternal) });
            }
            if ((extensionType & EntityExtensionType.UpdateEntityProperty) == EntityExtensionType.UpdateEntityProperty)
            {
                var t = GetExtensionMethodInfo(entityType, "AddUpdatedMethod");
                t.Invoke(null, new object[] { new Action<ISession, TEntity, string>(this.OnUpdateInternal) });
            }
            if ((extensionType & EntityExtensionType.EntityLifecycleUpdated) == EntityExtensionType.EntityLifecycleUpdated)
            {
                // Unlike the other flags, an entity type without this method is skipped instead of
                // raising an exception.
                var t = entityType.GetMethod("AddEntityLifecycleUpdatedMethod");
                if (t != null)
                {
                    t.Invoke(null, new object[] { new Action<ISession, TEntity>(this.OnEntityLifecycleUpdated) });
                }
            }
        }

        #region private methods

        private static MethodInfo GetExtensionMethodInfo(Type entityType, string methodName)
        {
            // Type.GetMethod(string) finds public methods only and throws AmbiguousMatchException
            // if the name is overloaded.
            MethodInfo methodInfo = entityType.GetMethod(methodName);
            if (methodInfo == null)
            {
                throw new Exception(string.Format("Could not find {0} on EntityType '{1}'", methodName, entityType.Name));
            }
            return methodInfo;
        }

        /// <summary>
        /// The parameter order (entity, session) must match Func&lt;TEntity, ISession, string&gt;;
        /// the action delegates take the session first.
        /// </summary>
        private string OnValidateInternal(TEntity entity, ISession session)
        {
            // A null session counts as enabled, so validation still runs when the entity is
            // handled without a session.
            if (session.IsValidationEnabled())
            {
                return this.OnValidate(session, entity);
            }
            return string.Empty;
        }

        private void OnDeleteInternal(ISession session, TEntity entity)
        {
            if (session.IsEntityDeletedEnabled())
            {
                this.OnDelete(session, entity);
            }
        }

        private void OnSaveInternal(ISession session, TEntity entity)
        {
            if (session.IsEntitySavedEnabled())
            {
                this.OnSave(session, entity);
            }
        }

        private void OnUpdateInternal(ISession session, TEntity entity, string propertyName)
        {
            if (session.IsEntityUpdatedEnabled())
            {
                this.OnUpdate(session, entity, propertyName);
            }
        }

        #endregion // private methods

        #region public methods

        public virtual string OnValidate(ISession session, TEntity entity)
        {
            return string.Empty;
        }

        public virtual void OnDelete(ISession session, TEntity entity)
        {
        }

        public virtual void OnSave(ISession session, TEntity entity)
        {
        }

        public virtual void OnUpdate(ISession session, TEntity entity, string propertyName)
        {
        }

        public virtual void OnEntityLifecycleUpdated(ISession session, TEntity entity)
        {
        }

        #endregion // public methods
    }
}
