/*
 * Holds the string keys used to look up localized password validation messages. Each value is a
 * lookup key, not display text, and some keys differ from the constant names.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreCommon.Constants
{
public static class PasswordErrorLocalizationKeys
{
    public const string EmptyPassword = "PasswordValidation_PasswordMustNotBeNull";

    public const string TemporaryPasswordExpired = "PasswordValidation_TemporaryPasswordExpired";

    public const string PasswordAlreadyUsed = "PasswordValidation_PasswordAlreadyUsed";

    public const string PasswordAlreadyUsed_Extended = "PasswordValidation_PasswordAlreadyUsed_Extended";

    public const string MustContainSmallAndCapitalLetter = "PasswordValidation_MustContainSmallAndCapitalLetter";

    public const string MustContainNumber = "PasswordValidation_MustContainNumber";

    public const string MustContainSpecialCharacter = "PasswordValidation_MustContainSpecialCharacter";

    public const string PasswordMustHaveMinLength = "PasswordValidation_PasswordMustHaveMinLength";

    /// <summary>
    /// The constant name and the key differ here. Lookups use the string value, so renaming the
    /// constant changes nothing, but editing the string changes which entry is found.
    /// </summary>
    public const string PasswordsDoNotMatch = "PasswordValidation_SecurePasswordsMismatch";

    public const string PasswordContainsNotAllowedChars = "PasswordValidation_PasswordContainsNotAllowedChars";
}
}
