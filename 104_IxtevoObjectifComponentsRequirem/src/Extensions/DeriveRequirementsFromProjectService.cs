/*
 * Finds the query instances under a project that can act as sources for deriving requirements, and
 * resolves source elements from GUID strings. The static constructor builds the SQL text once and
 * stores it in SqlQueryForAvailableQueries. GetSourceQueriesForRequirementDerivation runs that SQL
 * to get matching ids, then loads the QueryInstance entities through NHibernate criteria in
 * batches. GetSourceElementForRequirementDerivation returns the type's default rather than
 * throwing when the string is not a GUID or the lookup fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Extensions
{
    public static class DeriveRequirementsFromProjectService
    {
        /// <summary>
        /// The query selects QueryInstance ids whose element lies under the owner prefix, whose
        /// direct owner is an IPackage and whose query type has Requirement as its context element.
        /// It excludes any query nested under a Pattern within the same prefix and sorts the ids by
        /// element name.
        /// </summary>
        static DeriveRequirementsFromProjectService()
        {
            var sqlQueryForRequirementSources = new StringBuilder();
            sqlQueryForRequirementSources.AppendLine("SELECT qi.QueryInstanceID");
            sqlQueryForRequirementSources.AppendLine("FROM QueryInstance qi");
            sqlQueryForRequirementSources.AppendLine("JOIN IElement e ON e.IElementID = qi.QueryInstanceID");
            sqlQueryForRequirementSources.AppendLine("JOIN QueryType qt ON qt.QueryTypeID = qi.QueryTypeID");
            sqlQueryForRequirementSources.AppendLine("JOIN IElement o ON o.IElementID = e.OwnerID");
            sqlQueryForRequirementSources.AppendLine("WHERE e.HierarchicalOwnerId LIKE :ownerIdPrefix");
            sqlQueryForRequirementSources.AppendLine("AND o.EntityTypeName = 'IPackage'");
            // The Requirement type's full name is written into the SQL as a string literal, so it
            // is fixed when the class is initialised.
            sqlQueryForRequirementSources.AppendLine("AND qt.ContextElementFullName = '" +
                                                     typeof(Requirement).FullName + "'");
            sqlQueryForRequirementSources.AppendLine("AND NOT EXISTS (");
            sqlQueryForRequirementSources.AppendLine("SELECT 1");
            sqlQueryForRequirementSources.AppendLine("FROM Pattern pat");
            sqlQueryForRequirementSources.AppendLine("JOIN IElement pate ON pate.IElementID = pat.PatternID");
            sqlQueryForRequirementSources.AppendLine(
                "WHERE pate.HierarchicalOwnerId LIKE :ownerIdPrefix AND e.HierarchicalOwnerId LIKE pate.HierarchicalOwnerId + '%'");
            sqlQueryForRequirementSources.AppendLine(")");
            sqlQueryForRequirementSources.AppendLine("ORDER BY e.Name");
            SqlQueryForAvailableQueries = sqlQueryForRequirementSources.ToString();
        }

        public static IList<QueryInstance> GetSourceQueriesForRequirementDerivation(
            this Project contextProject,
            RiaSession session)
        {
            List<QueryInstance> foundQueries = new List<QueryInstance>();
            ISession nHibernateSession = session.GetNHibernateSession();
            // With LIKE, a project id "P1" becomes "P1%", which matches the project itself and
            // everything below it.
            string ownerIdPrefix = contextProject.HierarchicalOwnerId + "%";

            var queryIdentifiers = nHibernateSession.CreateSQLQuery(SqlQueryForAvailableQueries)
                .SetString("ownerIdPrefix", ownerIdPrefix).List<long>().ToList();
            // The ids are loaded in chunks of 2000 so that each IN list stays bounded. The name
            // ordering from the SQL decides which ids share a chunk, but the criteria query adds
            // no ordering of its own.
            foreach (var queryIdentifiersList in queryIdentifiers.Slice(2000))
            {
                var queries = nHibernateSession.CreateCriteria<QueryInstance>()
                    .Add(Restrictions.In("Id", queryIdentifiersList.ToArray())).List<QueryInstance>();
                foundQueries.AddRange(queries);
            }

            return foundQueries;
        }

        public static TEntity GetSourceElementForRequirementDerivation<TEntity>(this RiaSession session, string guid)
            where TEntity : IElement
        {
            // Null, empty or non-GUID input returns default, which is null for reference types,
            // without any database lookup.
            bool isGuid = !string.IsNullOrEmpty(guid) && Guid.TryParse(guid, out _);
            if (!isGuid) return default;

            // Any exception from the lookup is swallowed, and the caller gets default exactly as
            // for an invalid GUID.
            try
            {
                return LocateElementsServices.GetEntityByUuid<TEntity>(session, guid);
            }
            catch (Exception)
            {
                return default;
            }
        }

        /// <summary>
        /// This is assigned only in the static constructor, which runs before the first use of any
        /// member of the class.
        /// </summary>
        private static readonly string SqlQueryForAvailableQueries;
    }
}
