/*
 * Lets the user pick an icon and holds it as raw bytes in the bindable Icon property. Size limits,
 * a label and a read-only flag sit alongside it for the markup to read. The click handler asks
 * ImageExtension.TryGetIcon for new bytes and assigns Icon only when that call succeeds. When it
 * returns false, the previous icon stays in place.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Controls
{
    /// <summary>
    /// Interaktionslogik für IconSelectionControl.xaml
    /// </summary>
    public partial class IconSelectionControl : UserControl
    {
        /// <summary>
        /// The size defaults are 28.0. They are written as double literals because a dependency
        /// property's default must match its declared type exactly.
        /// </summary>
        public static readonly DependencyProperty IconDefaultHeightProperty = DependencyProperty.Register("IconDefaultHeight", typeof(double), typeof(IconSelectionControl), new PropertyMetadata(28.0));
        public static readonly DependencyProperty IconDefaultWidthProperty = DependencyProperty.Register("IconDefaultWidth", typeof(double), typeof(IconSelectionControl), new PropertyMetadata(28.0));
        /// <summary>
        /// No default value is given, so IconLabel is null until it is set.
        /// </summary>
        public static readonly DependencyProperty IconLabelProperty = DependencyProperty.Register("IconLabel", typeof(string), typeof(IconSelectionControl), new PropertyMetadata());
        public static readonly DependencyProperty IconMinHeightProperty = DependencyProperty.Register("IconMinHeight", typeof(double), typeof(IconSelectionControl), new PropertyMetadata(28.0));
        public static readonly DependencyProperty IconMinWidthProperty = DependencyProperty.Register("IconMinWidth", typeof(double), typeof(IconSelectionControl), new PropertyMetadata(28.0));
        /// <summary>
        /// Defaults to null, which means no icon has been chosen. The bytes are stored as given,
        /// with no format check in this class.
        /// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(byte[]), typeof(IconSelectionControl), new PropertyMetadata(null));
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(IconSelectionControl), new PropertyMetadata(false));

        public IconSelectionControl()
        {
            InitializeComponent();
        }

        public byte[] Icon
        {
            get { return (byte[])GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public double IconDefaultHeight
        {
            get { return (double)GetValue(IconDefaultHeightProperty); }
            set { SetValue(IconDefaultHeightProperty, value); }
        }

        public double IconDefaultWidth
        {
            get { return (double)GetValue(IconDefaultWidthProperty); }
            set { SetValue(IconDefaultWidthProperty, value); }
        }

        public string IconLabel
        {
            get { return (string)GetValue(IconLabelProperty); }
            set { SetValue(IconLabelProperty, value); }
        }

        public double IconMinHeight
        {
            get { return (double)GetValue(IconMinHeightProperty); }
            set { SetValue(IconMinHeightProperty, value); }
        }

        public double IconMinWidth
        {
            get { return (double)GetValue(IconMinWidthProperty); }
            set { SetValue(IconMinWidthProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        /// <summary>
        /// Handler for the icon button click. It does not check IsReadOnly itself.
        /// </summary>
        private void CommandIconClick(object sender, RoutedEventArgs e)
        {
            if (!ImageExtension.TryGetIcon(out var icon))
            {
                return;
            }

            // The assignment goes through the property setter, so a two-way binding on Icon passes
            // the new bytes to its source.
            Icon = icon;
        }
    }
}
