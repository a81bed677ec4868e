/*
 * A TextBox-derived control that displays text and switches into an editing state on double-click,
 * on F2, or on template application with blank text when IsEditModeWhenEmpty is set. The inner
 * TextBox template part receives focus when editing starts. Tab or Return end editing and move
 * keyboard focus, and Escape puts back the text captured in _oldValue when editing began. Both
 * BringIntoEditMode and the IsEditing change callback write _oldValue, so a binding that turns
 * IsEditing on also records the restore point. When the inner TextBox loses keyboard focus,
 * editing ends unless IsEditing is bound, and a ViewModel DataContext with an EntityId is pushed
 * through ViewModelService unless DisableSaveOnTextBoxLostFocus is set.
 */
#region

using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    [TemplatePart(Name = GridName, Type = typeof(Grid))]
    [TemplatePart(Name = TextBlockName, Type = typeof(TextBlock))]
    [TemplatePart(Name = TextBoxName, Type = typeof(TextBox))]
    public class EditableTextBlock : TextBox
    {
        /// <summary>
        /// Template part names. The GetTemplateChild lookups in OnApplyTemplate return null for a
        /// missing part or one of another type, and the code below checks _textBox for null before
        /// using it.
        /// </summary>
        private const string GridName = "PART_GridContainer";
        private const string TextBlockName = "PART_TextBlock";
        private const string TextBoxName = "PART_TextBox";

        private TextBlock _textBlock;
        /// <summary>
        /// Inner editor from the template; BringIntoEditMode focuses it, and its LostKeyboardFocus
        /// drives OnTextBoxLostFocus.
        /// </summary>
        private TextBox _textBox;
        /// <summary>
        /// Text as it was when editing started; Escape assigns it back to Text.
        /// </summary>
        private string _oldValue;

        /// <summary>
        /// When true, OnTextBoxLostFocus still updates IsEditing but skips the ViewModelService
        /// update.
        /// </summary>
        public static readonly DependencyProperty DisableSaveOnTextBoxLostFocusProperty =
            DependencyProperty.Register("DisableSaveOnTextBoxLostFocus", typeof(bool), typeof(EditableTextBlock));

        /// <summary>
        /// Registered on this class with its own default of an empty string, so it is a separate
        /// dependency property from the inherited TextBox.TextProperty, and the Text wrapper below
        /// hides the inherited member.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(EditableTextBlock),
                new FrameworkPropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsEditingProperty =
            DependencyProperty.Register("IsEditing", typeof(bool), typeof(EditableTextBlock),
                new FrameworkPropertyMetadata(false, OnIsEditingChanged));

        /// <summary>
        /// Runs only when the value changes and records only the false-to-true transition; for
        /// example, with Text "abc" and IsEditing set true by a binding, "abc" is stored, and after
        /// typing "abd" an Escape restores "abc".
        /// </summary>
        private static void OnIsEditingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue && d is EditableTextBlock editable)
                editable._oldValue = editable.Text;
        }

        /// <summary>
        /// TextTrimming, Foreground and TextWrapping reuse existing properties via AddOwner with
        /// Inherits, so a value set here flows down to template elements that do not set their own.
        /// </summary>
        public static readonly DependencyProperty TextTrimmingProperty =
            TextBlock.TextTrimmingProperty.AddOwner(typeof(EditableTextBlock),
                new FrameworkPropertyMetadata(TextTrimming.None, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty ForegroundProperty =
            System.Windows.Documents.TextElement.ForegroundProperty.AddOwner(typeof(EditableTextBlock),
                new FrameworkPropertyMetadata(SystemColors.ControlTextBrush,
                    FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty TextWrappingProperty =
            TextBlock.TextWrappingProperty.AddOwner(typeof(EditableTextBlock),
                new FrameworkPropertyMetadata(TextWrapping.NoWrap,
                    FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register("Watermark", typeof(object), typeof(EditableTextBlock),
                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Read only in OnTextBoxLostFocus: with an unbound IsEditing, an empty inner text box
        /// stays in editing when this is true.
        /// </summary>
        public static readonly DependencyProperty IsEditableWhenEmptyProperty =
            DependencyProperty.Register("IsEditableWhenEmpty", typeof(bool), typeof(EditableTextBlock),
                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Read only in OnApplyTemplate: a null, empty or whitespace Text then starts editing as
        /// soon as the template is applied.
        /// </summary>
        public static readonly DependencyProperty IsEditModeWhenEmptyProperty =
            DependencyProperty.Register("IsEditModeWhenEmpty", typeof(bool), typeof(EditableTextBlock),
                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Points the default style key at this type, so the theme style for EditableTextBlock
        /// supplies the template with the named parts instead of the TextBox style.
        /// </summary>
        static EditableTextBlock()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EditableTextBlock),
                new FrameworkPropertyMetadata(typeof(EditableTextBlock)));
        }

        /// <summary>
        /// Overridden without calling base, so TextBox's own drag-over and drop handling never runs
        /// for this control.
        /// </summary>
        protected override void OnDragOver(DragEventArgs e)
        {
            // avoid "view behind is not allowed to dragdrop" error
        }

        protected override void OnDrop(DragEventArgs e)
        {
            // avoid "view behind is not allowed to dragdrop" error
        }

        /// <summary>
        /// Plain CLR property, so it cannot be bound or styled; when true, Tab and Return still end
        /// editing but focus stays where it is.
        /// </summary>
        public bool DisableTabNavigation { get; set; }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool DisableSaveOnTextBoxLostFocus
        {
            get => (bool)GetValue(DisableSaveOnTextBoxLostFocusProperty);
            set => SetValue(DisableSaveOnTextBoxLostFocusProperty, value);
        }

        public bool IsEditing
        {
            get => (bool)GetValue(IsEditingProperty);
            set => SetValue(IsEditingProperty, value);
        }

        public TextTrimming TextTrimming
        {
            get => (TextTrimming)GetValue(TextTrimmingProperty);
            set => SetValue(TextTrimmingProperty, value);
        }

        public new System.Windows.Media.Brush Foreground
        {
            get => (System.Windows.Media.Brush)GetValue(ForegroundProperty);
            set => SetValue(ForegroundProperty, value);
        }

        public TextWrapping TextWrapping
        {
            get => (TextWrapping)GetValue(TextWrappingProperty);
            set => SetValue(TextWrappingProperty, value);
        }

        public object Watermark
        {
            get => GetValue(WatermarkProperty);
            set => SetValue(WatermarkProperty, value);
        }

        public bool IsEditableWhenEmpty
        {
            get => (bool)GetValue(IsEditableWhenEmptyProperty);
            set => SetValue(IsEditableWhenEmptyProperty, value);
        }

        public bool IsEditModeWhenEmpty
        {
            get => (bool)GetValue(IsEditModeWhenEmptyProperty);
            set => SetValue(IsEditModeWhenEmptyProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _textBlock = GetTemplateChild(TextBlockName) as TextBlock;
            _textBox = GetTemplateChild(TextBoxName) as TextBox;

            // PreviewKeyDown tunnels, so this control sees Tab, Return, Escape and F2 before the
            // inner text box can consume them.
            PreviewKeyDown += EditableTextBlockOnPreviewKeyDown;

            if (_textBox != null)
                _textBox.LostKeyboardFocus += OnTextBoxLostFocus;

            // Lets the control itself hold keyboard focus and so receive F2 while not editing.
            Focusable = true;

            if (IsEditModeWhenEmpty)
            {
                // IsNullOrWhiteSpace alone already covers null and empty; a Text of "   " also
                // starts editing here.
                if (string.IsNullOrEmpty(Text) || string.IsNullOrWhiteSpace(Text))
                    BringIntoEditMode();
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            BringIntoEditMode();
            // Marking the event handled stops it from routing on to ancestors once editing has
            // started.
            e.Handled = true;
        }

        private void EditableTextBlockOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Subscribed on this control only, so sender is normally this instance; any other
            // sender is ignored.
            if (!(sender is EditableTextBlock clicked))
                return;

            switch (e.Key)
            {
                case Key.Tab:
                    // With AcceptsTab on, a plain Tab or Shift+Tab is left to the text box so it
                    // inserts a tab character. Ctrl+Tab, or any Tab when AcceptsTab is off, ends
                    // editing and moves focus, and Shift+Tab goes backwards in
                    // HandleTabNavigation.
                    if (clicked.AcceptsTab && e.KeyboardDevice.Modifiers != ModifierKeys.Control)
                        return;
                    IsEditing = false;
                    e.Handled = true;
                    HandleTabNavigation();
                    break;
                case Key.Return:
                    // Same rule for Return: a box with AcceptsReturn keeps a plain Return as a new
                    // line, while Ctrl+Return, or any Return when AcceptsReturn is off, ends
                    // editing and moves focus on.
                    if (clicked.AcceptsReturn && e.KeyboardDevice.Modifiers != ModifierKeys.Control)
                        return;
                    IsEditing = false;
                    e.Handled = true;
                    HandleTabNavigation();
                    break;
                case Key.Escape:
                    // Escape restores the text captured when editing started; it does nothing
                    // while not editing.
                    if (!IsEditing)
                        break;
                    Text = _oldValue;
                    IsEditing = false;
                    e.Handled = true;
                    break;
                // F2 is handled only outside editing; while editing it passes through to the text
                // box.
                case Key.F2 when !IsEditing:
                    BringIntoEditMode();
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Does nothing on a read-only control; otherwise records the current text for Escape and
        /// focuses the inner text box when the template has one.
        /// </summary>
        public void BringIntoEditMode()
        {
            if (IsReadOnly)
                return;

            // Captured here as well because, when IsEditing is already true, setting it again
            // raises no change callback, so OnIsEditingChanged would not refresh the value.
            _oldValue = Text;
            IsEditing = true;
            // With no text box part, IsEditing still turns on but focus does not move.
            _textBox?.Focus();
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // avoid view becomes "not responding"
            base.OnMouseLeftButtonDown(e);
            // Reset after the base call so the mouse event keeps routing to other handlers even if
            // the base marked it handled.
            e.Handled = false;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            // avoid view becomes "not responding"
            base.OnMouseLeftButtonDown(e);
            // Same as in OnMouseDown: the event is left unhandled so routing continues.
            e.Handled = false;
        }

        public void HandleTabNavigation()
        {
            if (DisableTabNavigation)
                return;

            TraversalRequest request;
            // Keyboard.Modifiers must match exactly: Shift alone moves to the previous element,
            // while Control, no modifier, or a combination such as Ctrl+Shift moves to the next
            // one.
            switch (Keyboard.Modifiers)
            {
                case ModifierKeys.Control:
                    request = new TraversalRequest(FocusNavigationDirection.Next);
                    break;
                case ModifierKeys.Shift:
                    request = new TraversalRequest(FocusNavigationDirection.Previous);
                    break;
                default:
                    request = new TraversalRequest(FocusNavigationDirection.Next);
                    break;
            }

            // Focus moves from whatever element holds keyboard focus now; when that is not a
            // UIElement, nothing moves.
            if (Keyboard.FocusedElement is UIElement elementWithFocus && request != null)
                elementWithFocus.MoveFocus(request);
        }

        private void OnTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBox clicked))
                return;

            // A bound IsEditing is left to its source. Otherwise editing ends unless the inner
            // text is empty and IsEditableWhenEmpty is true, and the text read here is the inner
            // TextBox's, not this control's Text property.
            if (BindingOperations.GetBindingExpression(this, IsEditingProperty) == null)
                IsEditing = string.IsNullOrEmpty(clicked.Text) && IsEditableWhenEmpty;

            // Only a ViewModel DataContext with a non-null EntityId is saved; any other context
            // stops here.
            if (!(clicked.DataContext is ViewModel clickedVm) || clickedVm.EntityId == null)
                return;

            if (!DisableSaveOnTextBoxLostFocus)
                try
                {
                    // The view model is passed as both arguments, and any exception goes to
                    // ErrorProvider instead of propagating out of the focus event.
                    ViewModelService.UpdateViewModelAndQueryResult(clickedVm, clickedVm);
                }
                catch (Exception ex)
                {
                    ErrorProvider.Instance.AddError(ex);
                }
        }
    }
}
