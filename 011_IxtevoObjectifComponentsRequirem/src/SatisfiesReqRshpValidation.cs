/*
 * Rejects a satisfaction link when another link already joins the same element to the same
 * requirement. It searches the requirement's SatisfiesReqRship collection, skips the link under
 * validation by its Id, and returns a message naming the requirement and the element. Deleted
 * links pass without being checked.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers {
    using System.Linq;
    using Ixtevo.RiaFramework.RiaServices;
    
    public class SatisfiesReqRshpValidation : EntityWrapperExtensionBase<SatisfiesReqRship> {
        
        public override EntityExtensionType GetExtensionType() {
            return EntityExtensionType.Validation;
        }
        
        public override string OnValidate(RiaSession session, SatisfiesReqRship satisfiesReqRship) {
            if (satisfiesReqRship.IsEntityDeleted) {
                return string.Empty;
            }
            Requirement targetRequirement = satisfiesReqRship.Requirement;
            Ixtevo.Objectif.Components.EntityComponent.Entities.IElement sourceElement = satisfiesReqRship.Element;
            // Matching is done on Id values, not on object references, so two different wrapper
            // objects over the same link pair still count as a duplicate.
            if (targetRequirement.SatisfiesReqRship.Any((s) => ((s.Id != satisfiesReqRship.Id) 
                        && ((s.Element.Id == sourceElement.Id) 
                        && (s.Requirement.Id == targetRequirement.Id))))) {
                return string.Format("_MESSAGE_|SatisfiesReqRshpValidation_Exceptions_SatisfiesAlreayExists|{0}|{1}", targetRequirement.Name, sourceElement.Name);
            }
            return string.Empty;
        }
    }
}
