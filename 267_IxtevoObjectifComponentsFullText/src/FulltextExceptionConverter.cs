/*
 * Turns SQL Server full-text search errors, reached through NHibernate's GenericADOException, into
 * ValidationException objects that carry a message key. The input is replaced only when its inner
 * exception is a SqlException whose error number and severity class match one of the listed pairs;
 * the match is also logged with number, class, state and message. In every other case the original
 * exception is returned unchanged and nothing is logged, so callers can always throw the result.
 */
using Ixtevo.RiaFramework.RiaServiceInterface;
using NHibernate.Exceptions;
using System;
using System.Data.SqlClient;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchServices.FullText
{
    /// <summary>
    /// uses Class to convert SQL Database exceptions.
    /// </summary>
    internal class FulltextExceptionConverter
    {
        /// <summary>
        /// One logger shared by all calls, named after this class.
        /// </summary>
        static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(FulltextExceptionConverter));

        /// <remarks>
        /// All sql exceptions can be found here :
        /// https://msdn.microsoft.com/de-de/library/cc645603(v=sql.110).aspx#LogicalServer
        /// </remarks>
        public static Exception CreateException(Exception ex, string table)
        {
            // Starts as the input, so every path that matches no rule returns the caller's
            // exception as is.
            Exception convertedException = ex;
            // Errors not raised through NHibernate's ADO layer are not converted.
            if (!(ex is GenericADOException))
            {
                return convertedException;
            }

            var genericADOEx = ex as GenericADOException;
            // Only SQL Server client errors carry the Number and Class values the switch relies
            // on.
            if (!(genericADOEx.InnerException is SqlException))
            {
                return convertedException;
            }

            var sqlEx = genericADOEx.InnerException as SqlException;
            // Both the error number and the severity class must match; for example 7601 with class
            // 16 becomes FulltextSearch_Error_TableNotIndexed, but 7601 with class 17 falls
            // through and the original exception is returned.
            switch (sqlEx.Number)
            {
                case 7601:
                case 7617:
                    if (sqlEx.Class == 16)
                    {
                        convertedException = new ValidationException("ValidationFailure", "FulltextSearch_Error_TableNotIndexed");
                        // The original exception, not the converted one, is logged so the stack
                        // trace of the database call is kept.
                        Logger.Error(GetSqlExceptionString(sqlEx), ex);
                    }
                    break;
                case 7602:
                    if (sqlEx.Class == 16)
                    {
                        convertedException = new ValidationException("ValidationFailure", "FulltextSearch_Error_ServiceNotAvailable");
                        Logger.Error(GetSqlExceptionString(sqlEx), ex);
                    }
                    break;
                case 7603:
                case 7630:
                case 7631:
                case 7633:
                    // This group is converted only at severity class 15, unlike most other groups
                    // here.
                    if (sqlEx.Class == 15)
                    {
                        convertedException = new ValidationException("ValidationFailure", "FulltextSearch_SearchTerm_NotValid");
                        Logger.Error(GetSqlExceptionString(sqlEx), ex);
                    }
                    break;
                case 7604:
                    if (sqlEx.Class == 17)
                    {
                        convertedException = new ValidationException("ValidationFailure", "FulltextSearch_Error_Timeout");
                        Logger.Error(GetSqlExceptionString(sqlEx), ex);
                    }
                    break;
                case 7609:
                    if (sqlEx.Class == 17)
                    {
                        convertedException = new ValidationException("ValidationFailure", "FulltextSearch_Error_SearchNotInstalled");
                        Logger.Error(GetSqlExceptionString(sqlEx), ex);
                    }
                    break;
                case 7616:
                    if (sqlEx.Class == 16)
                    {
                        convertedException = new ValidationException("ValidationFailure", "FulltextSearch_Error_SearchNotEnabledForDb");
                        Logger.Error(GetSqlExceptionString(sqlEx), ex);
                    }
                    break;
                case 7622:
                case 7623:
                case 7624:
                case 7628:
                case 7605:
                case 7606:
                case 7607:
                case 7608:
                    // These numbers share the general error key with the next group but are
                    // converted only at class 17; the next group needs class 16.
                    if (sqlEx.Class == 17)
                    {
                        convertedException = new ValidationException("ValidationFailure", "FulltextSearch_Error_GeneralSearchError");
                        Logger.Error(GetSqlExceptionString(sqlEx), ex);
                    }
                    break;
                case 7610:
                case 7620:
                case 7625:
                case 7641:
                    if (sqlEx.Class == 16)
                    {
                        convertedException = new ValidationException("ValidationFailure", "FulltextSearch_Error_GeneralSearchError");
                        Logger.Error(GetSqlExceptionString(sqlEx), ex);
                    }
                    break;
            }

            return convertedException;
        }

        private static string GetSqlExceptionString(SqlException sqlException)
        {
            // Produces text such as "Full-Text Search exception (7602, 16, 1) : message" from
            // number, class, state and message.
            string sqlExceptionString = String.Format(
                "Full-Text Search exception ({0}, {1}, {2}) : {3}",
                sqlException.Number,
                sqlException.Class,
                sqlException.State,
                sqlException.Message);

            return sqlExceptionString;
        }
    }
}
