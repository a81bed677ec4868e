/*
 * Adds click-to-sort behaviour to a ListView whose View is a GridView, driven by attached
 * properties set in markup. Setting SortCommand or AutoSort subscribes ColumnHeaderClick to the
 * list's bubbling ButtonBase.Click, so a header click either hands the column's sort property name
 * to the command or, under AutoSort, rewrites the sort of the list's ICollectionView through
 * ApplySort. Sort state lives on the ListView itself: LastSortDirection, which ApplySort inverts
 * on every call, and the private SortedColumn, used to give the previously sorted header back its
 * default template. With AutoSort, a one-shot Loaded handler can sort the first sortable column in
 * the InitialSortOnFirstColumn direction. SortingChanged bubbles up from the ListView after each
 * header click that reaches the end of the click handler.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions
{
    public static class SortableGridViewExtension
    {
        /// <summary>
        /// Signature for SortingChanged handlers; it has the same shape as RoutedEventHandler.
        /// </summary>
        public delegate void SortingChangedHandler(object sender, RoutedEventArgs e);
        #region Public Static Properties

        /// <summary>
        /// Set on the list; when non-null, header clicks execute this command with the column's
        /// sort property name as parameter instead of sorting locally.
        /// </summary>
        public static readonly DependencyProperty SortCommandProperty = DependencyProperty.RegisterAttached("SortCommand",
            typeof(ICommand), typeof(SortableGridViewExtension), new UIPropertyMetadata(null, OnSortCommandChanged));

        /// <summary>
        /// Set on a ListView; true makes header clicks sort the items view in place and arms the
        /// initial sort on Loaded. Its callback subscribes nothing if SortCommand is already set at
        /// that moment.
        /// </summary>
        public static readonly DependencyProperty AutoSortProperty = DependencyProperty.RegisterAttached("AutoSort",
            typeof(bool), typeof(SortableGridViewExtension), new UIPropertyMetadata(false, OnAutosortChanged));

        /// <summary>
        /// Read from the ListView; when false, ApplySort still sorts but leaves every header
        /// template untouched.
        /// </summary>
        public static readonly DependencyProperty ShowSortGlyphProperty = DependencyProperty.RegisterAttached("ShowSortGlyph",
            typeof(bool), typeof(SortableGridViewExtension), new UIPropertyMetadata(true));

        public static readonly DependencyProperty SortGlyphAscendingProperty = DependencyProperty.RegisterAttached("SortGlyphAscending",
            typeof(object), typeof(SortableGridViewExtension), new UIPropertyMetadata(null));

        public static readonly DependencyProperty SortGlyphDescendingProperty = DependencyProperty.RegisterAttached("SortGlyphDescending",
            typeof(object), typeof(SortableGridViewExtension), new UIPropertyMetadata(null));

        /// <summary>
        /// Set on a GridViewColumn; when non-null it takes precedence over the DisplayMemberBinding
        /// path as the name sent to the command or used in the SortDescription.
        /// </summary>
        public static readonly DependencyProperty SortPropertyNameProperty = DependencyProperty.RegisterAttached("SortPropertyName",
            typeof(string), typeof(SortableGridViewExtension), new UIPropertyMetadata(null));

        /// <summary>
        /// Set on a GridViewColumn; defaults to true, so a column is sortable unless it opts out.
        /// It also decides which column counts as first for the initial sort.
        /// </summary>
        public static readonly DependencyProperty IsSortableProperty = DependencyProperty.RegisterAttached("IsSortable",
            typeof(bool), typeof(SortableGridViewExtension), new UIPropertyMetadata(true));

        /// <summary>
        /// Header templates are read from the ListView and assigned to whichever column is sorted;
        /// an unset template is null and clears the column's HeaderTemplate.
        /// </summary>
        public static readonly DependencyProperty SortAscendigHeaderTemplateProperty =
            DependencyProperty.RegisterAttached("SortAscendigHeaderTemplate",
            typeof(DataTemplate), typeof(SortableGridViewExtension), new UIPropertyMetadata(null));

        public static readonly DependencyProperty SortDescendingHeaderTemplateProperty =
            DependencyProperty.RegisterAttached("SortDescendingHeaderTemplate",
            typeof(DataTemplate), typeof(SortableGridViewExtension), new UIPropertyMetadata(null));

        public static readonly DependencyProperty DefaultHeaderTemplateProperty = DependencyProperty.RegisterAttached("DefaultHeaderTemplate",
            typeof(DataTemplate), typeof(SortableGridViewExtension), new UIPropertyMetadata(null));

        /// <summary>
        /// Held per ListView, not per column: null before any sort, then the direction last
        /// applied, which the next ApplySort inverts. Clicking column B after A was sorted
        /// ascending therefore sorts B descending.
        /// </summary>
        public static readonly DependencyProperty LastSortDirectionProperty = DependencyProperty.RegisterAttached("LastSortDirection",
          typeof(ListSortDirection?), typeof(SortableGridViewExtension), new UIPropertyMetadata(null));

        /// <summary>
        /// Direction of the automatic sort on the first Loaded; null, the default, skips it. It
        /// only has an effect together with AutoSort.
        /// </summary>
        public static readonly DependencyProperty InitialSortOnFirstColumnProperty = DependencyProperty.RegisterAttached("InitialSortOnFirstColumn",
         typeof(ListSortDirection?), typeof(SortableGridViewExtension), new UIPropertyMetadata(null));
        #endregion

        #region Public Static Accessors

        public static ICommand GetSortCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(SortCommandProperty);
        }

        public static void SetSortCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(SortCommandProperty, value);
        }

        public static void SetAutoSort(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoSortProperty, value);
        }

        public static bool GetAutoSort(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoSortProperty);
        }

        public static bool GetShowSortGlyph(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowSortGlyphProperty);
        }

        public static void SetShowSortGlyph(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowSortGlyphProperty, value);
        }

        public static object GetSortGlyphAscending(DependencyObject obj)
        {
            return obj.GetValue(SortGlyphAscendingProperty);
        }

        public static void SetSortGlyphAscending(DependencyObject obj, object value)
        {
            obj.SetValue(SortGlyphAscendingProperty, value);
        }

        public static object GetSortGlyphDescending(DependencyObject obj)
        {
            return obj.GetValue(SortGlyphDescendingProperty);
        }

        public static void SetSortGlyphDescending(DependencyObject obj, object value)
        {
            obj.SetValue(SortGlyphDescendingProperty, value);
        }

        // Using a DependencyProperty as the backing store for SortedColumn.  This enables animation, styling, binding, etc...
        private static readonly DependencyProperty SortedColumnProperty =
            DependencyProperty.RegisterAttached("SortedColumn", typeof(GridViewColumn),
            typeof(SortableGridViewExtension), new UIPropertyMetadata(null));

        /// <summary>
        /// Holds the column whose header currently shows a sort template, so ApplySort can reset it
        /// when another sort replaces it.
        /// </summary>
        private static GridViewColumn GetSortedColumn(DependencyObject obj)
        {
            return (GridViewColumn)obj.GetValue(SortedColumnProperty);
        }

        private static void SetSortedColumn(DependencyObject obj, GridViewColumn value)
        {
            obj.SetValue(SortedColumnProperty, value);
        }



        public static string GetSortPropertyName(DependencyObject obj)
        {
            return (string)obj.GetValue(SortPropertyNameProperty);
        }

        /// <summary>
        /// Written as an extension method, so code can call column.SetSortPropertyName(name).
        /// </summary>
        public static void SetSortPropertyName(this DependencyObject obj, string value)
        {
            obj.SetValue(SortPropertyNameProperty, value);
        }

        public static bool GetIsSortable(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsSortableProperty);
        }

        public static void SetIsSortable(DependencyObject obj, bool value)
        {
            obj.SetValue(IsSortableProperty, value);
        }

        public static DataTemplate GetSortAscendigHeaderTemplate(DependencyObject obj)
        {
            return (DataTemplate)obj.GetValue(SortAscendigHeaderTemplateProperty);
        }

        public static void SetSortAscendigHeaderTemplate(DependencyObject obj, DataTemplate value)
        {
            obj.SetValue(SortAscendigHeaderTemplateProperty, value);
        }

        public static DataTemplate GetSortDescendingHeaderTemplate(DependencyObject obj)
        {
            return (DataTemplate)obj.GetValue(SortDescendingHeaderTemplateProperty);
        }

        public static void SetSortDescendingHeaderTemplate(DependencyObject obj, DataTemplate value)
        {
            obj.SetValue(SortDescendingHeaderTemplateProperty, value);
        }

        public static DataTemplate GetDefaultHeaderTemplate(DependencyObject obj)
        {
            return (DataTemplate)obj.GetValue(DefaultHeaderTemplateProperty);
        }

        public static void SetDefaultHeaderTemplate(DependencyObject obj, DataTemplate value)
        {
            obj.SetValue(DefaultHeaderTemplateProperty, value);
        }

        public static ListSortDirection? GetLastSortDirection(DependencyObject obj)
        {
            return (ListSortDirection?)obj.GetValue(LastSortDirectionProperty);
        }

        public static void SetLastSortDirection(DependencyObject obj, ListSortDirection? value)
        {
            obj.SetValue(LastSortDirectionProperty, value);
        }

        public static ListSortDirection? GetInitialSortOnFirstColumn(DependencyObject obj)
        {
            return (ListSortDirection?)obj.GetValue(InitialSortOnFirstColumnProperty);
        }

        /// <summary>
        /// Extension form; calling it with no argument stores Ascending, whereas the registered
        /// default of the property is null.
        /// </summary>
        public static void SetInitialSortOnFirstColumn(this DependencyObject obj, ListSortDirection? value = ListSortDirection.Ascending)
        {
            obj.SetValue(InitialSortOnFirstColumnProperty, value);
        }
        #endregion

        /// <summary>
        /// Bubbling event raised on the ListView at the end of ColumnHeaderClick, whether the
        /// command ran, AutoSort sorted, or neither happened.
        /// </summary>
        public static readonly RoutedEvent SortingChangedEvent = EventManager.RegisterRoutedEvent(
            "SortingChanged", RoutingStrategy.Bubble, typeof(SortingChangedHandler), typeof(SortableGridViewExtension));

        private static void OnSortCommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var itemsControl = sender as ItemsControl;

            if (itemsControl == null) return;

            // With AutoSort on, the click handler is managed by OnAutosortChanged instead.
            if (GetAutoSort(itemsControl)) return;

            // Only null-to-value and value-to-null changes touch the subscription, so replacing
            // one command with another keeps a single handler.
            if (e.OldValue != null && e.NewValue == null)
                itemsControl.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(ColumnHeaderClick));

            if (e.OldValue == null && e.NewValue != null)
                itemsControl.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(ColumnHeaderClick));
        }

        private static void OnAutosortChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var listView = sender as ListView;
            if (listView == null) return;

            // A command takes precedence; in that case clicks are routed through the SortCommand
            // subscription instead.
            if (GetSortCommand(listView) != null) return;

            // Turning AutoSort off also detaches the pending initial-sort handler in case Loaded
            // has not fired yet.
            if ((bool)e.OldValue && !(bool)e.NewValue)
            {
                listView.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(ColumnHeaderClick));
                listView.Loaded -= InitalSortListView;
            }

            if (!(bool)e.OldValue && (bool)e.NewValue)
            {
                listView.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(ColumnHeaderClick));
                listView.Loaded += InitalSortListView;
            }
        }

        /// <summary>
        /// Loaded handler that performs the initial sort once, then unsubscribes itself.
        /// </summary>
        private static void InitalSortListView(object sender, RoutedEventArgs e)
        {
            ListView listView = sender as ListView;

            if (listView == null) return;

            GridView gridView = listView.View as GridView;
            if (gridView == null) return;

            // GetIsSortable is used directly as the predicate; the result is null when no column
            // is sortable, and the overload then returns without sorting.
            GridViewColumn firstColumn = gridView.Columns.FirstOrDefault(GetIsSortable);

            ListSortDirection? initialSort = GetInitialSortOnFirstColumn(listView);

            // Returning here keeps the handler subscribed, so it runs again on each Loaded while
            // the direction stays null.
            if (!initialSort.HasValue) return;

            // The opposite direction is passed because ApplySort inverts the stored one: asking
            // for Ascending stores Descending, which ApplySort flips back to Ascending.
            InitalSortListView(listView, gridView, firstColumn,
                initialSort == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending);
            // Detaching keeps a later Loaded, such as after the list is re-added to the visual
            // tree, from sorting again over the user's choice.
            listView.Loaded -= InitalSortListView;
        }

        /// <summary>
        /// Sorts one column once, for the initial sort; lastDirection is the direction to be
        /// inverted, not the one applied.
        /// </summary>
        public static void InitalSortListView(ListView listView, GridView gridView, GridViewColumn gridViewColumn, ListSortDirection lastDirection)
        {
            if (listView == null || gridView == null || gridViewColumn == null)
                return;

            var lastSortDirection = GetInitialSortOnFirstColumn(listView);
            // Requires both AutoSort and a non-null InitialSortOnFirstColumn even when called
            // directly, not only from the Loaded handler.
            if (!GetAutoSort(listView) || !lastSortDirection.HasValue)
                return;

            if (!gridView.Columns.Any())
                return;

            string sortedBy = GetPropertyToSort(gridViewColumn);

            // Seeding LastSortDirection is what makes ApplySort land on the wanted direction.
            listView.SetValue(LastSortDirectionProperty, lastDirection);

            ApplySort(listView.Items, sortedBy, listView, gridViewColumn);
        }

        /// <summary>
        /// Receives every bubbling button click in the list, so everything that is not a column
        /// header is filtered out first.
        /// </summary>
        private static void ColumnHeaderClick(object sender, RoutedEventArgs e)
        {
            var headerClicked = e.OriginalSource as GridViewColumnHeader;

            // The filler header to the right of the last column has no Column and is ignored.
            if (headerClicked == null || headerClicked.Column == null) return;

            if (!GetIsSortable(headerClicked.Column)) return;

            string propertyToSort = GetPropertyToSort(headerClicked.Column);

            // A column with neither SortPropertyName nor DisplayMemberBinding cannot be sorted.
            if (string.IsNullOrEmpty(propertyToSort)) return;

            // The ListView is looked up from the header through UiHelper.TryFindParent, because
            // the handler may be attached to another ItemsControl.
            var listView = UiHelper.TryFindParent<ListView>(headerClicked);

            if (listView == null) return;

            var sortCommand = GetSortCommand(listView);

            // The command is read from the ListView found here, and takes priority over AutoSort
            // when both are set.
            if (sortCommand != null)
            {
                if (sortCommand.CanExecute(propertyToSort))
                    sortCommand.Execute(propertyToSort);
            }
            else if (GetAutoSort(listView))
            {
                ApplySort(listView.Items, propertyToSort, listView, headerClicked.Column);
            }

            listView.RaiseEvent(new RoutedEventArgs(SortableGridViewExtension.SortingChangedEvent, listView));
        }

        /// <summary>
        /// Resolves the name used for sorting: SortPropertyName first, otherwise the path of
        /// DisplayMemberBinding, which must be a Binding for the cast to succeed.
        /// </summary>
        public static string GetPropertyToSort(GridViewColumn gridViewColumn)
        {
            string sortBy = null;

            if (GetSortPropertyName(gridViewColumn) != null)
                sortBy = GetSortPropertyName(gridViewColumn);
            else if (gridViewColumn.DisplayMemberBinding != null)
                sortBy = ((Binding)gridViewColumn.DisplayMemberBinding).Path.Path;
            // Null when the column has neither source.
            return sortBy;
        }

        /// <summary>
        /// Replaces any current sort with a single SortDescription on sortPropertyName, inverting
        /// LastSortDirection, and updates the header templates to match.
        /// </summary>
        public static void ApplySort(ICollectionView view, string sortPropertyName, ListView listView, GridViewColumn sortedColumn)
        {
            // Virtualization is switched on for the duration of the sort and restored to off
            // afterwards if it was off before.
            var virtualized = (bool)listView.GetValue(VirtualizingStackPanel.IsVirtualizingProperty);
            if (!virtualized)
                listView.SetValue(VirtualizingStackPanel.IsVirtualizingProperty, true);

            // DeferRefresh batches the Clear and Add below into one refresh when the using block
            // ends, rather than refreshing twice.
            using (view.DeferRefresh())
            {
                // Headers are reset only when a sort is already in place; the first sort has no
                // old header to restore.
                if (view.SortDescriptions.Count > 0)
                {
                    GridViewColumn oldSortedColumn = GetSortedColumn(listView);
                    if (oldSortedColumn != null)
                    {
                        ResetHeaderTemplate(listView, oldSortedColumn);
                    }
                }

                // An empty name still resets the old header above but leaves the existing sort
                // descriptions in place.
                if (string.IsNullOrEmpty(sortPropertyName))
                    return;

                var lastSortDirection = GetLastSortDirection(listView);
                // Null or Descending gives Ascending, and Ascending gives Descending, so the first
                // sort of a list is ascending.
                var direction = lastSortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;

                listView.SetValue(LastSortDirectionProperty, direction);

                listView.SetValue(SortedColumnProperty, sortedColumn);

                if (GetShowSortGlyph(listView))
                {
                    SetHeaderTemplate(listView, sortedColumn, direction);
                }

                // Clearing first keeps only one sort key active at a time.
                view.SortDescriptions.Clear();
                var sd = new SortDescription(sortPropertyName, direction);
                view.SortDescriptions.Add(sd);
            }

            if (!virtualized)
                listView.SetValue(VirtualizingStackPanel.IsVirtualizingProperty, false);
        }

        /// <summary>
        /// Puts the direction's template on the sorted column's header; the template is read from
        /// the ListView, not from the column.
        /// </summary>
        private static void SetHeaderTemplate(ListView listView, GridViewColumn gridViewColumn, ListSortDirection direction)
        {
            //set header template
            var template = GetDefaultHeaderTemplate(listView);

            // The switch covers both enum values, so the default template set above remains only
            // for a value outside them.
            switch (direction)
            {
                case ListSortDirection.Ascending:
                    template = SortableGridViewExtension.GetSortAscendigHeaderTemplate(listView);
                    break;

                case ListSortDirection.Descending:
                    template = SortableGridViewExtension.GetSortDescendingHeaderTemplate(listView);
                    break;
            }

            gridViewColumn.HeaderTemplate = template;
        }

        /// <summary>
        /// Puts the ListView's default header template back on a column that is no longer sorted.
        /// </summary>
        private static void ResetHeaderTemplate(ListView listView, GridViewColumn gridViewColumn)
        {
            //set header template
            gridViewColumn.HeaderTemplate = GetDefaultHeaderTemplate(listView);
        }
    }
}
