/*
 * Creates, adapts, discovers and administers SQL Server databases through static helpers. Each
 * helper either opens its own SqlConnection or runs on a caller-supplied SqlSession. Creating and
 * preparing a database runs on a master connection in a fixed order: check the server version and
 * FILESTREAM level, resolve the file locations, then issue CREATE or ALTER DATABASE text built
 * from escaped names. Schema creation reads a script, splits it on GO lines and runs the batches
 * inside one transaction. Discovery merges local instances read from the registry with instances
 * found on the network, lists the accessible user databases and reads a DatabaseSchema row from
 * each. The session-based runners serialize their commands behind one static lock, and the two
 * execute helpers raise any command timeout below 900 seconds to 900.
 */
using Microsoft.Win32;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCommon;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement
{
    /// <summary>
    /// Has no instance state. Everything shared lives in the static logger, the static lock object
    /// and the two constants at the bottom of the class.
    /// </summary>
    public class DatabaseActions
    {
        /// <summary>
        /// Asks connectionInfo for a connection string aimed at master, because the target database
        /// does not exist yet, and passes it on to the string overload.
        /// </summary>
        public static void CreateDatabaseAction(ConnectionInfo connectionInfo,
            string databaseName)
        {
            CreateDatabaseAction(connectionInfo.GetConnectionString("master"), databaseName);
        }

        /// <summary>
        /// Creates the database with four files: a primary mdf, an ndf in a separate default
        /// filegroup, a FILESTREAM container, and an ldf log. It then makes the ndf filegroup the
        /// default, enables snapshot isolation and sets the compatibility level. Every failure,
        /// including the precondition checks, is logged and rethrown as one localized exception
        /// that keeps the original as its inner exception.
        /// </summary>
        public static void CreateDatabaseAction(string masterDatabaseConnectionString,
            string databaseName)
        {
            _logger.InfoFormat("Start creating database {0}.", databaseName);

            using (var sqlConnection = new SqlConnection(masterDatabaseConnectionString))
            {
                try
                {
                    // OpenSqlConnection opens the connection only if it is not already open. On
                    // failure it logs the SqlException number, class and state and rethrows, so
                    // the catch below still wraps the error.
                    OpenSqlConnection(sqlConnection);

                    // Runs first so an unsupported or unreachable server stops the work before any
                    // DDL is sent. DataSource is the server name from the connection string and
                    // appears only in the error messages.
                    CheckSqlServerVersion(sqlConnection, sqlConnection.DataSource);

                    // The CREATE DATABASE built below includes a CONTAINS FILESTREAM filegroup, so
                    // the instance's effective FILESTREAM level is checked before anything is
                    // created.
                    var fileStreamLevelCmd = new SqlCommand("SELECT  SERVERPROPERTY ('FilestreamEffectiveLevel')",
                        sqlConnection);
                    // A NULL property value comes back as DBNull, whose ToString is empty. The
                    // IsNullOrEmpty test below turns that into the "can't determine" exception
                    // rather than a parse attempt.
                    var effectiveFileStreamLevelString = fileStreamLevelCmd.ExecuteScalar().ToString();
                    short effectiveFileStreamLevel;
                    if (string.IsNullOrEmpty(effectiveFileStreamLevelString) ||
                        !short.TryParse(effectiveFileStreamLevelString, out effectiveFileStreamLevel))
                    {
                        throw new Exception("Can't determine FileStreamEffectiveLevel of the sql-server instance.");
                    }

                    // The checks pass only a level of 2 or higher. The messages describe 0 as
                    // FILESTREAM disabled and 1 as lacking Win32 streaming access.
                    if (effectiveFileStreamLevel < 1)
                    {
                        throw new Exception(
                            "FileStreamEffectiveLevel is 0 --> Filestreams are disabled. You must enable Filestreams for this sql-server instance.");
                    }

                    if (effectiveFileStreamLevel == 1)
                    {
                        throw new Exception(
                            "FileStreamEffectiveLevel is 1 --> Win32 streaming access for Filestreams are not enabled for this sql-server instance. You must enable this.");
                    }

                    string dataFilePath, logFilePath;
                    // Uses the instance default data and log directories when both can be read.
                    // Otherwise it uses the directory of master's mdf for both.
                    GetDatabaseFilesLocationPaths(sqlConnection, out dataFilePath, out logFilePath);

                    // The database name becomes the base file name, and the extensions are added
                    // in the SQL text. For example, directory "D:\Data\" and name "Sales" give
                    // "D:\Data\Sales", which becomes "D:\Data\Sales.mdf",
                    // "D:\Data\Sales_DefaultFileGroup.ndf" and the directory
                    // "D:\Data\Sales_DefaultFileStreamGroup".
                    var dataFilePathString = Path.Combine(dataFilePath, databaseName);
                    var logFilePathSring = Path.Combine(logFilePath, databaseName);

                    // Names go inside [ ] brackets, so a closing bracket is doubled ("a]b" becomes
                    // "a]]b"). Paths go inside N'...' literals, so apostrophes are doubled. The
                    // raw databaseName is still used for logging and for
                    // SetDatabaseCompatibilityLevel, which escapes it itself.
                    var escapedDatabaseName = EscapeIdentifier(databaseName);
                    var escapedDataFilePath = EscapeLiteral(dataFilePathString);
                    var escapedLogFilePath = EscapeLiteral(logFilePathSring);

                    // Builds one statement of the form CREATE DATABASE [X] ON PRIMARY (...),
                    // FILEGROUP [X_DefaultFileGroup] (...), FILEGROUP [X_DefaultFileStreamGroup]
                    // CONTAINS FILESTREAM (...) LOG ON (...). The commas between the parts are
                    // part of the appended fragments, so the order of the Append calls must stay
                    // as it is.
                    var createDatabaseSqlCommands = new StringBuilder();
                    createDatabaseSqlCommands.Append(string.Format("CREATE DATABASE [{0}] ON PRIMARY ", escapedDatabaseName));
                    // Each logical file name is derived from the database name. For "Sales" the
                    // primary file is named Sales_data with physical file "<data dir>\Sales.mdf".
                    createDatabaseSqlCommands.Append(string.Format("( Name = [{0}_data], FILENAME = N'{1}.mdf' ),", escapedDatabaseName, escapedDataFilePath));
                    createDatabaseSqlCommands.Append(string.Format("FILEGROUP [{0}_DefaultFileGroup] ", escapedDatabaseName));
                    createDatabaseSqlCommands.Append(string.Format("( Name = [{0}_DefaultFileGroup], FILENAME = N'{1}_DefaultFileGroup.ndf' ),", escapedDatabaseName, escapedDataFilePath));
                    createDatabaseSqlCommands.Append(string.Format("FILEGROUP [{0}_DefaultFileStreamGroup] CONTAINS FILESTREAM ", escapedDatabaseName));
                    // A FILESTREAM container is a directory, so this FILENAME has no extension,
                    // unlike the mdf, ndf and ldf entries.
                    createDatabaseSqlCommands.Append(string.Format("( Name = [{0}_DefaultFileStreamGroup], FILENAME = N'{1}_DefaultFileStreamGroup' ) ", escapedDatabaseName, escapedDataFilePath));
                    createDatabaseSqlCommands.Append("LOG ON ");
                    createDatabaseSqlCommands.Append(string.Format("( Name = [{0}_log], FILENAME = N'{1}.ldf' );", escapedDatabaseName, escapedLogFilePath));

                    // ExecuteNonQuery raises the command timeout to at least 900 seconds and wraps
                    // any failure with the given text. The outer catch then wraps that once more
                    // with the localized message.
                    ExecuteNonQuery(new SqlCommand(createDatabaseSqlCommands.ToString(), sqlConnection),
                        "Creation of database failed.");

                    // Runs after creation because the filegroup must exist first. Once it is the
                    // default, objects created without an explicit filegroup go to the ndf file
                    // instead of PRIMARY.
                    ExecuteNonQuery(
                        new SqlCommand(
                            string.Format("ALTER DATABASE [{0}] MODIFY FILEGROUP [{0}_DefaultFileGroup] DEFAULT;",
                                escapedDatabaseName), sqlConnection), "Setting defaultFileGroup failed.");
                    ExecuteNonQuery(
                        new SqlCommand(
                            string.Format("ALTER DATABASE [{0}] SET ALLOW_SNAPSHOT_ISOLATION ON;", escapedDatabaseName),
                            sqlConnection),
                        "Allowing Snapshot for database failed.");

                    // A new database always gets the level from _databaseCompatibilityLevel, with
                    // no comparison. PrepareDatabaseAction compares first.
                    SetDatabaseCompatibilityLevel(sqlConnection, databaseName, _databaseCompatibilityLevel);

                    _logger.InfoFormat("Database {0} has been created successfully.", databaseName);
                }
                catch (Exception exception)
                {
                    // The localized resource is cast with "as string", and {0} in it receives the
                    // database name.
                    var message = string.Format(
                        LocalizationManager.Instance.Localize(
                            "DatabaseManager_Exception_CreateDatabaseXFailed") as string, databaseName);
                    _logger.Error(message, exception);
                    throw new Exception(message, exception);
                }
            }
        }

        /// <summary>
        /// Brings an existing database to the layout that CreateDatabaseAction produces. It repeats
        /// the version and FILESTREAM checks. It adds the two filegroups and their files only when
        /// the database has no FILESTREAM file yet, then always enables snapshot isolation and
        /// changes the compatibility level only when it differs. Failures are wrapped with the same
        /// localized "create failed" message as CreateDatabaseAction.
        /// </summary>
        public static void PrepareDatabaseAction(string masterDatabaseConnectionString,
            string databaseName)
        {
            _logger.InfoFormat("Start creating database {0}.", databaseName);

            using (var sqlConnection = new SqlConnection(masterDatabaseConnectionString))
            {
                try
                {
                    OpenSqlConnection(sqlConnection);

                    CheckSqlServerVersion(sqlConnection, sqlConnection.DataSource);

                    var fileStreamLevelCmd = new SqlCommand("SELECT  SERVERPROPERTY ('FilestreamEffectiveLevel')",
                        sqlConnection);
                    var effectiveFileStreamLevelString = fileStreamLevelCmd.ExecuteScalar().ToString();
                    short effectiveFileStreamLevel;
                    if (string.IsNullOrEmpty(effectiveFileStreamLevelString) ||
                        !short.TryParse(effectiveFileStreamLevelString, out effectiveFileStreamLevel))
                    {
                        throw new Exception("Can't determine FileStreamEffectiveLevel of the sql-server instance.");
                    }

                    if (effectiveFileStreamLevel < 1)
                    {
                        throw new Exception(
                            "FileStreamEffectiveLevel is 0 --> Filestreams are disabled. You must enable Filestreams for this sql-server instance.");
                    }

                    if (effectiveFileStreamLevel == 1)
                    {
                        throw new Exception(
                            "FileStreamEffectiveLevel is 1 --> Win32 streaming access for Filestreams are not enabled for this sql-server instance. You must enable this.");
                    }

                    // Only the bracket-escaped name is needed for the checks and ALTER statements.
                    // The literal-escaped form is built later, inside the branch that needs it.
                    var escapedDatabaseName = EscapeIdentifier(databaseName);

                    // check existing default fileGroup
                    var defaultFileGroupCmd =
                        new SqlCommand(
                            string.Format("SELECT Name FROM [{0}].sys.database_files WHERE type = 2;", escapedDatabaseName),
                            sqlConnection);
                    // In sys.database_files, type 2 marks a FILESTREAM file. When there is none,
                    // ExecuteScalar returns null, and the test below treats that the same as an
                    // empty name.
                    var resultDefaultFileStreamName = defaultFileGroupCmd.ExecuteScalar();

                    // A missing or empty FILESTREAM file name means the database still needs the
                    // default filegroups. A database that already has any FILESTREAM file skips
                    // the whole block.
                    if (string.IsNullOrEmpty(resultDefaultFileStreamName == null
                        ? string.Empty
                        : resultDefaultFileStreamName.ToString())) // Default filestreamgroup doesn't exists.
                    {
                        // Get FilePathLocation
                        var escapedDatabaseLiteral = EscapeLiteral(databaseName);
                        // Derives the primary data file's directory by cutting physical_name just
                        // before "<name>.mdf". For example, physical_name "D:\Data\sales.mdf" with
                        // name "sales" gives "D:\Data\". The match runs against the lowercased
                        // physical_name, and when nothing matches, the ELSE branch returns an
                        // empty string.
                        var dataFilePathCommandText = new StringBuilder();
                        dataFilePathCommandText.AppendLine(string.Format("SELECT CASE WHEN CHARINDEX(N'{0}.mdf', LOWER(physical_name)) > 0", escapedDatabaseLiteral));
                        dataFilePathCommandText.AppendLine(string.Format("THEN SUBSTRING(physical_name, 1, CHARINDEX(N'{0}.mdf', LOWER(physical_name)) - 1)", escapedDatabaseLiteral));
                        dataFilePathCommandText.AppendLine(string.Format("ELSE '' END FROM [{0}].sys.database_files WHERE file_id = 1;", escapedDatabaseName));
                        var dataFilePathCmd = new SqlCommand(dataFilePathCommandText.ToString(), sqlConnection);
                        // An empty result means the mdf is not named after the database, so the
                        // new files' location cannot be derived and the method stops before
                        // changing anything.
                        var dataFilePath = dataFilePathCmd.ExecuteScalar().ToString();
                        if (string.IsNullOrEmpty(dataFilePath))
                        {
                            _logger.ErrorFormat(
                                "Could not read 'mdf' file of the {0} database. 'mdf' file must have the same name as database.",
                                databaseName);
                            throw new Exception(
                                string.Format(
                                    "Can't determine DATA-Path of the sql-server instance. Please verify that 'mdf' file has same name as name of '{0}' database",
                                    databaseName));
                        }
                        // ReSharper disable once PossibleNullReferenceException
                        var dataFilePathString = Path.Combine(dataFilePath, databaseName);
                        // The combined path becomes part of N'...' literals in the ADD FILE
                        // statements, so apostrophes in it are doubled.
                        var escapedDataFilePath = EscapeLiteral(dataFilePathString);

                        // The order matters. Both filegroups must exist before ADD FILE ... TO
                        // FILEGROUP can target them, and the default switch comes last, after the
                        // regular filegroup has its file.
                        ExecuteNonQuery(
                            new SqlCommand(string.Format("ALTER DATABASE [{0}] ADD FILEGROUP [{0}_DefaultFileGroup];",
                                escapedDatabaseName), sqlConnection), "Create default fileGroup failed.");
                        ExecuteNonQuery(
                            new SqlCommand(
                                string.Format(
                                    "ALTER DATABASE [{0}] ADD FILEGROUP [{0}_DefaultFileStreamGroup] CONTAINS FILESTREAM;",
                                    escapedDatabaseName),
                                sqlConnection), "Create default fileStreamGroup failed.");
                        ExecuteNonQuery(new SqlCommand(
                            string.Format(
                                "ALTER DATABASE [{0}] ADD FILE (NAME = [{0}_DefaultFileGroup], FILENAME = N'{1}_DefaultFileGroup.ndf') TO FILEGROUP [{0}_DefaultFileGroup];",
                                escapedDatabaseName, escapedDataFilePath), sqlConnection),
                            "Create default fileGroup file failed.");
                        ExecuteNonQuery(new SqlCommand(
                            string.Format(
                                "ALTER DATABASE [{0}] ADD FILE (NAME = [{0}_DefaultFileStreamGroup], FILENAME = N'{1}_DefaultFileStreamGroup') TO FILEGROUP [{0}_DefaultFileStreamGroup];",
                                escapedDatabaseName, escapedDataFilePath), sqlConnection),
                            "Create default fileStreamGroup file failed.");
                        ExecuteNonQuery(
                            new SqlCommand(
                                string.Format("ALTER DATABASE [{0}] MODIFY FILEGROUP [{0}_DefaultFileGroup] DEFAULT;",
                                    escapedDatabaseName), sqlConnection), "Setting defaultFileGroup failed.");
                    }

                    // Runs on every prepare, whether or not the filegroups were just added.
                    ExecuteNonQuery(
                        new SqlCommand(
                            string.Format("ALTER DATABASE [{0}] SET ALLOW_SNAPSHOT_ISOLATION ON;", escapedDatabaseName),
                            sqlConnection),
                        "Allowing Snapshot for database failed.");

                    // Reads sys.databases first and issues ALTER only on a mismatch. For example,
                    // a current level of 130 against the expected 100 leads to one ALTER; a level
                    // already at 100 leads to none.
                    if (!DatabaseCompatibilityLevelEqualsTo(sqlConnection, databaseName, _databaseCompatibilityLevel))
                        SetDatabaseCompatibilityLevel(sqlConnection, databaseName, _databaseCompatibilityLevel);

                    _logger.InfoFormat("Database {0} has been prepared successfully.", databaseName);
                }
                catch (Exception exception)
                {
                    var message = string.Format(
                        LocalizationManager.Instance.Localize(
                            "DatabaseManager_Exception_CreateDatabaseXFailed") as string, databaseName);
                    _logger.Error(message, exception);
                    throw new Exception(message, exception);
                }
            }
        }

        /// <summary>
        /// Targets the database itself rather than master, so the script's statements run in that
        /// database.
        /// </summary>
        public static void CreateSchemaAction(ConnectionInfo connectionInfo, string databaseName, string databaseSchemaFilePath)
        {
            CreateSchemaAction(connectionInfo.GetConnectionString(databaseName), databaseName, databaseSchemaFilePath);
        }

        /// <summary>
        /// Runs a whole schema script inside one transaction named "CreateSchema". The script file
        /// is read completely into memory and split into GO batches by ExecuteSqlScriptAction. The
        /// transaction is committed only after every batch succeeds. Otherwise it is rolled back,
        /// and the thrown message states whether the rollback worked.
        /// </summary>
        public static void CreateSchemaAction(string connectionString, string databaseName,
            string databaseSchemaFilePath)
        {
            _logger.InfoFormat("Start creating schema in database {0}.", databaseName);

            using (var sqlConnection = new SqlConnection(connectionString))
            {
                OpenSqlConnection(sqlConnection);

                // Starts the transaction before the try block, so the catch block can always refer
                // to it when rolling back.
                var transaction = sqlConnection.BeginTransaction("CreateSchema");

                try
                {
                    // A missing or unreadable file throws here, inside the try, so it also leads
                    // to a rollback of the still-empty transaction.
                    using (var streamReader = new StreamReader(databaseSchemaFilePath))
                    {
                        var sqlCode = streamReader.ReadToEnd();
                        ExecuteSqlScriptAction(sqlConnection, transaction, sqlCode);
                    }

                    // Reached only when every batch has run. Any earlier exception skips the
                    // commit.
                    transaction.Commit();

                    _logger.InfoFormat("Schema in database {0} has been created successfully.", databaseName);
                }
                catch (Exception exception)
                {
                    var creationErrorMessage = string.Format(
                        LocalizationManager.Instance.Localize(
                            "DatabaseManager_Exception_SchemaCreationInXFailed") as string, databaseName);

                    _logger.Error(creationErrorMessage, exception);

                    // This initial value is always overwritten below before it is used.
                    var rollbackErrorMessage = string.Empty;

                    try
                    {
                        _logger.Error("Try rollback.");
                        transaction.Rollback();
                    }
                    catch (Exception rollbackException)
                    {
                        var rollbackFatalMessage = string.Format(
                            LocalizationManager.Instance.Localize(
                                "DatabaseManager_Exception_RollBackInXFailed") as string, databaseName);

                        _logger.Fatal(rollbackFatalMessage, rollbackException);

                        // The thrown exception carries only the localized message. The rollback
                        // exception and the original failure appear only in the log.
                        throw new Exception(rollbackFatalMessage);
                    }

                    rollbackErrorMessage = string.Format(
                        LocalizationManager.Instance.Localize(
                            "DatabaseManager_Exception_ChangesInXUndone") as string, databaseName);

                    _logger.Error(rollbackErrorMessage);

                    // Joins the creation and rollback messages with a newline. The original
                    // exception is logged above but is not attached as an inner exception.
                    throw new Exception(creationErrorMessage + "\n" + rollbackErrorMessage);
                }
            }
        }

        /// <summary>
        /// Dropping requires a connection that is not using the target database, so the connection
        /// string is built for master.
        /// </summary>
        public static void DropDatabaseAction(ConnectionInfo connectionInfo, string databaseName)
        {
            DropDatabaseAction(connectionInfo.GetConnectionString("master"), databaseName);
        }

        /// <summary>
        /// Sends both statements as one batch and wraps any failure with the localized "drop
        /// failed" message, keeping the original as the inner exception.
        /// </summary>
        public static void DropDatabaseAction(string masterDbConnectionString, string databaseName)
        {
            _logger.InfoFormat("Drop database {0}.", databaseName);

            using (var sqlConnection = new SqlConnection(masterDbConnectionString))
            {
                try
                {
                    OpenSqlConnection(sqlConnection);

                    var sqlDropCommand = new StringBuilder();
                    // SINGLE_USER WITH ROLLBACK IMMEDIATE disconnects other sessions and rolls
                    // back their open transactions. Without it, DROP DATABASE fails while another
                    // connection uses the database.
                    sqlDropCommand.AppendLine(string.Format("ALTER DATABASE [{0}] SET SINGLE_USER WITH ROLLBACK IMMEDIATE;", EscapeIdentifier(databaseName)));
                    sqlDropCommand.AppendLine(string.Format("DROP DATABASE [{0}];", EscapeIdentifier(databaseName)));

                    ExecuteNonQuery(new SqlCommand(sqlDropCommand.ToString(), sqlConnection),
                        "Deletion of database failed.");

                    _logger.InfoFormat("Database {0} has been dropped successfully.", databaseName);
                }
                catch (Exception exception)
                {
                    var message = string.Format(
                        LocalizationManager.Instance.Localize(
                            "DatabaseManager_Exception_DropDatabaseXFailed") as string, databaseName);
                    _logger.Error(message, exception);
                    throw new Exception(message, exception);
                }
            }
        }

        /// <summary>
        /// Reads the database's is_auto_update_stats_async_on flag through a parameterised query on
        /// the session's connection and transaction. A null database name becomes DBNull, which
        /// matches no row. ExecuteScalar then returns null, and Convert.ToBoolean(null) yields
        /// false.
        /// </summary>
        public static bool IsAutoUpdateStatisticsAsyncOn(SqlSession sqlSession)
        {
            try
            {
                var command =
                    new SqlCommand(
                        "select is_auto_update_stats_async_on from sys.databases where Name = @dbName",
                        sqlSession.SqlConnection,
                        sqlSession.SqlTransaction);
                command.Parameters.AddWithValue("@dbName", (object) sqlSession.Database ?? DBNull.Value);
                return
                    Convert.ToBoolean(command.ExecuteScalar());
            }
            catch (Exception e)
            {
                throw new Exception($"Could not deactivate 'AutoUpdateStatisticsAsync' for database {sqlSession.Database}");
            }
        }

        /// <summary>
        /// Inserts the enum member's name into IS_SRVROLEMEMBER. The function returns 1 or 0, or
        /// NULL for a name it does not know. Convert.ToBoolean cannot convert DBNull, so the NULL
        /// case ends in the generic exception below.
        /// </summary>
        public static bool HasUserRole(SqlServerRole sqlServerRole, SqlSession sqlSession)
        {
            try
            {
                return
                    Convert.ToBoolean(
                        new SqlCommand($"SELECT IS_SRVROLEMEMBER('{sqlServerRole}')", sqlSession.SqlConnection,
                            sqlSession.SqlTransaction).ExecuteScalar());
            }
            catch (Exception exception)
            {
                throw new Exception("Can not determine the role of the connected user.");
            }
        }

        /// <summary>
        /// IS_MEMBER receives the name as a parameter, and null is sent as DBNull. Any failure,
        /// including a NULL result that Convert.ToBoolean cannot convert, is replaced by a message
        /// without an inner exception.
        /// </summary>
        public static bool IsUserMember(SqlSession sqlSession, string groupOrRole)
        {
            try
            {
                var command = new SqlCommand("SELECT IS_MEMBER(@groupOrRole)", sqlSession.SqlConnection,
                    sqlSession.SqlTransaction);
                command.Parameters.AddWithValue("@groupOrRole", (object) groupOrRole ?? DBNull.Value);
                return
                    Convert.ToBoolean(command.ExecuteScalar());
            }
            catch (Exception exception)
            {
                throw new Exception("Can not determine the membership of the connected user.");
            }
        }

        /// <summary>
        /// fn_my_permissions lists the caller's server-level permissions one per row. Counting the
        /// matching rows gives 1 when the permission is held and 0 when it is not, so only an exact
        /// 1 returns true.
        /// </summary>
        public static bool HasUserServerPermission(SqlSession sqlSession, string serverPermission)
        {
            try
            {
                var command =
                    new SqlCommand(
                        "SELECT COUNT(1) FROM fn_my_permissions(NULL, 'SERVER') WHERE permission_name = @permission",
                        sqlSession.SqlConnection,
                        sqlSession.SqlTransaction);
                command.Parameters.AddWithValue("@permission", (object) serverPermission ?? DBNull.Value);
                return
                    Convert.ToInt32(command.ExecuteScalar()) == 1;
            }
            catch (Exception exception)
            {
                throw new Exception("Can not determine permission of the connected user.");
            }
        }

        /// <summary>
        /// DATABASEPROPERTYEX returns the UserAccess setting as text such as "MULTI_USER". That
        /// text is parsed by member name, so the enum names must match it exactly, including case.
        /// A NULL or non-text result throws, and every failure is replaced by a message without an
        /// inner exception.
        /// </summary>
        public static DatabaseUserAccessOption GetDatabaseUserMode(SqlSession sqlSession)
        {
            try
            {
                var command =
                    new SqlCommand(
                        "select DATABASEPROPERTYEX (@dbName , 'UserAccess' )",
                        sqlSession.SqlConnection,
                        sqlSession.SqlTransaction);
                command.Parameters.AddWithValue("@dbName", (object) sqlSession.Database ?? DBNull.Value);
                var result = command.ExecuteScalar() as string;
                if (string.IsNullOrEmpty(result))
                {
                    throw new Exception("empty result from query checkUserAccessOption");
                }

                return (DatabaseUserAccessOption) Enum.Parse(typeof (DatabaseUserAccessOption), result);
            }
            catch (Exception exception)
            {
                throw new Exception($"Can not determine the userAccessOption set on database {sqlSession.Database}.");
            }
        }

        /// <summary>
        /// Switches the mode without turning asynchronous statistics back on and without killing
        /// running statistics jobs.
        /// </summary>
        public static void SetDatabaseUserMode(SqlSession sqlSession,
            DatabaseUserAccessOption userAccessOption)
        {
            SetDatabaseUserMode(sqlSession, userAccessOption, false, false);
        }

        /// <summary>
        /// Compares the current access mode with the requested one and returns early when they
        /// match. Before the ALTER, SINGLE_USER turns off asynchronous statistics updates and can
        /// kill their running jobs, while MULTI_USER and RESTRICTED_USER can turn them on. A null
        /// userAccessOption skips the ALTER and only applies the flag to turn them on.
        /// </summary>
        public static void SetDatabaseUserMode(SqlSession sqlSession,
            DatabaseUserAccessOption? userAccessOption, bool? setAutoUpdateStatisticsAsyncIfNotSingleUser, bool canKillAsyncJobs)
        {
            try
            {
                var userAccessOfDatabaseNow = GetDatabaseUserMode(sqlSession);

                // The lifted comparison is false when userAccessOption is null, so a null request
                // always continues to the flag handling below.
                if (userAccessOfDatabaseNow == userAccessOption)
                {
                    return;
                }

                if (userAccessOption.HasValue)
                {
                    switch (userAccessOption.Value)
                    {
                        case DatabaseUserAccessOption.SINGLE_USER:
                            // Asynchronous statistics jobs run in the background against the
                            // database. They are disabled before the switch to single user, and
                            // killed only when the caller states it holds the permissions the log
                            // message names.
                            if (IsAutoUpdateStatisticsAsyncOn(sqlSession))
                            {
                                DeactivateAutoUpdateStatisticsAsync(sqlSession);
                                if (canKillAsyncJobs)
                                {
                                    KillActiveAsynchronousStatisticsJobs(sqlSession);
                                }
                                else
                                {
                                    _logger.Info("Could not check running async statistics update jobs. 'sysadmin' role or 'processadmin' role with 'view server state' permission is required.");
                                }
                            }
                            break;
                        case DatabaseUserAccessOption.MULTI_USER:
                        case DatabaseUserAccessOption.RESTRICTED_USER:
                            // A null flag counts as false.
                            if (setAutoUpdateStatisticsAsyncIfNotSingleUser.GetValueOrDefault())
                            {
                                ActivateAutoUpdateStatisticsAsync(sqlSession);
                            }
                            break;
                        // Any enum value other than the three handled ones throws. The catch below
                        // wraps that exception with the requested mode.
                        default:
                            throw new NotSupportedException(string.Format("{0} is a not supported DatabaseUserAccessOption by 'SetDatabaseUserMode'", userAccessOption));
                    }
                }
                else
                {
                    if (setAutoUpdateStatisticsAsyncIfNotSingleUser.GetValueOrDefault())
                    {
                        ActivateAutoUpdateStatisticsAsync(sqlSession);
                    }
                }

                // With no requested mode, the method stops after the statistics handling and
                // issues no ALTER.
                if (!userAccessOption.HasValue) return;

                // The enum member name becomes the keyword directly. For example, SINGLE_USER on
                // database "Sales" gives "ALTER DATABASE [Sales] SET SINGLE_USER WITH ROLLBACK
                // IMMEDIATE", which disconnects other sessions.
                var command =
                    new SqlCommand(
                        $"ALTER DATABASE [{EscapeIdentifier(sqlSession.Database)}] SET {userAccessOption} WITH ROLLBACK IMMEDIATE",
                        sqlSession.SqlConnection,
                        sqlSession.SqlTransaction);

                _logger.InfoFormat("Try change UserAccess to {0}.", userAccessOption);
                ExecuteNonQuery(command,
                    $"Can not set UserAccess for database {sqlSession.Database} to '{userAccessOption}'");
                _logger.InfoFormat("UserAccess: {0}", userAccessOption);
            }
            catch (Exception exception)
            {
                // Every failure in this method, including NotSupportedException and errors from
                // GetDatabaseUserMode, ends up as the inner exception of this message.
                var message = $"Can not set DatabaseUserMode to {userAccessOption} ";
                _logger.Error(message);
                throw new Exception(message, exception);
            }
        }

        /// <summary>
        /// Returns the local registry instances first, then adds network-discovered instances that
        /// are not already in the list. List.Contains compares case-sensitively, so "HOST" and
        /// "host" would both be kept.
        /// </summary>
        public static List<string> SearchDatabaseServer(bool localOnly)
        {
            var localSqlServerFullInstanceNames = FindLocalSqlServer();

            if (localOnly)
            {
                return localSqlServerFullInstanceNames;
            }

            // SqlDataSourceEnumerator finds instances over the network and returns a table with
            // ServerName and InstanceName columns. Only reached when localOnly is false.
            var dataTable = SqlDataSourceEnumerator.Instance.GetDataSources();
            var rows = dataTable.Rows;
            foreach (DataRow row in rows)
            {
                // Passing false selects the ServerName and InstanceName columns that the
                // enumerator's table uses.
                var serverFullInstanceName = GetFullInstanceName(row, false);

                if (!localSqlServerFullInstanceNames.Contains(serverFullInstanceName))
                {
                    localSqlServerFullInstanceNames.Add(serverFullInstanceName);
                }
            }

            return localSqlServerFullInstanceNames;
        }

        /// <summary>
        /// Calls the overload with the out parameter and throws away the agent status.
        /// </summary>
        public static List<string> SearchDatabases(ConnectionInfo connectionInfo)
        {
            bool? isSqlAgentRunning;
            return SearchDatabases(connectionInfo, out isSqlAgentRunning);
        }

        /// <summary>
        /// A failure to open the connection is only logged as a warning. The version query that
        /// follows then runs on a closed connection and is reported as "Cannot connect to the
        /// Server".
        /// </summary>
        public static void CheckSqlServerVersion(ConnectionInfo connectionInfo)
        {
            using (var sqlConnection = new SqlConnection(connectionInfo.GetConnectionString(null)))
            {
                try
                {
                    OpenSqlConnection(sqlConnection);
                }
                catch (Exception e)
                {
                    _logger.Warn("Could not connect to sql server.", e);
                }

                CheckSqlServerVersion(sqlConnection, connectionInfo.FullInstanceName);
            }
        }

        /// <summary>
        /// Reads productversion and compares its major part with
        /// MinMajorVersionOfSqlServerInstance. For example, "15.0.2000.5" gives major 15, which
        /// passes. A query failure keeps only the original exception's message. The other two
        /// exceptions use a text of a marker, a resource key and the instance name separated by
        /// "|".
        /// </summary>
        public static void CheckSqlServerVersion(SqlConnection sqlConnection, string sqlServerFullInstanceName)
        {
            var majorVersionOfSqlServerInstance = (long?) null;
            try
            {
                var sqlCommand = new SqlCommand("SELECT SERVERPROPERTY ('productversion')", sqlConnection);

                // The property arrives as text. Any non-string result becomes null and ends in the
                // "cannot check" exception.
                var productVersion = sqlCommand.ExecuteScalar() as string;
                Version version;

                if (!string.IsNullOrWhiteSpace(productVersion) && Version.TryParse(productVersion, out version))
                {
                    majorVersionOfSqlServerInstance = version.Major;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Cannot connect to the Server " + sqlServerFullInstanceName + ". (" + e.Message + ")");
            }

            // Null means the version text was missing or did not parse as a Version.
            if (majorVersionOfSqlServerInstance == null)
            {
                throw new Exception("_MESSAGE_|DatabaseActions_Exceptions_CannotCheckServerVersion|" + sqlServerFullInstanceName);
            }
            if (majorVersionOfSqlServerInstance < MinMajorVersionOfSqlServerInstance)
            {
                throw new Exception("_MESSAGE_|DatabaseActions_Exceptions_ServerVersionNotSupported|" + sqlServerFullInstanceName);
            }
        }

        /// <summary>
        /// Lists the user databases the login can access. After opening the connection it checks
        /// the server version, which throws when the open failed, and records whether SQL Server
        /// Agent is running. isSqlAgentRunning stays null if the version check throws or the agent
        /// query fails. Query errors are rethrown with only the original message text.
        /// </summary>
        public static List<string> SearchDatabases(ConnectionInfo connectionInfo, out bool? isSqlAgentRunning)
        {
            isSqlAgentRunning = null;
            var connectionString = connectionInfo.GetConnectionString(null);

            // A second, client-side filter on top of the server query. HashSet uses ordinal,
            // case-sensitive matching, so only these exact spellings are dropped here.
            var excludedDatabaseNames = new HashSet<String>()
            {"master", "model", "tempdb", "msdb", "ReportServer", "ReportServerTempDB"};
            var databaseNames = new List<string>();

            using (var sqlConnection = new SqlConnection(connectionString))
            {
                try
                {
                    OpenSqlConnection(sqlConnection);
                }
                catch (Exception e)
                {
                    // we ignore errors here ... the error will be thrown in the SearchDatabases caller
                    _logger.Warn("Could not connect to database.", e);
                }

                CheckSqlServerVersion(sqlConnection, connectionInfo.FullInstanceName);
                // A failed agent query yields null and is only logged, so the listing continues.
                isSqlAgentRunning = IsSqlServerAgentRunning(sqlConnection);
                try
                {
                    // HAS_DBACCESS = 1 keeps only databases the login can enter, and state = 0
                    // keeps only ONLINE ones. The NOT IN list removes system and reporting
                    // databases on the server side.
                    var sqlCommandGetDatabaseList =
                        new SqlCommand(
                            "SELECT db.name FROM sys.databases db WHERE HAS_DBACCESS(db.name) = 1 AND db.state = 0 AND db.name NOT IN ('master', 'model', 'msdb', 'tempdb', 'Resource', 'distribution' , 'reportserver', 'reportservertempdb')",
                            sqlConnection);

                    using (var dataReader = sqlCommandGetDatabaseList.ExecuteReader())
                    {
                        if (dataReader.HasRows)
                        {
                            while (dataReader.Read())
                            {
                                var name = dataReader.GetString(0);

                                // Empty names are skipped along with the excluded set, and the
                                // remaining names keep the server's row order.
                                if (!string.IsNullOrEmpty(name) && !excludedDatabaseNames.Contains(name))
                                {
                                    databaseNames.Add(name);
                                }
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    throw new Exception(string.Format("Can't read Databasenames from Server {0}. ({1})",
                        connectionInfo.FullInstanceName, exception.Message));
                }
            }

            return databaseNames;
        }

        /// <summary>
        /// Counts sysprocesses rows whose program_name starts with "SQLAgent". Any count above 0
        /// means running. Query failures are only logged and leave null, so the result has three
        /// states: true, false and unknown.
        /// </summary>
        public static bool? IsSqlServerAgentRunning(SqlConnection sqlConnection)
        {
            bool? running = null;

            try
            {
                var returnValue = Convert.ToInt32(
                    new SqlCommand("SELECT COUNT(*) FROM sysprocesses WHERE program_name LIKE 'SQLAgent%'", sqlConnection)
                        .ExecuteScalar());
                running = returnValue > 0;
                _logger.Info($"Sql Server Agent is {(running.GetValueOrDefault() ? string.Empty : "not ")}running.");
            }
            catch (Exception exception)
            {
                _logger.Warn("Could not retrieve information indicating whether SqlAgent process is running.", exception);
            }

            return running;
        }

        public static List<DatabaseInfo> SearchDatabases(ConnectionInfo connectionInfo,
            Func<DatabaseInfo, bool> predicate)
        {
            bool? isSqlAgentRunning;
            return SearchDatabases(connectionInfo, predicate, out isSqlAgentRunning);
        }

        /// <summary>
        /// Lists the names, sorts them with the default string ordering and opens a separate
        /// connection per database through GetDatabaseInfo. Databases that fail to open or have no
        /// DatabaseSchema row come back null and are skipped. A null predicate keeps every
        /// remaining database.
        /// </summary>
        public static List<DatabaseInfo> SearchDatabases(ConnectionInfo connectionInfo,
            Func<DatabaseInfo, bool> predicate, out bool? isSqlAgentRunning)
        {
            var databaseNames = SearchDatabases(connectionInfo, out isSqlAgentRunning);
            var databases = new List<DatabaseInfo>();

            foreach (var databaseName in from s in databaseNames orderby s select s)
            {
                var databaseInfo = GetDatabaseInfo(connectionInfo, databaseName);
                if (databaseInfo != null)
                {
                    if (predicate == null || predicate(databaseInfo))
                    {
                        databases.Add(databaseInfo);
                    }
                }
            }

            return databases;
        }

        /// <summary>
        /// Opens a connection to the named database and reads its info. Any failure, including a
        /// failed open or an error thrown by the inner overload, is logged as a warning and gives
        /// null instead of an exception.
        /// </summary>
        public static DatabaseInfo GetDatabaseInfo(ConnectionInfo connectionInfo, string databaseName)
        {
            DatabaseInfo databaseInfo = null;
            var databaseConnectionString = connectionInfo.GetConnectionString(databaseName);

            try
            {
                using (var sqlConnection = new SqlConnection(databaseConnectionString))
                {
                    sqlConnection.Open();
                    databaseInfo = GetDatabaseInfo(sqlConnection, null);
                    sqlConnection.Close();
                }
            }
            catch (Exception exception)
            {
                _logger.Warn(exception);
            }

            return databaseInfo;
        }

        /// <summary>
        /// Returns a DatabaseInfo marked empty when the database has no tables. Otherwise it
        /// returns the first DatabaseSchema row's name, number and timestamp, or null when that
        /// table has no rows. Failures to read the server version or the table list are ignored.
        /// Any other failure is logged and rethrown.
        /// </summary>
        public static DatabaseInfo GetDatabaseInfo(SqlConnection sqlConnection, SqlTransaction sqlTransaction)
        {
            DatabaseInfo databaseInfo = null;
            try
            {
                OpenSqlConnection(sqlConnection);

                Version version = null;
                try
                {
                    Version v;
                    // ServerVersion is text such as "13.00.5026", which Version.TryParse reads as
                    // 13.0.5026. Unparsable text leaves version null.
                    if (!string.IsNullOrEmpty(sqlConnection.ServerVersion) && Version.TryParse(sqlConnection.ServerVersion, out v))
                    {
                        version = v;
                    }
                }
                catch
                {
                    // ignore exception here
                }
            
                // Checking if Database is empty
                try
                {
                    // GetSchema("Tables") lists the connected database's tables. Zero rows
                    // short-circuits to an empty-database result with SchemaNumber 0 and
                    // LastUpgradedAt DateTime.MinValue.
                    using (var schemaTable = sqlConnection.GetSchema("Tables"))
                    {
                        if (schemaTable.Rows.Count == 0)
                        {
                            return new DatabaseInfo()
                            {
                                DatabaseName = sqlConnection.Database, IsEmptyDB = true, SchemaName = "", SchemaNumber = 0,
                                LastUpgradedAt = DateTime.MinValue, DataSource = sqlConnection.DataSource, ServerVersion = version
                            };
                        }
                    }
                }
                catch (Exception)
                {
                    // ignore exception here
                }

                // Uses the same static lock as the script and command runners, so this read does
                // not run at the same time as those commands on other threads.
                lock (_executeSqlLockObject)
                {
                    using (var sqlCommandSelectSchemaInfo = new SqlCommand())
                    {
                        sqlCommandSelectSchemaInfo.CommandText =
                            "SELECT [SchemaName], [SchemaNumber], [LastUpgradedAt] FROM [dbo].[DatabaseSchema]";
                        sqlCommandSelectSchemaInfo.CommandType = CommandType.Text;
                        sqlCommandSelectSchemaInfo.Connection = sqlConnection;
                        sqlCommandSelectSchemaInfo.Transaction = sqlTransaction;

                        // SingleRow reads only the first row. The columns must be a string, a
                        // bigint and a datetime. A NULL or a different type throws, and that
                        // exception is logged and rethrown.
                        using (var reader = sqlCommandSelectSchemaInfo.ExecuteReader(CommandBehavior.SingleRow))
                        {
                            if (reader.HasRows && reader.Read())
                            {
                                databaseInfo = new DatabaseInfo()
                                {
                                    DatabaseName = sqlConnection.Database,
                                    IsEmptyDB = false,
                                    SchemaName = reader.GetString(0),
                                    SchemaNumber = reader.GetInt64(1),
                                    LastUpgradedAt = reader.GetDateTime(2),
                                    DataSource = sqlConnection.DataSource, 
                                    ServerVersion = version
                                };
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                _logger.Warn(string.Format("Get info from Database <{0}> failed.", sqlConnection.Database), exception);
                // Rethrown after the warning. The ConnectionInfo overload catches it and returns
                // null.
                throw exception;
            }

            return databaseInfo;
        }

        /// <summary>
        /// Requires an already open connection and attaches every batch to the given transaction,
        /// which may be null. It stops at the first failing batch, and earlier batches stay in the
        /// transaction for the caller to commit or roll back.
        /// </summary>
        public static void ExecuteSqlScriptAction(SqlConnection sqlConnection,
            SqlTransaction sqlTransaction, string script)
        {
            if (sqlConnection.State != ConnectionState.Open)
            {
                throw new Exception(string.Format(
                    "ExecuteSqlScriptAction needs an open SqlConnection. Current connectionState is {0}.",
                    sqlConnection.State));
            }

            // Splits only on a line that is exactly "GO" between two Environment.NewLine
            // sequences. On Windows "A\r\nGO\r\nB" gives "A" and "B". A lowercase "go", a "GO"
            // with trailing spaces, or a GO on the last line without a newline after it stays
            // inside the batch text.
            var sqlCommands = script.Split(new[] {Environment.NewLine + "GO" + Environment.NewLine},
                StringSplitOptions.RemoveEmptyEntries);
            foreach (var sqlCommandText in sqlCommands)
            {
                // Batches made only of whitespace, for example from consecutive GO lines, are
                // skipped rather than sent.
                if (sqlCommandText.Trim() != string.Empty)
                {
                    // Takes the lock once per batch, so batches from other threads can run between
                    // two batches of this script.
                    lock (_executeSqlLockObject)
                    {
                        using (var sqlCommandCreate = new SqlCommand())
                        {
                            sqlCommandCreate.CommandText = sqlCommandText;
                            sqlCommandCreate.Connection = sqlConnection;
                            sqlCommandCreate.Transaction = sqlTransaction;

                            ExecuteNonQuery(sqlCommandCreate, "Execution of createScript failed.");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works like the connection overload but on a SqlSession. It also logs the number of
        /// non-blank batches, logs the failing batch's text, and pauses 5 ms after each batch while
        /// still holding the lock.
        /// </summary>
        public static void ExecuteSqlScriptAction(SqlSession sqlSession, string script)
        {
            if (sqlSession.State != ConnectionState.Open)
            {
                throw new Exception($"ExecuteSqlScriptAction needs an open SqlConnection. Current connectionState is {sqlSession.State}.");
            }

            var sqlCommands = script.Split(new[] {Environment.NewLine + "GO" + Environment.NewLine},
                StringSplitOptions.RemoveEmptyEntries);

            // Counts the same non-blank batches the loop will execute.
            _logger.InfoFormat("#Cmds: {0}", sqlCommands.Count(cmd => cmd.Trim() != string.Empty));

            foreach (var sqlCommandText in sqlCommands)
            {
                if (sqlCommandText.Trim() != string.Empty)
                {
                    lock (_executeSqlLockObject)
                    {
                        try
                        {
                            var cmd = new SqlCommand(sqlCommandText, sqlSession.SqlConnection,
                                            sqlSession.SqlTransaction);

                            using (var sqlCommandCreate = cmd)
                            {
                                ExecuteNonQuery(sqlCommandCreate, "Execution of createScript failed.");
                            }

                            // must go out of scope or releasing _locks_ 
                            Thread.Sleep(5);
                        }
                        catch (Exception e)
                        {
                            // ExecuteNonQuery wraps the SqlException, so the inner exception is
                            // logged when present. The bare throw keeps the wrapped exception and
                            // its stack for the caller.
                            _logger.Error("Execute SQL failed. " + e.Message + "Cmd: " + sqlCommandText, e.InnerException ?? e);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises any timeout below 900 seconds to 900, so the default 30 becomes 900, and leaves
        /// larger values as they are. Returns the affected row count, and wraps any failure under
        /// the caller's message with the original as the inner exception.
        /// </summary>
        public static int ExecuteNonQuery(SqlCommand cmd, string userfriendlyExceptionMessage)
        {
            try
            {
                if (cmd.CommandTimeout < 900)
                {
                    cmd.CommandTimeout = 900;
                }

                return cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw new Exception(userfriendlyExceptionMessage, e);
            }
        }

        /// <summary>
        /// Reads the InstalledInstances multi-string value under HKLM. The default instance
        /// "MSSQLSERVER" maps to the bare machine name, and named instances map to
        /// "MACHINE\INSTANCE"; for example, "SQLEXPRESS" on host "PC1" gives "PC1\SQLEXPRESS". A
        /// missing key or value gives an empty list, and repeated entries are added once.
        /// </summary>
        public static List<string> FindLocalSqlServer()
        {
            var searchResult = new List<string>();
            var key =
                Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server");
            if (key == null)
            {
                return searchResult;
            }

            var installedInstances = (string[]) key.GetValue("InstalledInstances");

            if (installedInstances == null || installedInstances.Length == 0)
            {
                return searchResult;
            }

            foreach (var s in installedInstances)
            {
                var fullInstanceName = s == "MSSQLSERVER"
                    ? Environment.MachineName
                    : string.Format("{0}\\{1}", Environment.MachineName, s);

                if (!searchResult.Contains(fullInstanceName))
                {
                    searchResult.Add(fullInstanceName);
                }
            }

            return searchResult;
        }

        /// <summary>
        /// Joins the server and instance columns with a backslash. For example, ServerName "SRV1"
        /// with InstanceName "SQL1" gives "SRV1\SQL1", and an empty InstanceName gives "SRV1".
        /// useSmo chooses between two column naming schemes.
        /// </summary>
        private static string GetFullInstanceName(DataRow row, bool useSmo)
        {
            var serverFullInstanceName = useSmo ? row["Server"].ToString() : row["ServerName"].ToString();
            var serverInstanceName = useSmo ? row["Instance"].ToString() : row["InstanceName"].ToString();

            if (!string.IsNullOrEmpty(serverInstanceName))
            {
                serverFullInstanceName = string.Format("{0}\\{1}", serverFullInstanceName, serverInstanceName);
            }

            return serverFullInstanceName;
        }

        /// <summary>
        /// Leaves an already open connection untouched, so callers may pass open or closed
        /// connections. The logged text appends the SqlException number, class and state to the
        /// message before the exception is rethrown.
        /// </summary>
        private static void OpenSqlConnection(SqlConnection sqlConnection)
        {
            try
            {
                if (sqlConnection.State != ConnectionState.Open)
                {
                    sqlConnection.Open();
                }
            }
            catch (Exception exception)
            {
                string sqlExceptionProperties = string.Empty;
                var sqlException = exception as SqlException;
                if (sqlException != null)
                {
                    sqlExceptionProperties = string.Format(" (SqlException : number - {0}, class - {1}, state - {2})", sqlException.Number, sqlException.Class, sqlException.State);
                }

                // More detailed SQL Server 'minded' message, especially if an SQL Server Exception occurred.
                _logger.Error(exception.Message + sqlExceptionProperties, exception);
                throw exception;
            }
        }

        /// <summary>
        /// Runs ALTER DATABASE ... AUTO_UPDATE_STATISTICS_ASYNC OFF on the session's connection and
        /// transaction without checking the current setting. Failures are replaced by a message
        /// without an inner exception.
        /// </summary>
        private static void DeactivateAutoUpdateStatisticsAsync(SqlSession sqlSession)
        {
            try
            {
                var command =
                    new SqlCommand(
                        $"ALTER DATABASE [{EscapeIdentifier(sqlSession.Database)}] SET AUTO_UPDATE_STATISTICS_ASYNC OFF",
                        sqlSession.SqlConnection,
                        sqlSession.SqlTransaction);

                _logger.InfoFormat("Try deactivate AutoUpdateStatisticsAsync");
                command.ExecuteNonQuery();
                _logger.InfoFormat("AutoUpdateStatisticsAsync: false");
            }
            catch (Exception exception)
            {
                throw new Exception($"Could not deactivate 'AutoUpdateStatisticsAsync' for database {sqlSession.Database}");
            }
        }

        /// <summary>
        /// Reads the flag first and issues the ALTER only when asynchronous statistics are off, so
        /// repeated calls send nothing once they are on.
        /// </summary>
        private static void ActivateAutoUpdateStatisticsAsync(SqlSession sqlSession)
        {
            try
            {  
                if (!IsAutoUpdateStatisticsAsyncOn(sqlSession))
                { 
                    var command =
                        new SqlCommand(
                            $"ALTER DATABASE [{EscapeIdentifier(sqlSession.Database)}] SET AUTO_UPDATE_STATISTICS_ASYNC ON",
                            sqlSession.SqlConnection,
                            sqlSession.SqlTransaction);

                    _logger.InfoFormat("Try activate AutoUpdateStatisticsAsync");
                    command.ExecuteNonQuery();
                    _logger.InfoFormat("AutoUpdateStatisticsAsync: true");
                }
            }
            catch (Exception exception)
            {
                throw new Exception(
                    $"Could not activate 'AutoUpdateStatisticsAsync' for database {sqlSession.Database}");
            }
        }

        /// <summary>
        /// Resolves the session's database_id, reads that database's jobs from
        /// sys.dm_exec_background_job_queue, and kills each one with KILL STATS JOB. Any failure
        /// stops the loop and is replaced by a single message without an inner exception.
        /// </summary>
        private static void KillActiveAsynchronousStatisticsJobs(SqlSession sqlSession)
        {
            try
            {
                var databaseIdCommand = new SqlCommand("Select database_id from sys.databases where Name = @dbName",
                    sqlSession.SqlConnection,
                    sqlSession.SqlTransaction);
                databaseIdCommand.Parameters.AddWithValue("@dbName", (object) sqlSession.Database ?? DBNull.Value);

                var databaseId = Convert.ToInt32(
                    databaseIdCommand
                        .ExecuteScalar());

                var getJobIdCommand =
                    new SqlCommand(
                        $"select job_id from sys.dm_exec_background_job_queue where database_id = '{databaseId}'",
                        sqlSession.SqlConnection,
                        sqlSession.SqlTransaction);

                using (var statsJobReader = getJobIdCommand.ExecuteReader())
                {
                    if (statsJobReader.HasRows)
                    {
                        while (statsJobReader.Read())
                        {
                            // job_id must be an int, because GetInt32 throws on any other column
                            // type.
                            var statsJobId = statsJobReader.GetInt32(0);

                            // Each kill runs on the same connection while the job reader above is
                            // still open. Its failure is wrapped here and then rewrapped by the
                            // outer catch.
                            ExecuteNonQuery(
                                new SqlCommand($"KILL STATS JOB '{statsJobId}'", sqlSession.SqlConnection,
                                    sqlSession.SqlTransaction),
                                $"Can not kill stats job with id {statsJobId}");
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw new Exception(
                    $"Could not kill active asynchronous statistics jobs for database {sqlSession.Database}");
            }
        }

        /// <summary>
        /// Runs one command text as a single batch with no GO splitting, under the shared lock. It
        /// logs the failing command text and rethrows.
        /// </summary>
        public static void ExecuteSqlCommand(SqlSession sqlSession, string commandToExecute)
        {
            if (sqlSession.State != ConnectionState.Open)
            {
                throw new Exception(
                    $"ExecuteSqlScriptAction needs an open SqlConnection. Current connectionState is {sqlSession.State}.");
            }

            lock (_executeSqlLockObject)
            {
                try
                {
                    var cmd = new SqlCommand(commandToExecute, sqlSession.SqlConnection,
                        sqlSession.SqlTransaction);

                    using (var sqlCommand = cmd)
                    {
                        ExecuteNonQuery(sqlCommand, "Execution of command failed.");
                    }

                    // must go out of scope or releasing _locks_ 
                    Thread.Sleep(5);
                }
                catch (Exception e)
                {
                    _logger.Error("Execute SQL failed. " + e.Message + "Cmd: " + commandToExecute, e.InnerException ?? e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns what ExecuteScalar produced: the first column of the first row, null when there
        /// are no rows, or DBNull for an SQL NULL. The command runs under the shared lock, followed
        /// by the 5 ms pause.
        /// </summary>
        public static object ExecuteSqlScalarCommand(SqlSession sqlSession, string commandToExecute)
        {
            if (sqlSession.State != ConnectionState.Open)
            {
                throw new Exception(
                    $"ExecuteSqlScriptAction needs an open SqlConnection. Current connectionState is {sqlSession.State}.");
            }

            object result = null;
            lock (_executeSqlLockObject)
            {
                try
                {
                    using (var sqlCommand = new SqlCommand(commandToExecute, sqlSession.SqlConnection, sqlSession.SqlTransaction))
                    {
                        result = ExecuteScalarQuery(sqlCommand, "Execution of command failed.");
                    }

                    // must go out of scope or releasing _locks_ 
                    Thread.Sleep(5);
                }
                catch (Exception e)
                {
                    _logger.Error("Execute SQL failed. " + e.Message + "Cmd: " + commandToExecute, e.InnerException ?? e);
                    throw;
                }
            }

            return result;
        }

        /// <summary>
        /// Calls itemCreationFunction once per row, with the reader positioned on that row, and
        /// buffers all results before returning. The function must not advance or close the reader.
        /// The timeout floor is applied here directly because the query does not go through
        /// ExecuteNonQuery.
        /// </summary>
        public static List<T> ExecuteSqlReaderCommand<T>(SqlSession sqlSession, string commandToExecute, Func<SqlDataReader,T> itemCreationFunction)
        {
            if (sqlSession.State != ConnectionState.Open)
            {
                throw new Exception(
                    $"ExecuteSqlScriptAction needs an open SqlConnection. Current connectionState is {sqlSession.State}.");
            }

            List<T> rows = new List<T>();
            lock (_executeSqlLockObject)
            {
                try
                {
                    using (var sqlCommand = new SqlCommand(commandToExecute, sqlSession.SqlConnection, sqlSession.SqlTransaction))
                    {
                        if (sqlCommand.CommandTimeout < 900)
                        {
                            sqlCommand.CommandTimeout = 900;
                        }

                        using (var dataReader = sqlCommand.ExecuteReader())
                        {
                            while (dataReader.Read())
                            {
                                rows.Add(itemCreationFunction.Invoke(dataReader));
                            }
                        }
                    }

                    // must go out of scope or releasing _locks_ 
                    Thread.Sleep(5);
                }
                catch (Exception e)
                {
                    _logger.Error("Execute SQL failed. " + e.Message + "Cmd: " + commandToExecute, e.InnerException ?? e);
                    throw;
                }
            }

            return rows;
        }

        /// <summary>
        /// Applies the same 900-second timeout floor and the same failure wrapping as
        /// ExecuteNonQuery, but returns ExecuteScalar's result.
        /// </summary>
        public static object ExecuteScalarQuery(SqlCommand cmd, string userfriendlyExceptionMessage)
        {
            try
            {
                if (cmd.CommandTimeout < 900)
                {
                    cmd.CommandTimeout = 900;
                }

                return cmd.ExecuteScalar();
            }
            catch (Exception e)
            {
                throw new Exception(userfriendlyExceptionMessage, e);
            }
        }

        /// <summary>
        /// Looks up the database's compatibility level by name through a parameter and compares it
        /// with the expected value. For example, 130 against 100 returns false. A result that does
        /// not parse as an int throws.
        /// </summary>
        private static bool DatabaseCompatibilityLevelEqualsTo(SqlConnection sqlConnection, string databaseName,
            int expectedCompatibilityLevel)
        {
            using (var compatibilityQuery = new SqlCommand(@"SELECT COMPATIBILITY_LEVEL FROM sys.databases WHERE [name] = @dbName", sqlConnection))
            {
                compatibilityQuery.Parameters.AddWithValue("@dbName", databaseName);

                int result;
                if (!int.TryParse(ExecuteScalarQuery(compatibilityQuery, 
                    "Can not determine compatibility level of database " + databaseName + ".").ToString(),
                    out result))
                {
                    throw new Exception("Can not determine compatibility level of database " + databaseName + ".");
                }
                return result == expectedCompatibilityLevel;
            }
        }

        /// <summary>
        /// The level is formatted into the statement as an integer. Only the database name needs
        /// escaping.
        /// </summary>
        private static void SetDatabaseCompatibilityLevel(SqlConnection sqlConnection, string databaseName,
            int compatibilityLevel)
        {
            ExecuteNonQuery(
                new SqlCommand(string.Format(@"ALTER DATABASE [{0}] SET COMPATIBILITY_LEVEL = {1};", EscapeIdentifier(databaseName),
                    compatibilityLevel), sqlConnection),
                string.Format(
                    "Setting of Sql Server Compatibility Level '{0}' for database '{1}' failed.", 
                    compatibilityLevel, databaseName));
        }

        /// <summary>
        /// Takes both instance default paths only when both can be read. Otherwise it falls back to
        /// master's mdf directory for both, which also replaces a data path that was read
        /// successfully. Because &amp;&amp; short-circuits, the log path is not queried when the
        /// data path fails.
        /// </summary>
        private static void GetDatabaseFilesLocationPaths(SqlConnection sqlConnection, out string dataFilePath,
            out string logFilePath)
        {
            dataFilePath = null;
            logFilePath = null;

            if (TryGetDefaultDataLocationPath(sqlConnection, "INSTANCEDEFAULTDATAPATH", out dataFilePath) &&
                TryGetDefaultDataLocationPath(sqlConnection, "INSTANCEDEFAULTLOGPATH", out logFilePath))
            {
                return;
            }

            // Cuts master's physical_name before "master.mdf". For example,
            // "C:\SQL\DATA\master.mdf" gives "C:\SQL\DATA\", the directory that new files are
            // placed in.
            var getDataFilePathCommand =
                new SqlCommand(
                    "SELECT SUBSTRING(physical_name, 1, CHARINDEX(N'master.mdf', LOWER(physical_name)) - 1) FROM master.sys.master_files WHERE database_id = 1 AND file_id = 1",
                    sqlConnection);
            dataFilePath = getDataFilePathCommand.ExecuteScalar().ToString();
            if (string.IsNullOrEmpty(dataFilePath))
            {
                throw new Exception("Can't determine DATA-Path of the sql-server instance.");
            }

            logFilePath = dataFilePath;
        }

        /// <summary>
        /// Reads one SERVERPROPERTY by the given name. requestedPath is concatenated into the query
        /// text, so callers pass only the fixed property names. A NULL property comes back as
        /// DBNull, whose ToString is empty, so it returns false. Any query error also returns false
        /// instead of throwing.
        /// </summary>
        private static bool TryGetDefaultDataLocationPath(SqlConnection sqlConnection, string requestedPath,
            out string defaultPath)
        {
            defaultPath = null;

            using (
                var getDefaultDataPathCommand =
                    new SqlCommand(
                        "SELECT SERVERPROPERTY('" + requestedPath + "') AS DefaultDataPath",
                        sqlConnection))
            {
                try
                {
                    var result = getDefaultDataPathCommand.ExecuteScalar();
                    defaultPath = result != null ? result.ToString() : null;
                    return !string.IsNullOrEmpty(defaultPath);
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Doubles each "]" so the name can sit inside [ ] brackets. For example, "a]b" becomes
        /// "a]]b". Null stays null and then formats as empty text.
        /// </summary>
        private static string EscapeIdentifier(string name)
        {
            return name == null ? null : name.Replace("]", "]]");
        }

        /// <summary>
        /// Doubles each apostrophe so the value can sit inside a '...' literal. For example, "it's"
        /// becomes "it''s". Null stays null.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region Private fields

        /// <summary>
        /// One log4net logger shared by every static method of this class.
        /// </summary>
        private static readonly log4net.ILog _logger =
            log4net.LogManager.GetLogger(typeof (DatabaseActions));

        /// <summary>
        /// A single process-wide lock, not one per connection. Commands from different connections
        /// and sessions that use it therefore run one at a time.
        /// </summary>
        private static readonly object _executeSqlLockObject = new object();

        /// <summary>
        /// Compared with the major part of the server's productversion in CheckSqlServerVersion.
        /// Lower versions are rejected.
        /// </summary>
        private const int MinMajorVersionOfSqlServerInstance = 13; //< SQL Server 2016

        //Databaseschema Compatibilitylevel Sql-Server2008 R2 (level 100)
        private static readonly int _databaseCompatibilityLevel = 100;

        #endregion
    }
}
