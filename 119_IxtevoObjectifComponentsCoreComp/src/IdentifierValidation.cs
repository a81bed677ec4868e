using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierValidation
{
    /// <summary>
    /// Validation service class for identifier patterns (<see cref="IdentifierPattern"/>)
    /// </summary>
    public class IdentifierValidation
    {
	    /// <summary>
	    /// list of tokens, that are parsed from a pattern and used to generate an identifiert 
	    /// </summary>
	    protected static readonly string[] Patterns =
		    {"(UDP\\([a-zA-Z0-9_-]+[\\sa-zA-Z0-9_-]*\\))", "(GUID)", "(UID)", "(UUP)", "(SYSID)", "(SYSTEM)", "(USRID)", "(USER)", "(ID\\([1-9]+[0-9]*\\))", "((ID))",
		    "[Y]{4}", "[Y]{2}", "[M]{2}", "[M]", "[D]{2}", "[D]",
		    "(HH)", "(hh)", "[T]", "(mm)", "(ss)", "(tt)",
		    "(W)"};

        private const string AllowedCharacters = @"(\.|:|,|;|-|_|\+|#|\s|\*|\||\/|\\|\{|\}|\(|\)|\[|\])";

        private const string GetPatternComponents = @"(\{[^\}]*\})";

	    /// <summary>
	    /// Each entry is a regex tested against the pattern once literals are stripped. One match
	    /// is enough, so the order of entries does not change the outcome.
	    /// </summary>
	    private static readonly string[] UnambiguousStructs =
	    {
		    "(GUID)", "(UID)", "((UUP).*(ID)+)", "((ID).*(UUP))", "((UUP).*((SYSID).*(tt)))"
	    };

		private static readonly Dictionary<char, char> Brackets = new Dictionary<char, char>
										{
											{'(', ')'},
											{'{', '}'},
											{'[', ']'}
										};

		private static readonly Dictionary<string, string> NonPatternComponents =
			new Dictionary<string, string>
				{
					{@"[^}{]*{", "{" },
					{@"}[^}{]*", "}"}
				};

		/// <summary>
		/// Check if only valid identifier tokens are contained
		/// </summary>
		/// <param name="identifierPattern">the identifier pattern, which should be checked</param>
		/// <returns>true, if the pattern contains only valid identifier tokens</returns>
		public static bool IsIdentifierPatternValid(string identifierPattern)
        {
            string result;
            return IsIdentifierPatternValid(identifierPattern, out result);
        }

	    /// <summary>
	    /// Check if the given identifier pattern generates unambiguous identifiers. 
	    /// </summary>
	    /// <param name="identifierPattern">the identifier pattern, which should be checked</param>
	    /// <param name="errorMessage">resource key of the error message</param>
	    /// <returns>true, if the pattern contains sufficient numbers of parts to generate unambiguous identifiers</returns>
	    public static bool IsExplicitIdentifierPattern(string identifierPattern, out string errorMessage)
	    {
		    var result = IsExplicitIdentifierPattern(identifierPattern);

		    // The error is a resource key and not display text. It is null on success.
		    errorMessage = result ? null : "IdentifierValidationGeneration_PatternNotUnambiguous";

		    return result;
	    }

		/// <summary>
		/// Check if the given identifier pattern generates unambiguous identifiers. 
		/// </summary>
		/// <param name="identifierPattern">the identifier pattern, which should be checked</param>
		/// <returns>true, if the pattern contains sufficient numbers of parts to generate unambiguous identifiers</returns>
		public static bool IsExplicitIdentifierPattern(string identifierPattern)
	    {
		    // Text outside every {...} section is cut away, keeping only the braces. For example,
		    // "A-{GUID}-B" becomes "{GUID}", so literal text can never satisfy a uniqueness rule.
		    var resolvedPattern = NonPatternComponents.Aggregate(identifierPattern,
			    (current, nonPatternComponent) =>
				    Regex.Replace(current, nonPatternComponent.Key, nonPatternComponent.Value));

		    foreach (var unambiguousStruct in UnambiguousStructs)
		    {
			    if (Regex.IsMatch(resolvedPattern, unambiguousStruct)) return true;
		    }

		    return false;
	    }

		/// <summary>
		/// Check if brackets are paired correctly and if only valid identifier tokens are contained
		/// </summary>
		/// <param name="identifierPattern">the identifier pattern, which should be checked</param>
		/// <param name="errorMessage">resource key of the error message</param>
		/// <remarks>
		/// valid identifier tokens are as defined in <value>Patterns</value> and any special characters.
		/// </remarks>
		/// <returns>true, if the pattern contains only valid identifier tokens</returns>
		public static bool IsIdentifierPatternValid(string identifierPattern, out string errorMessage)
        {
            errorMessage = null;
            // A null pattern fails here without setting an error message key.
            if (identifierPattern == null) return false;

	        /* check for each kind of bracket that it is opened before it is closed,
	         * that it is closed at the end and that it is not nested within a bracket of the same kind.
	         * valid: "abc{def}ghi(jkl)mno[pqr]stu"
	         * invalid: "abc{def{ghi}jkl}mno"
	         * invalid: "abc{def}ghi(jkl)}mno"
	         */
            var bracketCount = 0;
	        // bracketCount carries over from one bracket kind to the next. That is safe only
	        // because every pass that survives ends with a count of zero.
	        foreach (var pair in Brackets)
	        {
		        foreach (var currentChar in identifierPattern)
		        {
			        if (currentChar.CompareTo(pair.Key) == 0)
			        {
				        bracketCount++;
			        }
			        else if (currentChar.CompareTo(pair.Value) == 0)
			        {
				        bracketCount--;
			        }

			        if (bracketCount < 0)
			        {
				        errorMessage = "IdentifierValidationGeneration_BracketNotOpened";
				        return false;
			        }

			        // Depth is counted per kind, so "(...[...]...)" passes. Only a second open of
			        // the same kind counts as nesting.
			        if (bracketCount > 1)
			        {
				        errorMessage = "IdentifierValidationGeneration_NestedBracketsNotAllowed";
				        return false;
                    }
                }

		        // The count can never be negative at this point, so any positive value means an
		        // unclosed bracket of this kind.
		        if (bracketCount >= 1)
		        {
			        errorMessage = "IdentifierValidationGeneration_BracketNotClosed";
			        return false;
		        }
	        }

	        // A pattern with no {...} section is rejected. This includes an empty string, which
	        // passes the bracket checks.
	        if (!Regex.IsMatch(identifierPattern, GetPatternComponents))
            {
                errorMessage = "IdentifierValidationGeneration_NoPatternFound";
                return false;
            }

            foreach (var match in Regex.Matches(identifierPattern, GetPatternComponents))
            {
                var res = match.ToString();
                // Every token regex that matches this section is removed from it. What remains
                // should be only separators.
                res = Patterns.Where(pattern => Regex.IsMatch(res, pattern))
                    .Aggregate(res, (current, pattern) => Regex.Replace(current, pattern, ""));

                // string.Replace swaps every copy of this section text, not just the one matched.
                // Identical sections are therefore reduced together.
                identifierPattern = identifierPattern.Replace(match.ToString(), res);
            }

            // This runs after token removal, so literal text outside the sections is dropped
            // unchecked. Only section contents go on to the final check.
            foreach (var nonPatternComponent in NonPatternComponents)
            {
                identifierPattern = Regex.Replace(identifierPattern, nonPatternComponent.Key, nonPatternComponent.Value);
            }

            // After the separators are removed, any character left over is one that no token and
            // no allowed separator could explain.
            identifierPattern = Regex.Replace(identifierPattern, AllowedCharacters, "");
            errorMessage = ((identifierPattern.Length > 0) ? "IdentifierValidationGeneration_ValueNotValid" : null);

            return (errorMessage == null);
        }
    }
}
