/*
 * Sets the name of each new ControlFlow to an empty string, using the pre-create hook of the
 * lifecycle extension base typed to ControlFlow.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.LifecycleExtension;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.LifecycleExtensions {
    /// <summary>
    /// creation help for ControlFlow 
    /// </summary>
    public class ControlFlowLifecycleExtension : LifecycleExtensionBase<ControlFlow> {
        /// <inheritdoc />
        public override void ExecutePreCreateOperation(RiaSession session, ControlFlow contextEntity, ViewData inputViewData) {
            // The name becomes an empty string, not null. The session and the input view data are
            // not read.
            contextEntity.Name = string.Empty;
        }
    }
}
