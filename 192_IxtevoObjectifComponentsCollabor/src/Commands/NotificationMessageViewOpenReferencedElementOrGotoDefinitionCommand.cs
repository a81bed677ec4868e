using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Helpers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Commands
{
    /// <summary>
    /// The open reference element or goto definition command for a NotificationMessage
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRightAttribute(AccessKind.None)]
    public class NotificationMessageViewOpenReferencedElementOrGotoDefinitionCommand : ViewModelCommand<NotificationMessageViewModel>
    {
        /// <summary>
        /// Executes the open reference element or goto definition command for a NotificationMessage
        /// </summary>
        public override void Execute(NotificationMessageViewModel contextViewModel, object contextView)
        {
            // The helper is given only the shared element id; it decides whether to open the
            // element or go to its definition.
            OpenReferencedElementOrGotoDefinitionHelper.Execute(contextViewModel.SharedElementId);
        }
    }
}
