/*
 * Offers a command that opens the package creation dialog in the context named by its attribute.
 * The base is built with "Packages" as its argument. Execute does not use the base flow: it
 * initializes a PackageDialogModel from the context, marks it as an organization context and shows
 * it.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
   [CommandContextAttribute("Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewModels.OrganizationProcessViewModel")]
   [CommandPositionAttribute(100)]
   public class OrganizationProcessBrowserCommandsCreatePackageCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.CreateViewWithDialogCmd<ViewModel, PackageDialogModel, OrgPackageViewModel> {
      public OrganizationProcessBrowserCommandsCreatePackageCommand()
          : base("Packages") {
      }

      /// <summary>
      /// Forwards unchanged to the base, so the base decides whether the command runs
      /// asynchronously.
      /// </summary>
      protected override bool GetExecuteAsync(ViewModel contextViewModel, PackageDialogModel inputViewModel) {
         return base.GetExecuteAsync(contextViewModel, inputViewModel);
      }

      public override void Execute(ViewModel contextViewModel, object contextView) {
         // The query depth comes from the base command's DialogModelQueryDepth.
         PackageDialogModel viewModelToShow = ViewModelService.InitViewModel<PackageDialogModel>(contextViewModel, this.DialogModelQueryDepth);
         // The flag is set before ShowDialog so that the dialog already holds the organization
         // context when it opens.
         viewModelToShow.IsContextOrganization = true;
         // The return value of ShowDialog is not used here, so this method does nothing further
         // after the dialog closes.
         ViewModelService.ViewService.ShowDialog(viewModelToShow, contextView);
      }
   }
}
