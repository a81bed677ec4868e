/*
 * Handles a mouse release on a descriptive-link button by making that link the selected one. The
 * button's own ReqDescriptiveUrlViewModel becomes SelectedDescriptiveUrl on the
 * RequirementDialogReqDescriptiveLinksViewModel found among the button's parent data contexts. Any
 * exception is reported to ErrorProvider.Instance and is not rethrown.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Resources.Templates
{
	/// <summary>
	/// Interaction logic for RequirementDialogReqDescriptiveLinksTemplate.xaml
	/// </summary>
	public partial class RequirementDialogReqDescriptiveLinksTemplate : ResourceDictionary
	{
		public void SelectDescriptiveLinkPreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			try
			{
				TransparentButton button = sender as TransparentButton;
				if (button == null)
				{
					return;
				}
				// Nothing changes unless both view models are found, so a button outside a links
				// list, or without a URL context, does nothing.
				RequirementDialogReqDescriptiveLinksViewModel vm = UiHelper.TryFindParentDataContext<RequirementDialogReqDescriptiveLinksViewModel>(button);
				ReqDescriptiveUrlViewModel vm2 = button.DataContext as ReqDescriptiveUrlViewModel;
				if (vm != null && vm2 != null)
				{
					vm.SelectedDescriptiveUrl = vm2;
				}
			}
			catch (Exception ex)
			{
				ErrorProvider.Instance.AddError(ex);
			}
		}	
	}
}
