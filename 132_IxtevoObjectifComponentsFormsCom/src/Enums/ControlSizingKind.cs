namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    /// <summary>
    /// Types of control sizing.
    /// </summary>
    public enum ControlSizingKind
    {
        /// <summary>
        /// Control.
        /// </summary>
        Control,
        /// <summary>
        /// Control and Labels.
        /// </summary>
        ControlAndLabels
    }
}
