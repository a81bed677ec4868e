using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System.Windows.Documents;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Hyperlink bound to a companion model of type T that stores and restores a DateTime filter
    /// value; the derived class says how the date is read from and written to the model.
    /// </summary>
    public abstract class FilterSelectDateTimeHyperlinkControlBase<T> : Hyperlink
    {
        /// <summary>
        /// Reads the formatted date string from the model; false when the model holds none.
        /// </summary>
        protected abstract bool TryGetDate(T contextToLoad, out string dateAsString);

        /// <summary>
        /// Writes the date chosen in the dialog back to the model.
        /// </summary>
        protected abstract void UpdateDate(T contextToUpdate, FilterDateTimeViewModel dateDialog);
    }
}
