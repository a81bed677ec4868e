/*
 * A file picker control that shows an open-file dialog and writes the chosen path into a FilePath
 * dependency property for binding.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Controls
{
    /// <summary>
    /// Interaction logic for FileSelector.xaml
    /// </summary>
    public partial class FileSelector : UserControl
    {
        #region PROPERTIES

        public string FilePath
        {
            get { return (string)GetValue(FilePathProperty); }
            set { SetValue(FilePathProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so FilePath starts as null.
        /// </summary>
        public static readonly DependencyProperty FilePathProperty =
            DependencyProperty.Register("FilePath", typeof(System.String), typeof(FileSelector));

        #endregion

        #region CONSTRUCTOR

        public FileSelector()
        {
            this.InitializeComponent();
        }

        #endregion

        #region EVENT HANDLERS

        private void SelectFile(object sender, RoutedEventArgs e)
        {
            // Both labels are localized resource keys used as the display names in the filter.
            string sXmiFileFormat = LocalizationService.Localize("FileFormat_SXMI");
            string allFiles = LocalizationService.Localize("FileFormat_AllFiles");
            var dialog = new Microsoft.Win32.OpenFileDialog
            {
                RestoreDirectory = true,
                Filter = String.Format("{0} (*.sxmi)|*.sxmi|{1} (*.*)|*.*", sXmiFileFormat, allFiles)
            };

            // ShowDialog returns a nullable bool. Comparing with true leaves FilePath unchanged on
            // cancel or null.
            if (dialog.ShowDialog() == true)
            {
                FilePath = dialog.FileName;
            }
        }

        #endregion
    }
}
