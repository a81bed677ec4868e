// Stand-in for Aspose.Words.Properties (Aspose.Words is a paid library that is not to be used): the custom document
// properties, as the CustomDocumentProperties collection offers them. They are the custom file properties part of the
// WordprocessingML package (DocumentFormat.OpenXml).
using System;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using CP = DocumentFormat.OpenXml.CustomProperties;
using VT = DocumentFormat.OpenXml.VariantTypes;

namespace Aspose.Words.Properties
{
    /// <summary>A document property: its name and value.</summary>
    public class DocumentProperty
    {
        internal DocumentProperty(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }

        public override string ToString()
        {
            return Convert.ToString(Value);
        }
    }

    /// <summary>The custom properties of a document by name (names compare without case).</summary>
    public class CustomDocumentProperties
    {
        private readonly WordprocessingDocument package;

        internal CustomDocumentProperties(WordprocessingDocument package)
        {
            this.package = package;
        }

        /// <summary>The property of that name, or null where the document has none.</summary>
        public DocumentProperty this[string name]
        {
            get
            {
                var property = Find(name);
                return property == null ? null : new DocumentProperty(property.Name.Value, property.InnerText);
            }
        }

        /// <summary>Adds a text property.</summary>
        public DocumentProperty Add(string name, string value)
        {
            var part = package.CustomFilePropertiesPart ?? package.AddCustomFilePropertiesPart();
            var properties = part.Properties ?? (part.Properties = new CP.Properties());
            int id = properties.Elements<CP.CustomDocumentProperty>().Select(p => p.PropertyId?.Value ?? 1).DefaultIfEmpty(1).Max() + 1;
            properties.AppendChild(new CP.CustomDocumentProperty(new VT.VTLPWSTR(value ?? string.Empty))
            {
                FormatId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}",
                PropertyId = id,
                Name = name
            });
            return this[name];
        }

        public void Remove(string name)
        {
            Find(name)?.Remove();
        }

        private CP.CustomDocumentProperty Find(string name)
        {
            return package.CustomFilePropertiesPart?.Properties?.Elements<CP.CustomDocumentProperty>()
                .FirstOrDefault(p => string.Equals(p.Name?.Value, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
