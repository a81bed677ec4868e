/*
 * Validates use cases by rejecting an architecture component whose stereotype is neither
 * Architecture nor one of its sub-stereotypes.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class IUseCaseValidationExtension : EntityExtensionBase<IUseCase>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnValidate;
        }

        public override string OnValidate(ISession session, IUseCase useCase)
        {
            // Deleted use cases skip validation, and an empty string means the use case is valid.
            if (useCase.IsEntityDeleted)
            {
                return string.Empty;
            }

            if (useCase.ArchitectureComponent != null && !
                    useCase.ArchitectureComponent.StereoType.IsStereotypeOrSubStereotypeOf("Architecture"))
            {
                // The message is a pipe-separated string made of a marker, a message key and the
                // offending stereotype as its argument.
                return string.Format("_MESSAGE_|UseCaseValidationMessage_ArchitectureComponentInvalidStereoType|{0}", useCase.ArchitectureComponent.StereoType);
            }

            return string.Empty;
        }

    }
}
