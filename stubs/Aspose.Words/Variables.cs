// Stand-in for Aspose.Words (a paid library that is not to be used): the document variables of a document, as
// its VariableCollection offers them. They are the w:docVars of the document's settings part (DocumentFormat.OpenXml).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>The variables of a document by name, in document order.</summary>
    public class VariableCollection : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly WordprocessingDocument package;

        internal VariableCollection(WordprocessingDocument package)
        {
            this.package = package;
        }

        public int Count { get { return Items(false).Count(); } }

        /// <summary>The value of the variable, or null where the document has none of that name.</summary>
        public string this[string name]
        {
            get { return Items(false).Where(v => v.Name?.Value == name).Select(v => v.Val?.Value ?? string.Empty).FirstOrDefault(); }
            set { Add(name, value); }
        }

        public bool Contains(string name)
        {
            return Items(false).Any(v => v.Name?.Value == name);
        }

        /// <summary>Sets the variable, adding it where the document has none of that name.</summary>
        public void Add(string name, string value)
        {
            var variable = Items(true).FirstOrDefault(v => v.Name?.Value == name);
            if (variable == null)
                Variables(true).AppendChild(new W.DocumentVariable { Name = name, Val = value });
            else
                variable.Val = value;
        }

        public void Remove(string name)
        {
            foreach (var variable in Items(false).Where(v => v.Name?.Value == name).ToList())
                variable.Remove();
        }

        public void Clear()
        {
            foreach (var variable in Items(false).ToList())
                variable.Remove();
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return Items(false).Select(v => new KeyValuePair<string, string>(v.Name?.Value, v.Val?.Value ?? string.Empty)).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private IEnumerable<W.DocumentVariable> Items(bool create)
        {
            var variables = Variables(create);
            return variables == null ? Enumerable.Empty<W.DocumentVariable>() : variables.Elements<W.DocumentVariable>();
        }

        private W.DocumentVariables Variables(bool create)
        {
            var main = package.MainDocumentPart;
            var settingsPart = main.DocumentSettingsPart;
            if (settingsPart == null)
            {
                if (!create)
                    return null;
                settingsPart = main.AddNewPart<DocumentSettingsPart>();
            }
            if (settingsPart.Settings == null)
            {
                if (!create)
                    return null;
                settingsPart.Settings = new W.Settings();
            }
            var variables = settingsPart.Settings.GetFirstChild<W.DocumentVariables>();
            if (variables == null && create)
                variables = settingsPart.Settings.AppendChild(new W.DocumentVariables());
            return variables;
        }
    }
}
