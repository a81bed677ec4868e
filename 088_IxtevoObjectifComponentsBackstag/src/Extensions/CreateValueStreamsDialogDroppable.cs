/*
 * Allows value-stream dialog packages to be dropped onto the dialog's backlog view for every drop
 * type, with no checks on either view model.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Extensions
{
  public class CreateValueStreamsDialogDroppable : ViewModelDroppable<CreateValueStreamsDialogPackageViewModel, CreateValueStreamsDialogBacklogViewViewModel>
  {
    public override bool IsDroppableOn(CreateValueStreamsDialogPackageViewModel dragViewModel, CreateValueStreamsDialogBacklogViewViewModel targetViewModel, DragDropType dropType)
    {
      return true;
    }

    public override bool IsSessionContextIndependent
    {
      get
      {
        // Returns true, so this pairing is declared independent of session context.
        return true;
      }
    }
  }
}
