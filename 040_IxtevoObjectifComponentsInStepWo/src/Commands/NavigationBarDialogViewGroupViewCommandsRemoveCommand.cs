/*
 * Removes a view group from the navigation bar dialog. PrepareDelete inspects the group's parent:
 * a personal dialog model, an organization dialog model or a parent view group. It turns that
 * parent into two removal delegates and an organization flag. RemoveViewGroup then picks a
 * delegate by the group's privacy. Removing a group that is not private and has been saved first
 * asks the user to confirm. The confirmation texts are localized, with built-in English fallbacks.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
  /// <summary>Remove a view group from the navigation bar.</summary>
  [CommandContext(typeof (NavigationBarDialogViewGroupViewModel))]
  [CommandRequiredAccessRight(AccessKind.Delete)]
  [CommandPosition(200)]
  public class NavigationBarDialogViewGroupViewCommandsRemoveCommand : ViewModelCommand<ViewModel>
  {
    /// <summary>
    /// Localization keys paired with fallback texts; LocalizeMessage uses a fallback when the
    /// localized result begins with "@".
    /// </summary>
    private static readonly string DeleteCaptionLocalizationKey = "NavigationBarDialogViewGroupViewCommandsRemoveCommand_ConfirmCaption";
    private static readonly string DeleteCaptionFallback = "Delete topic group";
    /// <summary>
    /// The organization key is used when the group belongs to an
    /// OrganizationNavigationBarDialogModel; both question keys share one fallback.
    /// </summary>
    private static readonly string DeleteQuestionLocalizationOrgKey = "NavigationBarDialogViewGroupViewCommandsRemoveCommand_ConfirmQuestionOrg";
    private static readonly string DeleteQuestionLocalizationKey = "NavigationBarDialogViewGroupViewCommandsRemoveCommand_ConfirmQuestion";
    /// <summary>
    /// The {0} placeholder is filled with the group's name by string.Format in
    /// ConfirmDeleteOfGroup.
    /// </summary>
    private static readonly string DeleteQuestionFallback = "Do you really want to delete the topic group '{0}' for all users?;" + $"{Environment.NewLine}{Environment.NewLine}To hide topic group for specific user groups, you can make an assignment in the topic group settings.";

    /// <summary>Execute the command.</summary>
    /// <param name="contextViewModel">The view model affected by this command.</param>
    /// <param name="contextView">The GUI element that triggered this command.</param>
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      if (!(contextViewModel is NavigationBarDialogViewGroupViewModel viewModelToRemove))
        return;
      Action removeGroup = null;
      Action removePrivateGroup = null;
      bool isOrgContext = false;
      // The delegates and the flag start as null and false. If the parent matches none of
      // PrepareDelete's cases they stay that way, and RemoveViewGroup then deletes nothing.
      this.PrepareDelete(viewModelToRemove, ref removeGroup, ref removePrivateGroup, ref isOrgContext);
      this.RemoveViewGroup(viewModelToRemove, removeGroup, removePrivateGroup, isOrgContext);
    }

    /// <summary>Prepares delete</summary>
    /// <param name="viewGroup"></param>
    /// <param name="removeGroup"></param>
    /// <param name="removePrivateGroup"></param>
    /// <param name="isOrgContext"></param>
    public void PrepareDelete(
      NavigationBarDialogViewGroupViewModel viewGroup,
      ref Action removeGroup,
      ref Action removePrivateGroup,
      ref bool isOrgContext)
    {
      // The delegates capture the parent and the group, so RemoveViewGroup can run them without
      // knowing the parent's type.
      switch (viewGroup.ParentViewModel)
      {
        case NavigationBarDialogModel navigationBarDialogModel:
          removeGroup = () => navigationBarDialogModel.RemovePublicViewGroup(viewGroup);
          removePrivateGroup = () => navigationBarDialogModel.RemovePrivateViewGroup(viewGroup);
          isOrgContext = false;
          break;
        case OrganizationNavigationBarDialogModel orgNavigationBarDialogModel:
          removeGroup = () => orgNavigationBarDialogModel.RemovePublicViewGroup(viewGroup);
          removePrivateGroup = () => orgNavigationBarDialogModel.RemovePrivateViewGroup(viewGroup);
          isOrgContext = true;
          break;
        // A nested group is removed from its parent's child list whatever its privacy, so both
        // delegates do the same thing here.
        case NavigationBarDialogViewGroupViewModel viewGroupViewModel:
          removeGroup = () => viewGroupViewModel.RemoveItemFromChildViewGroups(viewGroup);
          removePrivateGroup = () => viewGroupViewModel.RemoveItemFromChildViewGroups(viewGroup);
          isOrgContext = false;
          break;
      }
    }

    /// <summary>Determines whether this command can be executed in the current context.</summary>
    /// <param name="contextViewModel">The view model affected by this command.</param>
    /// <returns>true, if the command can be executed; otherwise, false.</returns>
    public override bool CanExecute(ViewModel contextViewModel)
    {
      if (!(contextViewModel is NavigationBarDialogViewGroupViewModel dialogViewGroupViewModel))
        return false;
      // With an active project, the group's own CanDeleteGroup(true) decides. Without one, the
      // context's write access (not delete access) decides.
      return WorkspaceService.GetActiveProject() != null ? dialogViewGroupViewModel.CanDeleteGroup(true) : contextViewModel.HasWriteAccessKind;
    }

    /// <summary>Removes viewgroup</summary>
    /// <param name="groupToRemove"></param>
    /// <param name="removeGroup"></param>
    /// <param name="removePrivateGroup"></param>
    /// <param name="isOrgContext"></param>
    private void RemoveViewGroup(
      NavigationBarDialogViewGroupViewModel groupToRemove,
      Action removeGroup,
      Action removePrivateGroup,
      bool isOrgContext)
    {
      // A private group is removed at once, with no confirmation.
      if (groupToRemove.IsPrivate && removePrivateGroup != null)
      {
        removePrivateGroup();
      }
      else
      {
        // Confirmation is asked only for a group that has been saved, meaning its EntityId is not
        // null and its Version is not 0. For example, a group with no EntityId, or one whose
        // Version is 0, is removed without asking. Declining the confirmation ends the command.
        if (!(groupToRemove.EntityId == null || groupToRemove.EntityId.Version == 0L) && !this.ConfirmDeleteOfGroup(groupToRemove.Name, isOrgContext))
          return;
        Action action = removeGroup;
        // If no public-removal delegate was prepared, the command ends here, even after a
        // confirmation.
        if (action == null)
          return;
        action();
      }
    }

    /// <summary>
    /// Displays a confirmation message to confirm the deletion of
    /// viewgroup
    /// </summary>
    /// <param name="viewGroupName"></param>
    /// <param name="isOrgContext"></param>
    /// <returns>true if user answered Yes, false in all other cases</returns>
    private bool ConfirmDeleteOfGroup(string viewGroupName, bool isOrgContext)
    {
      string confirmCaption = this.GetConfirmCaption();
      string confirmQuestion = this.GetConfirmQuestion(isOrgContext);
      // Only DialogResult.OK counts as consent; any other answer leaves the group in place.
      return ViewModelService.ViewService.ConfirmOrCancel(string.Format(confirmQuestion, viewGroupName), confirmCaption) == DialogResult.OK;
    }

    /// <summary>Gets confirm question</summary>
    /// <param name="isOrgContext"></param>
    /// <returns></returns>
    public string GetConfirmQuestion(bool isOrgContext)
    {
      return this.LocalizeMessage(isOrgContext ? NavigationBarDialogViewGroupViewCommandsRemoveCommand.DeleteQuestionLocalizationOrgKey : NavigationBarDialogViewGroupViewCommandsRemoveCommand.DeleteQuestionLocalizationKey, NavigationBarDialogViewGroupViewCommandsRemoveCommand.DeleteQuestionFallback);
    }

    /// <summary>Gets confirm Caption</summary>
    /// <returns></returns>
    public string GetConfirmCaption()
    {
      return this.LocalizeMessage(NavigationBarDialogViewGroupViewCommandsRemoveCommand.DeleteCaptionLocalizationKey, NavigationBarDialogViewGroupViewCommandsRemoveCommand.DeleteCaptionFallback);
    }

    private string LocalizeMessage(string localizationString, string fallbackValue)
    {
      string str = LocalizationService.Localize(localizationString);
      // A localized result that begins with "@" is replaced by the fallback text.
      if (str.StartsWith("@"))
        str = fallbackValue;
      return str;
    }
  }
}
