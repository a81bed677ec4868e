/*
 * Removes the member project groups selected in a project group dialog from that dialog's members,
 * and requires write access.
 */
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;
using JetBrains.Annotations;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
   [CommandPosition(1100)]
   [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.Write)]
   public class ProjectGroupDialogRemoveMemberProjectGroupsCommand : ViewModelCommand<ProjectGroupDialogModel>
   {
      /// <inheritdoc />
      public override void Execute([NotNull] ProjectGroupDialogModel contextViewModel, object contextView)
      {
         foreach (var memberToRemove in contextViewModel.SelectedMemberProjectGroups)
         {
            // CanExecute is evaluated again for each selected member, so if the base check turns
            // false partway through, the remaining members are skipped.
            if (CanExecute(contextViewModel))
            {
               contextViewModel.RemoveItemFromProjectGroupMembers(memberToRemove);
            }
         }
      }

      /// <inheritdoc />
      public override bool CanExecute(ProjectGroupDialogModel contextViewModel)
      {
         // Adds a non-null selection to the base checks; an empty selection still passes and
         // simply removes nothing.
         return base.CanExecute(contextViewModel) && contextViewModel.SelectedMemberProjectGroups != null;
      }
   }
}
