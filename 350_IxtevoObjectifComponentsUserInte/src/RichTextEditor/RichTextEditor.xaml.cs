using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.ComponentModel;
using System.Text;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Converter;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls.NewTableButton;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor.Converter;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.TextControls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControlsCommon;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Microsoft.CognitiveServices.Speech;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor
{
    /// <summary>
    /// Interaction logic for RichTextEditor.xaml
    /// </summary>
    public partial class RichTextEditor : INotifyPropertyChanged
    {
        #region Constants

        /// <summary>
        /// Upper bound, in points, for sizes typed into the size box and for IncreaseFontSize
        /// stepping. Both paths clamp the point value first and convert to pixels only afterwards.
        /// </summary>
        private const double MaxFontSize = 1638;

        #endregion Constants

        #region Fields

        /// <summary>
        /// Performs the row, column, cell and table edits around rtbContent's current selection. It
        /// is created once in the constructor for this editor's own box.
        /// </summary>
        private readonly TableHelper _tableHelper;

        /// <summary>
        /// True while UpdateContentDependencyProperties writes PlainTextValue and
        /// FormattedTextValue. While it is set, the two change callbacks do not load those values
        /// back into the document, and ConditionallyUpdateContentDependencyProperties does not
        /// start another write.
        /// </summary>
        private bool _formattedTextValueSetInternally;
        /// <summary>
        /// When true, OnFormattedTextValuePropertyChanged skips scheduling a reload. The Completed
        /// handler of a scheduled reload sets it back to false.
        /// </summary>
        private bool _surpressGetText;

        /// <summary>
        /// Tracks whether this control's context menu is open. OnContextMenuOpening sets it only
        /// when the opening was not handled, and OnContextMenuClosing clears it.
        /// </summary>
        private bool _isContextMenuOpen = false;
        /// <summary>
        /// Lets the first scroll after the paste popup opens move the popup to the new caret
        /// location instead of closing it. rtbContent_ScrollChanged consumes the flag on that
        /// scroll, and HidePastePopup clears it.
        /// </summary>
        private bool _updatePastePopUpPositionAfterScroll;
        /// <summary>
        /// Set by RichTextEditor_PreviewKeyDown only for Ctrl+V. Paste_Executed reads it to decide
        /// whether the paste-commands popup appears after a text paste, and the image branch clears
        /// it, so image pastes never open the popup.
        /// </summary>
        private bool _showPastePopUp;

        /// <summary>
        /// Backing field for RecognitionInProgress. It becomes true when AzureRecognition reports a
        /// start, and false on a stop click, a loss of focus or a DisableButtonEvent that reaches
        /// HideStopButton.
        /// </summary>
        private bool _recognitionInProgress;
        /// <summary>
        /// Backing field for IsFeatureActivated, copied from the speech-to-text settings each time
        /// the control is loaded.
        /// </summary>
        private bool _isFeatureActivated;
        /// <summary>
        /// The editor whose result handler is currently subscribed to the speech recognition service.
        /// </summary>
        private static RichTextEditor _speechRecognitionEditor;
        /// <summary>
        /// Debounce timer. RtbContentTextChanged restarts it on every change, and its single tick
        /// pushes the document into the bound properties once edits pause. For example, keystrokes
        /// 100 ms apart produce one push, 350 ms after the last one.
        /// </summary>
        private DispatcherTimer _updateFormattedTextTimer;
        private const int UpdateFormattedTextDelayInMiliseconds = 350;

        /// <summary>
        /// True from the moment an external FormattedTextValue change is queued until that queued
        /// load completes. UpdateUnformattedText returns early meanwhile, so UnformattedText is
        /// only computed from the finished document.
        /// </summary>
        private bool _isSettingFormattedTextValue;
        /// <summary>
        /// Cached toggle states of the current selection. The matching IsCurrentSelection* setters
        /// also check or uncheck the toolbar toggle buttons, and GetTextDecorations builds the
        /// applied decorations from the underline and strike-through values together.
        /// </summary>
        private bool _isCurrentSelectionBold;
        private bool _isCurrentSelectionItalic;
        private bool _isCurrentSelectionUnderlined;
        private bool _isCurrentSelectionStrikeThrough;
        /// <summary>
        /// Reentrancy guard, true while RecognizeSelectedCommonTextFormattingValues writes the
        /// font, size and colour controls. FontFamily_SelectionChanged, FontSize_TextChanged,
        /// ForegroundChanged and the toggle commands return when it is set, so refreshing the
        /// toolbar never reformats the selection.
        /// </summary>
        private bool _dontApplyStyles;
        
        #endregion Fields

        #region Public Fields / Properties

        // Gets a value indicating whether the rich text box is currently initializing.
        internal bool IsRichTextBoxInitializing { get; private set; }

        /// <summary>
        /// Raised with the original sender and arguments when a hyperlink created by
        /// InsertHyperlink_Executed requests navigation. The editor itself only forwards the
        /// request.
        /// </summary>
        public event OnHyperlinkRequestNavigateEventHandler OnHyperlinkRequestNavigate;

        /// <summary>
        /// Predefined point sizes in ascending order. GetNextIncreasedFontSize uses FirstOrDefault
        /// and GetNextDecreasedFontSize uses LastOrDefault on this array, so the ascending order is
        /// required. Above 72 the steppers move in multiples of ten instead.
        /// </summary>
        public static readonly int[] FontSizes = new[] { 08, 09, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };

        /// <summary>
        /// Routed commands. Each one has an *_Executed method of the same name stem further down in
        /// this class.
        /// </summary>
        public static readonly RoutedCommand ResetCharacterFormatCommand = new RoutedCommand();
        public static readonly RoutedCommand ResetParagraphFormatCommand = new RoutedCommand();
        public static readonly RoutedCommand ResetAllFormattingsCommand = new RoutedCommand();
        public static readonly RoutedCommand InsertColumnRight = new RoutedCommand();
        public static readonly RoutedCommand InsertColumnLeft = new RoutedCommand();
        public static readonly RoutedCommand InsertRowAbove = new RoutedCommand();
        public static readonly RoutedCommand InsertRowBelow = new RoutedCommand();
        public static readonly RoutedCommand RemoveRow = new RoutedCommand();
        public static readonly RoutedCommand RemoveColumn = new RoutedCommand();
        public static readonly RoutedCommand RemoveTable = new RoutedCommand();
        public static readonly RoutedCommand RemoveCells = new RoutedCommand();
        public static readonly RoutedCommand IncreaseFontSize = new RoutedCommand();
        public static readonly RoutedCommand DecreaseFontSize = new RoutedCommand();
        public static readonly RoutedCommand InsertImage = new RoutedCommand();
        public static readonly RoutedCommand InsertHyperlink = new RoutedCommand();
        public static readonly RoutedCommand ToggleStrikeThrough = new RoutedCommand();
        public static readonly RoutedCommand InsertTextSnippet = new RoutedCommand();
        public static readonly RoutedCommand TextSnippetsChanged = new RoutedCommand();
        public static readonly RoutedCommand PastePlainText = new RoutedCommand();

        /// <summary>
        /// Snippet and validation context that is exposed for binding. AreTextSnippetsAvailable is
        /// recomputed from the snippets attached to rtbContent by SetAreTextSnippetsAvailable.
        /// </summary>
        public static readonly DependencyProperty ContextStereoTypeIdProperty = DependencyProperty.Register("ContextStereoTypeId", typeof(EntityId), typeof(RichTextEditor), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty ContextEntityIdProperty = DependencyProperty.Register("ContextEntityId", typeof(EntityId), typeof(RichTextEditor), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty InsertTextSnippetNameProperty = DependencyProperty.Register("InsertTextSnippetName", typeof(bool), typeof(RichTextEditor), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty ContextElementProperty = DependencyProperty.Register("ContextElement", typeof(object), typeof(RichTextEditor), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty AreTextSnippetsAvailableProperty = DependencyProperty.Register("AreTextSnippetsAvailable", typeof(bool), typeof(RichTextEditor), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// A change of HasValidationError triggers OnHasValidationErrorChanged, which recomputes
        /// the page width, because UpdatePageWidth reserves room for the error hint while the flag
        /// is true.
        /// </summary>
        public static readonly DependencyProperty HasValidationErrorProperty = DependencyProperty.Register("HasValidationError", typeof(bool), typeof(RichTextEditor), new FrameworkPropertyMetadata(false, OnHasValidationErrorChanged));
        public static readonly DependencyProperty ValidationErrorProperty = DependencyProperty.Register("ValidationError", typeof(string), typeof(RichTextEditor), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Document text with leading and trailing spaces, tabs and line breaks removed.
        /// UpdateUnformattedText writes it and pushes it to the binding source, but only while
        /// RequestsValidation is true.
        /// </summary>
        public static readonly DependencyProperty UnformattedTextProperty = DependencyProperty.Register("UnformattedText", typeof(string), typeof(RichTextEditor), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty RequestsValidationProperty = DependencyProperty.Register("RequestsValidation", typeof(bool), typeof(RichTextEditor), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Opt-in switch. While it is false, UpdateUnformattedText returns at once and
        /// UnformattedText is left unchanged.
        /// </summary>
        public bool RequestsValidation
        {
            get => (bool)GetValue(RequestsValidationProperty);
            set => SetValue(RequestsValidationProperty, value);
        }

        private static void SetAreTextSnippetsAvailable(RichTextEditor richTextEditor)
        {
            // Sets AreTextSnippetsAvailable to whether the snippet list attached to rtbContent has
            // any entry. An empty list gives false.
            richTextEditor.SetValue(AreTextSnippetsAvailableProperty, TextBoxSnippetContextMenuAttachedBehavior.GetTextSnippets(richTextEditor.rtbContent).Any());
        }

        public string UnformattedText
        {
            get => (string)GetValue(UnformattedTextProperty);
            set => SetValue(UnformattedTextProperty, value);
        }

        public EntityId ContextStereoTypeId
        {
            get => (EntityId)GetValue(ContextStereoTypeIdProperty);
            set => SetValue(ContextStereoTypeIdProperty, value);
        }

        public EntityId ContextEntityId
        {
            get => (EntityId)GetValue(ContextEntityIdProperty);
            set => SetValue(ContextEntityIdProperty, value);
        }

        public object ContextElement
        {
            get => GetValue(ContextElementProperty);
            set => SetValue(ContextElementProperty, value);
        }

        public bool HasValidationError
        {
            get => (bool)GetValue(HasValidationErrorProperty);
            set => SetValue(HasValidationErrorProperty, value);
        }

        public string ValidationError
        {
            get => (string)GetValue(ValidationErrorProperty);
            set => SetValue(ValidationErrorProperty, value);
        }

        public bool InsertTextSnippetName
        {
            get => (bool)GetValue(InsertTextSnippetNameProperty);
            set => SetValue(InsertTextSnippetNameProperty, value);
        }

        public bool AreTextSnippetsAvailable
        {
            get => (bool)GetValue(AreTextSnippetsAvailableProperty);
            set => SetValue(AreTextSnippetsAvailableProperty, value);
        }

        public static readonly DependencyProperty IsResizableProperty = DependencyProperty.Register("IsResizable", typeof(bool),
                                                                                                   typeof(RichTextEditor), new FrameworkPropertyMetadata(false));

        // Gets or sets a value indicating whether the rich text box is resizable.
        public bool IsResizable
        {
            get => (bool)GetValue(IsResizableProperty);
            set => SetValue(IsResizableProperty, value);
        }

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool),
                                                                                                   typeof(RichTextEditor), new FrameworkPropertyMetadata(false));

        // Gets or sets a value indicating whether the rich text box is in read-only mode.
        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public bool RecognitionInProgress
        {
            get { return _recognitionInProgress; }
            set
            {
                if (value != _recognitionInProgress)
                {
                    _recognitionInProgress = value;
                    FirePropertyChanged("RecognitionInProgress");
                }
            }
        }

        public bool IsFeatureActivated
        {
            get { return _isFeatureActivated; }
            set
            {
                if (value != _isFeatureActivated)
                {
                    _isFeatureActivated = value;
                    FirePropertyChanged("IsFeatureActivated");
                }
            }
        }

        public static readonly DependencyProperty ReadOnlyScrollBarVisibilityProperty = DependencyProperty.Register("ReadOnlyScrollBarVisibility", typeof(ScrollBarVisibility),
                                                                                                                   typeof(RichTextEditor), new FrameworkPropertyMetadata(ScrollBarVisibility.Auto));

        // Gets or sets the <code cref="ScrollBarVisibility"/> of the RichTextEditor's RichTextBox when set to read-only.
        public ScrollBarVisibility ReadOnlyScrollBarVisibility
        {
            get => (ScrollBarVisibility)GetValue(ReadOnlyScrollBarVisibilityProperty);
            set => SetValue(ReadOnlyScrollBarVisibilityProperty, value);
        }


        /// <summary>
        /// The default read-only background is one brush created in the property metadata, so every
        /// editor that does not set its own value shares that single instance.
        /// </summary>
        public static readonly DependencyProperty ReadOnlyBackgroundProperty = DependencyProperty.Register("ReadOnlyBackground", typeof(Brush),
                                                                                                            typeof(RichTextEditor), new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString(@"#ffededed"))));

        // Gets or sets the Background of the RichTextEditor when set to read-only.
        public Brush ReadOnlyBackground
        {
            get => (Brush)GetValue(ReadOnlyBackgroundProperty);
            set => SetValue(ReadOnlyBackgroundProperty, value);
        }

        public static readonly DependencyProperty ReadOnlyBorderThicknessProperty = DependencyProperty.Register("ReadOnlyBorderThickness", typeof(Thickness),
                                                                                                                typeof(RichTextEditor), new FrameworkPropertyMetadata(new Thickness(1.0)));

        // Gets or sets the BorderThickness of the RichTextEditor when set to read-only.
        public Thickness ReadOnlyBorderThickness
        {
            get => (Thickness)GetValue(ReadOnlyBorderThicknessProperty);
            set => SetValue(ReadOnlyBorderThicknessProperty, value);
        }

        public static readonly DependencyProperty IsToolbarExpandedProperty =
            DependencyProperty.Register("IsToolbarExpanded", typeof(bool), typeof(RichTextEditor), new PropertyMetadata(true));

        // IsToolbarExpanded gets or sets a value indicating whether the toolbar is expanded.
        public bool IsToolbarExpanded
        {
            get => (bool)GetValue(IsToolbarExpandedProperty);
            set => SetValue(IsToolbarExpandedProperty, value);
        }


        public static readonly DependencyProperty ToolbarButtonPositionProperty =
            DependencyProperty.Register("ToolbarButtonPosition", typeof(ToolbarButtonPosition), typeof(RichTextEditor),
                                        new UIPropertyMetadata(ToolbarButtonPosition.Top));

        // Gets or sets the vertical position of the toolbar button.
        public ToolbarButtonPosition ToolbarButtonPosition
        {
            get => (ToolbarButtonPosition)GetValue(ToolbarButtonPositionProperty);
            set => SetValue(ToolbarButtonPositionProperty, value);
        }

        public static readonly DependencyProperty IsToolbarVisibleProperty = DependencyProperty.Register("IsToolbarVisible", typeof(bool),
                                                                                                         typeof(RichTextEditor), new FrameworkPropertyMetadata(true));

        // Gets or sets whether the toolbar is visible or collapsed.
        public bool IsToolbarVisible
        {
            get => (bool)GetValue(IsToolbarVisibleProperty);
            set => SetValue(IsToolbarVisibleProperty, value);
        }

        public static readonly DependencyProperty ViewModelReferenceProperty =
            DependencyProperty.Register("ViewModelReference", typeof(object), typeof(RichTextEditor), new PropertyMetadata(null));

        // Gets or sets the view model which is marked as dirty when the content changes.
        public object ViewModelReference
        {
            get => GetValue(ViewModelReferenceProperty);
            set => SetValue(ViewModelReferenceProperty, value);
        }

        /// <summary>
        /// External changes are loaded into the document by OnPlainTextValuePropertyChanged. The
        /// editor writes its own text back through UpdateContentDependencyProperties.
        /// </summary>
        public static readonly DependencyProperty PlainTextValueProperty =
            DependencyProperty.Register("PlainTextValue", typeof(string), typeof(RichTextEditor), new FrameworkPropertyMetadata(string.Empty, OnPlainTextValuePropertyChanged));

        // Gets or sets the plain text value of the text box.
        public string PlainTextValue
        {
            get => (string)GetValue(PlainTextValueProperty);
            set => SetValue(PlainTextValueProperty, value);
        }

        // Gets or sets the plain text value of the text box.
        public string PlainText
        {
            get
            {
                // The getter drops one trailing CR LF, which is the counterpart of the CR LF the
                // setter appends before loading. Any further trailing line breaks stay in the
                // result.
                var result = GetContentDataPlainText();
                if (result.EndsWith("\r\n"))
                    result = result.Substring(0, result.Length - 2);
                return result;
            }
            set
            {
                try
                {
                    // The value plus CR LF is encoded as UTF-8 and loaded over the whole document.
                    // A null value becomes CR LF alone through string concatenation, and a failed
                    // load is swallowed.
                    LoadContentDataFromPlainText(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(value + "\r\n")));
                    // Ensures a first run with the configured default font family and size after
                    // the plain-text load.
                    FlowDocumentExtensions.EnsureFirstRunExists(rtbContent, GetDefaultFontFamily(rtbContent), GetDefaultFontSize(rtbContent), rtbContent.Document.ContentStart, rtbContent.Document.Blocks);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        private string GetContentDataPlainText()
        {
            // Saves the whole document range in DataFormats.Text into memory, rewinds the stream
            // and reads it back as one string.
            var plainContent = new TextRange(rtbContent.Document.ContentStart, rtbContent.Document.ContentEnd);
            var ms = new MemoryStream();
            plainContent.Save(ms, DataFormats.Text);
            ms.Seek(0, SeekOrigin.Begin);
            using (var reader = new StreamReader(ms))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// External changes are loaded by OnFormattedTextValuePropertyChanged on a later dispatcher
        /// pass. UpdateContentDependencyProperties writes the editor's serialization back.
        /// </summary>
        public static readonly DependencyProperty FormattedTextValueProperty =
            DependencyProperty.Register("FormattedTextValue", typeof(string), typeof(RichTextEditor), new FrameworkPropertyMetadata(string.Empty, OnFormattedTextValuePropertyChanged));

        // Gets or sets the xml value of the text box.
        public string FormattedTextValue
        {
            get => (string)GetValue(FormattedTextValueProperty);
            set => SetValue(FormattedTextValueProperty, value);
        }

        // Gets or sets the xml formatted text value of the rich text box.
        public string FormattedText
        {
            get
            {
                // Serializes the current document through GetContentDataXml. This is the same form
                // that UpdateContentDependencyProperties compares with FormattedTextValue and
                // writes to it.
                var ms = new MemoryStream();
                GetContentDataXml(ms);
                ms.Seek(0, SeekOrigin.Begin);
                using (var reader = new StreamReader(ms))
                {
                    return reader.ReadToEnd();
                }
            }
            set
            {
                // The flag is cleared for the duration of the load and set again at the end, and
                // ConditionallyUpdateContentDependencyProperties does not write back while it is
                // false. The value must not be null, because StartsWith is called on it; the
                // change callback passes an empty string in place of null.
                _updateContentDependencyPropertiesOnTextChanged = false;
                using (var ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(value)))
                {
                    // The format is picked by prefix: text beginning with {\rtf is loaded as RTF,
                    // text beginning with <Document> goes to the document loader, and anything
                    // else is loaded as plain text. For example, "Hello" loads as one plain line.
                    if (value.StartsWith(@"{\rtf"))
                    {
                        try
                        {
                            LoadContentDataFromRTF(ms);
                        }
                        catch
                        {
                            // After an RTF load failure the stored property value becomes empty,
                            // not the rejected text.
                            value = String.Empty;
                        }
                    }
                    else if (value.StartsWith("<Document>"))
                    {
                        LoadContentDataFromDocument(ms);
                    }
                    else
                    {
                        LoadContentDataFromPlainText(ms);
                    }
                }
                // SetValue raises OnFormattedTextValuePropertyChanged when the value differs from
                // the old one. The toolbar is then refreshed from the runs at the current
                // selection.
                SetValue(FormattedTextValueProperty, value);
                RecognizeSelectedCommonTextFormattingValues();
                _updateContentDependencyPropertiesOnTextChanged = true;
            }
        }

        public void GetContentDataXml(Stream targetStream)
        {
            // Writes the document to the stream in the form produced by SaveDocumentContent.
            // FormattedText rewinds the stream before reading it.
            rtbContent.Document.SaveDocumentContent(targetStream);
        }

        public void LoadContentDataFromRTF(Stream sourceStream)
        {
            try
            {
                // Makes sure a document exists before a range over it is built.
                if (rtbContent.Document == null)
                {
                    rtbContent.Document = FlowDocumentHelper.GetDefaultFlowDocumentForRtfText(this.GetDefaultFontFamily(this.rtbContent), this.GetDefaultFontSize(this.rtbContent));
                }

                // The load replaces everything between ContentStart and ContentEnd, so the old
                // content is discarded. A range that cannot load RTF ends in the swallowed
                // exception below, leaving the content untouched.
                var textRange = new TextRange(rtbContent.Document.ContentStart, rtbContent.Document.ContentEnd);
                if (!textRange.CanLoad(DataFormats.Rtf))
                    throw new Exception("Can't load RTF.");
                // The incoming RTF is first rebuilt by RtfConverter with this editor's default
                // font family and size, and the rebuilt stream is what gets loaded. The rebuilt
                // stream is disposed right after the load.
                using (Stream inputStream = RtfConverter.RebuildRtf(sourceStream, GetDefaultFontFamily(rtbContent), GetDefaultFontSize(rtbContent), false))
                {
                    textRange.Load(inputStream, DataFormats.Rtf);
                }

                // Images that arrive with the RTF get the same resize handles as inserted images.
                foreach (var image in rtbContent.Document.FindImages())
                    AddResizeAdorner(image);
            }
            catch (Exception)
            {
                // ingore
            }
        }

        public void LoadContentDataFromDocument(Stream sourceStream)
        {
            try
            {
                // A default document is set when none exists, and then it is replaced at once by
                // the document loaded from the stream. Errors leave whatever document was set
                // last.
                if (rtbContent.Document == null)
                    rtbContent.Document = FlowDocumentHelper.GetDefaultFlowDocumentForRtfText(this.GetDefaultFontFamily(this.rtbContent), this.GetDefaultFontSize(this.rtbContent));
                rtbContent.Document = FlowDocumentRenderer.LoadDocumentContent(sourceStream);
            }
            catch (Exception)
            {
                // ignore
            }
        }

        /// <summary>
        /// Redo limit, where -1 means inactive. While it is non-negative, Undo_Executed increments
        /// it and Redo_Executed decrements it, and a value of 0 blocks Redo.
        /// </summary>
        private int _previewRedoBreak = -1;
        /// <summary>
        /// When false, the debounce tick does not write to PlainTextValue and FormattedTextValue.
        /// FormattedText's setter clears it while it loads a value.
        /// </summary>
        private bool _updateContentDependencyPropertiesOnTextChanged = true;

        #endregion Public Fields / Properties

        #region Construction and Initializing methods

        // Creates an instance of <code cref="RichTextEditor"/>.
        public RichTextEditor()
        {
            // InitializeComponent has to run first, because it creates rtbContent and the toolbar
            // controls used below.
            InitializeComponent();
            // Starts with a default document in the font family and size configured for the
            // snippet context entity attached to rtbContent.
            rtbContent.Document = FlowDocumentHelper.GetDefaultFlowDocumentForRtfText(GetDefaultFontFamily(rtbContent), GetDefaultFontSize(rtbContent));
            this.IsKeyboardFocusWithinChanged += RichTextEditorIsKeyboardFocusWithinChanged;
            // The TableHelper is bound to this editor's RichTextBox, so all table commands act on
            // its selection.
            _tableHelper = new TableHelper(rtbContent);
            // FocusRichTextBox is attached here and detaches itself after it has focused the box.
            rtbContent.Loaded += FocusRichTextBox;
            rtbContent.PreviewTextInput += RichTextEditorPreviewTextIput;

            // A newly created DispatcherTimer does not run. RtbContentTextChanged starts it on the
            // first change.
            _updateFormattedTextTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(UpdateFormattedTextDelayInMiliseconds) };
            _updateFormattedTextTimer.Tick += OnUpdateFormattedTextTimerTickElapsed;
        }

        private void RichTextEditorPreviewTextIput(object sender, TextCompositionEventArgs e)
        {
            if (!(sender is RichTextBox))
            {
                return;
            }

            // Only real typed text marks the view model dirty. Input with empty Text, or carrying
            // SystemText or ControlText as produced by Alt or Ctrl combinations, is ignored here.
            if (string.IsNullOrEmpty(e.Text) || !string.IsNullOrEmpty(e.SystemText) || !string.IsNullOrEmpty(e.ControlText))
            {
                return;
            }

            TrySetViewModelIsDirty();
        }

        /// <summary>
        /// Shared by all editor instances: the old and new value of the most recent
        /// FormattedTextValue change. Queued loads read these to detect a change that a later
        /// change has undone.
        /// </summary>
        private static object _oldValue;
        private static object _newValue;

        //
        // Called when the PlainTextValue property is changed.
        //
        private static void OnPlainTextValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Loads a new PlainTextValue into the document unless the editor is writing the
                // property itself. Exceptions are swallowed.
                var rtfEditorControl = d as RichTextEditor;
                if (rtfEditorControl == null)
                    return;

                var newPlainText = (string)d.GetValue(PlainTextValueProperty);
                // Compares the string hash codes of the new value and the current PlainText. A
                // value whose hash equals the content's hash causes no reload.
                if (!rtfEditorControl._formattedTextValueSetInternally && newPlainText.GetHashCode() != rtfEditorControl.PlainText.GetHashCode())
                {
                    rtfEditorControl.PlainText = newPlainText;
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        //
        // Called when the FormattedTextValue property is changed.
        //
        private static void OnFormattedTextValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var rtfEditorControl = d as RichTextEditor;
            // Writes made by the editor itself are ignored, as are changes while _surpressGetText
            // is set. Only outside changes schedule a reload.
            if (rtfEditorControl == null || rtfEditorControl._surpressGetText || rtfEditorControl._formattedTextValueSetInternally)
                return;

            //set this event in order to detect if this is an oszillating event due to a previous executed update
            _oldValue = e.OldValue;
            _newValue = e.NewValue;
            // Marks the load as pending, so UpdateUnformattedText waits until the Completed
            // handler below has run.
            rtfEditorControl._isSettingFormattedTextValue = true;

            // The load runs later at Background priority, after pending input and layout. For
            // example, when the value changes A to B and then B back to A before the first queued
            // load runs, that load sees the stored old value B equal its new value B and the
            // stored new value A equal its old value A, and skips itself.
            Dispatcher.CurrentDispatcher.BeginInvoke(
                new Action(() =>
                {
                    if ((_oldValue != null && _oldValue.Equals(e.NewValue)) || (_oldValue == null && e.NewValue == null))
                    {
                        if ((_newValue != null && _newValue.Equals(e.OldValue)) || (_newValue == null && e.OldValue == null))
                            return; // detected an oscillating event
                    }
                    // Reloads only when the document's current serialization differs from the
                    // incoming string. A null string is loaded as empty.
                    var str = (string)e.NewValue;
                    if (rtfEditorControl.FormattedText != str)
                    {
                        rtfEditorControl.FormattedText = str ?? string.Empty;
                    }
                }), DispatcherPriority.Background)
                .Completed += (sender, ea) =>
                {
                    // Clears the pending flag before refreshing UnformattedText from the loaded
                    // content, and then re-enables later reloads.
                    rtfEditorControl._isSettingFormattedTextValue = false;
                    rtfEditorControl.UpdateUnformattedText();
                    rtfEditorControl._surpressGetText = false;
                };
        }

        private void RichTextEditorIsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Writes the document into the bound properties as soon as keyboard focus leaves
                // the control, without waiting for the debounce timer.
                if (e.OldValue != e.NewValue && !(bool)e.NewValue)
                {
                    // get rich text box context into view model once - when lost focus
                    UpdateContentDependencyProperties();
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void RichTextEditor_SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // The toolbar is refreshed only when no mouse button is held, so a drag selection
                // does not refresh it on every step. RichTextEditor_PreviewMouseUp refreshes it
                // once the button is released.
                if ((Mouse.LeftButton == MouseButtonState.Released) && (Mouse.RightButton == MouseButtonState.Released) && (Mouse.MiddleButton == MouseButtonState.Released) && !IsRichTextBoxInitializing)
                {
                    RecognizeSelectedCommonTextFormattingValues();
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void RichTextEditor_Loaded(object sender, RoutedEventArgs e)
        {
            // Re-reads the speech-to-text switch on every Loaded event.
            IsFeatureActivated = ApplicationService.ApplicationSettings.SpeechToTextSettings.IsFeatureActivated;
            try
            {
                // Setting IsRichTextBoxInitializing makes RtbContentTextChanged skip
                // EnsureFirstRunExists, makes UpdateUnformattedText return early and stops the
                // SelectionChanged refresh while the selection is set up.
                IsRichTextBoxInitializing = true;
                InitializeStyleSelections();
                IsRichTextBoxInitializing = false;
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void InitializeStyleSelections()
        {
            // Ensures the document starts with a formatted run, places the caret at the very start
            // and reads its formatting into the toolbar.
            FlowDocumentExtensions.EnsureFirstRunExists(rtbContent, GetDefaultFontFamily(rtbContent), GetDefaultFontSize(rtbContent), rtbContent.Document.ContentStart, rtbContent.Document.Blocks);
            rtbContent.Selection.Select(rtbContent.Document.ContentStart, rtbContent.Document.ContentStart);
            RecognizeSelectedCommonTextFormattingValues();
        }

        #endregion Construction and Initializing methods        

        #region Private Methods

        private void FocusRichTextBox(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!(sender is RichTextEditor))
                    return;
                rtbContent.Focus();
                // Detaching the handler limits the focus call to the first Loaded event of
                // rtbContent.
                rtbContent.Loaded -= FocusRichTextBox;   // always do this only one time after initial loaded event             
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void LoadContentDataFromPlainText(Stream sourceStream)
        {
            // Loads the stream as plain text over the whole document range, replacing all content
            // and formatting.
            var textRange = new TextRange(rtbContent.Document.ContentStart, rtbContent.Document.ContentEnd);
            textRange.Load(sourceStream, DataFormats.Text);
        }

        private void RecognizeSelectedCommonTextFormattingValues()
        {
            // Returns at once when the guard is already set, so a nested call during a toolbar
            // refresh does nothing.
            if (_dontApplyStyles)
                return;

            try
            {
                _dontApplyStyles = true;

                // Uses the runs touched by the selection. For an empty selection inside a run,
                // that enclosing run stands in, so the toolbar shows the formatting at the caret.
                IList<Run> selectedRuns = FlowDocumentExtensions.Runs(rtbContent.Selection, rtbContent.Document);
                if (selectedRuns.Count == 0 && rtbContent.Selection.IsEmpty && rtbContent.Selection.Start.Parent is Run)
                {
                    selectedRuns.Add((Run)rtbContent.Selection.Start.Parent);
                }

                // With no run at all, for example with the caret between table cells, the toolbar
                // keeps its previous state.
                if (selectedRuns.Count == 0)
                    return;

                var firstRun = selectedRuns.First();
                bool sameFontFamily = true;
                bool sameFontSize = true;
                bool sameForeground = true;
                bool sameFontWeight = true;
                bool sameFontStyle = true;
                bool isUnderlined = FlowDocumentExtensions.IsUnderLined(firstRun);
                bool isStrikeThrough = FlowDocumentExtensions.IsStrikeThrough(firstRun);

                // Compares every further run with the first. Family and size become blank and
                // colour unset on a mismatch. Underline stays true only when every run is
                // underlined; runs [underlined, plain, underlined] give false.
                for (int index = 1; index < selectedRuns.Count; index++)
                {
                    var run = selectedRuns[index];

                    if (sameFontFamily && run.FontFamily.Source != firstRun.FontFamily.Source)
                        sameFontFamily = false;
                    if (sameFontSize && run.FontSize != firstRun.FontSize)
                        sameFontSize = false;
                    if (sameForeground && run.Foreground != firstRun.Foreground)
                        sameForeground = false;
                    if (sameFontWeight && run.FontWeight != firstRun.FontWeight)
                        sameFontWeight = false;
                    if (sameFontStyle && run.FontStyle != firstRun.FontStyle)
                        sameFontStyle = false;
                    if (isUnderlined != FlowDocumentExtensions.IsUnderLined(run))
                        isUnderlined = false;
                    if (isStrikeThrough != FlowDocumentExtensions.IsStrikeThrough(run))
                        isStrikeThrough = false;

                    // Stops early once no property can still be shared, since further runs cannot
                    // change the outcome.
                    if (!sameFontFamily && !sameFontSize && !sameForeground && !sameFontWeight && !sameFontStyle && !isUnderlined && !isStrikeThrough)
                        break;
                }

                // A family shared by all runs is selected, and mixed families clear the selection.
                // While the guard is set, FontFamily_SelectionChanged ignores this write.
                cbFontFamily.SelectedValue = sameFontFamily ? firstRun.FontFamily : null;

                var fontSizeText = string.Empty;
                if (sameFontSize)
                {
                    // The run's size is converted back into points for display, so the box shows
                    // points while the document stores the converted value. Mixed sizes leave the
                    // box empty.
                    fontSizeText = string.Format("{0}", FontSizeToPointConverter.Instance.ConvertBack(firstRun.FontSize, typeof(double), null, null));
                }
                cbFontSize.Text = fontSizeText;

                cpColorPicker.SelectedBrush = sameForeground ? firstRun.Foreground : null;

                // Bold and italic show as checked only when every run shares the bold weight or
                // italic style respectively.
                IsCurrentSelectionBold = sameFontWeight && firstRun.FontWeight == FontWeights.Bold;
                IsCurrentSelectionItalic = sameFontStyle && firstRun.FontStyle == FontStyles.Italic;
                IsCurrentSelectionUnderlined = isUnderlined;
                IsCurrentSelectionStrikeThrough = isStrikeThrough;
            }
            finally
            {
                // The guard is released in finally, so an exception cannot leave the toolbar
                // handlers permanently disabled.
                _dontApplyStyles = false;
            }
        }

        public bool IsCurrentSelectionBold
        {
            get { return _isCurrentSelectionBold; }
            set
            {
                _isCurrentSelectionBold = value;
                // Keeps the toolbar toggle in step with the cached state. The other three
                // IsCurrentSelection* setters below work the same way.
                _btnToogleBold.IsChecked = value;
            }
        }

        public bool IsCurrentSelectionItalic
        {
            get { return _isCurrentSelectionItalic; }
            set
            {
                _isCurrentSelectionItalic = value;
                _btnToogleItalic.IsChecked = value;
            }
        }

        public bool IsCurrentSelectionUnderlined
        {
            get { return _isCurrentSelectionUnderlined; }
            set
            {
                _isCurrentSelectionUnderlined = value;
                _btnToogleUnderlined.IsChecked = value;
            }
        }

        public bool IsCurrentSelectionStrikeThrough
        {
            get { return _isCurrentSelectionStrikeThrough; }
            set
            {
                _isCurrentSelectionStrikeThrough = value;
                _btnToogleStrikeThrough.IsChecked = value;
            }
        }

        private void Paste_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (IsReadOnly || rtbContent == null)
                    return;

                // Marks the model dirty before the clipboard is inspected, so the paste counts as
                // an edit even if it fails later.
                TrySetViewModelIsDirty();

                // When the clipboard holds both an image and text, it is replaced by a data object
                // with only the RTF, rebuilt with the default font, and the plain text. The image
                // check below then no longer matches, and the text branch pastes the content.
                if (Clipboard.ContainsImage() && Clipboard.ContainsText())
                {
                    string rtfText = null;
                    if (Clipboard.ContainsText(TextDataFormat.Rtf))
                        rtfText = Clipboard.GetText(TextDataFormat.Rtf);

                    string plainText = Clipboard.GetText();
                    // Falls back to the Unicode text format when the default text format is empty
                    // or only whitespace.
                    if (string.IsNullOrWhiteSpace(plainText))
                        plainText = Clipboard.GetText(TextDataFormat.UnicodeText);

                    var dataObject = new DataObject();
                    if (!string.IsNullOrWhiteSpace(rtfText))
                        dataObject.SetText(RebuildRtf(rtfText), TextDataFormat.Rtf);
                    dataObject.SetText(plainText);
                    Clipboard.SetDataObject(dataObject);
                }

                if (Clipboard.ContainsImage())
                {
                    try
                    {
                        // Image pastes never open the paste-commands popup.
                        _showPastePopUp = false;
                        BitmapSource clipboardImage = Clipboard.GetImage();
                        if (clipboardImage == null)
                            return;

                        // Converts the clipboard bitmap to Bgr32, keeping its palette, before it
                        // is inserted at the caret. Failures are reported through ErrorProvider
                        // and are not thrown.
                        var convertedImage = new FormatConvertedBitmap(clipboardImage, PixelFormats.Bgr32, clipboardImage.Palette, 0.0);
                        InsertBitmapImage(GetCursorPosition(), convertedImage);
                    }
                    catch
                    {
                        ErrorProvider.Instance.AddError(new GeneralError("_MESSAGE_|RtfEditor_Exceptions_PasteImageFailed_ErrorMessage", string.Empty));
                    }
                }
                else if (Clipboard.ContainsText())
                {
                    // The text paste and the move of the caret to the end of the pasted content
                    // form one undo unit. The box is refocused even if Paste fails.
                    rtbContent.BeginChange();
                    try
                    {
                        try
                        {
                            rtbContent.Paste();
                            rtbContent.CaretPosition = rtbContent.Selection.End;
                        }
                        catch
                        {
                            ErrorProvider.Instance.AddError(new GeneralError("_MESSAGE_|RtfEditor_Exceptions_PasteTextFailed_ErrorMessage", string.Empty));
                        }
                    }
                    finally
                    {
                        rtbContent.EndChange();
                        rtbContent.Focus();
                    }
                }

                // Re-selects the current range and refocuses the box after either paste path.
                BringSelectionIntoView();
                rtbContent.Focus();

                // The popup is closed first and then reopened at the position computed from the
                // selection end. _updatePastePopUpPositionAfterScroll lets the scroll that the
                // paste may cause move it instead of closing it.
                if (_showPastePopUp)
                {
                    rtbContentPasteCommandsPopup.IsOpen = false;
                    SetPastePopupPosition();
                    rtbContentPasteCommandsPopup.IsOpen = true;
                    _updatePastePopUpPositionAfterScroll = true;
                    _showPastePopUp = false;
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private string RebuildRtf(string content)
        {
            // Writes the string into a memory stream, passes that stream through
            // RtfConverter.RebuildRtf with the editor's default font family and size, and returns
            // the rebuilt RTF as text.
            using (var sourceStream = new MemoryStream())
            using (var writer = new StreamWriter(sourceStream))
            {
                writer.Write(content);
                writer.Flush();
                using (var reader = new StreamReader(RtfConverter.RebuildRtf(sourceStream, GetDefaultFontFamily(rtbContent), GetDefaultFontSize(rtbContent), false)))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        private void SetPastePopupPosition()
        {
            try
            {
                var popup = (Popup)rtbContentPasteCommandsPopup;
                popup.PlacementTarget = rtbContent;
                // Places the popup relative to rtbContent at the bottom edge of the character
                // after the selection end, 120 units to its right. For a character rect with Right
                // 200 and Bottom 40, the offsets become 320 and 40.
                popup.Placement = PlacementMode.RelativePoint;

                TextPointer selectionEnd = rtbContent.Selection.End;
                if (selectionEnd == null)
                    return;

                Rect characterRect = selectionEnd.GetCharacterRect(LogicalDirection.Forward);
                popup.HorizontalOffset = characterRect.Right + 120.0;
                popup.VerticalOffset = characterRect.Bottom;
            }
            catch
            {
                // ignored
            }
        }

        private void NewTableButton_SelectedDimensionChanged(TableDimension dimension, int tableWidth)
        {
            if (IsReadOnly)
                return;

            // Creation, insertion and cell filling form one undo unit.
            rtbContent.BeginChange();
            TrySetViewModelIsDirty();
            try
            {
                // The table is created with the chosen row and column counts and the given width,
                // and inserted at the caret.
                Table table = TableHelper.CreateTable(dimension.RowCount, dimension.ColumnCount, tableWidth);
                FlowDocumentHelper.InsertTable(GetCursorPosition(), table);
                // Gives every new cell a run in the default font, so typing in any cell starts
                // with that format.
                InitialFillTable(table);
                BringSelectionIntoView();
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                rtbContent.EndChange();
                rtbContent.Focus();
            }
        }

        private void InitialFillTable(Table table)
        {
            // Only the first row group is visited. Rows in any further row group get no initial
            // run here.
            foreach (TableRow row in table.RowGroups[0].Rows)
            {
                foreach (TableCell cell in row.Cells)
                {
                    FlowDocumentExtensions.EnsureFirstRunExists(rtbContent, GetDefaultFontFamily(rtbContent), GetDefaultFontSize(rtbContent), cell.ContentStart, cell.Blocks);
                }
            }
        }

        private void InsertImage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsReadOnly)
                return;

            HidePastePopup();
            TrySetViewModelIsDirty();
            try
            {
                // FilterIndex is 1-based, so 2 preselects the "All Pictures" entry of
                // GetInsertFileFilterString.
                var openFileDialog = new OpenFileDialog
                {
                    InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures),
                    RestoreDirectory = true,
                    Multiselect = false,
                    CheckFileExists = true,
                    CheckPathExists = true,
                    Title = LocalizationManager.Instance.Localize("RtfEditor_Dialog_Title_InsertImage", true, false, false) as string,
                    Filter = GetInsertFileFilterString(),
                    FilterIndex = 2
                };

                // The insert position is taken before the dialog opens.
                TextPointer insertPosition = GetCursorPosition();
                if (openFileDialog.ShowDialog().GetValueOrDefault())
                {
                    // The file is read fully into memory. CacheOption OnLoad makes the bitmap
                    // decode during EndInit, so the stream can be disposed as soon as the using
                    // block ends.
                    using (var imageStream = new MemoryStream(File.ReadAllBytes(openFileDialog.FileName)))
                    {
                        var bitmapImage = new BitmapImage();
                        bitmapImage.BeginInit();
                        bitmapImage.StreamSource = imageStream;
                        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                        bitmapImage.EndInit();
                        InsertBitmapImage(insertPosition, bitmapImage);
                    }
                }
            }
            catch (Exception ex)
            {
                // Load or insert errors are shown in a message box with the exception text. They
                // are not rethrown.
                MessageBox.Show(string.Format("InsertImageError: {0}", ex.Message), "Editor", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void InsertHyperlink_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsReadOnly)
                return;

            HidePastePopup();
            try
            {
                var hyperlinkDialog = new HyperlinkDialog();
                // The dialog starts with the selected text as its display text.
                hyperlinkDialog.DisplayText = rtbContent.Selection.Text;

                // When the selection lies in an existing hyperlink, the selection grows to the
                // whole link and the dialog is prefilled with its text and target, so the edit
                // replaces that link.
                Hyperlink existingHyperlink = TryFindHyperlinkInSelection(rtbContent.Selection);
                if (existingHyperlink != null)
                {
                    rtbContent.Selection.Select(existingHyperlink.ContentStart, existingHyperlink.ContentEnd);
                    hyperlinkDialog.DisplayText = rtbContent.Selection.Text;
                    hyperlinkDialog.InitDialog(existingHyperlink.NavigateUri);
                }

                try
                {
                    // A cancelled dialog, a null display text or a dialog that throws ends the
                    // command without changes.
                    if (!hyperlinkDialog.ShowDialog().GetValueOrDefault() || hyperlinkDialog.DisplayText == null)
                        return;
                }
                catch
                {
                    return;
                }

                rtbContent.BeginChange();
                try
                {
                    // Reads the selection's font properties. A mixed selection reports
                    // DependencyProperty.UnsetValue, and then the link falls back to Normal style,
                    // weight and stretch and to the toolbar's family and size.
                    object fontStyle = rtbContent.Selection.GetPropertyValue(Control.FontStyleProperty);
                    object fontWeight = rtbContent.Selection.GetPropertyValue(Control.FontWeightProperty);
                    object fontFamily = rtbContent.Selection.GetPropertyValue(Control.FontFamilyProperty);
                    object fontStretch = rtbContent.Selection.GetPropertyValue(Control.FontStretchProperty);
                    object fontSize = rtbContent.Selection.GetPropertyValue(Control.FontSizeProperty);

                    var hyperlink = new ElementHyperlink(rtbContent.Selection.Start, rtbContent.Selection.End)
                    {
                        FontStyle = fontStyle == null || fontStyle == DependencyProperty.UnsetValue ? FontStyles.Normal : (FontStyle)fontStyle,
                        FontWeight = fontWeight == null || fontWeight == DependencyProperty.UnsetValue ? FontWeights.Normal : (FontWeight)fontWeight,
                        FontFamily = fontFamily == null || fontFamily == DependencyProperty.UnsetValue ? (FontFamily)cbFontFamily.SelectedValue : (FontFamily)fontFamily,
                        FontStretch = fontStretch == null || fontStretch == DependencyProperty.UnsetValue ? FontStretches.Normal : (FontStretch)fontStretch,
                        FontSize = fontSize == null || fontSize == DependencyProperty.UnsetValue ? (double)FontSizeToPointConverter.Instance.Convert(cbFontSize.Text, typeof(double), null, null) : (double)fontSize
                    };
                    // Sets the link's visible text to the dialog's display text and routes its
                    // navigation requests to OnHyperlinkRequestNavigate.
                    hyperlink.SetInlineText(hyperlinkDialog.DisplayText);
                    hyperlink.RequestNavigate += RTFEditorHyperlinkRequestNavigate;

                    // Without a URL, the command returns here: the link element built above gets
                    // no NavigateUri, and the view model is not marked dirty.
                    if (hyperlinkDialog.Url == null)
                        return;

                    hyperlink.NavigateUri = hyperlinkDialog.Url;
                    TrySetViewModelIsDirty();
                }
                finally
                {
                    rtbContent.EndChange();
                    rtbContent.Focus();
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(new GeneralError("_MESSAGE_|RtfEditor_Exceptions_PasteHyperlinkFailed_ErrorMessage", ex.Message));
            }
        }

        private static Hyperlink TryFindHyperlinkInSelection(TextSelection textSelection)
        {
            if (textSelection == null)
                return null;

            // Walks forward from the selection start until it reaches a position inside a Run or a
            // Hyperlink, or the selection end.
            TextPointer position = textSelection.Start;
            while (position != textSelection.End && position != null)
            {
                if (position.Parent is Run || position.Parent is Hyperlink)
                    break;
                position = position.GetNextContextPosition(LogicalDirection.Forward);
            }

            // Climbs the TextElement parents of that position and returns the first Hyperlink it
            // meets. It returns null when none encloses the position.
            for (var element = position.Parent as TextElement; element != null; element = element.Parent as TextElement)
            {
                if (element is Hyperlink hyperlink)
                    return hyperlink;
            }

            return null;
        }

        private TextPointer GetCursorPosition()
        {
            // Returns the caret position with forward logical direction, so content inserted there
            // follows the caret.
            return rtbContent.CaretPosition.GetPositionAtOffset(0, LogicalDirection.Forward);
        }

        private void InsertBitmapImage(TextPointer tp, BitmapSource bitmapImage)
        {
            // The image is shrunk when needed and given resize handles before it is placed inline
            // at the given position.
            Image image = ShrinkImageToMaxDimension(bitmapImage);
            AddResizeAdorner(image);

            rtbContent.BeginChange();
            try
            {
                var container = new InlineUIContainer(image, tp);
                // Moves the caret behind the inserted image so typing continues after it, then
                // widens the page if the image is wider than the view.
                rtbContent.CaretPosition = container.ElementEnd;
                UpdatePageWidth();
            }
            finally
            {
                rtbContent.EndChange();
                rtbContent.Focus();
            }
        }

        private Image ShrinkImageToMaxDimension(BitmapSource imageBitmapSource)
        {
            BitmapSource bitmapSource = imageBitmapSource;
            int maxPixelDimension;
            double dpi;
            // The longer side sets the limit, together with the DPI of that axis.
            if (bitmapSource.PixelHeight > bitmapSource.PixelWidth)
            {
                maxPixelDimension = bitmapSource.PixelHeight;
                dpi = bitmapSource.DpiY;
            }
            else
            {
                maxPixelDimension = bitmapSource.PixelWidth;
                dpi = bitmapSource.DpiX;
            }

            // The limit is 11.69 times the DPI capped at 96. For a 2000x1000 pixel image at 96
            // dpi, scale = 11.69*96/2000 ≈ 0.561, giving about 1122x561 pixels. Images whose
            // longer side is within the limit keep their size.
            double scale = 11.69 * Math.Min(dpi, 96.0) / maxPixelDimension;
            if (scale < 1.0)
            {
                bitmapSource = new TransformedBitmap(bitmapSource, new ScaleTransform(scale, scale));
            }

            var image = new Image();
            // A shrunk image above 96 dpi has its width and height multiplied by dpi/96, for
            // example by 3.125 at 300 dpi. Unscaled images keep their own width and height.
            if (bitmapSource is TransformedBitmap && dpi > 96.0)
            {
                double dpiFactor = dpi / 96.0;
                image.Width = bitmapSource.Width * dpiFactor;
                image.Height = bitmapSource.Height * dpiFactor;
            }
            else
            {
                image.Width = bitmapSource.Width;
                image.Height = bitmapSource.Height;
            }
            image.Source = bitmapSource;
            return image;
        }

        private void AddResizeAdorner(Image image)
        {
            // The adorner is added on Loaded because the image has no adorner layer before it is
            // in the visual tree. Without a layer, no handles are added.
            image.Loaded += (sender, e) =>
            {
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(image);
                if (adornerLayer == null)
                    return;

                var resizingAdorner = new ResizingAdorner(image, TryFindResource("ThumbTemplate") as ControlTemplate);
                // Resizing an image recomputes the page width, so a widened image widens the page.
                resizingAdorner.OnSizeChanged += UpdatePageWidth;
                adornerLayer.Add(resizingAdorner);
            };
        }

        private void BringSelectionIntoView()
        {
            try
            {
                // Selects the range it already has, again. Exceptions are ignored.
                rtbContent.Selection.Select(rtbContent.Selection.Start, rtbContent.Selection.End);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private string GetInsertFileFilterString()
        {
            // Filter entries are separated by "|" in label and pattern pairs, and the order fixes
            // the FilterIndex values used by InsertImage_Executed.
            return string.Format("{0} {1}", "All Files", "(*.*)|*.*")
                   + string.Format("|{0} {1}", "All Pictures", "(*.bmp,*gif,*.jpg,*.jpeg,*.png,*.tif,*.tiff)|*.bmp;*gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff")
                   + "|JPEG File Interchange Format (*.jpg,*.jpeg)|*.jpg;*.jpeg"
                   + "|Windows-Bitmap (*.bmp)|*.bmp"
                   + "|GIF (Graphics Interchange Format) (*.gif)|*.gif"
                   + "|Tag-Grafik-Format (*.tif, *.tiff)|*.tif;*.tiff";
        }

        private void EnterParagraph_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsReadOnly)
                return;

            HidePastePopup();

            // Without keyboard focus on the box, Enter is swallowed and nothing is inserted.
            if (!rtbContent.IsKeyboardFocused)
            {
                e.Handled = true;
                return;
            }

            // Enter first tries to end a list, then to add a table row. Only when neither applies
            // does it delete any selection and insert a paragraph break.
            if (EndListAfterEnterParagraph())
                return;

            if (AddNewTableRowAfterEnterParagraph())
                return;

            // A non-empty selection is deleted first, so Enter replaces the selected text with a
            // break.
            if (!rtbContent.Selection.IsEmpty)
                EditingCommands.Delete.Execute(null, rtbContent);

            rtbContent.BeginChange();
            TrySetViewModelIsDirty();
            try
            {
                // Inserts a paragraph break at the caret and moves the caret to the start of the
                // new paragraph. The break and the dirty mark form one undo unit.
                TextElement currentElement = rtbContent.CaretPosition.Paragraph ?? rtbContent.CaretPosition.Parent as TextElement;
                if (currentElement != null)
                {
                    TextPointer newPosition = rtbContent.CaretPosition.InsertParagraphBreak();
                    rtbContent.Selection.Select(newPosition, newPosition);
                }
            }
            catch
            {
                // ignored
            }
            finally
            {
                rtbContent.EndChange();
                rtbContent.Focus();
            }
        }

        private bool EndListAfterEnterParagraph()
        {
            // Applies only to an empty selection touching exactly one run, with the caret at that
            // run's end.
            if (!rtbContent.Selection.IsEmpty || FlowDocumentExtensions.Runs(rtbContent.Selection, rtbContent.Document).Count != 1)
                return false;

            Run run = FlowDocumentExtensions.FirstRun(rtbContent.Selection);
            if (rtbContent.Selection.End.CompareTo(run.ContentEnd) != 0)
                return false;

            var listItem = UiHelper.FindAncestor<ListItem, FlowDocument>(run);
            if (listItem == null)
                return false;

            // In a bulleted (Disc) list the bullets are toggled off, and in a Decimal list the
            // numbering is toggled off; both return true so Enter adds no paragraph. Any other
            // marker style returns false and gives a normal break.
            switch (listItem.List.MarkerStyle)
            {
                case TextMarkerStyle.Disc:
                    EditingCommands.ToggleBullets.Execute(null, rtbContent);
                    return true;

                case TextMarkerStyle.Decimal:
                    EditingCommands.ToggleNumbering.Execute(null, rtbContent);
                    return true;
            }

            return false;
        }

        private bool AddNewTableRowAfterEnterParagraph()
        {
            // Applies only when the selection touches no paragraph and its start sits directly in
            // a TableRow, which is a row-level position outside any cell's content.
            if (FlowDocumentExtensions.Paragraphs(rtbContent.Selection, rtbContent.Document).Count != 0)
                return false;

            var tableRow = rtbContent.Selection.Start.Parent as TableRow;
            if (tableRow == null)
                return false;

            TextPointer selectionStart = rtbContent.Selection.Start;
            TextPointer selectionEnd = rtbContent.Selection.End;

            // Moves the caret into the row's last cell so AddRowBelow inserts after this row. The
            // new cells are filled, and the original selection is restored.
            TextPointer lastCellStart = tableRow.Cells.Last().ContentStart;
            rtbContent.Selection.Select(lastCellStart, lastCellStart);
            _tableHelper.AddRowBelow();
            InitialFillTable(_tableHelper.GetTableFromCurrentSelection());

            rtbContent.Selection.Select(selectionStart, selectionEnd);
            return true;
        }

        private void AddNewTableRowAfterTabKeyPressed()
        {
            TableCell tableCell = FlowDocumentExtensions.FirstTableCell(rtbContent.Selection);
            if (tableCell == null)
                return;

            var tableRow = UiHelper.FindAncestor<TableRow>(tableCell);
            var table = UiHelper.FindAncestor<Table>(tableRow);
            // Adds a row only when the Tab key is pressed in the last cell of the last row of the
            // first row group, by executing InsertRowBelow on the box.
            if (tableRow == table.RowGroups[0].Rows.Last() && tableRow.Cells.Last() == tableCell)
            {
                InsertRowBelow.Execute(null, rtbContent);
            }
        }

        private void TrySetViewModelIsDirty()
        {
            try
            {
                if (ViewModelReference == null)
                    return;

                // Only a ViewModel counts. Other reference types are ignored, and IsDirty is
                // written only when it is still false.
                var viewModel = ViewModelReference as ViewModel;
                if (viewModel != null && !viewModel.IsDirty)
                {
                    viewModel.IsDirty = true;
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void ResetCharacterFormatCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsReadOnly)
                return;

            HidePastePopup();
            // The reset and the dirty mark form one undo unit. The paragraph and all-formatting
            // resets below follow the same pattern.
            rtbContent.BeginChange();
            TrySetViewModelIsDirty();
            try
            {
                FlowDocumentHelper.ResetSelectedCharacterFormattings(rtbContent.Document, rtbContent.Selection);
            }
            catch
            {
                // ignored
            }
            finally
            {
                rtbContent.EndChange();
                rtbContent.Focus();
            }
        }

        private void ResetParagraphFormatCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsReadOnly)
                return;

            HidePastePopup();
            rtbContent.BeginChange();
            TrySetViewModelIsDirty();
            try
            {
                FlowDocumentHelper.ResetSelectedParagraphFormattings(rtbContent.Document, rtbContent.Selection);
            }
            catch
            {
                // ignored
            }
            finally
            {
                rtbContent.EndChange();
                rtbContent.Focus();
            }
        }

        private void ResetAllFormattingsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsReadOnly)
                return;

            HidePastePopup();
            rtbContent.BeginChange();
            TrySetViewModelIsDirty();
            try
            {
                FlowDocumentHelper.ResetSelectedFormattings(rtbContent.Document, rtbContent.Selection);
            }
            catch
            {
                // ignored
            }
            finally
            {
                rtbContent.EndChange();
                rtbContent.Focus();
            }
        }

        private void FontFamily_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the change while the toolbar is refreshed from the selection, and when the
            // selection was cleared.
            if (rtbContent == null || _dontApplyStyles || cbFontFamily.SelectedItem == null)
                return;

            HidePastePopup();
            rtbContent.BeginChange();
            TrySetViewModelIsDirty();
            try
            {
                FlowDocumentHelper.ApplyCharacterFormat(rtbContent.Selection, TextElement.FontFamilyProperty, cbFontFamily.SelectedItem);
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                rtbContent.EndChange();
                rtbContent.Focus();
            }
        }

        private void FontSize_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_dontApplyStyles || string.IsNullOrEmpty(cbFontSize.Text))
                return;

            HidePastePopup();

            // Text that is not a number, or below 1, applies nothing. For example, "0.5" and "abc"
            // are ignored.
            if (!double.TryParse(cbFontSize.Text, out double fontSize) || fontSize < 1.0)
                return;

            // Above the limit, the box text is rewritten to MaxFontSize before it is converted
            // below. Typing 2000 therefore applies 1638 points.
            if (fontSize > MaxFontSize)
            {
                cbFontSize.Text = MaxFontSize.ToString();
            }

            rtbContent.BeginChange();
            TrySetViewModelIsDirty();
            try
            {
                // Applies the size typed in points, converted into the document's unit, to the
                // selection as one undo unit.
                FlowDocumentHelper.ApplyCharacterFormat(rtbContent.Selection, TextElement.FontSizeProperty, FontSizeToPointConverter.Instance.Convert(cbFontSize.Text, typeof(double), null, null));
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                rtbContent.EndChange();
                rtbContent.Focus();
            }
        }

        private void ForegroundChanged(object sender, Brush newBrush)
        {
            // A null brush, such as after a mixed selection has cleared the picker, applies
            // nothing.
            if (_dontApplyStyles || newBrush == null)
                return;

            rtbContent.BeginChange();
            TrySetViewModelIsDirty();
            try
            {
                FlowDocumentHelper.ApplyCharacterFormat(rtbContent.Selection, TextElement.ForegroundProperty, newBrush);
            }
            finally
            {
                rtbContent.EndChange();
                rtbContent.Focus();
            }
        }

        private void RichTextEditor_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only unmodified keys count. Tab may add a table row, and Tab, Backspace and
                // Delete mark the model dirty.
                if (Keyboard.Modifiers == ModifierKeys.None)
                {
                    bool contentChanged = false;
                    switch (e.Key)
                    {
                        case Key.Tab:
                            AddNewTableRowAfterTabKeyPressed();
                            contentChanged = true;
                            break;

                        case Key.Back:
                        case Key.Delete:
                            contentChanged = true;
                            break;
                    }

                    if (contentChanged)
                        TrySetViewModelIsDirty();
                }

                // The popup is hidden first, because HidePastePopup also clears _showPastePopUp.
                // Then the flag is set again only for Ctrl+V, for Paste_Executed to read.
                HidePastePopup();
                _showPastePopUp = Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.V;
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void RichTextEditor_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                HidePastePopup();
                // Hides the paste popup and refreshes the toolbar once the mouse button is
                // released, completing the refresh skipped during drags.
                RecognizeSelectedCommonTextFormattingValues();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void Undo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsReadOnly)
                return;

            HidePastePopup();
            TrySetViewModelIsDirty();
            try
            {
                rtbContent.Undo();
                // Each undo raises an active redo limit by one.
                if (_previewRedoBreak != -1)
                    _previewRedoBreak++;
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void Redo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsReadOnly)
                return;

            HidePastePopup();
            TrySetViewModelIsDirty();
            try
            {
                // At a limit of 0 the redo is refused. A positive limit is decreased before
                // redoing, and -1 never blocks.
                if (_previewRedoBreak == 0)
                    return;

                if (_previewRedoBreak > 0)
                    _previewRedoBreak--;
                rtbContent.Redo();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void InsertColumnRight_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsReadOnly)
                return;

            HidePastePopup();
            TrySetViewModelIsDirty();
            try
            {
                _tableHelper.AddColumnRight();
                // After a column or row is added, every cell of the table is given a run again, so
                // the new cells start in the default font.
                InitialFillTable(_tableHelper.GetTableFromCurrentSelection());
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void InsertColumnLeft_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsReadOnly)
                return;

            HidePastePopup();
            TrySetViewModelIsDirty();
            try
            {
                _tableHelper.AddColumnLeft();
                InitialFillTable(_tableHelper.GetTableFromCurrentSelection());
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void InsertRowAbove_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsReadOnly)
                return;

            HidePastePopup();
            TrySetViewModelIsDirty();
            try
            {
                _tableHelper.AddRowAbove();
                InitialFillTable(_tableHelper.GetTableFromCurrentSelection());
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void InsertRowBelow_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsReadOnly)
                return;

            HidePastePopup();
            TrySetViewModelIsDirty();
            try
            {
                _tableHelper.AddRowBelow();
                InitialFillTable(_tableHelper.GetTableFromCurrentSelection());
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void RemoveRow_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsReadOnly)
                return;

            HidePastePopup();
            TrySetViewModelIsDirty();
            try
            {
                // Removal commands need no refill, since no new cells appear.
                _tableHelper.RemoveRows();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void RemoveColumn_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsReadOnly)
                return;

            HidePastePopup();
            TrySetViewModelIsDirty();
            try
            {
                _tableHelper.RemoveColumns();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void RemoveTable_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsReadOnly)
                return;

            HidePastePopup();
            TrySetViewModelIsDirty();
            try
            {
                _tableHelper.RemoveTable();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void RemoveCells_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsReadOnly)
                return;

            HidePastePopup();
            TrySetViewModelIsDirty();
            try
            {
                _tableHelper.RemoveSelectedCells();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void RtbContentContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (IsReadOnly)
                return;

            HidePastePopup();
            try
            {
                DependencyObject selectionParent = rtbContent.Selection.Start.Parent;
                // The selection counts as inside a table when its start's parent is a cell or
                // table, or has one as an ancestor.
                bool isInsideTable = selectionParent is TableCell
                                     || selectionParent is Table
                                     || UiHelper.FindAncestor<TableCell>(selectionParent) != null
                                     || UiHelper.FindAncestor<Table>(selectionParent) != null;

                // Refreshes the spelling suggestions, then shows the four table menu entries found
                // by these names only inside a table.
                AddSpellCheckSuggestions();
                UpdateMenuItemVisibility("_addRowsMenuItem", isInsideTable);
                UpdateMenuItemVisibility("_addColumnsMenuItem", isInsideTable);
                UpdateMenuItemVisibility("_RemoveMenuItem", isInsideTable);
                UpdateMenuItemVisibility("_tableCommandSeparator", isInsideTable);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void AddSpellCheckSuggestions()
        {
            // remove the suggestions of the previous call
            bool suggestionsRemoved = false;
            // Removes the suggestion items added by the previous opening, which sit at the top of
            // the menu. If any were removed, the separators and Ignore item after them are removed
            // too. Scanning stops at the first item that is not a suggestion.
            while (rtbContent.ContextMenu.Items.Count > 0)
            {
                var menuItem = rtbContent.ContextMenu.Items[0] as MenuItem;
                if (menuItem == null)
                {
                    if (suggestionsRemoved)
                    {
                        // two separators, the Ignore item and a closing separator follow the suggestions
                        for (int i = 0; i < 4 && rtbContent.ContextMenu.Items.Count > 0; i++)
                            rtbContent.ContextMenu.Items.RemoveAt(0);
                    }
                    break;
                }

                if (menuItem.Command != EditingCommands.CorrectSpellingError)
                    break;

                suggestionsRemoved = true;
                rtbContent.ContextMenu.Items.RemoveAt(0);
            }

            // Old suggestions are removed even when spell checking is off, so a disabled checker
            // leaves none behind.
            if (!rtbContent.SpellCheck.IsEnabled)
                return;

            int insertIndex = 0;
            // Suggestions come from the spelling error at the caret. No error, or an error without
            // suggestions, adds nothing.
            SpellingError spellingError = rtbContent.GetSpellingError(rtbContent.CaretPosition);
            if (spellingError == null || !spellingError.Suggestions.Any())
                return;

            // Suggestions are inserted at the top in the order the checker returns them, and each
            // one corrects the error with its own text.
            foreach (string suggestion in spellingError.Suggestions)
            {
                var suggestionItem = new MenuItem
                {
                    Header = suggestion,
                    Command = EditingCommands.CorrectSpellingError,
                    CommandParameter = suggestion,
                    CommandTarget = rtbContent
                };
                rtbContent.ContextMenu.Items.Insert(insertIndex, suggestionItem);
                insertIndex++;
            }

            // Two separators, the Ignore item and a closing separator follow the suggestions. This
            // is the four-item block the removal loop above expects.
            rtbContent.ContextMenu.Items.Insert(insertIndex, new Separator());
            insertIndex++;
            rtbContent.ContextMenu.Items.Insert(insertIndex, new Separator());
            insertIndex++;

            var ignoreItem = new MenuItem
            {
                Header = "Ignore",
                Command = EditingCommands.IgnoreSpellingError,
                CommandTarget = rtbContent
            };
            rtbContent.ContextMenu.Items.Insert(insertIndex, ignoreItem);
            insertIndex++;

            rtbContent.ContextMenu.Items.Insert(insertIndex, new Separator());
        }

        private void UpdateMenuItemVisibility(string name, bool isVisible)
        {
            // Finds the first menu entry with that name. An unknown name changes nothing.
            var element = rtbContent.ContextMenu.Items.OfType<FrameworkElement>().FirstOrDefault(item => item.Name == name);
            if (element != null)
            {
                element.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void IncreaseFontSize_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsReadOnly)
                return;

            HidePastePopup();
            TrySetViewModelIsDirty();
            try
            {
                // The step direction is passed as a flag. DecreaseFontSize_Executed below passes
                // false.
                ChangeFontSizeOfCurrentSelection(true);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void DecreaseFontSize_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsReadOnly)
                return;

            HidePastePopup();
            TrySetViewModelIsDirty();
            try
            {
                ChangeFontSizeOfCurrentSelection(false);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void ChangeFontSizeOfCurrentSelection(bool increase)
        {
            // With a non-empty selection, each run steps from its own size, so mixed sizes stay
            // mixed. Runs at 10 and 14 points become 11 and 16 when increased.
            if (!rtbContent.Selection.IsEmpty)
            {
                IList<Run> selectedRuns = FlowDocumentExtensions.Runs(rtbContent.Selection, rtbContent.Document);
                if (selectedRuns.Count == 0)
                    return;

                // the runs in between are selected completely
                for (int index = 1; index < selectedRuns.Count - 1; index++)
                {
                    double runFontSize = selectedRuns[index].FontSize;
                    selectedRuns[index].FontSize = increase ? GetNextIncreasedFontSize(runFontSize) : GetNextDecreasedFontSize(runFontSize);
                }

                // The first and last runs can be partly selected, so only their selected part is
                // changed. A single-run selection is handled by the first-run call alone.
                var firstRun = selectedRuns.First();
                ChangeFontSizeForPartialSelectedRun(firstRun, increase ? GetNextIncreasedFontSize(firstRun.FontSize) : GetNextDecreasedFontSize(firstRun.FontSize));

                if (selectedRuns.Count > 1)
                {
                    var lastRun = selectedRuns.Last();
                    ChangeFontSizeForPartialSelectedRun(lastRun, increase ? GetNextIncreasedFontSize(lastRun.FontSize) : GetNextDecreasedFontSize(lastRun.FontSize));
                }

                RecognizeSelectedCommonTextFormattingValues();
                return;
            }

            // An empty selection steps from the size shown in the toolbar, which is in points, and
            // applies the result to the empty selection.
            double currentFontSize = (double)FontSizeToPointConverter.Instance.Convert(cbFontSize.Text, typeof(double), null, null);
            FlowDocumentHelper.ApplyCharacterFormat(rtbContent.Selection, TextElement.FontSizeProperty, increase ? GetNextIncreasedFontSize(currentFontSize) : GetNextDecreasedFontSize(currentFontSize));
            RecognizeSelectedCommonTextFormattingValues();
        }

        private void ChangeFontSizeForPartialSelectedRun(Run run, double newFontSize)
        {
            TextPointer selectionStart = rtbContent.Selection.Start;
            TextPointer selectionEnd = rtbContent.Selection.End;
            TextPointer rangeStart = run.ContentStart;
            TextPointer rangeEnd = run.ContentEnd;

            // Clips the run's range to the selection, formats only that part, and then restores
            // the user's selection.
            if (!rtbContent.Selection.Contains(rangeStart))
                rangeStart = selectionStart;
            if (!rtbContent.Selection.Contains(rangeEnd))
                rangeEnd = selectionEnd;

            rtbContent.Selection.Select(rangeStart, rangeEnd);
            FlowDocumentHelper.ApplyCharacterFormat(rtbContent.Selection, TextElement.FontSizeProperty, newFontSize);
            rtbContent.Selection.Select(selectionStart, selectionEnd);
        }

        private double GetNextIncreasedFontSize(double currentFontSize)
        {
            // Works in points: adds one, then snaps up to the next predefined size. For example,
            // 12 becomes 13 and snaps to 14.
            double nextFontSize = PixelsToPoints(currentFontSize) + 1.0;
            double minimumSize = nextFontSize;
            int predefinedSize = FontSizes.FirstOrDefault(size => size >= minimumSize);

            // Snapping to the first size, 8, is skipped, so sizes below 8 step by one point. For
            // example, 5 becomes 6.
            if (predefinedSize != 0 && predefinedSize != FontSizes.First())
            {
                nextFontSize = predefinedSize;
            }
            else if (nextFontSize > FontSizes.Last())
            {
                // Above 72, the size rounds up to the next multiple of ten. For example, 72 gives
                // 73, then 80, and 85 gives 86, then 90.
                nextFontSize += 10.0 - nextFontSize % 10.0;
            }

            // The result is capped at MaxFontSize before it is converted back to the document's
            // unit.
            return PointsToPixels(Math.Min(nextFontSize, MaxFontSize));
        }

        private double GetNextDecreasedFontSize(double currentFontSize)
        {
            // Subtracts one point and snaps down to the largest predefined size not above it. For
            // example, 14 becomes 13 and snaps to 12.
            double nextFontSize = PixelsToPoints(currentFontSize) - 1.0;
            double maximumSize = nextFontSize;
            int predefinedSize = FontSizes.LastOrDefault(size => size <= maximumSize);

            // Snapping to the last size, 72, is skipped. Above 72, the size rounds down to a
            // multiple of ten but not below 72. For example, 80 gives 79, then 70, kept at 72, and
            // 90 gives 89, then 80.
            if (predefinedSize != 0 && predefinedSize != FontSizes.Last())
            {
                nextFontSize = predefinedSize;
            }
            else if (nextFontSize > FontSizes.Last())
            {
                nextFontSize -= nextFontSize % 10.0;
                if (nextFontSize < FontSizes.Last())
                    nextFontSize = FontSizes.Last();
            }

            nextFontSize = PointsToPixels(nextFontSize);
            // When the converted size is not positive, the current size is returned unchanged.
            return nextFontSize > 0.0 ? nextFontSize : currentFontSize;
        }

        private double PixelsToPoints(double pixels)
        {
            // Converts a document font size into points. PointsToPixels below is the inverse
            // conversion.
            return (double)FontSizeToPointConverter.Instance.ConvertBack(pixels, typeof(double), null, null);
        }

        private double PointsToPixels(double points)
        {
            return (double)FontSizeToPointConverter.Instance.Convert(points, typeof(double), null, null);
        }

        private void ToggleBold_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsReadOnly)
                return;

            HidePastePopup();
            try
            {
                // During a toolbar refresh, toggle commands do nothing.
                if (_dontApplyStyles)
                    return;

                TrySetViewModelIsDirty();
                // Flips the cached state, which also updates the button, and applies bold or
                // normal weight to the whole selection. The italic toggle below works the same
                // way.
                IsCurrentSelectionBold = !IsCurrentSelectionBold;
                FlowDocumentHelper.ApplyCharacterFormat(rtbContent.Selection, TextElement.FontWeightProperty, IsCurrentSelectionBold ? FontWeights.Bold : FontWeights.Normal);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void ToggleItalic_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsReadOnly)
                return;

            HidePastePopup();
            try
            {
                if (_dontApplyStyles)
                    return;

                TrySetViewModelIsDirty();
                IsCurrentSelectionItalic = !IsCurrentSelectionItalic;
                FlowDocumentHelper.ApplyCharacterFormat(rtbContent.Selection, TextElement.FontStyleProperty, IsCurrentSelectionItalic ? FontStyles.Italic : FontStyles.Normal);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void ToggleUnderlined_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsReadOnly)
                return;

            HidePastePopup();
            try
            {
                if (_dontApplyStyles)
                    return;

                TrySetViewModelIsDirty();
                IsCurrentSelectionUnderlined = !IsCurrentSelectionUnderlined;
                // Underline and strike-through share the TextDecorations property, so both are
                // rebuilt from the two flags. Toggling one keeps the other.
                FlowDocumentHelper.ApplyCharacterFormat(rtbContent.Selection, TextBlock.TextDecorationsProperty, GetTextDecorations());
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void ToggleStrikeThrough_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsReadOnly)
                return;

            HidePastePopup();
            try
            {
                if (_dontApplyStyles)
                    return;

                TrySetViewModelIsDirty();
                IsCurrentSelectionStrikeThrough = !IsCurrentSelectionStrikeThrough;
                FlowDocumentHelper.ApplyCharacterFormat(rtbContent.Selection, TextBlock.TextDecorationsProperty, GetTextDecorations());
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private TextDecorationCollection GetTextDecorations()
        {
            // Returns an empty collection when neither flag is set, which removes both
            // decorations.
            var textDecorations = new TextDecorationCollection();
            if (IsCurrentSelectionUnderlined)
                textDecorations.Add(TextDecorations.Underline);
            if (IsCurrentSelectionStrikeThrough)
                textDecorations.Add(TextDecorations.Strikethrough);
            return textDecorations;
        }

        private void RtbContentTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Changes before the box has loaded are ignored, including those from the initial
                // document setup.
                if (rtbContent.IsLoaded)
                {
                    if (!IsRichTextBoxInitializing)
                    {
                        // Keeps a formatted first run in the document after edits such as deleting
                        // all text, except while the box is initializing.
                        FlowDocumentExtensions.EnsureFirstRunExists(rtbContent, GetDefaultFontFamily(rtbContent), GetDefaultFontSize(rtbContent), rtbContent.Document.ContentStart, rtbContent.Document.Blocks);
                    }

                    // Every change recomputes the page width and hides the paste popup.
                    UpdatePageWidth();
                    HidePastePopup();

                    // Stop followed by Start restarts the full interval, so the tick waits for a
                    // pause in edits.
                    _updateFormattedTextTimer.Stop();
                    _updateFormattedTextTimer.Start();
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void OnUpdateFormattedTextTimerTickElapsed(object sender, EventArgs e)
        {
            // Stopping makes the timer fire once per pause.
            _updateFormattedTextTimer.Stop();

            ConditionallyUpdateContentDependencyProperties();

            UpdateUnformattedText();
        }

        private void ConditionallyUpdateContentDependencyProperties()
        {
            // Writes back only when the editor is not already writing the properties and no
            // FormattedText load has disabled write-back.
            if (!_formattedTextValueSetInternally && _updateContentDependencyPropertiesOnTextChanged)
                UpdateContentDependencyProperties();
        }

        public void UpdateContentDependencyProperties()
        {
            // Reads both forms first. The flag then marks the writes below as internal, so the
            // property callbacks do not load them back into the document.
            string available_plainText = PlainText;
            string available_formattedText = FormattedText;

            // The previous flag value is restored, not cleared, so a nested call leaves an outer
            // caller's flag intact.
            bool _swapFlag = _formattedTextValueSetInternally;

            _formattedTextValueSetInternally = true;

            // Properties are written only when they differ, which avoids change notifications for
            // identical text.
            if (PlainTextValue != available_plainText)
                PlainTextValue = available_plainText;

            if (FormattedTextValue != available_formattedText)
            {
                FormattedTextValue = available_formattedText;
            }
            _formattedTextValueSetInternally = _swapFlag;
        }

        private void UpdateUnformattedText()
        {
            if (!RequestsValidation)
                return;

            // Skipped while the box initializes and while a FormattedTextValue load is pending.
            if (IsRichTextBoxInitializing)
                return;

            if (_isSettingFormattedTextValue)
                return;

            try
            {
                var contentRange = new TextRange(rtbContent.Document.ContentStart, rtbContent.Document.ContentEnd);

                // Trims leading and trailing CR, LF, spaces and tabs. For example, "\r\n Hi \r\n"
                // becomes "Hi".
                UnformattedText = contentRange.Text.Trim('\r', '\n', ' ', '\t');

                // Pushes the new text to the binding source at once, whatever the binding's own
                // update trigger is.
                var expression = this.GetBindingExpression(UnformattedTextProperty);
                expression?.UpdateSource();
            }
            catch
            {
                // Ignore
            }
        }

        private void UpdatePageWidth()
        {
            const double exceptionHintWidth = 22.0;
            var getValidationErrorWidth = HasValidationError ? exceptionHintWidth : 0.0;
            // The available width is the box width minus 6, and minus 22 more while a validation
            // error is shown. For example, 500 wide with an error gives 472.
            var contentWidth = rtbContent.ActualWidth - 6.0 - getValidationErrorWidth;

            double highestTableWidth = rtbContent.Document.GetHighestTableOrImageWidth();

            // The page is as wide as the wider of the available width and the widest table or
            // image. A 600-wide table in that 472-wide box gives a page width of 600.
            rtbContent.Document.PageWidth = Math.Max(highestTableWidth, contentWidth);
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            base.OnContextMenuOpening(e);

            // Counts the menu as open only when no handler marked the opening as handled.
            _isContextMenuOpen = !e.Handled;
        }

        protected override void OnContextMenuClosing(ContextMenuEventArgs e)
        {
            base.OnContextMenuClosing(e);

            _isContextMenuOpen = false;
        }

        #endregion Private Methods

        #region Public Events

        public event PropertyChangedEventHandler PropertyChanged;

        protected void FirePropertyChanged(String changedPropertyName)
        {
            // Raise PropertyChanged-Event
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(changedPropertyName));
        }

        #endregion Public Events

        #region Public Methods

        public void InsertTextBeforeCurrentParagraph(string text)
        {
            if (rtbContent != null)
            {
                var paragraph = rtbContent.Selection.Start.Paragraph;
                // The new paragraph ends with CR LF when it goes before an existing paragraph.
                // When the selection is not in a paragraph, the text is appended at the document
                // end without it.
                var content = text + (paragraph == null ? String.Empty : "\r\n");

                rtbContent.BeginChange();
                try
                {
                    // The inserted paragraph's first inline gets the default font format. The
                    // insertion and the caret move form one undo unit.
                    var paragraphToBeInserted = new Paragraph(new Run(content));
                    FlowDocumentExtensions.SetDefaultTextFormat(this.GetDefaultFontFamily(this.rtbContent), this.GetDefaultFontSize(this.rtbContent), paragraphToBeInserted.Inlines.FirstInline);
                    if (paragraph != null)
                    {
                        FlowDocumentHelper.GetParentBlockCollection(paragraph).InsertBefore(paragraph, paragraphToBeInserted);
                    }
                    else
                    {
                        rtbContent.Document.Blocks.Add(paragraphToBeInserted);
                    }

                    rtbContent.Selection.Select(paragraphToBeInserted.ContentStart, paragraphToBeInserted.ContentEnd);

                    // After the insertion, the original paragraph's previous block is the new
                    // paragraph, so the caret ends after the inserted text. When there was no
                    // paragraph, it ends at the document end.
                    Block nextBlockToMove = null;
                    if (paragraph != null)
                        nextBlockToMove = paragraph.PreviousBlock;
                    if (nextBlockToMove == null)
                    {
                        rtbContent.Selection.Select(rtbContent.Document.ContentEnd, rtbContent.Document.ContentEnd);
                    }
                    else
                    {
                        rtbContent.Selection.Select(nextBlockToMove.ContentEnd, nextBlockToMove.ContentEnd);
                    }
                }
                finally
                {
                    rtbContent.EndChange();
                    rtbContent.Focus();
                }
            }
        }

        private void PasteCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Paste is offered whenever the clipboard holds an image or any text.
            e.CanExecute = Clipboard.ContainsImage() || Clipboard.ContainsText();
        }

        private void MarkContentAsChanged(object sender, RoutedEventArgs e)
        {
            TrySetViewModelIsDirty();
        }

        private void RtbContent_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdatePageWidth();
        }

        private void RTFEditorHyperlinkRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            OnHyperlinkRequestNavigate?.Invoke(sender, e);
        }

        internal TableHelper TableHelper => _tableHelper;

        private void _btnToogleSpellCheck_OnClick(object sender, RoutedEventArgs e)
        {
            rtbContent.Focus();
            // Focuses the box, then enables spell checking only when the toggle is checked. An
            // indeterminate (null) state counts as off.
            rtbContent.SpellCheck.IsEnabled = _btnToogleSpellCheck.IsChecked.HasValue && _btnToogleSpellCheck.IsChecked.Value;
        }

        private void UpdateLanguage()
        {
        }

        private void List_Loaded(object sender, RoutedEventArgs e)
        {
            var list = sender as List;

            // Removes the top and bottom margins of the list and of every block in its items,
            // keeping the left and right margins.
            list.Margin = new Thickness(list.Margin.Left, 0, list.Margin.Right, 0);
            foreach (ListItem listItem in list.ListItems)
            {
                foreach (Block block in listItem.Blocks)
                {
                    block.Margin = new Thickness(block.Margin.Left, 0, block.Margin.Right, 0);
                }
            }

            // Marker styles are only reassigned after the user has used a list or indentation
            // command, as recorded by RtbCommandExecuted.
            if (list == null || !_identationChangedByUser)
                return;

            const int maxDeciamlNumberCount = 3;
            const int maxAlphabeticCount = 2;

            int listCount = 0;
            int decimalCount = 0;
            bool alphabeticMarkersEnabled = false;
            // Only lists marked Decimal, LowerLatin or LowerRoman are restyled. Other marker
            // styles return here unchanged.
            bool alphabeticList = (list.MarkerStyle == TextMarkerStyle.Decimal || list.MarkerStyle == TextMarkerStyle.LowerLatin || list.MarkerStyle == TextMarkerStyle.LowerRoman);

            if (!alphabeticList)
                return;

            // Walks from the list itself up through its ancestors. ListItem ancestors give the
            // nesting depth, and a run of three Decimal lists, counting this one, stops the
            // restyling.
            for (var ancestor = list as FrameworkContentElement; ancestor != null; ancestor = ancestor.Parent as FrameworkContentElement)
            {
                if (ancestor is ListItem)
                {
                    listCount++;
                }
                else if (!alphabeticMarkersEnabled)
                {
                    if (ancestor is List)
                    {
                        // A Decimal list adds to the count, and any other List resets it. For
                        // example, a Decimal list inside two Decimal lists keeps its style.
                        if (((List)ancestor).MarkerStyle == TextMarkerStyle.Decimal)
                            decimalCount++;
                        else
                            decimalCount = 0;
                    }

                    if (decimalCount >= maxDeciamlNumberCount)
                        alphabeticMarkersEnabled = true;
                }
            }

            if (alphabeticMarkersEnabled)
                return;

            // The depth cycles the markers: depth 0 gets Decimal, depth 1 LowerLatin, depth 2
            // LowerRoman, and depth 3 Decimal again.
            switch (listCount % 3)
            {
                case 0:
                    list.MarkerStyle = alphabeticList ? TextMarkerStyle.Decimal : TextMarkerStyle.Disc;
                    break;

                case 1:
                    list.MarkerStyle = alphabeticList ? TextMarkerStyle.LowerLatin : TextMarkerStyle.Circle;
                    break;

                case 2:
                    list.MarkerStyle = alphabeticList ? TextMarkerStyle.LowerRoman : TextMarkerStyle.Box;
                    break;
            }
        }

        /// <summary>
        /// Set by RtbCommandExecuted after bullet, numbering or indentation commands, and read by
        /// List_Loaded.
        /// </summary>
        private bool _identationChangedByUser;

        private void RtbCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (!(sender is RichTextBox) || !(e.Command is RoutedUICommand))
                return;

            string command = ((RoutedUICommand)e.Command).Name;
            // Command names are compared as plain strings for the four list and indentation
            // editing commands.
            if (command == "ToggleBullets" || command == "ToggleNumbering" || command == "IncreaseIndentation" || command == "DecreaseIndentation")
            {
                _identationChangedByUser = true;
            }
        }

        private void InsertTextSnippet_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                HidePastePopup();

                EntityId stereoTypeId = TextBoxSnippetContextMenuAttachedBehavior.GetStereoTypeId(rtbContent);
                EntityId stereoTypeContextEntityId = TextBoxSnippetContextMenuAttachedBehavior.GetStereoTypeContextEntityId(rtbContent);
                List<TextSnippetViewModel> textSnippets = TextBoxSnippetContextMenuAttachedBehavior.GetTextSnippets(rtbContent);

                // Snippets are inserted only when the box has both stereotype ids and a snippet
                // list attached.
                if (!Equals(stereoTypeId, null) && !Equals(stereoTypeContextEntityId, null) && textSnippets != null)
                {
                    var textSnippetViewModel = e.Parameter as TextSnippetViewModel;

                    // A snippet passed as the command parameter is used directly. Without one, a
                    // selection dialog is shown, and cancelling it inserts nothing.
                    if (textSnippetViewModel == null)
                    {
                        SelectTextSnippetDialogModel selectTextSnippetDialogModel = TextSnippetService.QuerySelectTextSnippetDialog(stereoTypeId, stereoTypeContextEntityId, textSnippets);
                        if (ViewModelService.ViewService.ShowDialog(selectTextSnippetDialogModel, null))
                        {
                            textSnippetViewModel = selectTextSnippetDialogModel.SelectedTextSnippet;
                        }
                    }

                    if (textSnippetViewModel != null)
                    {
                        // Depending on InsertTextSnippetName, inserts either the snippet's
                        // placeholder by name or its text with placeholders resolved for the
                        // context entity.
                        if (InsertTextSnippetName)
                        {
                            InsertTextSnippetContent(TextSnippetService.GetTextSnippetPlaceholder(textSnippetViewModel.Name));
                        }
                        else
                        {
                            InsertTextSnippetContent(TextSnippetService.ResolveTextSnippetPlaceholders(stereoTypeContextEntityId, stereoTypeId, textSnippetViewModel, false));
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void InsertTextSnippetContent(string content)
        {
            // Empty content, or a read-only editor, inserts nothing.
            if (IsReadOnly || string.IsNullOrEmpty(content))
            {
                return;
            }

            rtbContent.BeginChange();
            TrySetViewModelIsDirty();
            try
            {
                // The content replaces the selection as plain text, with the caret moved after it,
                // as one undo unit.
                rtbContent.Selection.Text = content;
                rtbContent.CaretPosition = rtbContent.Selection.End;
                BringSelectionIntoView();
            }
            catch (Exception)
            {
                // ignore
            }
            finally
            {
                rtbContent.EndChange();
                rtbContent.Focus();
            }
        }

        private void TextSnippetsChanged_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (sender is DependencyObject)
            {
                // Recomputes AreTextSnippetsAvailable after the attached snippet list changes.
                SetAreTextSnippetsAvailable(this);
            }
        }

        private void rtbContentPasteAsText_Click(object sender, RoutedEventArgs e)
        {
            // The popup's "paste as text" first undoes the paste just made and then inserts the
            // clipboard text. The PastePlainText command below inserts without undoing.
            PastePlainTextInCurrentSelection(true);
        }

        private void rtbContent_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The first scroll after the popup opened moves it along with the content. Any later
            // scroll closes it.
            if (_updatePastePopUpPositionAfterScroll && rtbContentPasteCommandsPopup.IsOpen)
            {
                _updatePastePopUpPositionAfterScroll = false;
                SetPastePopupPosition();
                return;
            }

            HidePastePopup();
        }

        private void PastePlainText_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            PastePlainTextInCurrentSelection(false);
        }

        private void PastePlainTextInCurrentSelection(bool withUndo)
        {
            // Records whether BeginChange ran, so EndChange is only called for a change that was
            // begun.
            bool changeBegun = false;
            try
            {
                if (IsReadOnly)
                {
                    return;
                }

                // Undoes the formatted paste, when anything can be undone, before the plain text
                // replaces the selection.
                if (withUndo && rtbContent.CanUndo)
                {
                    rtbContent.Undo();
                }

                rtbContent.BeginChange();
                changeBegun = true;
                TrySetViewModelIsDirty();

                // The clipboard's text replaces the selection without formatting, and the caret
                // moves after it.
                this.rtbContent.Selection.Text = System.Windows.Clipboard.GetText();

                this.rtbContent.CaretPosition = this.rtbContent.Selection.End;

                BringSelectionIntoView();
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                if (changeBegun)
                    rtbContent.EndChange();
                rtbContent.Focus();
                HidePastePopup();
            }
        }

        private void HidePastePopup()
        {
            // Clears both popup flags, but only when the popup is open. With the popup closed, the
            // flags stay as they are.
            if (!rtbContentPasteCommandsPopup.IsOpen)
            {
                return;
            }
            rtbContentPasteCommandsPopup.IsOpen = false;
            _showPastePopUp = false;
            _updatePastePopUpPositionAfterScroll = false;
        }

        private void RichTextEditor_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse press on the control closes the paste popup.
            HidePastePopup();
        }

        #region SpeechRecognition

        /// <summary>
        /// This event is fired when the rich text box loses the focus in order to stop
        /// a running speech recognition.
        /// </summary>
        private void RichTextEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Losing focus stops a running recognition through the service and clears the
                // in-progress flag first.
                HidePastePopup();
                // Try to stop the Speech Recognition if running...
                if (RecognitionInProgress)
                {
                    RecognitionInProgress = false;
                    SpeechRecognitionService.StopSpeechRecognition();
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// This method is the event handler for recognized speech event.
        /// </summary>
        private void RecognizedHandler(object sender, SpeechRecognitionEventArgs e)
        {
            try
            {
                // Non-blank results are inserted at the caret, with a space in front when needed.
                string result = e.Result.Text;
                if (!string.IsNullOrWhiteSpace(result))
                {
                    InsertTextIntoRichTextBox(result, true);
                }

                // Once recognition has ended, this handler unsubscribes after processing the
                // result it was given.
                if (!RecognitionInProgress)
                    SpeechRecognitionService.SpeechRecognitionResultEvent -= RecognizedHandler;
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// This method is the event handler for the start speech recognition button.
        ///
        /// It tries to start the speech recognition service. Furthermore it subscribes
        /// a method for hiding the Stop-Button in here
        /// and for handling of the replied result in here.
        /// </summary>
        private void Start_Recognition_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                rtbContent.Focus();

                // Only the configured provider name "Microsoft Azure" starts recognition. Any
                // other setting reports a localized error.
                if (ApplicationService.ApplicationSettings.SpeechToTextSettings.ServiceProvider == "Microsoft Azure")
                {
                    // Notifies subscribers that registered earlier, which clears their in-progress
                    // flags, and then adds this editor's HideStopButton.
                    SpeechRecognitionService.DisableButtonEvent?.Invoke();
                    SpeechRecognitionService.DisableButtonEvent += HideStopButton;

                    // first - unsubscribe all other subscriptions
                    if (_speechRecognitionEditor != null)
                        SpeechRecognitionService.SpeechRecognitionResultEvent -= _speechRecognitionEditor.RecognizedHandler;
                    // Removes the previous editor's handler and this editor's own before
                    // subscribing, so at most one handler per start receives results and never
                    // twice.
                    SpeechRecognitionService.SpeechRecognitionResultEvent -= RecognizedHandler;
                    SpeechRecognitionService.SpeechRecognitionResultEvent += RecognizedHandler;
                    _speechRecognitionEditor = this;

                    // The in-progress flag takes the service's start result, so a failed start
                    // leaves the stop button hidden.
                    RecognitionInProgress = SpeechRecognitionService.AzureRecognition();
                }
                else
                {
                    OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.Localize("RtfEditor_InvalidProviderError").ToString());
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Stops the Speech Recognition after the user has clicked the Stop button.
        /// </summary>
        private void Stop_Recognition_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                rtbContent.Focus();
                // Clears the in-progress flag before asking the service to stop.
                HideStopButton();

                SpeechRecognitionService.StopSpeechRecognition();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Hides the Stop Button, when recognition is not running
        /// </summary>
        private void HideStopButton()
        {
            // Clearing RecognitionInProgress raises PropertyChanged, which is what the stop
            // button's visibility can follow.
            RecognitionInProgress = false;
        }

        private void InsertTextIntoRichTextBox(string text, bool ensureLeadingSpace)
        {
            // Runs synchronously on the editor's dispatcher, so the box is changed from its own
            // thread whichever thread raises the result event.
            Dispatcher.Invoke(new Action(() =>
            {
                // Prefixes a space unless whitespace already precedes the caret. For example,
                // after "Hello" the result "world" is inserted as " world".
                if (ensureLeadingSpace && !IsWhiteSpaceBeforeSelection())
                {
                    text = @" " + text;
                }
                // The text replaces the selection, the caret moves after it, and the model is
                // marked dirty.
                rtbContent.Selection.Text = text;
                rtbContent.CaretPosition = rtbContent.Selection.End;
                TrySetViewModelIsDirty();
            }));
        }

        /// <summary>
        /// Determines whether the character before the caret position is a whitespace character.
        /// </summary>
        /// <returns>True if the character before the caret position is a whitespace character; False otherwise.</returns>
        private bool IsWhiteSpaceBeforeSelection()
        {
            try
            {
                var currentPosition = rtbContent.CaretPosition;
                // With no caret, or no earlier insertion position as at the document start, the
                // method reports whitespace, so no leading space is added.
                if (currentPosition == null)
                {
                    return true;
                }

                var previousPosition = currentPosition.GetNextInsertionPosition(LogicalDirection.Backward);

                if (previousPosition == null)
                {
                    return true;
                }

                TextRange previousText = new TextRange(previousPosition, currentPosition);

                if (previousText == null)
                {
                    return true;
                }

                var previousString = previousText.Text;

                if (string.IsNullOrEmpty(previousString))
                {
                    // An empty preceding range, or an exception, reports no whitespace, so a space
                    // is added.
                    return false;
                }

                if (char.IsWhiteSpace(previousString.Last()))
                {
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        //Unsubscribe from speech recording events
        private void RichTextEditor_Unloaded(object sender, RoutedEventArgs e)
        {
            var serviceProvider = ApplicationService.ApplicationSettings.SpeechToTextSettings.ServiceProvider;
            var isFeatureActivated = ApplicationService.ApplicationSettings.SpeechToTextSettings.IsFeatureActivated;

            // Unsubscribes only when the speech feature is activated in the settings.
            if (isFeatureActivated)
                UnsubscribeFromSpeechRecognitionResultEvent();
        }

        private void UnsubscribeFromSpeechRecognitionResultEvent()
        {
            try
            {
                // Removes this editor's result handler, and clears the shared editor reference
                // only if it points to this editor.
                SpeechRecognitionService.SpeechRecognitionResultEvent -= RecognizedHandler;
                if (_speechRecognitionEditor == this)
                    _speechRecognitionEditor = null;
            }
            catch (Exception)
            {
                // ignored
            }
        }
        #endregion SpeechRecognition

        private string GetDefaultFontFamily(RichTextBox richTextBox)
        {
            // Looks up the default font for the snippet context entity attached to the box.
            // GetDefaultFontSize below makes its own separate lookup.
            DefaultFontService.GetDefaultFontFamilyAndSize(TextBoxSnippetContextMenuAttachedBehavior.GetStereoTypeContextEntityId(richTextBox), out string defaultFontFamilyName, out var defaultFontSize);
            return defaultFontFamilyName;
        }

        private double GetDefaultFontSize(RichTextBox richTextBox)
        {
            DefaultFontService.GetDefaultFontFamilyAndSize(TextBoxSnippetContextMenuAttachedBehavior.GetStereoTypeContextEntityId(richTextBox), out var defaultFontFamilyName, out var defaultFontSize);
            return defaultFontSize;
        }

        private static void OnHasValidationErrorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var rtfEditorControl = d as RichTextEditor;
            if (rtfEditorControl == null)
                return;

            // Recomputes the page width for the new validation state, since a shown error takes 22
            // units of width.
            rtfEditorControl.UpdatePageWidth();
        }

        #endregion Public Methods
    }
}
