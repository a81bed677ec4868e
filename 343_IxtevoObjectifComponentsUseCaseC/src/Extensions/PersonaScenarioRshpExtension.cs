/*
 * Requests an automatic revision of the parent persona whenever a PersonaScenarioRshp wrapper is
 * saved or deleted, registered on transaction commit of the given RiaSession. Like
 * NeedsRshipExtension, it uses the two-argument CreateAutoRevisionOnTransactionCommit form.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.Extensions
{
    public class PersonaScenarioRshpExtension : EntityWrapperExtensionBase<PersonaScenarioRshp>
    {
        /// <inheritdoc/>
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.AutoRevision;
        }

        /// <inheritdoc/>
        public override void OnSave(RiaSession session, PersonaScenarioRshp entity)
        {
            if (entity.ParentPersona != null)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentPersona);
            }
        }

        /// <inheritdoc/>
        public override void OnDelete(RiaSession session, PersonaScenarioRshp entity)
        {
            // A parent persona already flagged as deleted is not revised, even though the
            // relationship pointing to it goes away.
            if (entity.ParentPersona != null && !entity.ParentPersona.IsEntityDeleted)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, entity.ParentPersona);
            }
        }
    }
}
