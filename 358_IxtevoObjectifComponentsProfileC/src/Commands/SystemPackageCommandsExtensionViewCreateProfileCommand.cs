/*
 * Creates a profile through a dialog when run on a SystemPackageViewModel context. It follows the
 * same path as the org package command: a private dialog model, ShowDialog, then on confirm an
 * insert into the owner collection that queries back a SystemProfileViewModel, and optionally the
 * configuration window in a document pane. Here the dialog setup and the insert are written inline
 * in Execute.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels.Commands
{
  [CommandContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel")]
  [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Profile")]
  [CommandPosition(100)]
  public class SystemPackageCommandsExtensionViewCreateProfileCommand : CreateViewWithDialogCmd<ViewModel, ProfileDialogModel, SystemProfileViewModel>
  {
    #region --- Constructor ---

    public SystemPackageCommandsExtensionViewCreateProfileCommand()
      : base("AdditionalChildren")
    { }

    #endregion
    #region --- Methods ---

    protected override bool GetExecuteAsync(ViewModel contextViewModel, ProfileDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      // Uses DialogModelQueryDepth from the base.
      ProfileDialogModel model = ViewModelService.InitViewModel<ProfileDialogModel>(contextViewModel, DialogModelQueryDepth);
      model.IsPrivate = true;
      if (ViewModelService.ViewService.ShowDialog(model, contextView))
      {
        bool executeAsync = GetExecuteAsync(contextViewModel, model);
        // The insert uses OwnerCollectionPropertyName, and the async flag is decided after the
        // dialog is confirmed.
        SystemProfileViewModel profile = ViewModelService.InsertViewModelAndQueryResult<SystemProfileViewModel>(contextViewModel, model, OwnerCollectionPropertyName, 0, executeAsync);
        // The null check keeps a missing insert result from reaching the configuration query.
        if (model.OpenConfig && profile != null)
        {
          var configurationModel = ViewModelService.QueryViewModel<ProfileConfigurationWindowModel>(profile, 1);
          WpfViewService.PaneService.OpenInDocumentContentHost(configurationModel);
        }
      }
    }

    #endregion
    #region --- Properties ---
    public override bool IsAdministrativeCommand => true;

    #endregion
  }
}
