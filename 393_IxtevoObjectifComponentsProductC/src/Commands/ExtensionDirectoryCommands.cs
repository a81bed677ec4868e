/*
 * Three commands around directory products: one runs a server operation that generates a
 * JavaScript entry file for an extension view model in the background, and two work on packages,
 * creating a directory product through a dialog or opening a preconfigured import dialog. The
 * background command sets IsWorking before starting a task and clears it in a continuation, which
 * also reports task exceptions through ErrorProvider. Both package commands share the same
 * CanExecute checks: base rules, a non-null context, create access on its entity, and workspace
 * permission to create DirectoryProduct elements.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands {
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Command triggers the generation of the javascript entry file on the extension service
    /// and refreshes the extension view model afterwards.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ExtensionViewModel")]
    [CommandPosition(300)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class ExtensionViewDirectoryProductCommandsGenerateJavascriptEntryCommand : ExecuteCmd<ViewModel>, IAsyncViewModelCommand {
        /// <summary>
        /// <see cref="ExecuteCommandTemplate{TContextViewModel}.ModelServiceId"/>
        /// </summary>
        protected override string ModelServiceId {
            get { return "Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionService"; }
        }

        /// <summary>
        /// <see cref="ExecuteCommandTemplate{TContextViewModel}.OperationId"/>
        /// </summary>
        protected override string OperationId {
            get { return "GenerateJavascriptEntry"; }
        }

        /// <summary>
        /// <see cref="ExecuteCommandTemplate{TContextViewModel}.GetViewModelsToRefresh(ViewModel)"/>
        /// </summary>
        /// <param name="contextViewModel">The view model in which the command was executed</param>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel) {
            // Only the context view model is returned for refresh after the server operation; no
            // other view models are listed.
            return new List<ViewModel> { contextViewModel };
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView) {
            // IsWorking is set before the task is created and cleared only in the continuation
            // below, so it stays true for the whole run.
            this.IsWorking = true;

            // Execute runs the synchronous server call on a task started with
            // Task.Factory.StartNew, so BeginExecute returns without waiting for it.
            var generateJavascriptEntryTask = Task.Factory.StartNew(() => { Execute(contextViewModel, contextView); });

            // ContinueWith without options runs after success, failure or cancellation alike, so
            // IsWorking is reset in every case; without it a failed run would leave the command
            // marked as working.
            generateJavascriptEntryTask.ContinueWith(context => {

                if (generateJavascriptEntryTask.IsFaulted && generateJavascriptEntryTask.Exception != null) {
                    // A faulted task wraps its errors in an AggregateException, so each inner
                    // exception is added to ErrorProvider on its own instead of the wrapper.
                    foreach (var ex in generateJavascriptEntryTask.Exception.InnerExceptions) {
                        ErrorProvider.Instance.AddError(ex);
                    }
                }
                this.IsWorking = false;
            });
        }
    }

    /// <summary>
    /// Creates a new directory product in a package by means of a dialog.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct")]
    [IsSessionContextIndependent()]
    public class PackageCommandsCreateDirectoryProductCommand : GenericCreateViewWithDialogCmd<DirectoryProductDialogViewModel>,
        Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands.IGenericConfigurableCommand {

        protected override bool GetExecuteAsync(ViewModel contextViewModel, DirectoryProductDialogViewModel inputViewModel) {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView) {
            base.Execute(contextViewModel, contextView);
        }
        public override bool CanExecute(ViewModel contextViewModel) {
            // base.CanExecute receives the context before the null test, so that test guards only
            // EntityId and the workspace call; all four conditions must hold.
            return base.CanExecute(contextViewModel)
                && contextViewModel != null
                && contextViewModel.EntityId.HasCreateAccessKind()
                && CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct", null);
        }

        public override bool IsAvailableOnReferencesControl {
            get { return true; }
        }
    }

    /// <summary>
    /// Opens the dialog that imports a directory structure as a directory product into a package.
    /// </summary>
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct")]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Create)]
    [IsSessionContextIndependent()]
    public class PackageCommandsImportDirectoryProductCommand : GenericViewModelCommand, Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands.IGenericConfigurableCommand {
        public override void Execute(ViewModel contextViewModel, object contextView) {
            // Execute only prepares and shows the dialog; no import is performed by this command
            // itself.
            ImportDirectoryProductDialogViewModel dialog = InitDialog();
            ViewModelService.ViewService.ShowDialog(dialog, contextView);
        }

        /// <summary>
        /// Getter for the view that will be displayed for this command.
        /// </summary>
        /// <returns>The view to be displayed for this command.</returns>
        public ImportDirectoryProductDialogViewModel InitDialog() {
            // The dialog model is initialised for DevianceContextEntityId, not for
            // contextViewModel, which Execute does not pass on.
            ImportDirectoryProductDialogViewModel dialog = ViewModelService.InitViewModel<ImportDirectoryProductDialogViewModel>(DevianceContextEntityId);
            // Defaults: recurse into subdirectories, skip empty directories and create a root
            // directory, with ChangeCreateRootOptionAllowed set to false alongside the root
            // option.
            dialog.Recursive = true;
            dialog.EmptyDirectories = false;
            dialog.CreateRootDirectory = true;
            dialog.ChangeCreateRootOptionAllowed = false;
            return dialog;
        }
        public override bool CanExecute(ViewModel contextViewModel) {
            // Same checks as the create command: a null context or missing create access on its
            // entity disables the import.
            return base.CanExecute(contextViewModel)
                && contextViewModel != null
                && contextViewModel.EntityId.HasCreateAccessKind()
                && CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct", null);
        }
    }
}
