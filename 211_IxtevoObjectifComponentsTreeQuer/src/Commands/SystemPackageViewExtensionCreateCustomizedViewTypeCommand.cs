/*
 * Create command for customized view types, offered on system package view models. Its constructor
 * passes "AdditionalChildren" to the base. Execute replaces the base flow: it initializes a
 * CustomizedViewTypeDialogModel for the context with DialogModelQueryDepth and shows it as a
 * dialog, without acting on the dialog's result here.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands
{
  [CommandContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel")]
  [CommandPosition(100)]
  [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType")]
  public class SystemPackageViewExtensionCreateCustomizedViewTypeCommand : 
    CreateViewWithDialogCmd<ViewModel, CustomizedViewTypeDialogModel, CustomizedViewTypeViewModel>
  {
    public SystemPackageViewExtensionCreateCustomizedViewTypeCommand()
      : base("AdditionalChildren")
    {
    }

    protected override bool GetExecuteAsync(ViewModel contextViewModel, CustomizedViewTypeDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      var dialogModel = ViewModelService.InitViewModel<CustomizedViewTypeDialogModel>(contextViewModel, DialogModelQueryDepth);
      ViewModelService.ViewService.ShowDialog(dialogModel,contextView);
    }
  }
}
