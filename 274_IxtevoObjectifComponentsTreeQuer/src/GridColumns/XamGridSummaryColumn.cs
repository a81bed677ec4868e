/*
 * Defines an unbound grid column whose cells are rendered by XamGridSummaryColumnContentProvider.
 * Content, ContentBinding and ItemStyle are dependency properties, so they can be set or bound in
 * XAML. Changes to Content and ContentBinding are passed on to OnPropertyChanged, so listeners on
 * the column are notified. The constructor takes a container element and stores it.
 */
using System.Windows;
using System.Windows.Data;
using Infragistics;
using Infragistics.Controls.Grids;
using Infragistics.Controls.Grids.Primitives;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.GridColumns
{
    public class XamGridSummaryColumn : UnboundColumn
    {
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(object), typeof(XamGridSummaryColumn), new PropertyMetadata(ContentChanged));

        public object Content
        {
            get => GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public static readonly DependencyProperty ContentBindingProperty =
            DependencyProperty.Register("ContentBinding", typeof(Binding), typeof(XamGridSummaryColumn), new PropertyMetadata(ContentBindingChanged));

        public Binding ContentBinding
        {
            get => (Binding) GetValue(ContentBindingProperty);
            set => SetValue(ContentBindingProperty, value);
        }

        /// <summary>
        /// The default Style is created once at registration and is shared as the default by every
        /// column of this type that does not set its own.
        /// </summary>
        public static readonly DependencyProperty ItemStyleProperty = DependencyProperty.Register("ItemStyle", typeof(Style), typeof(XamGridSummaryColumn), new PropertyMetadata(new Style()));

        public Style ItemStyle
        {
            get => (Style) GetValue(ItemStyleProperty);
            set => SetValue(ItemStyleProperty, value);
        }

        private FrameworkElement _container;

        /// <summary>
        /// False means the column's Key need not match a property of the row data.
        /// </summary>
        protected override bool RequiresBoundDataKey => false;

        public XamGridSummaryColumn(FrameworkElement container)
        {
            _container = container;
        }

        /// <summary>
        /// Each call creates a new provider, and each provider holds its own ContentControl.
        /// </summary>
        protected override ColumnContentProviderBase GenerateContentProvider()
        {
            return new XamGridSummaryColumnContentProvider();
        }

        private static void ContentChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered for this owner type, so dp is the column whose Content
            // changed.
            var column = dp as XamGridSummaryColumn;
            column.OnPropertyChanged("Content");
        }

        private static void ContentBindingChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            // Raises a change notification for ContentBinding in the same way as ContentChanged.
            var column = dp as XamGridSummaryColumn;
            column.OnPropertyChanged("ContentBinding");
        }
    }
}
