namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Dialogs
{
    using CoreComponent.CoreViewDatas;
    using CoreComponent.CoreViewDatas.Extensions;
    using CoreComponent.CoreViewModels;
    using CoreComponent.CoreXaml.Dialogs;
    using ProcessStateMachineViewModels;

    /// <summary>
    ///     Bounded to a companion ViewModel the DateTimeHyperlink control stores/restores a DateTime type filter value.
    /// </summary>
    // ReSharper disable once UnusedType.Global - Reviewed.
    public class SetPropertyActionDateTimeHyperlinkControl : FilterSelectDateTimeHyperlinkControlBase<InputParameterModel>
    {
        /// <summary>
        /// Try to get the DateTime from InputParameterModel Value.
        /// </summary>
        /// <param name="contextToLoad">InputParameterModel to retrieve the DateTime from.</param>
        /// <param name="dateAsString">DateTimeAsString.</param>
        /// <returns>True if retrieval was successful.</returns>
        protected override bool TryGetDate(InputParameterModel contextToLoad, out string dateAsString)
        {
            // The out value starts as null so every path leaves it assigned, including the early
            // return.
            dateAsString = null;
            if (contextToLoad == null)
            {
                return false;
            }

            // The "as" cast yields null when Value is not a string, yet the method still reports
            // success, so callers must handle a null date string.
            dateAsString = contextToLoad.Value as string;

            return true;
        }

        /// <summary>
        /// Update the InputParameterModel value
        /// </summary>
        /// <param name="contextToUpdate">InputParameterModel to update.</param>
        /// <param name="dateDialog">Dialog with updated DateTime.</param>
        protected override void UpdateDate(InputParameterModel contextToUpdate, FilterDateTimeViewModel dateDialog)
        {
            // Without a parameter to update, the dialog's values are dropped.
            if (contextToUpdate == null)
            {
                return;
            }

            // The stored value is a formatted string built from restriction kind, date, shift and
            // shift kind, which is the form TryGetDate reads back.
            contextToUpdate.Value = DateTimeExtensions.GetFormattedDate(dateDialog.FilterDateRestrictionKind, dateDialog.Date, dateDialog.DateShift, dateDialog.DateShiftKind);
        }
    }
}
