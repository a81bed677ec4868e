/*
 * Splits a format string into literal text and {name} placeholders and turns it into a sequence of
 * text elements. Literal parts become runs, and each placeholder is replaced by the element stored
 * under its name.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Configuration
{
    public static class ConfigurationInlineFormatter
	{
		public static IEnumerable<TextElement> FormatWith(string format, Dictionary<string, FrameworkContentElement> source)
		{
			if (format == null)
			{
                throw new ArgumentNullException("format");
			}

			var fragments = new List<TextElement>();
			
			// The capturing group keeps placeholders in the result, so "Set {a} now" yields "Set
			// ", "{a}", " now". Because the closing brace is optional, an unclosed "{a" stays
			// literal text. Empty edge chunks still become empty runs.
			var chunks = Regex.Split(format, "({[^}]+}?)");
			foreach (var chunk in chunks)
			{
				// look for formatters {propertyName}
                if (chunk.StartsWith("{") && chunk.EndsWith("}"))
				{
                    // Removes the braces and trims, so "{ a }" is looked up as "a".
                    fragments.Add(Eval(source, chunk.Substring(1, chunk.Length - 2).Trim()));
				}
				else
				{
                    fragments.Add(new Run(chunk));
				}
			}
            return fragments;
		}

        private static TextElement Eval(Dictionary<string, FrameworkContentElement> source, string expression)
		{
            if (source.ContainsKey(expression))
            {
                return source[expression] as TextElement;
            }
            // An unknown name yields null, and that null is still added to the fragment list.
            return null;
		}
	}
}
