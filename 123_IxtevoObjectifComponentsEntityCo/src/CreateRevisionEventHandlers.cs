/*
 * Ties revision tracking to the RiaSession transaction lifecycle. When a transaction begins, a
 * revision id and the database's UTC time are taken from a single-row counter table, and
 * per-transaction scratch tables are prepared. Before commit, or on dispose of a session whose
 * active, not rolled back transaction has no revision yet, the CreateAutoRevision database
 * procedure is called with that id, and the scratch tables are then dropped or emptied.
 * Per-session state travels in a CreateRevisionExtendedSessionData stored under a fixed key. Only
 * the SQL Server 2008 and Oracle 10g dialects are handled; any other dialect throws.
 */
using NHibernate;
using NHibernate.Exceptions;
using NHibernate.Engine;
using NHibernate.SqlCommand;
using NHibernate.Type;
using NHibernate.SqlTypes;
using NHibernate.Dialect;
using log4net;
using System;
using System.Data;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsEventHandlers
{
    /// <summary>
    /// Per-transaction state shared by the handlers: the reserved revision id and time, whether the
    /// procedure has run, and the user id passed to it.
    /// </summary>
    public class CreateRevisionExtendedSessionData
    {
        /// <summary>
        /// The same key is used to store the object in AfterTransactionBeginEventHandler and to
        /// fetch it in the commit and dispose handlers.
        /// </summary>
        public static readonly string SESSION_DATA_KEY_CREATE_REVISION = "CreateRevision";

    	public CreateRevisionExtendedSessionData()
    	{
            RevisionPointId = 0;
            RevisionCreated = false;
            DatabaseUserId = null;
    	}

        /// <summary>
        /// Holds the next_id value read from the counter table; stays 0 until GetNextRevisionId
        /// runs.
        /// </summary>
        public Int64 RevisionPointId { get; set; }
        /// <summary>
        /// Comes from the database server's UTC clock, read in the same query as the id, not from
        /// the client clock.
        /// </summary>
        public DateTime RevisionPointTime { get; set; }
        /// <summary>
        /// Set after CreateAutoRevision runs, so the dispose handler does not call it again once
        /// the commit handler has.
        /// </summary>
        public bool RevisionCreated { get; set; }
        /// <summary>
        /// Stays null when the session has no database user and no default is set; it is then
        /// passed to the procedure as null.
        /// </summary>
        public Int64? DatabaseUserId { get; set; }
    }
    
    public static class CreateRevisionEventHandlers
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(CreateRevisionEventHandlers));

        /// <summary>
        /// Only ever set to true, in EnableRevisionHandling.
        /// </summary>
        private static bool _createRevisions = false;
        public static bool RevisionHandlingEnabled { get { return _createRevisions; } }
        /// <summary>
        /// Serializes counter reads and increments within this process; across processes the row is
        /// held by the lock requested in the read query.
        /// </summary>
        private static object _revisionCounterLock = new object();

        /// <summary>
        /// Fallback user id, used only when the session has no database user.
        /// </summary>
        private static long? _defaultCreatingDatabaseUserId;
        public static long? DefaultCreatingDatabaseUserId
        {
            get { return _defaultCreatingDatabaseUserId; }
            set { _defaultCreatingDatabaseUserId = value; }
        }

        /// <summary>
        /// Subscribes to static RiaSession events, so the handlers run for every session in the
        /// process; each call adds the subscriptions again.
        /// </summary>
        public static void EnableRevisionHandling()
        {
            _createRevisions = true;
            RiaSession.AfterTransactionBeginStaticEvent += AfterTransactionBeginEventHandler;
            RiaSession.BeforeTransactionCommitStaticEvent += BeforeTransactionCommitEventHandler;
            RiaSession.AfterTransactionCommitStaticEvent += AfterTransactionCommitEventHandler;
            RiaSession.OnDisposeStaticEvent += OnDisposeEventHandler;
            _logger.Info("Revision Handling enabled.");
        }

        private static void AfterTransactionBeginEventHandler(RiaSession sender, EventArgs e)
        {
            CreateRevisionExtendedSessionData sessionData = new CreateRevisionExtendedSessionData();
            // The id must be reserved before the scratch tables are configured, because that step
            // inserts RevisionPointId into them.
            GetNextRevisionId(sender, sessionData);

            // The session's own user takes precedence over DefaultCreatingDatabaseUserId.
            DatabaseUser user = sender.GetDatabaseUserOrDefault();
            if (user != null)
            {
                sessionData.DatabaseUserId = user.Id;
            }
            else if (DefaultCreatingDatabaseUserId.HasValue)
            {
                sessionData.DatabaseUserId = DefaultCreatingDatabaseUserId.Value;
            }

            ConfigureTempRevisionTablesForTransaction(sender, sessionData);
            sender.SetExtendedSessionData(CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION, sessionData);
        }

        private static void BeforeTransactionCommitEventHandler(RiaSession sender, EventArgs e)
        {
            // Flushing writes pending NHibernate changes inside the transaction before the
            // procedure runs.
            sender.Flush();
            CreateRevisionExtendedSessionData sessionData = sender.GetExtendedSessionData<CreateRevisionExtendedSessionData>(CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION);
            CreateAutoRevision(sender, sessionData);
            sessionData.RevisionCreated = true;
        }

        private static void AfterTransactionCommitEventHandler(RiaSession sender, EventArgs e)
        {
            EndRevision(sender);
        }
        
        /// <summary>
        /// Covers sessions disposed with their transaction still active and not rolled back, where
        /// no revision has been created yet. EndRevision sits in finally so the scratch tables are
        /// cleaned even if CreateAutoRevision throws. After a normal commit this runs EndRevision a
        /// second time, which finds nothing left to remove because the SQL Server drops are guarded
        /// and the Oracle statements only delete rows.
        /// </summary>
        private static void OnDisposeEventHandler(RiaSession sender, EventArgs e)
        {
            try
            {
                if (sender.IsTransactionActive)
                {
                    if (!sender.TransactionWasRolledBack)
                    {
                        CreateRevisionExtendedSessionData sessionData = sender.GetExtendedSessionData<CreateRevisionExtendedSessionData>(CreateRevisionExtendedSessionData.SESSION_DATA_KEY_CREATE_REVISION);
                        if (!sessionData.RevisionCreated)
                        {
                            sender.Flush();
                            CreateAutoRevision(sender, sessionData);
                            sessionData.RevisionCreated = true;
                        }
                    }
                }
            }
            finally
            {
                EndRevision(sender);
            }
        }

        /// <summary>
        /// Takes a new revision id for the given state object and rebuilds the scratch tables with
        /// it, without touching RevisionCreated or DatabaseUserId.
        /// </summary>
        public static void ResetRevisionContext(RiaSession session, CreateRevisionExtendedSessionData sessionData)
        {
            GetNextRevisionId(session, sessionData);
            ConfigureTempRevisionTablesForTransaction(session, sessionData);
        }

        public static void GetNextRevisionId(RiaSession session, CreateRevisionExtendedSessionData sessionData)
        {
            lock (_revisionCounterLock)
            {
                InternalGetNextRevisionId(session, sessionData);
            }
        }

        /// <summary>
        /// Uses a separate session and a ReadCommitted transaction on its own connection, so the
        /// increment is committed at once and survives a rollback of the caller's transaction. Ids
        /// can then be skipped but are not handed out twice. Example: with next_id at 41, the
        /// session gets 41 and the table is left holding 42.
        /// </summary>
        private static void InternalGetNextRevisionId(RiaSession session, CreateRevisionExtendedSessionData sessionData)
        {
            NHibernate.ISession isession = ((NHibernateSession)session.PlatformSpecificSession).NHibernateISession;
            ISessionImplementor simpl = isession.GetSessionImplementation();
            Dialect dialect = simpl.Factory.Dialect;
            
            string currentDateFunction;
            // Picks the dialect's expression for the current UTC time, which is read together with
            // the counter.
            if (dialect is MsSql2008Dialect)
                currentDateFunction = "getutcdate()";
            else if (dialect is Oracle10gDialect)
                currentDateFunction = "sys_extract_utc(systimestamp)";
            else throw new Exception(string.Format("Dialect '{0}' not supported for loading revision identifier.", dialect.ToString()));
            
            string table = "RevisionPointID";
            string column = "next_id";

            string qTabelle = dialect.QuoteForTableName(table);
            string qColumn = dialect.QuoteForColumnName(column);
            // The Upgrade lock hint and the dialect's FOR UPDATE clause lock the counter row until
            // this transaction commits, so a concurrent reader waits and does not read the same
            // value.
            string query = "SELECT " + qColumn + ", " + currentDateFunction + " FROM " + dialect.AppendLockHint(LockMode.Upgrade, qTabelle) + dialect.ForUpdateString;
            SqlStringBuilder builder = new SqlStringBuilder();
            // The UPDATE has no WHERE clause, so it relies on the table holding exactly one row,
            // which the read step checks.
            builder.Add("UPDATE " + qTabelle + " SET ").Add(qColumn).Add(" = ").Add(Parameter.Placeholder);
            SqlString sqlString = builder.ToSqlString();

            using (NHibernate.ISession newSession = simpl.Factory.OpenSession())
            {
                IDbTransaction tx = newSession.Connection.BeginTransaction(IsolationLevel.ReadCommitted);
                
                // read
                try
                {
                    using (IDbCommand cmd = newSession.Connection.CreateCommand())
                    {
                        cmd.CommandText = query;
                        cmd.CommandType = CommandType.Text;
                        cmd.Transaction = tx;
                        using (IDataReader reader = cmd.ExecuteReader())
                        {
                            // Exactly one row is required: no row or a second row both throw
                            // before anything is written.
                            if (!reader.Read())
                            {
                                throw new Exception(String.Format("Table '{0}' contains no record. Cannot read revision identifier.", qTabelle));
                            }
                            else
                            {
                                sessionData.RevisionPointId = reader.GetInt64(0);
                                sessionData.RevisionPointTime = reader.GetDateTime(1);
                                if (reader.Read())
                                {
                                    throw new Exception(String.Format("Table '{0}' contains more than one record. Revision identifier cannot be resolved.", qTabelle));
                                }
                                else
                                {
                                    reader.Close();
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The message goes to the trace output and the exception is rethrown with its
                    // stack intact; the transaction is not committed.
                    System.Diagnostics.Trace.WriteLine(ex.Message);
                    throw;
                }
                
                // write
                SqlType sqlType = new SqlType(DbType.Int64);
                SqlType[] sqltypes = {
					sqlType,
				};
                // The driver builds the command with one Int64 parameter matching the single
                // placeholder in the UPDATE.
                IDbCommand commandToExecute = simpl.Factory.ConnectionProvider.Driver.GenerateCommand(CommandType.Text, sqlString, sqltypes);
                commandToExecute.Connection = newSession.Connection;
                commandToExecute.Transaction = tx;
                // Writes the value just read plus one, so the next transaction receives the
                // following id.
                try
                {
                    ((IDataParameter)commandToExecute.Parameters[0]).Value = sessionData.RevisionPointId + 1;
                    commandToExecute.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.Message);
                    throw;
                }
                finally
                {
                    commandToExecute.Dispose();
                }

                // Committing stores the increment and releases the row lock taken by the read.
                tx.Commit();
            }
        }
        
        /// <summary>
        /// On SQL Server this drops and recreates session-local # temp tables and stores the
        /// revision id in one of them. On Oracle it empties existing quoted tables and inserts the
        /// id. The statements run on the caller's session, inside its transaction.
        /// </summary>
        private static void ConfigureTempRevisionTablesForTransaction(RiaSession session, CreateRevisionExtendedSessionData sessionData)
        {
            NHibernate.ISession isession = ((NHibernateSession)session.PlatformSpecificSession).NHibernateISession;
            ISessionImplementor simpl = isession.GetSessionImplementation();
            Dialect dialect = simpl.Factory.Dialect;
            
            string createTempTableStatement;
            if (dialect is MsSql2008Dialect)
                createTempTableStatement =
                    GenerateDropStatementForTempTable("_revision_point_id") +
                    "CREATE TABLE [#_revision_point_id] ([curr_id] BIGINT); " +
                    "INSERT INTO [#_revision_point_id] VALUES (" + sessionData.RevisionPointId.ToString() + "); " +
                    GenerateDropStatementForTempTable("_SessionVersionedEntities") +
                    "CREATE TABLE [#_SessionVersionedEntities] ([ID] BIGINT, [EntityTypeName] NVARCHAR(255), [Action] INT, [VERSION] BIGINT); " +
                    GenerateDropStatementForTempTable("_EntityToRevision") +
                    "CREATE TABLE [#_EntityToRevision] ([ID] BIGINT, [EntityTypeName] NVARCHAR(255), [BaseTypeName] NVARCHAR(255), [Action] INT, [VERSION] BIGINT);";
            else if (dialect is Oracle10gDialect)
                createTempTableStatement =
                    "BEGIN DELETE FROM \"_revision_point_id\"; INSERT INTO \"_revision_point_id\" VALUES (" + sessionData.RevisionPointId.ToString() + "); " +
                    "DELETE FROM \"_EntityToRevision\"; " +
                    "DELETE FROM \"_revision_id_map\"; END;";
            else throw new Exception(string.Format("Dialect '{0}' not supported for loading revision identifier.", dialect.ToString()));

            // All statements are sent together as one batch.
            isession.CreateSQLQuery(createTempTableStatement).ExecuteUpdate();
        }

        /// <summary>
        /// Drops the # table only if tempdb holds it, so the statement does not fail when the table
        /// is absent.
        /// </summary>
        private static string GenerateDropStatementForTempTable(string tableName)
        {
            return
                "IF OBJECT_ID(N'tempdb..#" + tableName + "', N'U') IS NOT NULL " +
                "  DROP TABLE [#" + tableName + "]; ";
        }

        /// <summary>
        /// Calls the CreateAutoRevision procedure with named parameters on SQL Server and
        /// positional ones in an anonymous PL/SQL block on Oracle. The description is passed empty,
        /// SystemUuid as Guid.Empty, and PublishRevision as null.
        /// </summary>
        private static void CreateAutoRevision(RiaSession session, CreateRevisionExtendedSessionData sessionData)
        {
            NHibernate.ISession isession = ((NHibernateSession)session.PlatformSpecificSession).NHibernateISession;
            ISessionImplementor simpl = isession.GetSessionImplementation();
            Dialect dialect = simpl.Factory.Dialect;
            
            string createAutoRevisionStatement;
            if (dialect is MsSql2008Dialect)
                createAutoRevisionStatement =
                    "EXECUTE CreateAutoRevision @RevisionPointID = :RevisionPointID, " +
                    "@RevisionPointTime = :RevisionPointTime, " +
                    "@RevisionPointDescription = :RevisionPointDescription, " +
                    "@SystemUuid = :SystemUuid, " +
                    "@RevisionPointUserId = :RevisionPointUserId, " +
                    "@PublishRevision = :PublishRevision";
            else if (dialect is Oracle10gDialect)
                createAutoRevisionStatement =
                    "BEGIN \"CreateAutoRevision\"(:RevisionPointID, :RevisionPointTime, :RevisionPointDescription, :SystemUuid, :RevisionPointUserId, :PublishRevision); END;";
            else throw new Exception(string.Format("Dialect '{0}' not supported for loading revision identifier.", dialect.ToString()));
            
            NHibernate.ISQLQuery sqlQuery = isession.CreateSQLQuery(createAutoRevisionStatement);
            sqlQuery.SetParameter("RevisionPointID", sessionData.RevisionPointId);
            sqlQuery.SetParameter("RevisionPointTime", sessionData.RevisionPointTime);
            sqlQuery.SetParameter("RevisionPointDescription", string.Empty);
            sqlQuery.SetParameter("SystemUuid", Guid.Empty);
            sqlQuery.SetParameter("RevisionPointUserId", sessionData.DatabaseUserId);
            sqlQuery.SetParameter<bool?>("PublishRevision", null);
            // 60*30 gives 1800 seconds, a 30-minute limit for the procedure.
            sqlQuery.SetTimeout(60*30);
            sqlQuery.ExecuteUpdate();
        }

        /// <summary>
        /// Drops the SQL Server temp tables or empties the Oracle tables that
        /// ConfigureTempRevisionTablesForTransaction filled, on the caller's session.
        /// </summary>
        private static void EndRevision(RiaSession session)
        {
            NHibernate.ISession isession = ((NHibernateSession)session.PlatformSpecificSession).NHibernateISession;
            ISessionImplementor simpl = isession.GetSessionImplementation();
            Dialect dialect = simpl.Factory.Dialect;
            
            string dropTempTablesStatement;
            if (dialect is MsSql2008Dialect)
                dropTempTablesStatement =
                    GenerateDropStatementForTempTable("_revision_point_id") +
                    GenerateDropStatementForTempTable("_SessionVersionedEntities") +
                    GenerateDropStatementForTempTable("_EntityToRevision");
            else if (dialect is Oracle10gDialect)
                dropTempTablesStatement =
                    "BEGIN DELETE FROM \"_revision_point_id\"; " +
                    "DELETE FROM \"_EntityToRevision\"; " +
                    "DELETE FROM \"_revision_id_map\"; END;";
            else throw new Exception(string.Format("Dialect '{0}' not supported for loading revision identifier.", dialect.ToString()));
            
            isession.CreateSQLQuery(dropTempTablesStatement).ExecuteUpdate();
        }
    }
}
