/*
 * Shows a formatted text string read-only in the _rtfViewerContent element, taking it from the
 * FormattedTextValue dependency property. Each change of that property goes to the private
 * FormattedText setter, which picks a loader by how the string starts: FlowDocument markup, RTF
 * (rebuilt through RtfConverter first) or plain text. Every loader then attaches a handler to each
 * Hyperlink in the resulting document, and that handler opens only http, https or mailto targets
 * with Process.Start. The data context type decides whether RTF rebuilding is limited to documents
 * with lists to repair, and the flag is read at load time. Zoom, the double-click command and
 * mouse-wheel blocking in single-line mode each work through their own callbacks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using Infragistics.Windows.DataPresenter;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControlsCommon;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using ErrorProvider = Ixtevo.RiaFramework.RiaViewModel.ErrorProvider;
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextViewer
{
    /// <summary>
    /// Interaction logic for RichTextViewer.xaml
    /// </summary>
    public partial class RichTextViewer : UserControl
    {
        /// <summary>
        /// Passed to RtfConverter.RebuildRtf as its last argument, so it affects only RTF loaded
        /// after the data context has been assigned.
        /// </summary>
        private bool _rebuildRtfOnlyIfContainsListsToRepair;

        public RichTextViewer()
        {
            this.InitializeComponent();
            this.PreviewMouseWheel += RichTextViewerOnPreviewMouseWheel;
            this.DataContextChanged += this.RichTextViewer_DataContextChanged;
        }

        private void RichTextViewer_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // True when the context is a DataRecord or an IGraphNodeElementViewModel; any other
            // context, including null, sets it back to false.
            _rebuildRtfOnlyIfContainsListsToRepair = DataContext is DataRecord || DataContext is IGraphNodeElementViewModel;
        }

        #region public dependency properties
        /// <summary>
        /// The change callback hands each new value to the FormattedText setter, which reloads the
        /// whole document from it.
        /// </summary>
        public static readonly DependencyProperty FormattedTextValueProperty = DependencyProperty.Register(
            "FormattedTextValue",
            typeof(string),
            typeof(RichTextViewer),
            new FrameworkPropertyMetadata(String.Empty, OnFormattedTextValuePropertyChanged));

        public string FormattedTextValue
        {
            get { return (string)GetValue(FormattedTextValueProperty); }
            set { SetValue(FormattedTextValueProperty, value); }
        }

        public static readonly DependencyProperty DoubleClickCommandProperty = DependencyProperty.Register(
            "DoubleClickCommand",
            typeof(ICommand),
            typeof(RichTextViewer),
            new FrameworkPropertyMetadata(null, OnDoubleClickCommandChanged));

        public ICommand DoubleClickCommand
        {
            get { return (ICommand)GetValue(DoubleClickCommandProperty); }
            set { SetValue(DoubleClickCommandProperty, value); }
        }

        /// <summary>
        /// The callback copies new values onto _rtfViewerContent, so the 80.0 default reaches the
        /// inner viewer only after the property is set.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register(
            "Zoom",
            typeof(double),
            typeof(RichTextViewer),
            new FrameworkPropertyMetadata(80.0, OnZoomChanged));

        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }

        /// <summary>
        /// Has no change callback; the preview mouse-wheel handler reads it on each wheel event.
        /// </summary>
        public static readonly DependencyProperty DisplaySingleLineProperty = DependencyProperty.Register(
            "DisplaySingleLine",
            typeof(bool),
            typeof(RichTextViewer),
            new FrameworkPropertyMetadata(false));

        public bool DisplaySingleLine
        {
            get { return (bool)GetValue(DisplaySingleLineProperty); }
            set { SetValue(DisplaySingleLineProperty, value); }
        }

        private static void OnZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RichTextViewer control = d as RichTextViewer;
            if (control == null) return;

            if (e.NewValue != e.OldValue && e.NewValue != null)
            {
                control._rtfViewerContent.Zoom = (double)e.NewValue;
            }
        }

        /// <summary>
        /// The setter chooses a loader by prefix. For example, "{\rtf1 ..." is loaded as RTF,
        /// "&lt;Document&gt;..." as FlowDocument markup, and "Hello" as plain text. A null value
        /// becomes an empty string and is loaded as empty plain text.
        /// </summary>
        private string FormattedText
        {
            set
            {
                if (value == null)
                    value = string.Empty;

                if (value.StartsWith("<Document>"))
                {
                    LoadContentDataFromFlowDocument(new MemoryStream(Encoding.UTF8.GetBytes(value)));
                }
                else if (value.StartsWith("{\\rtf"))
                {
                    try
                    {
                        LoadContentDataFromRTF(new MemoryStream(Encoding.UTF8.GetBytes(value)));
                    }
                    catch
                    {
                        // If the RTF cannot be loaded, the document is reloaded with empty plain
                        // text, so the viewer shows nothing rather than the previous content.
                        LoadContentDataFromPlainText(new MemoryStream(Encoding.UTF8.GetBytes(string.Empty)));
                    }
                }
                else
                {
                    LoadContentDataFromPlainText(new MemoryStream(Encoding.UTF8.GetBytes(value)));
                }
            }
        }

        private static void OnDoubleClickCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RichTextViewer control = d as RichTextViewer;
            if (control == null) return;

            // The handler is added only when the value goes from null to a command, and removed
            // only when it goes back to null. Replacing one command with another keeps the single
            // subscription, because the handler reads the current value at click time.
            if (e.NewValue != null && e.OldValue == null)
            {
                control.MouseDoubleClick += RichTextViewerMouseDoubleClick;
            }
            else if (e.NewValue == null && e.OldValue != null)
            {
                control.MouseDoubleClick -= RichTextViewerMouseDoubleClick;
            }
        }

        private static void RichTextViewerMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The command comes from the element that raised the event and is always executed with
            // a null parameter.
            ICommand command = (ICommand)((UIElement)sender).GetValue(DoubleClickCommandProperty);

            if (command != null)
            {
                command.Execute(null);
            }
        }

        private static void OnFormattedTextValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            RichTextViewer control = (RichTextViewer)sender;

            if (control == null) return;

            if (e.NewValue != e.OldValue)
            {
                string formattedTextValue = (string)e.NewValue;
                control.FormattedText = formattedTextValue;
            }
        }
        #endregion

        #region FlowDocument loading
        /// <summary>
        /// Replaces the Document object itself, whereas the RTF and plain-text loaders write into
        /// the existing document.
        /// </summary>
        public void LoadContentDataFromFlowDocument(Stream sourceStream)
        {
            _rtfViewerContent.Document = FlowDocumentRenderer.LoadDocumentContent(sourceStream);
            SubscribeToAllHyperlinks(_rtfViewerContent.Document);
        }

        public void LoadContentDataFromRTF(Stream sourceStream)
        {
            // A default document using the default font family and size is created only when none
            // exists yet. Later loads reuse it and overwrite its content.
            if (_rtfViewerContent.Document == null)
            {
                _rtfViewerContent.Document = FlowDocumentHelper.GetDefaultFlowDocumentForRtfText(DefaultFontService.GetDefaultFontFamily(null), DefaultFontService.GetDefaultFontSize(null));
            }

            TextRange tr = new TextRange(_rtfViewerContent.Document.ContentStart, _rtfViewerContent.Document.ContentEnd);
            // This exception is caught by the FormattedText setter, which falls back to empty
            // plain text.
            if (!tr.CanLoad(DataFormats.Rtf))
                throw new Exception("Can't load RTF.");

            // The rebuilt stream is disposed once TextRange.Load has read it.
            using (Stream rebuiltRtf = RtfConverter.RebuildRtf(sourceStream, DefaultFontService.GetDefaultFontFamily(null), DefaultFontService.GetDefaultFontSize(null), _rebuildRtfOnlyIfContainsListsToRepair))
            {
                tr.Load(rebuiltRtf, DataFormats.Rtf);
            }

            SubscribeToAllHyperlinks(_rtfViewerContent.Document);
        }

        private void RichTextViewerOnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            RichTextViewer control = (RichTextViewer)sender;

            if (control == null) return;

            if ((bool)control.GetValue(DisplaySingleLineProperty))
            {
                e.Handled = true;    // Attempt to scroll a viewer in a ScrollViewer without vertical scrollbar will cause problems.
                // Parent ScrollViewer doesn't deliver the event, since this event is already handled.
            }

        }

        /// <summary>
        /// Loading through a range that spans the whole document replaces all earlier content with
        /// the text.
        /// </summary>
        private void LoadContentDataFromPlainText(Stream sourceStream)
        {
            if (_rtfViewerContent.Document == null)
            {
                _rtfViewerContent.Document = FlowDocumentHelper.GetDefaultFlowDocumentForRtfText(DefaultFontService.GetDefaultFontFamily(null), DefaultFontService.GetDefaultFontSize(null));
            }

            TextRange tr = new TextRange(_rtfViewerContent.Document.ContentStart, _rtfViewerContent.Document.ContentEnd);
            tr.Load(sourceStream, DataFormats.Text);
            SubscribeToAllHyperlinks(_rtfViewerContent.Document);
        }

        private void SubscribeToAllHyperlinks(FlowDocument flowDocument)
        {
            if (flowDocument == null)
                return;

            // Walks the document's logical tree through GetVisuals and attaches the navigation
            // handler to every Hyperlink found at any depth.
            foreach (var hyperlink in GetVisuals(flowDocument).OfType<Hyperlink>())
            {
                hyperlink.RequestNavigate += Link_RequestNavigate;
            }

        }

        /// <summary>
        /// Walks the logical tree, not the visual tree, depth first. Each child is yielded before
        /// its descendants, and the root itself is never yielded. For example, a Paragraph holding
        /// a Hyperlink that holds a Run yields Paragraph, Hyperlink, Run.
        /// </summary>
        public static IEnumerable<DependencyObject> GetVisuals(DependencyObject root)
        {
            foreach (DependencyObject child in LogicalTreeHelper.GetChildren(root).OfType<DependencyObject>())
            {
                yield return child;

                foreach (
                    DependencyObject descendants in GetVisuals(child))
                {
                    yield return descendants;
                }
            }
        }

        private void Link_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // Links that are not browsable return without setting Handled, so the event keeps
                // its default routing.
                if (!IsBrowsableUri(e.Uri))
                {
                    return;
                }

                // Any exception from starting the process is caught below and logged, so a failed
                // launch does not reach the caller.
                Process.Start(e.Uri.AbsoluteUri);
                e.Handled = true;
            }
            catch (Exception exc)
            {
                ErrorProvider.Instance.LogError(string.Empty, exc);
            }

        }

        private static bool IsBrowsableUri(Uri uri)
        {
            if (uri == null || !uri.IsAbsoluteUri)
                return false;

            return string.Equals(uri.Scheme, Uri.UriSchemeHttp, StringComparison.OrdinalIgnoreCase)
                || string.Equals(uri.Scheme, Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase)
                || string.Equals(uri.Scheme, Uri.UriSchemeMailto, StringComparison.OrdinalIgnoreCase);
        }
        #endregion FlowDocument loading
    }
}
