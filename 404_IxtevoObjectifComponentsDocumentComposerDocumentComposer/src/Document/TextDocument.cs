/*
 * Wraps an Aspose.Words document and exposes its variables, its built-in and custom document
 * properties, and saving. Built-in properties are found by reflection on the exact property name;
 * any other name goes to the custom properties. Edit passes the document through an Open XML
 * package for changes Aspose does not cover, such as removing the add-in properties, then loads a
 * new Aspose document from the result. Because of this, code holding the old UnderlyingDocument
 * after an Edit is holding a stale object.
 */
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
            // The list is a snapshot; later changes to the variables do not affect it.
            return UnderlyingDocument.Variables.ToList();
        }

        public void UpdateDocumentProperties(string userName, DateTime time, bool updateAccessTime)
        {
            // LastSavedBy is always set, but the time only when updateAccessTime is true.
            var properties = UnderlyingDocument.BuiltInDocumentProperties;
            properties.LastSavedBy = userName;
            if (updateAccessTime)
            {
                properties.LastSavedTime = time;
            }
        }

        public Stream GetDocumentAsStream(FileFormat format)
        {
            // The stream is rewound so the caller reads it from the start, and the caller is
            // responsible for disposing it.
            var stream = new MemoryStream();
            UnderlyingDocument.Save(stream);
            stream.Position = 0;
            return stream;
        }

        public string ReadDocumentProperty(string name)
        {
            // The lookup matches a public property by exact, case-sensitive name, such as
            // "Author".
            var builtIn = typeof(Aspose.Words.BuiltInDocumentProperties).GetProperty(name);
            if (builtIn == null)
            {
                // Any other name is a custom property's; a document without it gives null.
                return UnderlyingDocument.CustomDocumentProperties[name]?.ToString();
            }
            // Convert.ToString turns a null built-in value into an empty string.
            return Convert.ToString(builtIn.GetValue(UnderlyingDocument.BuiltInDocumentProperties));
        }

        public void SetDocumentProperty(string name, string value)
        {
            var builtIn = typeof(Aspose.Words.BuiltInDocumentProperties).GetProperty(name);
            if (builtIn != null)
            {
                // The value is passed as a string, so only string-typed built-in properties can be
                // set this way.
                builtIn.SetValue(UnderlyingDocument.BuiltInDocumentProperties, value);
                return;
            }
            // Removing first lets a custom property of the same name be replaced instead of added
            // twice. A null value is stored as an empty string.
            RemoveDocumentProperty(name);
            UnderlyingDocument.CustomDocumentProperties.Add(name, value ?? string.Empty);
        }

        public void RemoveDocumentProperty(string name)
        {
            UnderlyingDocument.CustomDocumentProperties.Remove(name);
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
                // The matches are copied to a list first, so removing them does not change the
                // sequence being enumerated.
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
            // File.Create overwrites an existing file, and FileName changes only after the save
            // succeeds.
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
                    // The package is opened writable on the in-memory copy, and disposing it
                    // writes the changes back into that stream.
                    change(package);
                }
                // The stream is rewound only after the package is closed, so the reload sees the
                // changed package.
                stream.Position = 0;
                UnderlyingDocument = new Aspose.Words.Document(stream);
            }
        }
    }
}
