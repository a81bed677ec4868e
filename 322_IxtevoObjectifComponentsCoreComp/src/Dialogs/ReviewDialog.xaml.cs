using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// A review of an element: name, kind, due date, content, reviewers and attachments; the save
    /// commands store it and close the dialog.
    /// </summary>
    public partial class ReviewDialog : Window
    {
        public ReviewDialog()
        {
            InitializeComponent();
        }
    }
}
