using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectTargetDialog.xaml
    /// </summary>
    public partial class SelectTargetDialog : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectTargetDialog"/> class.
        /// </summary>
        public SelectTargetDialog()
        {
            // This class has no logic; the content of the group box is supplied from outside.
            InitializeComponent();
        }
    }
}
