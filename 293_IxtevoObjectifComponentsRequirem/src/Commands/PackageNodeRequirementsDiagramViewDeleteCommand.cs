/*
 * Confirms and deletes a requirements diagram that is shown under a package node. The confirmation
 * caption and question are looked up through localization, and fixed English text is used when the
 * lookup does not return a translation. Before the base delete runs, any pane showing the diagram
 * is closed.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(300)]
    public class PackageNodeRequirementsDiagramViewDeleteCommand : DeleteViewCmd<PackageNodeRequirementsDiagramViewModel>
    {
        protected override string GetConfirmCaption(PackageNodeRequirementsDiagramViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize(@"PackageNodeRequirementsDiagramViewDeleteCommand_ConfirmCaption");
            // A result that starts with "@" is treated as an untranslated key, so the English
            // caption is used instead.
            if (result.StartsWith(@"@")) result = @"Delete element";
            return result;
        }

        protected override string GetConfirmQuestion(PackageNodeRequirementsDiagramViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize(@"PackageNodeRequirementsDiagramViewDeleteCommand_ConfirmQuestion");
            if (result.StartsWith(@"@")) result = @"Are you sure you want to delete {0}?";
            // The {0} placeholder receives the diagram's Name, for example "Are you sure you want
            // to delete Main?".
            return string.Format(result, contextViewModel.Name);
        }

        public override bool CanExecute(PackageNodeRequirementsDiagramViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        public override void Execute(PackageNodeRequirementsDiagramViewModel contextViewModel, object contextView)
        {
            // Panes in the document host that show this view model are closed first, and only then
            // does the base command delete it.
            WpfViewService.PaneService.ClosePanesInDocumentContentHost(contextViewModel);
            base.Execute(contextViewModel, contextView);
        }
    }
}
