/*
 * Turns free-text names into identifier strings with a mutable builder. Create trims the input,
 * and each transform rewrites the one stored string and returns the same instance, so chained
 * calls apply in order and change the object they began from. ToGetterName and ToSetterName
 * combine camel-casing, identifier cleanup and capitalisation, then add a prefix.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassXaml
{
	/// <summary>
	/// String-based helper class to convert simple english names to camel-case
	/// identifiers.
	/// </summary>

	internal class ElementName
	{
		public string Value
		{
			get { return _name; }
		}
		private string _name;

		/// <summary>
		/// Filled once by the static constructor; each key is a single character matched by one hit
		/// of reInvalidIdentifierChar.
		/// </summary>
		private static Hashtable IdentifierCharReplacements;
		private const string reWhitespace = @"\s+";
		/// <summary>
		/// Captures the lower-case letter after a whitespace run so it can be upper-cased;
		/// whitespace before capitals or digits isn't matched.
		/// </summary>
		private const string reLowerPreceededByBlank = @"\s+([a-z])";
		private const string reInvalidIdentifierChar = @"[^a-zA-Z0-9_]";

		static ElementName ()
		{
			IdentifierCharReplacements = new Hashtable (20);
			IdentifierCharReplacements.Add ("ä", "ae");
			IdentifierCharReplacements.Add ("ö", "oe");
			IdentifierCharReplacements.Add ("ü", "ue");
			IdentifierCharReplacements.Add ("Ä", "Ae");
			IdentifierCharReplacements.Add ("Ö", "Oe");
			IdentifierCharReplacements.Add ("Ü", "Ue");
			IdentifierCharReplacements.Add ("ß", "ss");
		}

		private ElementName (string i_name)
		{
			_name = i_name;
		}

		public static ElementName Create (string s)
		{
			return new ElementName (s.Trim ());
		}

		public ElementName Append (string suffix)
		{
			_name += suffix;
			return this;
		}

		public ElementName Prepend (string prefix)
		{
			_name = prefix + _name;
			return this;
		}

		/// <summary>
		/// Needs a non-empty name, since Substring(0, 1) throws on an empty string.
		/// </summary>
		public ElementName FirstToLower ()
		{
			int end = _name.Length;
			_name = _name.Substring (0, 1).ToLower () + _name.Substring (1, end - 1);
			return this;
		}

		public ElementName FirstToUpper ()
		{
			int end = _name.Length;
			_name = _name.Substring (0, 1).ToUpper () + _name.Substring (1, end - 1);
			return this;
		}

		public ElementName ToLower ()
		{
			_name = _name.ToLower ();
			return this;
		}

		public ElementName ToUpper ()
		{
			_name = _name.ToUpper ();
			return this;
		}

		/// <summary>
		/// Characters outside ASCII letters, digits and underscore come from the table or become
		/// "_", so "Größe-1" becomes "Groesse_1".
		/// </summary>
		public ElementName ToIdentifier ()
		{
			var newName = Regex.Replace (
							_name,
							reInvalidIdentifierChar,
							new MatchEvaluator (ProcessInvalidIdentifierChar),
							RegexOptions.Compiled | RegexOptions.CultureInvariant);
			_name = newName;
			return this;
		}

		public ElementName ToCamelCase ()
		{
			return ToCamelCase (false);
		}

		/// <summary>
		/// "order total" gives "orderTotal"; "Order Total" has no match and only loses its space,
		/// giving "OrderTotal".
		/// </summary>
		public ElementName ToCamelCase (bool firstToUpper)
		{
			var newName = Regex.Replace (
							_name,
							reLowerPreceededByBlank,
							new MatchEvaluator (ProcessCamelMatch),
							RegexOptions.Compiled | RegexOptions.CultureInvariant);
			_name = newName;
			if (firstToUpper)
				FirstToUpper ();
			_name = _name.Replace (" ", "");
			return this;
		}

		/// <summary>
		/// "order total" becomes "orderTotal", then "OrderTotal", then "getOrderTotal" or
		/// "GetOrderTotal".
		/// </summary>
		public ElementName ToGetterName (bool firstCharUpper)
		{
			var getterPrefix = firstCharUpper ? "Get" : "get";
			return
				ToCamelCase ()
				.ToIdentifier ()
				.FirstToUpper ()
				.Prepend (getterPrefix);
		}

		public ElementName ToSetterName (bool firstCharUpper)
		{
			var setterPrefix = firstCharUpper ? "Set" : "set";
			return
				ToCamelCase ()
				.ToIdentifier ()
				.FirstToUpper ()
				.Prepend (setterPrefix);
		}


		public ElementName RemoveWhitespace ()
		{
			var newName = Regex.Replace (
							_name,
							reWhitespace,
							new MatchEvaluator (ProcessCharToRemove),
							RegexOptions.Compiled | RegexOptions.CultureInvariant);
			_name = newName;
			return this;
		}

		private static string ProcessCamelMatch (Match m)
		{
			return m.Groups[1].Value.ToUpper ();
		}

		private static string ProcessInvalidIdentifierChar (Match m)
		{
			var key = m.Value;
			var val = IdentifierCharReplacements[key] as string;
			if (val == null)
				val = "_";

			return val;
		}

		private static string ProcessCharToRemove (Match m)
		{
			return "";
		}


		public override string ToString ()
		{
			return Value;
		}
	}
}
