namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Goes to the Semantic Model of the currently selected Block.
    /// 
    /// This class has been annotated with a set of attributes.
    /// Some are required for all commands, others are optional and can be omitted if not needed.
    /// 
    /// The following attributes are required:
    /// - [CommandPositionAttribute()] makes the command visible in the context menus and defines the position among other commands.
    /// - [GenericCommandForEntityType()] ties the command to the Block. It appears in the context menus of this entity type and its diagrams.
    /// 
    /// The following attribute is optional:
    /// - [PopupCommandAttribute()] makes the command visible in the popup menu
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPosition(1600)]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")]
    [Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes.PopupCommand(1)]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.List)]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.IsSessionContextIndependent]
    public class BlockCommandsGotoDefinitionCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.GenericExecuteCmd
    {
        /// <summary>
        /// Also registered for BlockRevision, so the lookup must work from both a Block and a
        /// revision entity.
        /// </summary>
        protected override string? ModelServiceId { get { return @"Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; } }
        protected override string? OperationId { get { return @"QueryBrowserForGotoSemanticElement"; } }

        protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetViewModelsToRefresh(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            return new System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel>
            {
                contextViewModel,
            };
        }

        protected override bool GetExecuteAsync(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Hands the whole flow to GotoDefinitionService, passing the entity id explicitly because
        /// the context view model may be a diagram or revision rather than the Block.
        /// </summary>
        public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        /// <summary>
        /// The single input view model is built from the entity id, not from the context view
        /// model.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetInputViewModels(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            yield return global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
        }

        /// <summary>
        /// Only queries the browser and returns the result; unlike the other Execute it does not
        /// itself navigate.
        /// </summary>
        public override Ixtevo.RiaFramework.RiaViewModel.ViewModel Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, bool executeAsync)
        {
            return global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
