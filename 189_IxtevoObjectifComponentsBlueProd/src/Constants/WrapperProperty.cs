namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Constants
{
    /// <summary>
    /// Keys used when wrapping imported requirement data. Each member's numeric value follows its
    /// position, so inserting a member renumbers every member after it.
    /// </summary>
    public enum WrapperProperty
    {
        /// <summary>Identifier if no orignal is available.</summary>
        IdFallback,

        /// <summary>
        /// Object identifer of the oracle data base.
        /// </summary>
        Id,

        /// <summary>
        /// Content property identifier of a requirement.
        /// </summary>
        Content,

        /// <summary>
        /// Source property identifier of a requirement.
        /// </summary>
        SourceOther,

        /// <summary>
        /// Approach and reason of requirement deviation.
        /// </summary>
        ApproachAndReason,

        /// <summary>
        /// Remarks to acceptence of requirement deviation.
        /// </summary>
        RemarksToAcceptance,

        /// <summary>
        /// Planned work load of requirement deviation.
        /// </summary>
        PlannedWorkload,

        /// <summary>
        /// Relationship key for basic requirements.
        /// </summary>
        RshBasicRequirements,

        /// <summary>
        /// Relationship key for contains relationships.
        /// </summary>
        RshContains,

        /// <summary>
        /// Req files ids
        /// </summary>
        RshFiles
    }
}
