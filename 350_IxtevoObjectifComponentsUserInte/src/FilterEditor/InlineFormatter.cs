/*
 * Splits a format string into WPF inlines: plain text becomes runs, and each {Name} placeholder
 * becomes the Inline held by the source's property of that name.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Documents;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.FilterEditor
{
  public static class InlineFormatter
  {
    public static IEnumerable<Inline> FormatWith(string format, object source)
    {
      if (format == null)
        throw new ArgumentNullException("format");

      List<Inline> inlines = new List<Inline>();
      // The capturing group keeps placeholders in the split result, so "Show {ParamType} rows"
      // yields "Show ", "{ParamType}" and " rows"; an unclosed "{Name" has no closing brace and
      // stays plain text.
      foreach (string match in Regex.Split(format, @"({[^}]+}?)"))
      {
        if (match.StartsWith("{") && match.EndsWith("}"))
        {
          var expression = match.Substring(1, match.Length - 2).Trim();
          inlines.Add(Eval(source, expression));
        }
        else
        {
          inlines.Add(new Run(match));
        }
      }

      return inlines;
    }

    private static Inline Eval(object source, string expression)
    {
      try
      {
        // A missing property makes GetProperty return null, and the failing call is reported as a
        // FormatException; a property value that is not an Inline yields null.
        return source.GetType().GetProperty(expression).GetValue(source, null) as Inline;
      }
      catch (Exception ex)
      {
        throw new FormatException(string.Format("InlineFormatter: source ({0}) has no property {1}\n{2}", source, expression, ex));
      }
    }
  }
}
