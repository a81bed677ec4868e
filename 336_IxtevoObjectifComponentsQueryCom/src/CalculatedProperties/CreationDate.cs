/*
 * Looks up, for each requested element id, the Time of the revision point of the element's
 * earliest revision that has RevisionKind 1. The SQL templates are built once in the static
 * constructor. Both GetPropertyValuesByKey overloads seed the result tables, run the template in
 * batches of ids through NHibernate and hand each row to ProcessResults. ProcessResults stores the
 * time under the element id.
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

    public class CreationDate : CalculatedQueryProperty<IElement> {
        /// <summary>
        /// These aliases are used both in the SELECT text and as the keys ProcessResults reads from
        /// each row.
        /// </summary>
        private static readonly string IdColAlias;
        private static readonly string TimeColAlias;
        private static readonly string EntityQuery;
        private static readonly string EntityQueryWhereClause;
        private static readonly string RevisionQuery;
        private static readonly string RevisionQueryWhereClause;

        public override Type PropertyType {
            get { return typeof(DateTime); }
        }

        public override PropertyTypeKind PropertyTypeKind {
            get { return PropertyTypeKind.Date; }
        }
        
        /// <summary>
        /// The aliases are set first because PrepareQuery formats them into the SELECT; if
        /// PrepareQuery ran first they would be formatted as empty names.
        /// </summary>
        static CreationDate() {
            IdColAlias = "Id";
            TimeColAlias = "CreationDate";

            EntityQuery = PrepareQuery(isQueryForRevision: false);
            EntityQueryWhereClause = PrepareQueryWhereCondition(isQueryForRevision: false);
            RevisionQuery = PrepareQuery(isQueryForRevision: true);
            RevisionQueryWhereClause = PrepareQueryWhereCondition(isQueryForRevision: true);
        }

        private static string PrepareQuery(bool isQueryForRevision) {
            var builder = new StringBuilder();

            if (isQueryForRevision) {
                // DISTINCT reduces the element's revision rows to one (IElementID, Uuid) pair, so
                // each element yields at most one time.
                builder.AppendLine("DECLARE @ids TABLE ([IElementID] BIGINT, [Uuid] UNIQUEIDENTIFIER)");
                builder.AppendLine("INSERT INTO @ids SELECT DISTINCT e.[IElementID], e.[Uuid] FROM [IElementRevision] e WHERE {0}");
                builder.AppendLine();
                var columns = string.Format("SELECT e.[IElementID] AS [{0}], rp.[Time] AS [{1}]", IdColAlias, TimeColAlias);
                builder.AppendLine(columns);
                builder.AppendLine("FROM @ids e");
                // This takes the lowest IElementRevisionID for the Uuid that has RevisionKind 1
                // and a revision point at or before {1}. If no revision qualifies, the element
                // yields no row.
                builder.AppendLine("JOIN [IElementRevision] er ON er.[IElementRevisionID] =");
                builder.AppendLine("(");
                builder.AppendLine("    SELECT MIN(innerRev.[IElementRevisionID]) FROM [IElementRevision] innerRev");
                builder.AppendLine("    WHERE innerRev.[IElementRevisionPointID] <= {1} AND innerRev.[Uuid] = e.[Uuid] AND innerRev.[RevisionKind] = 1");
                builder.AppendLine(")");
                // The time comes from the RevisionPoint of that chosen revision.
                builder.AppendLine("JOIN [RevisionPoint] rp ON er.[IElementRevisionPointID] = rp.[RevisionPointID]");
            } else {
                var columns = string.Format("SELECT e.[IElementID] AS [{0}], rp.[Time] AS [{1}]", IdColAlias, TimeColAlias);

                builder.AppendLine("DECLARE @ids TABLE ([IElementID] BIGINT, [Uuid] UNIQUEIDENTIFIER)");
                builder.AppendLine("DECLARE @itemsTable TABLE ([IElementID] BIGINT, [IElementRevisionPointID] BIGINT)");
                builder.AppendLine("DECLARE @distinctTable TABLE ([IElementID] BIGINT, [IElementRevisionPointID] BIGINT)");
                builder.AppendLine();
                // {0} is replaced by the OR-joined IN clauses built from the requested ids.
                builder.AppendLine("INSERT INTO @ids SELECT e.[IElementID], e.[Uuid] FROM [IElement] e");
                builder.AppendLine("WHERE {0}");
                builder.AppendLine();
                // RevisionKind 1 revisions are gathered by Uuid. The GROUP BY keeps each element's
                // smallest revision point id, whose Time becomes the value.
                builder.AppendLine("INSERT INTO @itemsTable SELECT e.[IElementID], er.[IElementRevisionPointID] FROM @ids e JOIN [IElementRevision] er ON er.[Uuid] = e.[Uuid] WHERE er.[RevisionKind] = 1");
                builder.AppendLine("INSERT INTO @distinctTable SELECT er.[IElementID], MIN(er.[IElementRevisionPointID]) FROM @itemsTable er GROUP BY er.[IElementID]");
                builder.AppendLine();
                builder.AppendLine(columns);
                builder.AppendLine("FROM @distinctTable e");
                builder.AppendLine("JOIN [RevisionPoint] rp ON e.[IElementRevisionPointID] = rp.[RevisionPointID]");
            }

            return builder.ToString();
        }

        private static string PrepareQueryWhereCondition(bool isQueryForRevision) {
            // Returns "e.[IElementID] IN ({0})" for either flag, with {0} left for the id list.
            var entityIdIn = string.Format("e.[{0}] IN ({1})", "IElementID", "{0}");
            return entityIdIn;
        }
        
        public override void GetPropertyValuesByKey(ISession nhSession, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> elementIds,
                out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds) {
            // With no ids, three empty tables are returned and no query is sent.
            if (!elementIds.Any()) {
                propertyIdsByKey = new Hashtable();
                propertyValuesByKey = new Hashtable();
                additionalObservedEntityIds = new Hashtable();
                return;
            }

            additionalObservedEntityIds = new Hashtable();
            // Values start as string.Empty, so an id with no result row keeps that string rather
            // than a DateTime. The ids table maps each id to itself, and nothing later changes it.
            // Duplicate ids make ToDictionary throw.
            propertyValuesByKey = new Hashtable(elementIds.ToDictionary(id => id, id => (object)string.Empty));
            propertyIdsByKey = new Hashtable(elementIds.ToDictionary(id => id, id => (object)id));

            // Each pass removes up to 3000 ids from the caller's list, as three IN clauses of at
            // most 1000. For example, 2500 ids are sent in one query as 1000+1000+500.
            while (elementIds.Count > 0) {
                var entityIdsInClauses = new List<string>();

                for (var i = 0; i < 3; i++) {
                    if (elementIds.Count > 0) {
                        var idCountToTake = Math.Min(1000, elementIds.Count);
                        // The long.Parse round trip means only integer text is written into the
                        // SQL. Any other id throws FormatException.
                        entityIdsInClauses.Add(string.Format(EntityQueryWhereClause, string.Join(", ", elementIds.GetRange(0, idCountToTake)
                            .Select(id => long.Parse(id, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)))));

                        elementIds.RemoveRange(0, idCountToTake);
                    }
                }

                var whereClause = string.Format("({0})", string.Join(" OR ", entityIdsInClauses));
                var query = string.Format(EntityQuery, whereClause);

                // Each row arrives as a Hashtable keyed by column alias.
                foreach (Hashtable row in nhSession.CreateSQLQuery(query).SetResultTransformer(new AliasToEntityMapResultTransformer()).List()) {
                    ProcessResults(row, propertyValuesByKey);
                }
            }
        }

        /// <summary>
        /// Uses RevisionQuery, so the creation time is taken from the revision chosen relative to
        /// revisionPointId.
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
            propertyIdsByKey = new Hashtable(ids.ToDictionary(id => id, id => (object)id));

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
                // revisionPointId fills {1}, bounding the revision point in the MIN subquery.
                var query = string.Format(RevisionQuery, whereClause, revisionPointId);

                foreach (Hashtable row in nhSession.CreateSQLQuery(query).SetResultTransformer(new AliasToEntityMapResultTransformer()).List()) {
                    ProcessResults(row, propertyValuesByKey);
                }
            }
        }
        
        /// <summary>
        /// The value is unboxed straight to DateTime. A later row with the same id overwrites an
        /// earlier one.
        /// </summary>
        private static void ProcessResults(Hashtable row, Hashtable propertyValuesByKey) {
            var id = row[IdColAlias].ToString();
            var time = (DateTime)row[TimeColAlias];

            propertyValuesByKey[id] = time;
        }
        
        /// <summary>
        /// Reports that the values taken from RevisionPoint.[Time] are UTC times.
        /// </summary>
        public override bool IsUtcTime { get { return true; } }
    }
}
