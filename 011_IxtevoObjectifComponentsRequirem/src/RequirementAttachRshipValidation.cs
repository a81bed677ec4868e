/*
 * Validates an attachment link between a requirement and a file. A link that is not being deleted
 * fails when its requirement holds more than one link to the same file, returning a message key
 * followed by both names; otherwise it returns an empty string.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
    public class RequirementAttachRshipValidation : EntityWrapperExtensionBase<RequirementAttachRship>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validation;
        }

        public override string OnValidate(RiaSession session, RequirementAttachRship requirementAttachRship)
        {
            // A deleted link is never reported, even if it duplicates another.
            if (requirementAttachRship.IsEntityDeleted)
                return string.Empty;
           
            // The count includes this link itself, so 1 is normal and 2 or more means a duplicate;
            // files are matched by Id.
            if (requirementAttachRship.Requirement.RequirementAttachRships.Count(cur => cur.FileProduct.Id.Equals(requirementAttachRship.FileProduct.Id)) > 1)
            {
                return string.Format("_MESSAGE_|RequirementAttachRshipValidationExtension_Exceptions_RelationshipAlreadyExists|{0}|{1}", requirementAttachRship.Requirement.Name, requirementAttachRship.FileProduct.Name);
            }

            return string.Empty;
            
        }
    }
    }
