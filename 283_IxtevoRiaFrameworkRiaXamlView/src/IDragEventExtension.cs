using System.Collections.Generic;
using System.Windows;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaXamlView
{
    /// <summary>
    /// Extension interface to extend drag data use by adorner and window.
    /// </summary>
    public interface IDragEventExtension : IViewModelExtension
    {
        /// <summary>
        /// Returns additional data object that will be appended to drag data.
        /// </summary>
        /// <returns>The additional data to be appended to the drag data.</returns>
        public Dictionary<string, object> GetExtendedDragDataObjects(IEnumerable<ViewModel> dragViewModels);

       /// <summary>
        /// Clean up method that will be called after drag is performed.
        /// </summary>
        /// <param name="dataObject">The drag data.</param>
        public void CleanUpExtendedDragDataObjects(DataObject dataObject);
    }
}
