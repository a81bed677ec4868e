/*
 * Code-behind that only loads the dialog's markup; all behaviour lives elsewhere.
 */
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockXaml.Dialogs
{
    public partial class CustomElementDialog
    {
        public CustomElementDialog()
        {
            InitializeComponent();
        }
    }
}
