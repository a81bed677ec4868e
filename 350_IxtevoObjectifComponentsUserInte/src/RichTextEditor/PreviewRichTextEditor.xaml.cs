/*
 * Hosts a rich text box (rtbContent) whose content is loaded from and saved to a string, and which
 * reports trimmed plain text for validation. A string assigned to FormattedTextValue reaches the
 * FormattedText setter through the change callback; the setter picks a loader by the string's
 * prefix (document markup, RTF or plain text) and stores the accepted string back. The plain-text
 * content is pushed to UnformattedText only while RequestsValidation is true, on load and on each
 * text change. Hyperlink clicks go to a subscriber if one exists, otherwise only web and mail
 * links are opened.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControlsCommon;
using Microsoft.CognitiveServices.Speech;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor
{
    public partial class PreviewRichTextEditor : INotifyPropertyChanged
    {
        /// <summary>
        /// Gates UpdateUnformattedText: while false, UnformattedText is never written, so bindings
        /// to it keep their last value.
        /// </summary>
        public static readonly DependencyProperty RequestsValidationProperty = DependencyProperty.Register(
            "RequestsValidation",
            typeof(bool),
            typeof(PreviewRichTextEditor),
            new FrameworkPropertyMetadata(false));

        public bool RequestsValidation
        {
            get { return (bool)GetValue(RequestsValidationProperty); }
            set { SetValue(RequestsValidationProperty, value); }
        }

        /// <summary>
        /// Holds the document text trimmed of surrounding line breaks, spaces and tabs; written by
        /// UpdateUnformattedText and pushed to its binding source explicitly.
        /// </summary>
        public static readonly DependencyProperty UnformattedTextProperty = DependencyProperty.Register(
            "UnformattedText",
            typeof(string),
            typeof(PreviewRichTextEditor),
            new FrameworkPropertyMetadata(null));

        public string UnformattedText
        {
            get { return (string)GetValue(UnformattedTextProperty); }
            set { SetValue(UnformattedTextProperty, value); }
        }

        public static readonly DependencyProperty HasValidationErrorProperty = DependencyProperty.Register(
            "HasValidationError",
            typeof(bool),
            typeof(PreviewRichTextEditor),
            new FrameworkPropertyMetadata(false, OnHasValidationErrorChanged));

        public bool HasValidationError
        {
            get { return (bool)GetValue(HasValidationErrorProperty); }
            set { SetValue(HasValidationErrorProperty, value); }
        }
        
        public static readonly DependencyProperty ValidationErrorProperty = DependencyProperty.Register(
            "ValidationError",
            typeof(string),
            typeof(PreviewRichTextEditor),
            new FrameworkPropertyMetadata(null));

        public string ValidationError
        {
            get { return (string)GetValue(ValidationErrorProperty); }
            set { SetValue(ValidationErrorProperty, value); }
        }

        public static readonly DependencyProperty ContextStereoTypeIdProperty = DependencyProperty.Register(
            "ContextStereoTypeId",
            typeof(EntityId),
            typeof(PreviewRichTextEditor),
            new FrameworkPropertyMetadata(null));

        public EntityId ContextStereoTypeId
        {
            get { return (EntityId)GetValue(ContextStereoTypeIdProperty); }
            set { SetValue(ContextStereoTypeIdProperty, value); }
        }

        /// <summary>
        /// Passed to DefaultFontService to pick the font family and size used when a new default
        /// FlowDocument is created and when RTF is rebuilt before loading.
        /// </summary>
        public static readonly DependencyProperty ContextEntityIdProperty = DependencyProperty.Register(
            "ContextEntityId",
            typeof(EntityId),
            typeof(PreviewRichTextEditor),
            new FrameworkPropertyMetadata(null));

        public EntityId ContextEntityId
        {
            get { return (EntityId)GetValue(ContextEntityIdProperty); }
            set { SetValue(ContextEntityIdProperty, value); }
        }

        public static readonly DependencyProperty ContextElementProperty = DependencyProperty.Register(
            "ContextElement",
            typeof(object),
            typeof(PreviewRichTextEditor),
            new FrameworkPropertyMetadata(null));

        public object ContextElement 
        {
            get { return GetValue(ContextElementProperty); }
            set { SetValue(ContextElementProperty, value); }
        }

        /*
         * Event-Handling
         */
        public event OnHyperlinkRequestNavigateEventHandler OnHyperlinkRequestNavigate ;

        public static readonly DependencyProperty ToolbarButtonPositionProperty = DependencyProperty.Register(
            "ToolbarButtonPosition",
            typeof(ToolbarButtonPosition),
            typeof(PreviewRichTextEditor),
            new UIPropertyMetadata(ToolbarButtonPosition.Top));

        /// <summary>
        /// Bindable store for the content string; a change runs
        /// OnFormattedTextValuePropertyChanged, which loads it into the editor through the
        /// FormattedText setter.
        /// </summary>
        public static readonly DependencyProperty FormattedTextValueProperty = DependencyProperty.Register(
            "FormattedTextValue",
            typeof(string), 
            typeof(PreviewRichTextEditor),
            new FrameworkPropertyMetadata(null, OnFormattedTextValuePropertyChanged));

        /// <summary>
        /// Set true when RTF loading throws and false after a successful RTF load; the
        /// document-markup and plain-text branches leave it unchanged.
        /// </summary>
        public static readonly DependencyProperty LoadingRtfFailedProperty = DependencyProperty.Register(
            "LoadingRtfFailed",
            typeof(bool),
            typeof(PreviewRichTextEditor),
            new UIPropertyMetadata(false));

        public static readonly DependencyProperty IsResizableProperty = DependencyProperty.Register(
            "IsResizable",
            typeof(bool),
            typeof(PreviewRichTextEditor),
            new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty ReadOnlyScrollBarVisibilityProperty = DependencyProperty.Register(
        "ReadOnlyScrollBarVisibility",
        typeof(ScrollBarVisibility),
        typeof(PreviewRichTextEditor),
        new FrameworkPropertyMetadata(ScrollBarVisibility.Auto));

        /// <summary>
        /// The default brush is parsed once from an ARGB hex string when the metadata is registered
        /// and is shared by every instance that does not set its own.
        /// </summary>
        public static readonly DependencyProperty ReadOnlyBackgroundProperty = DependencyProperty.Register(
            "ReadOnlyBackground",
            typeof(Brush),
            typeof(PreviewRichTextEditor),
            new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffededed"))));

        public static readonly DependencyProperty ReadOnlyBorderThicknessProperty = DependencyProperty.Register(
            "ReadOnlyBorderThickness",
            typeof(Thickness),
            typeof(PreviewRichTextEditor),
            new FrameworkPropertyMetadata(new Thickness(1.0d)));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            "IsReadOnly",
            typeof(bool),
            typeof(PreviewRichTextEditor),
            new FrameworkPropertyMetadata(false));

        public PreviewRichTextEditor()
        {
            // Creates rtbContent from the XAML part; every load and save method uses it, so none
            // can run before this call.
            InitializeComponent();
        }

        public bool IsResizable
        {
            get { return (bool)GetValue(IsResizableProperty); }
            set { SetValue(IsResizableProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public ScrollBarVisibility ReadOnlyScrollBarVisibility
        {
            get { return (ScrollBarVisibility)GetValue(ReadOnlyScrollBarVisibilityProperty); }
            set { SetValue(ReadOnlyScrollBarVisibilityProperty, value); }
        }

        public Brush ReadOnlyBackground
        {
            get { return (Brush)GetValue(ReadOnlyBackgroundProperty); }
            set { SetValue(ReadOnlyBackgroundProperty, value); }
        }

        public Thickness ReadOnlyBorderThickness
        {
            get { return (Thickness)GetValue(ReadOnlyBorderThicknessProperty); }
            set { SetValue(ReadOnlyBorderThicknessProperty, value); }
        }

        public ToolbarButtonPosition ToolbarButtonPosition {
            get { return (ToolbarButtonPosition)GetValue(ToolbarButtonPositionProperty); }
            set { SetValue(ToolbarButtonPositionProperty, value); }
        }

        public string FormattedTextValue
        {
            get { return (string)GetValue(FormattedTextValueProperty); }
            set { SetValue(FormattedTextValueProperty, value); }
        }

        /// <summary>
        /// Reading serializes the current document through GetContentDataXml, so the result is
        /// whatever SaveDocumentContent writes and need not equal the string last assigned.
        /// </summary>
        public string FormattedText
        {
            get
            {
                using var memoryStream = new MemoryStream();

                GetContentDataXml(memoryStream);
                // Writing left the position at the end; without rewinding, ReadToEnd would return
                // an empty string.
                memoryStream.Seek(0, SeekOrigin.Begin);

                using var sr = new StreamReader(memoryStream);

                return sr.ReadToEnd();
            }

            set
            {

                // Null is ignored, so the current content and FormattedTextValue stay as they
                // were.
                if (value == null)
                    return;

                // The loaders read bytes, so the string is encoded as UTF-8 for every branch.
                using var memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(value));

                // The branch is chosen only by the leading characters: "<Document>..." goes to the
                // document loader, "{\rtf1..." to the RTF loader, and anything else, including an
                // empty string, is loaded as plain text.
                if (value.StartsWith("<Document>"))
                {
                    LoadContentDataFromDocument(memoryStream);
                }
                else if (value.StartsWith(@"{\rtf"))
                {
                    try
                    {
                        LoadContentDataFromRTF(memoryStream);
                        LoadingRtfFailed = false;
                    }
                    catch
                    {
                        // On failure the stored value becomes empty, so the next SetValue changes
                        // FormattedTextValue to "" (unless it was already ""); the callback then
                        // sets FormattedText to "", which takes the plain-text branch with an
                        // empty stream and clears the editor while LoadingRtfFailed stays true.
                        value = string.Empty;
                        LoadingRtfFailed = true;

                    }
                }
                else
                {
                    LoadContentDataFromPlainText(memoryStream);
                }
                // Storing the accepted value raises the change callback again only if it differs;
                // for the same string WPF raises no callback, which ends the loop between this
                // setter and OnFormattedTextValuePropertyChanged.
                SetValue(FormattedTextValueProperty, value);
            }
        }

        public bool LoadingRtfFailed
        {
            get { return (bool)GetValue(LoadingRtfFailedProperty); }
            set { SetValue(LoadingRtfFailedProperty, value); }
        }

        private static void OnFormattedTextValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not PreviewRichTextEditor ctl) return;

            if (e.NewValue != e.OldValue)
            {
                var formattedText = (string)e.NewValue;
                // Goes through the setter so the string is parsed and loaded, not just stored.
                ctl.FormattedText = formattedText;
            }
        }
        public void GetContentDataXml(Stream targetStream)
        {
            FlowDocumentExtensions.SaveDocumentContent(rtbContent.Document, targetStream);
        }

        /// <summary>
        /// Throws if the range cannot accept RTF; the FormattedText setter catches this and marks
        /// LoadingRtfFailed.
        /// </summary>
        public void LoadContentDataFromRTF(Stream sourceStream)
        {
            if (rtbContent.Document == null)
            {
                // A default document is created first when none exists, so the range below has
                // positions to span.
                rtbContent.Document = FlowDocumentHelper.GetDefaultFlowDocumentForRtfText(DefaultFontService.GetDefaultFontFamily(ContextEntityId),DefaultFontService.GetDefaultFontSize(ContextEntityId));
            }

            // The range covers the whole document, so Load replaces all existing content rather
            // than inserting.
            var textRange = new TextRange(rtbContent.Document.ContentStart, rtbContent.Document.ContentEnd);
            if (!textRange.CanLoad(DataFormats.Rtf))
                throw new Exception("Can't load RTF.");

            // The incoming RTF is rewritten with the context's default font family and size before
            // WPF parses it; the rebuilt stream is disposed after loading.
            using (var updatedSourceStream = RtfConverter.RebuildRtf(sourceStream, DefaultFontService.GetDefaultFontFamily(ContextEntityId), DefaultFontService.GetDefaultFontSize(ContextEntityId),false))
            {
                textRange.Load(updatedSourceStream, DataFormats.Rtf);
            }

        }

        /// <summary>
        /// Replaces the editor's document with the one FlowDocumentRenderer reads from the stream.
        /// </summary>
        public void LoadContentDataFromDocument(Stream sourceStream)
        {
            if (rtbContent.Document == null)
            {
                rtbContent.Document = FlowDocumentHelper.GetDefaultFlowDocumentForRtfText(DefaultFontService.GetDefaultFontFamily(ContextEntityId), DefaultFontService.GetDefaultFontSize(ContextEntityId));
            }
            // This assignment replaces any document present, including one created just above.
            rtbContent.Document = FlowDocumentRenderer.LoadDocumentContent(sourceStream);
        }

        /// <summary>
        /// Loads the stream as plain text over the whole current document, replacing its content;
        /// the empty-string case in the FormattedText setter ends up here and clears the editor.
        /// </summary>
        private void LoadContentDataFromPlainText(Stream sourceStream)
        {
            var textRange = new TextRange(rtbContent.Document.ContentStart, rtbContent.Document.ContentEnd);
            textRange.Load(sourceStream, DataFormats.Text);
        }

        /// <summary>
        /// INotifyPropertyChanged interface implementation.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name; it does nothing when no handler is attached.
        /// </summary>
        protected void FirePropertyChanged(string changedPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(changedPropertyName));
        }

        void RTFEditorHyperlinkRequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // no default implementation is necessary but an event-handler will be required for the XAML-part
            // the default event will be executed when no other event handler is subscribed

            if (OnHyperlinkRequestNavigate != null)
            {
                // A subscriber takes over completely; the default opening below is then skipped.
                OnHyperlinkRequestNavigate(sender, e);
            }
            else
            {
                // default behavior
                // opens the link-destination e.g. by using the default www-browser
                try
                {
                    // Only absolute http, https and mailto links are started; any other link is
                    // ignored, and a failure to start is logged rather than thrown.
                    if (IsBrowsableUri(e.Uri))
                    {
                        Process.Start(e.Uri.AbsoluteUri);
                    }
                }
                catch (Exception ex)
                {
                    ErrorProvider.Instance.LogError(string.Empty, ex);
                }
            }
        }

        private static bool IsBrowsableUri(Uri uri)
        {
            if (uri == null || !uri.IsAbsoluteUri)
                return false;

            return uri.Scheme == Uri.UriSchemeHttp
                || uri.Scheme == Uri.UriSchemeHttps
                || uri.Scheme == Uri.UriSchemeMailto;
        }

        private static void OnHasValidationErrorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        private void RtbContentTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Changes raised while the box is still loading are skipped; rtbContent_Loaded
                // pushes the text once loading ends, and exceptions here are swallowed so typing
                // never fails.
                if (rtbContent.IsLoaded)
                {
                    UpdateUnformattedText();
                }
            }
            catch (Exception)
            {
            }
        }

        private void rtbContent_Loaded(object sender, RoutedEventArgs e)
        {
            // Sends the initial text once, because text changes before load were skipped.
            UpdateUnformattedText();
        }

        private void UpdateUnformattedText()
        {
            if (!RequestsValidation)
                return;

            try
            {
                var textRange = new TextRange(rtbContent.Document.ContentStart, rtbContent.Document.ContentEnd);
                // For a document holding one paragraph "Hello", TextRange.Text is "Hello\r\n", and
                // the trim leaves "Hello"; inner line breaks stay.
                UnformattedText = textRange.Text.Trim('\r', '\n', ' ', '\t');

                // Pushes the new value to the bound source right away instead of waiting for the
                // binding's own update trigger; with no binding the expression is null and nothing
                // happens.
                var be = GetBindingExpression(UnformattedTextProperty);
                be?.UpdateSource();
            }
            catch
            {
            }
        }
    }
}
