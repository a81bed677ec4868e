/*
 * Puts an EditableTextBlock into edit mode when a note node asks for focus. Each change of the
 * FocusElement property runs a callback. The callback checks whether the text block's DataContext
 * is a NoteNodeViewModel with RequestFocus set. If it is, the flag is cleared and
 * BringIntoEditMode is called on the text block.
 */
using System.Windows;
using System.Windows.Interactivity;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Behaviors
{
    public class NoteNodeFocusBehavior : Behavior<EditableTextBlock>
    {
        public static readonly DependencyProperty FocusElementProperty = DependencyProperty.Register("FocusElement", typeof(bool), typeof(NoteNodeFocusBehavior), new PropertyMetadata(false, ValueChangedCallback));

        /// <summary>
        /// This runs on any change of FocusElement, including a change from true back to false.
        /// RequestFocus alone decides whether anything happens.
        /// </summary>
        private static void ValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not NoteNodeFocusBehavior noteNodeFocusBehavior)
            {
                return;
            }

            var associatedObject = noteNodeFocusBehavior.AssociatedObject;
            if (associatedObject == null)
            {
                return;
            }

            if (associatedObject.DataContext is not NoteNodeViewModel noteViewModel)
            {
                return;
            }

            if (noteViewModel.RequestFocus == false)
            {
                return;
            }

            // The flag is cleared before editing starts, so one request opens the editor only
            // once.
            noteViewModel.RequestFocus = false;
            associatedObject.BringIntoEditMode();
        }

        public bool FocusElement
        {
            get => (bool)GetValue(FocusElementProperty);
            set => SetValue(FocusElementProperty, value);
        }
    }
}
