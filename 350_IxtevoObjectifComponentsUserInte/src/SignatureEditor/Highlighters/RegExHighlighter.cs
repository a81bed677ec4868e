using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.SignatureEditor.Highlighters
{
    /// <summary>
    /// Implementation of highlighted text based on  a regex expression
    /// </summary>
    public class RegExHighlighter : Highlighter
    {
        // Regular expression string
        public string RegexString { get; set; }

        /// <summary>
        /// Calculates the ranges
        /// </summary>
        public override List<CharacterRange> Ranges(string Text)
        {
            List<CharacterRange> resulting = new List<CharacterRange>();
            // The pattern is compiled on every call. A null or invalid RegexString makes the Regex
            // constructor throw.
            Regex r = new Regex(RegexString);
            var matches = r.Matches(Text);
            // Matches come left to right and never overlap.
            foreach (Match m in matches)
            {
                resulting.Add(new CharacterRange(m.Index, m.Length));
            }
            return resulting;
        }
    }
}
