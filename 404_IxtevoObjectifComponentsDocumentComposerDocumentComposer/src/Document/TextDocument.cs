using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.CustomProperties;
using DocumentFormat.OpenXml.Packaging;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer
{
    /// <summary>
    /// A Word document over its node tree.
    /// </summary>
    internal partial class TextDocument : ITextDocument
    {
        public TextDocument(Aspose.Words.Document underlyingDocument, string fileName = null)
        {
            UnderlyingDocument = underlyingDocument;
            FileName = fileName;
        }

        public Aspose.Words.Document UnderlyingDocument { get; private set; }

        /// <summary>
        /// The file the document was loaded from, or null for a document read from a stream.
        /// </summary>
        public string FileName { get; private set; }

        public IEnumerable<KeyValuePair<string, string>> GetVariables()
        {
            return UnderlyingDocument.Variables.ToList();
        }

        public void UpdateDocumentProperties(string userName, DateTime time, bool updateAccessTime)
        {
            var properties = UnderlyingDocument.BuiltInDocumentProperties;
            properties.LastSavedBy = userName;
            if (updateAccessTime)
            {
                properties.LastSavedTime = time;
            }
        }

        public Stream GetDocumentAsStream(FileFormat format)
        {
            var stream = new MemoryStream();
            UnderlyingDocument.Save(stream);
            stream.Position = 0;
            return stream;
        }

        public string ReadDocumentProperty(string name)
        {
            var builtIn = typeof(Aspose.Words.BuiltInDocumentProperties).GetProperty(name);
            if (builtIn == null)
            {
                // Any other name is a custom property's; a document without it gives null.
                return CustomProperties(false)?.Elements<CustomDocumentProperty>().FirstOrDefault(p => p.Name == name)?.InnerText;
            }
            return Convert.ToString(builtIn.GetValue(UnderlyingDocument.BuiltInDocumentProperties));
        }

        public void SetDocumentProperty(string name, string value)
        {
            var builtIn = typeof(Aspose.Words.BuiltInDocumentProperties).GetProperty(name);
            if (builtIn != null)
            {
                builtIn.SetValue(UnderlyingDocument.BuiltInDocumentProperties, value);
                return;
            }
            var properties = CustomProperties(true);
            properties.Elements<CustomDocumentProperty>().Where(p => p.Name == name).ToList().ForEach(p => p.Remove());
            int id = properties.Elements<CustomDocumentProperty>().Select(p => p.PropertyId?.Value ?? 1).DefaultIfEmpty(1).Max() + 1;
            properties.AppendChild(new CustomDocumentProperty(new DocumentFormat.OpenXml.VariantTypes.VTLPWSTR(value ?? string.Empty))
            {
                FormatId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}",
                PropertyId = id,
                Name = name
            });
        }

        public void RemoveDocumentProperty(string name)
        {
            CustomProperties(false)?.Elements<CustomDocumentProperty>().Where(p => p.Name == name).ToList().ForEach(p => p.Remove());
        }

        /// <summary>
        /// The custom properties of the document; with create, made where it has none.
        /// </summary>
        private Properties CustomProperties(bool create)
        {
            var package = UnderlyingDocument.Package;
            var part = package.CustomFilePropertiesPart;
            if (part == null && create)
            {
                part = package.AddCustomFilePropertiesPart();
            }
            if (part != null && part.Properties == null && create)
            {
                part.Properties = new Properties();
            }
            return part?.Properties;
        }

        public void SetVariable(string name, string value)
        {
            UnderlyingDocument.Variables[name] = value;
        }

        public void UnCustomizeDocument()
        {
            // The Office runtime loads a document's add-in from these two custom properties.
            Edit(package =>
            {
                var properties = package.CustomFilePropertiesPart?.Properties;
                if (properties == null)
                {
                    return;
                }
                foreach (var property in properties.Elements<CustomDocumentProperty>().Where(p => p.Name == "_AssemblyName" || p.Name == "_AssemblyLocation").ToList())
                {
                    property.Remove();
                }
                properties.Save();
            });
        }

        public void Save()
        {
            SaveAs(FileName);
        }

        public void SaveAs(string fileName)
        {
            using (var file = File.Create(fileName))
            {
                UnderlyingDocument.Save(file);
            }
            FileName = fileName;
        }

        /// <summary>
        /// Changes the document's WordprocessingML package and reads the document anew from it.
        /// </summary>
        internal void Edit(Action<WordprocessingDocument> change)
        {
            using (var stream = GetDocumentAsStream(FileFormat.Word))
            {
                using (var package = WordprocessingDocument.Open(stream, true))
                {
                    change(package);
                }
                stream.Position = 0;
                UnderlyingDocument = new Aspose.Words.Document(stream);
            }
        }
    }
}
