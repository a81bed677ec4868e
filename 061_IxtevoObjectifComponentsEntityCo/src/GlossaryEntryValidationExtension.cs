using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// Validation functions specific for <see cref="GlossaryEntry"/>s
    /// </summary>
    public class GlossaryEntryValidationExtension : RiaFramework.RiaServicesNHibernate.EntityExtensionBase<GlossaryEntry>
    {
        /// <summary>
        /// See <see cref="IEntityExtension.GetExtensionType"/>.
        /// </summary>
        public override RiaFramework.RiaServices.EntityExtensionType GetExtensionType()
        {
            // Registers this extension to run at validation time for each GlossaryEntry being
            // committed.
            return RiaFramework.RiaServices.EntityExtensionType.OnValidate;
        }

        /// <summary>
        /// Checks if a value for <see cref="GlossaryEntry.Name"/> is available and unique in the own <see cref="Glossary"/>.
        /// </summary>
        /// <param name="session">Database session.</param>
        /// <param name="glossaryEntry">Entity to do the checks on.</param>
        /// <returns>Validation result.</returns>
        public override string OnValidate(ISession session, GlossaryEntry glossaryEntry)
        {
            // Messages are appended, not replaced, so one entry can report both a missing name and
            // a duplicate name.
            var validationResult = "";

            if (!glossaryEntry.IsEntityDeleted)
            {
                // Only null is rejected here; an empty name passes this check.
                if (glossaryEntry.Name == null)
                {
                    validationResult = validationResult + "_MESSAGE_|GlossaryEntryValidationExtension_NameIsNull";
                }

                // The entry itself is excluded by reference. Two entries that both have a null
                // name count as duplicates too, so they get both messages. The check is skipped
                // when the entry has no glossary.
                if (glossaryEntry.Glossary != null && glossaryEntry.Glossary.GlossaryEntries.Any(ge => ge != glossaryEntry && ge.Name == glossaryEntry.Name))
                {
                    // The duplicated name follows the key after a "|", as a format argument for
                    // the message.
                    validationResult = validationResult + string.Format("_MESSAGE_|GlossaryEntryValidationExtension_NameIsNotUnique|{0}", glossaryEntry.Name);
                }
            }

            return validationResult;
        }
    }
}
