/*
 * Registers a validation extension for GoalDerivedReqRshp wrappers. OnValidate reads the entity's
 * deleted flag, but it returns an empty string for every entity, so this extension never produces
 * a validation message.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    public class GoalDerivedReqRshpValidationExtension : EntityWrapperExtensionBase<GoalDerivedReqRshp>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validation;
        }

        public override string OnValidate(RiaSession session, GoalDerivedReqRshp goalDerivedReqRshp)
        {                                 
            bool _isDeleted = goalDerivedReqRshp.IsEntityDeleted;
            return string.Empty;
        }
    }
}
