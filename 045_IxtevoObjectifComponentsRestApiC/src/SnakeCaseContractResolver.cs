/*
 * Makes Newtonsoft.Json name each property in snake_case by overriding ResolvePropertyName with a
 * character-by-character converter. The converter lowercases every character and inserts
 * underscores at case and digit boundaries. A null or empty name is returned unchanged.
 */
using Newtonsoft.Json.Serialization;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices
{
    //This class changes the default json deserialization from PascalCase to snake_case
    public class SnakeCaseContractResolver : DefaultContractResolver
    {
        protected override string ResolvePropertyName(string propertyName)
        {
            return GetSnakeCase(propertyName);
        }

        private string GetSnakeCase(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            var result = "";
            for (int i = 0; i < input.Length; i++)
            {
                bool lastChar = i == input.Length - 1;
                bool secondToLastChar = i == input.Length - 2;
                char currentChar = input[i];
                char nextChar = lastChar ? default : input[i + 1];
                // At the end of the string the lookahead characters are '\0', which is neither
                // upper case nor a digit, so no boundary is detected there.
                char nextNextChar = !secondToLastChar && !lastChar ? input[i + 2] : default;

                result += char.ToLower(currentChar);
                // An underscore follows a lower-case letter when the next letter is upper case.
                // Inside a run of capitals, an underscore is added only where the run ends. For
                // example, "HtmlURLValue" becomes "html_url_value".
                if (!char.IsDigit(currentChar) && char.IsUpper(nextChar))
                {
                    if (char.IsUpper(currentChar))
                    {
                        if (!lastChar && !secondToLastChar && !char.IsUpper(nextNextChar))
                        {
                            result += "_";
                        }
                    }
                    else
                    {
                        result += "_";
                    }
                }
                // Letter–digit boundaries get an underscore in both directions, though never after
                // the last character. For example, "Item2Name" becomes "item_2_name".
                if (!char.IsDigit(currentChar) && char.IsDigit(nextChar))
                {
                    result += "_";
                }
                if (char.IsDigit(currentChar) && !char.IsDigit(nextChar) && !lastChar)
                {
                    result += "_";
                }
            }
            return result;
        }
    }
}
