using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator
{
    /// <summary>
    /// Helper methods for entities. Contains methods for easier change-tracking on entity collection
    /// </summary>
    public class EntityHelper
    {
        /// <summary>
        /// Gets an entity from the entityList by a predicate. 
        /// If no entity is found in the entityList an object will be created instead.
        /// 
        /// Found entities will be removed from the list.
        /// </summary>
        /// <typeparam name="T">Type of the entity</typeparam>
        /// <param name="entityList">List containing entities</param>
        /// <param name="predicate">Predicate to find the entity to use</param>
        /// <returns>Found entity or a new Object</returns>
        internal static T GetOrCreateEntity<T>(List<T> entityList,
            Func<T, bool> predicate)
            where T : new()
        {
            // Only the first match is taken; later matches stay in the list.
            var entity = entityList.FirstOrDefault(predicate);
            if (entity == null)
            {
                // A new T() is only returned, never added to the list or a session, so the caller
                // must attach it.
                entity = new T();
            }
            else
            {
                // Removing the match means a second call cannot hand out the same entity, and
                // whatever remains in the list afterwards was never matched.
                entityList.Remove(entity);
            }
            return entity;
        }

        /// <summary>
        /// Gets an entity from the database by its Uuid from the given session.
        /// </summary>
        /// <typeparam name="T">Type of the entity</typeparam>
        /// <param name="session">NHibernate session to fetch the entity.</param>
        /// <param name="uuidColumnName">name of the column that holds the Uuid</param>
        /// <param name="uuid">Uuid to filter the fetch</param>
        /// <returns>The found entity or the default value if none is found</returns>
        internal static T GetEntity<T>(
            NHibernateSession session,
            string uuidColumnName,
            Guid uuid)
            where T : new()
        {
            var entityCriteria = session.NHibernateISession.CreateCriteria(typeof(T));
            // uuidColumnName is matched as a mapped property name in the criteria, not a raw
            // column name.
            entityCriteria.Add(Restrictions.Eq(uuidColumnName, uuid));
            // UniqueResult returns null when nothing matches and throws if more than one row
            // matches the Uuid.
            return entityCriteria.UniqueResult<T>();
        }
    }
}
