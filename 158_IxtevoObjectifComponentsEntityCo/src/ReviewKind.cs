/*
 * Review kinds as single-bit values; the enum has no [Flags] attribute, so ToString of a
 * combination such as 1 | 2 prints "3".
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ReviewKind
    {
        NotDefined          = 0,
        TechnicalReview     = 1 << 0,
        InformalReview      = 1 << 1,
        Walkthrough         = 1 << 2,
        Inspection          = 1 << 3,
        ManagementReview    = 1 << 4,
        Assessment          = 1 << 5,
        Other               = 1 << 6,
        /// <summary>
        /// All is 1 + 2 + 4 + 8 + 16 + 32 + 64 = 127; Norm (128) and Potential (256) come after it
        /// and are not part of it.
        /// </summary>
        All                 = TechnicalReview | InformalReview | Walkthrough | Inspection | ManagementReview | Assessment | Other,
        Norm                = 1 << 7,
        Potential           = 1 << 8
    }
}
