/*
 * Removes the selected document template from a stereotype detail view model. The command is
 * enabled only when the view model is editable and has a document template selected. The selection
 * is cleared before the removal call, which receives the template captured beforehand.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands;

[CommandPosition(6100)]
[CommandRequiredAccessRight]
public class StereoTypeDetailViewRemoveDocumentTemplateForStereoTypeCommand : ViewModelCommand<StereoTypeDetailViewModel>
{
    public override void Execute(StereoTypeDetailViewModel contextViewModel, object? contextView)
    {
        // Captured before clearing, so the removal still gets the template after
        // SelectedDocumentTemplate is set to null.
        var selectedDocumentTemplate = contextViewModel.SelectedDocumentTemplate;
        contextViewModel.SelectedDocumentTemplate = null;
        contextViewModel.RemoveSelectedDocumentTemplateViewModel(selectedDocumentTemplate);
    }

    public override bool CanExecute(StereoTypeDetailViewModel contextViewModel)
    {
        if (contextViewModel == null)
        {
            return false;
        }

        if (contextViewModel.IsReadOnly)
        {
            return false;
        }

        return contextViewModel.SelectedDocumentTemplate != null;
    }
}
