/*
 * Handles selection gestures on class diagram entries. A double click on a class diagram view
 * model looks up its open command by runtime type name and runs it, and it throws if the command
 * is absent. A left button press on the simple diagram view model queries the diagram window model
 * and opens it asynchronously in a document content host. Both handlers report the event as
 * handled in every case that does not throw.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System.Linq;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Handlers
{
    /// <summary>
    /// Auswahlverhalten für Klassendiagramme.<br />
    /// Ein PreviewDoubleClick in der SelectStateMachine erlaubt ein einfaches Öffnen des Diagramms.
    /// </summary>
    public class ClassDiagramSelectStateMachine : SelectStateMachine
    {
        /// <inheritdoc />
        [SemanticEventHandler(SemanticEvents.MouseDoubleClick)]
        public override HandlerResponse DoubleClick(BaseSemanticEventParams semanticEventParams)
        {
            // The incoming parameters are taken to be the preview double-click type; this cast
            // yields null for any other type.
            SelectStateMachine.PreviewDoubleClickEventParams eventParams = semanticEventParams as SelectStateMachine.PreviewDoubleClickEventParams;

            // Any other view model skips the command lookup but the event is still reported as
            // handled.
            if (eventParams.ViewModel is ClassDiagramViewModel viewModel)
            {
                // The command is matched by the simple name of its runtime type, so renaming that
                // class breaks the lookup without a compile error.
                var command = viewModel.GenericCommands.FirstOrDefault((ICmd) => ICmd.GetType().Name == "ClassDiagramCommandsOpenCommand");
                if (command != null)
                {
                    command.Execute(eventParams.ViewModel as ClassDiagramViewModel, eventParams.ContainerViewModel);
                }
                else
                {
                    // A class diagram view model without the open command is an error, and it is
                    // not ignored.
                    throw new System.ApplicationException("Das ViewModel ClassDiagramViewModel enthält kein Command ClassDiagramCommandsOpenCommand.");
                }
            }

            return HandlerResponse.Handled;
        }

        /// <inheritdoc />
        [SemanticEventHandler(SemanticEvents.MouseLeftButtonDown)]
        public override HandlerResponse LeftButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            SelectStateMachine.PreviewLeftButtonDownEventParams eventParams = semanticEventParams as SelectStateMachine.PreviewLeftButtonDownEventParams;

            if (eventParams.ViewModel is ClassDiagramSimpleViewModel viewModel)
            {
                // The window model is queried in the default conversation context with a null
                // second argument before dispatch.
                ClassDiagramWindowModel diagramModel = viewModel.QueryViewModel<ClassDiagramWindowModel>(ConversationItemContexts.Default, null);

                // Das Diagramm dispatchen, da es in einer DocumentContentHost landen soll, nicht als Popup.
                ViewModelService.ViewService.AsyncDispatch(() =>
                {
                    // The lambda captures the window model that was queried above, and it runs
                    // later on the view service's dispatcher.
                    WpfViewService.PaneService.OpenInDocumentContentHost(diagramModel);
                });
            }

            // The press is reported as handled even when the view model is not a simple class
            // diagram.
            return HandlerResponse.Handled;
        }
    }
}
