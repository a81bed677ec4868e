using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.SignatureEditor.Highlighters
{
    /// <summary>
    /// Highlighter implementation that matches a list of whole words
    /// </summary>
    public class NRegExWordHighlighter : Highlighter
    {
        /// <summary>
        /// Starts empty, so Ranges returns an empty list until words are added. The setter keeps
        /// the caller's list itself, so later edits to that list apply to the next Ranges call.
        /// </summary>
        private List<string> _words = new List<string>();

        // Empty constructor, may overload constructor with parameter to set it up
        public NRegExWordHighlighter()
        {
        }

        /// <summary>
        /// the words to express the range
        /// </summary>
        public List<string> Words
        {
            get => _words;
            set => _words = value;
        }

        /// <summary>
        /// whether or not the words in the regexp are case-sensitive
        /// </summary>
        public bool IsCaseSensitive { get; set; }

        /// <summary>
        /// Calculates the ranges
        /// </summary>
        public override List<CharacterRange> Ranges(string Text)
        {
            List<CharacterRange> resulting = new List<CharacterRange>();
            // Null entries are skipped. Each word is searched on its own, so ranges of different
            // words may overlap. Results are grouped by word in list order, then by position. A
            // word listed twice yields its ranges twice.
            foreach (var wd in _words.Where(w =>w != null))
            {
                Regex r = new Regex(GetRegexConformExpression(wd));
                var matches = r.Matches(Text);
                foreach (Match m in matches)
                {
                    resulting.Add(new CharacterRange(m.Index, m.Length));
                }
            }
            return resulting;
        }

        /// <summary>
        /// Checks the word for special characters and performs an escape where necessary, 
        /// and constructs a regex expression that matches exactly the word. <br></br>
        /// The RegEx expression searches for word boundaries ("\b") at the beginning and the end of the
        /// word ensuring, that "red" matches only "red" but not "redgreenblue".<br></br>
        /// An exception to the attempt of exact matching is when special characters as "+" are contained
        /// in the word. This would normally not be matched by a regex expression as the "+" express
        /// arbitrary characters. It is used in type names, and escaped with "\+".<br></br>
        /// Moreover, if there are trailing special characters, the consequential "\b" following is
        /// removed. If not, RegEx searches for a word boundary or end of word, which might lead to wrong
        /// results.
        /// </summary>
        /// <param name="word">The word which shall be prepared which might contain trailing
        ///  special characters.</param>
        private string GetRegexConformExpression(string word)
        {
            string wordWithEscapedCharacters = Regex.Escape(word);
            // Both prefixes open a group that the trailing part closes. (?i: makes only this group
            // case-insensitive.
            string leadingExpression = IsCaseSensitive ? "(\\b" : "(?i:\\b";
            // If escaping changed the length, the word held a regex metacharacter. A trailing \b would then
            // fail after such a non-word character, so (?!\w) only demands that no word character
            // follows. Example: "int+" becomes (\bint\+(?!\w)), or (?i:\bint\+(?!\w)) when
            // case-insensitive.
            string trailingExpression = word.Length == wordWithEscapedCharacters.Length ? "\\b)" : "(?!\\w))";
            string regexConformExpression = leadingExpression + wordWithEscapedCharacters + trailingExpression;
            return regexConformExpression;
        }
    }
}
