using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// This class contains commit validation rules for the IExtendsRelationship entity
    /// if entity is deleted or detached, none of these rules apply
    /// </summary>
    public class IExtendsRelationshipValidationExtension : RiaFramework.RiaServicesNHibernate.EntityExtensionBase<IExtendsRelationship>
    {
        /// <summary>
        /// See <see cref="IEntityExtension.GetExtensionType"/>.
        /// </summary>
        public override RiaFramework.RiaServices.EntityExtensionType GetExtensionType()
        {
            // Registers this extension to run at validation time for each extends relationship
            // being committed.
            return RiaFramework.RiaServices.EntityExtensionType.OnValidate;
        }

        /// <summary>
        /// Will ensure that entities of this type are validated on commit
        /// </summary>
        /// <param name="session">Session</param>
        /// <param name="extendsRelationship">The extendsRelationship under validation</param>
        /// <returns>The error message</returns>
        public override string OnValidate(ISession session, IExtendsRelationship extendsRelationship)
        {
            // Only transient (not yet saved) relationships are checked; ones that are already
            // saved pass unchecked.
            if (extendsRelationship.IsEntityTransient)
            {
                // Extension must be different from extended use case
                if (extendsRelationship.ExtendedUseCase == extendsRelationship.ExtendingUseCase)
                {
                    // A use case extending itself is rejected before any collection is searched.
                    return "_MESSAGE_|UseCaseRShipsValidationMessage_InvalidRecursion";
                }

                // Extended use case can not have the inheritingUseCase as specializing use case
                if (extendsRelationship.ExtendedUseCase.Generalizations.Any(gen => gen.GeneralizedUseCase == extendsRelationship.ExtendingUseCase))
                {
                    // The checks run in a fixed order and return the first conflict found, so the
                    // user sees one message per save.
                    return string.Format("_MESSAGE_|UseCaseRShipsValidationMessage_AlreadySpecializedBy|{0}|{1}", extendsRelationship.ExtendingUseCase.Name, extendsRelationship.ExtendedUseCase.Name);
                }

                // Extends relationship versus specializations
                // Extended use case can not be a specializing use case
                if (extendsRelationship.ExtendedUseCase.Specializations.Any(gen => gen.SpecializedUseCase == extendsRelationship.ExtendingUseCase))
                {
                    return string.Format("_MESSAGE_|UseCaseRShipsValidationMessage_AlreadySpecializedBy|{0}|{1}", extendsRelationship.ExtendedUseCase.Name, extendsRelationship.ExtendingUseCase.Name);
                }

                // Extends relationship versus extends relationship
                // Extended use case can not be extended
                if (extendsRelationship.ExtendedUseCase.ExtendedRelationships.Any(ext => ext != extendsRelationship && ext.ExtendedUseCase == extendsRelationship.ExtendingUseCase))
                {
                    return string.Format("_MESSAGE_|UseCaseRShipsValidationMessage_AlreadyExtends|{0}|{1}", extendsRelationship.ExtendedUseCase.Name, extendsRelationship.ExtendingUseCase.Name);
                }

                // Extending use case can not extend it again
                if (extendsRelationship.ExtendedUseCase.ExtendingRelationships.Any(ext => ext != extendsRelationship && ext.ExtendingUseCase == extendsRelationship.ExtendingUseCase))
                {
                    return string.Format("_MESSAGE_|UseCaseRShipsValidationMessage_AlreadyExtends|{0}|{1}", extendsRelationship.ExtendingUseCase.Name, extendsRelationship.ExtendedUseCase.Name);
                }

                // Extends realization relationship versus include realization relationship
                // Extended use case can not be included
                if (extendsRelationship.ExtendedUseCase.IncludedRelationships.Any(incl => incl.IncludedUseCase == extendsRelationship.ExtendingUseCase))
                {
                    return string.Format("_MESSAGE_|UseCaseRShipsValidationMessage_AlreadyIncludes|{0}|{1}", extendsRelationship.ExtendedUseCase.Name, extendsRelationship.ExtendingUseCase.Name);
                }

                // Extending use case can not be including
                if (extendsRelationship.ExtendedUseCase.IncludingRelationships.Any(incl => incl.IncludingUseCase == extendsRelationship.ExtendingUseCase))
                {
                    return string.Format("_MESSAGE_|UseCaseRShipsValidationMessage_AlreadyIncludes|{0}|{1}", extendsRelationship.ExtendingUseCase.Name, extendsRelationship.ExtendedUseCase.Name);
                }
            }

            return string.Empty;
        }
    }
}
