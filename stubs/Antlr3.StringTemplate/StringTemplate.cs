// Stand-in for StringTemplate 3 (Antlr3.StringTemplate: Antlr3.ST, Antlr3.ST.Language), which no
// registry serves. A group of templates written in angle-bracket syntax is handed on to
// StringTemplate 4 (Domemtech.StringTemplate4), which reads and renders it; the StringTemplate 3
// group header ("group Name;"), which version 4 no longer takes, is dropped first.
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using Antlr4.StringTemplate;

namespace Antlr3.ST
{
    /// <summary>A named set of templates.</summary>
    public class StringTemplateGroup
    {
        private static readonly Regex GroupHeader = new Regex(@"^\s*group\s+[\w.]+\s*(:\s*[\w.]+\s*)?(implements\s+[\w.,\s]+)?;", RegexOptions.Compiled);

        private readonly TemplateGroup _group;

        /// <summary>An empty group named name whose templates use the given lexer's delimiters.</summary>
        public StringTemplateGroup(string name, Type lexer)
        {
            Name = name;
            _group = new TemplateGroup('<', '>');
        }

        /// <summary>The group read from a group file in angle-bracket syntax.</summary>
        public StringTemplateGroup(TextReader reader)
        {
            string text = reader.ReadToEnd();
            Match header = GroupHeader.Match(text);
            Name = header.Success ? Regex.Match(header.Value, @"group\s+([\w.]+)").Groups[1].Value : "group";
            if (header.Success)
                text = text.Substring(0, header.Index) + text.Substring(header.Index + header.Length);
            _group = new TemplateGroupString(Name, text, '<', '>');
        }

        public string Name { get; }

        /// <summary>A new instance of template name with the given attributes set.</summary>
        public StringTemplate GetInstanceOf(string name, IDictionary attributes)
        {
            Template template = _group.GetInstanceOf(name);
            if (template == null)
                throw new ArgumentException(string.Format("Can't find template {0} in group {1}", name, Name), nameof(name));
            if (attributes != null)
            {
                foreach (DictionaryEntry attribute in attributes)
                {
                    if (attribute.Value != null)
                        template.Add((string)attribute.Key, attribute.Value);
                }
            }
            return new StringTemplate(template);
        }
    }

    /// <summary>One template instance with its attributes; ToString renders it.</summary>
    public class StringTemplate
    {
        private readonly Template _template;

        internal StringTemplate(Template template)
        {
            _template = template;
        }

        public override string ToString()
        {
            return _template.Render();
        }
    }
}

namespace Antlr3.ST.Language
{
    /// <summary>Names the angle-bracket delimiters (&lt;attribute&gt;) of a group's templates.</summary>
    public class AngleBracketTemplateLexer
    {
    }
}
