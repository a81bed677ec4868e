/*
 * Feeds every save, update and delete of a UseCaseReference wrapper into the process state machine
 * of the referenced use case by passing the same UseCaseReferencesChanged name to
 * StateHandler.ChangeState. It reports its own UseCaseReference extension type instead of
 * AutoRevision and creates no revisions.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.Extensions
{
    /// <summary>
    /// Entity wrapper extension for the OnSave, OnUpdate and OnDelete methods of the UseCaseReference class.
    /// </summary>
    public class UseCaseReferenceExtension : EntityWrapperExtensionBase<UseCaseReference>
    {
        /// <inheritdoc cref="EntityWrapperExtensionBase{T}.GetExtensionType"/>
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.UseCaseReference;
        }

        /// <inheritdoc cref="EntityWrapperExtensionBase{T}.OnSave"/>
        public override void OnSave(RiaSession session, UseCaseReference useCaseReference)
        {
            StateHandler.ChangeState(session, useCaseReference.UseCase, "UseCaseReferencesChanged");
        }

        /// <inheritdoc cref="EntityWrapperExtensionBase{T}.OnUpdate"/>
        public override void OnUpdate(RiaSession session, UseCaseReference useCaseReference, string propertyName)
        {
            // The propertyName is ignored, so any property change on the reference raises the same
            // state change as adding or removing it.
            StateHandler.ChangeState(session, useCaseReference.UseCase, "UseCaseReferencesChanged");
        }

        /// <inheritdoc cref="EntityWrapperExtensionBase{T}.OnDelete"/>
        public override void OnDelete(RiaSession session, UseCaseReference useCaseReference)
        {
            // Deleting the reference also notifies the referenced use case, because its set of
            // references shrinks.
            StateHandler.ChangeState(session, useCaseReference.UseCase, "UseCaseReferencesChanged");
        }
    }
}
