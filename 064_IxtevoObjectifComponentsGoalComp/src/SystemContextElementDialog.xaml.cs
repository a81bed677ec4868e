/*
 * Edit dialog for a system context element that blocks key input and closing while a Save or
 * Save-and-New command is working. It also lets the user pick an image file that becomes the view
 * model's Photo. The image handler accepts either an element view model or a node view model; in
 * the node case it updates the node's SemanticElement.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using Microsoft.Win32;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalXaml.Dialogs {

	public partial class SystemContextElementDialog {
		public SystemContextElementDialog() {
			this.InitializeComponent();
		}

		private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e) {
			// Until both buttons and their commands exist there is nothing to check, so the key
			// passes through.
			if (this.SaveAndNewButton == null || this.SaveAndNewButton.Command == null ||
				this.SaveButton == null || this.SaveButton.Command == null)
				return;

			// Handling the tunnelling preview event keeps the key from reaching child controls
			// during a save.
			if (((ViewCommand)this.SaveAndNewButton.Command).IsWorking || ((ViewCommand)this.SaveButton.Command).IsWorking)
				e.Handled = true;
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			// Without both buttons and commands the close is allowed.
			if (this.SaveAndNewButton == null || this.SaveAndNewButton.Command == null ||
				this.SaveButton == null || this.SaveButton.Command == null)
				return;

			if (((ViewCommand)this.SaveAndNewButton.Command).IsWorking || ((ViewCommand)this.SaveButton.Command).IsWorking)
				e.Cancel = true;
		}

		private void SystemContextElementImageClick(object sender, RoutedEventArgs e) {
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
			dialog.RestoreDirectory = true;
			dialog.Filter = "Image Files | *.jpg; *.jpeg; *.png; *.gif";
			// ShowDialog returns a nullable bool, and cancel or null counts as false, so Photo is
			// left unchanged.
			if (dialog.ShowDialog().GetValueOrDefault()) {
				SystemContextElementDialogModel viewModel;
				// Both supported DataContext types resolve to the same element view model;
				// anything else throws InvalidOperationException.
				if (this.DataContext is SystemContextElementDialogModel)
					viewModel = (SystemContextElementDialogModel)this.DataContext;
				else if (this.DataContext is SystemContextElementNodeDialogModel)
					viewModel = ((SystemContextElementNodeDialogModel) this.DataContext).SemanticElement;
				else
					throw new InvalidOperationException("Wrong ViewModelType");
				
				// The whole file is read into memory before its bytes and 1000 go to ImageService;
				// read errors propagate out of the click handler.
				viewModel.Photo = ImageService.ResizeImageByteArray(File.ReadAllBytes(dialog.FileName), 1000);
			}
		}
	}
}
