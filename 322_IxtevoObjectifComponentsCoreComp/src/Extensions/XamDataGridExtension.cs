using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions
{
    /// <summary>
    ///     Provides additional features to the dashboard grid used in all overviews
    /// </summary>
    public static class XamDataGridExtension
    {
        /// <summary>
        ///     Set the visibility of the FilterBar that contains the input controls.
        /// </summary>
        public static readonly DependencyProperty IsFilterBarVisibleProperty = DependencyProperty.RegisterAttached(
            "IsFilterBarVisible",
            typeof(bool),
            typeof(XamDataGridExtension),
            new PropertyMetadata(false, OnIsFilterBarVisibleChanged));

        public static bool GetIsFilterBarVisible(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFilterBarVisibleProperty);
        }

        public static void SetIsFilterBarVisible(this DependencyObject obj, bool value)
        {
            obj.SetValue(IsFilterBarVisibleProperty, value);
        }

        private static void OnIsFilterBarVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var dataGrid = sender as DataPresenterBase;
            if (dataGrid == null)
            {
                return;
            }

            // Only the first field layout is affected; grids with several layouts keep filter
            // settings on the others.
            var fieldLayout = dataGrid.FieldLayouts.FirstOrDefault();
            if (fieldLayout == null)
            {
                return;
            }

            // clear the current filters, because we do not want filtering when the filter bar is invisible
            fieldLayout.RecordFilters.Clear();

            // when the filter bar is hidden.. disable record filtering for all fields
            if ((bool)e.NewValue == false)
            {
                // Hiding the bar turns filtering off for every field, so filters cannot return
                // without the bar.
                foreach (var field in fieldLayout.Fields.Where(f => f.Settings.AllowRecordFiltering == true))
                {
                    field.Settings.AllowRecordFiltering = false;
                }
            }

            // when the filter bar is visible.. enable record filtering for all fields that have it disabled by default
            if ((bool)e.NewValue == true)
            {
                // Showing the bar turns filtering on for every field that has it set to false.
                // Fields with a null setting keep their inherited value.
                foreach (var field in fieldLayout.Fields.Where(f => f.Settings.AllowRecordFiltering == false))
                {
                    field.Settings.AllowRecordFiltering = true;
                }
            }
        }
    }
}
