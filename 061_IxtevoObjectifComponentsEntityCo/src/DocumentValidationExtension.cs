using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions 
{
    /// <summary>
    /// Validation hook for documents, mirroring the template validator with package and
    /// parent-document checks.
    /// </summary>
    public class DocumentValidationExtension : EntityExtensionBase<Document>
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
        /// Validates the name of a document
        /// </summary>
        /// <param name="session">the session</param>
        /// <param name="document">the document to validate</param>
        /// <returns>The validation messages, empty if the validation succeeded</returns>
        public override string OnValidate(ISession session, Document document)
        {
            // Every failing check appends its message, so the result may hold several messages
            // back to back.
            var result = string.Empty;

            // this validation is done for files that are not being deleted
            if (!document.IsEntityDeleted)
            {
                // check for empty name
                if (string.IsNullOrWhiteSpace(document.Name))
                {
                    result += "_MESSAGE_|DocumentValidationExtension_DocumentNameEmpty";
                }

                // Siblings are matched by lowercased name and a different Id, so the document
                // never collides with itself.
                if (document.Package != null && document.Name != null)
                {
                    // check if the package contains another document with the same name
                    if (document.Package.ContainedDocuments.Any(d => d.Id != document.Id && d.Name.ToLower().Equals(document.Name.ToLower())))
                    {
                        result += string.Format("_MESSAGE_|DocumentValidationExtension_DocumentAlreadyExists|{0}|{1}", document.Name, document.Package.Name);
                    }
                }

                // check if parent document already has a child with the same name
                if (document.ParentDocument != null && document.Name != null &&
                    document.ParentDocument.ChildDocuments.Any(d => d.Id != document.Id && d.Name.ToLower().Equals(document.Name.ToLower())))
                {
                    // Arguments here are parent name first, then document name, which is the
                    // reverse of the template validator.
                    result += string.Format("_MESSAGE_|DocumentValidationExtension_DocumentAlreadyHasChildDocumentWithName|{0}|{1}", document.ParentDocument.Name, document.Name);
                }

                // Names with characters invalid in file names are rejected, since a name may end
                // up in a file path.
                if (document.Name != null && document.Name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) != -1)
                {
                    result += string.Format("_MESSAGE_|CoreComponent_Validation_NameContainsInvalidCharacters|{0}", document.Name);
                }
            }

            return result;
        }
    }
}
