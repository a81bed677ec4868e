/*
 * Builds a new Document from an AvailableDocumentTemplateForStereotype and a context element. It
 * loads the template content, stamps the current user and UTC time into it, and saves a Document
 * named after the element. It then writes the template into the document's content stream.
 * Finally, DocumentationService copies reference bookmarks, creates sub-template documents and
 * generates the content for the element.
 */
namespace Ixtevo.Objectif.Components.WordComponent.WordServices.Helper
{
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer;
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
  using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
  using Ixtevo.Objectif.Components.WordComponent.WordServices.Helper;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaViewData;
  using System;
  using System.IO;
  using System.Text.RegularExpressions;

  public static class DocumentFromDocumentTemplateGenerator
  {
    public static Document CreateDocumentFromDocumentTemplate(RiaSession session, AvailableDocumentTemplateForStereotype availableDocumentTemplateForStereotype, IElement contextElement)
    {
      DocumentFactory documentFactory = new DocumentFactory();

      DocumentTemplate documentTemplate = availableDocumentTemplateForStereotype.DocumentTemplate;
      ITextDocument template;
      using (Stream stream = documentTemplate.GetTemplateContentFileStream(FileAccess.Read))
      {
        // An empty template stream fails early with the template name instead of reaching the
        // document factory.
        if (stream.Length == 0)
        {
          throw new Exception(String.Format("The document template {0} has no content. Please edit.", documentTemplate.Name));
        }
        template = documentFactory.LoadTextDocument(stream);
      }
      // Without an ObjectifSessionInfo, the user name written into the document properties is an
      // empty string.
      ObjectifSessionInfo objectifSessionInfo = session.SessionInfo as ObjectifSessionInfo;

      template.UpdateDocumentProperties(objectifSessionInfo != null ? objectifSessionInfo.UserName : String.Empty, DateTime.UtcNow, true);
      IStereoType stereotype = session.GetGlobalStereoTypeByType(typeof(Document));

      // sanitize
      string invalidChars = new string(Path.GetInvalidFileNameChars());
      // Every character invalid in file names becomes "_"; on Windows, "Q1: a/b" turns into "Q1_
      // a_b". The set of invalid characters depends on the platform.
      Regex invalidReStr = new Regex(string.Format("[{0}]", Regex.Escape(invalidChars)));
      string newstringsanitized;
      newstringsanitized = invalidReStr.Replace(contextElement.Name, "_");

      Document document =
        new Document
        {
          Name = newstringsanitized,
          DataFormat = documentTemplate.DataFormat,
          StereoType = stereotype,
          ContextStereoType = availableDocumentTemplateForStereotype.StereoType,
          DocumentTemplateUid = documentTemplate.Uuid,
          Checksum = String.Empty
        };

      // The document is saved and flushed before its content is written and before the
      // DocumentationService calls receive it.
      session.SaveOrUpdate(document);
      session.Flush();

      using (Stream stream = document.GetContentFileStream(FileAccess.Write))
      {
        template.CopyToStream(stream, document);
      }

      // Bookmarks and sub-template documents are set up before GenerateDocumentContent fills the
      // document for the context element.
      DocumentationService.CopyReferenceBookmarks(session, documentTemplate, document);
      DocumentationService.CreateDocumentsFromSubTemplates(session, documentFactory, documentTemplate, stereotype, document);
      DocumentationService.GenerateDocumentContent(session, document, contextElement);

      return document;
    }
  }
}
