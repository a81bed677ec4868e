using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    // ReSharper disable once InconsistentNaming
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ActivityActionElementDialogRemoveBlockCommand : ViewModelCommand<ActivityActionElementDialogModel>
    {
        /// <summary>
        /// Deletes the selected blocks derived from the action: the block component attaches those
        /// relationships to the dialog as its additional children, which the dialog never writes
        /// back, so each is deleted on its own.
        /// </summary>
        public override void Execute(ActivityActionElementDialogModel contextViewModel, object contextView)
        {
            foreach (ViewModel blockRelationship in contextViewModel.AdditionalChildren.Where(child => child.IsSelected).ToList())
            {
                ViewModelService.DeleteViewModel(blockRelationship);
            }
        }
    }
}
