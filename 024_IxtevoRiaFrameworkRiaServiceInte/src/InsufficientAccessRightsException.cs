/*
 * Exception that carries the access kind an operation needed and the kind the caller had. The
 * three shorter constructors all chain to the four-argument one, which is the only one that stores
 * both kinds. ToString puts both kinds ahead of the base text.
 */
namespace Ixtevo.RiaFramework.RiaServiceInterface
{
    using System;

    using Ixtevo.RiaFramework.RiaAccessScopes;

    public class InsufficientAccessRightsException : Exception
    {
        #region Public properties

        /// <summary>
        /// Set only by the constructor and read-only to callers.
        /// </summary>
        public AccessKind RequiredAccessKind { get; private set; }

        public AccessKind ExistingAccessKind { get; private set; }

        #endregion

        #region Public constructors

        public InsufficientAccessRightsException(AccessKind requiredAccessKind, AccessKind existingAccessKind)
            : this(requiredAccessKind, existingAccessKind, "You have insufficient access rights to perform this operation.", null)
        {
        }

        public InsufficientAccessRightsException(AccessKind requiredAccessKind, AccessKind existingAccessKind, string message)
            : this(requiredAccessKind, existingAccessKind, message, null)
        {
        }

        /// <summary>
        /// The inner exception's message becomes this exception's message, so innerException must
        /// not be null; a null argument throws NullReferenceException before the base constructor
        /// runs.
        /// </summary>
        public InsufficientAccessRightsException(AccessKind requiredAccessKind, AccessKind existingAccessKind, Exception innerException)
            : this(requiredAccessKind, existingAccessKind, innerException.Message, innerException)
        {
        }

        public InsufficientAccessRightsException(AccessKind requiredAccessKind, AccessKind existingAccessKind, string message, Exception innerException)
            : base(message, innerException)
        {
            this.RequiredAccessKind = requiredAccessKind;
            this.ExistingAccessKind = existingAccessKind;
        }

        #endregion

        #region Public methods

        public override string ToString()
        {
            // Base ToString appends the type name, message, any inner exception and the stack
            // trace after the two access kinds.
            return string.Format(@"You have insufficient access rights to perform this operation. (Required access={0}; Existing access={1}) {2}",
                this.RequiredAccessKind,
                this.ExistingAccessKind,
                base.ToString());
        }

        #endregion
    }
}
