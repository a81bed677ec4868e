/*
 * Adds automatic revision tracking to every SqlSession once EnableRevisionHandling subscribes
 * three handlers to the session's static events. When a named transaction begins, a revision point
 * id is taken from the RevisionPointID counter table and temp tables are created on the
 * connection. The id and the time are then stored in the session's extended data. Before commit,
 * or at dispose if the transaction is still open, the CreateAutoRevision stored procedure runs
 * with that data. In both cases the temp tables are dropped afterwards. The RevisionCreated flag
 * stops one transaction from producing two revisions.
 */
namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement
{
    using System;
    using System.Data.SqlClient;

    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsEventHandlers;
    
    using log4net;

    public static class SqlSessionRevisionHandler
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(SqlSessionRevisionHandler));

        /// <summary>
        /// Holds one transaction's revision state. It is created when the transaction begins and
        /// kept in the session's extended data until commit or dispose.
        /// </summary>
        public class CreateRevisionData
        {
            public static readonly string SESSION_DATA_KEY_CREATE_REVISION = "CreateRevision";

            public long RevisionPointId { get; set; }
            public DateTime RevisionPointTime { get; set; }
            public bool RevisionCreated { get; set; }
        }

        public static bool RevisionHandlingEnabled
        {
            get { return _createRevisions; }
        }


        /// <summary>
        /// Only EnableRevisionHandling sets this, and nothing here sets it back to false.
        /// </summary>
        private static bool _createRevisions;

        public static void EnableRevisionHandling()
        {
            _createRevisions = true;
            
            // The events are static, so from here on every SqlSession in the process is tracked,
            // including sessions that already exist.
            SqlSession.AfterTransactionBeginEvent += AfterTransactionBeginEventHandler;
            SqlSession.BeforeTransactionCommitEvent += BeforeTransactionCommitEventHandler;
            SqlSession.OnDisposeEvent += OnDisposeEventHandler;

            _logger.Info("Revision Handling enabled.");
        }

        private static void AfterTransactionBeginEventHandler(SqlSession sender, EventArgs e)
        {
            var createRevision = new CreateRevisionData();

            // The lock makes reading and incrementing the counter one step for threads in this
            // process only; it does not coordinate with other processes.
            lock (_revisionCounterLock)
            {
                GetRevisionId(sender, createRevision);
            }

            // This has to run after GetRevisionId, because the new id is written into a temp
            // table.
            BeginRevision(sender, createRevision);

            sender.SetExtendedSessionData(CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION, createRevision);
        }
        
        private static void BeforeTransactionCommitEventHandler(SqlSession sender, EventArgs e)
        {
            try
            {
                var createRevision = sender.GetExtendedSessionData<CreateRevisionData>(CreateRevisionData.SESSION_DATA_KEY_CREATE_REVISION);
                
                // This runs inside the still-open transaction, because SqlSession raises the event
                // before committing. If it throws, SqlSession only traces the error and the commit
                // still proceeds.
                CreateAutoRevision(sender, createRevision);
                
                createRevision.RevisionCreated = true;
            }
            finally
            {
                // The finally block drops the temp tables even when creating the revision failed.
                EndRevision(sender);
            }
        }

        private static void OnDisposeEventHandler(SqlSession sender, EventArgs e)
        {
            try
            {
                // Commit and Rollback null the session's transaction. Only a transaction still
                // open at dispose gets a revision here; a committed one already got it in the
                // commit handler.
                if (sender.IsTransactionActive)
                {
                    var createRevision = sender.GetExtendedSessionData<CreateRevisionData>(CreateRevisionData.SESSION_DATA_KEY_CREATE_REVISION);
                    if (!createRevision.RevisionCreated)
                    {
                        CreateAutoRevision(sender, createRevision);
                        createRevision.RevisionCreated = true;
                    }
                }
            }
            finally
            {
                // The drop statements check that each table exists first, so running them after
                // the commit handler has already dropped the tables does nothing.
                EndRevision(sender);
            }
        }

        private static void GetRevisionId(SqlSession session, CreateRevisionData sessionData)
        {
            long RevId;
            using (var getRevisionId = new SqlCommand("SELECT [next_id] FROM [RevisionPointID]", session.SqlConnection, session.SqlTransaction))
            {
                // Convert.ToInt64 accepts int or bigint values. If the table has no row,
                // ExecuteScalar returns null and the id becomes 0. Example: next_id 41 gives
                // revision id 41 and then stores 42.
                RevId = Convert.ToInt64(getRevisionId.ExecuteScalar());
                sessionData.RevisionPointId = RevId;
                // The time is taken in UTC when the transaction begins, not when it commits.
                sessionData.RevisionPointTime = System.DateTime.UtcNow;
            }

            // Writes RevId + 1 back in the same transaction; if the table has no row, the update
            // changes nothing.
            using (var updateRevId = new SqlCommand(string.Format("UPDATE [RevisionPointID] SET [next_id] = {0}", RevId + 1), session.SqlConnection, session.SqlTransaction))
            {
                updateRevId.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// creates temporary tables that will hold the list of objects for new or existing revisions.
        /// </summary>
        private static void BeginRevision(SqlSession session, CreateRevisionData sessionData)
        {
            // Local temp tables belong to this connection. Each one is dropped first if it exists,
            // so beginning again on a reused connection starts fresh. #_revision_point_id holds
            // the revision id so later SQL on the same connection can read it, and the two entity
            // tables start empty.
            using (var beginRevisionCommand = new SqlCommand(
                  GenerateDropStatementForTempTable("_revision_point_id") +
                  "CREATE TABLE [#_revision_point_id] ([curr_id] BIGINT); " +
                  "INSERT INTO [#_revision_point_id] VALUES (" + sessionData.RevisionPointId.ToString() + "); " +
                  GenerateDropStatementForTempTable("_SessionVersionedEntities") +
                  "CREATE TABLE [#_SessionVersionedEntities] " +
                      "([ID] BIGINT, " +
                       "[EntityTypeName] NVARCHAR(255), " +
                       "[Action] INT, " +
                       "[VERSION] BIGINT" +
                      "); " +
                   GenerateDropStatementForTempTable("_EntityToRevision") +
                     "CREATE TABLE [#_EntityToRevision] " +
                         "([ID] BIGINT, [EntityTypeName] NVARCHAR(255), [BaseTypeName] NVARCHAR(255), [Action] INT, [VERSION] BIGINT" +
                     ");", session.SqlConnection, session.SqlTransaction))
            {
                beginRevisionCommand.ExecuteNonQuery();
            }
        }

        private static void CreateAutoRevision(SqlSession session, CreateRevisionData sessionData)
        {
            // determine whether the database schema has old format with foreign key constraint to [DatabaseUser]
            long dbSchemaNumber;
            // The cast needs SchemaNumber to be a bigint. Its value chooses which of the two
            // parameter lists is sent.
            using (var command = new SqlCommand("select top 1 SchemaNumber from DatabaseSchema", session.SqlConnection, session.SqlTransaction))
            {
                dbSchemaNumber = (long)command.ExecuteScalar();
            }

            // Values - dependas on database schema version
            if (dbSchemaNumber > 70)
            {
                // Schema numbers above 70 take a user id and a publish flag, both sent as NULL,
                // along with an empty description and Guid.Empty as the system id.
                using (var createRevisionCommand = new SqlCommand(
                     "EXECUTE CreateAutoRevision @RevisionPointID = @ParamRevisionPointID," +
                                               "@RevisionPointTime = @ParamRevisionPointTime," +
                                               "@RevisionPointDescription = @ParamRevisionPointDescription, " +
                                               "@SystemUuid = @ParamSystemUuid, " +
                                               "@RevisionPointUserId = @ParamRevisionPointUserId," +
                                               "@PublishRevision = @PublishRevision", session.SqlConnection, session.SqlTransaction))
                {
                    createRevisionCommand.Parameters.Add(new SqlParameter("@ParamRevisionPointID", sessionData.RevisionPointId));
                    createRevisionCommand.Parameters.Add(new SqlParameter("@ParamRevisionPointTime", sessionData.RevisionPointTime));
                    createRevisionCommand.Parameters.Add(new SqlParameter("@ParamRevisionPointDescription", string.Empty));
                    createRevisionCommand.Parameters.Add(new SqlParameter("@ParamSystemUuid", Guid.Empty));
                    createRevisionCommand.Parameters.Add(new SqlParameter("@ParamRevisionPointUserId", DBNull.Value));
                    createRevisionCommand.Parameters.Add(new SqlParameter("@PublishRevision", DBNull.Value));
                    createRevisionCommand.ExecuteNonQuery();
                }
            }
            else
            {
                // Schema 70 or below takes a user name, sent as NULL, instead of the user id and
                // publish flag.
                using (var createRevisionCommand = new SqlCommand(
                    "EXECUTE CreateAutoRevision @RevisionPointID = @ParamRevisionPointID," +
                                              "@RevisionPointTime = @ParamRevisionPointTime," +
                                              "@RevisionPointDescription = @ParamRevisionPointDescription, " +
                                              "@SystemUuid = @ParamSystemUuid, " +
                                              "@RevisionPointUserName = @ParamRevisionPointUserName", session.SqlConnection, session.SqlTransaction))
                {
                    createRevisionCommand.Parameters.Add(new SqlParameter("@ParamRevisionPointID", sessionData.RevisionPointId));
                    createRevisionCommand.Parameters.Add(new SqlParameter("@ParamRevisionPointTime", sessionData.RevisionPointTime));
                    createRevisionCommand.Parameters.Add(new SqlParameter("@ParamRevisionPointDescription", string.Empty));
                    createRevisionCommand.Parameters.Add(new SqlParameter("@ParamSystemUuid", Guid.Empty));
                    createRevisionCommand.Parameters.Add(new SqlParameter("@ParamRevisionPointUserName", DBNull.Value));
                    createRevisionCommand.ExecuteNonQuery();
                }
            }
        }

        private static void EndRevision(SqlSession session)
        {
            // Drops all three temp tables created by BeginRevision, inside the session's
            // transaction when one is set.
            using (var endRevisionCommand = new SqlCommand(
                GenerateDropStatementForTempTable("_revision_point_id") + GenerateDropStatementForTempTable("_SessionVersionedEntities") + GenerateDropStatementForTempTable("_EntityToRevision"),
                session.SqlConnection, session.SqlTransaction))
            {
                endRevisionCommand.ExecuteNonQuery();
            }
        }

        private static string GenerateDropStatementForTempTable(string tableName)
        {
            // Example: "_EntityToRevision" gives IF OBJECT_ID(N'tempdb..#_EntityToRevision', N'U')
            // IS NOT NULL DROP TABLE [#_EntityToRevision]; and the trailing semicolon and space
            // let several such statements be joined into one batch.
            return
                "IF OBJECT_ID(N'tempdb..#" + tableName + "', N'U') IS NOT NULL " +
                "  DROP TABLE [#" + tableName + "]; ";
        }

        /// <summary>
        /// Static, so a single lock is shared by all sessions.
        /// </summary>
        private static object _revisionCounterLock = new object();
    }
}
