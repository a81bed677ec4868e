/*
 * Context-view command, at position 1300 and requiring read access, that removes a backlog context
 * entry from its parent backlog view. Execute casts the parent view model to
 * CreateValueStreamsDialogBacklogViewViewModel and has it remove the entry; CanExecute allows this
 * only when the base check passes and the entry's EntityId is null.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPositionAttribute(1300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class CreateValueStreamsDialogBacklogContextViewRemoveCommand
        : ViewModelCommand<CreateValueStreamsDialogBacklogContextViewModel>
    {
        /// <summary>
        /// The cast throws if the parent is of another type, so the entry must sit directly under
        /// the backlog view view model.
        /// </summary>
        public override void Execute(CreateValueStreamsDialogBacklogContextViewModel contextViewModel, object contextView)
        {
            ((CreateValueStreamsDialogBacklogViewViewModel)contextViewModel.ParentViewModel)
                .RemoveItemFromContextElements(contextViewModel);
        }

        public override bool CanExecute(CreateValueStreamsDialogBacklogContextViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel) && contextViewModel.EntityId == null;
        }
    }
}
