using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Handlers
{
    /// <summary>
    /// A <see cref="StateMachine"/> that checks double clicks on a <see cref="DiagramViewModel"/>.
    /// </summary>
    public class DiagramNodeDefaultCommandOnDoubleClickStateMachine : BaseDiagramBackgroundStateMachine
    {
        /// <summary>
        /// The full type name of the default command that needs to be executed after double click.
        /// </summary>
        public string DefaultCommandFullTypeName { get; set; }

        [SemanticEventHandler(SemanticEvents.PreviewMouseLeftButtonDown)]
        public override HandlerResponse PreviewLeftButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            if (semanticEventParams is PreviewLeftButtonDownEventParams args)
            {
                // Handled in the preview phase so the node's command runs before ordinary
                // button-down handling sees the double click.
                if (args.ClickCount >= 2 && args.ViewModel is GraphNodeViewModel)
                {
                    if (string.IsNullOrEmpty(DefaultCommandFullTypeName))
                    {
                        // Redirection keys held during the click are passed to the default
                        // command's execution.
                        var hasDefaultCommand = args.ViewModel.ExecuteDefaultCommand(args.ContainerViewModel, ClientKind.Client,
                            args.ModifierKeys.AreRedirectionKeysPressed(), false);
                        // NotHandled lets other handlers process the click when the node has no
                        // default command.
                        if (!hasDefaultCommand)
                        {
                            return HandlerResponse.Unhandled;
                        }

                        return HandlerResponse.Handled;
                    } else
                    {
                        // If no command with that type name exists, the click falls through as not
                        // handled; the default command is not tried instead.
                        var cmd = GetViewModelCommandByFullTypeName(args.ViewModel, DefaultCommandFullTypeName);
                        if (cmd != null)
                        {
                            cmd.Execute(args.ViewModel, args.ContainerViewModel);

                            return HandlerResponse.Handled;
                        }
                    }
                }
            }
            return HandlerResponse.Unhandled;
        }

        /// <summary>
        /// Catches any double click on a <see cref="DiagramViewModel"/> and executes 
        /// its default command if it exists.
        /// </summary>
        public override HandlerResponse LeftButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            if (semanticEventParams is LeftButtonDownEventParams args)
            {
                // Unlike the diagram-only handler, this runs on any double click on a diagram,
                // with no prior single click required.
                if (args.ClickCount >= 2 && args.ViewModel is DiagramViewModel)
                {
                    var cmd = GetDefaultCommandForViewModel(args.ViewModel);
                    if (cmd != null)
                    {
                        cmd.Execute(args.ViewModel, args.ContainerViewModel);

                        return HandlerResponse.Handled;
                    }
                }
            }
            return HandlerResponse.Unhandled;
        }

        /// <summary>
        /// Returns the default command for the given view model if available.
        /// </summary>
        /// <param name="viewModel">The view model the default command should be searched for.</param>
        private static IViewModelCommand GetDefaultCommandForViewModel(ViewModel viewModel)
        {
            if (viewModel == null)
            {
                return null;
            }
            return viewModel.GetDefaultCommand(ClientKind.Client);
        }

        /// <summary>
        /// Returns the defined command filtered by given type name.
        /// Both the view model commands and the view model generic commands will be checked.
        /// </summary>
        /// <param name="viewModel">The view model the command should be searched for.</param>
        /// <param name="commandFullTypeName">The full type name of the command that is searched for.</param>
        private static IViewModelCommand GetViewModelCommandByFullTypeName(ViewModel viewModel, string commandFullTypeName)
        {
            var cmd = CommandService
                .GetViewModelCommands(viewModel)
                .Values
                .FirstOrDefault(command => command.GetType().FullName == commandFullTypeName);
            // Generic commands are the fallback when no view model command matches the type name.
            if (cmd == null)
            {
                cmd = CommandService.GetGenericViewModelCommands(viewModel).FirstOrDefault(command => command.GetType().FullName == commandFullTypeName);
            }
            return cmd;
        }
    }
}
