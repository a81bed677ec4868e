using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// This class contains commit validation rules for the IUsesRelationship entity
    /// if entity is deleted or detached, none of these rules apply
    /// </summary>
    public class IUsesRelationshipValidationExtension : RiaFramework.RiaServicesNHibernate.EntityExtensionBase<IUsesRelationship>
    {
        /// <summary>
        /// See <see cref="IEntityExtension.GetExtensionType"/>.
        /// </summary>
        public override RiaFramework.RiaServices.EntityExtensionType GetExtensionType()
        {
            // Registers this extension to run at validation time for each include (uses)
            // relationship being committed.
            return RiaFramework.RiaServices.EntityExtensionType.OnValidate;
        }

        /// <summary>
        /// Will ensure that entities of this type are validated on commit
        /// </summary>
        /// <param name="session">Session</param>
        /// <param name="usesRelationship">The usesRelationship under validation</param>
        /// <returns>The error message</returns>
        public override string OnValidate(ISession session, IUsesRelationship usesRelationship)
        {
            // Only transient relationships are checked, so editing a saved relationship does not
            // re-run these rules.
            if (usesRelationship.IsEntityTransient)
            {
                // Included use case must be different from including use case
                if (usesRelationship.IncludedUseCase == usesRelationship.IncludingUseCase)
                {
                    // A use case including itself is rejected first.
                    return "_MESSAGE_|UseCaseRShipsValidationMessage_InvalidRecursion";
                }

                // Included use case can not have the including use case as a generalization
                if (usesRelationship.IncludedUseCase.Generalizations.Any(gen => gen.GeneralizedUseCase == usesRelationship.IncludingUseCase))
                {
                    return string.Format("_MESSAGE_|UseCaseRShipsValidationMessage_AlreadySpecializedBy|{0}|{1}", usesRelationship.IncludingUseCase.Name, usesRelationship.IncludedUseCase.Name);
                }

                // Included use case can not have the including use case as a specialization
                if (usesRelationship.IncludedUseCase.Specializations.Any(gen => gen.SpecializedUseCase == usesRelationship.IncludingUseCase))
                {
                    return string.Format("_MESSAGE_|UseCaseRShipsValidationMessage_AlreadySpecializedBy|{0}|{1}", usesRelationship.IncludedUseCase.Name, usesRelationship.IncludingUseCase.Name);
                }

                // Include relationship versus extends relationship
                // Included use case can not already extend the including use case
                if (usesRelationship.IncludedUseCase.ExtendedRelationships.Any(ext => ext.ExtendedUseCase == usesRelationship.IncludingUseCase))
                {
                    return string.Format("_MESSAGE_|UseCaseRShipsValidationMessage_AlreadyExtends|{0}|{1}", usesRelationship.IncludedUseCase.Name, usesRelationship.IncludingUseCase.Name);
                }

                // Including use case can not already extend the included use case
                if (usesRelationship.IncludedUseCase.ExtendingRelationships.Any(ext => ext.ExtendingUseCase == usesRelationship.IncludingUseCase))
                {
                    return string.Format("_MESSAGE_|UseCaseRShipsValidationMessage_AlreadyExtends|{0}|{1}", usesRelationship.IncludingUseCase.Name, usesRelationship.IncludedUseCase.Name);
                }

                // Include relationship versus include realization relationship
                // Included use case can not be included again
                if (usesRelationship.IncludedUseCase.IncludedRelationships.Any(incl => incl != usesRelationship && incl.IncludedUseCase == usesRelationship.IncludingUseCase))
                {
                    return string.Format("_MESSAGE_|UseCaseRShipsValidationMessage_AlreadyIncludes|{0}|{1}", usesRelationship.IncludedUseCase.Name, usesRelationship.IncludingUseCase.Name);
                }

                // Including use case can not include it again
                if (usesRelationship.IncludedUseCase.IncludingRelationships.Any(incl => incl != usesRelationship && incl.IncludingUseCase == usesRelationship.IncludingUseCase))
                {
                    return string.Format("_MESSAGE_|UseCaseRShipsValidationMessage_AlreadyIncludes|{0}|{1}", usesRelationship.IncludingUseCase.Name, usesRelationship.IncludedUseCase.Name);
                }
            }

            return string.Empty;
        }
    }
}
