/*
 * Looks up, for each requested element id, the login of the database user recorded on the
 * element's earliest revision that has RevisionKind 1. The static constructor builds two SQL
 * templates once: one for current elements and one for elements as of a given revision point. Both
 * GetPropertyValuesByKey overloads seed every id with an empty value. They then run the templates
 * in batches through NHibernate, and ProcessResults writes the login and the user id for each
 * returned row into the two output tables.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.CalculatedProperties {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using NHibernate;
    using NHibernate.Transform;

    public class CreatingUserLogin : CalculatedQueryProperty<IElement> {
        /// <summary>
        /// Column aliases are used both in the SELECT text and as keys in ProcessResults, so the
        /// SQL and the row lookup always agree.
        /// </summary>
        private static readonly string IdColAlias;
        private static readonly string DbUserIdColAlias;
        private static readonly string DbUserLoginColAlias;
        private static readonly string DbRevUserDbUserIdColAlias;
        private static readonly string DbRevUserLoginColAlias;

        /// <summary>
        /// EntityQuery expects {0} as the WHERE filter; RevisionQuery expects {0} as the filter and
        /// {1} as the revision point id. The WhereClause templates expect {0} as a comma-separated
        /// id list.
        /// </summary>
        private static readonly string EntityQuery;
        private static readonly string EntityQueryWhereClause;
        private static readonly string RevisionQuery;
        private static readonly string RevisionQueryWhereClause;

        public override Type PropertyType {
            get { return typeof(string); }
        }

        public override Type GenericPropertyTargetType {
            get { return typeof(DatabaseUser); }
        }

        public override PropertyTypeKind PropertyTypeKind {
            get { return PropertyTypeKind.Text; }
        }

        /// <summary>
        /// The aliases must be assigned before PrepareQuery runs, because PrepareQuery formats them
        /// into the SELECT; in the other order every alias would be formatted as an empty name.
        /// </summary>
        static CreatingUserLogin() {
            IdColAlias = "Id";
            DbUserIdColAlias = "dbuId";
            DbUserLoginColAlias = "dbuLogin";
            DbRevUserDbUserIdColAlias = "dbuRevDbuId";
            DbRevUserLoginColAlias = "dbuRevLogin";

            EntityQuery = PrepareQuery(isQueryForRevision: false);
            EntityQueryWhereClause = PrepareQueryWhereCondition(isQueryForRevision: false);
            RevisionQuery = PrepareQuery(isQueryForRevision: true);
            RevisionQueryWhereClause = PrepareQueryWhereCondition(isQueryForRevision: true);
        }

        private static string PrepareQuery(bool isQueryForRevision) {
            var builder = new StringBuilder();

            if (isQueryForRevision) {
                // DISTINCT collapses the many revision rows of one element into a single
                // (IElementID, Uuid) pair, so each element gets one result row.
                builder.AppendLine("DECLARE @ids TABLE ([IElementID] BIGINT, [Uuid] UNIQUEIDENTIFIER)");
                builder.AppendLine("INSERT INTO @ids SELECT DISTINCT e.[IElementID], e.[Uuid] FROM [IElementRevision] e WHERE {0}");
                builder.AppendLine();
                var columns = string.Format("SELECT e.[IElementID] AS [{0}], du.[Login] AS [{1}], dur.[Login] AS [{2}], du.[DatabaseUserID] AS [{3}], dur.[DatabaseUserID] AS [{4}]",
                IdColAlias, DbUserLoginColAlias, DbRevUserLoginColAlias, DbUserIdColAlias, DbRevUserDbUserIdColAlias);
                builder.AppendLine(columns);
                builder.AppendLine("FROM @ids e");
                // For each Uuid this picks the lowest IElementRevisionID that has RevisionKind 1
                // and a revision point at or before {1}. An element with no such revision produces
                // no row and keeps its seeded empty value.
                builder.AppendLine("JOIN [IElementRevision] er ON er.[IElementRevisionID] =");
                builder.AppendLine("(");
                builder.AppendLine("    SELECT MIN(innerRev.[IElementRevisionID]) FROM [IElementRevision] innerRev");
                builder.AppendLine("    WHERE innerRev.[IElementRevisionPointID] <= {1} AND innerRev.[Uuid] = e.[Uuid] AND innerRev.[RevisionKind] = 1");
                builder.AppendLine(")");
                builder.AppendLine("JOIN [RevisionPoint] rp ON er.[IElementRevisionPointID] = rp.[RevisionPointID]");
                // The LEFT JOIN keeps the row when no DatabaseUser matches, leaving the du columns
                // null so ProcessResults falls back to the revision columns.
                builder.AppendLine("LEFT JOIN [DatabaseUser] du ON rp.[DatabaseUserId] = du.[DatabaseUserID]");
                // The inner join takes the user's latest revision at or before the element's
                // revision point; if the user has none, the whole row is dropped.
                builder.AppendLine("JOIN [DatabaseUserRevision] dur ON dur.[DatabaseUserRevisionID] = ");
                builder.AppendLine("(");
                builder.AppendLine("    SELECT MAX(innerdur.[DatabaseUserRevisionID])");
                builder.AppendLine("    FROM [DatabaseUserRevision] innerdur");
                builder.AppendLine("    WHERE innerdur.[DatabaseUserRevisionPointID] <= rp.[RevisionPointID] AND innerdur.[DatabaseUserID] = rp.[DatabaseUserId]");
                builder.AppendLine(")");
            } else {
                var columns = string.Format("SELECT e.[IElementID] AS [{0}], du.[Login] AS [{1}], dur.[Login] AS [{2}], du.[DatabaseUserID] AS [{3}], dur.[DatabaseUserID] AS [{4}]",
                IdColAlias, DbUserLoginColAlias, DbRevUserLoginColAlias, DbUserIdColAlias, DbRevUserDbUserIdColAlias);

                builder.AppendLine("DECLARE @ids TABLE ([IElementID] BIGINT, [Uuid] UNIQUEIDENTIFIER)");
                builder.AppendLine("DECLARE @itemsTable TABLE ([IElementID] BIGINT, [IElementRevisionPointID] BIGINT)");
                builder.AppendLine("DECLARE @distinctTable TABLE ([IElementID] BIGINT, [IElementRevisionPointID] BIGINT)");
                builder.AppendLine();
                // {0} is replaced by the OR-joined IN clauses built in GetPropertyValuesByKey.
                builder.AppendLine("INSERT INTO @ids SELECT e.[IElementID], e.[Uuid] FROM [IElement] e");
                builder.AppendLine("WHERE {0}");
                builder.AppendLine();
                // All RevisionKind 1 revisions are matched by Uuid, then grouped so each element
                // keeps only its smallest revision point id.
                builder.AppendLine("INSERT INTO @itemsTable SELECT e.[IElementID], er.[IElementRevisionPointID] FROM @ids e JOIN [IElementRevision] er ON er.[Uuid] = e.[Uuid] WHERE er.[RevisionKind] = 1");
                builder.AppendLine("INSERT INTO @distinctTable SELECT er.[IElementID], MIN(er.[IElementRevisionPointID]) FROM @itemsTable er GROUP BY er.[IElementID]");
                builder.AppendLine();
                builder.AppendLine(columns);
                builder.AppendLine("FROM @distinctTable e");
                builder.AppendLine("JOIN [RevisionPoint] rp ON e.[IElementRevisionPointID] = rp.[RevisionPointID]");
                builder.AppendLine("LEFT JOIN [DatabaseUser] du ON rp.[DatabaseUserId] = du.[DatabaseUserID]");
                builder.AppendLine("JOIN [DatabaseUserRevision] dur ON dur.[DatabaseUserRevisionID] =");
                builder.AppendLine("(");
                builder.AppendLine("    SELECT MAX(innerdur.[DatabaseUserRevisionID])");
                builder.AppendLine("    FROM [DatabaseUserRevision] innerdur");
                builder.AppendLine("    WHERE innerdur.[DatabaseUserRevisionPointID] <= rp.[RevisionPointID] AND innerdur.[DatabaseUserID] = rp.[DatabaseUserId]");
                builder.AppendLine(")");
            }

            return builder.ToString();
        }

        private static string PrepareQueryWhereCondition(bool isQueryForRevision) {
            // Yields "e.[IElementID] IN ({0})" whatever the flag, with {0} left literal for the id
            // list formatted in later.
            var entityIdIn = string.Format("e.[{0}] IN ({1})", "IElementID", "{0}");
            return entityIdIn;
        }

        public override void GetPropertyValuesByKey(ISession nhSession, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> elementIds,
                out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds) {
            // With no ids there is nothing to query, so three empty tables are returned without
            // touching the session.
            if (!elementIds.Any()) {
                propertyIdsByKey = new Hashtable();
                propertyValuesByKey = new Hashtable();
                additionalObservedEntityIds = new Hashtable();
                return;
            }

            additionalObservedEntityIds = new Hashtable();
            // Every id is seeded with string.Empty, so ids with no result row still have an entry.
            // ToDictionary throws ArgumentException if elementIds holds the same id twice.
            propertyValuesByKey = new Hashtable(elementIds.ToDictionary(id => id, id => (object)string.Empty));
            propertyIdsByKey = new Hashtable(elementIds.ToDictionary(id => id, id => (object)string.Empty));

            // This loop empties the caller's list as it goes. Each query holds at most three IN
            // clauses of at most 1000 ids each: 4500 ids give one query of 1000+1000+1000 and one
            // of 1000+500.
            while (elementIds.Count > 0) {
                var entityIdsInClauses = new List<string>();

                for (var i = 0; i < 3; i++) {
                    if (elementIds.Count > 0) {
                        var idCountToTake = Math.Min(1000, elementIds.Count);
                        // Each id is parsed as a long and re-formatted with the invariant culture
                        // before it enters the SQL text. An id that is not an integer throws
                        // FormatException here, before any query runs.
                        entityIdsInClauses.Add(string.Format(EntityQueryWhereClause, string.Join(", ", elementIds.GetRange(0, idCountToTake)
                            .Select(id => long.Parse(id, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)))));

                        elementIds.RemoveRange(0, idCountToTake);
                    }
                }

                // The clauses are OR-joined and wrapped in parentheses so they fill the single {0}
                // slot of EntityQuery as one condition.
                var whereClause = string.Format("({0})", string.Join(" OR ", entityIdsInClauses));
                var query = string.Format(EntityQuery, whereClause);

                // AliasToEntityMapResultTransformer turns each row into a Hashtable keyed by the
                // column aliases that ProcessResults reads.
                foreach (Hashtable row in nhSession.CreateSQLQuery(query).SetResultTransformer(new AliasToEntityMapResultTransformer()).List()) {
                    ProcessResults(row, propertyValuesByKey, propertyIdsByKey);
                }
            }
        }

        /// <summary>
        /// Same batching as the other overload, but it runs RevisionQuery, so the user is taken
        /// from the revision chosen relative to revisionPointId.
        /// </summary>
        public override void GetPropertyValuesByKey(ISession nhSession, long revisionPointId, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias,
            List<string> ids, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds) {
            if (!ids.Any()) {
                propertyIdsByKey = new Hashtable();
                propertyValuesByKey = new Hashtable();
                additionalObservedEntityIds = new Hashtable();
                return;
            }

            additionalObservedEntityIds = new Hashtable();
            propertyValuesByKey = new Hashtable(ids.ToDictionary(id => id, id => (object)string.Empty));
            propertyIdsByKey = new Hashtable(ids.ToDictionary(id => id, id => (object)string.Empty));

            while (ids.Count > 0) {
                var itemIdsInClauses = new List<string>();

                for (var i = 0; i < 3; i++) {
                    if (ids.Count > 0) {
                        var idCountToTake = Math.Min(1000, ids.Count);
                        itemIdsInClauses.Add(string.Format(RevisionQueryWhereClause, string.Join(", ", ids.GetRange(0, idCountToTake)
                            .Select(id => long.Parse(id, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)))));

                        ids.RemoveRange(0, idCountToTake);
                    }
                }

                var whereClause = string.Format("({0})", string.Join(" OR ", itemIdsInClauses));
                // revisionPointId fills {1}, the upper bound on the revision point in the inner
                // MIN subquery.
                var query = string.Format(RevisionQuery, whereClause, revisionPointId);

                foreach (Hashtable row in nhSession.CreateSQLQuery(query).SetResultTransformer(new AliasToEntityMapResultTransformer()).List()) {
                    ProcessResults(row, propertyValuesByKey, propertyIdsByKey);
                }
            }
        }

        private static void ProcessResults(Hashtable row, Hashtable propertyValuesByKey, Hashtable propertyIdsByKey) {
            // The key is the row's id converted to text. If several rows share an id, the last one
            // processed wins.
            var id = row[IdColAlias].ToString();
            var userLogin = row[DbUserLoginColAlias] as string ?? string.Empty;
            var revisionUserLogin = row[DbRevUserLoginColAlias] as string ?? string.Empty;
            var userId = (long?)row[DbUserIdColAlias];
            var revisionUserId = (long?)row[DbRevUserDbUserIdColAlias];

            // The current DatabaseUser login is preferred. If it is null or empty, for example
            // when the LEFT JOIN found no user, the login from the user revision is used instead.
            propertyValuesByKey[id] = !string.IsNullOrEmpty(userLogin) ? userLogin : revisionUserLogin;
            // The user id follows the same order: du.DatabaseUserID, then dur.DatabaseUserID, and
            // null only if both are missing.
            propertyIdsByKey[id] = userId.HasValue ? userId.Value.ToString() : revisionUserId.HasValue ? revisionUserId.Value.ToString() : null;
        }
    }
}
