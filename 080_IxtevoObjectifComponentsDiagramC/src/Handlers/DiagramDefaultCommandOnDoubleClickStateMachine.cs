using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Handlers
{
    /// <summary>
    /// A <see cref="StateMachine"/> that checks double clicks on a <see cref="DiagramViewModel"/>.
    /// </summary>
    public class DiagramDefaultCommandOnDoubleClickStateMachine : BaseDiagramBackgroundStateMachine
    {
        /// <summary>
        /// The full type name of the default command that needs to be executed after double click.
        /// </summary>
        public string DefaultCommandFullTypeName { get; set; }

        /// <summary>
        /// Id of the diagram that got the last single click; a double click counts only when it
        /// lands on that same diagram.
        /// </summary>
        private string contextId;
        /// <summary>
        /// Catches any double click on a <see cref="DiagramViewModel"/> and executes 
        /// its default command if it exists.
        /// </summary>
        [SemanticEventHandler(SemanticEvents.MouseLeftButtonDown)]
        public override HandlerResponse LeftButtonDown(BaseSemanticEventParams semanticEventParams)
        {
            if (semanticEventParams is LeftButtonDownEventParams args)
            {
                if (args.ClickCount >= 2)
                {
                    // A double click with no single click first on the same diagram is ignored,
                    // which keeps a double click begun elsewhere from running the command.
                    if (args.ViewModel is DiagramViewModel && contextId == args.ViewModel.EntityId?.Id) 
                    {
                        // A configured command type name takes precedence over the view model's
                        // own default command.
                        var cmd = !string.IsNullOrWhiteSpace(DefaultCommandFullTypeName) 
                            ? GetViewModelCommandByFullTypeName(args.ViewModel, DefaultCommandFullTypeName)
                            : GetDefaultCommandForViewModel(args.ViewModel);
                        // The remembered id is cleared before the command runs, so every double
                        // click needs a fresh single click first.
                        contextId = null;
                        if (cmd != null)
                        {
                            cmd.Execute(args.ViewModel, args.ContainerViewModel);

                            return HandlerResponse.Handled;
                        }
                    } else
                    {
                        contextId = null;
                    }
                }
                else if (args.ClickCount == 1 && args.ViewModel is DiagramViewModel) 
                {
                    // A diagram without an entity id stores null, so a later double click matches
                    // only another diagram whose id is also null.
                    contextId = args.ViewModel.EntityId?.Id;
                }
                else 
                {
                    // Any other single click, such as one on a node, forgets the remembered
                    // diagram.
                    contextId = null;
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
            // View model commands are searched first; generic commands are checked only when no
            // view model command has that type name.
            if (cmd == null)
            {
                cmd = CommandService.GetGenericViewModelCommands(viewModel).FirstOrDefault(command => command.GetType().FullName == commandFullTypeName);
            }
            return cmd;
        }
    }
}
