namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    /// <summary>
    /// Determines how a cell in a table layout will be sizes
    /// </summary>    
    public enum CellSizingKind
    {
        /// <summary>
        /// Automatic
        /// </summary>        
        Auto,
        /// <summary>
        /// Use relative portion of available space
        /// </summary>
        Star,
        /// <summary>
        /// Use the control's own width or height
        /// </summary>
        Fixed
    }
}
