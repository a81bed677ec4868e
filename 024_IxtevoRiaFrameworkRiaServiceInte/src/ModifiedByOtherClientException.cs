namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    using System;

    /// <summary>
    /// Exception thrown when an entity is concurrently modified by another client which makes further modifications impossible.
    /// </summary>
    public class ModifiedByOtherClientException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the ModifiedByOtherClientException class.
        /// </summary>
        public ModifiedByOtherClientException()
        {
        }
    }
}
