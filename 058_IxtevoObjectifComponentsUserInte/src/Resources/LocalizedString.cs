/*
 * Declares string constants for localization keys, each set to exactly its own name. Code can then
 * pass a constant instead of typed key text, so a misspelled key fails at compile time rather than
 * at lookup. The keys cover feedback dialog validation messages and the fulltext manager dialog's
 * index status texts.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization.Resources
{
    /// <summary>
    /// Localization keys, each named as the key it holds, for LocalizationManager.Localize.
    /// </summary>
    public static class LocalizedString
    {
        public const string FeedbackDialog_Validation_NameMustNotBeNull = "FeedbackDialog_Validation_NameMustNotBeNull";
        public const string FeedbackDialog_Validation_EmailMustNotBeNull = "FeedbackDialog_Validation_EmailMustNotBeNull";
        /// <summary>
        /// Kept apart from EmailMustNotBeNull: one key covers a missing address, this one an
        /// invalid address.
        /// </summary>
        public const string FeedbackDialog_Validation_EmailMustBeValid = "FeedbackDialog_Validation_EmailMustBeValid";
        public const string FeedbackDialog_Validation_SubjectMustNotBeNull = "FeedbackDialog_Validation_SubjectMustNotBeNull";
        public const string FeedbackDialog_Validation_BodyMustNotBeNull = "FeedbackDialog_Validation_BodyMustNotBeNull";
        public const string FulltextManagerDialog_IndexStatus_Correct = "FulltextManagerDialog_IndexStatus_Correct";
        public const string FulltextManagerDialog_IndexStatus_Create = "FulltextManagerDialog_IndexStatus_Create";
        public const string FulltextManagerDialog_IndexStatus_Merge = "FulltextManagerDialog_IndexStatus_Merge";
    }
}
