/*
 * Extension helpers for form controls: one finds the single opposite end of the query relationship
 * stored under a control reference's "Property" entry, the other checks text against a maximum
 * length and produces a localized message when the text is too long.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Helpers
{
    public static class FormControlPropertyHelper
    {
        public static QueryRelationshipTargetViewModel GetQueryRelationshipTargetViewModel(this FormControlReferenceViewModel contextViewModel)
        {
            if (contextViewModel == null)
                return null;

            QueryRelationshipPropertyViewModel relationshipProperty =
                contextViewModel.Properties["Property"].Value as QueryRelationshipPropertyViewModel;

            if (relationshipProperty == null)
                return null;

            // When the context is the source side, the counterpart is looked up among Targets,
            // otherwise among Sources; SingleOrDefault gives null for an empty list and throws if
            // there is more than one entry.
            return relationshipProperty.ContextIsSource
                ? relationshipProperty.Targets.SingleOrDefault()
                : relationshipProperty.Sources.SingleOrDefault();
        }

        public static bool ValidateTextLength(string value, long maxLength, out string validationMessage)
        {
            validationMessage = null;

            string textToValidate = value;

            // A limit of zero or less turns the check off, and null or whitespace-only text always
            // passes.
            if (maxLength <= 0 || String.IsNullOrWhiteSpace(value))
                return true;

            // Line breaks are removed before trimming, so they do not count towards the limit; for
            // example "ab\r\ncd" with limit 4 is measured as "abcd", length 4, and passes.
            textToValidate = textToValidate.Replace(Environment.NewLine, "");
            textToValidate = textToValidate.Replace("\r", "");
            textToValidate = textToValidate.Replace("\n", "");
            textToValidate = textToValidate.Trim();

            if (textToValidate.Length > maxLength)
            {
                validationMessage = String.Format(LocalizationService.Localize("GenericDialog_Validation_TextMaxLength"), maxLength);
                return false;
            }

            return true;
        }
    }
}
