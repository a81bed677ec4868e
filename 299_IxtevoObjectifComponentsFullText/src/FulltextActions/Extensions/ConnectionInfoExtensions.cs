/*
 * Runs one query per call on a fresh SQL Server connection built from a ConnectionInfo, with
 * logging around it. Each public method opens the connection, logs the query, passes the open
 * connection to the SqlConnectionExtensions method of the same name, and logs completion. A
 * failure is logged with the query text and, for SQL errors, the error number, class and state,
 * and is then rethrown unchanged. The caller's delegate turns each reader row into a result, so
 * callers choose the row type.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using DatabaseComponent.DatabaseManagement;
    using log4net;

    public static class ConnectionInfoExtensions
    {
        /// <summary>
        /// One log4net logger, named after this class and shared by every call.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ConnectionInfoExtensions));

        /// <summary>
        /// Expects at most one row: no rows return default(TReturnType), such as null for a class,
        /// and two or more raise DataException from SqlDataReaderExtensions.Single, which is logged
        /// and rethrown.
        /// </summary>
        public static TReturnType ExecuteSingleReaderQuery<TReturnType>(this ConnectionInfo connectionInfo, string commandDescription, string commandToExecute, Func<SqlDataReader, TReturnType> conversionFunc)
        {
            TReturnType returnValue = default(TReturnType);
            // Passes null as the database name, whereas FulltextManager passes one.
            using (var connection = new SqlConnection(connectionInfo.GetConnectionString(null)))
            {
                // Opening happens before the try, so a connection failure is neither logged here
                // nor passed through LogException; the using block still disposes the connection.
                connection.Open();

                try
                {
                    LogCommandExecution(commandDescription, commandToExecute);
                    returnValue = connection.ExecuteSingleReaderQuery(commandToExecute, conversionFunc);
                    LogCommandExecuted();
                }
                catch (Exception exception)
                {
                    LogException(commandToExecute, exception);
                    // A bare throw keeps the original stack trace after logging.
                    throw;
                }
                finally
                {
                    // Closes the connection on every exit path; disposing it at the end of the
                    // using block would also close it.
                    if (connection.State == ConnectionState.Open)
                    {
                        connection.Close();
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns every row in reader order, each mapped through conversionFunc; a query with no
        /// rows gives an empty list.
        /// </summary>
        public static IList<TReturnType> ExecuteReaderQuery<TReturnType>(this ConnectionInfo connectionInfo, string commandDescription, string commandToExecute, Func<SqlDataReader, TReturnType> conversionFunc)
        {
            IList<TReturnType> returnValues = new List<TReturnType>();
            using (var connection = new SqlConnection(connectionInfo.GetConnectionString(null)))
            {
                connection.Open();

                try
                {
                    LogCommandExecution(commandDescription, commandToExecute);
                    returnValues = connection.ExecuteReaderQuery(commandToExecute, conversionFunc);
                    LogCommandExecuted();
                }
                catch (Exception exception)
                {
                    LogException(commandToExecute, exception);
                    throw;
                }
                finally
                {
                    if (connection.State == ConnectionState.Open)
                    {
                        connection.Close();
                    }
                }
            }

            return returnValues;
        }

        /// <summary>
        /// The message puts the query between blank lines, then adds a SqlException's number, class
        /// and state in parentheses with its message, or just the message for any other exception;
        /// the exception object also goes to the logger.
        /// </summary>
        private static void LogException(string query, Exception exception)
        {
            string errorMessage = string.Format("Failed to execute sql query:{0}{1}{0}{0}", Environment.NewLine, query);
            if (exception is SqlException sqlException)
                errorMessage = string.Format("{0}SqlException ({1},{2},{3}): {4}", errorMessage, sqlException.Number, sqlException.Class, sqlException.State, sqlException.Message);
            else errorMessage = string.Format("{0}Exception: {1}", errorMessage, exception.Message);
            _logger.Error(errorMessage, exception);
        }

        /// <summary>
        /// Logs at Info level before each query; a non-blank description replaces the SQL text, so
        /// the raw query is logged only when no description is given, or on failure.
        /// </summary>
        private static void LogCommandExecution(string commandDescription, string sqlQuery)
        {
            string description = string.Empty;

            if (!string.IsNullOrWhiteSpace(commandDescription))
            {
                description = string.Format("Executing '{0}' query.", commandDescription);
            }
            else
            {
                description = string.Format("Executing sql query:{0}{1}", Environment.NewLine, sqlQuery);
            }

            _logger.Info(description);
        }

        /// <summary>
        /// Reached only after a query succeeds; a failing query logs an error instead.
        /// </summary>
        private static void LogCommandExecuted()
        {
            _logger.Info("Finished");
        }
    }
}
