/*
 * Exception types that pair a message with a classification: MultiUserException carries a
 * MultiUserExceptionKind, and SemanticException and ValidationException carry a string key. In
 * each class the shorter constructors chain into the longest one, which sets the extra state.
 * ValidationException checks its key before storing it.
 */
using System;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    public class MultiUserException : Exception
    {
        public MultiUserExceptionKind Kind { get; private set; }

        /// <summary>
        /// Uses an empty message rather than null, and no inner exception.
        /// </summary>
        public MultiUserException(MultiUserExceptionKind kind) : this(kind, string.Empty, null)
        {
        }

        public MultiUserException(MultiUserExceptionKind kind, string message) : this(kind, message, null)
        {
        }

        /// <summary>
        /// Takes the message from the inner exception, so innerException must not be null; a null
        /// one throws NullReferenceException while the chained arguments are evaluated.
        /// </summary>
        public MultiUserException(MultiUserExceptionKind kind, Exception innerException) : this(kind,
                                                                                                innerException.Message,
                                                                                                innerException)
        {
        }

        public MultiUserException(MultiUserExceptionKind kind, string message, Exception innerException)
            : base(message, innerException)
        {
            Kind = kind;
        }
    }

    public partial class SemanticException : Exception
    {
        public string Key { get; private set; }

        public string[] Details { get; private set; }
        /// <summary>
        /// Forwards with a null inner exception and passes the inserts through unchanged.
        /// </summary>
        public SemanticException(string key, string formatString, params string[] inserts) : this(key, formatString, null, inserts)
        {
        }
    }

    public class ValidationException : Exception
    {
        public string Key { get; private set; }

        public string[] Details { get; private set; }

        public ValidationException(string key, string message) : this(key, message, null)
        {
        }

        public ValidationException(string key, string message, Exception innerException) : base(message, innerException)
        {
            // An empty key is rejected the same way as null, both with ArgumentNullException, so
            // Key is never null or empty on a constructed instance.
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }

            Key = key;
        }
    }
}
