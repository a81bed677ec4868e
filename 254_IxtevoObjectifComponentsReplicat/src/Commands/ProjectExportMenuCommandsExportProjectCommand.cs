/*
 * Adds the export project entry to the backstage export menu. When run, it queries the
 * ExportPackagesDialogModel for the project entity, clears every selection in its tree, and shows
 * it as a dialog. The command is enabled only with read access and the combined SXMI and XMI
 * export rights.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Read)]
    [CommandPosition(100)]
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectExportMenuViewModel")]
    public class ProjectExportMenuCommandsExportProjectCommand : ViewModelCommand<ViewModel>
    {
        /// <summary>
        /// Both export flags are combined into one value, and the rights service decides how the
        /// combined value is tested.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_XMI_EXPORT = ExportImportRights.SxmiExport | ExportImportRights.XmiExport;

        public override string Name
        {
            // The menu label is derived from the base name and adjusted by the project stereotype.
            get { return BackstageMenuCommandService.BuildCommandNameConsideringProjectStereoType(base.Name); }
        }

        public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            ExportPackagesDialogModel dialog = (ExportPackagesDialogModel)ViewModelService.QueryViewModel(typeof(ExportPackagesDialogModel), contextViewModel.EntityId, 1);
            // Deselection runs before the dialog is shown, so it always opens with no package
            // marked.
            DeselectAllChildren(dialog);
            ViewModelService.ViewService.ShowDialog(dialog, contextView);
        }

        /// <summary>
        /// Works depth-first over the whole subtree and sets IsSelectedThreeState to false at every
        /// level. Null children are skipped, together with anything beneath them.
        /// </summary>
        private static void DeselectAllChildren(ViewModel viewModel)
        {
            foreach (var child in viewModel.GetAllChildren())
            {
                if (child == null)
                    continue;

                child.IsSelectedThreeState = false;
                DeselectAllChildren(child);
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            return contextViewModel != null && contextViewModel.HasReadAccessKind && ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_SXMI_XMI_EXPORT);
        }
    }
}
