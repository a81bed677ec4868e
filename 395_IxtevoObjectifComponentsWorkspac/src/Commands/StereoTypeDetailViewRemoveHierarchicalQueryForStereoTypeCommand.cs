/*
 * Removes the selected hierarchical query from a stereotype detail view model. The command is
 * enabled only for an editable view model with a hierarchical query selected. Execute clears the
 * selection first and passes the query it captured beforehand to the removal method.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands;

[CommandPosition(6000)]
[CommandRequiredAccessRight]
public class StereoTypeDetailViewRemoveHierarchicalQueryForStereoTypeCommand : ViewModelCommand<StereoTypeDetailViewModel>
{
    public override void Execute(StereoTypeDetailViewModel contextViewModel, object? contextView)
    {
        // Kept in a local because the property is nulled before RemoveHierarchicalQueryViewModel
        // is called.
        var selectedHierarchicalQuery = contextViewModel.SelectedHierarchicalQuery;
        contextViewModel.SelectedHierarchicalQuery = null;
        contextViewModel.RemoveHierarchicalQueryViewModel(selectedHierarchicalQuery);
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
        
        return contextViewModel.SelectedHierarchicalQuery != null;
    }
}
