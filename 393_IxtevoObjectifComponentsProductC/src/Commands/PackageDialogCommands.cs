namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands {
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// This command opens a dialog that lets the user select the directory node that represents the root folder where the solution is placed in.
    /// No validation is done on source control completeness.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDialogModel")]
    [CommandPosition(300)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class PackageDialogCommandsSelectSolutionDirectoryCommand : SelectFromDialogAndProcessCmd<ViewModel, SelectElementDialogModel> {
        /// <summary>
        /// <see cref="NewDialogModelCmd{TContextViewModel, TInputViewModel}.ModelServiceId"/>
        /// </summary>
        protected override string ModelServiceId {
            get {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
            }
        }

        /// <summary>
        /// <see cref="NewDialogModelCmd{TContextViewModel, TInputViewModel}.OperationId"/>
        /// </summary>
        protected override string OperationId {
            get {
                return "QueryBrowser";
            }
        }

        /// <summary>
        /// Gets the view models that are the input to the query on the model service.
        /// <see cref="NewDialogModelCmd{TContextViewModel, TInputViewModel}.GetInputViewModels"/> for further details.
        /// </summary>
        /// <param name="contextViewModel">The view model in which the command was executed</param>
        /// <returns>An enumeration of input view models used to query the browser service</returns>
        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel) {
            // The browser is preloaded with the current solution directory only when one is
            // already set; otherwise the base command supplies its default input.
            PackageDialogModel viewModel = contextViewModel as PackageDialogModel;
            if ((viewModel != null) && (viewModel.SolutionDirectoryId != null)) {
                List<ViewModel> inputViewModels = new List<ViewModel> { new QueryBrowserInfoModel { PreLoadedEntityId = viewModel.SolutionDirectoryId } };
                // The query input is initialized as new before it is sent, so the browser service
                // receives a fresh instance carrying only the preloaded id.
                inputViewModels.First().InitNew();
                return inputViewModels;
            }
            return base.GetInputViewModels(contextViewModel);
        }

        /// <summary>
        /// Processes the selection made by the user in the query dialog.
        /// <see cref="NewDialogModelCmd{TContextViewModel, TInputViewModel}.ProcessSelection"/> for further details.
        /// </summary>
        /// <param name="contextViewModel">The context view model (package dialog model) in which the command was executed</param>
        /// <param name="dialogModel">The dialog model containing the selection made by the user</param>
        /// <returns>An enumeration of view models that are used to refresh the target control of the command.</returns>
        public override IEnumerable<ViewModel> ProcessSelection(ViewModel contextViewModel, SelectElementDialogModel dialogModel) {

            // Any other context type is ignored, and null is returned so no control is refreshed.
            PackageDialogModel viewModel = contextViewModel as PackageDialogModel;
            if (viewModel == null) {
                return null;
            }

            //Attention! This is done due to backward compatibility. New versions should use the "SelectionIsValid" property of the dialog model.
            ViewModel selectedElement = dialogModel.SelectedElement;
            // A null selection means the user cleared the choice, so both the id and the name are
            // reset below instead of reporting an error.
            if (selectedElement != null) {
                // An invalid selection leaves the previously chosen directory untouched and only
                // records an error.
                if (!dialogModel.SelectionIsValid) {
                    ErrorProvider.Instance.AddError(new GeneralError(LocalizationService.BuildMessage("PackageComponent_Exceptions_DirectoryTypeMismatch"), string.Empty));
                    return null;
                }

                // The id is taken from any valid selection, while the name is set only for a
                // directory product; otherwise the name from an earlier choice stays.
                viewModel.SolutionDirectoryId = selectedElement.EntityId;

                DirectoryProductViewModel directoryViewModel = selectedElement as DirectoryProductViewModel;
                if (directoryViewModel != null) {
                    viewModel.SolutionDirectoryName = directoryViewModel.Name;
                }
            }
            else {
                //Clear the container
                viewModel.SolutionDirectoryId = null;
                viewModel.SolutionDirectoryName = null;
            }
            return null;
        }

        /// <summary>
        /// Restricts the selectable elements to directory products and expands the browser to the preloaded entity.
        /// </summary>
        /// <param name="contextViewModel">The view model in which the command was executed</param>
        /// <param name="dialogModel">The prepared InputViewModel that will be used to query the ModelService. </param>
        protected override void SetupDialog(ViewModel contextViewModel, SelectElementDialogModel dialogModel) {
            // Only directory products count as a valid selection, although packages and patterns
            // remain visible so the user can navigate to them.
            dialogModel.AddValidViewModelType(typeof(DirectoryProductViewModel));
            // Expansion runs only when a preloaded id was passed in, which GetInputViewModels does
            // only when a directory was already chosen.
            if (dialogModel.PreloadedEntityId != null) {
                Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
            }
        }

        /// <summary>
        /// Two filters are returned: one limits the tree to elements that are packages, directory
        /// products or patterns inside the owner's pattern hierarchy, and the other keeps only
        /// packages whose hierarchy contains a directory product.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(ViewModel contextViewModel) {
            Filter filter = new Filter {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotypeIn", Param = "DirectoryProduct" }
            };
            CombinedCondition combinedCondition = new CombinedCondition();
            combinedCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
            combinedCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct", CombinationOperatorToPreviousCondition = Operator.OR });
            combinedCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern", CombinationOperatorToPreviousCondition = Operator.OR });
            // This condition is joined with And after three Or-joined type checks, so the result
            // depends on how CombinedCondition groups the operators.
            combinedCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsElementInPatternHierarchy", Param = contextViewModel.OwnerEntityId.Id, CombinationOperatorToPreviousCondition = Operator.AND, Negate = false });
            Filter filter2 = new Filter {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = combinedCondition
            };
            return new Filter[] { filter2, filter };
        }

        /// <summary>
        /// <see cref="NewDialogModelCmd{TContextViewModel, TInputViewModel}.Execute"/>.
        /// </summary>
        /// <param name="contextViewModel">The view model that has triggered the execution.</param>
        /// <param name="contextView">The view (control) that has triggered the execution.</param>
        public override void Execute(ViewModel contextViewModel, object contextView) {
            base.Execute(contextViewModel, contextView);
        }
    }

    /// <summary>
    /// This command downloads the selected solution directory into the working folder of the current user
    /// (or into a temporary folder) and opens it in Visual Studio Code.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDialogModel")]
    [CommandPosition(400)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Read)]
    public class PackageDialogCommandsOpenSolutionDirectoryCommand : ViewModelCommand<ViewModel> {
        /// <summary>
        /// <see cref="ViewModelCommandBase{TContextViewModel}.Execute"/>
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView) {
            // Only a package dialog carries a SolutionDirectoryId, so any other context does
            // nothing.
            PackageDialogModel viewModel = contextViewModel as PackageDialogModel;
            if (viewModel == null) {
                return;
            }

            //use the working folder of the current user or an empty, temporary folder for the download
            string tempDirectory = ViewModelService.QueryViewModel<GetDirectoryProductViewModel>(viewModel.SolutionDirectoryId, 0).CurrentUserWorkingFolderPath;
            // Without a working folder, a new folder named by a GUID in "N" format (32 hex digits,
            // no dashes) under the temp path keeps each download separate.
            if (string.IsNullOrWhiteSpace(tempDirectory)) {
                tempDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            }

            if (!Directory.Exists(tempDirectory)) {
                Directory.CreateDirectory(tempDirectory);
            }

            GetDirectoryProductDialogViewModel directoryProductDialogModel = null;
            try {
                // The dialog model is set to a recursive download into the chosen folder, so the
                // whole subtree is written there.
                directoryProductDialogModel = ViewModelService.QueryViewModel<GetDirectoryProductDialogViewModel>(viewModel.SolutionDirectoryId, 1);
                directoryProductDialogModel.LocalPath = tempDirectory;
                directoryProductDialogModel.Recursive = true;

                // The editor opens only after a successful download; a failed download leaves any
                // created folder on disk.
                if (Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services.DownloadService.TryDownloadDirectory(directoryProductDialogModel)) {
                    // The path is wrapped in double quotes so folders containing spaces reach the
                    // editor as one argument.
                    ShellExecuteService.ShellExecuteOpenWithVSCode(ShellExecuteService.CreatePathWithDoubleQuotes(tempDirectory));
                }
            } finally {
                // The finally block removes the dialog model from the factory even when the query
                // or the download throws.
                if (directoryProductDialogModel != null) {
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(directoryProductDialogModel, true);
                }
            }
        }

        /// <summary>
        /// Wrapper method that collects the selected directory into a temporary file.
        /// </summary>
        /// <param name="contextViewModel"><see cref="PackageDialogModel"/>contains the selected directory.</param>
        public FileInfoViewModel CollectDirectoryToTempFile(PackageDialogModel contextViewModel) {
            return Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services.DownloadService.CollectDirectoryToTempFile(contextViewModel.SolutionDirectoryId);
        }
    }
}
