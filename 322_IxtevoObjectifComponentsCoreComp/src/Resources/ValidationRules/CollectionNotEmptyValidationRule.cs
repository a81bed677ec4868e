/*
 * A WPF validation rule that fails when the bound value is not a non-empty sequence of objects. It
 * returns a message looked up through a localization key that can be replaced.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.ValidationRules
{
    public class CollectionNotEmptyValidationRule : ValidationRule
    {
        /// <summary>
        /// The rule runs on the raw value before conversion. The true argument also makes it
        /// validate when the target is updated from the source, so an empty initial value shows the
        /// error at once.
        /// </summary>
        public CollectionNotEmptyValidationRule() : base(ValidationStep.RawProposedValue, true)
        {
            ErrorMessageLocalizationKey = "GenericDialog_Validation_NoSelectedElement";
        }

        public string ErrorMessageLocalizationKey { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Covariance lets any sequence of reference types pass this cast. A List<int>,
            // however, gives null and so fails validation just like an empty list.
            var collection = value as IEnumerable<object>;
            if ((collection == null) || !collection.Any())
            {
                return new ValidationResult(false, LocalizationService.Localize(ErrorMessageLocalizationKey));
            }

            return ValidationResult.ValidResult;
        }
    }
}
