/*
 * Validates a class generalisation (a super/sub class relationship) before it is saved. It returns
 * an empty string when the relationship is valid. Otherwise it returns a message in the form
 * "_MESSAGE_|key|arg…", with the key and its arguments separated by pipes. Checks run in a fixed
 * order and only the first failure is reported. CheckRelationshipCycle supplies the final check by
 * walking the subclass's descendants.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Linq;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public class IGeneralisationValidationExtension : EntityExtensionBase<IGeneralisation>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validation;
        }

        public override string OnValidate(ISession session, IGeneralisation generalisation)
        {
            string returnMessage = "";
            // Deleted generalisations are not validated and always yield the empty, valid result.
            if (!generalisation.IsEntityDeleted)
            {
                if (generalisation.SuperClass.Id == generalisation.SubClass.Id)
                {
                    // Ids are compared, not object references, so the same class loaded as two
                    // instances still counts as a self-relationship.
                    returnMessage = "_MESSAGE_|Entity_ClassGeneralisation_Validation_RelationshipToItselfNotAllowed";
                }
                else if (generalisation.SubClass.SubTypes.Any(gen => gen.SubClass.Id == generalisation.SuperClass.Id && gen != generalisation))
                {
                    returnMessage = string.Format("_MESSAGE_|Entity_ClassGeneralisation_Validation_RelationshipAlreadyExists|{0}|{1}", generalisation.SubClass.Name, generalisation.SuperClass.Name);
                }
                else if (generalisation.SubClass.SuperTypes.Any(gen => gen.SuperClass.Id == generalisation.SuperClass.Id && gen != generalisation))
                {
                    returnMessage = string.Format("_MESSAGE_|Entity_ClassGeneralisation_Validation_RelationshipAlreadyExists|{0}|{1}", generalisation.SuperClass.Name, generalisation.SubClass.Name);
                }
                else if (generalisation.SubClass.SuperTypes.Where(superType => superType.SuperClass.IsClass()).Count() > 1)
                {
                    returnMessage = string.Format("_MESSAGE_|Entity_ClassGeneralisation_Validation_MoreThanOneSuperClass|{0}", generalisation.SubClass.Name);
                }
                else if (!CheckRelationshipCycle(generalisation.SuperClass, generalisation.SubClass, new List<IClass>()))
                {
                    returnMessage = "_MESSAGE_|Entity_ClassGeneralisation_Validation_CyclicRelationshipNotAllowed";
                }
            }
            return returnMessage;
        }

        /// <summary>
        /// Returns false when superClass is reachable by walking down SubTypes from subClass. The
        /// new link would then make superClass both ancestor and descendant. A class already in
        /// handledActors returns true, so shared descendants and existing loops are visited only
        /// once and recursion ends.
        /// </summary>
        private bool CheckRelationshipCycle(IClass superClass, IClass subClass, ICollection<IClass> handledActors)
        {
            if (handledActors.Contains(subClass))
            {
                return true;
            }
            if (subClass.Id == superClass.Id)
            {
                return false;
            }
            handledActors.Add(subClass);
            var cycleCheck = true;
            foreach (var subType in subClass.SubTypes)
            {
                cycleCheck = CheckRelationshipCycle(superClass, subType.SubClass, handledActors);
                if (!cycleCheck)
                {
                    break;
                }
            }
            return cycleCheck;
        }
    }
}
