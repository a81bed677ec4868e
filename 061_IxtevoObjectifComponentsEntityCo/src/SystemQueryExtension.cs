namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using NHibernate.Criterion;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;

    /// <summary>
    /// Project-scoped queries that load entities by prefix match on HierarchicalOwnerId.
    /// </summary>
    public static class SystemQueryExtension
    {
        /// <summary>
        /// Returns all <see cref="QueryType"/> instances contained in this <see cref="Project"/>.
        /// </summary>
        /// <param name="system"> Instance of <see cref="Project"/>. </param>
        /// <param name="session"> The <see cref="RiaSession"/>. </param>
        /// <returns> A enumeration of <see cref="QueryType"/> instances contained in this <see cref="Project"/>. </returns>
        public static IEnumerable<QueryType> GetAllQueryTypes(
                this Project system,
                RiaSession session)
        {
            if (system == null)
            {
                throw new ArgumentNullException("system");
            }

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            NHibernate.ICriteria criteria = session.GetNHibernateSession().CreateCriteria(typeof(QueryType));
            // A LIKE on the project's id plus "%" matches every entity whose hierarchical id
            // starts with it, so nested owners are included; an id of "P1" would also match one
            // starting with "P10".
            criteria.Add(Restrictions.Like("HierarchicalOwnerId", string.Format("{0}%", system.HierarchicalOwnerId)));

            // create result list and return it
            return criteria.List<QueryType>();
        }

        /// <summary>
        /// Returns all <see cref="QueryType"/> instances contained in this <see cref="Project"/> and that match the <paramref name="predicate"/> condition.
        /// </summary>
        /// <param name="system"> Instance of <see cref="Project"/>. </param>
        /// <param name="session"> The <see cref="RiaSession"/>. </param>
        /// <param name="predicate"> A function to test each element for a condition. </param>
        /// <returns> A enumeration of <see cref="QueryType"/> instances contained in this <see cref="Project"/> and that match the <paramref name="predicate"/> condition. </returns>
        public static IEnumerable<QueryType> GetQueryTypes(
                this Project system,
                RiaSession session,
                Func<QueryType, bool> predicate)
        {
            // The predicate runs in memory after the full project list has been loaded, not in the
            // database.
            return GetAllQueryTypes(system, session).Where(predicate);
        }

        /// <summary>
        /// Returns all <see cref="QueryInstance"/> instances contained in this <see cref="Project"/>.
        /// </summary>
        /// <param name="system"> Instance of <see cref="Project"/>. </param>
        /// <param name="session"> The <see cref="RiaSession"/>. </param>
        /// <returns> A enumeration of <see cref="QueryInstance"/> instances contained in this <see cref="Project"/>. </returns>
        public static IEnumerable<QueryInstance> GetAllQueryInstances(
                this Project system,
                RiaSession session)
        {
            if (system == null)
            {
                throw new ArgumentNullException("system");
            }

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            NHibernate.ICriteria criteria = session.GetNHibernateSession().CreateCriteria(typeof(QueryInstance));
            criteria.Add(Restrictions.Like("HierarchicalOwnerId", string.Format("{0}%", system.HierarchicalOwnerId)));

            // create result list and return it
            return criteria.List<QueryInstance>();
        }

        /// <summary>
        /// Returns every hierarchical query whose HierarchicalOwnerId starts with the project's own
        /// id.
        /// </summary>
        public static IEnumerable<HierarchicalQuery> GetAllHierarchicalQueries(
                this Project project,
                RiaSession session)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            NHibernate.ICriteria criteria = session.GetNHibernateSession().CreateCriteria(typeof(HierarchicalQuery));
            criteria.Add(Restrictions.Like("HierarchicalOwnerId", string.Format("{0}%", project.HierarchicalOwnerId)));

            // create result list and return it
            return criteria.List<HierarchicalQuery>();
        }

        public static IEnumerable<HierarchicalQuery> GetHierarchicalQueries(
                                this Project system,
                                RiaSession session,
                                Func<HierarchicalQuery, bool> predicate)
        {
            return GetAllHierarchicalQueries(system, session).Where(predicate);
        }

        /// <summary>
        /// Main query instances are those with no master instance; the filter runs in memory over
        /// all instances of the project.
        /// </summary>
        public static IEnumerable<QueryInstance> GetAllMainQueryInstances(
            this Project system,
            RiaSession session)
        {
            return GetQueryInstances(
                system,
                session,
                qi => qi.MasterQueryInstance == null);
        }

        /// <summary>
        /// Returns all <see cref="QueryInstance"/> instances contained in this <see cref="Project"/> and that match the <paramref name="predicate"/> condition.
        /// </summary>
        /// <param name="system"> Instance of <see cref="Project"/>. </param>
        /// <param name="session"> The <see cref="RiaSession"/>. </param>
        /// <param name="predicate"> A function to test each element for a condition. </param>
        /// <returns> A enumeration of <see cref="QueryInstance"/> instances contained in this <see cref="Project"/> and that match the <paramref name="predicate"/> condition. </returns>
        public static IEnumerable<QueryInstance> GetQueryInstances(
                this Project system,
                RiaSession session,
                Func<QueryInstance, bool> predicate)
        {
            return GetAllQueryInstances(system, session).Where(predicate);
        }

        /// <summary>
        /// Returns all <see cref="QueryInstanceReference"/> instances contained in this <see cref="Project"/>.
        /// </summary>
        /// <param name="system"> Instance of <see cref="Project"/>. </param>
        /// <param name="session"> The <see cref="RiaSession"/>. </param>
        /// <returns> A enumeration of <see cref="QueryInstanceReference"/> instances contained in this <see cref="Project"/>. </returns>
        public static IEnumerable<QueryInstanceReference> GetAllQueryInstanceReferences(
                this Project system,
                RiaSession session)
        {
            if (system == null)
            {
                throw new ArgumentNullException("system");
            }

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            NHibernate.ICriteria criteria = session.GetNHibernateSession().CreateCriteria(typeof(QueryInstanceReference));
            criteria.Add(Restrictions.Like("HierarchicalOwnerId", string.Format("{0}%", system.HierarchicalOwnerId)));

            // create result list and return it
            return criteria.List<QueryInstanceReference>();
        }

        /// <summary>
        /// Returns all <see cref="QueryInstanceReference"/> instances contained in this <see cref="Project"/> and that match the <paramref name="predicate"/> condition.
        /// </summary>
        /// <param name="system"> Instance of <see cref="Project"/>. </param>
        /// <param name="session"> The <see cref="RiaSession"/>. </param>
        /// <param name="predicate"> A function to test each element for a condition. </param>
        /// <returns> A enumeration of <see cref="QueryInstanceReference"/> instances contained in this <see cref="Project"/> and that match the <paramref name="predicate"/> condition. </returns>
        public static IEnumerable<QueryInstanceReference> GetQueryInstanceReferences(
                this Project system,
                RiaSession session,
                Func<QueryInstanceReference, bool> predicate)
        {
            return GetAllQueryInstanceReferences(system, session).Where(predicate);
        }
    }
}
