namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    /// <summary>
    /// Determines form layout generation context.
    /// </summary>
    public enum GenerateContextKind
    {
        /// <summary>
        /// New layout shall be generated (no former layout available).
        /// </summary>
        NewLayout,

        /// <summary>
        /// Generates a layout that takes the place of the existing one.
        /// </summary>
        ReplaceLayout,

        /// <summary>
        /// Add a new panel with a new layout.
        /// </summary>
        ReplacePanel,

        /// <summary>
        /// Layout shall be generated but control bind points shall not be added (if necessary add to form layout with pointer). 
        /// </summary>
        WithPointer
    }
}
