/*
 * Extends TreeView so that each row also shows grid columns. Assigning ColumnsSource rebuilds
 * Columns. The first column is always "Name" and is drawn by ItemTemplateSelector. Each view model
 * in the source then adds one column, built through the virtual hooks GetColumnBinding,
 * GetCellTemplate and GetHeader, plus a header template looked up by resource key. OriginalColumns
 * records the source view models in column order, so OriginalColumns[i] produced Columns[i + 1].
 * Subclasses change how columns are built by overriding those hooks. Every row container is a
 * TreeListViewItem.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.TreeListView
{
    public class TreeListView : TreeView
    {
        /// <summary>
        /// Identifies the <see cref="ColumnsSource"/> dependency property.
        /// </summary>        
        public static readonly DependencyProperty ColumnsSourceProperty =
             DependencyProperty.Register("ColumnsSource", typeof(IEnumerable), typeof(TreeListView),
             new PropertyMetadata(new PropertyChangedCallback(OnColumnsSourcePropertyChanged)));

        /// <summary>
        /// GridViewColumnHeaderTemplateProperty
        /// </summary>
        public static readonly DependencyProperty GridViewColumnHeaderTemplateProperty =
            DependencyProperty.Register("GridViewColumnHeaderStyle", typeof(Style),
            typeof(TreeListView), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// EditingCellProperty
        /// </summary>
        public static readonly DependencyProperty EditingCellProperty = DependencyProperty.Register("EditingCell",
            typeof(string), typeof(TreeListView), new PropertyMetadata(OnEditingCellPropertyChanged));
        /// <summary>
        /// Lets the theme style keyed by the TreeListView type apply to this control in place of
        /// the TreeView style.
        /// </summary>
        static TreeListView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TreeListView),
                new FrameworkPropertyMetadata(typeof(TreeListView)));
        }

        private static void OnEditingCellPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs only when a new ColumnsSource object is assigned. Adding to or removing from the
        /// same collection does not rebuild the columns. The ItemTemplateSelector and header style
        /// are read at this moment, so setting them later has no effect on columns that already
        /// exist.
        /// </summary>
        private static void OnColumnsSourcePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            IEnumerable columnsSource = e.NewValue as IEnumerable;

            TreeListView listView = o as TreeListView;
            if (listView == null)
                return;

            // Clear the existing columns
            listView.Columns.Clear();
            // Both collections are cleared together so their indexes stay offset by exactly one,
            // matching the Name column.
            listView._originalColumns.Clear();
            // Add the first column, which uses the item template selector
            var templateSelector = listView.GetValue(ItemTemplateSelectorProperty) as DataTemplateSelector;

            var headerStyle = listView.GetValue(GridViewColumnHeaderTemplateProperty) as Style;

            GridViewColumn column = new GridViewColumn();
            column.Header = "Name";
            column.CellTemplateSelector = templateSelector;
            column.HeaderContainerStyle = headerStyle;

            listView.Columns.Add(column);

            // A null source leaves only the Name column.
            if (columnsSource == null)
                return;

            // Add the rest of the columns
            foreach (ViewModel entity in columnsSource)
            {
                // Every element must be a ViewModel because the foreach casts each one. The
                // binding is built first because GetCellTemplate needs it.
                Binding binding = listView.GetColumnBinding(entity);

                DataTemplate cellTemplate = listView.GetCellTemplate(entity, binding);

                string header = listView.GetHeader(entity);

                // Returns null when no matching resource is found. The header then shows the plain
                // header text.
                var SampleHeaderTemplate = listView.GetColumnHeaderTemplate(entity);

                GridViewColumn column2 = new GridViewColumn();
                column2.Header = header;
                column2.CellTemplate = cellTemplate;
                column2.HeaderTemplate = SampleHeaderTemplate;
                column2.HeaderContainerStyle = headerStyle;

                listView.Columns.Add(column2);
                listView._originalColumns.Add(entity);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IEnumerable"/> used to generate the collections of visible columns.
        /// </summary>
        public IEnumerable ColumnsSource
        {
            get { return (IEnumerable)GetValue(ColumnsSourceProperty); }
            set { SetValue(ColumnsSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the style used for the columns.
        /// </summary>
        [Bindable(true)]
        public Style GridViewColumnHeaderStyle
        {
            get
            {
                return (Style)GetValue(GridViewColumnHeaderTemplateProperty);
            }
            set
            {
                SetValue(GridViewColumnHeaderTemplateProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the id of the currently edited cell
        /// </summary>
        [Bindable(true)]
        public string EditingCell
        {
            get
            {
                return (string)GetValue(EditingCellProperty);
            }
            set
            {
                SetValue(EditingCellProperty, value);
            }
        }

        /// <summary>
        /// Reads a string property named "Name" by reflection, so each column view model needs one.
        /// </summary>
        protected virtual string GetHeader(ViewModel column)
        {
            return (string)column.GetType().GetProperty("Name").GetValue(column);
        }

        private DataTemplate GetColumnHeaderTemplate(ViewModel column)
        {
            // The resource key is the view model's runtime class name plus "DefaultTemplate". For
            // a class named Foo, the key is "FooDefaultTemplate".
            return TryFindResource(column.GetType().Name + "DefaultTemplate") as DataTemplate;
        }

        protected virtual Binding GetColumnBinding(ViewModel column)
        {
            // Produces an indexer binding keyed by the entity id read as an integer. For example,
            // the id "42" gives the path "[42]" and "007" gives "[7]". An id that int.Parse cannot
            // read throws a FormatException.
            return new Binding(string.Format("[{0}]", (int.Parse(column.EntityId.Id))));
        }

        protected virtual DataTemplate GetCellTemplate(ViewModel column, Binding columnBinding)
        {
            // The key is the class name plus "ColumnDefaultCellTemplate". The cell is a
            // ContentControl whose content comes from the column binding and whose template is
            // this resource, or null if the resource is absent.
            var dataTemplate = TryFindResource(column.GetType().Name + "ColumnDefaultCellTemplate") as DataTemplate;
            FrameworkElementFactory factory = new FrameworkElementFactory(typeof(ContentControl));
            factory.SetValue(ContentControl.ContentTemplateProperty, dataTemplate);

            factory.SetBinding(ContentControl.ContentProperty, columnBinding);

            DataTemplate template = new DataTemplate();
            template.VisualTree = factory;
            return template;
        }

        /// <summary>
        /// Gets the list of columns this <see cref="TreeListView"/> displays.
        /// </summary>
        /// <value>A <see cref="GridViewColumnCollection"/> instance containing the columns displayed by the tree list view.</value>
        public GridViewColumnCollection Columns
        {
            get { return _columns; }
        }

        /// <summary>
        /// Gets the view models the additional columns of this <see cref="TreeListView"/> were generated from.
        /// </summary>
        public Collection<object> OriginalColumns
        {
            get { return _originalColumns; }
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
        }

        /// <summary>
        /// Wraps each item in a TreeListViewItem. That container supplies the Level value, which
        /// LevelToIndentConverter can turn into a left margin, for example 2 × 19 = 38.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem();
        }

        /// <summary>
        /// Items that are already TreeListViewItems are used as their own containers instead of
        /// being wrapped again.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListViewItem;
        }

        #region Private Variables

        /// <summary>
        /// Both collections are created once per instance and only cleared and refilled afterwards,
        /// so outside references to them stay valid.
        /// </summary>
        readonly GridViewColumnCollection _columns = new GridViewColumnCollection();
        readonly Collection<object> _originalColumns = new Collection<object>();

        #endregion
    }
}
