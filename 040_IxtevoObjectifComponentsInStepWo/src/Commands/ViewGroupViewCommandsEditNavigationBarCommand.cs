/*
 * Opens the navigation bar editing dialog from a view group shown in a personal or organization
 * navigation bar. The clicked group is pre-expanded in the dialog. Execute finds the owning
 * navigation bar view model, and InitDialog builds the matching dialog model with a type filter
 * and a package filter. If the user confirms, the edited dialog goes to the service's
 * UpdateNavigationBar operation, and the navigation bar view model is refreshed. The dialog model
 * is removed from the ViewModelFactory on both the confirm and cancel paths.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
  /// <summary>Edit a navigation bar</summary>
  [CommandContext(typeof (ViewGroupViewModel))]
  [CommandRequiredAccessRight(AccessKind.Write)]
  [CommandPosition(100)]
  public class ViewGroupViewCommandsEditNavigationBarCommand : ExecuteWithDialogCmd<ViewModel, NavigationBarDialogModel>
  {
    /// <summary>
    /// Provides the reference to the model service.
    /// </summary>
    protected override string ModelServiceId
    {
      get
      {
        // InitDialog uses this service id for both dialog kinds; Execute names the same service
        // when it saves.
        return "Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceServices.NavigationBarService";
      }
    }

    /// <summary>
    /// Provides the id of the operation that will create the dialog view model.
    /// </summary>
    protected override string OperationId
    {
      get
      {
        // Only the personal navigation bar uses this operation; the organization dialog is built
        // with "QueryEditOrganizationNavigationBarDialog".
        return "QueryEditNavigationBarDialog";
      }
    }

    /// <summary>Returns the view models to refresh</summary>
    /// <param name="contextViewModel"></param>
    /// <param name="inputViewModel"></param>
    /// <returns></returns>
    protected override List<ViewModel> GetViewModelsToRefresh(
      ViewModel contextViewModel,
      NavigationBarDialogModel inputViewModel)
    {
      // Execute builds its own refresh list holding the parent navigation bar instead of this one.
      return new List<ViewModel>() { contextViewModel };
    }

    protected override bool GetExecuteAsync(
      ViewModel contextViewModel,
      NavigationBarDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    /// <summary>Execute the command.</summary>
    /// <param name="contextViewModel">The view model affected by this command.</param>
    /// <param name="contextView">The GUI element that triggered this command.</param>
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      ViewModel parentViewModel = contextViewModel.ParentViewModel;
      // A group nested in another group has a view group as its parent, so the code walks up to a
      // NavigationBarViewModel, or else to an OrganizationNavigationBarViewModel.
      if (contextViewModel.ParentViewModel is ViewGroupViewModel)
        parentViewModel = (ViewModel) contextViewModel.GetParentViewModel<NavigationBarViewModel>() ?? contextViewModel.GetParentViewModel<OrganizationNavigationBarViewModel>();
      // If no navigation bar owner is found, no dialog is created.
      if (!(parentViewModel is NavigationBarViewModel) && !(parentViewModel is OrganizationNavigationBarViewModel))
        return;
      ViewModel viewModel = this.InitDialog(contextViewModel, parentViewModel);
      if (ViewModelService.ViewService.ShowDialog(viewModel, contextView))
      {
        ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModel);
        // The confirmed dialog is the operation's input and the navigation bar is its context.
        // That same navigation bar is the only view model listed for refresh.
        string modelServiceId = "Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceServices.NavigationBarService";
        string operationId = "UpdateNavigationBar";
        List<ViewModel> viewModelsToRefresh = new List<ViewModel>();
        viewModelsToRefresh.Add(parentViewModel);
        ViewModelService.ExecuteOperation(modelServiceId, operationId, parentViewModel, viewModel, viewModelsToRefresh, true);
      }
      else
        ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModel);
    }

    /// <summary>
    /// Initializes and returns the dialog for the given view group.
    /// </summary>
    /// <param name="contextViewModel"></param>
    /// <param name="parentViewModel"></param>
    /// <returns></returns>
    public ViewModel InitDialog(ViewModel contextViewModel, ViewModel parentViewModel)
    {
      bool flag = parentViewModel is NavigationBarViewModel;
      // Both filters come from NavigationBarViewEditNavigationBarCommand's static builders and are
      // passed with the type filter first.
      Filter filter = NavigationBarViewEditNavigationBarCommand.BuildPackageFilter();
      Filter typesFilter = NavigationBarViewEditNavigationBarCommand.BuildTypeFilter();
      if (flag)
      {
        NavigationBarDialogModel parentViewModel1 = (NavigationBarDialogModel) ViewModelService.InitViewModelByExecuteOperation(this.ModelServiceId, this.OperationId, parentViewModel, parentViewModel, new Filter[2]
        {
          typesFilter,
          filter
        });
        // The group the command was invoked on is pre-expanded in the new dialog.
        parentViewModel1.SetPreExpandedViewGroup(contextViewModel);
        return parentViewModel1;
      }
      OrganizationNavigationBarDialogModel parentViewModel2 = (OrganizationNavigationBarDialogModel) ViewModelService.InitViewModelByExecuteOperation(this.ModelServiceId, "QueryEditOrganizationNavigationBarDialog", parentViewModel, parentViewModel, new Filter[2]
      {
        typesFilter,
        filter
      });
      parentViewModel2.SetPreExpandedViewGroup(contextViewModel);
      // Only the organization dialog is made read-only, when it lacks write access; the personal
      // dialog's IsReadOnly is left unchanged here.
      parentViewModel2.IsReadOnly = !parentViewModel2.HasWriteAccessKind;
      return parentViewModel2;
    }
  }
}
