/*
 * Lets the user pick the export target path with a save dialog and stores it in the configuration
 * model's Filename.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Command for selecting file path for export to visio
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class ActivityExportToVisioKonfigurationViewSelectFilePathCommand : ViewModelCommand<ActivityExportToVisioKonfigurationViewModel>
    {
        /// <inheritdoc />
        public override void Execute(ActivityExportToVisioKonfigurationViewModel contextViewModel, object contextView)
        {
            string visioFilter = "Visio Drawing (*.vdx)|*.vdx|PDF (*.pdf)|*.pdf";
            // The proposed name is the context activity name plus .vdx, e.g. 'Build' gives
            // 'Build.vdx'; the dialog may replace it through ref.
            string fileName = contextViewModel.ContextActivityName + ".vdx";
            bool? result = WpfViewService.ApplicationService.ShowSaveFileDialog(visioFilter, ref fileName);
            // ShowSaveFileDialog returns a nullable bool; only an explicit true stores the name,
            // so false or null keeps the previous Filename.
            if(result == true)
            {
                contextViewModel.Filename = fileName;
            }
        }
    }
}
