/*
 * A ListView that, for a GridView view, can stretch the last column to fill the width the list
 * actually uses and can collapse the column header row. It follows the current view's column
 * collection and every column's PropertyChanged. Adding or removing columns, changing a width,
 * resizing the control, changing HorizontalScrollBarVisibility or toggling LastColumnFills all
 * re-run AutoSizeLastColumn. The header row presenter is found once the control is Loaded, and
 * HideColumnHeaders is applied then and on each later change. AutoSizeColumns and
 * AutoSizeAllColumns re-dispatch themselves through ViewModelService.ViewService when called
 * without access, then force auto-width columns to re-measure.
 */
#region

using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class ExtendedListView : ListView
    {
        /// <summary>
        /// Null until Loaded finds it, so a HideColumnHeaders change made before then takes effect
        /// only in OnLoaded.
        /// </summary>
        private GridViewHeaderRowPresenter _columnHeadersPresenter;
        /// <summary>
        /// Last column as last seen by ColumnsCollectionChanged; when another column becomes last
        /// under LastColumnFills, this one is reset to auto width so it does not keep the fill
        /// width.
        /// </summary>
        private GridViewColumn _lastColumn;
        /// <summary>
        /// Updated only when HorizontalScrollBarVisibility changes on this control; until then it
        /// holds the enum default, Disabled, so AutoSizeLastColumn uses the no-scrollbar branch.
        /// </summary>
        private ScrollBarVisibility _horizontalScrollbarVisibility;

        /// <summary>
        /// Metadata fields sit above their Register calls because static fields initialize in text
        /// order; otherwise Register would receive null metadata.
        /// </summary>
        private static readonly PropertyMetadata LastColumnFillsPropertyMetaData = new PropertyMetadata(false, LastColumnFillsPropertyChanged);
        public static readonly DependencyProperty LastColumnFillsProperty = DependencyProperty.Register("LastColumnFills", typeof (bool), typeof (ExtendedListView), LastColumnFillsPropertyMetaData);

        private static readonly PropertyMetadata HideColumnHeadersPropertyMetaData = new PropertyMetadata(false, HideColumnHeadersPropertyChanged);
        public static readonly DependencyProperty HideColumnHeadersProperty = DependencyProperty.Register("HideColumnHeaders", typeof (bool), typeof (ExtendedListView), HideColumnHeadersPropertyMetaData);

        static ExtendedListView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtendedListView), new FrameworkPropertyMetadata(typeof(ExtendedListView)));
        }

        public bool LastColumnFills
        {
            get => (bool) GetValue(LastColumnFillsProperty);
            set => SetValue(LastColumnFillsProperty, value);
        }

        public bool HideColumnHeaders
        {
            get { return (bool) GetValue(HideColumnHeadersProperty); }
            set { SetValue(HideColumnHeadersProperty, value); }
        }

        public ExtendedListView()
        {
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Runs at Loaded, when the template's visual tree exists to be searched.
            _columnHeadersPresenter = UiHelper.FindChild<GridViewHeaderRowPresenter>(this);

            if (_columnHeadersPresenter == null)
                return;

            if (HideColumnHeaders)
                _columnHeadersPresenter.Visibility = Visibility.Collapsed;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Views that are not a GridView arrive as null, so only GridView columns are tracked.
            if (e.Property == ViewProperty)
                OnViewChanged(e.OldValue as GridView, e.NewValue as GridView);
            

            // Matched by name, which is how the ScrollViewer attached property set on this list
            // reaches here.
            if (e.Property.Name == "HorizontalScrollBarVisibility")
                OnHorizontalScrollBarVisibilityChanged((ScrollBarVisibility)e.OldValue, (ScrollBarVisibility)e.NewValue);
        }

        private void OnHorizontalScrollBarVisibilityChanged(ScrollBarVisibility oldValue, ScrollBarVisibility newValue)
        {
            if (oldValue != newValue)
            {
                _horizontalScrollbarVisibility = newValue;
                AutoSizeLastColumn();
            }
        }

        private void OnViewChanged(GridView oldView, GridView newView)
        {
            // Handlers are removed from the old view first, so its columns stop triggering resizes
            // of this list.
            if (oldView != null)
            {
                oldView.Columns.CollectionChanged -= ColumnsCollectionChanged;

                foreach (GridViewColumn column in oldView.Columns)
                {
                    ((INotifyPropertyChanged)column).PropertyChanged -= ColumnPropertyChanged;
                }
            }

            if (newView != null)
            {
                newView.Columns.CollectionChanged += ColumnsCollectionChanged;

                foreach (GridViewColumn column in newView.Columns)
                {
                    ((INotifyPropertyChanged)column).PropertyChanged += ColumnPropertyChanged;
                }

                AutoSizeLastColumn();
            }
        }

        private void ColumnsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Reads columns from the changed column collection of the assigned view.
            GridViewColumn newLastColumn = ((GridViewColumnCollection)sender).LastOrDefault();
            // Example: with columns A, B and C and C filling, adding D makes D the new last
            // column. C goes back to auto width, and the AutoSizeLastColumn call at the end gives
            // D the fill width.
            if (_lastColumn != newLastColumn)
            {
                if (LastColumnFills && _lastColumn != null)
                {
                    _lastColumn.Width = double.NaN;
                }
                _lastColumn = newLastColumn;
            }

            // Columns leaving the collection are unhooked and arriving ones hooked, keeping one
            // subscription per present column.
            if (e.OldItems != null)
            {
                foreach (GridViewColumn column in e.OldItems)
                {
                    ((INotifyPropertyChanged)column).PropertyChanged -= ColumnPropertyChanged;
                }
            }

            if (e.NewItems != null)
            {
                foreach (GridViewColumn column in e.NewItems)
                {
                    ((INotifyPropertyChanged)column).PropertyChanged += ColumnPropertyChanged;
                }
            }

            AutoSizeLastColumn();
        }

        /// <summary>
        /// AutoSizeLastColumn sets the last column's Width, which raises this handler again; the
        /// rounded width comparisons there stop further assignments once the width already matches.
        /// </summary>
        private void ColumnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Width")
                AutoSizeLastColumn();
        }
       

        private static void LastColumnFillsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Registered only for this type, so the cast cannot fail.
            ExtendedListView listView = (ExtendedListView)d;
            listView.AutoSizeLastColumn();
        }

        private static void HideColumnHeadersPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ExtendedListView) d).HideColumnHeadersPropertyChanged();
        }

        private void HideColumnHeadersPropertyChanged()
        {
            if (_columnHeadersPresenter != null)
            {
                _columnHeadersPresenter.Visibility = HideColumnHeaders ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public void AutoSizeColumns()
        {
            // When called without access, the method re-queues itself through Dispatch and does
            // nothing more on this call.
            if (!ViewModelService.ViewService.CheckAccess())
            {
                ViewModelService.ViewService.Dispatch(new Action(AutoSizeColumns));
                return;
            }

            if (View is GridView && ((GridView) View).Columns.Count > 0)
            {
                GridView gridView = (GridView) View;
                GridViewColumn lastColumn = gridView.Columns.Last();
                // Only auto-width columns, plus the last column when it fills, are touched;
                // setting Width to ActualWidth and back to NaN makes GridView re-measure them to
                // their content. The last column then becomes auto, and its Width change runs
                // AutoSizeLastColumn to restore the fill.
                foreach (GridViewColumn column in gridView.Columns.Where(c => double.IsNaN(c.Width) || LastColumnFills && c == lastColumn))
                {
                    column.Width = column.ActualWidth;
                    column.Width = double.NaN;
                }
            }
        }
        
        public void AutoSizeAllColumns()
        {
            if (!ViewModelService.ViewService.CheckAccess())
            {
                ViewModelService.ViewService.Dispatch(new Action(AutoSizeAllColumns));
                return;
            }

            if (View is GridView && ((GridView) View).Columns.Count > 0)
            {
                foreach (GridViewColumn column in ((GridView) View).Columns)
                {
                    // Unlike AutoSizeColumns, this also auto-sizes columns with fixed widths, so
                    // they lose their set widths.
                    column.Width = column.ActualWidth;
                    column.Width = double.NaN;
                }
            }
        }

        private void AutoSizeLastColumn()
        {
            GridView gridView = View as GridView;
            // Needs a GridView with at least one column and a ScrollViewer in the visual tree;
            // otherwise nothing changes.
            if (gridView == null || gridView.Columns.Count <= 0) return;

            ScrollViewer scrollViewer;
            if (!TryGetScrollViewer(out scrollViewer))
                return;
            
            GridViewColumn lastColumn = gridView.Columns.Last();
            if (!LastColumnFills)
            {
                // With filling off, the last column simply goes back to auto width.
                lastColumn.Width = double.NaN;
            }
            else
            {
                if (scrollViewer.ViewportWidth == 0d && scrollViewer.ExtentWidth == 0d)
                {
                    Binding widthBinding = new Binding
                    {
                        RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(Panel), 1),
                        Path = new PropertyPath("ActualWidth")
                    };

                    // We do not have a valid viewport width yet, probably because the ActualWidth and ActualHeight
                    // of this control has not been set. Bind WidthProperty to the nearest ancestor panel
                    // until we get a valid viewport width. 
                    BindingOperations.SetBinding(this, WidthProperty, widthBinding);
                }


                double actuallyUsedWidth;
                if (_horizontalScrollbarVisibility == ScrollBarVisibility.Visible ||
                    _horizontalScrollbarVisibility == ScrollBarVisibility.Auto)
                {
                    // If the horizontal scrollbar is visible, we know that the actually used width equals 
                    // the extent width of the ScrollViewer. If the list view size was set to a fixed with 
                    // (e.g. HeightProperty on the parent was > 0), then the ScrollViewer will report
                    // a viewport width that is larger than the extent width and therefore we cannot be sure
                    // that the actually used width is equal to the viewport width.
                    actuallyUsedWidth = scrollViewer.ViewportWidth > 0 && scrollViewer.ViewportWidth < scrollViewer.ExtentWidth
                                            ? scrollViewer.ExtentWidth
                                            : scrollViewer.ViewportWidth;
                }
                else
                {
                    // The horizontal scrollbar is not visible, we know that the actually used width 
                    // equals the viewport width of the ScrollViewer. When the list view has a fixed width and
                    // a the sum of the available widths is larger than the ViewportWidth, ViewportWidth is set to 0,
                    // in that case use the actual width for calculation.
                    actuallyUsedWidth = scrollViewer.ViewportWidth > 0 && scrollViewer.ViewportWidth < scrollViewer.ActualWidth
                                            ? scrollViewer.ViewportWidth
                                            : scrollViewer.ActualWidth;
                }

                // The fill width is the room left after all columns, plus the last column's own
                // width, minus 6. Example: with a used width of 500 and columns of 100, 150 and
                // 120 (last), |500 - 370 + 120 - 6| = 244. Math.Abs keeps the result non-negative
                // when the columns overflow.
                double usedWidth = gridView.Columns.Sum(c => c.ActualWidth);
                double correctWidth = Math.Abs(actuallyUsedWidth - usedWidth + lastColumn.ActualWidth - 6);


                // A fixed width on the last column is first reset to auto, and UpdateLayout is
                // forced so ActualWidth reflects the auto size synchronously; the rounded fill
                // width is assigned only if it still differs.
                if (!double.IsNaN(lastColumn.Width))
                {
                    // if the Actual Width & the new width calculation still the same then we need to redo the
                    // calculation.
                    if (Math.Round(lastColumn.ActualWidth) != Math.Round(correctWidth))
                    {
                        lastColumn.Width = double.NaN;
                        UpdateLayout();

                        if (Math.Round(lastColumn.ActualWidth) != Math.Round(correctWidth))
                            lastColumn.Width = Math.Round(correctWidth);
                    }
                }
                else if (Math.Round(lastColumn.ActualWidth) != Math.Round(correctWidth))
                {
                    // An auto-width last column gets the rounded fill width directly when the
                    // rounded values differ.
                    lastColumn.Width = Math.Round(correctWidth);
                }
            }
        }

        private bool TryGetScrollViewer(out ScrollViewer scrollViewer)
        {
            // Located through UiHelper.FindChild; returns false when no ScrollViewer is found,
            // which makes AutoSizeLastColumn return.
            scrollViewer = UiHelper.FindChild<ScrollViewer>(this);
            return scrollViewer != null;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // Any resize of the list re-runs the fill calculation after the base handling.
            base.OnRenderSizeChanged(sizeInfo);
            AutoSizeLastColumn();
        }
    }
}
