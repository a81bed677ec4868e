using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// Validation hook for document templates, returning all failed checks as one concatenated
    /// message string.
    /// </summary>
    public class DocumentTemplateValidationExtension : EntityExtensionBase<DocumentTemplate>
    {
        /// <summary>
        /// Gets the entity extension type
        /// </summary>
        /// <returns></returns>
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnValidate;
        }

        /// <summary>
        /// Validates the name of a document template
        /// </summary>
        /// <param name="session">the session</param>
        /// <param name="documentTemplate">the document template to validate</param>
        /// <returns>The validation messages, empty if the validation succeeded</returns>
        public override string OnValidate(ISession session, DocumentTemplate documentTemplate)
        {
            // Messages are appended, not returned early, so one call can report several failures
            // at once.
            var result = string.Empty;

            // this validation is done for files that are not being deleted
            if (!documentTemplate.IsEntityDeleted)
            {
                // check for empty name
                if (string.IsNullOrWhiteSpace(documentTemplate.Name))
                {
                    result += "_MESSAGE_|DocumentTemplateValidationExtension_DocumentTemplateNameEmpty";
                }

                // Duplicate checks compare names case-insensitively and skip the template itself
                // by Id, so saving an unchanged template does not flag itself.
                if (documentTemplate.Package != null && documentTemplate.Name != null)
                {
                    // check if the package contains another document template with the same name
                    if (documentTemplate.Package.DocumentTemplates.Any(dt => dt.Id != documentTemplate.Id && dt.Name.ToLower().Equals(documentTemplate.Name.ToLower())))
                    {
                        result += string.Format("_MESSAGE_|DocumentTemplateValidationExtension_DocumentTemplateAlreadyExists|{0}|{1}", documentTemplate.Name, documentTemplate.Package.Name);
                    }
                }

                // check if parent template already has a child with the same name
                if (documentTemplate.ParentTemplate != null && documentTemplate.Name != null &&
                    documentTemplate.ParentTemplate.ChildTemplates.Any(dt => dt.Id != documentTemplate.Id && dt.Name.ToLower().Equals(documentTemplate.Name.ToLower())))
                {
                    // Note the argument order here: template name first, then the parent name,
                    // which differs from the document validator.
                    result += string.Format("_MESSAGE_|DocumentTemplateValidationExtension_DocumentTemplateAlreadyHasChildDocumentWithName|{0}|{1}", documentTemplate.Name, documentTemplate.ParentTemplate.Name);
                }

                // A null name is skipped here, since the empty-name message was already added.
                if (documentTemplate.Name != null && documentTemplate.Name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) != -1)
                {
                    result += string.Format("_MESSAGE_|CoreComponent_Validation_NameContainsInvalidCharacters|{0}", documentTemplate.Name);
                }
            }

            // An empty string means the template passed every check; deleted templates always
            // return empty.
            return result;
        }
    }
}
