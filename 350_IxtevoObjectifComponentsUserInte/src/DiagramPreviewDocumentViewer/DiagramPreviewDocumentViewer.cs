/*
 * Extends the standard WPF DocumentViewer for a print preview. Refreshing is routed outward: the
 * template button and the class-level RefreshPrintPreviewCommand both raise the bubbling
 * UpdatePreview event, and the host rebuilds the document. The template's content host
 * ScrollViewer is captured in OnApplyTemplate. Three features depend on it: greyscale rendering,
 * filtering of mouse presses and zoom-to-fit. Each of them does nothing until the template has
 * been applied. The remaining dependency properties carry preview state for bindings.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.CustomEffects;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.DiagramPreviewDocumentViewer
{
    public class DiagramPreviewDocumentViewer : System.Windows.Controls.DocumentViewer, INotifyPropertyChanged
    {
        public static readonly RoutedUICommand RefreshPrintPreviewCommand;

        /// <summary>
        /// Both this property and IsRefreshing bind two-way by default, so bindings can write
        /// values back to their source.
        /// </summary>
        public static readonly DependencyProperty NumOfCopiesProperty =
            DependencyProperty.Register("NumOfCopies", typeof(int),
            typeof(DiagramPreviewDocumentViewer), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IsRefreshingProperty =
            DependencyProperty.Register("IsRefreshing", typeof(bool),
            typeof(DiagramPreviewDocumentViewer), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IsUpdatePendingProperty = DependencyProperty.Register("IsUpdatePending",
            typeof(bool),
            typeof(DiagramPreviewDocumentViewer));

        /// <summary>
        /// Bubbles up the element tree, so a parent can handle refresh requests without a reference
        /// to this viewer.
        /// </summary>
        public static readonly RoutedEvent UpdatePreviewEvent = EventManager.RegisterRoutedEvent(
           "UpdatePreview", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DiagramPreviewDocumentViewer));

        /// <summary>
        /// Greyscale is applied in two places: the change callback handles values set after the
        /// template exists, and OnApplyTemplate handles values set before it.
        /// </summary>
        public static readonly DependencyProperty GrayscaleOutputProperty = DependencyProperty.Register(
            "GrayscaleOutput",
            typeof(bool),
            typeof(DiagramPreviewDocumentViewer), new PropertyMetadata(false, OnGrayscaleOutputChanged));

        /// <summary>
        /// Set only in OnApplyTemplate. It stays null until then, or if the template has no
        /// ScrollViewer named PART_ContentHost.
        /// </summary>
        private ScrollViewer _contentHost;

        /// <summary>
        /// Identifies if the document preview is outdated and needs to be rendered.
        /// </summary>
        public bool IsUpdatePending
        {
            get { return (bool)GetValue(IsUpdatePendingProperty); }
            set { SetValue(IsUpdatePendingProperty, value); }
        }

        /// <summary>
        /// Representes the number of copies to print
        /// </summary>
        public int NumOfCopies
        {
            get { return (int)GetValue(NumOfCopiesProperty); }
            set { SetValue(NumOfCopiesProperty, value); }
        }

        /// <summary>
        /// Property to determine if refreshing of the document pages is in progress.
        /// </summary>
        public bool IsRefreshing
        {
            get { return (bool)GetValue(IsRefreshingProperty); }
            set { SetValue(IsRefreshingProperty, value); }
        }

        public bool GrayscaleOutput
        {
            get { return (bool)GetValue(GrayscaleOutputProperty); }
            set { SetValue(GrayscaleOutputProperty, value); }
        }

        static DiagramPreviewDocumentViewer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DiagramPreviewDocumentViewer),
                new FrameworkPropertyMetadata(typeof(DiagramPreviewDocumentViewer)));

            // A class command binding makes the command work for every instance without
            // per-instance setup.
            RefreshPrintPreviewCommand = new RoutedUICommand("RefreshPrintPreviewCommand", "RefreshPrintPreviewCommand", typeof(DiagramPreviewDocumentViewer));
            CommandBinding cb = new CommandBinding(RefreshPrintPreviewCommand);
            cb.CanExecute += RefreshPrintPreviewCommandCanExecute;
            cb.Executed += RefreshPrintPreviewCommandExecuted;
            CommandManager.RegisterClassCommandBinding(typeof(DiagramPreviewDocumentViewer), cb);
        }

        public event RoutedEventHandler UpdatePreview
        {
            add { AddHandler(UpdatePreviewEvent, value); }
            remove { RemoveHandler(UpdatePreviewEvent, value); }
        }

        void RaiseUpdatePreviewEvent()
        {
            RoutedEventArgs updatePreviewEvent = new RoutedEventArgs(UpdatePreviewEvent);
            RaiseEvent(updatePreviewEvent);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Template parts are looked up by name. A missing part is simply skipped, because the
            // casts with as yield null.
            Button button = GetTemplateChild("PART_Button") as Button;
            _contentHost = GetTemplateChild("PART_ContentHost") as ScrollViewer;

            if (button != null)
            {
                button.Click += OnUpdatePreviewClicked;
            }

            if (_contentHost != null)
            {
                _contentHost.PreviewMouseDown += OnScrollViewerPreviewMouseDown;
                // This covers GrayscaleOutput being set before the template was applied. In that
                // case the change callback found no content host and returned early.
                if ((bool)GetValue(GrayscaleOutputProperty))
                {
                    _contentHost.Effect = new GreyscaleEffect();
                }
            }
        }

        private void OnScrollViewerPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // If UiHelper.TryFindParent finds a ScrollViewer for the clicked element, the press
            // passes through. Otherwise it is marked handled, which stops the press from reaching
            // the element below.
            ScrollViewer parentScrollViewer = UiHelper.TryFindParent<ScrollViewer>(e.OriginalSource as DependencyObject);
            if (parentScrollViewer != null)
            {
                return;
            }

            e.Handled = true;
        }

        private static void OnGrayscaleOutputChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DiagramPreviewDocumentViewer previewDocumentViewer = d as DiagramPreviewDocumentViewer;
            // Returns early before the template is applied. OnApplyTemplate then applies the
            // current value itself.
            if (previewDocumentViewer == null || previewDocumentViewer._contentHost == null)
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                previewDocumentViewer._contentHost.Effect = new GreyscaleEffect();
            }
            else
            {
                previewDocumentViewer._contentHost.Effect = null;
            }
        }

        private void OnUpdatePreviewClicked(object sender, RoutedEventArgs e)
        {
            RaiseUpdatePreviewEvent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void FirePropertyChanged(string changedPropertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(
                    this,
                    new PropertyChangedEventArgs(changedPropertyName));
            }
        }

        /// <summary>
        /// Sets Zoom so that a grid of pages fits inside the content host. Document must be set,
        /// because its paginator supplies the page size. Landscape swaps the page's width and
        /// height. A 10-pixel margin is taken off each viewer dimension. For each axis, the ratio
        /// of available space to grid size is rounded to two places, and 90 is multiplied by the
        /// smaller ratio. Example: 816×1056 portrait pages in 2 columns and 1 row, spacing 10, in a
        /// 1000×800 viewer. The width ratio is 990/1651 ≈ 0.60 and the height ratio is 790/1065 ≈
        /// 0.74, so Zoom = 54.
        /// </summary>
        public void FitPreviewToScrollViewer(int numberOfPageRows, int numberOfPageColumns, bool isPortraitOrientation)
        {
            if (_contentHost == null)
            {
                return;
            }

            double pageWidthRatio = 0.0;
            double pageHeightRatio = 0.0;
            double currentZoom = 90.00;

            Size pageSize = Document.DocumentPaginator.PageSize;
            double scrollViewerWidth = _contentHost.ActualWidth;
            double scrollViewerHeight = _contentHost.ActualHeight;

            double pageWidth = isPortraitOrientation ? pageSize.Width : pageSize.Height;
            double pageHeight = isPortraitOrientation ? pageSize.Height : pageSize.Width;

            // Because of operator precedence, the 1 is subtracted from the whole total, not from
            // the column count.
            double modelWidth = pageWidth * numberOfPageColumns + HorizontalPageSpacing * numberOfPageColumns - 1;
            double modelHeight = pageHeight * numberOfPageRows + VerticalPageSpacing * numberOfPageRows - 1;

            pageWidthRatio = System.Math.Round((scrollViewerWidth - 10) / modelWidth, 2);
            pageHeightRatio = System.Math.Round((scrollViewerHeight - 10) / modelHeight, 2);

            if (pageWidthRatio > 0 && pageHeightRatio > 0)
            {
                currentZoom = currentZoom * System.Math.Min(pageWidthRatio, pageHeightRatio);
            }
            else if (pageWidthRatio > 0 || pageHeightRatio > 0)
            {
                currentZoom = currentZoom * System.Math.Max(pageWidthRatio, pageHeightRatio);
            }

            Zoom = currentZoom;
        }

        private static void RefreshPrintPreviewCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command can always run. Whether a refresh actually happens is up to the
            // UpdatePreview handlers.
            e.CanExecute = true;
        }

        private static void RefreshPrintPreviewCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The sender is the element whose class binding matched. Any other sender is ignored.
            DiagramPreviewDocumentViewer documentViewer = sender as DiagramPreviewDocumentViewer;
            if (documentViewer == null)
            {
                return;
            }

            RoutedEventArgs updatePreviewEvent = new RoutedEventArgs(UpdatePreviewEvent);
            documentViewer.RaiseEvent(updatePreviewEvent);
        }
    }
}
