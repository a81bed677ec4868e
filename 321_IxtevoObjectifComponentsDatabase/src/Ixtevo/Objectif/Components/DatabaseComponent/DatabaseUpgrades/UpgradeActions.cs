/*
 * Finds databases whose schema can be upgraded and upgrades one database step by step to the
 * schema version declared by an assembly-level UpgradeSchemaToVersionAttribute. UpgradeDatabase
 * validates the database's schema info and the caller's rights, records the database's user access
 * mode and statistics setting, switches it to single user and then runs one transaction per
 * version: resolve the step class through RegisteredUpgradePackages, check its prerequisites, run
 * it, write the new number with SetDatabaseInfo and re-read it. A failing step is rolled back and
 * reported through a pipe-separated message string, and once the steps have started the saved
 * access settings are restored whether they succeed or fail.
 */
namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Reflection;

    using log4net;

    using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;
    using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
    using Ixtevo.RiaFramework.RiaServices;

    public class UpgradeActions
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(UpgradeActions));

        /// <summary>
        /// Uses the first assembly attribute whose SchemaName equals the given name exactly; a
        /// schema with no attribute is treated as not upgradable and throws.
        /// </summary>
        private static long GetUpgradeAttributSchemaNumber(string schemaName)
        {
            var upgradeSchemaAttribute = Assembly.GetExecutingAssembly().GetCustomAttributes(false)
                .OfType<UpgradeSchemaToVersionAttribute>().FirstOrDefault(a => a.SchemaName == schemaName);

            if (upgradeSchemaAttribute == null)
            {
                throw new Exception(string.Format("Database Schema {0} is not defined as upgradable in 'DatabaseUpgrades'.", schemaName));
            }

            return upgradeSchemaAttribute.UpgradeToSchemaVersion;
        }

        /// <summary>
        /// Searches upgradable database on sqlserver.
        /// </summary>
        /// <param name="connectionInfo">The connection information.</param>
        /// <param name="isSqlAgentRunning">The information about running SqlAgent.</param>
        /// <returns>List of databaseInfos with name and other properties.</returns>
        public static List<DatabaseInfo> SearchUpgradableDatabases(ConnectionInfo connectionInfo, out bool? isSqlAgentRunning)
        {
            var databaseNames = DatabaseActions.SearchDatabases(connectionInfo, out isSqlAgentRunning);

            // Read once before the loop; every found database is then matched against these
            // attributes by schema name.
            var upgradeSchemaAttributes =
                Assembly.GetExecutingAssembly().GetCustomAttributes(false).OfType<UpgradeSchemaToVersionAttribute>()
                    .ToList();

            var upgradableDatabases = new List<DatabaseInfo>();
            // Names are processed in sorted order, so the result list is sorted by name as well.
            foreach (var databaseName in databaseNames.OrderBy(s => s))
            {
                var databaseInfo = DatabaseActions.GetDatabaseInfo(connectionInfo, databaseName);

                // Databases whose info can't be read or which have no schema name are skipped
                // rather than reported as errors.
                if (databaseInfo != null && !string.IsNullOrEmpty(databaseInfo.SchemaName))
                {
                    var upgradeSchemaToVersionAttribute =
                        upgradeSchemaAttributes.FirstOrDefault(a => a.SchemaName == databaseInfo.SchemaName);

                    // Listed only when an attribute exists for the schema and the stored number is
                    // below its target, e.g. stored 41 against target 43 qualifies, stored 43 does
                    // not.
                    if (upgradeSchemaToVersionAttribute != null && databaseInfo.SchemaNumber < upgradeSchemaToVersionAttribute.UpgradeToSchemaVersion)
                    {
                        upgradableDatabases.Add(databaseInfo);
                    }
                }
            }

            return upgradableDatabases;
        }

        /// <summary>
        /// Upgrades the database.
        /// </summary>
        /// <param name="connectionInfo">The connection information.</param>
        /// <param name="databaseName">Name of the database.</param>
        public static void UpgradeDatabase(ConnectionInfo connectionInfo, string databaseName)
        {
            _logger.Info("---------------- UPGRADE - START -------------------------");
            _logger.InfoFormat("Start upgrading database {0} on {1}.", databaseName, connectionInfo.FullInstanceName);

            bool upgradeFinished = false;
            if (connectionInfo == null)
            {
                throw new ArgumentNullException(nameof(connectionInfo));
            }

            if (string.IsNullOrEmpty(databaseName))
            {
                throw new ArgumentNullException(nameof(databaseName));
            }

            var databaseInfo = DatabaseActions.GetDatabaseInfo(connectionInfo, databaseName);

            if (databaseInfo == null)
            {
                throw new Exception($"Can't read DatabaseSchemaInfo from database '{databaseName}'.");
            }

            if (string.IsNullOrEmpty(databaseInfo.SchemaName))
            {
                throw new Exception($"Can't read DatabaseSchemaName from database'{databaseName}'.");
            }

            // The target comes from the assembly attribute; a schema without one throws here,
            // before the upgrade connection is opened.
            var upgradeToSchemaNumber = GetUpgradeAttributSchemaNumber(databaseInfo.SchemaName);

            if (upgradeToSchemaNumber < 0)
            {
                throw new Exception($"upgradeToSchemaNumber is less than 0.");
            }

            // Nothing to do when the database is already at or past the target; this is reported
            // as an error, not as success.
            if (databaseInfo.SchemaNumber >= upgradeToSchemaNumber)
            {
                throw new Exception(
                    $"Database '{databaseName}' has already a equal or higher schemaversion. No upgrade performed.");
            }

            using (var sqlConnection = new SqlConnection(connectionInfo.GetConnectionString(databaseName, false)))
            {
                bool? isSqlServerAgentRunning = null;

                try
                {
                    bool? autoUpdateStatisticsAsyncOn = null;
                    DatabaseUserAccessOption? userAccessOption = null;
                    // This first session is used only to check rights and to read the settings
                    // that must be restored later; it is disposed before the upgrade steps start.
                    using (var db = new SqlSession(sqlConnection))
                    {
                        var hasRoleSysAdmin = DatabaseActions.HasUserRole(SqlServerRole.sysadmin, db);
                        var hasRoleAdmin = DatabaseActions.HasUserRole(SqlServerRole.serveradmin, db);
                        var hasViewServerState = false;
                        if (hasRoleAdmin )
                        {
                            hasViewServerState = DatabaseActions.HasUserServerPermission(db, "VIEW SERVER STATE");
                        }

                        // Exclusive single-user mode may be requested when the login is sysadmin,
                        // or serveradmin with VIEW SERVER STATE; the permission is queried only
                        // for serveradmin.
                        var canSetExclusiveSingleUserMode = hasRoleSysAdmin || (hasRoleAdmin && hasViewServerState) ? true : false;

                        // Sysadmin or db_owner membership is required; this check runs before any
                        // database setting is changed, so when it fails there is nothing for the
                        // finally block below to restore.
                        if (!hasRoleSysAdmin && !DatabaseActions.IsUserMember(db, "db_owner"))
                        {
                            ThrowAndLogException(
                                $"You must be owner of the '{databaseName}' database to process the upgrade. Nothing done.");
                        }

                        // Kept for the error handling below, which picks its message depending on
                        // whether the agent was running.
                        isSqlServerAgentRunning = DatabaseActions.IsSqlServerAgentRunning(sqlConnection);

                        // Both values are read before switching to single user, and
                        // ResetUserAccessMode passes them back in the same argument positions once
                        // the upgrade ends.
                        autoUpdateStatisticsAsyncOn = DatabaseActions.IsAutoUpdateStatisticsAsyncOn(db);
                        userAccessOption = DatabaseActions.GetDatabaseUserMode(db);

                        _logger.InfoFormat($@"AutoUpdateStatisticsAsync: {autoUpdateStatisticsAsyncOn}");
                        _logger.InfoFormat($@"UserAccess: {userAccessOption}");

                        // Switches the database to single user so no other connection interferes
                        // with the schema steps; once this call succeeds, the finally block below
                        // restores the saved mode.
                        DatabaseActions.SetDatabaseUserMode(db, DatabaseUserAccessOption.SINGLE_USER, false,
                            canSetExclusiveSingleUserMode);
                    }

                    // Holds an upgrade failure so the finally block can first restore the access
                    // settings and then rethrow it, or combine it with a restore failure.
                    Exception upgradeException = null;

                    try
                    {
                        // Each pass performs exactly one version step; e.g. stored 41 and target
                        // 43 run the steps to 42 and to 43, and the step to 42 is committed before
                        // the step to 43 begins.
                        while (!upgradeFinished)
                        {
                            var upgradeToSchemaStep = databaseInfo.SchemaNumber + 1;

                            using (var sqlSession = new SqlSession(sqlConnection))
                            {
                                try
                                {
                                    // Each step gets its own RepeatableRead transaction named
                                    // after the versions, e.g. Upgrade_41To42, so a failure undoes
                                    // only the current step and leaves earlier committed steps in
                                    // place.
                                    sqlSession.BeginTransaction(System.Data.IsolationLevel.RepeatableRead,
                                        $"Upgrade_{databaseInfo.SchemaNumber}To{upgradeToSchemaStep}");

                                    var upgradeAction = RegisteredUpgradePackages
                                        .GetUpgradeAction(databaseInfo.SchemaName, databaseInfo.SchemaNumber,
                                            upgradeToSchemaStep);
                                    // A step may refuse to run; this is treated like any other
                                    // step failure and rolled back below.
                                    if (!upgradeAction.CheckPrerequisites(sqlSession))
                                    {
                                        throw new Exception(
                                                $"Prerequisites for upgrade from version {databaseInfo.SchemaNumber} to version {upgradeToSchemaStep} not satisfied.");
                                    }

                                    upgradeAction.UpgradeDatabase(sqlSession);

                                    // set db-version in upgraded database
                                    SetDatabaseInfo(sqlSession, upgradeToSchemaStep);

                                    // Re-read through the same transaction so the uncommitted
                                    // SchemaNumber written above is visible; the result becomes
                                    // the base of the next pass.
                                    databaseInfo = DatabaseActions.GetDatabaseInfo(sqlSession.SqlConnection,
                                        sqlSession.SqlTransaction);

                                    if (databaseInfo == null)
                                    {
                                        throw new Exception(
                                            $"Can't read DatabaseSchemaInfo from database '{databaseName}' during Upgrade");
                                    }

                                    // The stored number must equal the step just run and must
                                    // never pass the overall target; either mismatch fails the
                                    // step.
                                    if (databaseInfo.SchemaNumber != upgradeToSchemaStep)
                                    {
                                        throw new Exception(
                                            $"SchemaNumber after UpgradeStep is {databaseInfo.SchemaNumber} - expected is {upgradeToSchemaStep}.");
                                    }

                                    if (databaseInfo.SchemaNumber > upgradeToSchemaNumber)
                                    {
                                        throw new Exception(
                                            $"SchemaNumber after UpgradeStep is '{databaseInfo.SchemaNumber}' but expected after full upgrade is {upgradeToSchemaNumber}.");
                                    }

                                    // The loop ends only when the stored number equals the target,
                                    // e.g. after the step to 43 with target 43.
                                    upgradeFinished = databaseInfo.SchemaNumber == upgradeToSchemaNumber;

                                    // Committed only after all checks, so a step is either fully
                                    // applied together with its new number or not at all.
                                    sqlSession.Commit();

                                    _logger.Info(
                                        $"Database {databaseName} on {connectionInfo.FullInstanceName} has been successful upgraded to version {databaseInfo.SchemaNumber}.");
                                }
                                catch (Exception ex)
                                {
                                    string upgradeFailedMessage = null;

                                    string transactionLogFileWarningMessage = null;

                                    // The SQL error is recognised as the exception itself or as
                                    // its direct inner exception; deeper nesting is not examined.
                                    var sqlException = (ex as SqlException) ?? ex.InnerException as SqlException;

                                    if (sqlException != null)
                                    {
                                        LogSqlException(sqlException, "upgrade", upgradeToSchemaStep);

                                        // >> Code checks if single user is still not set - due to an stopped service SqlServerAgent during upgrade process
                                        if (sqlException.Number == 924 && sqlException.State == 1 && sqlException.Class == 14)
                                        {
                                            if (isSqlServerAgentRunning == true)
                                            {
                                                upgradeFailedMessage = "It was recognized that the service 'Sql Server Agent' is active.Processes that access the database can lead to the failure of the upgrade. Please stop the corresponding services and perform the upgrade again.";
                                                // _MESSAGE_ strings carry a resource key and
                                                // pipe-separated arguments; they are appended to the
                                                // message thrown below.
                                                transactionLogFileWarningMessage = "_MESSAGE_|DbUpgrade_Exceptions_SingleUserSqlAgent";
                                            }
                                            else
                                            {
                                                upgradeFailedMessage = "Processes that access the database can lead to the failure of the upgrade. Please check and if necessary stop corresponding services and perform the upgrade again.";
                                                transactionLogFileWarningMessage = "_MESSAGE_|DbUpgrade_Exceptions_SingleUser";
                                            }

                                            _logger.Warn(upgradeFailedMessage);
                                        }
                                        else if (sqlException.Number == 9002 && sqlException.Class == 17)
                                        {
                                            // Per the message text, this combination is reported
                                            // as the transaction log reaching its size limit.
                                            upgradeFailedMessage = "Upgrade failed due to transaction log max size limit. Please increase transaction log max size and perfrom the upgrade again.";
                                            transactionLogFileWarningMessage = "_MESSAGE_|DbUpgrade_Exceptions_TransactionLogFile";

                                            _logger.Warn(upgradeFailedMessage);
                                        }
                                    }
                                    
                                    var upgradeErrorMessage = $"Upgrading database {databaseName} on {connectionInfo.FullInstanceName} to version {upgradeToSchemaStep} failed.";
                                    // Example of the final message for database Db on instance Srv
                                    // failing at step 42 with no special case:
                                    // _MESSAGE_|DbUpgrade_Exceptions_UpgradeFailed|Db|Srv|42|_MESSAGE_|DbUpgrade_Exceptions_RollbackInfo|Db|Srv.
                                    var resourceErrorMessage = $"_MESSAGE_|DbUpgrade_Exceptions_UpgradeFailed|{databaseName}|{connectionInfo.FullInstanceName}|{upgradeToSchemaStep}";
                                    
                                    // The original exception is logged here because a failed
                                    // rollback below replaces it with an exception that carries no
                                    // inner exception.
                                    _logger.Error(upgradeErrorMessage, ex);

                                    // >> Rollback changes
                                    string rollbackInfoErrorMessage;
                                    string rollbackResourceErrorMessage;

                                    try
                                    {
                                        _logger.Error("Try rollback.");
                                        // Undoes only the current step; steps committed in earlier
                                        // passes stay applied, and the stored version reflects the
                                        // last successful step.
                                        sqlSession.Rollback();
                                    }
                                    catch (Exception exInner)
                                    {
                                        var sqlExceptionRollback = exInner as SqlException;

                                        if (sqlExceptionRollback != null)
                                        {
                                            LogSqlException(sqlExceptionRollback, "rollback", upgradeToSchemaStep);
                                        }

                                        var rollbackErrorMessage = $"Rollback Failed. Changes on database {databaseName} on {connectionInfo.FullInstanceName} have NOT been rolled back. Perform database restore to avoid errors on database.";
                                        var rollbackFailedResourceMessage = $"_MESSAGE_|DbUpgrade_Exceptions_RollbackFailed|{databaseName}|{connectionInfo.FullInstanceName}";
                                        _logger.Fatal(rollbackErrorMessage, exInner);
                                        // Only the resource string is thrown, so callers learn
                                        // that the database may be inconsistent rather than which
                                        // step error occurred.
                                        throw new Exception(rollbackFailedResourceMessage);
                                    }

                                    rollbackInfoErrorMessage = $"Changes on database {databaseName} on {connectionInfo.FullInstanceName} have been rollbacked.";
                                    rollbackResourceErrorMessage = $"_MESSAGE_|DbUpgrade_Exceptions_RollbackInfo|{databaseName}|{connectionInfo.FullInstanceName}";

                                    _logger.Error(rollbackInfoErrorMessage);
                                    // The original error stays attached as inner exception; the
                                    // special-case key is appended only when one of the known SQL
                                    // errors matched.
                                    throw new Exception(transactionLogFileWarningMessage == null ? $"{resourceErrorMessage}|{rollbackResourceErrorMessage}" 
                                        : $"{resourceErrorMessage}|{rollbackResourceErrorMessage}|{transactionLogFileWarningMessage}", ex);
                                }
                            }
                        }

                        // Reached only when every step committed; the catch below stores any
                        // failure instead of letting it escape at once.
                        string upgradeSuccessMessage = $"Upgrading database {databaseName} on {connectionInfo.FullInstanceName} was successful.";

                        _logger.Info(upgradeSuccessMessage);
                    }
                    catch (Exception innerException)
                    {
                        // store exception to throw later during the 'finally'-block
                        upgradeException = innerException;
                    }
                    finally
                    {
                        // A fresh session on the same connection restores the access mode and
                        // statistics setting, whether the steps succeeded or failed.
                        using (var db = new SqlSession(sqlConnection))
                        {
                            try
                            {
                                ResetUserAccessMode(db, userAccessOption, autoUpdateStatisticsAsyncOn);
                            }
                            catch (Exception innerException)
                            {
                                // A restore failure alone is rethrown as is; together with an
                                // upgrade failure, both are reported through an
                                // AggregateException.
                                if (upgradeException == null)
                                {
                                    throw;
                                }
                                else
                                {
                                    throw new AggregateException("Upgrade failed.", new List<Exception>
                                    {
                                        upgradeException,
                                        innerException
                                    });
                                }
                            }

                            // Restoring succeeded, so the stored upgrade failure can now be
                            // rethrown.
                            if (upgradeException != null)
                            {
                                throw upgradeException;
                            }
                        }
                    }
                }
                catch (AggregateException aggrEx)
                {
                    // Each inner exception is logged separately before rethrowing, so neither the
                    // upgrade error nor the restore error is lost from the log.
                    foreach (var ex in aggrEx.InnerExceptions)
                    {
                        _logger.Error(ex.Message, ex);
                    }

                    throw;
                }
                catch (Exception ex)
                {
                    // Other failures are logged once more here, including those already logged by
                    // ThrowAndLogException, and then rethrown unchanged.
                    _logger.Error(ex.Message, ex);

                    throw;
                }
                finally
                {
                    // Written on every exit from the upgrade block, successful or not.
                    _logger.Info("---------------- UPGRADE - END ---------------------------");
                }
            }
        }

        private static void LogSqlException(SqlException sqlException, string upgradeAction, long schemaVersion)
        {
            // A null argument logs nothing.
            if (sqlException == null)
            {
                return;
            }

            // Number, state and class are logged because they are the values the upgrade uses to
            // choose its special-case messages.
            var sqlExceptionDescriptor = $"Number: {sqlException.Number}, State: {sqlException.State}, Class: {sqlException.Class}";
            _logger.Error($"Database upgrade to schema version {schemaVersion} failed at action '{upgradeAction}' with following SqlException => {sqlExceptionDescriptor}.");
        }

        /// <summary>
        /// Update all (initial) values at specified database.
        /// </summary>
        /// <param name="sqlSession">The sqlSession to specified database connection.</param>
        /// <param name="upgradeToSchemaNumber">The upgradeStep number to be done.</param>
        public static void SetDatabaseInfo(SqlSession sqlSession, long upgradeToSchemaNumber)
        {
            // The command runs on the session's connection and transaction, so an open session is
            // required; the update then commits or rolls back together with the current step.
            if (sqlSession.State != System.Data.ConnectionState.Open)
            {
                throw new Exception(
                    $"ExecuteSqlScriptAction needs an open SqlConnection. Current connectionState is {sqlSession.State}.");
            }

            using (var sqlCommand = new SqlCommand())
            {
                // There is no WHERE clause, so every row of DatabaseSchema gets the new number and
                // a UTC timestamp; the number is a long, so interpolating it yields only digits.
                sqlCommand.CommandText = $@"UPDATE [{sqlSession.Database}].[dbo].[DatabaseSchema] SET [SchemaNumber] = {upgradeToSchemaNumber}, [LastUpgradedAt] = getutcdate()";
                sqlCommand.CommandType = System.Data.CommandType.Text;
                sqlCommand.Connection = sqlSession.SqlConnection;
                sqlCommand.Transaction = sqlSession.SqlTransaction;

                DatabaseActions.ExecuteNonQuery(sqlCommand, "Read Schemainformations from Database failed.");
            }

            _logger.DebugFormat($@"Execute 'UPDATE DatabaseSchema' in Database {sqlSession.Database} on {sqlSession.DataSource}.");
        }

        /// <summary>
        /// Resets the user access mode.
        /// </summary>
        /// <param name="sqlSession">The sql session.</param>
        /// <param name="resetToDatabaseUserAccessOption">The reset to database user access option.</param>
        /// <param name="autoUpdateStatisticsAsyncOn">The automatic update statistics async on.</param>
        private static void ResetUserAccessMode(SqlSession sqlSession, DatabaseUserAccessOption? resetToDatabaseUserAccessOption, bool? autoUpdateStatisticsAsyncOn)
        {
            try
            {
                // The last argument is false here, while the switch to single user passes the
                // computed exclusive-mode flag; the saved values go back unchanged.
                DatabaseActions.SetDatabaseUserMode(sqlSession, resetToDatabaseUserAccessOption, autoUpdateStatisticsAsyncOn, false);
            }
            catch (Exception ex)
            {
                // Any failure is wrapped in a message asking for a manual reset, logged and
                // thrown; UpgradeDatabase then combines it with a pending upgrade error if there
                // is one.
                ThrowAndLogException("Reset userAccessMode failed. (See log and reset manually).", ex);
            }
        }

        /// <summary>
        /// Throws the and log exception.
        /// </summary>
        /// <param name="message">The exception message.</param>
        private static void ThrowAndLogException(string message)
        {
            ThrowAndLogException(message, null);
        }

        /// <summary>
        /// Throws the and log exception.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="innerException">The inner exception.</param>
        private static void ThrowAndLogException(string message, Exception innerException)
        {
            // Logs before throwing, so the message reaches the log even if a caller swallows the
            // exception; the outer catch in UpgradeDatabase logs it a second time.
            var exception = new Exception(message, innerException);
            _logger.Error(exception.Message, exception);
            throw exception;
        }
    }
}
