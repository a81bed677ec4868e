using System.Windows.Controls;
using DlhSoft.Windows.Controls;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Selectors
{
    public static partial class GanttChartTemplateSelectorHelper
    {
        /// <summary>
        /// The view model a Gantt grid row carries in its item's Tag (an activity, or the filter
        /// row's filter), or null when the row holds no view model of that type.
        /// </summary>
        public static TViewModelType GetTagAsViewModelType<TViewModelType>(this DataGridCell contextCell) where TViewModelType : ViewModel
        {
            return (contextCell?.DataContext as DataTreeGridItem)?.Tag as TViewModelType;
        }
    }
}
