/*
 * Runs the directory-specific steps of the entity extension pipeline for DirectoryProduct.
 * Validation checks a live directory's name for emptiness, for characters that are invalid in file
 * names, and for uniqueness in its parent context. It returns a message string, or an empty string
 * when the name passes. Deletion first clears the links from child architecture components, then
 * clears the links from document templates that target this directory. The save and
 * property-update hooks only defer to the base class.
 */
using System;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class DirectoryProductLifecycleExtension : EntityExtensionBase<DirectoryProduct>
    {
        public override EntityExtensionType GetExtensionType()
        {
            // Four extension kinds are combined as flags, and each has a matching override below.
            return EntityExtensionType.Validation | EntityExtensionType.DeleteEntity | EntityExtensionType.SaveEntity | EntityExtensionType.UpdateEntityProperty;
        }

        public override string OnValidate(ISession session, DirectoryProduct directoryProduct)
        {
            string validationError = string.Empty;

            // A directory already marked deleted skips every check and returns the empty string.
            if (!directoryProduct.IsEntityDeleted)
            {
                // The checks run in order, and the first one that fails sets the single returned
                // message.
                if (string.IsNullOrEmpty(directoryProduct.Name))
                {
                    validationError = string.Format("_MESSAGE_|DirectoryProductValidationExtension_NameIsNullOrEmpty");
                }
                else if (directoryProduct.Name.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
                {
                    validationError =
                        string.Format("_MESSAGE_|CoreComponent_Validation_NameContainsInvalidCharacters|{0}", directoryProduct.Name);
                }
                else if (!directoryProduct.IsDirectoryNameUniqueInParentContextSql(session, false))
                {
                    validationError = string.Format(
                        "_MESSAGE_|DirectoryProductValidationExtension_DirectoryNameAlreadyExists|{0}", directoryProduct.Name);
                }
            }

            return validationError;
        }

        public override void OnUpdate(ISession session, DirectoryProduct entity, string propertyName)
        {
            base.OnUpdate(session, entity, propertyName);
        }

        public override void OnSave(ISession session, DirectoryProduct entity)
        {
            base.OnSave(session, entity);
        }

        public override void OnDelete(ISession session, DirectoryProduct entity)
        {
            // ToList iterates over a copy, so clearing SolutionDirectory on each child does not
            // depend on the collection staying unchanged during the loop.
            foreach (var childDirectory in entity.ArchitectureComponents.ToList())
            {
                childDirectory.SolutionDirectory = null;
            }
            
            // Templates found through the session lose their target directory, so none is left
            // referring to the deleted entity.
            foreach (var availableDocumentTemplateForStereotype in entity.GetAvailableDocumentTemplatesForStereotype(session)) { availableDocumentTemplateForStereotype.TargetDirectoryProduct = null; }
        }
    }
}
