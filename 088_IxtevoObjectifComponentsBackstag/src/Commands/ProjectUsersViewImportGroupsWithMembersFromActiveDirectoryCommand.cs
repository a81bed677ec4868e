/*
 * Imports Active Directory groups with their members into project groups through UserService's
 * "AddActiveDirectoryUsersToProjectGroup", and requires full access rights. When the connection is
 * of ClientKind.Client, the user must confirm first. Localized start and finish messages are
 * written to the output before and after the operation.
 */
using RiaServiceInterface = Ixtevo.RiaFramework.RiaServiceInterface;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;
using System.Collections.Generic;
using JetBrains.Annotations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
   [CommandPosition(1200)]
   [CommandRequiredAccessRight(RiaAccessScopes.AccessKind.All)]
   public class ProjectUsersViewImportGroupsWithMembersFromActiveDirectoryCommand : ViewModelCommand<ProjectUsersViewModel>
   {
      protected string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserService";
      protected string OperationId => "AddActiveDirectoryUsersToProjectGroup";

      public override void Execute([NotNull] ProjectUsersViewModel contextViewModel, object contextView)
      {
         // Confirmation is asked only for ClientKind.Client; every other client kind goes ahead
         // without a prompt.
         if (RiaServiceConnection.ClientKind == ClientKind.Client)
         {
            string caption = LocalizationService.Localize("ProjectUsersViewImportGroupsWithMembersFromActiveDirectoryCommand_Confirm_Caption").ToString();
            string question = LocalizationService.Localize("ProjectUsersViewImportGroupsWithMembersFromActiveDirectoryCommand_Confirm_Question").ToString();

            // Declining returns before any output message is written or any operation runs.
            if (!ViewModelService.ViewService.Confirm(question, caption, contextView))
               return;
         }

         // The start message comes before the null check, so a null context still logs it but then
         // ends without the operation or the finish message.
         OutputProvider.Instance.AddMessage(RiaServiceInterface.MessageType.Info,
            string.Format(LocalizationService.Localize("ProjectUsersViewImportGroupsWithMembersFromActiveDirectoryCommand_Start")));

         if (contextViewModel == null)
            return;

         var inputViewModels = new List<ViewModel>
         {
            contextViewModel
         };

         ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, inputViewModels);

         // Written only after the operation returns; if the operation throws, no finish message
         // appears.
         OutputProvider.Instance.AddMessage(RiaServiceInterface.MessageType.Info,
            string.Format(LocalizationService.Localize("ProjectUsersViewImportGroupsWithMembersFromActiveDirectoryCommand_Finish")));
      }
   }
}
