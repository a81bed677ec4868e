using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Represents the command Show for history entry of package diagram
    /// </summary>
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class PackageDiagramHistoryEntryViewShowCommand : ViewModelCommand<PackageDiagramHistoryEntryViewModel>
    {
        /// <summary>
        /// Shows the view of the corresponding package diagram
        /// </summary>
        /// <param name="contextViewModel">The PackageDiagramHistoryEntryViewModel context</param>
        /// <param name="contextView">A UI control providing context to this command</param>
        public override void Execute(PackageDiagramHistoryEntryViewModel contextViewModel, Object contextView)
        {
            // The diagram opens in the document host labelled with its revision date, so it is
            // distinguishable from the current diagram.
            var packageDiagramViewModel = QueryDiagramModel(contextViewModel);
            WpfViewService.PaneService.OpenInDocumentContentHost(packageDiagramViewModel, true, false, false, packageDiagramViewModel.LocalRevisionDateTime);
            // The cast assumes entries only live inside a PackageDiagramHistoryDialogModel; any
            // other parent throws here.
            var packageDiagramHistoryDialogModel = (PackageDiagramHistoryDialogModel)contextViewModel.ParentViewModel;
            // The dialog keeps a reference to the diagram opened last from its entries.
            packageDiagramHistoryDialogModel.LastOpenedDiagram = packageDiagramViewModel;
        }

        public PackageDiagramWindowModel QueryDiagramModel(PackageDiagramHistoryEntryViewModel contextViewModel)
        {
            // The extra argument 1 is passed through to the view model query unchanged.
            return ViewModelService.QueryViewModel<PackageDiagramWindowModel>(contextViewModel, 1);
        }
    }
}
