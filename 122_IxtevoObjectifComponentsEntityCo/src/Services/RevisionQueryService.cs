/*
 * Builds HQL query texts for revision tables and runs them through an NHibernate session to find
 * the revision of an entity or of its related entities that was in force at a given revision
 * point, or within a time range. A static constructor fills a set of composite format strings
 * once, and each public method fills in the table and column names with string.Format, binds the
 * key, point or times as parameters and lists the typed results. Most relationship lookups drop
 * Delete revisions, treating them as absent, and stamp the requested point into
 * ContextRevisionPointId. Overloads that take an IEntityRevisionCache check it first and store
 * both hits and misses.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlTypes;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services
{
    /// <summary>
    /// All members are static and the only shared state is the read-only query templates, so calls
    /// need no setup and keep no state between them beyond what a passed cache holds.
    /// </summary>
    public class RevisionQueryService
    {
        /// <summary>
        /// Templates where {0} is the revision entity name and the numbered placeholders are column
        /// names. The order of those columns differs between templates, so each caller's
        /// string.Format argument order must match its own template.
        /// </summary>
        private static readonly string InverseRelationshipRevisionQuery;
        private static readonly string InverseQueryForMappingRelationshipRevision;

        /// <summary>
        /// Both owner templates are built from the same text by InitChildQuery, so the single and
        /// collection lookups run the same query and differ only in how they treat the rows.
        /// </summary>
        private static readonly string OwnerPersistenRelationshipRevisionQuery;
        private static readonly string OwnerPersistenRelationshipRevisionsQuery;
        private static readonly string OwnerQueryForMappingRelationship;

        /// <summary>
        /// Templates for lookups of one entity's own revisions, by revision point, by time range,
        /// last revision, and Delete revisions after a point.
        /// </summary>
        private static readonly string RevisionByRevisionPointIdQuery;
        private static readonly string RevisionsByRevisionTimePerUuidQuery;
        private static readonly string RevisionsByRevisionTimePerIdQuery;
        private static readonly string LastRevisionQuery;
        private static readonly string DeletedEntitiesQuery;

        /// <summary>
        /// Runs once before the first use of the class. The Init methods read no fields, so the
        /// order of these assignments carries no dependency.
        /// </summary>
        static RevisionQueryService()
        {
            InverseRelationshipRevisionQuery = InitForeignKeyReferenceQuery();
            OwnerPersistenRelationshipRevisionsQuery = InitChildQuery();
            OwnerPersistenRelationshipRevisionQuery = InitChildQuery();
            InverseQueryForMappingRelationshipRevision = InitInverseQueryForMappingRelationshipRevision();
            OwnerQueryForMappingRelationship = InitOwnerQueryForMappingRelationship();
            RevisionByRevisionPointIdQuery = InitRevisionByRevisionPointIdQuery();
            RevisionsByRevisionTimePerUuidQuery = InitRevisionsByRevisionTimePerUuidQuery();
            RevisionsByRevisionTimePerIdQuery = InitRevisionsByRevisionTimePerIdQuery();
            LastRevisionQuery = InitLastRevisionQuery();
            DeletedEntitiesQuery = InitDeletedEntitiesQuery();
        }

        /// <summary>
        /// Placeholders: {0} table, {1} primary key column, {2} revision point column. The query
        /// matches rows of the given key whose revision point equals the highest point not above
        /// the requested one. For example, with revisions of key 7 at points 3, 8 and 12, a request
        /// at point 10 gives the row at 8, and a request at 2 gives no row.
        /// </summary>
        private static string InitForeignKeyReferenceQuery()
        {
            var sb = new StringBuilder();

            sb.AppendLine("FROM {0} AS rev");
            sb.AppendLine("WHERE rev.{1} = :keyAttribute AND");
            sb.AppendLine("rev.{2} IN (");
            sb.AppendLine("  SELECT MAX(sub.{2})");
            sb.AppendLine("  FROM {0} AS sub");
            sb.AppendLine("  WHERE sub.{2} <= :revisionAttribute AND");
            sb.AppendLine("        sub.{1} = rev.{1}");
            sb.AppendLine("GROUP BY sub.{1})");

            return sb.ToString();
        }

        /// <summary>
        /// Placeholders: {0} table, {1} primary key column, {2} revision point column, {3} foreign
        /// key column. For each child key, the subquery takes its highest point not above the
        /// request among rows pointing at the parent key. The COUNT clause then drops the child if
        /// it has any later revision up to the requested point. Example: child 5 points to parent 1
        /// at point 4 and to parent 2 at point 9. For parent 1 at point 6 it is returned, but at
        /// point 10 the revision at 9 excludes it.
        /// </summary>
        private static string InitChildQuery()
        {
            var sb = new StringBuilder();

            sb.AppendLine("FROM {0} AS rev");
            sb.AppendLine("WHERE rev.{2} IN");
            sb.AppendLine("  (");
            sb.AppendLine("    SELECT MAX(sub.{2})");
            sb.AppendLine("    FROM {0} AS sub");
            sb.AppendLine("    WHERE sub.{3} = :keyAttribute AND");
            sb.AppendLine("      sub.{2} <= :revisionAttribute AND");
            sb.AppendLine("      sub.{1} = rev.{1}");
            sb.AppendLine("    GROUP BY sub.{1}");
            sb.AppendLine("  ) AND");
            sb.AppendLine("  (");
            sb.AppendLine("    SELECT COUNT(*)");
            sb.AppendLine("    FROM {0} AS futureRev");
            sb.AppendLine("    WHERE futureRev.{2} > rev.{2} AND");
            sb.AppendLine("          futureRev.{2} <= :revisionAttribute AND");
            sb.AppendLine("          futureRev.{1} = rev.{1}");
            sb.AppendLine("  ) = 0");

            return sb.ToString();
        }

        /// <summary>
        /// Same shape as InitChildQuery, but the placeholders are {1} revision point column, {2}
        /// primary key column and {3} foreign key column. The caller passes them in that order.
        /// </summary>
        private static string InitOwnerQueryForMappingRelationship()
        {
            var sb = new StringBuilder();

            sb.AppendLine("FROM {0} AS rev");
            sb.AppendLine("WHERE rev.{1} IN");
            sb.AppendLine("(");
            sb.AppendLine("  SELECT MAX(sub.{1})");
            sb.AppendLine("  FROM {0} AS sub");
            sb.AppendLine("  WHERE sub.{3} = :keyAttribute AND");
            sb.AppendLine("        sub.{1} <= :revisionAttribute AND");
            sb.AppendLine("        sub.{2} = rev.{2}");
            sb.AppendLine("  GROUP BY sub.{2}");
            sb.AppendLine(") AND");
            sb.AppendLine("(");
            sb.AppendLine("  SELECT COUNT(*)");
            sb.AppendLine("  FROM {0} AS futureRev");
            sb.AppendLine("  WHERE futureRev.{1} > rev.{1} AND");
            sb.AppendLine("        futureRev.{1} <= :revisionAttribute AND");
            sb.AppendLine("        futureRev.{2} = rev.{2}");
            sb.AppendLine(") = 0");

            return sb.ToString();
        }

        /// <summary>
        /// Placeholders: {0} table, {1} revision point column, {2} primary key column. For the one
        /// key it selects the row at the highest revision point not above the requested one.
        /// </summary>
        private static string InitInverseQueryForMappingRelationshipRevision()
        {
            var sb = new StringBuilder();

            sb.AppendLine("FROM {0} AS rev");
            sb.AppendLine("WHERE rev.{1} IN (");
            sb.AppendLine("  SELECT MAX(sub.{1})");
            sb.AppendLine("  FROM {0} AS sub");
            sb.AppendLine("  WHERE sub.{2} = :keyAttribute AND");
            sb.AppendLine("        sub.{1} <= :revisionAttribute AND");
            sb.AppendLine("        sub.{2} = rev.{2}");
            sb.AppendLine("  GROUP BY sub.{2})");

            return sb.ToString();
        }

        /// <summary>
        /// Lists the mapping rows whose foreign key pointed to foreignKeyId at revisionPointId. The
        /// rows are returned exactly as queried: Delete revisions are not removed here and
        /// ContextRevisionPointId is not set, unlike the other relationship lookups.
        /// </summary>
        public static IList<TRevisionType> GetOwnerMappingRelationshipRevisions<TRevisionType>(ISession session, string revisionTable, string primaryKeyColumn, string revisionPointColumn, string foreignKeyColumn, long foreignKeyId, long revisionPointId)
            where TRevisionType : class, IRevision
        {
            if (session == null)
                throw new ArgumentNullException("session");

            // The arguments follow the template's order: table, revision point, primary key,
            // foreign key.
            string ownerQueryForMappingRelationship = string.Format(OwnerQueryForMappingRelationship, revisionTable, revisionPointColumn, primaryKeyColumn, foreignKeyColumn);

            var result = session.CreateQuery(ownerQueryForMappingRelationship)
                .SetParameter("keyAttribute", foreignKeyId)
                .SetParameter("revisionAttribute", revisionPointId)
                .List<TRevisionType>();

            return result;
        }

        /// <summary>
        /// Returns the revision of one mapped entity in force at revisionPointId, or null when the
        /// key is unset, nothing exists yet at that point, or the latest revision there is a
        /// Delete.
        /// </summary>
        public static TRevisionType GetInverseMappingRelationshipRevision<TRevisionType>(ISession session, string revisionTable, string primaryKeyColumn, string revisionPointColumn, long? primaryKeyId, long revisionPointId)
            where TRevisionType : class, IRevision
        {
            if (session == null)
                throw new ArgumentNullException("session");

            // A zero key is treated like a missing one and returns null without a query.
            if (!primaryKeyId.HasValue || primaryKeyId.Value == 0)
                return default(TRevisionType);

            string inverseQueryForManyToManyRelationshipRevision = string.Format(InverseQueryForMappingRelationshipRevision, revisionTable, revisionPointColumn, primaryKeyColumn);
            IList<TRevisionType> query =
                session.CreateQuery(inverseQueryForManyToManyRelationshipRevision)
                    .SetParameter("keyAttribute", primaryKeyId.Value)
                    .SetParameter("revisionAttribute", revisionPointId)
                    .List<TRevisionType>();

            if (query.Count == 0)
                return default(TRevisionType);

            // The key is fixed, so every row shares one highest point. Only the first row is used.
            TRevisionType result = query[0];
            //if you returned deleted revision, we treat it as missing revision on key position
            if (result.RevisionKind == EntityRevisionKind.Delete)
                return default(TRevisionType);

            // Marks the revision with the point it was requested for. This can differ from the
            // point at which the row was written.
            result.ContextRevisionPointId = revisionPointId;

            return result;
        }

        /// <summary>
        /// Uncached form of the inverse lookup. It checks only the session, then delegates with no
        /// cache.
        /// </summary>
        public static TRevisionType GetInverseRelationshipRevision<TRevisionType>(ISession session, string baseRevisionType, string revisionTable, string primaryKeyColumn, string revisionPointColumn, long? primaryKeyId, long revisionPointId)
            where TRevisionType : class, IRevision
        {
            if (session == null)
                throw new ArgumentNullException("session");

            return InternalGetInverseRelationshipRevision<TRevisionType>(session, baseRevisionType, revisionTable, primaryKeyColumn, revisionPointColumn, primaryKeyId, revisionPointId);
        }

        /// <summary>
        /// Cached form of the inverse lookup. The cache is required here, so a null cache throws
        /// instead of silently switching caching off.
        /// </summary>
        public static TRevisionType GetInverseRelationshipRevision<TRevisionType>(ISession session, string baseRevisionType, string revisionTable, string primaryKeyColumn, string revisionPointColumn, long? primaryKeyId, long revisionPointId, IEntityRevisionCache revisionExportCache)
            where TRevisionType : class, IRevision
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (revisionExportCache == null)
                throw new ArgumentNullException("revisionExportCache");

            return InternalGetInverseRelationshipRevision<TRevisionType>(session, baseRevisionType, revisionTable, primaryKeyColumn, revisionPointColumn, primaryKeyId, revisionPointId, revisionExportCache);
        }

        /// <summary>
        /// Resolves the revision of primaryKeyId in force at revisionPointId using
        /// InverseRelationshipRevisionQuery. When a cache is given, every outcome is stored under
        /// baseRevisionType, key and point: the revision, or null for no row or a Delete.
        /// </summary>
        private static TRevisionType InternalGetInverseRelationshipRevision<TRevisionType>(ISession session, string baseRevisionType, string revisionTable, string primaryKeyColumn, string revisionPointColumn, long? primaryKeyId, long revisionPointId, IEntityRevisionCache revisionExportCache = null)
            where TRevisionType : class, IRevision
        {
            bool enableCaching = revisionExportCache != null;
            // Only a missing key short-circuits. Unlike GetInverseMappingRelationshipRevision, a
            // zero key still runs the query.
            if (!primaryKeyId.HasValue)
                return default(TRevisionType);

            // A cache hit returns what the cache holds for this type, key and point, and skips the
            // query.
            if (enableCaching && revisionExportCache.TryGetRevisionFromCache(baseRevisionType, primaryKeyId.Value, revisionPointId, out TRevisionType revision))
                return revision;

            string inverseRelationshipRevisionQuery = string.Format(InverseRelationshipRevisionQuery,
                revisionTable,
                primaryKeyColumn,
                revisionPointColumn);
            IList<TRevisionType> query =
                session.CreateQuery(inverseRelationshipRevisionQuery)
                    .SetParameter("keyAttribute", primaryKeyId.Value)
                    .SetParameter("revisionAttribute", revisionPointId)
                    .List<TRevisionType>();

            // Caching the miss as null lets a repeat request for the same key and point be
            // answered from the cache instead of the database.
            if (query.Count == 0)
            {
                if (enableCaching)
                    revisionExportCache.AddRevisionToCache(baseRevisionType, primaryKeyId.Value, revisionPointId, null);
                return default(TRevisionType);
            }

            TRevisionType result = query[0];
            //if you returned deleted revision, we treat it as missing revision on key position
            if (result.RevisionKind == EntityRevisionKind.Delete)
            {
                // A Delete revision at that point means the entity no longer exists there, so it
                // is cached and returned as null just like a missing row.
                if (enableCaching)
                    revisionExportCache.AddRevisionToCache(baseRevisionType, primaryKeyId.Value, revisionPointId, null);
                return default(TRevisionType);
            }

            result.ContextRevisionPointId = revisionPointId;

            // Cached only after ContextRevisionPointId is set, so the cached object already
            // carries the requested point.
            if (enableCaching)
                revisionExportCache.AddRevisionToCache(baseRevisionType, primaryKeyId.Value, revisionPointId, result);

            return result;
        }

        /// <summary>
        /// Uncached form of the single owner lookup, which delegates with a null cache.
        /// </summary>
        public static TRevisionType GetOwnerPersistenRelationshipRevision<TRevisionType>(ISession session, string baseRevisionType, string revisionTable, string primaryKeyColumn, string foreignKeyColumn, string revisionPointColumn, long? foreignKeyId, long revisionPointId)
            where TRevisionType : class, IRevision
        {
            if (session == null)
                throw new ArgumentNullException("session");

            return InternalGetOwnerPersistenRelationshipRevision<TRevisionType>(session, baseRevisionType, revisionTable, primaryKeyColumn, foreignKeyColumn, revisionPointColumn, foreignKeyId, revisionPointId, null);
        }

        /// <summary>
        /// Cached form of the single owner lookup. It requires a non-null cache.
        /// </summary>
        public static TRevisionType GetOwnerPersistenRelationshipRevision<TRevisionType>(ISession session, string baseRevisionType, string revisionTable, string primaryKeyColumn, string foreignKeyColumn, string revisionPointColumn, long? foreignKeyId, long revisionPointId, IEntityRevisionCache revisionExportCache)
            where TRevisionType : class, IRevision
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (revisionExportCache == null)
                throw new ArgumentNullException("revisionExportCache");

            return InternalGetOwnerPersistenRelationshipRevision<TRevisionType>(session, baseRevisionType, revisionTable, primaryKeyColumn, foreignKeyColumn, revisionPointColumn, foreignKeyId, revisionPointId, revisionExportCache);
        }

        /// <summary>
        /// Finds one child revision whose foreign key pointed to foreignKeyId at revisionPointId,
        /// using the child template described at InitChildQuery. A hit is cached twice: as the
        /// owner reference for the foreign key column, key and point, and as a plain revision under
        /// its OriginalId.
        /// </summary>
        private static TRevisionType InternalGetOwnerPersistenRelationshipRevision<TRevisionType>(ISession session, string baseRevisionType, string revisionTable, string primaryKeyColumn, string foreignKeyColumn, string revisionPointColumn, long? foreignKeyId, long revisionPointId, IEntityRevisionCache revisionExportCache = null)
            where TRevisionType : class, IRevision
        {
            bool enableCaching = revisionExportCache != null;
            if (!foreignKeyId.HasValue)
                return default(TRevisionType);

            // The owner cache key includes foreignKeyColumn, so two relations from the same type
            // to one parent are kept apart.
            if (enableCaching && revisionExportCache.TryGetOwnerRevisionReferenceFromCache(baseRevisionType, foreignKeyColumn, foreignKeyId.Value, revisionPointId, out TRevisionType revision))
                return revision;

            // The arguments follow the child template's order: table, primary key, revision point,
            // foreign key.
            string ownerPersistenRelationshipRevisionQuery = string.Format(OwnerPersistenRelationshipRevisionQuery, revisionTable, primaryKeyColumn, revisionPointColumn, foreignKeyColumn);

            IList<TRevisionType> queryResult =
                session.CreateQuery(ownerPersistenRelationshipRevisionQuery)
                    .SetParameter("keyAttribute", foreignKeyId.Value)
                    .SetParameter("revisionAttribute", revisionPointId)
                    .List<TRevisionType>();

            if (queryResult.Count == 0)
            {
                if (enableCaching)
                    revisionExportCache.AddOwnerRevisionReferenceToCache(baseRevisionType, foreignKeyColumn, foreignKeyId.Value, revisionPointId, null);
                return default(TRevisionType);
            }

            // The query can return several children. Only the last in list order is used, and it
            // is not null because the count was checked above.
            TRevisionType result = queryResult.LastOrDefault();
            //if you returned deleted revision, we treat it as missing revision on key position
            if (result.RevisionKind == EntityRevisionKind.Delete)
            {
                if (enableCaching)
                    revisionExportCache.AddOwnerRevisionReferenceToCache(baseRevisionType, foreignKeyColumn, foreignKeyId.Value, revisionPointId, null);
                return default(TRevisionType);
            }

            // Marks the returned revision with the point it was requested for.
            result.ContextRevisionPointId = revisionPointId;

            if (enableCaching)
            {
                revisionExportCache.AddOwnerRevisionReferenceToCache(baseRevisionType, foreignKeyColumn, foreignKeyId.Value, revisionPointId, result);
                // Storing the result under its own OriginalId lets a later inverse lookup of the
                // same entity, type and point hit the cache without a query.
                revisionExportCache.AddRevisionToCache(baseRevisionType, result.OriginalId, revisionPointId, result);
            }

            return result;
        }

        /// <summary>
        /// Uncached form of the child collection lookup. It checks only the session, then delegates
        /// with no cache.
        /// </summary>
        public static ReadOnlyCollection<TRevisionType> GetOwnerPersistenRelationshipRevisions<TRevisionType>(ISession session, string baseRevisionType, string revisionTable, string primaryKeyColumn, string foreignKeyColumn, string revisionPointColumn, long? foreignKeyId, long revisionPointId)
            where TRevisionType : class, IRevision
        {
            if (session == null)
                throw new ArgumentNullException("session");

            return InternalGetOwnerPersistenRelationshipRevisions<TRevisionType>(session, baseRevisionType, revisionTable, primaryKeyColumn, foreignKeyColumn, revisionPointColumn, foreignKeyId, revisionPointId);
        }

        /// <summary>
        /// Cached form of the child collection lookup. It requires a non-null cache.
        /// </summary>
        public static ReadOnlyCollection<TRevisionType> GetOwnerPersistenRelationshipRevisions<TRevisionType>(ISession session, string baseRevisionType, string revisionTable, string primaryKeyColumn, string foreignKeyColumn, string revisionPointColumn, long? foreignKeyId, long revisionPointId, IEntityRevisionCache revisionExportCache)
            where TRevisionType : class, IRevision
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (revisionExportCache == null)
                throw new ArgumentNullException("revisionExportCache");

            return InternalGetOwnerPersistenRelationshipRevisions<TRevisionType>(session, baseRevisionType, revisionTable, primaryKeyColumn, foreignKeyColumn, revisionPointColumn, foreignKeyId, revisionPointId, revisionExportCache);
        }

        /// <summary>
        /// Returns all non-deleted children whose foreign key pointed to foreignKeyId at
        /// revisionPointId, as a read-only collection. An unset key gives an empty collection. With
        /// a cache, the collection is stored under type, foreign key column, key and point, and
        /// each child is also stored under its OriginalId.
        /// </summary>
        private static ReadOnlyCollection<TRevisionType> InternalGetOwnerPersistenRelationshipRevisions<TRevisionType>(ISession session, string baseRevisionType, string revisionTable, string primaryKeyColumn, string foreignKeyColumn, string revisionPointColumn, long? foreignKeyId, long revisionPointId, IEntityRevisionCache revisionExportCache = null)
            where TRevisionType : class, IRevision
        {
            bool enableCaching = revisionExportCache != null;
            // Starts empty so the no-key path returns an empty collection rather than null.
            IList<TRevisionType> retVal = new List<TRevisionType>();
            if (!foreignKeyId.HasValue)
                return new ReadOnlyCollection<TRevisionType>(retVal);

            // On a hit the out argument replaces retVal with the cached list, which is then
            // wrapped and returned.
            if (enableCaching && revisionExportCache.TryGetRevisionCollectionFromCache(baseRevisionType, foreignKeyColumn, foreignKeyId.Value, revisionPointId, out retVal))
                return new ReadOnlyCollection<TRevisionType>(retVal);

            string ownerPersistenRelationshipRevisionQuery = string.Format(OwnerPersistenRelationshipRevisionsQuery, revisionTable, primaryKeyColumn, revisionPointColumn, foreignKeyColumn);

            // List materialises the rows once. The Where on top is lazy, so the filter runs again
            // on the same in-memory list at each enumeration below, without a second database
            // round trip.
            var revisions = session.CreateQuery(ownerPersistenRelationshipRevisionQuery)
                .SetParameter("keyAttribute", foreignKeyId.Value)
                .SetParameter("revisionAttribute", revisionPointId)
                .List<TRevisionType>()
                .Where(q => q.RevisionKind != EntityRevisionKind.Delete);

            // The collection is cached before the loop, but it holds the same instances, so the
            // ContextRevisionPointId set in the loop also shows in the cached entries.
            if (enableCaching)
                revisionExportCache.AddRevisionCollectionToCache(baseRevisionType, foreignKeyColumn, foreignKeyId.Value, revisionPointId, revisions.ToList<object>());

            // Each child is stamped with the requested point and cached individually, as in the
            // single owner lookup.
            foreach (TRevisionType revision in revisions)
            {
                revision.ContextRevisionPointId = revisionPointId;
                retVal.Add(revision);

                if (enableCaching)
                    revisionExportCache.AddRevisionToCache(baseRevisionType, revision.OriginalId, revisionPointId, revision);
            }

            return new ReadOnlyCollection<TRevisionType>(retVal);
        }

        /// <summary>
        /// Placeholders: {0} table, {1} revision point column, {2} primary key column. It uses the
        /// parameters :entityId and :revisionId, and selects the row at the entity's highest point
        /// not above the given one.
        /// </summary>
        private static string InitRevisionByRevisionPointIdQuery()
        {
            var sb = new StringBuilder();

            sb.AppendLine("FROM {0} AS rev");
            sb.AppendLine("WHERE rev.{1} IN (");
            sb.AppendLine("  SELECT MAX(sub.{1})");
            sb.AppendLine("  FROM {0} AS sub");
            sb.AppendLine("  WHERE sub.{2} = :entityId AND");
            sb.AppendLine("        sub.{1} <= :revisionId AND");
            sb.AppendLine("        sub.{2} = rev.{2}");
            sb.AppendLine("  GROUP BY sub.{2})");

            return sb.ToString();
        }

        /// <summary>
        /// Returns the entity's revision in force at revisionPointId, or null if none exists by
        /// then.
        /// </summary>
        public static TRevisionType GetRevisionByRevisionPointId<TRevisionType>(ISession session, string revisionTable, string primaryKeyColumn, string revisionPointColumn, long entityId, long revisionPointId)
            where TRevisionType : class, IRevision
        {
            // A null session throws ArgumentException here, not ArgumentNullException as in the
            // relationship lookups.
            if (session == null)
                throw new ArgumentException("Session cannot be null.", "session");
            // Zero is treated as unset for both identifiers and rejected rather than queried.
            if (entityId == 0)
                throw new ArgumentException("Entity identifier is not set.", "entityId");
            if (revisionPointId == 0)
                throw new ArgumentException("Revision point identifier is not set.", "revisionPointId");

            var revisionByRevisionPointIdQuery = string.Format(RevisionByRevisionPointIdQuery, revisionTable, revisionPointColumn, primaryKeyColumn);

            // No Delete filtering and no ContextRevisionPointId stamping happen here, so a Delete
            // revision at that point is returned as is.
            return session.CreateQuery(revisionByRevisionPointIdQuery)
                    .SetParameter("entityId", entityId)
                    .SetParameter("revisionId", revisionPointId)
                .List<TRevisionType>()
                .FirstOrDefault();
        }

        /// <summary>
        /// Like the overload above for a reference that may be unset (no key gives no revision),
        /// with the result, a miss included, kept in the cache under the revision table's name.
        /// </summary>
        public static TRevisionType GetRevisionByRevisionPointId<TRevisionType>(ISession session, IEntityRevisionCache revisionExportCache, string revisionTable, string primaryKeyColumn, string revisionPointColumn, long? entityId, long revisionPointId)
            where TRevisionType : class, IRevision
        {
            // The cache is checked first. The session is checked only by the uncached overload, so
            // a null session passes this method on a cache hit.
            if (revisionExportCache == null)
                throw new ArgumentNullException("revisionExportCache");
            if (!entityId.HasValue)
                return default(TRevisionType);

            // Entries are keyed by the revision table name, not a base revision type as in the
            // relationship lookups.
            if (revisionExportCache.TryGetRevisionFromCache(revisionTable, entityId.Value, revisionPointId, out TRevisionType revision))
                return revision;

            var result = GetRevisionByRevisionPointId<TRevisionType>(session, revisionTable, primaryKeyColumn, revisionPointColumn, entityId.Value, revisionPointId);
            // The result is cached even when it is null, so a miss is stored for this key and
            // point too.
            revisionExportCache.AddRevisionToCache(revisionTable, entityId.Value, revisionPointId, result);

            return result;
        }

        /// <summary>
        /// Placeholders: {0} table, {1} revision point column. The query matches rows of the given
        /// Uuid whose revision point's Time lies between the two times, both ends included, ordered
        /// by revision point.
        /// </summary>
        private static string InitRevisionsByRevisionTimePerUuidQuery()
        {
            var sb = new StringBuilder();

            sb.AppendLine("FROM {0} AS rev");
            sb.AppendLine("WHERE rev.Uuid = :entityUuid AND");
            sb.AppendLine("\t   rev.{1} IN (");
            sb.AppendLine("        SELECT rp.Id");
            sb.AppendLine("        FROM RevisionPoint AS rp");
            sb.AppendLine("        WHERE rp.Time >= :startTime AND");
            sb.AppendLine("              rp.Time <= :endTime)");
            sb.AppendLine("order by rev.{1}");

            return sb.ToString();
        }

        /// <summary>
        /// Returns one entity's non-deleted revisions, identified by Uuid, that were made within
        /// the inclusive time range, in revision point order.
        /// </summary>
        public static ReadOnlyCollection<TRevisionType> GetRevisionsByRevisionTime<TRevisionType>(ISession session, string revisionTable, string revisionPointColumn, Guid entityUuid, DateTime startRevisionTime, DateTime endRevisionTime)
             where TRevisionType : class, IRevision
        {
            if (session == null)
                throw new ArgumentException("Session cannot be null.", "session");
            // The end time needs no separate minimum check: it is at least the start, which is
            // checked against the SQL Server datetime minimum next.
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            if (startRevisionTime < SqlDateTime.MinValue)
                throw new ArgumentException("Start revision time can't be smaller than min value of SQLDateTime.", "startRevisionTime");

            var revisionsByRevisionTimePerUuidQuery = string.Format(RevisionsByRevisionTimePerUuidQuery, revisionTable, revisionPointColumn);

            var data = session.CreateQuery(revisionsByRevisionTimePerUuidQuery)
                .SetParameter("entityUuid", entityUuid)
                .SetParameter("startTime", startRevisionTime)
                .SetParameter("endTime", endRevisionTime)
            .List<TRevisionType>();

            // Delete revisions are removed in memory after the query. Where keeps the order, so
            // the result stays sorted by revision point.
            return new ReadOnlyCollection<TRevisionType>(data.Where(rev => (rev.RevisionKind != EntityRevisionKind.Delete)).ToList());
        }

        /// <summary>
        /// Same as the Uuid template, but it matches on the entity id column {1}, and {2} is the
        /// revision point column.
        /// </summary>
        private static string InitRevisionsByRevisionTimePerIdQuery()
        {
            var sb = new StringBuilder();

            sb.AppendLine("FROM {0} AS rev");
            sb.AppendLine("WHERE rev.{1} = :entityId AND");
            sb.AppendLine("\t   rev.{2} IN (");
            sb.AppendLine("        SELECT rp.Id");
            sb.AppendLine("        FROM RevisionPoint AS rp");
            sb.AppendLine("        WHERE rp.Time >= :startTime AND");
            sb.AppendLine("              rp.Time <= :endTime)");
            sb.AppendLine("ORDER BY rev.{2}");

            return sb.ToString();
        }

        /// <summary>
        /// Returns the non-deleted revisions of the entity with id entityId made within the
        /// inclusive time range, ordered by revision point. It applies the same argument checks as
        /// the Uuid overload.
        /// </summary>
        public static ReadOnlyCollection<TRevisionType> GetRevisionsByRevisionTime<TRevisionType>(ISession session, string revisionTable, string entityIdColumn, string revisionPointColumn, long entityId, DateTime startRevisionTime, DateTime endRevisionTime)
            where TRevisionType : class, IRevision
        {
            if (session == null)
                throw new ArgumentException("Session cannot be null.", "session");
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            if (startRevisionTime < SqlDateTime.MinValue)
                throw new ArgumentException("Start revision time can't be smaller than min value of SQLDateTime.", "startRevisionTime");

            // The arguments follow the template's order: table, entity id column, revision point
            // column.
            var revisionsByRevisionTimePerIdQuery = string.Format(RevisionsByRevisionTimePerIdQuery, revisionTable, entityIdColumn, revisionPointColumn);

            var data = session.CreateQuery(revisionsByRevisionTimePerIdQuery)
               .SetParameter("entityId", entityId)
               .SetParameter("startTime", startRevisionTime)
               .SetParameter("endTime", endRevisionTime)
               .List<TRevisionType>();

            return new ReadOnlyCollection<TRevisionType>(data.Where(rev => (rev.RevisionKind != EntityRevisionKind.Delete)).ToList());
        }

        /// <summary>
        /// Placeholders: {0} table, {1} revision point column, {2} entity id column. It selects the
        /// entity's row at its highest revision point, with no upper bound.
        /// </summary>
        private static string InitLastRevisionQuery()
        {
            var sb = new StringBuilder();

            sb.AppendLine("FROM {0} AS rev");
            sb.AppendLine("WHERE rev.{1} IN (");
            sb.AppendLine("  SELECT MAX(sub.{1})");
            sb.AppendLine("  FROM {0} AS sub");
            sb.AppendLine("  WHERE sub.{2} = :entityId AND");
            sb.AppendLine("        sub.{2} = rev.{2}");
            sb.AppendLine("  GROUP BY sub.{2})");

            return sb.ToString();
        }

        /// <summary>
        /// Returns the latest revision of the entity, or null if it has none. A Delete revision is
        /// returned as is, so callers see deletion as the last state.
        /// </summary>
        public static TRevisionType GetLastRevision<TRevisionType>(ISession session, string revisionTable, string entityIdColumn, string revisionPointColumn, long entityId)
        where TRevisionType : class, IRevision
        {
            if (session == null)
                throw new ArgumentException("Session cannot be null.", "session");

            var lastRevisionQuery = string.Format(LastRevisionQuery, revisionTable, revisionPointColumn, entityIdColumn);

            return session.CreateQuery(lastRevisionQuery)
                    .SetParameter("entityId", entityId)
                .List<TRevisionType>()
                .FirstOrDefault();
        }

        /// <summary>
        /// Placeholder {1} is the revision point column of table {0}. The query matches rows of the
        /// bound kind whose point is in the set of RevisionPoint rows with the given SystemUuid and
        /// a RevisionPointId at or above the start.
        /// </summary>
        private static string InitDeletedEntitiesQuery()
        {
            var sb = new StringBuilder();

            sb.AppendLine("FROM {0} AS rev");
            sb.AppendLine("WHERE rev.RevisionKind = :kind AND");
            sb.AppendLine("      rev.{1} IN (");
            sb.AppendLine("        SELECT sub.RevisionPointId");
            sb.AppendLine("        FROM RevisionPoint AS sub");
            sb.AppendLine("        WHERE sub.SystemUuid = :uuid AND");
            sb.AppendLine("              sub.RevisionPointId >= :id)");

            return sb.ToString();
        }

        /// <summary>
        /// Returns the Delete revisions in the table recorded at or after startRevisionPointId for
        /// the given system. The list is already materialised by List, not lazily queried.
        /// </summary>
        public static IEnumerable<TRevisionType> GetDeletedEntities<TRevisionType>(ISession session, string revisionTable, string revisionPointColumn, long startRevisionPointId, Guid systemUuid)
        where TRevisionType : class, IRevision
        {
            if (session == null)
                throw new ArgumentException("Session cannot be null.", "session");

            var deletedEntitiesQuery = string.Format(DeletedEntitiesQuery, revisionTable, revisionPointColumn);

            // The kind is bound as a parameter, so only Delete revisions match.
            return session.CreateQuery(deletedEntitiesQuery)
                .SetParameter("kind", EntityRevisionKind.Delete)
                .SetParameter("uuid", systemUuid)
                .SetParameter("id", startRevisionPointId)
            .List<TRevisionType>();
        }
    }
}
