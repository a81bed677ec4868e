/*
 * Looks up, for a batch of element ids, the full name and database-user id of the user who created
 * each element, using raw SQL run through an NHibernate session. Two SQL templates are built once
 * when the type is initialized. The current-state template starts from IElement. The revision
 * template starts from IElementRevision and is bounded by a given revision point. Both pick each
 * element's earliest create revision (RevisionKind 1, matched by Uuid), join that revision point's
 * user, and join the latest user revision at or before that point. The two public methods send the
 * ids in chunks, and ProcessResults writes each returned row into the output tables keyed by
 * element id.
 */
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Transform;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.CalculatedProperties
{
    public class CreatingUser : CalculatedQueryProperty<IElement>
    {
        /// <summary>
        /// Column aliases shared by the SQL select list and ProcessResults, which reads each row's
        /// Hashtable by these same names.
        /// </summary>
        private static readonly string IdColAlias;
        private static readonly string DbUserFullNameColAlias;
        private static readonly string DbUserIdColAlias;
        private static readonly string DbRevUserFullNameColAlias;
        private static readonly string DbRevUserDbUserIdColAlias;
        
        /// <summary>
        /// Format templates: {0} takes the parenthesised OR of IN conditions, and in RevisionQuery
        /// {1} takes the revision point id.
        /// </summary>
        private static readonly string EntityQuery;
        private static readonly string EntityQueryWhereClause;
        private static readonly string RevisionQuery;
        private static readonly string RevisionQueryWhereClause;
        
        public override Type PropertyType => typeof(string);
        public override Type GenericPropertyTargetType => typeof(DatabaseUser);
        public override PropertyTypeKind PropertyTypeKind
        {
            get { return PropertyTypeKind.Text; }
        }

        /// <summary>
        /// The aliases must be assigned before PrepareQuery runs, because PrepareQuery formats them
        /// into the select list; reversed, they would still be null and format as empty, giving "AS
        /// []".
        /// </summary>
        static CreatingUser()
        {
            IdColAlias = "Id";
            DbUserFullNameColAlias = "dbuFull";
            DbUserIdColAlias = "dbuId";
            DbRevUserFullNameColAlias = "dbuRevFull";
            DbRevUserDbUserIdColAlias = "dbuRevDbuId";
            
            EntityQuery = PrepareQuery(false);
            EntityQueryWhereClause = PrepareQueryWhereCondition(false);
            RevisionQuery = PrepareQuery(true);
            RevisionQueryWhereClause = PrepareQueryWhereCondition(true);
        }

        private static string PrepareQuery(bool isQueryForRevision)
        {
            var sb = new StringBuilder();
            if (isQueryForRevision)
            {
                sb.AppendLine("DECLARE @ids TABLE ([IElementID] BIGINT, [Uuid] UNIQUEIDENTIFIER)");
                // DISTINCT is needed because IElementRevision holds many rows per element, and
                // @ids must hold one row per id and Uuid. The literal {0} stays in the template
                // for the later string.Format.
                sb.AppendLine("INSERT INTO @ids SELECT DISTINCT e.[IElementID], e.[Uuid] FROM [IElementRevision] e WHERE {0}"); // 0: entity id select
                sb.AppendLine();
                
                var preparedSelect = string.Format("SELECT e.[IElementID] AS [{0}], du.[FullName] AS [{1}], dur.[FullName] AS [{2}], du.[DatabaseUserID] AS [{3}], dur.[DatabaseUserID] AS [{4}]", 
                    IdColAlias, DbUserFullNameColAlias, DbRevUserFullNameColAlias, DbUserIdColAlias, DbRevUserDbUserIdColAlias);
                sb.AppendLine(preparedSelect);
                

                sb.AppendLine("FROM @ids e");
                // Picks the lowest create-revision id whose revision point is at or before {1}, so
                // an element created after that point gets no row and keeps its empty defaults.
                sb.AppendLine("JOIN [IElementRevision] er ON er.[IElementRevisionID] =");
                sb.AppendLine("(");
                sb.AppendLine("    SELECT MIN(innerRev.[IElementRevisionID]) FROM [IElementRevision] innerRev");
                sb.AppendLine("    WHERE innerRev.[IElementRevisionPointID] <= {1} AND innerRev.[Uuid] = e.[Uuid] AND innerRev.[RevisionKind] = 1");    // 1: create
                sb.AppendLine(")");
                sb.AppendLine("JOIN [RevisionPoint] rp ON er.[IElementRevisionPointID] = rp.[RevisionPointID]");
                sb.AppendLine("LEFT JOIN [DatabaseUser] du ON rp.[DatabaseUserId] = du.[DatabaseUserID]");
                // Because this is an inner join, a creating user with no DatabaseUserRevision at
                // or before the creation point drops the whole row, and the element keeps its
                // empty value.
                sb.AppendLine("JOIN [DatabaseUserRevision] dur ON dur.[DatabaseUserRevisionID] = ");
                sb.AppendLine("(");
                sb.AppendLine("    SELECT MAX(innerdur.[DatabaseUserRevisionID])");
                sb.AppendLine("    FROM [DatabaseUserRevision] innerdur");
                // Takes the user's latest revision at the creation point, so the name shown is the
                // one the user had then, not a later rename.
                sb.AppendLine("    WHERE innerdur.[DatabaseUserRevisionPointID] <= rp.[RevisionPointID] AND innerdur.[DatabaseUserID] = rp.[DatabaseUserId]");
                sb.AppendLine(")");
                
            }
            else
            {
                
                var preparedSelect = string.Format("SELECT e.[IElementID] AS [{0}], du.[FullName] AS [{1}], dur.[FullName] AS [{2}], du.[DatabaseUserID] AS [{3}], dur.[DatabaseUserID] AS [{4}]", 
                    IdColAlias, DbUserFullNameColAlias, DbRevUserFullNameColAlias, DbUserIdColAlias, DbRevUserDbUserIdColAlias);
                sb.AppendLine("DECLARE @ids TABLE ([IElementID] BIGINT, [Uuid] UNIQUEIDENTIFIER)");
                sb.AppendLine("DECLARE @itemsTable TABLE ([IElementID] BIGINT, [IElementRevisionPointID] BIGINT)");
                sb.AppendLine("DECLARE @distinctTable TABLE ([IElementID] BIGINT, [IElementRevisionPointID] BIGINT)");
                sb.AppendLine();

                // The WHERE condition is applied to IElement aliased e, which is why
                // PrepareQueryWhereCondition can refer to e.[IElementID] in both templates.
                sb.AppendLine("INSERT INTO @ids SELECT e.[IElementID], e.[Uuid] FROM [IElement] e");  // 0: entity id select
                sb.AppendLine("WHERE {0}");
                sb.AppendLine();
            
                // Collects every create revision of each element by Uuid. The next step reduces
                // these to the earliest revision point per element: for example, create revisions
                // at points 12 and 30 leave 12.
                sb.AppendLine("INSERT INTO @itemsTable SELECT e.[IElementID], er.[IElementRevisionPointID] FROM @ids e JOIN [IElementRevision] er ON er.[Uuid] = e.[Uuid] WHERE er.[RevisionKind] = 1");    // 1: create
                sb.AppendLine("INSERT INTO @distinctTable SELECT er.[IElementID], MIN(er.[IElementRevisionPointID]) FROM @itemsTable er GROUP BY er.[IElementID]");
                sb.AppendLine();

                sb.AppendLine(preparedSelect);
                sb.AppendLine("FROM @distinctTable e");
                sb.AppendLine("JOIN [RevisionPoint] rp ON e.[IElementRevisionPointID] = rp.[RevisionPointID]");
                sb.AppendLine("LEFT JOIN [DatabaseUser] du ON rp.[DatabaseUserId] = du.[DatabaseUserID]");
                sb.AppendLine("JOIN [DatabaseUserRevision] dur ON dur.[DatabaseUserRevisionID] =");
                sb.AppendLine("(");
                sb.AppendLine("    SELECT MAX(innerdur.[DatabaseUserRevisionID])");
                sb.AppendLine("    FROM [DatabaseUserRevision] innerdur");
                sb.AppendLine("    WHERE innerdur.[DatabaseUserRevisionPointID] <= rp.[RevisionPointID] AND innerdur.[DatabaseUserID] = rp.[DatabaseUserId]");
                sb.AppendLine(")");
            }

            return sb.ToString();
        }

        /// <summary>
        /// The flag is not used. Both templates get "e.[IElementID] IN ({0})", with {0} left as a
        /// placeholder for the comma-joined id list.
        /// </summary>
        private static string PrepareQueryWhereCondition(bool isQueryForRevision)
        {
            return string.Format("e.[{0}] IN ({1})", "IElementID", "{0}");
        }

        /// <summary>
        /// Round-trips the id through long, so "0042" becomes "42". Text that is not an integer
        /// throws FormatException, and a value outside the long range throws OverflowException
        /// before any SQL is built.
        /// </summary>
        private static string ToSqlId(string id)
        {
            return long.Parse(id, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        public override void GetPropertyValuesByKey(ISession nhSession, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias,
            List<string> elementIds, 
            out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            // An empty id list returns three empty tables without touching the database.
            if (!elementIds.Any())
            {
                propertyIdsByKey = new Hashtable();
                propertyValuesByKey = new Hashtable();
                additionalObservedEntityIds = new Hashtable();
                return;
            }

            additionalObservedEntityIds = new Hashtable();
            // Every requested id starts with an empty string, so elements with no result row still
            // get an entry. ToDictionary throws if the list contains the same id twice.
            propertyValuesByKey = new Hashtable(elementIds.ToDictionary(id => id, id => (object)string.Empty));
            propertyIdsByKey = new Hashtable(elementIds.ToDictionary(id => id, id => (object)string.Empty));
            
            // The loop removes ids from the caller's list as it goes, so the list is empty when
            // the method returns.
            while (elementIds.Count > 0)
            {
                var whereClauses = new List<string>();
                // Each query carries up to three IN lists of at most 1000 ids, joined with OR. For
                // example, 3500 ids give a first query of 1000+1000+1000 and a second of 500.
                for (var i = 0; i < 3; i++)
                {
                    if (elementIds.Count <= 0) continue;
                    
                    var range = Math.Min(1000, elementIds.Count);
                    whereClauses.Add(string.Format(EntityQueryWhereClause, string.Join(", ", elementIds.GetRange(0, range).Select(ToSqlId))));
                    elementIds.RemoveRange(0, range);
                }
                var whereCondition = string.Format("({0})", string.Join(" OR ", whereClauses));
                var preparedQueryString = string.Format(EntityQuery, whereCondition);
                
                // AliasToEntityMapResultTransformer returns each row as a Hashtable keyed by
                // column alias, which is the shape ProcessResults reads.
                var result = nhSession.CreateSQLQuery(preparedQueryString)
                    .SetResultTransformer(new AliasToEntityMapResultTransformer())
                    .List().Cast<Hashtable>();
                
                foreach (var row in result)
                {
                    ProcessResults(row, propertyValuesByKey, propertyIdsByKey);
                }
            }
        }
        
        /// <summary>
        /// Same batching as the current-state overload, but it runs the revision template, which
        /// also needs a revision point id.
        /// </summary>
        public override void GetPropertyValuesByKey(ISession nhSession, long revisionPointId, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias,
            List<string> ids,
            out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            if (!ids.Any())
            {
                propertyIdsByKey = new Hashtable();
                propertyValuesByKey = new Hashtable();
                additionalObservedEntityIds = new Hashtable();
                return;
            }

            additionalObservedEntityIds = new Hashtable();
            propertyValuesByKey = new Hashtable(ids.ToDictionary(id => id, id => (object)string.Empty));
            propertyIdsByKey = new Hashtable(ids.ToDictionary(id => id, id => (object)string.Empty));
            
            while (ids.Count > 0)
            {
                var whereClauses = new List<string>();
                for (var i = 0; i < 3; i++)
                {
                    if (ids.Count <= 0) continue;
                    
                    var range = Math.Min(1000, ids.Count);
                    whereClauses.Add(string.Format(RevisionQueryWhereClause, string.Join(", ", ids.GetRange(0, range).Select(ToSqlId))));
                    ids.RemoveRange(0, range);
                }
                var whereCondition = string.Format("({0})", string.Join(" OR ", whereClauses));
                // revisionPointId fills {1}, the upper bound for the creation revision and,
                // through rp, for the user revision.
                var preparedQueryString = string.Format(RevisionQuery, whereCondition, revisionPointId);
                
                var result = nhSession.CreateSQLQuery(preparedQueryString)
                    .SetResultTransformer(new AliasToEntityMapResultTransformer())
                    .List().Cast<Hashtable>();
                
                foreach (var row in result)
                {
                    ProcessResults(row, propertyValuesByKey, propertyIdsByKey);
                }
            }
        }

        /// <summary>
        /// Writes one result row into both output tables under the element id; a later row for the
        /// same id overwrites an earlier one.
        /// </summary>
        private static void ProcessResults(Hashtable row, Hashtable propertyValuesByKey, Hashtable propertyIdsByKey)
        {
            // The id read back is in canonical long form, so it lands on the prefilled key only
            // when the caller's id was already written that way.
            string id = row[IdColAlias].ToString();
            
            var fullName = row[DbUserFullNameColAlias] as string ?? string.Empty;
            var revisionFullName = row[DbRevUserFullNameColAlias] as string ?? string.Empty;
            // The cast works for a boxed long or a null from the left join on DatabaseUser.
            long? dbUserId = (long?)row[DbUserIdColAlias];
            long? revDbUserId = (long?)row[DbRevUserDbUserIdColAlias];
            // The current DatabaseUser name wins. When that row is missing or the name is empty,
            // the name from the user revision is used: du null and dur "Ann" gives "Ann".
            propertyValuesByKey[id] = !string.IsNullOrEmpty(fullName) ? fullName : revisionFullName;
            // Falls back the same way for the id and stores null when neither user id is present.
            propertyIdsByKey[id] = dbUserId.HasValue ? dbUserId.Value.ToString() :  revDbUserId.HasValue ?  revDbUserId.Value.ToString() : null;
        }
    }
}
