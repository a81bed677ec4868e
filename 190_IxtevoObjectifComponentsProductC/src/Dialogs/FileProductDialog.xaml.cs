/*
 * Code-behind for a product dialog built around one local file. Choosing a file through an
 * open-file dialog validates it with UploadService before the path is written into the
 * FileProductDialogViewModel. Each change of the path text box either fills the view model's file
 * metadata and expands the window, or collapses it to the path row. Height limits come from two
 * raster constants read from application resources, and a one-time check moves the window up if it
 * extends past the bottom of the screen. Key presses and closing are blocked while the Save or
 * Save-and-New command reports IsWorking.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;
using MessageBox = System.Windows.MessageBox;
using Application = System.Windows.Application;


namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Dialogs
{
	/// <summary>
	///     Interaction logic for fileproductdialog.xaml
	/// </summary>
	public partial class FileProductDialog
	{

	    private enum DialogSize
	    {
	        ShrinkedToLocalFilePath,
            FullSized,
	    }

        /// <summary>
        /// Set after the first text change, so the off-screen check in txtLocalPath_TextChanged
        /// runs once per dialog instance.
        /// </summary>
        private bool _dialogRepositioned;
        /// <summary>
        /// Field initializers run before the constructor, and the unboxing cast throws if the
        /// resource is missing or is not a double.
        /// </summary>
        private readonly double _rasterHeight30Constant = (double)Application.Current.TryFindResource(Constants.RasterHeight30Constant);
        private readonly double _rasterHeight100Constant = (double)Application.Current.TryFindResource(Constants.RasterHeight100Constant); 

		#region Constructors

		public FileProductDialog()
		{
			InitializeComponent();
		}

		#endregion

        #region Methods that toggle the dialog size 
        /// <summary>
        /// Applies a height mode by pinning or releasing MinHeight and MaxHeight. The shrunk mode
        /// sets IsStopSavingDialogSettings before clamping, and the full mode clears it only after
        /// restoring the limits.
        /// </summary>
        private void ToggleDialogSize(DialogSize dialogSize, FileProductDialogViewModel viewModel)
        {
            switch (dialogSize)
            {
                case DialogSize.ShrinkedToLocalFilePath:
                    viewModel.IsStopSavingDialogSettings = true;
                    MinHeight = _rasterHeight30Constant;
                    MaxHeight = _rasterHeight30Constant;
                    break;
                case DialogSize.FullSized:
                    MinHeight = _rasterHeight100Constant;
                    MaxHeight = double.PositiveInfinity;
                    viewModel.IsStopSavingDialogSettings = false;

                    // A stored custom height of 0 counts as none, so the window keeps whatever
                    // height the limits allow.
                    if (viewModel.GetCustomHeight() != 0)
                    {
                        Height = viewModel.GetCustomHeight();
                    }
                    break;
            }

            // With neither a custom width nor a custom height stored (both 0), the window sizes
            // itself to its content in either mode.
            if ((viewModel.GetCustomWidth() == 0) && (viewModel.GetCustomHeight() == 0))
            {
                SizeToContent = SizeToContent.WidthAndHeight;
            }
        }
        #endregion

        #region Event Handlers for Select Folder Buttons
        void SelectLocalFileClick(object sender, RoutedEventArgs e)
		{
			var viewModel = (FileProductDialogViewModel) DataContext;

			var ofd = new OpenFileDialog();

			ofd.RestoreDirectory = true;
			ofd.Multiselect = false;
			ofd.CheckFileExists = true;
            // Seeding FileName with the current path opens the dialog at the previously chosen
            // file.
            ofd.FileName = viewModel.LocalFilePath;

			if (ofd.ShowDialog() ?? false)
			{
                var fileInfo = new System.IO.FileInfo(ofd.FileName);
                String validationMessage;
                // The file's length is checked against the view model's MaxFileSize. On failure
                // the localized message goes to the output provider and LocalFilePath keeps its
                // old value.
                if (!UploadService.AssertNewFileValidWithUploadValidationError(ofd.FileName, fileInfo.Length, viewModel.MaxFileSize, out validationMessage))
                {
                    OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.Localize(validationMessage).ToString());
                }
                else
                {
				    viewModel.LocalFilePath = ofd.FileName;
				}
			}
		}

		void SelectCurrentUserWorkingFolderPath(object sender, RoutedEventArgs e)
		{
			var viewModel = (FileProductDialogViewModel) DataContext;

			var dialog = new WpfFolderBrowserDialog();
								
			if (dialog.ShowDialog(this) == true)
			{
				viewModel.CurrentUserWorkingFolderPath = dialog.SelectedPath;
			}
		}
		#endregion

        #region EventHandler for Local Path Changed
        private void txtLocalPath_TextChanged(object sender, TextChangedEventArgs e)
        {
            var viewModel = (FileProductDialogViewModel)DataContext;

            // Any text that is not an existing file, including an empty box, shrinks the dialog
            // and hides the icon grid.
            if (System.IO.File.Exists(txtLocalFilePath.Text))
            {
                try
                {
                    var fileInfo = new System.IO.FileInfo(viewModel.LocalFilePath);
                    viewModel.FileCreationDate = fileInfo.CreationTime;
                    viewModel.FileAccessDate = fileInfo.LastAccessTime;
                    viewModel.FileModificationDate = fileInfo.LastWriteTime;
                    viewModel.FileSizeInBytes = fileInfo.Length;
                    viewModel.FileAttributes = (Int32)fileInfo.Attributes;
                    viewModel.Name = System.IO.Path.GetFileName(txtLocalFilePath.Text);
                }
                catch (System.Exception ex)
                {
                    // A failure while reading file metadata is shown in a message box, but the
                    // dialog still expands as it would for a valid file.
                    MessageBox.Show(ex.Message);
                }

                ToggleDialogSize(DialogSize.FullSized, viewModel);

                IconAndMoreGrid.Visibility = Visibility.Visible;
            }
            else
            {
                ToggleDialogSize(DialogSize.ShrinkedToLocalFilePath, viewModel);

                IconAndMoreGrid.Visibility = Visibility.Collapsed;
            }

            var height = Height;

            // Example: virtual screen height 1080, Top 700 and Height 600 give 1300 > 1080, so Top
            // becomes max(0, 540 - 300) = 240, centring the window vertically. Math.Max keeps a
            // window taller than the screen from getting a negative Top.
            if (!_dialogRepositioned)
            {
                var maxHeight = SystemParameters.VirtualScreenHeight;

                if (Top + height > maxHeight)
                {
                    var delta = height / 2;
                    Top = Math.Max(0, maxHeight / 2 - delta);
                }
            
                _dialogRepositioned = true;
            }
        }        
        #endregion

        // see https://msdn.microsoft.com/library/vstudio/ms743719.aspx
        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        { 
            // Returns early if either button or its command is not set, so the ViewCommand casts
            // below only run on assigned commands.
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null || SaveButton == null || SaveButton.Command == null)
            {
                return;
            }

            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
			{
				e.Handled = true;
			}
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null || SaveButton == null || SaveButton.Command == null)
            {
                return;
            }

            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
			{
				e.Cancel = true;
			}
		}
	}
}
