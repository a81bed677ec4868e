/*
 * Window that displays a cleanup log and can save it as a JSON file. Saving depends on the
 * DataContext being a DatabaseCleanUpLogViewModel, which does the actual writing.
 */
using System;
using System.Windows;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.ViewModels;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.Dialogs
{
    /// <summary>
    /// Interaction logic for CleanupRevisionsLogDialog.xaml.
    /// </summary>
    public partial class CleanupRevisionsLogDialog: Window
    {
        public static bool IsOpen { get; private set; }

        public CleanupRevisionsLogDialog()
        {
            InitializeComponent();
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnSaveLog(object sender, RoutedEventArgs e)
        {
            // With any other DataContext the button does nothing.
            if (!(DataContext is DatabaseCleanUpLogViewModel logViewModel))
            {
                return;
            }

            var saveFileDialog = new SaveFileDialog
            {
                Filter = "Json File (*.json) | *.json",
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop)
            };
            
            saveFileDialog.ShowDialog();
            // When the user closes the dialog without picking a file, FileName stays empty and
            // nothing is written.
            if (saveFileDialog.FileName == "")
            {
                return;
            }

            logViewModel.SaveLogToFile(saveFileDialog.FileName);
        }

    }
}
