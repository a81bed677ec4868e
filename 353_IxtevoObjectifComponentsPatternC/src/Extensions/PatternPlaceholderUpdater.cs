using Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions
{
  /// <summary>
  /// Responsible on substituting of placeholders from pattern dependencies.
  /// </summary>
  internal static class PatternPlaceholderUpdater
  {
    /// <summary>
    /// Unlike the list in the entity name helpers, this one keeps the directory separator, so a
    /// substituted value may still hold path segments.
    /// </summary>
    private static readonly char[] NotAllowedCharacters =
      Path.GetInvalidFileNameChars().Where(c => c != Path.DirectorySeparatorChar).ToArray();

    /// <summary>
    /// Updates only name of the new element with name placeholders.
    /// </summary>
    /// <param name="patternInfo">The information about pattern.</param>
    /// <param name="valueToUpdate">value which will be updated.</param>
    /// <returns>Updated name value.</returns>
    public static string UpdateNamePlaceholders(ApplyPatternInfo patternInfo, string valueToUpdate)
    {
      // Name placeholders only, with no character replacement; the identifier placeholder is left
      // for callers that pass one.
      var updated = UpdateUserDefinedPlaceholders(patternInfo.NamePlaceholders, valueToUpdate);
      return UpdatePredefinedDynamicPlaceholders(patternInfo, updated);
    }

    /// <summary>
    /// Updates only name of the new element with name placeholders.
    /// </summary>
    /// <param name="patternInfo">The information about pattern.</param>
    /// <param name="valueToUpdate">value which will be updated.</param>
    /// <param name="identifier">The value of the identifier for name placeholder.</param>
    /// <returns>Updated name value.</returns>
    public static string UpdateNamePlaceholders(ApplyPatternInfo patternInfo, string valueToUpdate, string identifier)
    {
      var updated = UpdateUserDefinedPlaceholders(patternInfo.NamePlaceholders, valueToUpdate);
      updated = UpdatePredefinedDynamicPlaceholders(patternInfo, updated);
      // The identifier goes in last, so a user or predefined value that holds the identifier
      // placeholder text is also substituted.
      return UpdateIdentifierPlaceholder(updated, identifier, isRtf: false, replaceNotValidCharacters: false);
    }

    /// <summary>
    /// Updates new element with placeholders.
    /// </summary>
    /// <param name="patternInfo">The information about pattern.</param>
    /// <param name="valueToUpdate">value which will be updated.</param>
    /// <param name="name">The value of the name for name placeholder.</param>
    /// <param name="identifier">The value of the identifier for name placeholder.</param>
    /// <param name="isRtf">If rtf placeholders should be replaced.</param>
    /// <param name="replaceNotValidCharacters">If invalid characters should be replaced.</param>
    /// <returns>Updated value.</returns>
    public static string UpdateElementPlaceholders(ApplyPatternInfo patternInfo, string valueToUpdate, string name, string identifier, bool isRtf, bool replaceNotValidCharacters)
    {
      // User values go in first, so a user value that contains a predefined, name or identifier
      // placeholder is expanded by the later steps.
      var userPlbs = UpdateUserDefinedPlaceholders(
        isRtf ? patternInfo.AllRtfPlaceholders : patternInfo.AllPlaceholders,
        valueToUpdate,
        replaceNotValidCharacters);

      var dynPlbs = UpdatePredefinedDynamicPlaceholders(patternInfo, userPlbs, isRtf, replaceNotValidCharacters);
      var additional = UpdateAdditionalDynamicPlaceholders(dynPlbs, name, identifier, isRtf, replaceNotValidCharacters);
      return additional;
    }

    /// <summary>
    /// Updates user defined placeholders (placeholders configured by user for PA or Document of PA).
    /// </summary>
    /// <param name="userPlaceholders">User placeholders.</param>
    /// <param name="valueToUpdate">value which will be updated.</param>
    /// <param name="replaceNotValidCharacters">If invalid characters should be replaced.</param>
    /// <returns>Updated value.</returns>
    private static string UpdateUserDefinedPlaceholders(IDictionary<string, string> userPlaceholders, string valueToUpdate, bool replaceNotValidCharacters = false)
    {
      var result = valueToUpdate;
      // Plain ordinal replacement in dictionary order; a value inserted by one key can be matched
      // by a later key.
      foreach (var kv in userPlaceholders)
      {
        var placeholder = kv.Key;
        // A null user value removes the placeholder instead of leaving it in place.
        var sub = GetValueWithoutInvalidCharacters(kv.Value ?? string.Empty, replaceNotValidCharacters);
        result = result.Replace(placeholder, sub);
      }

      return result;
    }

    /// <summary>
    /// Updates predefined dynamic placeholders.
    /// </summary>
    /// <param name="patternInfo">The information about pattern.</param>
    /// <param name="valueToUpdate">value which will be updated.</param>
    /// <param name="isRtf">If rtf placeholders should be replaced.</param>
    /// <param name="replaceNotValidCharacters">If invalid characters should be replaced.</param>
    /// <returns>Updated value.</returns>
    private static string UpdatePredefinedDynamicPlaceholders(ApplyPatternInfo patternInfo, string valueToUpdate, bool isRtf = false, bool replaceNotValidCharacters = false)
    {
      var result = valueToUpdate;

      // A null input gives an empty result here; the user-defined step calls Replace on its input
      // and so needs a non-null value.
      if (result == null)
      {
        return string.Empty;
      }

      foreach (var predefinedPlaceholder in isRtf ? patternInfo.AllPredefinedDynamicRtfPlaceholders : patternInfo.AllPredefinedDynamicPlaceholders)
      {
        // Keys are used as regex patterns and matched ignoring case, and each value is produced at
        // call time, so the same pattern info can give different results per element.
        result = Regex.Replace(
          result,
          predefinedPlaceholder.Key,
          GetValueWithoutInvalidCharacters(predefinedPlaceholder.Value(), replaceNotValidCharacters),
          RegexOptions.IgnoreCase);
      }

      return result;
    }

    private static string UpdateAdditionalDynamicPlaceholders(string valueToUpdate, string name, string identifier, bool isRtf, bool replaceNotValidCharacters)
    {
      var specialPlaceholdersUpdated = UpdateIdentifierPlaceholder(valueToUpdate, identifier, isRtf, replaceNotValidCharacters);
      return UpdatePlaceholder(
        isRtf ? ApplyPatternInfo.RegexRtfNamePlaceholder : ApplyPatternInfo.RegexNamePlaceholder,
        specialPlaceholdersUpdated,
        name,
        isRtf,
        replaceNotValidCharacters);
    }

    private static string UpdateIdentifierPlaceholder(string valueToUpdate, string identifier, bool isRtf, bool replaceNotValidCharacters)
    {
      return UpdatePlaceholder(
        isRtf ? ApplyPatternInfo.RegexRtfIdentifierPlaceholder : ApplyPatternInfo.RegexIdentifierPlaceholder,
        valueToUpdate,
        identifier,
        isRtf,
        replaceNotValidCharacters);
    }

    private static string UpdatePlaceholder(string placeholderRegexTemplate, string valueToUpdate, string valueToSet, bool isRtf, bool replaceNotValidCharacters)
    {
      var sub = GetValueWithoutInvalidCharacters(valueToSet, replaceNotValidCharacters);
      // The value is made RTF compatible after the invalid characters are replaced, so the
      // replacement works on plain text.
      sub = isRtf ? ApplyPatternInfo.GetRtfCompatibleString(sub) : sub;
      // The value is used as a regex replacement string, so a '$' in a name or identifier is read
      // as a substitution token.
      return Regex.Replace(
        valueToUpdate,
        placeholderRegexTemplate,
        sub,
        RegexOptions.IgnoreCase);
    }

    private static string GetValueWithoutInvalidCharacters(string value, bool replaceNotValidCharacters)
    {
      if (value == null)
      {
        return string.Empty;
      }

      // Each invalid character becomes '_', so the length stays the same, for example "a:b" gives
      // "a_b".
      return replaceNotValidCharacters
        ? NotAllowedCharacters.Aggregate(
            value,
            (c1, c2) => c1.Replace(c2, '_'))
        : value;
    }
  }
}
