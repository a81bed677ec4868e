/*
 * A validation rule that rejects null or an empty string with a mandatory-field message and
 * accepts any other value, including whitespace-only text.
 */
using System.Globalization;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.ValidationRules
{
    public class DummyValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if ((value == null) || Equals(value, string.Empty))
            {
                return new ValidationResult(false, "The field is mandatory.");
            }

            return ValidationResult.ValidResult;
        }
    }
}
