/*
 * Queries all entities of one type whose named property equals a given entity. It then passes each
 * result to a caller-supplied action, which decides what to change on it.
 */
using System;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// Extension methods for entities implementing the <see cref="ILifecycle"/> interface, i.e. all NHibernate Entity Classes.
    /// </summary>
    public static class ILifecycleExtensions
    {
        /// <summary>
        /// Throws for a null session or a null action before checking anything else. A null
        /// referenced entity or a blank property name returns without querying. The name is used as
        /// a criteria path, so it must name a mapped property of TReferencingEntity.
        /// </summary>
        public static void ResetReferences<TReferencedEntity, TReferencingEntity>(this TReferencedEntity referencedEntity, ISession session, string foreignKeyPropertyName, Action<TReferencingEntity> resetRefenceAction) where TReferencedEntity : class, ILifecycle where TReferencingEntity : class, ILifecycle
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            if (resetRefenceAction == null)
            {
                throw new ArgumentNullException(nameof(resetRefenceAction));
            }

            if (referencedEntity == null)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(foreignKeyPropertyName))
            {
                return;
            }
            // List runs the query and loads every match before the first call to the action. An
            // entity with no referencing rows therefore invokes nothing.
            var referencingEntities = session.CreateCriteria<TReferencingEntity>()
                .Add(Restrictions.Eq(foreignKeyPropertyName, referencedEntity))
                .List<TReferencingEntity>();
            foreach(var referencingEntity in referencingEntities)
            {
                resetRefenceAction.Invoke(referencingEntity);
            }
        }
    }
}
