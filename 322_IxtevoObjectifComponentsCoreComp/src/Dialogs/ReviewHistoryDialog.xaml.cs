using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// A review's history: one entry per stored revision, each shown read-only by its Show command.
    /// </summary>
    public partial class ReviewHistoryDialog : Window
    {
        public ReviewHistoryDialog()
        {
            InitializeComponent();
        }
    }
}
