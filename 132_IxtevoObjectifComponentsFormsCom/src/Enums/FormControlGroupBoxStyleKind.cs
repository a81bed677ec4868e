namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    /// <summary>
    /// Kinds of the FormControlGroupBox styles.
    /// </summary>
    public enum FormControlGroupBoxStyleKind
    {
        /// <summary>
        /// Old GroupBox style (MVQ-Text:CONTROL_GROUP_BOX)
        /// </summary>
        Classic = 0,

        /// <summary>
        /// New GroupBox style (MVQ-Text:FORM_EDITOR_CONTROL_VALIDATION_CONDITIONS_FORMS)
        /// </summary>
        Modern = 1
    }
}
