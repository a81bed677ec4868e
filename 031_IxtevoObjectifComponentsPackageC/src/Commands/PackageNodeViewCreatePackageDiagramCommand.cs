using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    ///    Command needed to create a Package diagram.
    /// </summary>
    [CommandPosition(CommandPositionValues.Primary_00100)]
    public class PackageNodeViewCreatePackageDiagramCommand : CreateViewWithDialogCmd<PackageNodeViewModel,
                                                                                      PackageDiagramDialogModel,
                                                                                      PackageNodePackageDiagramViewModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PackageNodeViewCreatePackageDiagramCommand" /> class.
        /// </summary>
        public PackageNodeViewCreatePackageDiagramCommand() : base("PackageDiagrams") { }

        /// <summary>
        ///     Executes this command.
        /// </summary>
        /// <param name="contextViewModel">
        ///     The view model which should be modified during the command execution.
        ///     This parameter is never <see langword="null" />.
        /// </param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(PackageNodeViewModel contextViewModel, object contextView)
        {
            //Get dialog model filled with default values
            var dialogModel = ViewModelService.InitViewModel<PackageDiagramDialogModel>(contextViewModel, contextViewModel.SemanticElementId, DialogModelQueryDepth);

            //Show the dialog
            var result = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);

            // If the dialog is cancelled, no diagram is created.
            if (result)
            {
                var executeAsynchronously = this.GetExecuteAsync(contextViewModel, dialogModel);
                // The new diagram is inserted into the package's "PackageDiagrams" collection, and
                // the updated collection is queried back from it.
                var contextCollectionViewModel = ViewModelService.InsertViewModelAndQueryResult<PackageNodePackageDiagramViewModel>(contextViewModel.Package,
                    dialogModel,
                    "PackageDiagrams",
                    0,
                    executeAsynchronously);
                // The diagram is opened only if the user asked for it and the insert returned a
                // result.
                if (dialogModel.OpenDiagram && contextCollectionViewModel != null)
                {
                    // A query depth of 1 loads the window model for the new diagram so that it can
                    // be shown as a document.
                    var packageDiagramWindow = ViewModelService.QueryViewModel<PackageDiagramWindowModel>(contextCollectionViewModel, 1);
                    //needed to automatically open the diagram in the package diagram editor
                    WpfViewService.PaneService.OpenInDocumentContentHost(packageDiagramWindow);
                }
            }
        }
    }
}
