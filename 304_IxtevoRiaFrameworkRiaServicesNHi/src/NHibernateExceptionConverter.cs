/*
 * Maps exceptions from NHibernate and SQL Server into the framework's ValidationException and
 * MultiUserException. Type checks come first: ValidationFailure and StaleObjectStateException are
 * converted directly. Then, for a GenericADOException that wraps a SqlException, the SQL error
 * number picks a replacement. Its message is a _MESSAGE_ key chosen by the prefix of the ADO
 * message. Anything not matched is returned unchanged.
 */
namespace Ixtevo.RiaFramework.RiaServicesNHibernate
{
    using System;
    using System.Data.SqlClient;

    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServiceInterface;

    /// <summary>
    /// Implementation of the <see cref="IPersistenceExceptionConverter"/> interface for NHibernate.
    /// </summary>
    public class NHibernateExceptionConverter : IPersistenceExceptionConverter
    {
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(NHibernateExceptionConverter));

        public Exception CreateException(Exception ex)
        {
            // The default result is the input itself, so unknown exceptions pass through
            // untouched.
            Exception createdException = ex;

            // Validation
            if (ex is NHibernate.Classic.ValidationFailure)
            {
                // Keeps the NHibernate message and inner exception.
                createdException = new ValidationException("ValidationFailure", ex.Message, ex.InnerException);
            }

            // MultiUser
            else if (ex is NHibernate.StaleObjectStateException)
            {
                createdException = new MultiUserException(
                    MultiUserExceptionKind.ElementLockByAnotherUser, 
                    "Entity is locked by another user");
            }

            // Sql errors
            NHibernate.Exceptions.GenericADOException adoException = ex as NHibernate.Exceptions.GenericADOException;
            // This SQL stage runs after the type checks and, when its switch matches, overwrites
            // what they produced.
            if (adoException == null)
            {
                return createdException;
            }

            SqlException sqlException = adoException.InnerException as SqlException;
            if (sqlException == null)
            {
                return createdException;
            }

            string message = string.Empty;
            // Numbers with no case leave createdException as set above.
            switch (sqlException.Number)
            {
                case -2:
                    // Create is the fallback key; for example, an ADO message starting with "could
                    // not update" yields SqlTimeoutException_Edit, while any other unlisted prefix
                    // keeps Create.
                    message = "_MESSAGE_|SqlTimeoutException_Create";
                    if (adoException.Message.StartsWith("could not delete"))
                    {
                        message = "_MESSAGE_|SqlTimeoutException_Delete";
                    }
                    else if (adoException.Message.StartsWith("could not update"))
                    {
                        message = "_MESSAGE_|SqlTimeoutException_Edit";
                    }
                    else if (adoException.Message.StartsWith("could not execute query"))
                    {
                        message = "_MESSAGE_|SqlTimeoutException_Execution";
                    }

                    // The SQL-derived ValidationExceptions do not carry the original exception; it
                    // is kept only in the log entry below.
                    createdException = new ValidationException("TimeoutException", message);
                    _logger.Error("SqlException -2: db timeout exception.", ex);
                    break;

                case 547:
                    message = "_MESSAGE_|SqlValidationException_Create";
                    if (adoException.Message.StartsWith("could not delete"))
                    {
                        message = "_MESSAGE_|SqlValidationException_Delete";
                    }
                    else if (adoException.Message.StartsWith("could not update"))
                    {
                        message = "_MESSAGE_|SqlValidationException_Edit";
                    }

                    createdException = new ValidationException("ValidationFailure", message);
                    _logger.Error("SqlException 547: db constraint violation exception.", ex);
                    break;

                // Both numbers become the same lock message and, unlike the cases above, are not
                // logged.
                case 1205:
                case 3960:
                    createdException = new MultiUserException(
                        MultiUserExceptionKind.ElementLockByAnotherUser,
                        "_MESSAGE_|MultiUserException_ElementLockByAnotherUser");
                    break;
            }

            return createdException;
        }
    }
}
