/*
 * Appends a line to a StringBuilder, prefixed by a given number of spaces and optionally formatted
 * with placeholders; the two narrower overloads forward to the params overload.
 */
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreExtensions
{
    public static class StringBuilderExtensions
    {
        public static void AppendLine(this StringBuilder stringBuilder, int indent, string stringToAdd)
        {
            stringBuilder.AppendLine(indent, stringToAdd, new object[0]);
        }

        public static void AppendLine(this StringBuilder stringBuilder, int indent, string stringToAdd, object placeholder)
        {
            stringBuilder.AppendLine(indent, stringToAdd, new[] {placeholder});
        }

        public static void AppendLine(this StringBuilder stringBuilder, int indent, string stringToAdd, params object[] placeholders)
        {
            var sIndent = indent <= 0 ?
                string.Empty :
                new string(' ', indent);
            // With no placeholders the text is appended unformatted, so literal braces are kept;
            // for example indent 2, "a{0}" and 7 give "  a7".
            var sPlaceholder = placeholders == null || !placeholders.Any() ? stringToAdd : string.Format(stringToAdd, placeholders);
            stringBuilder.AppendLine(string.Format("{0}{1}", sIndent, sPlaceholder));
        }
    }
}
