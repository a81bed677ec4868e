/*
 * Opens each diagram the user selected in the Block diagrams dialog as a document pane.
 * QueryDiagrams turns the selected entries into window models by stereotype name, and Execute
 * opens the resulting list one by one.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Implements the 'Open' command for diagrams in <see cref="ShowBlockDiagramsDialogModel"/>.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPosition(100)]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.List)]
    public class ShowBlockDiagramsDialogOpenDiagramsCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<ShowBlockDiagramsDialogModel>
    {
        public override void Execute(ShowBlockDiagramsDialogModel contextViewModel, object contextView)
        {
            foreach (var diagram in QueryDiagrams(contextViewModel))
            {
                WpfViewService.PaneService.OpenInDocumentContentHost(diagram);
            }
        }

        /// <summary>
        /// Builds a complete list before returning, so every window model is queried before Execute
        /// opens the first pane. An empty selection yields an empty list, and nothing opens.
        /// </summary>
        public IEnumerable<Ixtevo.RiaFramework.RiaViewModel.ViewModel> QueryDiagrams(ShowBlockDiagramsDialogModel dialogModel)
        {
            List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> models = new();
            foreach (var blockDiagram in dialogModel.BlockDiagrams.Where(vm => vm.IsSelected))
            {
                global::Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel? model = null;
                // Stereotype names are matched exactly and case-sensitively. An entry with any
                // other name leaves model null and is skipped, so with three selected entries, one
                // of another stereotype, two panes open.
                if (blockDiagram.StereoTypeName == "InternalBlockDiagram")
                {
                    model = ViewModelService.QueryViewModel<InternalBlockDiagramWindowModel>(blockDiagram);
                }
                else if (blockDiagram.StereoTypeName == "BlockDiagram")
                {
                    model = ViewModelService.QueryViewModel<BlockDiagramWindowModel>(blockDiagram);
                }

                if (model is not null)
                {
                    models.Add(model);
                }

            }
            return models;
        }
    }
}
