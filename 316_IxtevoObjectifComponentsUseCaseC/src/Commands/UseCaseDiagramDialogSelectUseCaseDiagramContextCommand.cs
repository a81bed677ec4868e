using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// This command allows users to choose a diagram context. 
    /// This context can either be a package or a requirement. 
    /// When the user selects a package, the command identifies all use cases and actors  within that particular package and any requirements they've allocated. These are then represented in the diagram. 
    /// Conversely, should the user opt for a requirement as the context, the diagram will only illustrate the use cases and actors that are tied to that specific requirement.
    /// </summary>
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class UseCaseDiagramDialogSelectUseCaseDiagramContextCommand : SelectFromDialogAndProcessCmd<UseCaseDiagramDialogModel, SelectElementDialogModel>
    {
        protected override string ModelServiceId { get => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        protected override string OperationId { get => "QueryBrowser"; }

        /// <summary>
        /// Only when a preloaded entity is given is the browser expanded to it; otherwise the
        /// dialog opens collapsed.
        /// </summary>
        protected override void SetupDialog(UseCaseDiagramDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
            }
        }

        protected override ViewModel GetInputViewModel(UseCaseDiagramDialogModel contextViewModel)
        {
            var inputViewModel = new QueryBrowserInfoModel();
            inputViewModel.InitNew();
            // Children of the preloaded entity are loaded as well, so the expanded tree in
            // SetupDialog has nodes to show.
            inputViewModel.LoadPreloadedEntityChildren = true;

            return inputViewModel;
        }

        /// <summary>
        /// Always returns null: the selection only sets the diagram context on the dialog and
        /// yields no new view models.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(UseCaseDiagramDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            if (dialogModel.SelectedElement != null)
            {
                // An invalid selection leaves the current context unchanged instead of clearing
                // it.
                if (!dialogModel.SelectionIsValid)
                {
                    return null;
                }

                contextViewModel.DiagramContextId = dialogModel.SelectedElement.EntityId;
                contextViewModel.DiagramContextName = dialogModel.SelectedElement.TryGetName();
            }
            else
            {
                contextViewModel.DiagramContextId = null;
                contextViewModel.DiagramContextName = null;
            }

            return null;
        }

        public override void Execute(UseCaseDiagramDialogModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        /// <summary>
        /// The filter is keyed on the dialog's own entity id; when the dialog or its id is null, a
        /// null id is passed to the filter.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(UseCaseDiagramDialogModel contextViewModel)
        {
            var ret = new List<Filter>();
            ret.AddElementHasIdFilter(contextViewModel?.EntityId?.Id, "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", "*");
            return ret;
        }
    }
}
