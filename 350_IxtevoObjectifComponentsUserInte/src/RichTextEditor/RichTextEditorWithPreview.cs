/*
 * Wraps a rich text editor that starts in a preview state and switches to editing by setting
 * IsInEditMode. Depending on UseDoubleClickToEdit when the template is applied, either a mouse
 * press or a double-click turns edit mode on, and Space or F2 does so from the keyboard;
 * IsReadOnly blocks all three. After loading, LoadingRtfFailed is bound two-way to the
 * PreviewRichTextEditor found in the visual tree, and changes to UnformattedText are pushed to
 * their binding source. Hyperlink navigation goes to subscribers of OnHyperlinkRequestNavigate,
 * and to the system default handler when there are none.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Infragistics.Windows.Editors;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor
{
    /// <summary>
    /// Rich Text Editor for read-only or if <see cref="UseDoubleClickToEdit"/> is true, or clicking on the text box.
    /// </summary>
    public partial class RichTextEditorWithPreview : INotifyPropertyChanged
    {
        #region DependencyProperties

        #region Datatype Dependency Properties

        /// <summary>
        /// AddOwner reuses RichTextEditor's property identifier, so both types share the same
        /// ViewModelReference property, with a default of null here.
        /// </summary>
        public static readonly DependencyProperty ViewModelReferenceProperty = RichTextEditor.ViewModelReferenceProperty.AddOwner(typeof(RichTextEditorWithPreview), new PropertyMetadata(null));
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(RichTextEditorWithPreview), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty IsToolbarExpandedProperty = DependencyProperty.Register("IsToolbarExpanded", typeof(bool), typeof(RichTextEditorWithPreview), new PropertyMetadata(true));
        public static readonly DependencyProperty IsResizableProperty = DependencyProperty.Register("IsResizable", typeof(bool), typeof(RichTextEditorWithPreview), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty ReadOnlyScrollBarVisibilityProperty = DependencyProperty.Register("ReadOnlyScrollBarVisibility", typeof(ScrollBarVisibility), typeof(RichTextEditorWithPreview), new FrameworkPropertyMetadata(ScrollBarVisibility.Auto));
        /// <summary>
        /// The default brush is created once in the metadata and is shared by every instance that
        /// does not set its own.
        /// </summary>
        public static readonly DependencyProperty ReadOnlyBackgroundProperty = DependencyProperty.Register("ReadOnlyBackground", typeof(Brush), typeof(RichTextEditorWithPreview), new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffededed"))));
        public static readonly DependencyProperty ReadOnlyBorderThicknessProperty = DependencyProperty.Register("ReadOnlyBorderThickness", typeof(Thickness), typeof(RichTextEditorWithPreview), new FrameworkPropertyMetadata(new Thickness(1)));
        public static readonly DependencyProperty ToolbarButtonPositionProperty = DependencyProperty.Register("ToolbarButtonPosition", typeof(ToolbarButtonPosition), typeof(RichTextEditorWithPreview), new UIPropertyMetadata(Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor.ToolbarButtonPosition.Top));
        public static readonly DependencyProperty IsToolbarVisibleProperty = DependencyProperty.Register("IsToolbarVisible", typeof(bool), typeof(RichTextEditorWithPreview), new FrameworkPropertyMetadata(true));
        public static readonly DependencyProperty UseDoubleClickToEditProperty = DependencyProperty.Register("UseDoubleClickToEdit", typeof(bool), typeof(RichTextEditorWithPreview), new PropertyMetadata(false));
        /// <summary>
        /// Edit-mode switch set by the mouse and key handlers below; it starts false, so the
        /// control opens in preview.
        /// </summary>
        public static readonly DependencyProperty IsInEditModeProperty = DependencyProperty.Register("IsInEditMode", typeof(bool), typeof(RichTextEditorWithPreview), new PropertyMetadata(false));
        public static readonly DependencyProperty ContextStereoTypeIdProperty = DependencyProperty.Register("ContextStereoTypeId", typeof(EntityId), typeof(RichTextEditorWithPreview), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty ContextEntityIdProperty = DependencyProperty.Register("ContextEntityId", typeof(EntityId), typeof(RichTextEditorWithPreview), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty InsertTextSnippetNameProperty = DependencyProperty.Register("InsertTextSnippetName", typeof(bool), typeof(RichTextEditorWithPreview), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// Starts as an empty string, unlike UnformattedText, which starts as null.
        /// </summary>
        public static readonly DependencyProperty FormattedTextValueProperty = DependencyProperty.Register("FormattedTextValue", typeof(string), typeof(RichTextEditorWithPreview), new FrameworkPropertyMetadata(string.Empty));
        /// <summary>
        /// Filled from the preview editor through the two-way binding created in the Loaded
        /// handler.
        /// </summary>
        public static readonly DependencyProperty LoadingRtfFailedProperty = DependencyProperty.Register("LoadingRtfFailed", typeof(bool), typeof(RichTextEditorWithPreview), new UIPropertyMetadata(false));

        /// <summary>
        /// The change callback pushes each new non-null value to the binding source once the
        /// control is loaded.
        /// </summary>
        public static readonly DependencyProperty UnformattedTextProperty = DependencyProperty.Register("UnformattedText", typeof(string), typeof(RichTextEditorWithPreview),
            new FrameworkPropertyMetadata(null, OnUnformattedTextChanged));

        public static readonly DependencyProperty RequestsValidationProperty = DependencyProperty.Register("RequestsValidation", typeof(bool), typeof(RichTextEditorWithPreview), new FrameworkPropertyMetadata(false));

        public bool RequestsValidation
        {
            get { return (bool) GetValue(RequestsValidationProperty); }
            set { SetValue(RequestsValidationProperty, value); }
        }

        public string FormattedTextValue
        {
            get { return (string)GetValue(FormattedTextValueProperty); }
            set { SetValue(FormattedTextValueProperty, value); }
        }
        public string UnformattedText
        {
            get { return (string)GetValue(UnformattedTextProperty); }
            set { SetValue(UnformattedTextProperty, value); }
        }
        public EntityId ContextStereoTypeId
        {
            get { return (EntityId)GetValue(ContextStereoTypeIdProperty); }
            set { SetValue(ContextStereoTypeIdProperty, value); }
        }

        public EntityId ContextEntityId
        {
            get { return (EntityId)GetValue(ContextEntityIdProperty); }
            set { SetValue(ContextEntityIdProperty, value); }
        }

        public bool InsertTextSnippetName
        {
            get { return (bool)GetValue(InsertTextSnippetNameProperty); }
            set { SetValue(InsertTextSnippetNameProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public bool IsToolbarExpanded
        {
            get { return (bool)GetValue(IsToolbarExpandedProperty); }
            set { SetValue(IsToolbarExpandedProperty, value); }
        }

        public bool IsResizable
        {
            get { return (bool)GetValue(IsResizableProperty); }
            set { SetValue(IsResizableProperty, value); }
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

        public ToolbarButtonPosition ToolbarButtonPosition
        {
            get { return (ToolbarButtonPosition)GetValue(ToolbarButtonPositionProperty); }
            set { SetValue(ToolbarButtonPositionProperty, value); }
        }

        public bool IsToolbarVisible
        {
            get { return (bool)GetValue(IsToolbarVisibleProperty); }
            set { SetValue(IsToolbarVisibleProperty, value); }
        }

        public bool UseDoubleClickToEdit
        {
            get { return (bool)GetValue(UseDoubleClickToEditProperty); }
            set { SetValue(UseDoubleClickToEditProperty, value); }
        }

        /// <summary> The ViewModelReference binds the ViewModel to the UI component</summary>
        public Object ViewModelReference
        {
            get { return GetValue(ViewModelReferenceProperty); }
            set { SetValue(ViewModelReferenceProperty, value); }
        }

        #endregion

        #endregion DependencyProperties

        public RichTextEditorWithPreview()
        {
            InitializeComponent();
            // The preview editor child is searched for after loading, when the template's visual
            // tree is in place.
            Loaded += RichTextEditorWithPreview_Loaded;
            DataContextChanged += OnDataContextChanged;
        }


        private void RichTextEditorWithPreview_Loaded(object sender, RoutedEventArgs e)
        {
            // If no PreviewRichTextEditor is found in this control's visual tree, LoadingRtfFailed
            // stays unbound and keeps its default of false.
            var optimizedRTE = UiHelper.FindChild<PreviewRichTextEditor>(this);
            if (optimizedRTE != null)
            {
                // The binding is two-way, so a failure reported by the preview editor appears here
                // and a value set here reaches the preview editor.
                BindingOperations.SetBinding(this, LoadingRtfFailedProperty, new Binding { Path = new PropertyPath("LoadingRtfFailed"), Source = optimizedRTE, Mode = BindingMode.TwoWay });
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The mouse trigger is chosen each time the template is applied, from the current
            // UseDoubleClickToEdit value; changing the property later does not swap the handlers
            // already attached.
            if (UseDoubleClickToEdit)
            {
                MouseDoubleClick += OptimizedRichTextEditor_MouseDoubleClick;
            }
            else
            {
                PreviewMouseDown += OptimizedRichTextEditor_PreviousMouseDown;
            }

            // The keyboard trigger is attached in both modes.
            PreviewKeyDown += OptimizedRichTextEditor_PreviewKeyDown;
        }


        /// <summary>
        /// Calls <see cref="InvalidateVisual"/> on the dataContextchanged, such that it can react after the <see cref="BindingBase"/> is fully done
        /// </summary>
        private static void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is RichTextEditorWithPreview richTextEditor))
            {
                return;
            }
            richTextEditor.InvalidateVisual();
        }

        /// <summary>
        /// Initialization-Event when clicked on preview RTE
        /// </summary>
        private void OptimizedRichTextEditor_PreviousMouseDown(object sender, MouseButtonEventArgs e)
        {
            // This reads the current value, so turning on UseDoubleClickToEdit after this handler
            // was attached stops single presses from entering edit mode.
            if (UseDoubleClickToEdit)
            {
                return;
            }

            if (IsReadOnly)
            {
                return;
            }

            // Don't switch to edit mode if scrollbar of preview RTE was clicked.
            try
            {
                // Walks up from the clicked element, so a press anywhere inside a ScrollBar only
                // scrolls the preview. If the walk throws, the exception is swallowed and the
                // press enters edit mode as usual.
                if (UiHelper.FindVisualAncestor<ScrollBar>(e.OriginalSource as DependencyObject) != null)
                {
                    return;
                }
            }
            catch
            {
            }

            // The event is not marked handled, so the press still reaches the element underneath.
            IsInEditMode = true;
        }

        /// <summary>
        /// Initialization-Event when double clicked on preview RTE
        /// </summary>
        private void OptimizedRichTextEditor_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only IsReadOnly is checked here; unlike the single-press handler, this one has no
            // scrollbar test.
            if (IsReadOnly)
            {
                return;
            }
            IsInEditMode = true;
        }

        /// <summary>
        /// Switch to edit mode if space key or F2 is pressed on the preview RTE.
        /// </summary>
        private void OptimizedRichTextEditor_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The key event is never marked handled, so Space and F2 still reach the focused
            // element after the switch. Once edit mode is on, keys no longer affect it.
            if (IsReadOnly || (e.Key != Key.Space && e.Key != Key.F2) || IsInEditMode)
            {
                return;
            }

            IsInEditMode = true;
        }

        /// <summary>
        /// Settable from outside as well; the handlers in this class only ever set it to true.
        /// </summary>
        public bool IsInEditMode
        {
            get { return (bool)GetValue(IsInEditModeProperty); }
            set { SetValue(IsInEditModeProperty, value); }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name when at least one handler is attached; with
        /// none, the call does nothing.
        /// </summary>
        protected void FirePropertyChanged(string changedPropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(changedPropertyName));
            }
        }

        public event OnHyperlinkRequestNavigateEventHandler OnHyperlinkRequestNavigate;

        /// <summary> On hyperlink request navigate event handler, open links in default browser by default</summary>
        private void RichTextEditor_OnHyperlinkRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // A subscriber takes over navigation entirely; the default below runs only when no
            // handler is attached.
            if (OnHyperlinkRequestNavigate != null)
            {
                OnHyperlinkRequestNavigate(sender, e);
            }
            else
            {
                try
                {
                    // Hands the absolute URI to the shell, which opens it with the program
                    // associated with its scheme.
                    Process.Start(e.Uri.AbsoluteUri);
                }
                catch (Exception exception)
                {
                    // Any failure to start is logged with an empty message and is not rethrown, so
                    // navigation errors do not escape the handler.
                    ErrorProvider.Instance.LogError(string.Empty, exception);
                }
            }
        }

        private static void OnUnformattedTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is RichTextEditorWithPreview editor))
            {
                return;
            }

            // Changes made before loading, such as initial binding values, are not pushed back.
            if (!editor.IsLoaded)
            {
                return;
            }

            // A null value is not pushed, so in that case the source keeps its previous value.
            if (e.NewValue == null)
            {
                return;
            }

            // Makes the binding write the value to its source now, which matters when the
            // binding's update trigger would otherwise delay the write. Without a binding on
            // UnformattedText, the null-conditional call does nothing.
            editor.GetBindingExpression(UnformattedTextProperty)?.UpdateSource();
        }
    }
}
