/*
 * Creates a profile through a dialog when run on an OrgPackageViewModel context. Execute gets a
 * dialog model from InitDialog, which marks it private, and shows it. On confirm,
 * InsertDialogModel inserts it and queries back a SystemProfileViewModel. If the user asked to
 * open the configuration and a profile came back, a configuration window model for that profile is
 * opened in a document pane. A cancelled dialog inserts nothing.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels.Commands
{
  [CommandContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.OrgPackageViewModel")]
  [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Profile")]
  [CommandPosition(100)]
  public class OrgPackageCommandsExtensionViewCreateProfileCommand : CreateViewWithDialogCmd<ViewModel, ProfileDialogModel, SystemProfileViewModel>
  {
    #region --- Constructor ---

    public OrgPackageCommandsExtensionViewCreateProfileCommand()
      : base("AdditionalChildren")
    { }

    #endregion
    #region --- Methods ---

    /// <summary>
    /// Adds nothing; the base decides whether the insert runs asynchronously.
    /// </summary>
    protected override bool GetExecuteAsync(ViewModel contextViewModel, ProfileDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      ProfileDialogModel model = InitDialog(contextViewModel);
      if (ViewModelService.ViewService.ShowDialog(model, contextView))
      {
        bool executeAsync = GetExecuteAsync(contextViewModel, model);
        // The async choice is made only after the dialog is confirmed, using the filled dialog
        // model.
        SystemProfileViewModel profile = InsertDialogModel(contextViewModel, model, executeAsync);
        // The null check keeps a failed or empty insert result from being passed to the query
        // below.
        if (model.OpenConfig && profile != null)
        {
          // The configuration window is queried from the newly inserted profile at depth 1.
          var configurationModel = ViewModelService.QueryViewModel<ProfileConfigurationWindowModel>(profile, 1);
          WpfViewService.PaneService.OpenInDocumentContentHost(configurationModel);
        }
      }
    }

    public override ProfileDialogModel InitDialog(ViewModel contextViewModel)
    {
      // Initialized with DialogModelQueryDepth, which is 0 here, so the dialog model is built
      // without loading deeper children.
      ProfileDialogModel model = ViewModelService.InitViewModel<ProfileDialogModel>(contextViewModel, DialogModelQueryDepth);
      model.IsPrivate = true;
      return model;
    }

    public override SystemProfileViewModel InsertDialogModel(ViewModel contextViewModel, ProfileDialogModel dialogModel, bool executeAsync)
    {
      return ViewModelService.InsertViewModelAndQueryResult<SystemProfileViewModel>(contextViewModel, dialogModel, OwnerCollectionPropertyName, 0, executeAsync);
    }

    protected override int DialogModelQueryDepth => 0;

    #endregion
    #region --- Properties ---

    /// <summary>
    /// Marks the command as administrative.
    /// </summary>
    public override bool IsAdministrativeCommand => true;

    #endregion
  }
}
