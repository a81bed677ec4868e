/*
 * Restricts a TextBox to non-negative whole numbers that are optionally capped by MaxValue. It
 * rejects typed or pasted text that contains a non-digit or that would produce a number above
 * MaxValue. It also swallows the Space key. When the box is emptied, it pushes the empty text to
 * the Text binding's source straight away.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interactivity;
using TextBox = System.Windows.Controls.TextBox;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Behaviors
{
    public class NullableLongTextBoxBehavior : Behavior<TextBox>
    {
        /// <summary>
        /// Null means no upper limit, so only the digit check applies.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register(
                "MaxValue", typeof(long?), typeof(NullableLongTextBoxBehavior), new PropertyMetadata(null));

        public long? MaxValue { get => (long?)GetValue(MaxValueProperty); set => SetValue(MaxValueProperty, value); }

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.PreviewTextInput += TextBox_PreviewTextInput;
            AssociatedObject.PreviewKeyDown += TextBox_PreviewKeyDown;
            AssociatedObject.TextChanged += TextBox_TextChanged;
            // Pasting is guarded separately because pasted text bypasses PreviewTextInput.
            DataObject.AddPastingHandler(AssociatedObject, TextBox_Pasting);
        }

        /// <summary>
        /// Removes the same four handlers added in OnAttached, so the TextBox no longer references
        /// this behavior.
        /// </summary>
        protected override void OnDetaching()
        {
            AssociatedObject.PreviewTextInput -= TextBox_PreviewTextInput;
            AssociatedObject.PreviewKeyDown -= TextBox_PreviewKeyDown;
            AssociatedObject.TextChanged -= TextBox_TextChanged;
            DataObject.RemovePastingHandler(AssociatedObject, TextBox_Pasting);

            base.OnDetaching();
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!IsAllValidCharacters(e.Text))
            {
                e.Handled = true;
            }
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private void TextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Non-text clipboard content, such as an image, is refused outright.
            if (!e.DataObject.GetDataPresent(typeof(string)))
            {
                e.CancelCommand();
            }
            else if (!IsAllValidCharacters((string)e.DataObject.GetData(typeof(string))))
            {
                e.CancelCommand();
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only an empty box triggers the immediate source update; other edits follow the
            // binding's own update trigger.
            if (!string.IsNullOrEmpty(AssociatedObject.Text))
            {
                return;
            }

            BindingExpression textBinding = BindingOperations.GetBindingExpression(AssociatedObject, TextBox.TextProperty);
            if (textBinding == null)
            {
                return;
            }

            textBinding.UpdateSource();
        }

        private bool IsAllValidCharacters(string text)
        {
            foreach (char myChar in text)
            {
                if (!char.IsDigit(myChar))
                {
                    return false;
                }
            }

            if(!MaxValue.HasValue)
            {
                return true;
            }

            // If the resulting text is not a valid long, the maximum check is skipped and the
            // input is allowed.
            if(!long.TryParse(this.GetNewNumberTextValue(text), out long number))
            {
                return true;
            }

            if(number > MaxValue.Value)
            {
                return false;
            }


            return true;
        }
        /// <summary>
        /// Builds the text that would result from the insertion. For example, Text "123" with the
        /// caret at 1 and "9" typed gives "1923". With "23" selected (start 1, length 2) and "5"
        /// typed, it gives "15".
        /// </summary>
        private string GetNewNumberTextValue(string textToInsert)
        {
            // This branch also covers an empty box, where both lengths are zero.
            if(AssociatedObject.SelectedText.Length == AssociatedObject.Text.Length)
            {
                return textToInsert;
            }

            if(AssociatedObject.SelectedText.Length == 0)
            {
                return AssociatedObject.Text.Insert(AssociatedObject.CaretIndex, textToInsert);
            }

            var newPosition = AssociatedObject.SelectionStart;
            return AssociatedObject.Text.Remove(newPosition, AssociatedObject.SelectionLength).Insert(newPosition, textToInsert);
        }
    }
}
