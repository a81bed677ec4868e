/*
 * Shares one visible formatting toolbar among a group of rich text editors through two attached
 * properties. Setting the editor property on a RichTextEditor or RichTextEditorWithPreview moves
 * it from its old group to the new one, hides its toolbar and subscribes it to keyboard focus.
 * Setting the element property on any other UIElement subscribes that element to focus. When an
 * editor gains keyboard focus, the group hides the toolbar it last showed and shows the focused
 * editor's toolbar. When an observed element gains focus, the group hides that toolbar and forgets
 * the editor, the only state the two handlers share.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor
{
    /// <summary>
    /// An instance holds the observed editors and elements of one group and is the value assigned
    /// to either attached property.
    /// </summary>
    public class RichTextGroup : DependencyObject
    {

        /// <summary>
        /// Attached property whose value is the group an editor belongs to; each change calls the
        /// handler with the old and new group.
        /// </summary>
        public static readonly DependencyProperty ObserveFocusChangedOnRichTextEditorProperty =
            DependencyProperty.RegisterAttached("ObserveFocusChangedOnRichTextEditor",
                typeof(RichTextGroup),
                typeof(RichTextGroup),
                new FrameworkPropertyMetadata(null, OnObserveFocusChangedOnRichTextEditorPropertyChanged));

        public RichTextGroup()
        {
            _observedRichTextEditors = new List<RichTextEditor>();
            _observedRichTextEditorsWithPreview = new List<RichTextEditorWithPreview>();
            _observedUIElements = new List<UIElement>();
            _currentRichTextEditor = null;
        }

        public static RichTextGroup GetObserveFocusChangedOnRichTextEditor(UIElement element)
        {
            return element.GetValue(ObserveFocusChangedOnRichTextEditorProperty) as RichTextGroup;
        }

        public static void SetObserveFocusChangedOnRichTextEditor(UIElement element, RichTextGroup value)
        {
            element.SetValue(ObserveFocusChangedOnRichTextEditorProperty, value);
        }

        public static readonly DependencyProperty ObserveFocusChangedOnUIElementProperty =
            DependencyProperty.RegisterAttached("ObserveFocusChangedOnUIElement",
                typeof(RichTextGroup),
                typeof(RichTextGroup),
                new FrameworkPropertyMetadata(null, OnObserveFocusChangedOnUIElementPropertyChanged));

        public static RichTextGroup GetObserveFocusChangedOnUIElement(UIElement element)
        {
            return element.GetValue(ObserveFocusChangedOnUIElementProperty) as RichTextGroup;
        }

        public static void SetObserveFocusChangedOnUIElement(UIElement element, RichTextGroup value)
        {
            element.SetValue(ObserveFocusChangedOnUIElementProperty, value);
        }


        /// <summary>
        /// Unregisters from the old group before registering with the new one, so reassigning moves
        /// the editor, and a null old or new value skips that side. Any element other than the two
        /// editor types throws, even when the value is being cleared.
        /// </summary>
        private static void OnObserveFocusChangedOnRichTextEditorPropertyChanged(
            DependencyObject source,
            DependencyPropertyChangedEventArgs e)
        {
            var oldSource = e.OldValue as RichTextGroup;
            var newSource = e.NewValue as RichTextGroup;

            if (source is RichTextEditor)
            {
                if (oldSource != null)
                {
                    oldSource.RemoveItemToObservedEditors((RichTextEditor)source);
                }

                if (newSource != null)
                {
                    newSource.AddItemToObservedEditors((RichTextEditor)source);
                }
            }
            else if (source is RichTextEditorWithPreview)
            {
                if (oldSource != null)
                {
                    oldSource.RemoveItemToObservedEditors((RichTextEditorWithPreview)source);
                }

                if (newSource != null)
                {
                    newSource.AddItemToObservedEditors((RichTextEditorWithPreview)source);
                }
            }
            else
            {
                throw new ArgumentException("Observed element must be an instance of RichTextEditor.");
            }
        }

        private static void OnObserveFocusChangedOnUIElementPropertyChanged(DependencyObject source,
            DependencyPropertyChangedEventArgs e)
        {
            // Unlike the editor property, this accepts any UIElement; other DependencyObjects
            // throw.
            if (!(source is UIElement))
            {
                throw new ArgumentException("Observed element must be an instance of UIElement.");
            }

            var element = source as UIElement;

            var oldSource = e.OldValue as RichTextGroup;
            if (oldSource != null)
            {
                oldSource.RemoveItemToObservedUIElements(element);
            }

            var newSource = e.NewValue as RichTextGroup;
            if (newSource != null)
            {
                newSource.AddItemToObservedUIElements(element);
            }
        }

        /// <summary>
        /// The Contains check ignores duplicate registrations, so this method attaches the focus
        /// handler once per editor and group. A newly added editor starts with its toolbar hidden.
        /// </summary>
        internal void AddItemToObservedEditors(RichTextEditor editor)
        {
            if (!_observedRichTextEditors.Contains(editor))
            {
                editor.GotKeyboardFocus += RichTextEditor_GotKeyboardFocus;
                editor.IsToolbarVisible = false;

                _observedRichTextEditors.Add(editor);
            }
        }

        /// <summary>
        /// Same steps for the preview editor type, which is kept in its own list but uses the same
        /// focus handler.
        /// </summary>
        internal void AddItemToObservedEditors(RichTextEditorWithPreview editor)
        {
            if (!_observedRichTextEditorsWithPreview.Contains(editor))
            {
                editor.GotKeyboardFocus += RichTextEditor_GotKeyboardFocus;
                editor.IsToolbarVisible = false;

                _observedRichTextEditorsWithPreview.Add(editor);
            }
        }

        /// <summary>
        /// Detaches the handler and hides the toolbar; an editor that is not in the list is left
        /// unchanged.
        /// </summary>
        internal void RemoveItemToObservedEditors(RichTextEditor editor)
        {
            if (_observedRichTextEditors.Contains(editor))
            {
                editor.GotKeyboardFocus -= RichTextEditor_GotKeyboardFocus;
                editor.IsToolbarVisible = false;

                _observedRichTextEditors.Remove(editor);
            }
        }

        internal void RemoveItemToObservedEditors(RichTextEditorWithPreview editor)
        {
            if (_observedRichTextEditorsWithPreview.Contains(editor))
            {
                editor.GotKeyboardFocus -= RichTextEditor_GotKeyboardFocus;
                editor.IsToolbarVisible = false;

                _observedRichTextEditorsWithPreview.Remove(editor);
            }
        }

        /// <summary>
        /// Observed elements are tracked with GotFocus, while editors use GotKeyboardFocus.
        /// </summary>
        internal void AddItemToObservedUIElements(UIElement element)
        {
            if (!_observedUIElements.Contains(element))
            {
                element.GotFocus += UIElement_GotFocus;

                _observedUIElements.Add(element);
            }
        }

        internal void RemoveItemToObservedUIElements(UIElement element)
        {
            if (_observedUIElements.Contains(element))
            {
                element.GotFocus -= UIElement_GotFocus;

                _observedUIElements.Remove(element);
            }
        }

        /// <summary>
        /// Hides the previously shown toolbar before showing the sender's. If the same editor
        /// regains focus, its toolbar is hidden and shown again. A sender of neither editor type
        /// only hides the previous toolbar and leaves the current editor as it was.
        /// </summary>
        private void RichTextEditor_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (_currentRichTextEditor != null)
            {
                if (_currentRichTextEditor is RichTextEditor)
                {
                    ((RichTextEditor)_currentRichTextEditor).IsToolbarVisible = false;
                }
                else if (_currentRichTextEditor is RichTextEditorWithPreview)
                {
                    ((RichTextEditorWithPreview)_currentRichTextEditor).IsToolbarVisible = false;
                }
            }

            if (sender is RichTextEditor)
            {
                ((RichTextEditor)sender).IsToolbarVisible = true;
                _currentRichTextEditor = sender;
            }
            else if (sender is RichTextEditorWithPreview)
            {
                ((RichTextEditorWithPreview)sender).IsToolbarVisible = true;
                _currentRichTextEditor = sender;
            }
        }

        /// <summary>
        /// Focus on an observed element hides the current toolbar and clears the current editor, so
        /// the next editor focus has nothing to hide; with no current editor nothing happens.
        /// </summary>
        private void UIElement_GotFocus(object sender, RoutedEventArgs e)
        {
            if (_currentRichTextEditor != null)
            {
                if (_currentRichTextEditor is RichTextEditor)
                {
                    ((RichTextEditor)_currentRichTextEditor).IsToolbarVisible = false;
                }
                else if (_currentRichTextEditor is RichTextEditorWithPreview)
                {
                    ((RichTextEditorWithPreview)_currentRichTextEditor).IsToolbarVisible = false;
                }

                _currentRichTextEditor = null;
            }
        }

        /// <summary>
        /// Separate lists per editor type, which the membership checks in the add and remove
        /// methods rely on.
        /// </summary>
        private readonly List<RichTextEditor> _observedRichTextEditors;
        private readonly List<RichTextEditorWithPreview> _observedRichTextEditorsWithPreview;
        private List<UIElement> _observedUIElements;
        /// <summary>
        /// Typed as object because it holds either editor type; null at construction and after an
        /// observed element takes focus.
        /// </summary>
        private object _currentRichTextEditor;
    }
}
