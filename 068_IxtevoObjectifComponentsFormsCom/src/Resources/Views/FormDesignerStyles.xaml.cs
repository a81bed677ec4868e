/*
 * Code-behind for the form designer outline pane that keeps its names in step with the UI culture.
 * While loaded, the pane listens for culture changes and has its outline view model update the
 * names. Loaded removes the handler before adding it, so repeated loads keep a single
 * subscription.
 */
using System;
using System.Windows;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Resources.Views
{
	/// <summary>
	/// Interaction logic for FormDesignerOutlinePane.xaml
	/// </summary>
	public partial class FormDesignerOutlinePane
	{
		public FormDesignerOutlinePane()
		{
			this.InitializeComponent();
			// Loaded attaches the handler again when the pane comes back.
			this.Unloaded += (sender, e) => LocalizationManager.Instance.CultureChanged -= LocalizationManager_CultureChanged;
		}

		private void OutlinePane_Loaded(object sender, RoutedEventArgs e)
		{
			LocalizationManager.Instance.CultureChanged -= LocalizationManager_CultureChanged;
			LocalizationManager.Instance.CultureChanged += LocalizationManager_CultureChanged;
		}

		private void LocalizationManager_CultureChanged(object sender, EventArgs e)
		{
			FormDesignerOutlinePaneModel vm = this.DataContext as FormDesignerOutlinePaneModel;
			if (vm == null)
			{
				return;
			}

			vm.UpdateNamesForCultureChange();
		}
	}
}
