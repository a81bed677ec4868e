namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaDiagram.Commands;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// This command will disconnect the nodeViewModel of all its links and will try to reconnect it with new ones by checking if there are other relationships between that node and the existing ones.
    /// </summary>
    public class PersonaNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<PersonaNodeViewModel>
    {
        /// <summary>
        /// The get execute async.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>The <see cref="bool" />.</returns>
        protected override bool GetExecuteAsync(PersonaNodeViewModel contextViewModel)
        {
            // Keeps the base decision on whether re-routing runs asynchronously; this override
            // adds no rule of its own for persona nodes.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>Executes the specified context view model.</summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(PersonaNodeViewModel contextViewModel, object contextView)
        {
            // All disconnecting and reconnecting of links is done by the base command for this
            // node type.
            base.Execute(contextViewModel, contextView);
        }
    }
}
