/*
 * A user control lets the user pick an icon file and shows it. Browsing converts the chosen file's
 * icon into a PNG-backed BitmapImage and stores it in IconSource. The change callback then pushes
 * the image into IconPresenter and hides the DummyButton placeholder that is shown while no icon
 * is set. HighlightBox is a separate ContentControl with two boolean styling properties and its
 * own default style key.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;

    using Microsoft.Win32;

    using Brushes = System.Windows.Media.Brushes;
    using Image = System.Windows.Controls.Image;
    using MouseEventArgs = System.Windows.Input.MouseEventArgs;
    using UserControl = System.Windows.Controls.UserControl;

    /// <summary>
    /// Interaction logic for IconSelector.xaml
    /// </summary>
    public partial class IconSelector : UserControl
    {
        public static readonly DependencyProperty IconSourceProperty =
            DependencyProperty.Register("IconSource", typeof(BitmapImage), typeof(IconSelector),
                                        new FrameworkPropertyMetadata(
                                            null, FrameworkPropertyMetadataOptions.None,
                                            OnIconSourceChanged));

        /// <summary>
        /// Static, so the last chosen path is shared by every IconSelector instance.
        /// </summary>
        private static string _filePath;

        public IconSelector()
        {
            this.InitializeComponent();
            // The property still has its default null here, so the placeholder shows until an icon
            // is set.
            if (GetValue(IconSourceProperty) == null)
            {
                this.DummyButton.Visibility = Visibility.Visible;
            }
        }

        public BitmapImage IconSource
        {
            get
            {
                return (BitmapImage)GetValue(IconSourceProperty);
            }
            set
            {
                SetValue(IconSourceProperty, value);
            }
        }

        private void BrowseForIconFile(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Filter = "Icon files (*.ico)|*.ico|All files (*.*)|*.*"
            };
            openFileDialog.ShowDialog();
            // The dialog result is not checked. A cancelled dialog leaves FileName empty, and the
            // test below turns that into an early return.
            _filePath = openFileDialog.FileName;

            if (string.IsNullOrEmpty(openFileDialog.FileName) || !openFileDialog.CheckFileExists)
            {
                return;
            }

            // Gets the icon Windows associates with the file, so a non-.ico file picked under the
            // All files filter yields the icon of its file type.
            Icon ico = Icon.ExtractAssociatedIcon(_filePath);
            if (ico == null)
            {
                return;
            }

            Bitmap bmp = ico.ToBitmap();
            MemoryStream iconStream = new MemoryStream();
            // Saving leaves the stream position at the end. Rewinding it before StreamSource is
            // assigned lets BitmapImage read the PNG from the start.
            bmp.Save(iconStream, ImageFormat.Png);

            BitmapImage image = new BitmapImage();
            image.BeginInit();

            iconStream.Seek(0, SeekOrigin.Begin);

            image.StreamSource = iconStream;
            image.EndInit();

            // Setting the property triggers OnIconSourceChanged, which updates the displayed
            // image.
            SetValue(IconSourceProperty, image);
        }

        private static void OnIconSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var iconSelector = d as IconSelector;
            // A null new value returns early, so the shown image and the hidden placeholder stay
            // as they were.
            if (iconSelector == null || e.NewValue == null)
            {
                return;
            }

            iconSelector.IconPresenter.Source = e.NewValue as BitmapImage;
            iconSelector.DummyButton.Visibility = Visibility.Collapsed;
        }
    }

    public class HighlightBox : ContentControl
    {
        public static readonly DependencyProperty IsHighlightedProperty;

        public static readonly DependencyProperty IsHighlightingEnabledProperty;

        /// <summary>
        /// IsHighlighted defaults to false and IsHighlightingEnabled to true. Overriding the
        /// default style key makes the control use the theme style keyed by its own type.
        /// </summary>
        static HighlightBox()
        {
            IsHighlightedProperty =
                DependencyProperty.Register("IsHighlighted", typeof(bool), typeof(HighlightBox), new FrameworkPropertyMetadata(false));
            IsHighlightingEnabledProperty =
                DependencyProperty.Register("IsHighlightingEnabled", typeof(bool), typeof(HighlightBox), new FrameworkPropertyMetadata(true));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HighlightBox), new FrameworkPropertyMetadata(typeof(HighlightBox)));
        }

        public bool IsHighlighted
        {
            get
            {
                return (bool)GetValue(IsHighlightedProperty);
            }

            set
            {
                SetValue(IsHighlightedProperty, value);
            }
        }

        public bool IsHighlightingEnabled
        {
            get
            {
                return (bool)GetValue(IsHighlightingEnabledProperty);
            }

            set
            {
                SetValue(IsHighlightingEnabledProperty, value);
            }
        }
    }
}
