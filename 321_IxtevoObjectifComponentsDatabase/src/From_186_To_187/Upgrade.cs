/*
 * Backfills QueryInstanceContextElementRevision rows from the revision history of query instances,
 * as the ixteVo_PL upgrade from schema version 186 to 187. UpgradeDatabase records whether the
 * session carries create-revision data; without it, nothing is changed. Otherwise the query
 * instance revisions (QueryInstanceRevision joined with IElementRevision) and the existing context
 * element revisions are loaded. GetInsertStatements then replays each instance's history in
 * revision point order and emits a tuple whenever the context element or execution kind changes.
 * GenerateQueryInstanceContextElementRevisions inserts the tuples in batches of at most 1000.
 * Where context element revisions already exist for an instance, the replay closes the backfilled
 * history at the earliest existing revision point.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;

using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using log4net;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_186_To_187
{
    public class Upgrade : UpgradeBase
    {
        /// <summary>
        /// Column header for every batch; AddInsertStatement writes its eleven values in this
        /// order.
        /// </summary>
        private const string revisionInsertClause = "INSERT INTO [QueryInstanceContextElementRevision] ([Version], [EntityVersion], [QueryInstanceContextElementID], [Uuid], [Ouid], [Stub], [QueryInstanceContextElementRevisionPointID], [RevisionKind], [QueryInstanceID], [ElementID], [ExecutionKind]) VALUES";
        private static readonly ILog _logger = global::log4net.LogManager.GetLogger(typeof(Upgrade));
        /// <summary>
        /// Set once per UpgradeDatabase call, and read by
        /// UpgradeQueryInstanceContextElementRevisions to decide whether any work is done.
        /// </summary>
        private bool _revisionSessionDataSet;

        /// <summary>
        /// Checks whether this upgrade can be executed on given database.
        /// </summary>
        /// <param name="sqlSession">The database to check.</param>
        /// <returns>Returns true if upgrade can be executed; otherwise returns false.</returns>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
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
            _logger.Info(string.Format(@"Starting Upgrade from Schem Version {0} to {1}", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

            if (string.IsNullOrEmpty(typeof(Upgrade).Namespace))
            {
                throw new Exception(string.Format(@"Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            SqlSessionRevisionHandler.CreateRevisionData revisionData = null;

            // Only whether the create-revision entry exists is kept; the out value is not stored.
            _revisionSessionDataSet = sqlSession.TryGetExtendedSessionData(SqlSessionRevisionHandler.CreateRevisionData.SESSION_DATA_KEY_CREATE_REVISION, out revisionData);

            UpgradeQueryInstanceContextElementRevisions(sqlSession);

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
                return 186;
            }
        }

        private void UpgradeQueryInstanceContextElementRevisions(SqlSession sqlSession)
        {
            // Without create-revision session data the step returns without reading or writing
            // anything.
            if (!_revisionSessionDataSet)
            {
                return;
            }

            var queryInstanceRevisions = GetQueryInstanceRevisionInfos(sqlSession);
            var queryInstanceContextElementRevisions = GetQueryInstanceContextElementRevisionInfos(sqlSession);

            var revisionInsertStatements = new List<string>();

            // Tuples are collected into revisionInsertStatements first, and
            // GenerateQueryInstanceContextElementRevisions then consumes the list.
            GetInsertStatements(sqlSession, queryInstanceRevisions, queryInstanceContextElementRevisions, revisionInsertStatements);
            GenerateQueryInstanceContextElementRevisions(sqlSession, revisionInsertStatements);
        }

        /// <summary>
        /// One query instance revision: its id, the query instance it belongs to (EntityId),
        /// revision point, revision kind and the context element and execution kind it held at that
        /// point.
        /// </summary>
        private class RevisionQueryInstance
        {
            public RevisionQueryInstance(long revisionId, long entityId, long revisionPointId, int revisionKind, long? contextElementId, int executionKind)
            {
                RevisionId = revisionId;
                EntityId = entityId;
                RevisionPointId = revisionPointId;
                RevisionKind = revisionKind;
                ContextElementId = contextElementId;
                ExecutionKind = executionKind;
            }

            public long RevisionId { get; private set; }
            public long EntityId { get; private set; }
            public long RevisionPointId { get; private set; }
            public long? ContextElementId { get; private set; }
            public int ExecutionKind { get; private set; }
            public int RevisionKind { get; private set; }
        }

        /// <summary>
        /// One existing context element revision row. GetInsertStatements reads only
        /// QueryInstanceId and RevisionPointId from these rows.
        /// </summary>
        private class RevisionQueryInstanceContextElement
        {
            public long RevisionId { get; set; }
            public long EntityId { get; set; }
            public long RevisionPointId { get; set; }
            public int RevisionKind { get; set; }
            public long? ContextElementId { get; set; }
            public long QueryInstanceId { get; set; }
            public int ExecutionKind { get; set; }
        }

        private void GetInsertStatements(SqlSession sqlSession, IList<RevisionQueryInstance> queryInstanceRevisions, IList<RevisionQueryInstanceContextElement> queryInstanceContextElementRevisions, IList<string> insertStatements)
        {
            // Maps each query instance id to the smallest revision point among its existing
            // context element revisions. For example, existing rows for instance 7 at points 25
            // and 40 give 7 → 25.
            var minPointsDict = new Dictionary<long, long>();

            foreach (var g in queryInstanceContextElementRevisions.GroupBy(i => (i.QueryInstanceId)))
            {
                if (g.Any())
                {
                    minPointsDict.Add(g.Key, g.Min(i => (i.RevisionPointId)));
                }
            }

            // Each group is the revision history of one query instance, whose id g.Key is written
            // as QueryInstanceID.
            foreach (var g in queryInstanceRevisions.GroupBy(i => (i.EntityId)))
            {
                bool isInDict = false;

                //this is potentially a pointer to older revision
                long minPoint;
                if (minPointsDict.TryGetValue(g.Key, out minPoint))
                {
                    isInDict = true;
                }

                // A value of -1 means no element has been started yet for this instance; the first
                // non-deleting revision replaces it with a HiLo id.
                long revisionEntityId = -1;
                long entityVersion = 0;
                Guid entityUuid = Guid.Empty;
                long currentPoint = 0;
                int currentDeletedElementKind = 0;
                long? currentElementId = null;
                int currentExecutionKind = 0;

                // Revisions are replayed by ascending point, and at equal points by descending
                // kind, so a kind -1 revision is handled after the others at the same point.
                var groupOrdered = g.OrderBy(i => (i.RevisionPointId)).ThenByDescending(i => (i.RevisionKind)).ToList();

                long count = groupOrdered.Count;
                long current = 0;

                foreach (var revision in groupOrdered)
                {
                    // current is compared with count to detect the last revision of the group.
                    current++;

                    //is this existing "virtual" entity?
                    if (isInDict && (revision.RevisionPointId >= minPoint))
                    {
                        // An element is closed with kind -1 at minPoint only if one was started
                        // earlier. If the first revision already reaches minPoint, nothing is
                        // emitted for this instance.
                        if (revisionEntityId > 0)
                        {
                            AddInsertStatement(revisionEntityId, entityVersion, entityUuid, -1, minPoint, g.Key, currentElementId, currentExecutionKind, insertStatements);
                        }

                        break;
                    }

                    // A kind -1 revision ends the replay. It produces a closing tuple only when an
                    // element exists, taking over new values, with a version bump, if they differ
                    // from the current ones.
                    if (revision.RevisionKind == -1)
                    {
                        if (revisionEntityId == -1)
                        {
                            break;
                        }

                        if (!AreValuesEqual(currentElementId, currentExecutionKind, revision.ContextElementId, revision.ExecutionKind))
                        {
                            entityVersion++;
                            currentElementId = revision.ContextElementId;
                            currentExecutionKind = revision.ExecutionKind;
                        }

                        AddInsertStatement(revisionEntityId, entityVersion, entityUuid, -1, revision.RevisionPointId, g.Key, currentElementId, currentExecutionKind, insertStatements);

                        break;
                    }

                    if (revisionEntityId == -1)
                    {
                        // First non-deleting revision: it starts the element with a new id and
                        // uuid, version 1 and kind 1.
                        revisionEntityId = NHibernateHiLoGenerator.Generate(sqlSession);

                        entityVersion = 1;
                        entityUuid = Guid.NewGuid();
                        currentPoint = revision.RevisionPointId;
                        currentDeletedElementKind = 1;
                        currentElementId = revision.ContextElementId;
                        currentExecutionKind = revision.ExecutionKind;
                    }
                    else
                    {
                        // Unchanged revisions produce no tuple. For example, points 10 and 20 with
                        // the same element and execution kind yield one row at point 10 only.
                        if (AreValuesEqual(currentElementId, currentExecutionKind, revision.ContextElementId, revision.ExecutionKind))
                        {
                            // If the unchanged revision is also the last one and existing rows
                            // follow, the element is still closed at minPoint before the loop
                            // stops.
                            if (isInDict && (current == count))
                            {
                                AddInsertStatement(revisionEntityId, entityVersion, entityUuid, -1, minPoint, g.Key, currentElementId, currentExecutionKind, insertStatements);
                                break;
                            }
                            continue;
                        }

                        // Each change raises the element version by one and is written as kind 0
                        // at the revision's point.
                        entityVersion++;
                        currentPoint = revision.RevisionPointId;
                        currentDeletedElementKind = 0;
                        currentElementId = revision.ContextElementId;
                        currentExecutionKind = revision.ExecutionKind;
                    }

                    // Worked trace for instance 7 without existing rows: point 10 (element 5)
                    // gives version 1, kind 1; point 20 (element 5) is skipped; point 30 (element
                    // 6) gives version 2, kind 0; point 40 (kind -1, element 6) gives version 2,
                    // kind -1 at 40.
                    AddInsertStatement(revisionEntityId, entityVersion, entityUuid, currentDeletedElementKind, currentPoint, g.Key, currentElementId, currentExecutionKind, insertStatements);

                    // When existing rows for the instance come later and every replayed revision
                    // lies before minPoint, the last tuple is followed by a kind -1 closing tuple
                    // at minPoint. For example, with minPoint 25 and revisions at 10 and 20, the
                    // closing tuple is written at 25.
                    if (isInDict && (current == count))
                    {
                        AddInsertStatement(revisionEntityId, entityVersion, entityUuid, -1, minPoint, g.Key, currentElementId, currentExecutionKind, insertStatements);
                        break;
                    }

                }
            }
        }

        /// <summary>
        /// Formats one VALUES tuple: Version is always 1, EntityVersion carries the replayed
        /// version, Ouid is Guid.Empty and Stub is 0. The remaining arguments fill the columns in
        /// the header's order.
        /// </summary>
        private void AddInsertStatement(long entityId, long version, Guid uuid, int revisionKind, long revisionPointId, long queryInstanceId, long? elementId, int executionKind, IList<string> insertStatements)
        {
            var qInstanceS = queryInstanceId.ToString(CultureInfo.InvariantCulture);
            // A null element id becomes the bare SQL literal NULL; numbers use the invariant
            // culture so the SQL text does not depend on the current locale.
            var elementIdS = elementId.HasValue ? elementId.Value.ToString(CultureInfo.InvariantCulture) : "NULL";
            var executionKindS = executionKind.ToString(CultureInfo.InvariantCulture);
            var s = string.Format("({0}, {1}, {2}, '{3}', '{4}', {5}, {6}, {7}, {8}, {9}, {10})",
                1,//Version
                version,
                entityId,
                uuid,
                Guid.Empty,
                0,
                revisionPointId,
                revisionKind,
                qInstanceS,//QueryInstance id
                elementIdS,
                executionKindS);

            insertStatements.Add(s);
        }

        private void GenerateQueryInstanceContextElementRevisions(SqlSession sqlSession, List<string> revisionInsertStatements)
        {
            // Nothing is logged or executed when no tuples were produced.
            if (!revisionInsertStatements.Any())
            {
                return;
            }

            _logger.Info(string.Format(@"Upgrading query instances..."));

            while (revisionInsertStatements.Count > 0)
            {
                // SQL Server accepts at most 1000 row value expressions in one INSERT ... VALUES,
                // so 2300 tuples run as 1000, 1000 and 300.
                int partCount = Math.Min(1000, revisionInsertStatements.Count);
                var statements = revisionInsertStatements.GetRange(0, partCount);
                // Taking tuples from the front empties the caller's list as batches are executed.
                revisionInsertStatements.RemoveRange(0, partCount);

                var sb = new StringBuilder();
                sb.AppendLine(revisionInsertClause);

                bool first = true;

                foreach (string insertStatement in statements)
                {
                    // A comma precedes every tuple except the first under the header line.
                    sb.AppendLine(string.Format("{0}{1}", first ? string.Empty : ",", insertStatement));
                    first = false;
                }

                string insertStmt = sb.ToString();

                // Each batch is executed as a separate script, terminated with a semicolon.
                DatabaseActions.ExecuteSqlScriptAction(sqlSession, insertStmt + ";");
            }
        }

        private IList<RevisionQueryInstance> GetQueryInstanceRevisionInfos(SqlSession sqlSession)
        {
            var sb = new StringBuilder();
            // The column order must match the indexes read in GetRevisionQueryInstance: revision
            // id, query instance id, revision point, kind, context element, execution kind.
            sb.AppendFormat(@"SELECT  r.[QueryInstanceRevisionID], r.[QueryInstanceID], re.[IElementRevisionPointID], re.[RevisionKind], r.[ContextElementID], r.[ExecutionKind]");
            sb.AppendFormat(@" FROM [QueryInstanceRevision] r");
            // The revision point and kind are stored in IElementRevision, which shares its id with
            // QueryInstanceRevision.
            sb.AppendFormat(@" JOIN [IElementRevision] re ON re.[IElementRevisionID] = r.[QueryInstanceRevisionID]");

            return DatabaseActions.ExecuteSqlReaderCommand<RevisionQueryInstance>(sqlSession, sb.ToString(), GetRevisionQueryInstance);
        }

        private IList<RevisionQueryInstanceContextElement> GetQueryInstanceContextElementRevisionInfos(SqlSession sqlSession)
        {
            var sb = new StringBuilder();
            // The column order must match the indexes read in
            // GetRevisionQueryInstanceContextElement.
            sb.AppendFormat(@"SELECT  r.[QueryInstanceContextElementRevisionID], r.[QueryInstanceContextElementID], r.[QueryInstanceContextElementRevisionPointID], r.[RevisionKind], r.[QueryInstanceID], r.[ElementID], r.[ExecutionKind]");
            sb.AppendFormat(@" FROM [QueryInstanceContextElementRevision] r");

            return DatabaseActions.ExecuteSqlReaderCommand<RevisionQueryInstanceContextElement>(sqlSession, sb.ToString(), GetRevisionQueryInstanceContextElement);
        }

        private static RevisionQueryInstance GetRevisionQueryInstance(SqlDataReader record)
        {
            long revisionId = record.GetInt64(0);
            long entityId = record.GetInt64(1);
            long revisionPointId = record.GetInt64(2);
            int revisionKind = record.GetInt32(3);
            // A NULL ContextElementID becomes a null long?, which AddInsertStatement later writes
            // as NULL.
            long? contextElementId = record.IsDBNull(4) ? new long?() : record.GetInt64(4);
            int executionKind = record.GetInt32(5);

            return new RevisionQueryInstance(revisionId, entityId, revisionPointId, revisionKind, contextElementId, executionKind);
        }

        private static RevisionQueryInstanceContextElement GetRevisionQueryInstanceContextElement(SqlDataReader record)
        {
            var r = new RevisionQueryInstanceContextElement()
            {
                RevisionId = record.GetInt64(0),
                EntityId = record.GetInt64(1),
                RevisionPointId = record.GetInt64(2),
                RevisionKind = record.GetInt32(3),
                QueryInstanceId = record.GetInt64(4),
                ContextElementId = record.IsDBNull(5) ? new long?() : record.GetInt64(5),
                ExecutionKind = record.GetInt32(6)
            };

            return r;
        }

        /// <summary>
        /// Execution kinds must match. Two present element ids must be equal, and otherwise both
        /// must be null. For example, (null, 2) equals (null, 2), while (5, 2) does not equal
        /// (null, 2).
        /// </summary>
        private bool AreValuesEqual(long? revisionElementId, int revisionExecutionKind, long? queryElementId, int queryExecutionKind)
        {
            if (revisionExecutionKind != queryExecutionKind)
            {
                return false;
            }
            if (revisionElementId.HasValue && queryElementId.HasValue)
            {
                return revisionElementId.Value == queryElementId.Value;
            }

            return revisionElementId.HasValue == queryElementId.HasValue;
        }
    }
}
