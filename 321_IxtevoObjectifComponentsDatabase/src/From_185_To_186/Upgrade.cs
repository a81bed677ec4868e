/*
 * Adds a default QueryInstanceContextElement row for each query instance that has no context
 * element rows and no context element revision rows, as the ixteVo_PL upgrade from schema version
 * 185 to 186. UpgradeDatabase first initializes the HiLo id generator.
 * CreateQueryInstanceContextElements then loads one QueryInstanceInfo per query instance through
 * GetQueryInstanceInfos and GetQueryInstanceInfo, and passes the list to
 * GenerateDefaultQueryInstanceContextElements. That method turns each qualifying instance into a
 * VALUES tuple and executes the tuples as INSERT statements of at most 1000 rows each. Instances
 * that already have either kind of row are left unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using log4net;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_185_To_186
{
    public class Upgrade : UpgradeBase
    {
        /// <summary>
        /// Column header shared by every batch; each tuple built below must supply these nine
        /// values in exactly this order.
        /// </summary>
        private const string insertStatement = "INSERT INTO [QueryInstanceContextElement] ([QueryInstanceContextElementID], [Version], [SemanticVersion], [Uuid], [Ouid], [Stub], [ExecutionKind], [ElementID], [QueryInstanceID]) VALUES";
        private static readonly ILog _logger = global::log4net.LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// Checks whether this upgrade can be executed on given database.
        /// </summary>
        /// <param name="sqlSession">The database to check.</param>
        /// <returns>Returns true if upgrade can be executed; otherwise returns false.</returns>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            // No precondition is checked, so the step is accepted for any database passed in.
            return true;
        }

        /// <summary>
        /// Gets the name of the supported database schema.
        /// </summary>
        /// <value>The name of the supported database schema.</value>
        public override string SupportedDatabaseSchemaName
        {
            get
            {
                return @"ixteVo_PL";
            }
        }

        /// <summary>
        /// Performs the upgrade.
        /// </summary>
        /// <param name="sqlSession">The database to upgrade.</param>
        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            // Both numbers are derived from SupportedDatabaseSchemaVersion, so 185 is logged as
            // "185 to 186".
            _logger.Info(string.Format(@"Starting Upgrade from Schem Version {0} to {1}", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

            // Throws before any database work if the type has no namespace.
            if (string.IsNullOrEmpty(typeof(Upgrade).Namespace))
            {
                throw new Exception(string.Format(@"Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            // The generator is initialized here, before
            // GenerateDefaultQueryInstanceContextElements calls Generate once for each new row.
            NHibernateHiLoGenerator.Initialize();
            CreateQueryInstanceContextElements(sqlSession);
            _logger.Info(string.Format(@"Upgrade from Schema Version {0} to {1} finished successfully.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
        }

        /// <summary>
        /// Gets the supported database schema version.
        /// </summary>
        /// <value>The supported database schema version.</value>
        public override long SupportedDatabaseSchemaVersion
        {
            get
            {
                return 185;
            }
        }

        private void CreateQueryInstanceContextElements(SqlSession sqlSession)
        {
            var queryInstanceInfos = GetQueryInstanceInfos(sqlSession);
            GenerateDefaultQueryInstanceContextElements(sqlSession, queryInstanceInfos);
        }

        private void GenerateDefaultQueryInstanceContextElements(SqlSession sqlSession, IList<QueryInstanceInfo> queryInstanceInfos)
        {
            var insertStatements = new List<string>();

            foreach (var qInstanceInfo in queryInstanceInfos)
            {
                // A default element is created only when both counts are zero. For example, an
                // instance with 0 elements but 2 revisions is skipped. Once its row has been
                // inserted, an instance's element count is 1, so running the step again adds
                // nothing for it.
                if (qInstanceInfo.QueryInstanceContextElementCount <= 0 &&
                    qInstanceInfo.QueryInstanceContextElementRevisionsCount <= 0)
                {
                    // Each row draws its own id through the session while the tuples are being
                    // built, before any insert runs.
                    var newId = NHibernateHiLoGenerator.Generate(sqlSession);
                    var newUuid = Guid.NewGuid();
                    var newOuid = Guid.Empty;
                    var executionKind = qInstanceInfo.ExecutionKind.ToString(CultureInfo.InvariantCulture);
                    // A null ContextElementID becomes the bare SQL literal NULL, without quotes.
                    // Numbers are formatted with the invariant culture so the SQL text does not
                    // depend on the current locale.
                    var elementId = qInstanceInfo.ContextElementId.HasValue ? qInstanceInfo.ContextElementId.Value.ToString(CultureInfo.InvariantCulture) : "NULL";
                    var qInstanceId = qInstanceInfo.Id.ToString(CultureInfo.InvariantCulture);

                    // The values follow insertStatement: new id, Version 1, SemanticVersion 0,
                    // quoted Uuid and Ouid, Stub 0, ExecutionKind, ElementID, QueryInstanceID. For
                    // example, id 5001 for query instance 42 with ExecutionKind 2 and no element
                    // gives "(5001, 1, 0, '<uuid>', '<ouid>', 0, 2, NULL, 42)".
                    var s = string.Format("({0}, {1}, {2}, '{3}', '{4}', {5}, {6}, {7}, {8})",
                        newId,
                        1,//Version
                        0,
                        newUuid,
                        newOuid,
                        0,
                        executionKind,
                        elementId,//ElementID
                        qInstanceId//QueryInstanceID
                        );

                    insertStatements.Add(s);
                }
            }

            // Nothing is logged or executed when no query instance qualifies.
            if (!insertStatements.Any())
            {
                return;
            }

            _logger.Info(string.Format(@"Upgrading query instances..."));

            while (insertStatements.Count > 0)
            {
                // SQL Server accepts at most 1000 row value expressions in one INSERT ... VALUES,
                // so rows are sent in chunks. For example, 2500 tuples run as 1000, 1000 and 500.
                int partCount = Math.Min(1000, insertStatements.Count);
                var statements = insertStatements.GetRange(0, partCount);
                // Removing the taken tuples from the front shrinks the list until the loop ends.
                insertStatements.RemoveRange(0, partCount);

                var sb = new StringBuilder();
                sb.AppendLine(insertStatement);

                bool first = true;

                foreach (string insertStmt in statements)
                {
                    // A comma precedes every tuple except the first, which gives a valid
                    // comma-separated VALUES list under the header line.
                    sb.AppendLine(string.Format("{0}{1}", first ? string.Empty : ",", insertStmt));
                    first = false;
                }

                string insertStmt1 = sb.ToString();

                // Each chunk is executed as a separate script, terminated with a semicolon.
                DatabaseActions.ExecuteSqlScriptAction(sqlSession, insertStmt1 + ";");
            }
        }

        private IList<QueryInstanceInfo> GetQueryInstanceInfos(SqlSession sqlSession)
        {
            var sb = new StringBuilder();
            // The column order must match the indexes read in GetQueryInstanceInfo: 0 id, 1
            // ExecutionKind, 2 ContextElementID, 3 element count, 4 revision count.
            sb.AppendFormat(@"SELECT e.[QueryInstanceID], e.[ExecutionKind], e.[ContextElementID]");
            // The correlated subqueries count the existing element and revision rows for each
            // query instance, which is what decides whether it needs a default element.
            sb.AppendFormat(@", (SELECT COUNT(1) FROM [QueryInstanceContextElement] ctx WHERE ctx.[QueryInstanceID] = e.[QueryInstanceID]) QueryInstanceCount");
            sb.AppendFormat(@", (SELECT COUNT(1) FROM [QueryInstanceContextElementRevision] ctx WHERE ctx.[QueryInstanceID] = e.[QueryInstanceID]) QueryInstanceRevCount");
            sb.AppendFormat(@" FROM [QueryInstance] e");

            return DatabaseActions.ExecuteSqlReaderCommand<QueryInstanceInfo>(sqlSession, sb.ToString(), GetQueryInstanceInfo);
        }

        /// <summary>
        /// Snapshot of one query instance: its id, ExecutionKind, optional context element and the
        /// two existing-row counts.
        /// </summary>
        private class QueryInstanceInfo
        {
            public QueryInstanceInfo(long contextId, int executionKind, long? contextElementId, long entitiesCount, long revisionsCount)
            {
                Id = contextId;
                ExecutionKind = executionKind;
                ContextElementId = contextElementId;
                QueryInstanceContextElementCount = entitiesCount;
                QueryInstanceContextElementRevisionsCount = revisionsCount;
            }

            public long Id { get; private set; }
            public int ExecutionKind { get; private set; }
            public long? ContextElementId { get; private set; }
            public long QueryInstanceContextElementCount { get; private set; }
            public long QueryInstanceContextElementRevisionsCount { get; private set; }
        }

        private QueryInstanceInfo GetQueryInstanceInfo(SqlDataReader record)
        {
            long contextId = record.GetInt64(0);
            int executionKind = record.GetInt32(1);
            // A NULL ContextElementID becomes a null long?, which is later written as NULL.
            long? contextElementId = record.IsDBNull(2) ? new long?() : record.GetInt64(2);
            // SQL Server's COUNT returns int, so both counts are read with GetInt32 and widened to
            // long by the constructor.
            int entitiesCount = record.GetInt32(3);
            int revisionsCount = record.GetInt32(4);

            return new QueryInstanceInfo(contextId, executionKind, contextElementId, entitiesCount, revisionsCount);
        }
    }
}
