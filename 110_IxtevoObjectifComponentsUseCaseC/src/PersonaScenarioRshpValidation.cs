/*
 * Rejects a persona–persona scenario relationship when another non-deleted relationship already
 * links the same persona and scenario. Candidates come from both ends: every relationship on the
 * source persona, plus those on the target scenario not already present by Id. Each candidate
 * other than the one being validated is matched in either direction. The first match gives a
 * "_MESSAGE_|key|persona|scenario" string, and no match gives an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
    public class PersonaScenarioRshpValidation:
        EntityWrapperExtensionBase<PersonaScenarioRshp>
    {
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Validation;
        }

        public override string OnValidate(RiaSession session,
            PersonaScenarioRshp personaScenarioRshp)
        {
            if (personaScenarioRshp.IsEntityDeleted) return string.Empty;

            var targetPersonaScenario = personaScenarioRshp.TargetPersonaScenario;
            var sourcePersona = personaScenarioRshp.SourcePersona;
            return CheckIfPersonaScenarioIsUnique(personaScenarioRshp, sourcePersona,
                targetPersonaScenario);
        }

        private static String CheckIfPersonaScenarioIsUnique(PersonaScenarioRshp personaScenarioRshp,
            Persona sourcePersona, PersonaScenario targetPersonaScenario)
        {
            var personaScenarioRships = GetAllPersonaScenarioRelationships(sourcePersona, targetPersonaScenario);

            foreach (var probablyDuplicatedPersonaScenarioRship in personaScenarioRships)
            {
                // Skipping by Id stops the relationship from matching itself, since it can appear
                // in the lists of its own ends.
                if (probablyDuplicatedPersonaScenarioRship.Id == personaScenarioRshp.Id) continue;
                if (probablyDuplicatedPersonaScenarioRship.IsEntityDeleted) continue;
                // The second pair matches a relationship recorded the other way round: its source
                // persona Id is compared with the scenario's Id, and its target Id with the
                // persona's Id.
                if ((probablyDuplicatedPersonaScenarioRship.SourcePersona.Id == sourcePersona.Id &&
                     probablyDuplicatedPersonaScenarioRship.TargetPersonaScenario.Id == targetPersonaScenario.Id ) ||
                    (probablyDuplicatedPersonaScenarioRship.SourcePersona.Id == targetPersonaScenario.Id &&
                     probablyDuplicatedPersonaScenarioRship.TargetPersonaScenario.Id == sourcePersona.Id))
                    return GetErrorMessage(sourcePersona.Name, targetPersonaScenario.Name);
            }
            return string.Empty;
        }

        internal static string GetErrorMessage(string sourceName, string targetName)
        {
            var errorMessage = String.Format("_MESSAGE_|PersonaScenarioRshpValidation_Exceptions_NoDuplicatedPersonaScenarioRelationship|{0}|{1}", sourceName, targetName);
            if (string.IsNullOrEmpty(errorMessage) || errorMessage.StartsWith("@"))
            {
                errorMessage = string.Format("This persona scenario relationship between persona {0} and scenario {1} already exists.",
                    sourceName, targetName);
            }
            return errorMessage;
        }

        /// <summary>
        /// Example: the source lists Ids 1 and 2, and the target lists 2 and 3. The result is 1, 2,
        /// 3, with the source's entries first and Id 2 taken only once.
        /// </summary>
        internal static List<PersonaScenarioRshp> GetAllPersonaScenarioRelationships(Persona source, PersonaScenario target)
        {
            var personaScenarioRelationships = new List<PersonaScenarioRshp>(source.PersonaScenarioRshps);
            personaScenarioRelationships.AddRange(target.PersonaScenarioRshps.Where(pSR =>
                !personaScenarioRelationships.Any(pSRs => pSRs.Id == pSR.Id)));
            return personaScenarioRelationships;
        }
    }
}
