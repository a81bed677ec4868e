/*
 * Decides whether a stereotype lies outside every hierarchy rooted at stereotypes with the given
 * names. Comma-separated names are trimmed and quoted for SQL, then turned into a set of root ids
 * by a native query cached per session and per name list. The stereotype's SuperStereotype chain
 * is then walked, looking for any of those ids. The static overloads are also called directly, for
 * example by CanBeParentActivity.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    [PredicateConfiguration(isGlobal: true)]
    public class StereoTypeNotInHierarchyOfByNameWithCache : PredicateBase<IStereoType>
    {
        /// <summary>
        /// Prefix for per-list cache keys; the quoted names are appended comma-joined, so a
        /// different list or a different order gets its own entry.
        /// </summary>
        private const string ExtendedSessionDataKeyName = "StereoTypeNotInHierarchyOfByNameWithCache_Cache";
        /// <summary>
        /// {0} takes the quoted names joined with ", "; DISTINCT collects every id whose stereotype
        /// has one of those names.
        /// </summary>
        private const string QueryString = "SELECT DISTINCT rootToExclude.IStereoTypeID FROM IStereoType rootToExclude WHERE rootToExclude.Name IN ({0})";

        public override bool Invoke(RiaSession session, IStereoType stereotype, string propertyName, string? param)
        {
            if (stereotype == null)
            {
                throw new ArgumentNullException(nameof(stereotype));
            }

            // Null or empty param passes; see the overload below.
            return StereoTypeNotInHierarchyOfByName(session, stereotype, param);
        }

        public static bool StereoTypeNotInHierarchyOfByName(RiaSession session, IStereoType stereotype, string? param)
        {
            // No names means nothing is excluded.
            if (string.IsNullOrEmpty(param))
            {
                return true;
            }

            // Whitespace-only pieces are removed, so ", ," ends up as an empty list and true.
            var stereoTypeNamesAsList = GetSqlQueryCompatibleStereoTypeNames(param);

            return StereoTypeNotInHierarchyOfByName(session, stereotype, stereoTypeNamesAsList);
        }

        /// <summary>
        /// Each name must already be wrapped in single quotes with inner quotes doubled, since it
        /// is pasted into the IN list unchanged.
        /// </summary>
        public static bool StereoTypeNotInHierarchyOfByName(RiaSession session, IStereoType stereotype, IList<string> stereoTypeNamesAsList)
        {
            // A null or empty list excludes nothing.
            if (stereoTypeNamesAsList == null || stereoTypeNamesAsList.Count == 0)
            {
                return true;
            }

            // Try to get ids of the excluded root stereotypes from cache
            var hashsetWithIds = GetIdsOfExcludedStereoTypes(session, stereoTypeNamesAsList);

            // In case we can't get any stereotype Ids based on given stereo type names we return true (there are no excluded stereotype hierarchies to check against)
            if (hashsetWithIds is null || hashsetWithIds.Count == 0)
            {
                // None of the names exists, so there are no hierarchies to exclude.
                return true;
            }

            // Starts at the stereotype itself, so a stereotype that is one of the roots is
            // excluded as well. Example: chain C→B→A with A's id in the set returns false at A;
            // reaching a null super returns true.
            while (stereotype != null)
            {
                if (hashsetWithIds.Contains(stereotype.Id))
                {
                    return false;
                }

                stereotype = stereotype.SuperStereotype;
            }

            return true;
        }

        /// <summary>
        /// Returns the cached id set for this exact name list, or queries and caches it.
        /// </summary>
        private static HashSet<long> GetIdsOfExcludedStereoTypes(RiaSession session, IList<string> stereoTypeNamesAsList)
        {
            // Example: the list "'A'","'B'" gives the suffix "_'A','B'".
            var cacheKey = ExtendedSessionDataKeyName + "_" + string.Join(",", stereoTypeNamesAsList);
            if (session.TryGetExtendedSessionData(cacheKey, out HashSet<long>? hashsetWithIds))
            {
                return hashsetWithIds!;
            }

            var nHibernateSession = session.GetNHibernateSession();
            var nHibernateQuery = nHibernateSession.CreateSQLQuery(string.Format(QueryString, string.Join(", ", stereoTypeNamesAsList)));
            // An empty result is cached too, so a list that matches no stereotype is not queried
            // again in the session.
            hashsetWithIds = nHibernateQuery.List<long>().ToHashSet();
            session.SetExtendedSessionData(cacheKey, hashsetWithIds);

            return hashsetWithIds;
        }

        /// <summary>
        /// Splits on ',', trims each piece, skips blank pieces, then doubles single quotes and
        /// wraps each name in quotes.
        /// </summary>
        private static IList<string> GetSqlQueryCompatibleStereoTypeNames(string param)
        {
            List<string> sqlQueryCompatibleStereoTypeNames = new List<string>();
            // Example: " A, ,B'C" yields "'A'" and "'B''C'", and the blank middle piece is
            // skipped.
            var stereoTypeNames = param.Split(',');
            foreach (var stereotypeName in stereoTypeNames)
            {
                var trimmedStereoTypeName = stereotypeName.Trim();
                if (string.IsNullOrWhiteSpace(trimmedStereoTypeName))
                {
                    continue;
                }

                sqlQueryCompatibleStereoTypeNames.Add($"'{trimmedStereoTypeName.Replace("'", "''")}'");
            }

            return sqlQueryCompatibleStereoTypeNames;
        }
    }
}
