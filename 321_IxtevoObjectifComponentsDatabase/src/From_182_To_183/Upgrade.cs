/*
 * Rebuilds hourly-rate history in the HourlyRateRevision table from the rate columns stored on
 * Project, ProjectUser and User revisions, then bulk-inserts the generated rows. UpgradeDatabase
 * runs the migration only when the SqlSession carries create-revision session data, and it records
 * that result in _revisionSessionDataSet. UpgradeHourlyRateRevisions reads each owner's revisions
 * and all existing HourlyRateRevision rows. GetInsertStatements turns each owner's time-ordered
 * rates into chains of version rows that share one generated id and Guid. AddInsertStatement
 * formats each row as a VALUES tuple, and GenerateHourlyRateRevisions executes the tuples in
 * batches after all reads have finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using PreviousUpgrade = Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_181_To_182.Upgrade;
using HourlyRateOwnerKind = Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_181_To_182.Upgrade.HourlyRateOwnerKind;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_182_To_183
{
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));
        /// <summary>
        /// Column order here must match the 13 values AddInsertStatement formats;
        /// GenerateHourlyRateRevisions appends each tuple after this clause.
        /// </summary>
        private const string revisionInsertClause = "INSERT INTO [HourlyRateRevision] ([Version], [EntityVersion], [HourlyRateID], [Uuid], [Ouid], [Stub], [HourlyRateRevisionPointID], [RevisionKind], [InternalHourlyRate], [ExternalHourlyRate], [ProjectID], [ProjectUserID], [UserID]) VALUES";
        /// <summary>
        /// UpgradeDatabase sets this before UpgradeHourlyRateRevisions reads it; false turns the
        /// whole migration into a no-op.
        /// </summary>
        bool _revisionSessionDataSet = false;

        /// <summary>
        /// No prerequisites are checked, so the upgrade is always allowed to run.
        /// </summary>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            return true;
        }

        public override string SupportedDatabaseSchemaName => "ixteVo_PL";

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            _logger.Info(string.Format("Starting Upgrade from Schem Version {0} to {1}"
                    , SupportedDatabaseSchemaVersion
                    , SupportedDatabaseSchemaVersion + 1));

            var executingType = typeof(Upgrade);

            if (string.IsNullOrEmpty(executingType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts."
                    , SupportedDatabaseSchemaVersion
                    , SupportedDatabaseSchemaVersion + 1));
            }

            SqlSessionRevisionHandler.CreateRevisionData revisionSessionData = null;
            // The boolean result of the lookup under the create-revision key is stored in
            // _revisionSessionDataSet and decides whether UpgradeHourlyRateRevisions does any
            // work.
            _revisionSessionDataSet = sqlSession.TryGetExtendedSessionData(SqlSessionRevisionHandler.CreateRevisionData.SESSION_DATA_KEY_CREATE_REVISION, out revisionSessionData);

            UpgradeHourlyRateRevisions(sqlSession);

            _logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully."
                , SupportedDatabaseSchemaVersion
                , SupportedDatabaseSchemaVersion + 1));
        }

        /// <summary>
        /// This is the source schema version; the log lines add one, so this package takes
        /// ixteVo_PL from 182 to 183.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion => 182;

        /// <summary>
        /// Holds one owner revision joined with its IElementRevision row, as read by
        /// GetRevisionWithHourlyRate. HourlyRate may be null, and GetInsertStatements treats a null
        /// as a gap that ends any open rate chain.
        /// </summary>
        private class RevisionWithHourlyRate
        {
            public RevisionWithHourlyRate(long revisionId, long entityId, long revisionPointId, int revisionKind, double? contextHourlyRate)
            {
                RevisionId = revisionId;
                EntityId = entityId;
                RevisionPointId = revisionPointId;
                RevisionKind = revisionKind;
                HourlyRate = contextHourlyRate;
            }

            public long RevisionId { get; private set; }
            public long EntityId { get; private set; }
            public long RevisionPointId { get; private set; }
            public double? HourlyRate { get; private set; }
            public int RevisionKind { get; private set; }
        }

        /// <summary>
        /// Holds one existing HourlyRateRevision row. GetInsertStatements uses only RevisionPointId
        /// and whichever of ProjectId, ProjectUserId or UserId matches the owner kind being
        /// processed.
        /// </summary>
        private class RevisionHourlyRate
        {
            public long RevisionId { get; set; }
            public long EntityId { get; set; }
            public long RevisionPointId { get; set; }
            public long RevisionKind { get; set; }
            public double HourlyRateValue { get; set; }
            public long? ProjectId { get; set; }
            public long? ProjectUserId { get; set; }
            public long? UserId { get; set; }
        }

        private void UpgradeHourlyRateRevisions(SqlSession sqlSession)
        {
            if (!_revisionSessionDataSet)
            {
                return;
            }

            // This must run before the NHibernateHiLoGenerator.Generate calls in
            // GetInsertStatements, which hand out a new HourlyRateID for each rate chain.
            NHibernateHiLoGenerator.Initialize();

            var projectRevisions = GetRevisionInfos(sqlSession, "DefaultHourlyRate", "Project");
            var projectUserRevisions = GetRevisionInfos(sqlSession, "HourlyRate", "ProjectUser");
            var userRevisions = GetRevisionInfos(sqlSession, "HourlyRate", "User");
            // Existing rows are read once and shared by all three passes, and each pass filters
            // them by its own owner column.
            var hourlyRateRevisions = GetRevisionHourlyRateInfos(sqlSession);

            var revisionInsertStatements = new List<string>();

            // The three passes append to one shared list, so the inserts come out with Project
            // rows first, then ProjectUser rows, then User rows.
            GetInsertStatements(sqlSession
                , projectRevisions
                , hourlyRateRevisions
                , i => i.ProjectId != null
                , i => (long)i.ProjectId
                , HourlyRateOwnerKind.Project
                , "Project"
                , revisionInsertStatements);

            GetInsertStatements(sqlSession
                , projectUserRevisions
                , hourlyRateRevisions
                , i => i.ProjectUserId != null
                , i => (long)i.ProjectUserId
                , HourlyRateOwnerKind.ProjectUser
                , "ProjectUser"
                , revisionInsertStatements);

            GetInsertStatements(sqlSession
                , userRevisions
                , hourlyRateRevisions
                , i => i.UserId != null
                , i => (long)i.UserId
                , HourlyRateOwnerKind.User
                , "User"
                , revisionInsertStatements);

            // This runs only after every read above, so the existing rows loaded into
            // hourlyRateRevisions never include rows that this upgrade inserts.
            GenerateHourlyRateRevisions(sqlSession, revisionInsertStatements);
        }

        /// <summary>
        /// Walks each owner's revisions in revision-point order and emits rows as it goes. A chain
        /// start gives one row with kind 1, and each rate change gives one row with kind 0 and
        /// EntityVersion raised by one. A closing row with kind -1 is written when the rate becomes
        /// null, when the owner revision has kind -1, or when the cutoff is reached. The cutoff is
        /// the earliest revision point of any HourlyRateRevision row that already exists for the
        /// owner.
        /// </summary>
        private void GetInsertStatements(SqlSession sqlSession
            , IList<RevisionWithHourlyRate> contextRevisions
            , IList<RevisionHourlyRate> hourlyRateRevisions
            , Func<RevisionHourlyRate, bool> topMostRevisionFunc
            , Func<RevisionHourlyRate, long> groupByFunc
            , HourlyRateOwnerKind entityKind
            , string entityName
            , IList<string> insertStatements)
        {
            // Maps each owner id to the smallest revision point among its existing rows. GroupBy
            // keys are distinct, so Add cannot hit a duplicate.
            var revisionPointDatesPerEntityId = new Dictionary<long, long>();
            var hourlyRateRevisionsPerContext = hourlyRateRevisions
                .Where(topMostRevisionFunc)
                .GroupBy(groupByFunc);

            foreach (var contextGroup in hourlyRateRevisionsPerContext)
            {
                if (contextGroup.Any())
                {
                    revisionPointDatesPerEntityId.Add(contextGroup.Key, contextGroup.Min(i => i.RevisionPointId));
                }
            }

            // EntityId is the owner's id column, so each group holds all revisions of one project,
            // project user or user.
            var contextGroups = contextRevisions.GroupBy(i => i.EntityId);
            foreach (var contextGroup in contextGroups)
            {
                var finalStabilisationRevisionPoint = false;
                long finalStabilisationRevisionPointPoint;
                // An owner with no existing rows has no cutoff, and its last chain stays open
                // without a closing row.
                if (revisionPointDatesPerEntityId.TryGetValue(contextGroup.Key, out finalStabilisationRevisionPointPoint))
                {
                    finalStabilisationRevisionPoint = true;
                }

                // A parentId of -1 means no chain is open. While a chain is open, parentId holds
                // its HourlyRateID and previousHourlyRateRevision holds a non-null rate, which is
                // why the (double) casts below succeed. hourlyRateRevisionId counts the chain's
                // EntityVersion.
                var parentId = -1L;
                long hourlyRateRevisionId = -1;
                long previousRevisionPoint = 0;
                var previousRevisionKind = 0;
                double? previousHourlyRateRevision = 0;
                var guid = Guid.Empty;

                // At the same revision point, the higher RevisionKind comes first. Example for
                // owner 7 with no existing rows and rates 50@10, 50@20, 60@30, null@40, 70@50: the
                // rows are (P,v1,kind 1,10,50), (P,v2,kind 0,30,60) and (P,v2,kind -1,40,60), then
                // a new id Q gives (Q,v1,kind 1,50,70). Point 20 repeats 50 and adds nothing.
                var orderedContextGroup = contextGroup.OrderBy(i => i.RevisionPointId).ThenByDescending(i => i.RevisionKind).ToList();
                // Used together with processedRevisions to spot the group's last revision, which
                // gets a closing row at the cutoff.
                var contextGroupCount = orderedContextGroup.Count;

                var processedRevisions = 0;

                foreach (var revision in orderedContextGroup)
                {
                    processedRevisions++;

                    // From the cutoff on, existing rows take over. An open chain is closed at the
                    // cutoff point itself, not at this revision's point, and the rest are skipped.
                    // Example: cutoff 35 with rates 50@10, 60@30, 70@40 yields v1@10, v2@30 and a
                    // kind -1 row at 35 with rate 60.
                    if (finalStabilisationRevisionPoint && revision.RevisionPointId >= finalStabilisationRevisionPointPoint)
                    {
                        if (parentId > 0)
                        {
                            AddInsertStatement(parentId, hourlyRateRevisionId, guid, -1, finalStabilisationRevisionPointPoint, (double)previousHourlyRateRevision, contextGroup.Key, entityKind, insertStatements);
                        }
                        break;
                    }

                    // A revision of kind -1 closes the open chain at its own point and ends the
                    // owner's history, so any later revisions are ignored.
                    if (revision.RevisionKind == -1)
                    {
                        if (parentId != -1)
                        {
                            AddInsertStatement(parentId, hourlyRateRevisionId, guid, -1, revision.RevisionPointId, (double)previousHourlyRateRevision, contextGroup.Key, entityKind, insertStatements);
                        }
                        break;
                    }

                    // A null rate closes the chain and resets parentId. The next non-null rate
                    // then starts a new chain with a fresh id and Guid at EntityVersion 1.
                    if (revision.HourlyRate == null)
                    {
                        if (parentId != -1)
                        {
                            AddInsertStatement(parentId, hourlyRateRevisionId, guid, -1, revision.RevisionPointId, (double)previousHourlyRateRevision, contextGroup.Key, entityKind, insertStatements);
                            parentId = -1;
                        }
                        continue;
                    }

                    // Opens a chain whose id comes from the HiLo generator; its first row is
                    // EntityVersion 1 with kind 1.
                    if (parentId == -1)
                    {
                        // First
                        parentId = NHibernateHiLoGenerator.Generate(sqlSession);
                        guid = Guid.NewGuid();
                        previousRevisionPoint = revision.RevisionPointId;
                        previousRevisionKind = 1;
                        previousHourlyRateRevision = revision.HourlyRate;
                        hourlyRateRevisionId = 1;
                    }
                    else
                    {
                        // This is an exact double comparison, and an unchanged rate adds no row.
                        // If this is the owner's last revision and a cutoff exists, the chain is
                        // still closed at the cutoff.
                        if (previousHourlyRateRevision == revision.HourlyRate.Value)
                        {
                            if (finalStabilisationRevisionPoint && processedRevisions == contextGroupCount)
                            {
                                AddInsertStatement(parentId, hourlyRateRevisionId, guid, -1, finalStabilisationRevisionPointPoint, (double)previousHourlyRateRevision, contextGroup.Key, entityKind, insertStatements);
                                break;
                            }
                            continue;
                        }
                        else
                        {
                            // A changed rate writes a kind 0 row under the same id and Guid, with
                            // EntityVersion raised by one.
                            previousRevisionPoint = revision.RevisionPointId;
                            previousRevisionKind = 0;
                            previousHourlyRateRevision = revision.HourlyRate;
                            hourlyRateRevisionId++;
                        }
                    }

                    // This row is written both for a chain start and for a rate change, using the
                    // state just updated.
                    AddInsertStatement(parentId, hourlyRateRevisionId, guid, previousRevisionKind, previousRevisionPoint, (double)previousHourlyRateRevision, contextGroup.Key, entityKind, insertStatements);
                    // When the last revision lies before the cutoff, the chain is closed at the
                    // cutoff; revisions at or past the cutoff were already handled above.
                    if (finalStabilisationRevisionPoint && processedRevisions == contextGroupCount)
                    {
                        AddInsertStatement(parentId, hourlyRateRevisionId, guid, -1, finalStabilisationRevisionPointPoint, (double)previousHourlyRateRevision, contextGroup.Key, entityKind, insertStatements);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Formats one VALUES tuple in which entityId becomes HourlyRateID and version becomes
        /// EntityVersion, while Version is always 1 and Stub is always 0.
        /// </summary>
        private void AddInsertStatement(long entityId
            , long version
            , Guid uuid
            , int revisionKind
            , long revisionPointId
            , double rate
            , long ownerId
            , HourlyRateOwnerKind entityKind
            , IList<string> insertStatements)
        {
            // Exactly one owner column gets the id, formatted with invariant culture, and the
            // other two get the SQL literal NULL.
            var projectId = entityKind == HourlyRateOwnerKind.Project ? ownerId.ToString(System.Globalization.CultureInfo.InvariantCulture) : "NULL";
            var projectUserId = entityKind == HourlyRateOwnerKind.ProjectUser ? ownerId.ToString(System.Globalization.CultureInfo.InvariantCulture) : "NULL";
            var userId = entityKind == HourlyRateOwnerKind.User ? ownerId.ToString(System.Globalization.CultureInfo.InvariantCulture) : "NULL";

            // The same converted string fills both InternalHourlyRate and ExternalHourlyRate.
            var rateString = PreviousUpgrade.ConvertDoubleToSqlString(rate);
            // Guids are written as quoted string literals, and the placeholder order must follow
            // revisionInsertClause.
            var insertStatement = string.Format("({0}, {1}, {2}, '{3}', '{4}', {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12})"
                , 1
                , version
                , entityId
                , uuid
                , Guid.Empty
                , 0
                , revisionPointId
                , revisionKind
                , rateString
                , rateString
                , projectId
                , projectUserId
                , userId);

            insertStatements.Add(insertStatement);
        }

        /// <summary>
        /// Consumes the list by removing statements as they are sent, so the caller's list is empty
        /// afterwards. An empty list returns before anything is logged.
        /// </summary>
        private void GenerateHourlyRateRevisions(SqlSession sqlSession, List<string> revisionInsertStatements)
        {
            if (!revisionInsertStatements.Any())
            {
                return;
            }

            _logger.Info("Upgrading hourly rates...");

            while (revisionInsertStatements.Count > 0)
            {
                // SQL Server accepts at most 1000 rows in one VALUES list, so batches are capped
                // there; 2500 statements run as 1000, 1000 and 500.
                var subvisionCount = Math.Min(1000, revisionInsertStatements.Count);
                var subRevisions = revisionInsertStatements.GetRange(0, subvisionCount);
                revisionInsertStatements.RemoveRange(0, subvisionCount);

                var stb = new System.Text.StringBuilder();
                stb.AppendLine(revisionInsertClause);

                var first = true;
                foreach (var revisionInsertStatement in subRevisions)
                {
                    // A comma goes before every tuple except the first, which gives one multi-row
                    // INSERT per batch.
                    stb.AppendLine(string.Format("{0}{1}", first ? string.Empty : ",", revisionInsertStatement));
                    first = false;
                }

                var executeString = stb.ToString();
                // Each batch is executed as a separate script.
                DatabaseActions.ExecuteSqlScriptAction(sqlSession, executeString + ";");
            }
        }

        /// <summary>
        /// For entityName Project and column DefaultHourlyRate, this selects ProjectRevisionID,
        /// ProjectID, the joined IElementRevisionPointID and RevisionKind, and DefaultHourlyRate
        /// from ProjectRevision. The join matches IElementRevision on its id equal to the revision
        /// id. GetRevisionWithHourlyRate reads these columns by ordinal, so their order matters.
        /// </summary>
        private IList<RevisionWithHourlyRate> GetRevisionInfos(SqlSession sqlSession, string hourlyRateColumn, string entityName)
        {
            var sqlQuery = new System.Text.StringBuilder();
            sqlQuery.AppendFormat("SELECT  r.[{0}RevisionID], r.[{0}ID], re.[IElementRevisionPointID], re.[RevisionKind]", entityName);
            sqlQuery.AppendFormat(", r.[{0}]", hourlyRateColumn);
            sqlQuery.AppendFormat(" FROM [{0}Revision] r", entityName);
            sqlQuery.AppendFormat(" JOIN [IElementRevision] re ON re.[IElementRevisionID] = r.[{0}RevisionID]", entityName);

            return DatabaseActions.ExecuteSqlReaderCommand(sqlSession, sqlQuery.ToString(), GetRevisionWithHourlyRate);
        }

        /// <summary>
        /// Reads every HourlyRateRevision row with no filter; the column positions match
        /// GetRevisionHourlyRate.
        /// </summary>
        private IList<RevisionHourlyRate> GetRevisionHourlyRateInfos(SqlSession sqlSession)
        {
            var sqlQuery = new System.Text.StringBuilder();
            sqlQuery.AppendFormat("SELECT  r.[HourlyRateRevisionID], r.[HourlyRateID], r.[HourlyRateRevisionPointID], r.[RevisionKind], r.[InternalHourlyRate], r.[ProjectID], r.[ProjectUserID], r.[UserID]");
            sqlQuery.AppendFormat(" FROM [HourlyRateRevision] r");

            return DatabaseActions.ExecuteSqlReaderCommand(sqlSession, sqlQuery.ToString(), GetRevisionHourlyRate);
        }

        /// <summary>
        /// Reads columns by ordinal, so RevisionKind must be an int column; the rate column is read
        /// as a string before conversion.
        /// </summary>
        private static RevisionWithHourlyRate GetRevisionWithHourlyRate(System.Data.SqlClient.SqlDataReader record)
        {
            var revisionId = record.GetInt64(0);
            var ownerAssetId = record.GetInt64(1);
            var revisionPointId = record.GetInt64(2);
            var revisionKind = record.GetInt32(3);
            // A database NULL is passed on as a null string to the previous upgrade's converter.
            var hourlyRate = PreviousUpgrade.ConvertHourlyRateToDouble(record.IsDBNull(4) ? null : record.GetString(4));

            return new RevisionWithHourlyRate(revisionId, ownerAssetId, revisionPointId, revisionKind, hourlyRate);
        }

        /// <summary>
        /// InternalHourlyRate is read as a double, and each of the three owner columns maps to null
        /// when it is NULL in the database.
        /// </summary>
        private static RevisionHourlyRate GetRevisionHourlyRate(System.Data.SqlClient.SqlDataReader record)
        {
            return new RevisionHourlyRate()
            {
                RevisionId = record.GetInt64(0),
                EntityId = record.GetInt64(1),
                RevisionPointId = record.GetInt64(2),
                RevisionKind = record.GetInt32(3),
                HourlyRateValue = record.GetDouble(4),
                ProjectId = record.IsDBNull(5) ? null : record.GetInt64(5),
                ProjectUserId = record.IsDBNull(6) ? null : record.GetInt64(6),
                UserId = record.IsDBNull(7) ? null : record.GetInt64(7)
            };
        }
    }
}
