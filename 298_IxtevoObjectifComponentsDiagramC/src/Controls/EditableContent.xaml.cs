/*
 * Shows a node's text in an inner ContentTextBox and lets the user edit it in place. Editing
 * starts with F2, a double click or ToogleEditMode. It ends with Enter, Ctrl+Enter, Escape,
 * another double click or loss of keyboard focus. On commit, the text goes into NodeContent and
 * the bound view model is validated. Then a graph node is renamed through a rename operation, or
 * the SemanticElement is updated through ViewModelService. Failures go to ErrorProvider and the
 * node is refreshed. _isEdit and _originalContent carry state from the start of an edit to its
 * end. IsInEditMode is published through INotifyPropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Controls
{
    /// <summary>
    /// Interaction logic for EditableContent.xaml
    /// </summary>
    public partial class EditableContent : INotifyPropertyChanged
    {
        #region Dependency properties

        /// <summary>
        /// Defaults to an empty string. Every change is pushed into ContentTextBox. The coerce
        /// callback can replace a blank value with the text saved when editing began.
        /// </summary>
        public static readonly DependencyProperty NodeContentProperty =
            DependencyProperty.Register("NodeContent", typeof(string), typeof(EditableContent),
                                        new PropertyMetadata(string.Empty, OnNodeNameChanged, CoerceValueCallback));

        public static readonly DependencyProperty NodeViewModelProperty =
            DependencyProperty.Register("NodeViewModel", typeof(ViewModel), typeof(EditableContent), new PropertyMetadata(null));

        public static readonly DependencyProperty SemanticElementProperty =
            DependencyProperty.Register("SemanticElement", typeof(ViewModel), typeof(EditableContent), new PropertyMetadata(null));

        /// <summary>
        /// Maps to TextWrapping.Wrap or NoWrap on the text box. It also decides whether a plain
        /// Enter ends the edit: Enter commits only when wrapping is off.
        /// </summary>
        public static readonly DependencyProperty ContentTextWrapProperty =
            DependencyProperty.Register("ContentTextWrap", typeof(bool), typeof(EditableContent),
                                        new PropertyMetadata(false, OnContentTextWrap));

        public static readonly DependencyProperty ContentAcceptsReturnProperty =
            DependencyProperty.Register("ContentAcceptsReturn", typeof(bool), typeof(EditableContent),
                                        new PropertyMetadata(false));

        public static readonly DependencyProperty ContentAcceptsTabProperty =
            DependencyProperty.Register("ContentAcceptsTab", typeof(bool), typeof(EditableContent),
                                        new PropertyMetadata(false));

        /// <summary>
        /// Inherits down the element tree and defaults to CharacterEllipsis.
        /// </summary>
        public static readonly DependencyProperty TextTrimmingProperty =
            DependencyProperty.Register("TextTrimming", typeof(TextTrimming), typeof(EditableContent),
                                        new FrameworkPropertyMetadata(TextTrimming.CharacterEllipsis, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// False by default. A blank entry is then replaced by the pre-edit text, both on commit
        /// and during coercion, unless that text was also blank.
        /// </summary>
        public static readonly DependencyProperty IsEmptyStringAllowedProperty =
            DependencyProperty.Register("IsEmptyStringAllowed", typeof(bool), typeof(EditableContent),
                                        new PropertyMetadata(false));

        public static readonly DependencyProperty IsEditOnDoubleClickAllowedProperty =
            DependencyProperty.Register("IsEditOnDoubleClickAllowed", typeof(bool), typeof(EditableContent),
                                        new PropertyMetadata(true));
        #endregion

        #region Variables

        /// <summary>
        /// Backing field of IsInEditMode. It is written through the State setter and the
        /// IsInEditMode setter.
        /// </summary>
        private bool _isInEditMode;

        /// <summary>
        /// Setting State only matters for IsInEditMode, which is true for IsEditable alone.
        /// </summary>
        private enum InternalState
        {
            Normal,
            IsFocused,
            IsEditable
        }

        private InternalState _state;

        /// <summary>
        /// Text of the box captured when editing starts. It is used to restore the box on Escape
        /// and to replace a blank entry. It is not cleared when the edit ends.
        /// </summary>
        private string _originalContent;

        /// <summary>
        /// True from SwitchToEditable until SwitchToNormal. It blocks a second entry into edit mode
        /// and lets a cancel restore the text only while an edit is running.
        /// </summary>
        private bool _isEdit;

        /// <summary>
        /// Tracks whether Ctrl is held: set on KeyDown and cleared on KeyUp. With it, Ctrl+Enter
        /// commits even when wrapping lets a plain Enter through.
        /// </summary>
        private bool _ctrlDown;
        #endregion

        #region Constructor

        public EditableContent()
        {
            InitializeComponent();
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// DependencyPropertyChanged for NodeContentProperty.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        private static void OnNodeNameChanged(DependencyObject obj,
                                              DependencyPropertyChangedEventArgs args)
        {
            var control = ((EditableContent)obj);
            // Reads the effective, already coerced value. A blank value replaced by the coerce
            // callback therefore shows the restored text.
            control.ContentTextBox.Text = (string)obj.GetValue(NodeContentProperty);
        }

        /// <summary>
        /// DependencyPropertyChanged for ContentTextWrapProperty.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        private static void OnContentTextWrap(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var control = ((EditableContent)obj);
            control.ContentTextBox.TextWrapping = (bool)obj.GetValue(ContentTextWrapProperty) == true ? TextWrapping.Wrap : TextWrapping.NoWrap;
        }

        /// <summary>
        /// Create necessary controls, Apply the template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The handlers are on the control itself, so they also receive the key, focus and
            // mouse events bubbling up from the inner text box.
            KeyUp += NodeContentControlKeyUp;
            KeyDown += NodeContentControlKeyDown;
            LostKeyboardFocus += ContentTextBoxLostFocus;
            MouseLeftButtonDown += ContentTextBoxMouseLeftButtonDown;
            MouseDoubleClick += ContentTextBoxMouseDoubleClick;
        }

        /// <summary>
        /// Returns false, leaving the event unhandled, when the control is disabled or already
        /// editing. The focus and edit mode are set on the text box before its text is captured as
        /// _originalContent.
        /// </summary>
        private bool SwitchToEditable()
        {
            if ((bool)GetValue(IsEnabledProperty) == false)
            {
                return false;
            }

            if (_isEdit)
            {
                return false;
            }

            _isEdit = true;
            State = InternalState.IsEditable;
            ContentTextBox.Focus();
            ContentTextBox.BringIntoEditMode();
            _originalContent = ContentTextBox.Text;
            return true;
        }

        private static object CoerceValueCallback(DependencyObject sender, object baseValue)
        {
            // The base value is kept unless all of these hold: the sender is an EditableContent,
            // empty text is not allowed, the value is blank and the saved original is not. For
            // example, with an original of "Order", a value of "   " is coerced back to "Order".
            if (sender is not EditableContent content || content.IsEmptyStringAllowed || !string.IsNullOrWhiteSpace((string)baseValue) || string.IsNullOrWhiteSpace(content._originalContent))
            {
                return baseValue;
            }

            return content._originalContent;
        }

        /// <summary>
        /// Always returns true, so callers mark the event handled. applyChanges true commits the
        /// text; false restores the original when an edit is running.
        /// </summary>
        private bool SwitchToNormal(bool applyChanges)
        {
            if (applyChanges)
            {
                // The blank entry is restored before the comparison. A cleared name with a
                // non-blank original therefore equals NodeContent again, and no save runs.
                if (!IsEmptyStringAllowed && string.IsNullOrWhiteSpace(ContentTextBox.Text) && !string.IsNullOrWhiteSpace(_originalContent))
                {
                    ContentTextBox.Text = _originalContent;
                }

                // Nothing is saved when the text matches NodeContent.
                if (NodeContent != ContentTextBox.Text)
                {
                    NodeContent = ContentTextBox.Text;

                    bool validationSuccessful = true;
                    // NodeViewModel is checked right after NodeContent is assigned. If it is an
                    // invalid ValidatingViewModel, its errors are joined with ", " and reported,
                    // the node is refreshed, and neither the rename nor the update runs.
                    if (NodeViewModel is ValidatingViewModel model && model.IsValid == false)
                    {
                        string validationError = string.Join(", ", model.GetValidationErrors());
                        validationSuccessful = false;
                        ErrorProvider.Instance.AddError(new GeneralError(validationError, string.Empty));
                        RefreshNode();
                    }

                    if (validationSuccessful)
                    {
                        try
                        {
                            // A graph node is renamed through a RenameElementViewModel built from
                            // its SemanticElementId. An invalid name throws a localized message,
                            // which is caught below and reported like any other failure.
                            if (NodeViewModel is GraphNodeViewModel graphNodeViewModel)
                            {
                                var renameElementViewModel = new RenameElementViewModel();
                                renameElementViewModel.Init(graphNodeViewModel.SemanticElementId, null);
                                renameElementViewModel.ElementName = ContentTextBox.Text;

                                if (!renameElementViewModel.IsValid)
                                {
                                    throw new Exception(LocalizationService.Localize("RenameElement_Exception_EnterValidName"));
                                }

                                // The rename operation is named by a service type string and the
                                // method "RenameElement", with the same view model passed as both
                                // arguments.
                                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.RenameElementService",
                                                                        "RenameElement", renameElementViewModel, renameElementViewModel,
                                                                        Enumerable.Empty<ViewModel>(), false, null);
                            }
                            else if (SemanticElement != null)
                            {
                                // For other nodes the SemanticElement is written back instead.
                                // When it is null too, only NodeContent has changed.
                                ViewModelService.UpdateViewModelAndQueryResult(SemanticElement, SemanticElement, false, null);
                            }
                        }
                        catch (Exception exception)
                        {
                            // Any failure, including an invalid name, is reported and the node is
                            // reloaded through RefreshNode.
                            ErrorProvider.Instance.AddError(new GeneralError(exception, string.Empty));
                            RefreshNode();
                        }
                    }
                }
            }
            else if (_isEdit) // operation cancelled
            {
                // A cancel puts the saved text back in the box. NodeContent is left as it was.
                ContentTextBox.Text = _originalContent;
            }

            // Runs on every path, even a commit when no edit was running, so the state always ends
            // up as Normal.
            State = InternalState.Normal;
            _isEdit = false;
            return true;
        }

        /// <summary>
        /// Asks ViewModelService to reload NodeViewModel. Exceptions from the reload are swallowed.
        /// </summary>
        private void RefreshNode()
        {
            try
            {
                if (NodeViewModel != null)
                {
                    ViewModelService.RefreshViewModel(NodeViewModel, 0, false);
                }
            }
            catch
            {
                // ignored so that the application continues to work
            }
        }

        private void ContentTextBoxMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!IsEditOnDoubleClickAllowed)
                return;

            if (sender is not EditableContent content) return;

            // A double click starts editing when idle and commits when editing. The result marks
            // the event handled.
            e.Handled = content._isEdit == false ? SwitchToEditable() : SwitchToNormal(true);
        }

        private void ContentTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            // The commit runs only when keyboard focus has left the control and everything inside
            // it, not when focus just moves between its parts.
            if (sender is not EditableContent) return;
            //if the IsKeyboardFocusWithin is still true then the focus is still on the EditableContent.
            //this should be ignored.
            if (!IsKeyboardFocusWithin)
                SwitchToNormal(true);
        }

        private void NodeContentControlKeyDown(object sender, KeyEventArgs e)
        {
            // Both Ctrl keys set the flag here, ahead of the switch. The LeftCtrl case below sets
            // it again.
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                _ctrlDown = true;
                e.Handled = true;
            }

            switch (e.Key)
            {
                case Key.F2:
                    e.Handled = SwitchToEditable();
                    break;
                case Key.Escape:
                    e.Handled = SwitchToNormal(false);
                    break;
                case Key.LeftCtrl:
                    _ctrlDown = true;
                    e.Handled = true;
                    break;
                default:
                    // Enter commits when Ctrl is held, or when wrapping is off. With wrapping on,
                    // a plain Enter is left unhandled here.
                    if (e.Key == Key.Enter && _ctrlDown)
                    {
                        e.Handled = SwitchToNormal(true);
                    }
                    else if (e.Key == Key.Enter && !ContentTextWrap)
                    {
                        e.Handled = SwitchToNormal(true);
                    }

                    break;
            }
        }

        private void NodeContentControlKeyUp(object sender, KeyEventArgs e)
        {
            // Only releasing a Ctrl key clears the flag. Other key releases are ignored.
            if (e.Key != Key.LeftCtrl && e.Key != Key.RightCtrl)
            {
                return;
            }

            _ctrlDown = false;
            e.Handled = true;
        }

        private void ContentTextBoxMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not EditableContent content) return;

            // A single click only focuses the control. IsFocused keeps IsInEditMode false, and the
            // double click handler covers the second click.
            if (e.ClickCount == 1)
            {
                content.State = InternalState.IsFocused;
                content.Focus();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// This property has only a setter. Each assignment recomputes IsInEditMode from the new
        /// state.
        /// </summary>
        private InternalState State
        {
            set
            {
                _state = value;
                IsInEditMode = _state == InternalState.IsEditable;
            }
        }

        /// <summary>
        /// Gets or sets the textbox mode for the content area.
        ///
        /// True: the textbox is in edit mode (user can change the displayed value).
        /// False: the textbox is not a textbox : simple display (user cannot change the displayed value).
        /// </summary>
        public bool IsInEditMode
        {
            get => _isInEditMode;
            set
            {
                // The setter returns early on an unchanged value, so PropertyChanged is raised
                // only on a real change.
                if (_isInEditMode == value)
                {
                    return;
                }

                _isInEditMode = value;
                FirePropertyChanged("IsInEditMode");
            }
        }

        /// <summary>
        /// Gets or sets the displayed value of the name.
        /// </summary>
        public string NodeContent
        {
            get => (string)GetValue(NodeContentProperty);
            set => SetValue(NodeContentProperty, value);
        }

        public ViewModel NodeViewModel
        {
            get => (ViewModel)GetValue(NodeViewModelProperty);
            set => SetValue(NodeViewModelProperty, value);
        }

        public ViewModel SemanticElement
        {
            get => (ViewModel)GetValue(SemanticElementProperty);
            set => SetValue(SemanticElementProperty, value);
        }

        public bool ContentTextWrap
        {
            get => (bool)GetValue(ContentTextWrapProperty);
            set => SetValue(ContentTextWrapProperty, value);
        }

        public bool ContentAcceptsReturn
        {
            get => (bool)GetValue(ContentAcceptsReturnProperty);
            set => SetValue(ContentAcceptsReturnProperty, value);
        }

        public bool ContentAcceptsTab
        {
            get => (bool)GetValue(ContentAcceptsTabProperty);
            set => SetValue(ContentAcceptsTabProperty, value);
        }

        public TextTrimming TextTrimming
        {
            get => (TextTrimming)GetValue(TextTrimmingProperty);
            set => SetValue(TextTrimmingProperty, value);
        }

        public bool IsEmptyStringAllowed
        {
            get => (bool)GetValue(IsEmptyStringAllowedProperty);
            set => SetValue(IsEmptyStringAllowedProperty, value);
        }

        public bool IsEditOnDoubleClickAllowed
        {
            get => (bool)GetValue(IsEditOnDoubleClickAllowedProperty);
            set => SetValue(IsEditOnDoubleClickAllowedProperty, value);
        }

        #endregion

        #region INotifyPropertyChanged implements

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Executes the property changed.
        /// </summary>
        /// <param name="changedPropertyName">Name of the changed property.</param>
        protected void FirePropertyChanged(string changedPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(changedPropertyName));
        }

        #endregion
        #region Method

        /// <summary>
        /// Public toggle: commits when an edit is running, otherwise tries to start one. It returns
        /// false only when editing cannot start.
        /// </summary>
        public bool ToogleEditMode()
        {
            if (_isEdit)
            {
                return SwitchToNormal(true);
            }
            else
            {
                return SwitchToEditable();
            }
        }
        #endregion
    }
}
