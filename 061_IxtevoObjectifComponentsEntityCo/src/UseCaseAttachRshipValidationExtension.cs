using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// This class contains commit validation rules for the UseCaseAttachRship entity
    /// if entity is deleted, none of these rules apply
    /// </summary>
    public class UseCaseAttachRshipValidationExtension : RiaFramework.RiaServicesNHibernate.EntityExtensionBase<UseCaseAttachRship>
    {
        /// <summary>
        /// See <see cref="IEntityExtension.GetExtensionType"/>.
        /// </summary>
        public override RiaFramework.RiaServices.EntityExtensionType GetExtensionType()
        {
            // Registers this extension to run at validation time for each UseCaseAttachRship being
            // committed.
            return RiaFramework.RiaServices.EntityExtensionType.OnValidate;
        }

        /// <summary>
        /// Checks if there is already a relationship for the same attached file
        /// </summary>
        /// <param name="session">Session</param>
        /// <param name="useCaseAttachRship">The useCaseAttachRship under validation</param>
        /// <returns>The error message</returns>
        public override string OnValidate(ISession session, UseCaseAttachRship useCaseAttachRship)
        {
            // checks only added and modified entities
            if (useCaseAttachRship.IsEntityDeleted)
            {
                return string.Empty;
            }

            // The threshold is more than one because this relationship is itself in the use case's
            // collection. Files are compared by Id, so two links to the same file are flagged even
            // when they are different objects. Both duplicate links fail when each is validated.
            if (useCaseAttachRship.UseCase.UseCaseAttachRships.Count(cur => cur.FileProduct.Id.Equals(useCaseAttachRship.FileProduct.Id)) > 1)
            {
                // The arguments give the use case name first, then the file name.
                return string.Format("_MESSAGE_|UseCaseAttachRshipValidationExtension_Exceptions_RelationshipAlreadyExists|{0}|{1}", useCaseAttachRship.UseCase.Name, useCaseAttachRship.FileProduct.Name);
            }

            return string.Empty;
        }
    }
}
