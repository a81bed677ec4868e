/*
 * Rejects a refinement link when its source element already has more than one refinement link to
 * the same target requirement. It counts the element's child refinement links from
 * GetChildRefinesReqRships whose target Id matches, and reports an error that names the
 * requirement and the element. Deleted links pass without being checked.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers {
    using System.Linq;
    using Ixtevo.RiaFramework.RiaServices;
    
    public class RefinesReqRshipValidationExtension : EntityWrapperExtensionBase<RefinesReqRship> {
        
        public override EntityExtensionType GetExtensionType() {
            return EntityExtensionType.Validation;
        }
        
        public override string OnValidate(RiaSession session, RefinesReqRship refinesReqRship) {
            if (refinesReqRship.IsEntityDeleted) {
                return string.Empty;
            }
            var validRefinesReqRships = refinesReqRship.SourceElement.GetChildRefinesReqRships(session).Count(cur => cur.TargetRequirement.Id.Equals(refinesReqRship.TargetRequirement.Id));
            var elementName = refinesReqRship.SourceElement.Name;
            var requirementName = refinesReqRship.TargetRequirement.Name;
            // A count of exactly one passes, and two or more fail.
            if (validRefinesReqRships > 1)
            {
                return string.Format("_MESSAGE_|RefinesReqRshipValidationExtension_Exceptions_RelationshipAlreadyExists|{0}|{1}", requirementName, elementName);
            }

            return string.Empty;
        }
    }
}
