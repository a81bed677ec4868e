/*
 * Provides a table drop-down for the rich text editor. Hovering a grid of buttons records a
 * column-and-row size, and clicking one raises SelectedDimensionChanged with that size and a fixed
 * 636-pixel width. A manual path opens TableSizeDialog, whose OK handler turns counts and a
 * centimetre width into pixels that travel on the same event. Menu items look up the enclosing
 * RichTextEditor and run its row, column and table commands against its content box, while
 * ChangeColumnWidth goes through ColumnSizeDialog and the editor's TableHelper. SelectedDimension
 * is shared state that each path sets, reports and then clears back to null.
 */
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls.NewTableButton
{
    /// <summary>
    /// Interaktionslogik für NewTableButton.xaml
    /// </summary>
    public partial class NewTableButton : UserControl
    {
        /// <summary>
        /// Table width used for grid picks and the optimal choice; it agrees with the dialogs'
        /// 16.84 cm default, since 16.84 × 37.795 ≈ 636.47 pixels, truncated to 636.
        /// </summary>
        public static int OptimalTableWidthInPixel = 636;
        /// <summary>
        /// Backs SelectedDimension as a dependency property registered under that name, so the
        /// markup can bind to the size being hovered; null means nothing is picked.
        /// </summary>
        private static readonly DependencyProperty SelectedDimensionProperty = DependencyProperty.Register("SelectedDimension",
            typeof(TableDimension), typeof(NewTableButton), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Raised with the chosen size and a table width in pixels; it is only invoked when at
        /// least one handler is attached.
        /// </summary>
        public event DimensionChangedEventHandler SelectedDimensionChanged;

        private TableDimension SelectedDimension
        {
            get => (TableDimension)GetValue(SelectedDimensionProperty);
            set => SetValue(SelectedDimensionProperty, value);
        }

        /// <summary>
        /// Attached flag, false by default, that markup can set on any element; the static Get/Set
        /// pair below follows the accessor pattern WPF uses for attached properties in XAML.
        /// </summary>
        private static readonly DependencyProperty IsHighlightedProperty =
            DependencyProperty.RegisterAttached("IsHighlighted", typeof(bool), typeof(NewTableButton),
                new FrameworkPropertyMetadata(false));

        //
        // Zusammenfassung:
        // Returns a value that indicates whether the specified object is highlighted.
        //
        // Parameter:
        // obj:
        // The object whose highlighted state is being queried.
        //
        // Rückgabewerte:
        // true if obj is highlighted; otherwise, false.
        public static bool GetIsHighlighted(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsHighlightedProperty);
        }

        //
        // Zusammenfassung:
        // Sets a value that indicates whether the specified object is highlighted.
        //
        // Parameter:
        // obj:
        // The object whose highlighted state is being set.
        //
        // value:
        // true if the object is highlighted; otherwise, false.
        public static void SetIsHighlighted(DependencyObject obj, bool value)
        {
            obj.SetValue(IsHighlightedProperty, value);
        }

        public NewTableButton()
        {
            InitializeComponent();
        }

        private void TableButton_Enter(object sender, MouseEventArgs e)
        {
            // The sender must be a Button placed in a Grid, since its cell position is the size.
            var item = (Button)sender;
            // Grid indices are zero-based, so a button in column 2, row 0 gives a table of 3
            // columns and 1 row.
            SelectedDimension = new TableDimension(Grid.GetColumn(item) + 1, Grid.GetRow(item) + 1);
        }

        private void TableButton_Click(object sender, RoutedEventArgs e)
        {
            // Hover normally sets the size already; this covers a click with no prior enter, such
            // as right after the mouse-leave handler cleared it.
            if (SelectedDimension is null)
            {
                var item = (Button)sender;
                SelectedDimension = new TableDimension(Grid.GetColumn(item) + 1, Grid.GetRow(item) + 1);
            }

            if (SelectedDimensionChanged != null)
            {
                // Grid picks always report the fixed optimal width, not a measured one.
                SelectedDimensionChanged(SelectedDimension, OptimalTableWidthInPixel);
            }

            // Reset so the next hover starts empty, then close the drop-down.
            SelectedDimension = null;
            cbTableDialog.IsDropDownOpen = false;
        }

        private void CreateTableManually_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new TableSizeDialog
            {
                Owner = Window.GetWindow(this)
            };

            // ShowDialog returns a nullable bool; only an explicit true proceeds, so cancelling or
            // closing the window changes nothing.
            if (dialog.ShowDialog() == true)
            {
                SelectedDimension = new TableDimension(dialog.ColumnCount, dialog.RowCount);
                if (SelectedDimensionChanged != null)
                {
                    // Here the width comes from the dialog, already converted to pixels.
                    SelectedDimensionChanged(SelectedDimension, dialog.TableWidth);
                }

                SelectedDimension = null;
            }
        }

        private void NewTableItemMouse_Leave(object sender, MouseEventArgs e)
        {
            // Clearing on leave drops the hover size once the pointer exits the item.
            SelectedDimension = null;
        }

        /// <summary>
        /// Pattern shared by this and the following command handlers: find the RichTextEditor above
        /// the menu item, require its content box, ask the command whether it can run with that box
        /// as target, then run it and close the drop-down. Any failed check returns early and
        /// leaves the drop-down open.
        /// </summary>
        private void InsertRowAbove_Click(object sender, RoutedEventArgs e)
        {
            // Only a MenuItem sender can be traced up to its editor.
            if (!(sender is MenuItem mi))
            {
                return;
            }

            var rte = UiHelper.TryFindParent<RichTextEditor.RichTextEditor>(mi);
            if (rte?.rtbContent is null
                || !RichTextEditor.RichTextEditor.InsertRowAbove.CanExecute(null, rte.rtbContent))
            {
                return;
            }

            RichTextEditor.RichTextEditor.InsertRowAbove.Execute(null, rte.rtbContent);
            cbTableDialog.IsDropDownOpen = false;
        }

        private void InsertRowBelow_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is MenuItem mi))
            {
                return;
            }

            var rte = UiHelper.TryFindParent<RichTextEditor.RichTextEditor>(mi);
            if (rte?.rtbContent is null
                || !RichTextEditor.RichTextEditor.InsertRowBelow.CanExecute(null, rte.rtbContent))
            {
                return;
            }

            RichTextEditor.RichTextEditor.InsertRowBelow.Execute(null, rte.rtbContent);
            cbTableDialog.IsDropDownOpen = false;
        }

        private void InsertColumnLeft_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is MenuItem mi))
            {
                return;
            }

            var rte = UiHelper.TryFindParent<RichTextEditor.RichTextEditor>(mi);
            if (rte?.rtbContent is null
                || !RichTextEditor.RichTextEditor.InsertColumnLeft.CanExecute(null, rte.rtbContent))
            {
                return;
            }

            RichTextEditor.RichTextEditor.InsertColumnLeft.Execute(null, rte.rtbContent);
            cbTableDialog.IsDropDownOpen = false;
        }

        private void InsertColumnRight_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is MenuItem mi))
            {
                return;
            }

            var rte = UiHelper.TryFindParent<RichTextEditor.RichTextEditor>(mi);
            if (rte?.rtbContent is null
                || !RichTextEditor.RichTextEditor.InsertColumnRight.CanExecute(null, rte.rtbContent))
            {
                return;
            }

            RichTextEditor.RichTextEditor.InsertColumnRight.Execute(null, rte.rtbContent);
            cbTableDialog.IsDropDownOpen = false;
        }

        private void RemoveRow_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is MenuItem mi))
            {
                return;
            }

            var rte = UiHelper.TryFindParent<RichTextEditor.RichTextEditor>(mi);
            if (rte?.rtbContent is null
                || !RichTextEditor.RichTextEditor.RemoveRow.CanExecute(null, rte.rtbContent))
            {
                return;
            }

            RichTextEditor.RichTextEditor.RemoveRow.Execute(null, rte.rtbContent);
            cbTableDialog.IsDropDownOpen = false;
        }

        private void RemoveColumn_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is MenuItem mi))
            {
                return;
            }

            var rte = UiHelper.TryFindParent<RichTextEditor.RichTextEditor>(mi);
            if (rte?.rtbContent is null
                || !RichTextEditor.RichTextEditor.RemoveColumn.CanExecute(null, rte.rtbContent))
            {
                return;
            }

            RichTextEditor.RichTextEditor.RemoveColumn.Execute(null, rte.rtbContent);
            cbTableDialog.IsDropDownOpen = false;
        }

        private void RemoveTable_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is MenuItem mi))
            {
                return;
            }

            var rte = UiHelper.TryFindParent<RichTextEditor.RichTextEditor>(mi);
            if (rte?.rtbContent is null
                || !RichTextEditor.RichTextEditor.RemoveTable.CanExecute(null, rte.rtbContent))
            {
                return;
            }

            RichTextEditor.RichTextEditor.RemoveTable.Execute(null, rte.rtbContent);
            cbTableDialog.IsDropDownOpen = false;
        }

        private void ChangeColumnWidth_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is MenuItem mi))
            {
                return;
            }

            var rte = UiHelper.TryFindParent<RichTextEditor.RichTextEditor>(mi);
            // TableHelper must exist because the width change goes through it rather than through
            // a command.
            if (rte?.rtbContent is null || rte.TableHelper == null)
            {
                return;
            }

            // The dialog opens with fixed width preselected. Its constructor has already set the
            // optimal option as well, so the fixed option is tested first, as the dialog does.
            var dialog = new ColumnSizeDialog
            {
                Owner = Window.GetWindow(this),
                UseFixedColumnWidth = true
            };

            // Unlike the command handlers, this path leaves the drop-down state untouched.
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            // The optimal width is used only when fixed is off and optimal on; in every other case
            // the dialog's converted width is used, e.g. a fixed 2.5 cm column gives 94 pixels
            // (2.5 × 37.795 ≈ 94.49, truncated).
            rte.TableHelper.ChangeColumnWidth(!dialog.UseFixedColumnWidth && dialog.UseOptimalColumnWidth
                ? OptimalTableWidthInPixel
                : dialog.TableWidth);
        }
    }

    /// <summary>
    /// The type converter lets markup give a size as text, parsed by TableDimensionsConverter
    /// below.
    /// </summary>
    [TypeConverter(typeof(TableDimensionsConverter))]
    public class TableDimension : DependencyObject
    {
        /// <summary>
        /// Both counts are dependency properties defaulting to 0; their setters are private, so a
        /// size is fixed once constructed.
        /// </summary>
        private static readonly DependencyProperty RowCountProperty =
            DependencyProperty.Register("RowCount", typeof(int), typeof(TableDimension),
                new FrameworkPropertyMetadata(0));

        private static readonly DependencyProperty ColumnCountProperty =
            DependencyProperty.Register("ColumnCount", typeof(int), typeof(TableDimension),
                new FrameworkPropertyMetadata(0));

        public int RowCount
        {
            get => (int)GetValue(RowCountProperty);
            private set => SetValue(RowCountProperty, value);
        }

        public int ColumnCount
        {
            get => (int)GetValue(ColumnCountProperty);
            private set => SetValue(ColumnCountProperty, value);
        }

        /// <summary>
        /// Parameter order is column first, then row.
        /// </summary>
        public TableDimension(int column, int row)
        {
            RowCount = row;
            ColumnCount = column;
        }
    }

    public class TableDimensionsConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only strings can be parsed into a size.
            return sourceType == typeof(string);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(TableDimension);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
            object value)
        {
            if (value == null)
            {
                return null;
            }

            // Splits on commas and spaces, so "2,3" or "2 3" yields two parts, while "2, 3" yields
            // three and is rejected by the next check.
            var countStrings = value.ToString().Split(new[] { ',', ' ' });
            // Only one or two parts are accepted; more than two throw.
            if (countStrings.GetUpperBound(0) < 0 || countStrings.GetUpperBound(0) > 1)
            {
                throw new ArgumentException("Invalid dimension count.");
            }

            int row, column ;
            try
            {
                // The first part is the row and the last the column, so "2,3" gives 2 rows and 3
                // columns; a single part such as "4" is read for both, giving 4 × 4.
                row = Convert.ToInt16(countStrings.First());
                column = Convert.ToInt16(countStrings.Last());
            }
            catch
            {
                // Any parse failure, such as non-numeric text or a number beyond the Int16 range,
                // surfaces as ArgumentException.
                throw new ArgumentException("Invalid format.");
            }

            return new TableDimension(column, row);
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }

    public partial class TableSizeDialog : INotifyPropertyChanged
    {
        /// <summary>
        /// Centimetre width used for the optimal choice; the constructor sets it to 16.84.
        /// </summary>
        public double OptimalTableWidthInCM { get; set; }
        /// <summary>
        /// Pixel width computed on OK; it stays 0 if the dialog is cancelled.
        /// </summary>
        public int TableWidth { get; private set; }

        private bool _UseFixedColumnWidth;

        /// <summary>
        /// Change notification lets the dialog's bindings follow this flag; GetTableWidth tests it
        /// before the optimal flag.
        /// </summary>
        public bool UseFixedColumnWidth
        {
            get => _UseFixedColumnWidth;
            set
            {
                _UseFixedColumnWidth = value;
                NotifyPropertyChanged(nameof(UseFixedColumnWidth));
            }
        }

        private bool _UseOptimalColumnWidth;

        public bool UseOptimalColumnWidth
        {
            get => _UseOptimalColumnWidth;
            set
            {
                _UseOptimalColumnWidth = value;
                NotifyPropertyChanged(nameof(UseOptimalColumnWidth));
            }
        }

        public TableSizeDialog()
        {
            InitializeComponent();
            // Optimal width starts selected.
            UseOptimalColumnWidth = true;
            OptimalTableWidthInCM = 16.84;
        }

        public int ColumnCount { get; private set; }

        public int RowCount { get; private set; }

        public double ColumnWidth { get; private set; }

        private void Button_ClickOk(object sender, RoutedEventArgs e)
        {
            // Inputs are read before GetTableWidth, which depends on ColumnWidth and ColumnCount;
            // the counts are cast to int, dropping any fraction.
            ColumnWidth = nupFixedColumnWidth.Value;
            ColumnCount = (int)_numericColumns.Value;
            RowCount = (int)_numericRows.Value;
            TableWidth = GetTableWidth();
            // Setting DialogResult closes the dialog and makes ShowDialog return true.
            DialogResult = true;
        }

        private int GetTableWidth()
        {
            var ret = 0.0;
            if (UseFixedColumnWidth)
            {
                // Fixed width is per column, so the table width is that value times the count: 3
                // cm × 4 columns = 12 cm, about 453 pixels.
                ret = ColumnWidth * ColumnCount;
            }
            else if (UseOptimalColumnWidth)
            {
                ret = OptimalTableWidthInCM;
            }
            else
            {
                // With neither flag set it falls back to the optimal width as well.
                ret = OptimalTableWidthInCM;
            }

            // The pixel value is truncated toward zero, not rounded.
            return (int)CmToPx(ret);
        }

        private double CmToPx(double cm)
        {
            // 96px per inch, 2.54cm per inch
            var oneCm = 37.7952755905512;
            return cm * oneCm;
        }

        private void Button_ClickCancel(object sender, RoutedEventArgs e)
        {
            // False makes ShowDialog return false, so the caller ignores the dialog's values.
            DialogResult = false;
        }

        #region implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        #endregion implementation of INotifyPropertyChanged
    }

    public partial class ColumnSizeDialog : INotifyPropertyChanged
    {
        public double OptimalTableWidthInCM { get; set; }
        /// <summary>
        /// Pixel width computed on OK from the chosen option.
        /// </summary>
        public int TableWidth { get; private set; }

        private bool _UseFixedColumnWidth;

        public bool UseFixedColumnWidth
        {
            get => _UseFixedColumnWidth;
            set
            {
                _UseFixedColumnWidth = value;
                NotifyPropertyChanged(nameof(UseFixedColumnWidth));
            }
        }

        private bool _UseOptimalColumnWidth;

        public bool UseOptimalColumnWidth
        {
            get => _UseOptimalColumnWidth;
            set
            {
                _UseOptimalColumnWidth = value;
                NotifyPropertyChanged(nameof(UseOptimalColumnWidth));
            }
        }

        public ColumnSizeDialog()
        {
            InitializeComponent();
            // Same defaults as TableSizeDialog; ChangeColumnWidth then also sets the fixed flag
            // after construction.
            UseOptimalColumnWidth = true;
            OptimalTableWidthInCM = 16.84;
        }

        public double ColumnWidth { get; private set; }

        private void Button_ClickOk(object sender, RoutedEventArgs e)
        {
            ColumnWidth = nupFixedColumnWidth.Value;
            // Only the width field is read here; there are no row or column counts.
            TableWidth = GetTableWidth();
            DialogResult = true;
        }

        private int GetTableWidth()
        {
            var ret = 0.0;
            if (UseFixedColumnWidth)
            {
                // The fixed value is taken as the whole width, not multiplied by a column count.
                ret = ColumnWidth;
            }
            else if (UseOptimalColumnWidth)
            {
                ret = OptimalTableWidthInCM;
            }
            else
            {
                ret = OptimalTableWidthInCM;
            }

            // Truncated to whole pixels, e.g. 16.84 cm gives 636.
            return (int)CmToPx(ret);
        }

        private double CmToPx(double cm)
        {
            // 96px per inch, 2.54cm per inch
            var oneCm = 37.7952755905512;
            return cm * oneCm;
        }

        private void Button_ClickCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        #region implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        #endregion implementation of INotifyPropertyChanged
    }
}
