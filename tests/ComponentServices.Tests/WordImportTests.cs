/*
 * A test of the Word requirement import. It writes a small Word document with two heading levels
 * into the server's import folder. It then runs the imports query of the import dialog, as a user
 * with artefact import rights, against a file product in a project. The query must offer each
 * level-2 heading as a requirement, with the text that follows it as its description. The document
 * is built here with the Open XML SDK, so the test needs no external file.
 */
namespace ComponentServices.Tests
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Wordprocessing;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// 104's Word import: the requirements a Word document offers, read by the import dialog's
    /// operation for a user allowed to import artefacts into the file product's project.
    /// </summary>
    public class WordImportTests : IClassFixture<PostgreSqlDatabase>
    {
        [DatabaseFact]
        public void EachHeadingOfTheImportLevelIsOfferedWithTheTextUpToTheNextHeadingAtOrAboveIt()
        {
            // The copy the dialog's preview left in the server's import folder.
            string folder = Path.Combine(Path.GetTempPath(), @"ixteVo\WordImport");
            // Creates the folder when it is missing; the call does nothing if the folder already
            // exists.
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "Brakes.docx");
            // Replaces any file left there with the same name.
            WriteDocument(file);

            // Import at heading level 2, with one empty section and no imports yet listed; only
            // the query should fill the list.
            var dialog = new ImportRequirementsFromWordDialogData
            {
                SettingsView = new ImportRequirementsFromWordSettingsViewData
                {
                    HeadingLevel = 2,
                    Sections = new ViewDataCollection<ImportRequirementsFromWordSectionViewData>(new List<ImportRequirementsFromWordSectionViewData> { new ImportRequirementsFromWordSectionViewData() })
                },
                ImportsView = new ImportRequirementsFromWordImportsViewData
                {
                    ServerFilePath = file,
                    AvailableImports = new ViewDataCollection<ImportRequirementsFromWordAvailableImportViewData>(new List<ImportRequirementsFromWordAvailableImportViewData>())
                }
            };
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // The user's only right here is artefact import, which this operation requires.
                var user = new DatabaseUser { Name = "importer", Login = "importer", ExportImportRights = ExportImportRights.ArtefactImport };
                var project = new Project { Name = "Brake system" };
                var fileProduct = new FileProduct { Name = "Brakes.docx", Owner = project };
                session.Save(user);
                session.Save(project);
                session.Save(fileProduct);
                // Committed so that the user's own session, opened next, can load these entities.
                session.Commit();

                // A separate session carrying the user's id, so the rights check runs for that
                // user.
                using (var userSession = new RiaSession(new ObjectifSessionInfo { DatabaseUserEntityId = EntityService.GetEntityId(session, user) }))
                {
                    // The file product is passed as the context, and the dialog data as the only
                    // input.
                    var imports = (ImportRequirementsFromWordImportsViewData)ModelServiceFactory.ExecuteCommand(userSession, typeof(WordImportService).FullName,
                        "QueryImportRequirementsFromWordImportsView", userSession.Get<FileProduct>(fileProduct.Id), new ViewData[] { dialog });

                    // Worked case: "Braking" and "Appendix" are level 1, so only the two level-2
                    // headings are offered, in document order.
                    Assert.Equal(new[] { "Stop within 40 m", "Hold on slopes" }, imports.AvailableImports.Items.Select(i => i.Name));
                    // The descriptions come back as rich text and are compared as plain text.
                    // "from 100 km/h" ends at the next level-2 heading. "up to 20 %" ends at the
                    // level-1 Appendix, so "glossary" belongs to neither.
                    Assert.Equal(new[] { "from 100 km/h", "up to 20 %" }, imports.AvailableImports.Items.Select(i => RtfConverter.ConvertToText(i.Description)));
                }
            }
            File.Delete(file);
        }

        private static void WriteDocument(string file)
        {
            using (var word = WordprocessingDocument.Create(file, WordprocessingDocumentType.Document))
            {
                var main = word.AddMainDocumentPart();
                // Styles part declaring the two heading styles that the paragraphs refer to by
                // style id.
                main.AddNewPart<StyleDefinitionsPart>().Styles = new Styles(
                    new Style(new StyleName { Val = "heading 1" }) { Type = StyleValues.Paragraph, StyleId = "Heading1" },
                    new Style(new StyleName { Val = "heading 2" }) { Type = StyleValues.Paragraph, StyleId = "Heading2" });
                // Order: level 1, level 2 with body, level 2 with body, then level 1 with body.
                main.Document = new DocumentFormat.OpenXml.Wordprocessing.Document(new Body(
                    Paragraph("Heading1", "Braking"), Paragraph("Heading2", "Stop within 40 m"), Paragraph(null, "from 100 km/h"),
                    Paragraph("Heading2", "Hold on slopes"), Paragraph(null, "up to 20 %"), Paragraph("Heading1", "Appendix"), Paragraph(null, "glossary")));
            }
        }

        /// <summary>
        /// Builds a paragraph with one run of text, styled only when a style id is given.
        /// </summary>
        private static Paragraph Paragraph(string styleId, string text)
        {
            var paragraph = new Paragraph(new Run(new Text(text)));
            // A null style id leaves a plain body paragraph.
            if (styleId != null)
            {
                // Prepended, because the paragraph properties must be a paragraph's first child in
                // WordprocessingML.
                paragraph.PrependChild(new ParagraphProperties(new ParagraphStyleId { Val = styleId }));
            }
            return paragraph;
        }
    }
}
