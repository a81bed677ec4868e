/*
 * Mutable, chainable builder that turns a free-text model name into code identifiers. Every
 * transforming method rewrites the single stored name in place and returns the same instance. A
 * chain such as ToCamelCase().ToIdentifier() thus applies its steps in order to one object, and
 * any earlier reference sees the result.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils
{
  public class ElementName
  {
    private string _name;

    private const string reInvalidIdentifierChar = @"[^a-zA-Z0-9_]";
    private const string reLowerPreceededByBlank = @"\s+([a-z])";
    private const string reWhitespace = @"\s+";

    /// <summary>
    /// Maps German umlauts and sharp s to ASCII spellings; looked up per invalid character by
    /// ProcessInvalidIdentifierChar.
    /// </summary>
    private static Hashtable IdentifierCharReplacements;

    public string Value
    {
      get { return _name; }
    }

    static ElementName() 
    {
      IdentifierCharReplacements = new Hashtable(20);
      IdentifierCharReplacements.Add("ä", "ae");
      IdentifierCharReplacements.Add("ö", "oe");
      IdentifierCharReplacements.Add("ü", "ue");
      IdentifierCharReplacements.Add("Ä", "Ae");
      IdentifierCharReplacements.Add("Ö", "Oe");
      IdentifierCharReplacements.Add("Ü", "Ue");
      IdentifierCharReplacements.Add("ß", "ss");
    }

    private ElementName(string i_name) 
    {
      _name = i_name;
    }

    /// <summary>
    /// Trims surrounding whitespace; requires a non-null string.
    /// </summary>
    public static ElementName Create(string s)
    {
      return new ElementName(s.Trim());
    }

    public ElementName Append(string suffix)
    {
      _name += suffix;
      return this;
    }

    public ElementName Prepend(string prefix)
    {
      _name = prefix + _name;
      return this;
    }

    /// <summary>
    /// Requires a non-empty name, since the first character is taken with Substring(0, 1).
    /// </summary>
    public ElementName FirstToLower()
    {
      int len = _name.Length;
      _name = _name.Substring(0, 1).ToLower() + _name.Substring(1, len-1);
      return this;
    }

    public ElementName FirstToUpper()
    {
      int len = _name.Length;
      _name = _name.Substring(0, 1).ToUpper() + _name.Substring(1, len-1);
      return this;
    }

    public ElementName ToLower()
    {
      _name = _name.ToLower();
      return this;
    }

    public ElementName ToUpper()
    {
      _name = _name.ToUpper();
      return this;
    }

    /// <summary>
    /// Replaces each character outside A-Z, a-z, 0-9 and underscore, one at a time: "Größe-Wert"
    /// becomes "Groesse_Wert", with ö and ß taken from the replacement table and the hyphen turned
    /// into "_".
    /// </summary>
    public ElementName ToIdentifier()
    {
      string newValue = Regex.Replace(
        _name, reInvalidIdentifierChar, new MatchEvaluator(ProcessInvalidIdentifierChar),
        RegexOptions.Compiled | RegexOptions.CultureInvariant);
      _name = newValue;
      return this;
    }

    public ElementName ToCamelCase()
    {
      return ToCamelCase(false);
    }

    /// <summary>
    /// Whitespace followed by a lowercase letter is collapsed and the letter uppercased, then
    /// remaining spaces are dropped: "customer order id" gives "customerOrderId", or
    /// "CustomerOrderId" with firstToUpper. Words already starting uppercase are just joined, and
    /// tabs not followed by a lowercase letter stay.
    /// </summary>
    public ElementName ToCamelCase(bool firstToUpper)
    {
      string newValue = Regex.Replace(_name, reLowerPreceededByBlank, new MatchEvaluator(ProcessCamelMatch),
        RegexOptions.Compiled | RegexOptions.CultureInvariant);
      _name = newValue;
      if (firstToUpper)
      {
        FirstToUpper();
      }
      _name = _name.Replace(" ", "");
      return this;
    }

    /// <summary>
    /// "order date" becomes "orderDate", then "OrderDate", then "GetOrderDate", or "getOrderDate"
    /// when firstCharUpper is false.
    /// </summary>
    public ElementName ToGetterName(bool firstCharUpper)
    {
      string d = firstCharUpper ? "Get" : "get";
      return ToCamelCase().ToIdentifier().FirstToUpper().Prepend(d);
    }

    /// <summary>
    /// Same chain as ToGetterName with a "Set"/"set" prefix.
    /// </summary>
    public ElementName ToSetterName(bool firstCharUpper)
    {
      string d = firstCharUpper ? "Set" : "set";
      return ToCamelCase().ToIdentifier().FirstToUpper().Prepend(d);
    }

    /// <summary>
    /// Removes every run of whitespace without changing letter case.
    /// </summary>
    public ElementName RemoveWhitespace()
    {
      string newValue = Regex.Replace(_name, reWhitespace, new MatchEvaluator(ProcessCharToRemove),
        RegexOptions.Compiled | RegexOptions.CultureInvariant);
      _name = newValue;
      return this;
    }

    private static string ProcessCamelMatch(Match m) 
    {
      return m.Groups[1].Value.ToUpper();
    }

    private static string ProcessInvalidIdentifierChar(Match m)
    {
      string invChar = m.Value;
      // Hashtable returns null for a missing key, so any other invalid character becomes "_".
      string replacementString = IdentifierCharReplacements[invChar] as string;
      if (replacementString == null)
      {
        replacementString = "_";
      }
      return replacementString;
    }

    private static string ProcessCharToRemove(Match m)
    {
      return "";
    }

    public override string ToString()
    {
      return this.Value;
    }
  }
}
