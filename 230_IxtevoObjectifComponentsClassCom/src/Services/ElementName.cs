using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Services
{
    /// <summary>
    /// Manipulation of element names.
    /// </summary>
    public class ElementName
    {
        /// <summary>
        /// Mutable: every transformation below overwrites this value and returns the same instance
        /// for chaining.
        /// </summary>
        private string _name;



        #region Regular Expressions

        /// <summary>
        /// Matches invalid char in an identifier
        /// </summary>
        const string reInvalidIdentifierChar = @"[^a-zA-Z0-9_]";

        /// <summary>
        /// Matches lower case characters that are preceeded by whitespace
        /// </summary>
        const string reLowerPreceededByBlank = @"\s+([a-z])";


        /// <summary>
        /// Matches unnecessary whitespace
        /// </summary>
        const string reWhitespace = @"\s+";

        private static Hashtable IdentifierCharReplacements;

        #endregion

        /// <summary>
        /// Name value
        /// </summary>
        public string Value
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Initializer
        /// </summary>
        static ElementName()
        {
            // Lookup is by exact single-character string, as produced by a one-character regex
            // match.
            IdentifierCharReplacements = new Hashtable(20);
            IdentifierCharReplacements.Add("ä", "ae");
            IdentifierCharReplacements.Add("ö", "oe");
            IdentifierCharReplacements.Add("ü", "ue");
            IdentifierCharReplacements.Add("Ä", "Ae");
            IdentifierCharReplacements.Add("Ö", "Oe");
            IdentifierCharReplacements.Add("Ü", "Ue");
            IdentifierCharReplacements.Add("ß", "ss");
        }

        /// <summary>
        /// Prevent instantiation.
        /// </summary>
        private ElementName(string i_name)
        {
            // Instances are created only through Create, which trims the input.
            _name = i_name;
        }

        /// <summary>
        /// Creates an <code>ElementName</code> from a string.
        /// </summary>
        /// <param name="s">the name string</param>
        /// <returns>a new name instance</returns>

        public static ElementName Create(string s) {
            // Throws on a null string because Trim is called on it.
            return new ElementName(s.Trim());
        }

        public ElementName Append(string suffix) {
            _name = _name + suffix;
            return this;
        }

        public ElementName Prepend(string prefix) {
            _name = prefix + _name;
            return this;
        }

        public ElementName FirstToLower() {
            int l = _name.Length;
            if (l > 0)
            {
                // Empty names are left unchanged; for "name" this gives "name", for "Name" it
                // gives "name".
                _name = _name.Substring(0, 1).ToLower() + _name.Substring(1,l-1);
            }
            return this;
        }

        public ElementName FirstToUpper() {
            int l = _name.Length;
            if (l > 0)
            {
                _name = _name.Substring(0, 1).ToUpper() + _name.Substring(1, l - 1);
            }
            return this;
        }

        public ElementName ToLower() {
            _name = _name.ToLower();
            return this;
        }

        public ElementName ToUpper() {
            _name = _name.ToUpper();
            return this;
        }

        /// <summary>
        /// Converts a name into an identifier.
        /// </summary>
        /// <returns>name with new value</returns>
        /// <remarks>special chars like german &auml; are converted into ae and id so on.</remarks>
        public ElementName ToIdentifier() {
            // Every character outside ASCII letters, digits and underscore is replaced: mapped
            // umlauts and ß become their two-letter forms, anything else becomes "_", e.g. "Größe
            // x" becomes "Groesse_x".
            string res = Regex.Replace(_name, reInvalidIdentifierChar,
                        new MatchEvaluator(ProcessInvalidIdentifierChar),
                        RegexOptions.Compiled | RegexOptions.CultureInvariant);
            _name = res;
            return this;
        }

        /// <summary>
        /// Converts to a Name string name from a string with blanks into a camel case name.
        /// </summary>
        /// <returns></returns>
        public ElementName ToCamelCase() {
            return ToCamelCase(false);
        }

        /// <summary>
        /// Converts to a Name string name from a string with blanks into a camel case name.
        /// </summary>
        /// <returns></returns>
        public ElementName ToCamelCase(bool firstToUpper) {
            // Only a lowercase letter after whitespace is uppercased and the whitespace dropped
            // with it, e.g. "first name" becomes "firstName"; other blanks remain until the
            // Replace below.
            string res = Regex.Replace(_name, reLowerPreceededByBlank,
                        new MatchEvaluator(ProcessCamelMatch),
                        RegexOptions.Compiled | RegexOptions.CultureInvariant);
            _name = res;

            if (firstToUpper)
            {
                FirstToUpper();
            }

            // remove unnesessary blanks
            _name = _name.Replace(" ", "");

            return this;
        }

  
        public ElementName ToGetterName(bool firstCharUpper) {
            string prefix = (firstCharUpper) ? "Get" : "get";
            // Camel case runs before ToIdentifier so blanks are folded into capitals instead of
            // turning into "_"; e.g. "first name" with true gives "GetFirstName".
            return ToCamelCase().ToIdentifier().FirstToUpper().Prepend(prefix);
        }

        /// <summary>
        /// converts tosetter name
        /// </summary>
        /// <param name="firstCharUpper">if true prefix will be set to Set else the prefix will be set to set</param>
        /// <returns></returns>
        public ElementName ToSetterName(bool firstCharUpper) {
            string prefix = (firstCharUpper) ? "Set" : "set";
            // Same pipeline as the getter; "first name" with false gives "setFirstName".
            return ToCamelCase().ToIdentifier().FirstToUpper().Prepend(prefix);
        }

        /// <summary>
        /// removes unnecessary whitespace
        /// </summary>
        public ElementName RemoveWhitespace() {
            // Removes all whitespace runs, including inner ones, e.g. "a  b c" becomes "abc".
            string res = Regex.Replace(_name, reWhitespace,
                        new MatchEvaluator(ProcessCharToRemove),
                        RegexOptions.Compiled | RegexOptions.CultureInvariant);
            _name = res;
            return this;
        }

        /// <summary>
        /// Process lower case matches.
        /// </summary>
        private static string ProcessCamelMatch(Match m)
        {
            return m.Groups[1].Value.ToUpper();
        }

        /// <summary>
        /// Process Invalid Char
        /// </summary>
        /// <param name="m">the match</param>
        /// <returns>the replaced string</returns>
        private static string ProcessInvalidIdentifierChar(Match m)
        {
            string s = m.Value;
            string res = IdentifierCharReplacements[s] as string;
            // Characters with no mapping become a single underscore.
            if (res == null) res = "_";
            return res;
        }

        /// <summary>
        /// Process CharToRemove
        /// </summary>
        /// <param name="m">the match</param>
        /// <returns>the replaced string</returns>
        private static string ProcessCharToRemove(Match m)
        {
            return "";
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
