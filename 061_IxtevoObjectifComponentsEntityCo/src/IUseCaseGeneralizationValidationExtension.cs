using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// This class contains commit validation rules for the IUseCaseGeneralization entity
    /// if entity is deleted or detached, none of these rules apply
    /// </summary>
    public class IUseCaseGeneralizationValidationExtension : RiaFramework.RiaServicesNHibernate.EntityExtensionBase<IUseCaseGeneralization>
    {
        /// <summary>
        /// See <see cref="IEntityExtension.GetExtensionType"/>.
        /// </summary>
        public override RiaFramework.RiaServices.EntityExtensionType GetExtensionType()
        {
            // Registers this extension to run at validation time for each use case generalization
            // being committed.
            return RiaFramework.RiaServices.EntityExtensionType.OnValidate;
        }

        /// <summary>
        /// Will ensure that entities of this type are validated on commit
        /// </summary>
        /// <param name="session">Session</param>
        /// <param name="useCaseGeneralization">The useCaseGeneralization under validation</param>
        /// <returns>The error message</returns>
        public override string OnValidate(ISession session, IUseCaseGeneralization useCaseGeneralization)
        {
            // Only transient generalizations are checked; saved ones are assumed to have passed
            // these checks when they were added.
            if (useCaseGeneralization.IsEntityTransient)
            {
                // Generalized use case must be different from specializing use case
                if (useCaseGeneralization.SpecializedUseCase == useCaseGeneralization.GeneralizedUseCase)
                {
                    // A use case cannot generalize itself.
                    return "_MESSAGE_|UseCaseRShipsValidationMessage_InvalidRecursion";
                }

                // Specializing use case can not have the generalized use case in another generalization
                if (useCaseGeneralization.SpecializedUseCase.Generalizations.Any(gen => gen != useCaseGeneralization && gen.GeneralizedUseCase == useCaseGeneralization.GeneralizedUseCase))
                {
                    // The message arguments give the general use case first, then the special one;
                    // the next check swaps them for the reverse direction.
                    return string.Format("_MESSAGE_|UseCaseRShipsValidationMessage_AlreadySpecializedBy|{0}|{1}", useCaseGeneralization.GeneralizedUseCase.Name, useCaseGeneralization.SpecializedUseCase.Name);
                }

                // Specializing use case can not have generalized use case as a specialization
                if (useCaseGeneralization.SpecializedUseCase.Specializations.Any(gen => gen != useCaseGeneralization && gen.SpecializedUseCase == useCaseGeneralization.GeneralizedUseCase))
                {
                    return string.Format("_MESSAGE_|UseCaseRShipsValidationMessage_AlreadySpecializedBy|{0}|{1}", useCaseGeneralization.SpecializedUseCase.Name, useCaseGeneralization.GeneralizedUseCase.Name);
                }

                // Generalization relationship versus extends relationship
                // Specializing use case has already an extends relationship with the other
                if (useCaseGeneralization.SpecializedUseCase.ExtendedRelationships.Any(ext => ext.ExtendedUseCase == useCaseGeneralization.GeneralizedUseCase))
                {
                    return string.Format("_MESSAGE_|UseCaseRShipsValidationMessage_AlreadyExtends|{0}|{1}", useCaseGeneralization.SpecializedUseCase.Name, useCaseGeneralization.GeneralizedUseCase.Name);
                }

                // Generalizing use case has already an extends relationship with the other
                if (useCaseGeneralization.SpecializedUseCase.ExtendingRelationships.Any(ext => ext.ExtendingUseCase == useCaseGeneralization.GeneralizedUseCase))
                {
                    return string.Format("_MESSAGE_|UseCaseRShipsValidationMessage_AlreadyExtends|{0}|{1}", useCaseGeneralization.GeneralizedUseCase.Name, useCaseGeneralization.SpecializedUseCase.Name);
                }

                // Generalization relationship versus include relationship
                // Specializing use case has already an include relationship with the other
                if (useCaseGeneralization.SpecializedUseCase.IncludedRelationships.Any(incl => incl.IncludedUseCase == useCaseGeneralization.GeneralizedUseCase))
                {
                    return string.Format("_MESSAGE_|UseCaseRShipsValidationMessage_AlreadyIncludes|{0}|{1}", useCaseGeneralization.SpecializedUseCase.Name, useCaseGeneralization.GeneralizedUseCase.Name);
                }

                // Generalizing use case has already an include relationship with the other
                if (useCaseGeneralization.SpecializedUseCase.IncludingRelationships.Any(incl => incl.IncludingUseCase == useCaseGeneralization.GeneralizedUseCase))
                {
                    return string.Format("_MESSAGE_|UseCaseRShipsValidationMessage_AlreadyIncludes|{0}|{1}", useCaseGeneralization.GeneralizedUseCase.Name, useCaseGeneralization.SpecializedUseCase.Name);
                }
            }

            return string.Empty;
        }
    }
}
