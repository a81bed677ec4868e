/*
 * Validates a FileProduct that is not deleted. The name must be present and free of characters
 * invalid in file names. It must not clash with any sibling file or directory. The file's size
 * must be within the limit of its context. The first failing rule's message is returned, or an
 * empty string when all rules pass.
 */
using System.IO;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class FileProductValidationExtension : EntityExtensionBase<FileProduct>
    {
        public FileProductValidationExtension()
        {

        }

        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validation;
        }

        public override string OnValidate(ISession session, FileProduct fileProduct)
        {
            string validationError = string.Empty;

            if (!fileProduct.IsEntityDeleted)
            {
                if (string.IsNullOrEmpty(fileProduct.Name))
                {
                    validationError = string.Format("_MESSAGE_|FileProductValidationExtension_NameIsNullOrEmpty");
                }
                else if (fileProduct.Name != null && (fileProduct.Name.IndexOfAny(Path.GetInvalidFileNameChars()) != -1))
                {
                    validationError = string.Format("_MESSAGE_|CoreComponent_Validation_NameContainsInvalidCharacters|{0}", fileProduct.Name);
                }
                else if (!fileProduct.IsNameUniqueInParentContext<FileProduct>(session) || !fileProduct.IsNameUniqueInParentContext<DirectoryProduct>(session))
                {
                    validationError = string.Format("_MESSAGE_|FileProductValidationExtension_FileNameAlreadyExists|{0}", fileProduct.Name);
                }
                else
                {
                    // The size check runs only after every name check has passed. Its limit comes
                    // from the file's context element.
                    var maxSizeLimit = fileProduct.GetContextElementMaxSizeLimit(true);
                    string sizeError;
                    // The size helper leaves sizeError null on success, so the empty string is
                    // kept.
                    if (!FileProductExtension.AssertNewFileValidWithUploadValidationError(fileProduct.Name, fileProduct.FileSizeInBytes, maxSizeLimit, out sizeError)) validationError = sizeError;
                }
            }

            return validationError;
        }
    }
}
