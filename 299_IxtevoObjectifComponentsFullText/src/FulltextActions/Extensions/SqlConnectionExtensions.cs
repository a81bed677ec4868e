/*
 * Runs SQL text on a connection that the caller has already opened and still owns. The reader
 * methods refuse any connection that is not Open, create and dispose a command and a reader, pass
 * each row to the caller's delegate, and leave the connection open. The two ExecuteNonQuery
 * overloads attach the given transaction, which may be null, and return what
 * SqlCommand.ExecuteNonQuery returns; one of them also sets a timeout.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    public static class SqlConnectionExtensions
    {
        /// <summary>
        /// Collects every row in order; the state check makes a closed or broken connection fail
        /// before any command is built.
        /// </summary>
        public static IList<TReturnType> ExecuteReaderQuery<TReturnType>(this SqlConnection sqlConnection, string commandToExecute, Func<SqlDataReader, TReturnType> conversionFunc)
        {
            if (sqlConnection.State != ConnectionState.Open)
            {
                // The message names the current state, for example ending in "Current
                // connectionState is Closed."
                throw new Exception( string.Format("Executing of sql command failed. Current connectionState is {0}.",sqlConnection.State));
            }
            var returnValue = new List<TReturnType>();
            try
            {
                using (var sqlCommand = new SqlCommand(commandToExecute, sqlConnection))
                {
                    // Raises the timeout to at least 900 seconds and keeps a larger value; with
                    // the SqlCommand default of 30, the result is 900. The single-row method below
                    // keeps the default.
                    if(sqlCommand.CommandTimeout < 900)
                        sqlCommand.CommandTimeout = 900;

                    using (var reader = sqlCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The delegate runs while the reader is on the current row, so it must
                            // read that row's values at once.
                            returnValue.Add(conversionFunc(reader));
                        }
                        reader.Close();
                    }
                }
            }
            catch
            {
                throw;
            }

            return returnValue;
        }
        
        /// <summary>
        /// Hands the rows to SqlDataReaderExtensions.Single, so no rows give default(TReturnType)
        /// and more than one throws DataException.
        /// </summary>
        public static TReturnType ExecuteSingleReaderQuery<TReturnType>(this SqlConnection sqlConnection, string commandToExecute, Func<SqlDataReader, TReturnType> conversionFunc)
        {
            if (sqlConnection.State != ConnectionState.Open)
            {
                throw new Exception( string.Format("Executing of sql command failed. Current connectionState is {0}.",sqlConnection.State));
            }
            TReturnType returnValue;
            try
            {
                using (var sqlCommand = new SqlCommand(commandToExecute, sqlConnection))
                {
                    using (var reader = sqlCommand.ExecuteReader())
                    {
                        returnValue = reader.Single(conversionFunc);
                        reader.Close();
                    }
                }
            }
            catch
            {
                throw;
            }

            return returnValue;
        }

        public static int ExecuteNonQuery(this SqlConnection connection, SqlTransaction transaction, string commandToExecute)
        {
            using (SqlCommand command = new SqlCommand(commandToExecute, connection, transaction))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Sets CommandTimeout to timeOut seconds even when that is below the default; 0 means no
        /// limit.
        /// </summary>
        public static int ExecuteNonQuery(this SqlConnection connection, SqlTransaction transaction, string commandToExecute, int timeOut)
        {
            using (SqlCommand command = new SqlCommand(commandToExecute, connection, transaction))
            {
                command.CommandTimeout = timeOut;
                return command.ExecuteNonQuery();
            }
        }
    }
}
