namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums
{
    /// <summary>
    /// Button types a form layout can place; some values are marked disabled.
    /// </summary>
    public enum FormLayoutButtonType
    {
        CheckOut,

        /// <summary>
        /// Values marked DisabledEnumValue stay declared, so the numbering of later members keeps
        /// its positions.
        /// </summary>
        [DisabledEnumValue]
        CheckIn,

        [DisabledEnumValue]
        CheckInAndTriggerEvent,

        [DisabledEnumValue]
        UndoCheckOut,

        Close,

        [DisabledEnumValue]
        Navigation,

        Save,

        [DisabledEnumValue]
        SaveAndNew,

        Help,

        ResetQueryFilter,

        /// <summary>
        /// The cancel button of layouts before 2.0.1; the upgrade to 2.0.1 replaces it with a close
        /// button.
        /// </summary>
        [DisabledEnumValue]
        Cancel,
        OK,
        TaskPaneOk,
        ApplyAndClose,
        Apply,
        TaskPaneApply,
        TaskPaneApplyAndClose,
        TaskPaneCancel,
        TaskPaneClose,
        SaveToClipboard
    }
}
