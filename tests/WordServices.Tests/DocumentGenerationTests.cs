/*
 * Generates Word documents from a template over a project as context element, then opens the
 * result to read its text. The template is built in memory with the Open XML SDK: a paragraph
 * holding a bookmark and a matching document variable that asks for one of the project's
 * properties. A DocumentTemplate subclass serves that content from memory. Generation runs in a
 * session on the test PostgreSQL database provided by the class fixture.
 */
namespace WordServices.Tests
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Wordprocessing;

    using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.WordComponent.WordServices;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    using Document = Ixtevo.Objectif.Components.EntityComponent.Entities.Document;

    /// <summary>
    /// Word documents generated on the server from a document template over a context element, in
    /// the product's NHibernate session on the test PostgreSQL.
    /// </summary>
    public class DocumentGenerationTests : IClassFixture<PostgreSqlDatabase>
    {
        /// <summary>A template whose content is held in memory instead of the database's file stream.</summary>
        private class StoredTemplate : DocumentTemplate
        {
            public byte[] Content { get; set; }

            /// <summary>
            /// Each call wraps the same array in a new stream, so generation can open the template
            /// more than once.
            /// </summary>
            public override Stream GetTemplateContentFileStream(FileAccess fileAccess)
            {
                return new MemoryStream(Content);
            }
        }

        [DatabaseFact]
        public void ATemplatesPropertyBookmarkIsFilledWithTheContextElementsValue()
        {
            var project = new Project { Name = "Brake system" };

            using (var word = Generate(project, "Name"))
            {
                // The bracketed "[name]" placeholder is replaced by the project's name, while the
                // text before the bookmark stays.
                Assert.Equal("Project: Brake system", word.MainDocumentPart.Document.Body.InnerText);
            }
        }

        [DatabaseFact]
        public void ARichTextPropertyBringsItsParagraphsAndBoldTextIntoTheBookmark()
        {
            // In this RTF, \par ends a paragraph and {\b hold} is a bold group, so the note should
            // become two paragraphs, one with a bold word.
            var project = new Project { Note = @"{\rtf1\ansi Brakes must {\b hold}\par on slopes.\par}" };

            using (var word = Generate(project, "Note"))
            {
                var body = word.MainDocumentPart.Document.Body;
                // Empty paragraphs are filtered out. The remaining ones are the template's prefix,
                // followed by the two paragraphs of the note.
                Assert.Equal(new[] { "Project: ", "Brakes must hold", "on slopes." }, body.Elements<Paragraph>().Select(p => p.InnerText).Where(t => t.Length > 0));
                // Exactly one run may be bold, and it must hold only "hold".
                Assert.Equal("hold", body.Descendants<Run>().Single(r => r.RunProperties?.Bold != null).InnerText);
            }
        }

        /// <summary>
        /// The document generated from a template that shows the property of the project after "Project: ".
        /// </summary>
        private static WordprocessingDocument Generate(Project project, string propertyName)
        {
            var template = new StoredTemplate { Name = "Project sheet", Content = TemplateWithBookmark(propertyName) };

            // Generation starts from an empty stack, an empty document list and an empty template
            // cache, so nothing from earlier runs takes part.
            ITextDocument generated = project.GenerateDocumentContent(new RiaSession(new SessionInfo()), template, false,
                new Stack<KeyValuePair<string, EntityId>>(), new List<Document>(), new Dictionary<DocumentTemplate, ITextDocument>());

            var output = new MemoryStream();
            generated.CopyTo(output, FileFormat.Word);
            // Rewound so that Open reads the package from its start rather than from the end of
            // what was written.
            output.Position = 0;
            return WordprocessingDocument.Open(output, false);
        }

        /// <summary>
        /// "Project: [value]", the bracketed text a bookmark whose document variable asks for the context
        /// element's property, as the Word add-in writes it.
        /// </summary>
        private static byte[] TemplateWithBookmark(string propertyName)
        {
            // The array is taken after the using block, once disposing the document has written
            // the whole package into the stream.
            var content = new MemoryStream();
            using (var word = WordprocessingDocument.Create(content, WordprocessingDocumentType.Document))
            {
                var main = word.AddMainDocumentPart();
                main.Document = new DocumentFormat.OpenXml.Wordprocessing.Document(new Body(new Paragraph(
                    new Run(new Text("Project: ") { Space = SpaceProcessingModeValues.Preserve }),
                    new BookmarkStart { Name = "OFB_" + propertyName, Id = "1" },
                    new Run(new Text("[name]")),
                    new BookmarkEnd { Id = "1" })));
                // The instruction lives in the settings part as a document variable holding XML
                // that asks for the context element's property.
                main.AddNewPart<DocumentSettingsPart>().Settings = new Settings(new DocumentVariables(new DocumentVariable
                {
                    Name = "OFB_" + propertyName,
                    Val = "<Bookmark Kind=\"ContextProperty\"><ContextExpression>" + propertyName + "</ContextExpression></Bookmark>"
                }));
            }
            return content.ToArray();
        }
    }
}
