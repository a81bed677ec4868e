/*
 * Code-behind for the export chat dialog; cancel closes the window without setting DialogResult,
 * so a modal caller gets false.
 */
using System;
using System.Windows;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationXaml.Dialogs
{
    public partial class ExportChatDialog 
    {
        public ExportChatDialog()
        {
            InitializeComponent();
        }

        private void OnCancel(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
