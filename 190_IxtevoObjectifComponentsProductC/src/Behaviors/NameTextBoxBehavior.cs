/*
 * Validates a file-name text box as the user types. On each TextChanged it reads Name from the
 * FileProductDialogViewModel in the DataContext. If that name is empty or holds a character not
 * allowed in file names, it marks the Text binding invalid with a localized message. The error is
 * attached directly through Validation.MarkInvalid, so no validation rule has to be declared on
 * the binding itself.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Behaviors
{
    using System.IO;
    using System.Windows.Controls;
    using System.Windows.Data;

    using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using System.Windows.Interactivity;
    using System;

    public class NameTextBoxBehavior : Behavior<TextBox>
    {
        /// <summary>
        /// Read once per behavior instance. IndexOfAny matches any single one of these characters,
        /// so a name such as "a/b" fails.
        /// </summary>
        private readonly char[] _invalidFileNameChars = Path.GetInvalidFileNameChars();

        /// <summary>
        /// Called after the behavior is attached to an AssociatedObject.
        /// </summary>
        /// <remarks>
        /// Override this to hook up functionality to the AssociatedObject.
        /// </remarks>
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.TextChanged += this.AssociatedObjectTextChanged;
        }

        /// <summary>
        /// Called when the behavior is being detached from its AssociatedObject, but before it has actually occurred.
        /// </summary>
        /// <remarks>
        /// Override this to unhook functionality from the AssociatedObject.
        /// </remarks>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.TextChanged -= this.AssociatedObjectTextChanged;
        }

        private void AssociatedObjectTextChanged (object sender, TextChangedEventArgs e)
        {
            this.ValidateInput();
        }

        private void ValidateInput()
        {
            var textBox = this.AssociatedObject;
            var singleBindingExpression = BindingOperations.GetBindingExpression(textBox, TextBox.TextProperty);
            var multiBindingExpression = BindingOperations.GetMultiBindingExpression(textBox, TextBox.TextProperty);

            // Without a binding on Text there is nothing to mark invalid, so validation is
            // skipped.
            if (singleBindingExpression == null && multiBindingExpression == null)
            {
                return;
            }

            // A single Binding is preferred, and the MultiBinding is used only when no single
            // binding exists.
            var bindingExpression = singleBindingExpression == null ? (BindingExpressionBase)multiBindingExpression : singleBindingExpression;
                                   
            // Clearing first removes the error left by the previous keystroke, so a corrected name
            // leaves the box valid when Validate returns null.
            Validation.ClearInvalid(bindingExpression);

            // DataContext must be a FileProductDialogViewModel. Name is read from the view model
            // rather than from the box's text, so it reflects whatever the binding has already
            // pushed to the source.
            var validationError = this.Validate((FileProductDialogViewModel)this.AssociatedObject.DataContext);

            if (validationError == null)
            {
                return;
            }

            // DataErrorValidationRule only serves as the rule recorded on the error, and the shown
            // message is the localized text.
            ValidationError error = new ValidationError(new DataErrorValidationRule(), bindingExpression)
            {
                ErrorContent = validationError
            };

            Validation.MarkInvalid(bindingExpression, error);
        }

        /// <summary>
        /// Returns null for a valid name. The empty check runs before the character check, so ""
        /// yields the empty-name message and "a/b" yields the invalid-characters message.
        /// </summary>
        private string Validate (FileProductDialogViewModel dataContext)
        {
            string error = null;
            if (string.IsNullOrEmpty(dataContext.Name))
            {
                error = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            else if (dataContext.Name.IndexOfAny(this._invalidFileNameChars) >= 0)
            {
                error = LocalizationService.Localize("GenericDialog_Validation_InvalidFileNameChars");
            }

            return error;
        }
    }
}
