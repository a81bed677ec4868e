/*
 * Hosts a view model's content in a closable pane and steers keyboard focus inside it. Whether and
 * how it closes is left to two optional delegates, CanClosePredicate and CloseAction, each called
 * with the DataContext cast to ViewModel. The event handlers are attached when the template is
 * applied, and all four are detached again on Unloaded. While attached, they clear the minimum
 * size inside document panes, take over Enter and Tab navigation, and move focus into the content
 * whenever one view model replaces another.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.DockManager;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls
{
    public class ClosableContentControl : ContentControl, IClosable, IContentPane
    {
        /// <summary>
        /// Optional delegate consulted by CanClose; with the default null, closing is always
        /// allowed.
        /// </summary>
        public static readonly DependencyProperty CanClosePredicateProperty = DependencyProperty.Register(
            "CanClosePredicate",
            typeof(Predicate<ViewModel>),
            typeof(ClosableContentControl),
            new UIPropertyMetadata(null));

        public Predicate<ViewModel> CanClosePredicate
        {
            get
            {
                return (Predicate<ViewModel>)GetValue(CanClosePredicateProperty);
            }
            set
            {
                SetValue(CanClosePredicateProperty, value);
            }
        }

        /// <summary>
        /// Backs CloseAction; with the default null, Close does nothing.
        /// </summary>
        public static readonly DependencyProperty CloseActionProperty = DependencyProperty.Register(
            "ClosePredicate",
            typeof(Action<ViewModel>),
            typeof(ClosableContentControl),
            new UIPropertyMetadata(null));

        /// <summary>
        /// Close action executed upon closing an instance of this closable content control.
        /// This action may be used to add further cleanup logic, i.e. in case the close method 
        /// is not sufficient.
        /// </summary>
        public Action<ViewModel> CloseAction
        {
            get
            {
                return (Action<ViewModel>)GetValue(CloseActionProperty);
            }
            set
            {
                SetValue(CloseActionProperty, value);
            }
        }

        public bool IsClosed { get; set; }

        /// <summary>
        /// Returns true without looking at DataContext when no predicate is set. Otherwise
        /// DataContext must be a ViewModel, and a null or non-ViewModel DataContext throws rather
        /// than returning false.
        /// </summary>
        public bool CanClose()
        {
            if (CanClosePredicate == null)
            {
                return true;
            }

            if (this.DataContext == null)
            {
                throw new Exception("DataContext not set for closing action.");
            }

            if (!(this.DataContext is ViewModel))
            {
                throw new Exception("DataContext must be ViewModel.");
            }

            return this.CanClosePredicate((ViewModel)this.DataContext);
        }

        /// <summary>
        /// Works like CanClose: with no action nothing happens, otherwise the action runs with the
        /// DataContext as ViewModel, and a missing or wrong DataContext throws.
        /// </summary>
        public void Close()
        {
            if (this.CloseAction == null)
            {
                return;
            }

            if (this.DataContext == null)
            {
                throw new Exception("DataContext not set for closing action.");
            }

            if (!(this.DataContext is ViewModel))
            {
                throw new Exception("DataContext must be ViewModel.");
            }

            this.CloseAction((ViewModel)this.DataContext);
        }

        /// <summary>
        /// Null means no preferred initial size; DialogContentControl overrides this with its
        /// stored dialog settings.
        /// </summary>
        public virtual Size? GetInitialSize()
        {
            return default(Size?);
        }

        private DependencyObject _initialFocusScope;

        /// <summary>
        /// The handlers exist only once a template has been applied. After Unloaded removes them,
        /// they come back only when OnApplyTemplate runs again.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _initialFocusScope = FocusManager.GetFocusScope(this);

            Loaded += OnCloseableContentControlLoaded;
            Unloaded += OnloseableContentControlUnloaded;
            PreviewKeyDown += OnCloseableContentControlPreviewKeyDown;
            DataContextChanged += OnCloseableContentControlDataContextChanged;
        }

        private void OnCloseableContentControlLoaded(object sender, RoutedEventArgs e)
        {
            ClosableContentControl closableContentControl = sender as ClosableContentControl;
            if (closableContentControl == null)
            {
                return;
            }

            ContentPane contentPane = closableContentControl.TryFindParent<ContentPane>();
            // Only panes located as documents get their minimum size cleared; panes elsewhere keep
            // the MinWidth and MinHeight they were given.
            if (contentPane == null || contentPane.PaneLocation != PaneLocation.Document)
            {
                return;
            }


            // Set Mindestmaße auf 0 zurücksetzen, damit Document-Pane mit "kleinem" Inhalt auch klein werden kann.
            // Hintergrund: WpfDataPresenter belegt im Falle eines multisegmentigen Layouts die Mindesthöhe + 17 px 
            // um ein verlängertes Kompaktheits-Segment anzuzeigen. Aus diesem Grund ist das Dokument im DockManager
            // immer mindestens so hoch wie das "große" Segment der DataArea des WpfDataPresenter. Da wir in RIA immer
            // alle Datensätze aus den Tabellen holen, benötigen wir jedoch keinen Puffer, welchen der WpfDataPresenter
            // im Fall eines "unendlichen" Modus ohne Nachlade-Fähigkeit benötigen würde.
            if (closableContentControl.MinWidth > 0)
            {
                closableContentControl.MinWidth = 0;
            }
            if (closableContentControl.MinHeight > 0)
            {
                closableContentControl.MinHeight = 0;
            }
        }

        /// <summary>
        /// Detaches every handler that OnApplyTemplate attached, so an unloaded control no longer
        /// reacts to loading, keys or data context changes.
        /// </summary>
        private void OnloseableContentControlUnloaded(object sender, RoutedEventArgs e)
        {
            ClosableContentControl closableContentControl = sender as ClosableContentControl;
            if (closableContentControl == null)
            {
                return;
            }

            closableContentControl.Loaded -= OnCloseableContentControlLoaded;
            closableContentControl.Unloaded -= OnloseableContentControlUnloaded;
            closableContentControl.PreviewKeyDown -= OnCloseableContentControlPreviewKeyDown;
            closableContentControl.DataContextChanged -= OnCloseableContentControlDataContextChanged;
        }

        /// <summary>
        /// Enter is never marked handled here and only adjusts focus. Tab is handled completely by
        /// moving focus one step, unless a tab-accepting TextBox or a RichTextBox is the source.
        /// </summary>
        private void OnCloseableContentControlPreviewKeyDown(object sender, KeyEventArgs e)
        {
            ClosableContentControl closableContentControl = sender as ClosableContentControl;
            if (closableContentControl == null)
            {
                return;
            }

            if ((e.Key == Key.Enter) || (e.Key == Key.Return))
            {
                // Ctrl+Shift+Enter is passed on untouched, before any focus change.
                if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
                {
                    return;
                }

                //Disable an eventually enabled multi line usage for a TextBox if it has the only Keyboard focus
                if (e.OriginalSource is TextBox)
                {
                    // A TextBox that accepts returns keeps Enter for a new line, and focus stays
                    // where it is.
                    if (((TextBox) e.OriginalSource).AcceptsReturn)
                    {
                        return;
                    }
                    // For a single-line TextBox, the enclosing pane is first made the focus scope
                    // and focused. Focus then moves one step back from whatever element holds
                    // keyboard focus at that point.
                    ResetFocusScopeToContentPane(closableContentControl);
                    TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Previous);
                    (Keyboard.FocusedElement as UIElement)?.MoveFocus(request);
                }

                //allow pushing default detection
                if (e.OriginalSource is System.Windows.Controls.Primitives.ButtonBase)
                {
                    return;
                }

                // Leaves Enter unhandled, so other handlers and the default key processing still
                // see it.
                e.Handled = false; 
            }

            // Tab and Shift+Tab become explicit focus moves from the focused element. Marking the
            // event handled keeps the default Tab navigation from moving focus a second time.
            if (e.Key == Key.Tab)
            {
                //allow TextBoxes to use tabs internally
                if ((e.OriginalSource is TextBox) && ((TextBox)e.OriginalSource).AcceptsTab)
                {
                    return;
                }

                //allow a RichTextBox inside a ModalDialog to keep the Tab key free
                if (e.OriginalSource is System.Windows.Controls.RichTextBox)
                {
                    e.Handled = false;
                    return;
                }

                TraversalRequest request;
                if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                {
                    request = new TraversalRequest(FocusNavigationDirection.Previous);
                }
                else
                {
                    request = new TraversalRequest(FocusNavigationDirection.Next);
                }
                (Keyboard.FocusedElement as UIElement)?.MoveFocus(request);
                e.Handled = true;
            }
        }

        private void OnCloseableContentControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ClosableContentControl closableContentControl = sender as ClosableContentControl;
            if (closableContentControl == null)
            {
                return;
            }

            //The new viewModel has to overtake the focus
            if (e.OldValue == null || e.NewValue == null)
            {
                return;
            }

            // Focus moves only when one non-null data context is replaced by a different one, as
            // judged by Equals. The first assignment, or a reset to null, leaves focus where it
            // is.
            if (!e.OldValue.Equals(e.NewValue))
            {
                // If GetLeafFocusableChild yields no element, focus is left unchanged.
                IInputElement leaf = closableContentControl.GetLeafFocusableChild();
                if (leaf == null)
                {
                    return;
                }

                ResetFocusScopeToContentPane(closableContentControl);
                leaf.Focus();
            }
        }

        /// <summary>
        /// Marks the enclosing ContentPane as a focus scope and gives it focus; without a
        /// ContentPane ancestor nothing changes.
        /// </summary>
        private static void ResetFocusScopeToContentPane(ClosableContentControl closableContentControl)
        {
            ContentPane contentPane = closableContentControl.TryFindParent<ContentPane>();
            if (contentPane == null)
            {
                return;
            }

            //correction for hanging focus scopes
            FocusManager.SetIsFocusScope(contentPane, true);
            contentPane.SetValue(FocusManager.IsFocusScopeProperty, true);
            contentPane.Focus();
        }
    }
}
