namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    using System;

    public partial class SemanticException
    {
        /// <summary>
        /// The message is the format string filled with the inserts; the inserts are kept as the
        /// details so the client can rebuild a localized message from the key.
        /// </summary>
        public SemanticException(string key, string formatString, Exception innerException, params string[] inserts)
            : base(inserts != null && inserts.Length > 0 ? string.Format(formatString ?? string.Empty, inserts) : formatString, innerException)
        {
            this.Key = key;
            this.Details = inserts ?? new string[0];
        }
    }
}
